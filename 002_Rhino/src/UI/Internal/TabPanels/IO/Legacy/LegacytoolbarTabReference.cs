/*
 * Records where a legacy toolbar tab points: typed references to a toolbar and its RUI file, plus
 * sidebar, sidebar collection and sidebar file. Every link starts out empty, with the typed ones
 * built from Guid.Empty by explicit conversion.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy;

internal class LegacytoolbarTabReference
{
    public LegacyRefResource<LegacyToolbar> Toolbar { get; set; } = (LegacyRefResource<LegacyToolbar>)Guid.Empty;

    public LegacyRefResource<LegacyRuiFile> File { get; set; } = (LegacyRefResource<LegacyRuiFile>)Guid.Empty;

    public Guid SideBar { get; set; } = Guid.Empty;

    public Guid SideBarCollection { get; set; } = Guid.Empty;

    public LegacyRefResource<LegacyRuiFile> SideBarFile { get; set; } = (LegacyRefResource<LegacyRuiFile>)Guid.Empty;
}
