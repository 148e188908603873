/*
 * Describes a legacy RUI file: its source, alias and plug-in origin, plus registers for menus,
 * toolbars, toolbar groups, icons, macros and scripts, on top of the shared file identity.
 */
using System;
using System.IO;
using System.Reflection;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy;

internal class LegacyRuiFile : LegacyRhinoXmlFile
{
    public static Guid DefaultRuiId { get; } = new("c7da84fc-2991-4824-832a-4f2509bd0ede");
    public string DiffFileName
    {
        get
        {
            string nameWithoutExt = Path.GetFileNameWithoutExtension(OriginalPath);
            // Gives an empty name when OriginalPath has no file name, rather than a bare
            // "_Id.xml".
            if (string.IsNullOrEmpty(nameWithoutExt))
                return string.Empty;

            string prefix = string.Empty;
            // Only the file whose Id equals DefaultRuiId gets the resource prefix; dir/Tools.rui
            // with any other Id yields "Tools_{Id}.xml".
            if (Id == DefaultRuiId)
                prefix = "Rhino.UI.Resources.rui.";

            return $"{prefix}{nameWithoutExt}_{Id}.xml";
        }
    }
    
    public Assembly? Assembly { get; }
    public string Source { get; set; } = string.Empty;
    public string Alias { get; } = string.Empty;
    public bool ModifiedFlag { get; set; } = true;
    public bool IsFromPlugIn { get; }

    public LegacyMenuRegister ExtendedMenuRegister { get; } = new();
    public LegacyMenuRegister MenuRegister { get; } = new();
    public LegacyToolbarRegister ToolbarRegister { get; } = new();
    public LegacyToolbarGroupRegister ToolbarGroupsRegister { get; } = new();
    public LegacyIconRegister IconRegister { get; } = new();
    public LegacyMacroRegister MacroRegister { get; } = new();
    public LegacyScriptRegister ScriptRegister { get; } = new();
    public LegacyLocale DefaultLanguage { get; set; } = LegacyLocale.English_US;
    public int DpiScale { get; set; } = 100;
    public Guid NewId { get; }
    public bool Localize { get; set; }
    public Guid SideBar { get; set; }
    public Guid PlugInId { get; set; }
    
    /// <summary>
    /// GetFileName returns null only for a null path, which shows as &lt;Unknown&gt;.
    /// </summary>
    public override string ToString() => Path.GetFileName(OriginalPath) ?? "<Unknown>";
}
