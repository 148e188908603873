/*
 * Holds a legacy toolbar reference, linking its toolbar, file and sidebar, each starting as an
 * empty Guid.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
  class LegacytoolbarReference : ILegacyReference, IGuid
  {
    /// <summary>
    /// The reference is identified by its toolbar's Id.
    /// </summary>
    public Guid Id => Toolbar.Id;

    /// <summary>
    /// Assigning a Guid here needs an implicit conversion to LegacyRefResource.
    /// </summary>
    public LegacyRefResource<LegacyToolbar> Toolbar { get; set; } = Guid.Empty;
    public LegacyRefResource<LegacyRuiFile> File { get; set; } = Guid.Empty;
    public Guid SideBar { get; set; } = Guid.Empty;
    public Guid SideBarCollection { get; set; } = Guid.Empty;
    public LegacyRefResource<LegacyRuiFile> SideBarFile { get; set; } = Guid.Empty;
  }
}
