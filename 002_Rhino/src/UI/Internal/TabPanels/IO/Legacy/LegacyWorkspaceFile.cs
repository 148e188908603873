/*
 * Describes a legacy workspace file: menu, icon, macro, dock bar and dock site registers, plus the
 * RUI files it references.
 */
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy;

internal class LegacyWorkspaceFile: LegacyRhinoXmlFile
{
    public LegacyMenuRegister ExtendedMenuRegister { get; } = new();
    public LegacyMenuRegister MenuRegister { get; } = new();
    public LegacyIconRegister IconRegister { get; } = new();
    public LegacyMacroRegister MacroRegister { get; } = new();
    public LegacyDockBarRegister DockBarRegister { get; } = new();
    public LegacyLastCollectionPanelWasInRegister LastCollectionPanelWasInRegister { get; } = new();
    /// <summary>
    /// These members are get-only and start empty, so callers fill them in place instead of
    /// replacing them.
    /// </summary>
    public List<LegacyRuiFileReference> Files { get; } = new();
    public LegacyDockSitesRegister DockSites { get; } = new();
    public List<LegacyReferencedRuiFile> ReferencedFiles { get; } = new();
}
