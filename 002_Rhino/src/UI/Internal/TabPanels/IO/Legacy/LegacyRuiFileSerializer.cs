/*
 * Reads legacy RUI XML toolbar and menu files into a LegacyRuiFile model. Each element kind is
 * parsed by handing DeserializeWithInstructions a dictionary from attribute or child-element names
 * to setter delegates. The static TryDeserializeLegacy entry points run a fixed pipeline: read the
 * version, parse the RhinoUI element, resolve references (slice bitmap strips, attach icons, bind
 * macros, bind group toolbars), apply a diff file, then split macros and item ids shared by
 * several places. The static PreviousFiles map keeps every parsed file by id, so later files can
 * bind macros and toolbar items that point into earlier ones. Bitmap strip bytes are kept on the
 * serializer instance between parsing and resolution, so both phases must run on the same
 * instance.
 */
#pragma warning disable

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
    /// <summary>
    /// Instance state (File, the bitmap strips and the handler dictionaries) belongs to one file
    /// load; the diff serializer is built over the same LegacyRuiFile, so its changes land on the
    /// model parsed here.
    /// </summary>
    class LegacyRuiFileSerializer : LegacyRhinoXmlFileSerializer<LegacyRuiFile>
    {
        /// <summary>
        /// TryGetVersion scans for an element with this name, and the XmlDocument overload selects
        /// it as the root, so the version attributes and every register are read from this one
        /// element.
        /// </summary>
        private const string VersionNodeName = "RhinoUI";

        /// <summary>
        /// Set once in the constructor; every register and load method writes into this object, and
        /// TryDeserialize(XmlNode) hands it back through its out parameter even when parsing fails.
        /// </summary>
        protected LegacyRuiFile File { get; }

        #region Instructions

        /// <summary>
        /// Shared by normal and extended menus through DeserializeMenu; ExtendRhinoMenu goes
        /// through UnescapeMenuPath, so each '~' in the stored path becomes a backspace character.
        /// </summary>
        protected Dictionary<string, Action<XmlAttribute, LegacyMenu>> LegacyMenuAttributes { get; } = new Dictionary<string, Action<XmlAttribute, LegacyMenu>>
        {
            //menu
            {"guid", (a, menu ) => menu.Id = XmlUtils.GetGuid(a) },
            {"modified", (a, menu ) => menu.Modified = XmlUtils.GetBool(a) },
            {"platforms", (a, menu ) => menu.Platforms = GetPlatform(a) },
            {"ExtendRhinoMenu", (a, menu ) => menu.ExtendRhinoMenu = UnescapeMenuPath(a) } };

        /// <summary>
        /// Empty at construction; InitInstructions fills this and the next dictionary with
        /// Dictionary.Add, so they hold handlers only after InitInstructions has run, and a second
        /// run on the same instance would meet keys already present.
        /// </summary>
        protected Dictionary<string, Action<XmlNode, LegacyMenu>> LegacyExtendedMenuProperties { get; } = new Dictionary<string, Action<XmlNode, LegacyMenu>>();
        protected Dictionary<string, Action<XmlNode, LegacyMenu>> LegacyMenuProperties { get; } = new Dictionary<string, Action<XmlNode, LegacyMenu>>();

        /// <summary>
        /// The guid is read under the explicit attribute name "guid", and item_type falls back to
        /// Normal when the enum cannot be read.
        /// </summary>
        protected Dictionary<string, Action<XmlAttribute, LegacyMenuItem>> MenuItemAttributes { get; } = new Dictionary<string, Action<XmlAttribute, LegacyMenuItem>>
        {
            {"guid", (a,item) => item.Id = XmlUtils.GetGuid(a, "guid") },
            {"modified", (a,item) => item.Modified = XmlUtils.GetBool(a)},
            {"platforms", (a,item) => item.Platforms = GetPlatform(a) },
            {"item_type", (a,item) => item.ItemType = XmlUtils.GetEnum(a, LegacyToolbarMenuItemType.Normal) },
            {"ExtendRhinoMenu", (a,item) => item.ExtendRhinoMenu = UnescapeMenuPath(a) },
            {"enabled", (a,item) => item.Enabled = XmlUtils.GetBool(a) },
            {"checked", (a,item) => item.Checked = XmlUtils.GetBool(a) },
            {"DemandLoadUpdatePlugIn", (a,item) => item.DemandLoadUpatePlugIn = XmlUtils.GetBool(a) },
        };

        /// <summary>
        /// macro_id stores the element's guid as the item's macro reference; ResolveMenuCopies
        /// later checks whether that reference got a value.
        /// </summary>
        protected Dictionary<string, Action<XmlNode, LegacyMenuItem>> MenuItemProperties { get; } = new Dictionary<string, Action<XmlNode, LegacyMenuItem>>
        {
            {"text", (a, item) => item.Name = XmlUtils.GetLocaleText(a) },
            {"macro_id", (a, item) => item.Macro = XmlUtils.GetGuid(a) },
            {"macro_lib_id", (a, item) => item.MacroLib = XmlUtils.GetGuid(a) }
        };

        /// <summary>
        /// A resource attribute survives only when GetResourceId finds its guid in
        /// ImageResources.ImageIdMap; any other value becomes Guid.Empty.
        /// </summary>
        protected Dictionary<string, Action<XmlAttribute, LegacyToolbarSvgIcon>> SvgIconAttributes { get; } = new Dictionary<string, Action<XmlAttribute, LegacyToolbarSvgIcon>>
        {
            {"guid", (a,icon) => icon.Id = XmlUtils.GetGuid(a) },
            {"modified", (a,icon) => icon.Modified = XmlUtils.GetBool(a)},
            {"resource", (a, icon) => icon.OriginalResourceId = GetResourceId(a) },
            {"name", (a, icon) => icon.SvgName = a.InnerText },
        };

        /// <summary>
        /// dark and dark_svg both set DarkSvg and light and light_svg both set LightSvg, so the
        /// element read last wins; png text is gathered through AddPngBytes and turned into SVG by
        /// ResolvePngBytesIntoSvg in LoadIcon.
        /// </summary>
        protected Dictionary<string, Action<XmlNode, LegacyToolbarSvgIcon>> SvgIconProperties { get; } = new Dictionary<string, Action<XmlNode, LegacyToolbarSvgIcon>>
        {
            {"dark_svg", (a, icon) => icon.DarkSvg = GetSvgValue(a) },
            {"light_svg", (a, icon) => icon.LightSvg = GetSvgValue(a) },
            {"dark", (a, icon) => icon.DarkSvg = GetSvgValue(a) },
            {"light", (a, icon) => icon.LightSvg = GetSvgValue(a) },
            { "svg_name",(a , icon) => icon.SvgName = a.InnerText ?? string.Empty  },
            { "png", (a, icon) => icon.AddPngBytes(a.InnerText)}
        };

        /// <summary>
        /// Filled by InitInstructions with a single tool_bar handler that routes each toolbar
        /// element to LoadToolbar.
        /// </summary>
        protected Dictionary<string, Action<XmlNode>> ToolbarRegisterProperties { get; } = new Dictionary<string, Action<XmlNode>>();
        /// <summary>
        /// Static and shared by every serializer instance; TryDeserialize(XmlNode) stores each
        /// parsed file under its Id, replacing an earlier file with the same Id (a file with no
        /// guid goes under Guid.Empty), and nothing here ever removes an entry. ResolveMacro,
        /// TryGetExisingOrNew and TryGetFromOtherFile search it for cross-file references.
        /// </summary>
        public static Dictionary<Guid, LegacyRuiFile> PreviousFiles { get; } = new Dictionary<Guid, LegacyRuiFile>();

        /// <summary>
        /// bitmap_guid and bitmap_id are two names for the same Bitmap reference, and
        /// LastTornOffSize falls back to (-1,-1) when it cannot be read.
        /// </summary>
        protected Dictionary<string, Action<XmlAttribute, LegacyToolbar>> ToolbarAttributes { get; } = new Dictionary<string, Action<XmlAttribute, LegacyToolbar>>
        {
            {"guid", (a, toolbarElement ) => toolbarElement.Id = XmlUtils.GetGuid(a) },
            {"modified", (a, toolbarElement ) => toolbarElement.Modified = XmlUtils.GetBool(a) },
            {"LastTornOffSize", (a, toolbarElement ) => toolbarElement.LastTornOffSize = XmlUtils.GetSize(a, new Eto.Drawing.Size(-1,-1)) },
            {"bitmap_guid", (a, toolbarElement ) => toolbarElement.Bitmap = XmlUtils.GetGuid(a) },
            {"bitmap_id", (a, toolbarElement ) => toolbarElement.Bitmap = XmlUtils.GetGuid(a) },
            {"platforms", (a, toolbarElement ) => toolbarElement.Platforms = GetPlatform(a) },
            {"item_display_style", (a, toolbarElement ) => toolbarElement.ItemDisplayStyle = GetDisplayStyle(a) },
            {"ImportedFromFileGuid", (a, toolbarElement ) => toolbarElement.ImportedFromFileGuid = XmlUtils.GetGuid(a) },
            {"ImportedFromItemGuid", (a, toolbarElement ) => toolbarElement.ImportedFromItemGuid = XmlUtils.GetGuid(a) },
        };

        /// <summary>
        /// Filled by InitInstructions with text and tool_bar_item handlers, so items nested
        /// straight under a toolbar element go to LoadToolbarItem.
        /// </summary>
        protected Dictionary<string, Action<XmlNode, LegacyToolbar>> ToolbarProperties { get; } = new Dictionary<string, Action<XmlNode, LegacyToolbar>>();

        /// <summary>
        /// Used only by LoadToolbarItems; InitInstructions maps tool_bar_item to LoadToolbarItem
        /// here.
        /// </summary>
        protected Dictionary<string, Action<XmlNode, LegacyToolbar>> LoadToolbarItemsProperties { get; } = new Dictionary<string, Action<XmlNode, LegacyToolbar>>();

        /// <summary>
        /// Both the underscored and the compact spellings are accepted; a missing or unknown
        /// display mode gives Bitmap. button_style and button_type both write ButtonStyle, with
        /// "normal" and unknown values giving Bitmap, so whichever attribute is read later decides.
        /// display_style_from_parent defaults to true.
        /// </summary>
        protected Dictionary<string, Action<XmlAttribute, LegacyToolbarItem>> ToolbarItemAttributes { get; } = new Dictionary<string, Action<XmlAttribute, LegacyToolbarItem>>
        {
            {"guid", (a, toolbarItem ) => toolbarItem.Id = XmlUtils.GetGuid(a, "guid") },
            {"modified", (a, toolbarItem ) => toolbarItem.Modified = XmlUtils.GetBool(a, "modified", false) },
            {"display_style", (a, toolbarItem ) => toolbarItem.DisplayStyle = GetDisplayStyle(a)  },
            {"display_style_from_parent", (a, toolbarItem ) => toolbarItem.DisplayStyleFromParent = XmlUtils.GetBool(a, true)  },
            {"button_display_mode", (a, toolbarItem ) => toolbarItem.DisplayMode = a.Value?.ToLowerInvariant() switch
            {
                "control_only" => LegacyButtonDisplayMode.Bitmap,       // bitmap
                "text_only" => LegacyButtonDisplayMode.Text,            // text
                "control_and_text" => LegacyButtonDisplayMode.BitmapAndText, // bitmapandtext"
                "bitmap" => LegacyButtonDisplayMode.Bitmap,
                "text" => LegacyButtonDisplayMode.Text,
                "bitmapandtext" => LegacyButtonDisplayMode.BitmapAndText,
                _ => LegacyButtonDisplayMode.Bitmap
            } },
            {"platforms", (a, toolbarItem ) => toolbarItem.Platforms = GetPlatform(a) },
            {"button_style", (a, toolbarItem ) => toolbarItem.ButtonStyle = a.Value?.ToLowerInvariant() switch
            {
                "normal" => LegacyButtonStyle.Bitmap,
                "spacer" => LegacyButtonStyle.Separator,
                "sticky" => LegacyButtonStyle.Sticky,
                "combo" => LegacyButtonStyle.ComboBox,
                _ => LegacyButtonStyle.Bitmap
            } },
            {"button_type", (a, toolbarItem ) => toolbarItem.ButtonStyle = a.Value?.ToLowerInvariant() switch
            {
                "separator" => LegacyButtonStyle.Separator,
                "sticky" => LegacyButtonStyle.Sticky,
                "combobox" => LegacyButtonStyle.ComboBox,
                _ => LegacyButtonStyle.Bitmap
            } },
            { "source_tool_bar_guid", (a, toolbarItem) => toolbarItem.SourceToolbarId = XmlUtils.GetGuid(a)},
             {"ImportedFromFileGuid", (a, toolbarItem ) => toolbarItem.ImportedFromFileGuid = XmlUtils.GetGuid(a) },
              {"ImportedFromItemGuid", (a, toolbarItem ) => toolbarItem.ImportedFromItemGuid = XmlUtils.GetGuid(a) },
          };

        /// <summary>
        /// Filled in InitInstructions; the left and right macro ids go to FillLeftMacro and
        /// FillRightMacro, and the two macro library ids go to Defunct.
        /// </summary>
        protected Dictionary<string, Action<XmlNode, LegacyToolbarItem>> ToolbarItemProperties { get; } = new Dictionary<string, Action<XmlNode, LegacyToolbarItem>>();
        /// <summary>
        /// A no-op handler: the left and right macro library id elements are listed as known keys
        /// but set nothing on the item.
        /// </summary>
        private void Defunct(XmlNode a, LegacyToolbarItem __) { }

        /// <summary>
        /// source_file_guid and file_guid both set SourceFileGuid, and style and link_style both
        /// set Style, so older and newer spellings load into the same fields.
        /// </summary>
        protected Dictionary<string, Action<XmlAttribute, LegacyLink>> LinkAttributes { get; } = new Dictionary<string, Action<XmlAttribute, LegacyLink>>
        {
            {"guid", (a, link )=> link.Id = XmlUtils.GetGuid(a) },
            {"source_file_guid", (a, link )=> link.SourceFileGuid = XmlUtils.GetGuid(a) },
            {"file_guid", (a, link )=> link.SourceFileGuid = XmlUtils.GetGuid(a) },
            {"modified", (a, link )=> link.Modified = XmlUtils.GetBool(a) },
            { "style",(a, link )=> link.Style = GetLinkStyle(a)},
            { "link_style",(a, link )=> link.Style = GetLinkStyle(a)} // pre 6 rhino 8 ish
        };

        /// <summary>
        /// "#text" is the XmlNode name of a text node, so the link element's text content is parsed
        /// as a guid and becomes the link Id, competing with a guid attribute; the one applied last
        /// wins.
        /// </summary>
        protected Dictionary<string, Action<XmlNode, LegacyLink>> LinkProperties { get; } = new Dictionary<string, Action<XmlNode, LegacyLink>>
        {
            { "#text", (n, link)=> link.Id = XmlUtils.GetGuid(n) }
        };

        /// <summary>
        /// Filled by InitInstructions with macro_item mapped to LoadMacro.
        /// </summary>
        protected Dictionary<string, Action<XmlNode>> MacroRegisterProperties { get; } = new Dictionary<string, Action<XmlNode>>();

        /// <summary>
        /// dock_bar_guid32 is accepted and thrown away, single_file defaults to true and
        /// point_floating falls back to Point.Empty.
        /// </summary>
        protected Dictionary<string, Action<XmlAttribute, LegacyToolbarGroup>> ToolbarGroupAttributes { get; } = new Dictionary<string, Action<XmlAttribute, LegacyToolbarGroup>>
        {
            {"guid", (a, groupElement ) => groupElement.Id = XmlUtils.GetGuid(a) },
            {"modified", (a, groupElement ) => groupElement.Modified = XmlUtils.GetBool(a) },
            {"dock_bar_guid32", (a, groupElement ) => { } },
            {"dock_bar_guid64", (a, groupElement ) => groupElement.DockBar64 = XmlUtils.GetGuid(a) },
            {"active_tool_bar_group", (a, groupElement ) => groupElement.ActiveToolbarGroup = XmlUtils.GetGuid(a) },
            {"single_file", (a, groupElement ) => groupElement.SingleFile = XmlUtils.GetBool(a,  true) },
            {"hide_single_tab", (a, groupElement ) => groupElement.HideSingleTab = XmlUtils.GetBool(a) },
            {"point_floating", (a, groupElement ) => groupElement.PointFloating = XmlUtils.GetPoint(a, Eto.Drawing.Point.Empty) },
        };

        protected Dictionary<string, Action<XmlNode, LegacyToolbarGroup>> ToolbarGroupProperties { get; } = new Dictionary<string, Action<XmlNode, LegacyToolbarGroup>>();

        /// <summary>
        /// All four version spellings write Version as a whole through GetVersion, so the attribute
        /// read last sets the stored value.
        /// </summary>
        protected Dictionary<string, Action<XmlAttribute, LegacyToolbarGroupItem>> ToolbarGroupItemAttributes { get; } = new Dictionary<string, Action<XmlAttribute, LegacyToolbarGroupItem>>
        {
            {"guid", (a, groupItem ) => groupItem.Id = XmlUtils.GetGuid(a) },
            {"modified", (a, groupItem ) => groupItem.Modified = XmlUtils.GetBool(a) },
            {"major_version", (a, groupItem ) => groupItem.Version = XmlUtils.GetVersion(a) },
            {"minor_version", (a, groupItem ) => groupItem.Version = XmlUtils.GetVersion(a)  },
            { "major_ver", (a, groupItem )=> groupItem.Version = XmlUtils.GetVersion(a)  },
            { "minor_ver", (a, groupItem )=> groupItem.Version = XmlUtils.GetVersion(a)  },
            { "ImportedFromFileGuid", (a, groupItem )=> groupItem.ImportedFromFileGuid = XmlUtils.GetGuid(a)  },
            { "ImportedFromItemGuid", (a, groupItem )=> groupItem.ImportedFromItemGuid = XmlUtils.GetGuid(a)  },
        };

        /// <summary>
        /// A sidebar element gives two ids: its own guid value becomes SidebarItemId and its guid
        /// attribute becomes SidebarId.
        /// </summary>
        protected Dictionary<string, Action<XmlNode, LegacyToolbarGroupItem>> ToolbarGroupItemProperties { get; } = new Dictionary<string, Action<XmlNode, LegacyToolbarGroupItem>>
        {
            {"text", (n, groupItem ) => groupItem.Name = XmlUtils.GetLocaleText(n) },
            {"tool_bar_id", (n, groupItem ) => groupItem.Toolbar = XmlUtils.GetGuid(n) },
            {"sidebar", (n, groupItem ) => {
                groupItem.SidebarItemId = XmlUtils.GetGuid(n); // should be from "guid"
                groupItem.SidebarId = XmlUtils.GetGuid(n, "guid");
                } }
        };

        /// <summary>
        /// bitmap_guid and bitmap_id both set Bitmap; platforms goes through GetPlatform, so a
        /// missing or unknown value means All.
        /// </summary>
        protected Dictionary<string, Action<XmlAttribute, LegacyToolbarMacro>> MacroAttributes { get; } = new Dictionary<string, Action<XmlAttribute, LegacyToolbarMacro>>
        {
            {"guid", (a, macroElement ) => macroElement.Id = XmlUtils.GetGuid(a) },
            {"modified", (a, macroElement ) => macroElement.Modified = XmlUtils.GetBool(a) },
            {"bitmap_guid", (a, macroElement ) => macroElement.Bitmap = XmlUtils.GetGuid(a) },
            {"bitmap_id", (a, macroElement ) => macroElement.Bitmap = XmlUtils.GetGuid(a) },
            {"platforms", (a, macroElement ) => macroElement.Platforms = GetPlatform(a) },
            { "ImportedFromFileGuid", (a , macroElement ) => macroElement.ImportedFromFileGuid = XmlUtils.GetGuid(a)},
            { "ImportedFromItemGuid", (a , macroElement ) => macroElement.ImportedFromItemGuid = XmlUtils.GetGuid(a)},
        };

        /// <summary>
        /// help_text is mapped to Ignore so it is known but stored nowhere; the script is kept as
        /// raw InnerText, and ParseScript is not applied here.
        /// </summary>
        protected Dictionary<string, Action<XmlNode, LegacyToolbarMacro>> MacroProperties { get; } = new Dictionary<string, Action<XmlNode, LegacyToolbarMacro>>
        {
            {"text", (n, macroElement ) => macroElement.Name = XmlUtils.GetLocaleText(n)},
            {"tooltip", (n, macroElement ) => macroElement.ToolTip = XmlUtils.GetLocaleText(n) },
            {"menu_text", (n, macroElement ) => macroElement.MenuText = XmlUtils.GetLocaleText(n) },
            {"button_text", (n, macroElement ) =>  macroElement.ButtonText = XmlUtils.GetLocaleText(n) },
            {"help_text", Ignore },
            {"script", (n, macroElement ) => macroElement.Script = n.InnerText},
        };
        #endregion

        /// <summary>
        /// FixBadMacroName walks the macro texts in this order, so Name is the first candidate
        /// donor, then ButtonText, MenuText and ToolTip.
        /// </summary>
        static List<Func<LegacyToolbarMacro, LegacyLocaleText>> LocaleFillers { get; } = new List<Func<LegacyToolbarMacro, LegacyLocaleText>>()
        {
            (LegacyToolbarMacro lti) => lti.Name,
            (LegacyToolbarMacro lti) => lti.ButtonText,
            (LegacyToolbarMacro lti) => lti.MenuText,
            (LegacyToolbarMacro lti) => lti.ToolTip,
        };

        /// <summary>
        /// The toolbar with this id is treated apart: LoadToolbarItem gives its items back their
        /// earlier parent, and TryResolveCopies skips it, so its items neither get copied macros
        /// nor count toward duplicate ids.
        /// </summary>
        static Guid MostRecentlyUsedId { get; } = new Guid("00211289-60a5-460b-88dc-cc667b234dbd");

        /// <summary>
        /// TryFill borrows missing ToolTip locales from Name first, then MenuText, then ButtonText.
        /// </summary>
        static List<Func<LegacyToolbarMacro, LegacyLocaleText>> ToolTipBorrowOrder { get; } = new List<Func<LegacyToolbarMacro, LegacyLocaleText>>()
        {
            (LegacyToolbarMacro ltm) => ltm.Name,
            (LegacyToolbarMacro ltm) => ltm.MenuText,
            (LegacyToolbarMacro ltm) => ltm.ButtonText,
        };

        /// <summary>
        /// TryFill borrows missing MenuText locales from Name first, then ButtonText, then ToolTip.
        /// </summary>
        static List<Func<LegacyToolbarMacro, LegacyLocaleText>> MenuTextBorrowOrder { get; } = new List<Func<LegacyToolbarMacro, LegacyLocaleText>>()
        {
            (LegacyToolbarMacro ltm) => ltm.Name,
            (LegacyToolbarMacro ltm) => ltm.ButtonText,
            (LegacyToolbarMacro ltm) => ltm.ToolTip,
        };

        /// <summary>
        /// Fourteen, the number of locales Locales yields; TryFill treats a text with at least this
        /// many entries as complete.
        /// </summary>
        static int LocaleCount { get; } = Locales().Count();

        /// <summary>
        /// Passing an existing file lets a derived serializer, such as the diff serializer built in
        /// TryResolveAnyDiffs, write onto a model already loaded; with no argument a fresh empty
        /// file is parsed into.
        /// </summary>
        public LegacyRuiFileSerializer(LegacyRuiFile file = null)
        {
            File = file ?? new LegacyRuiFile();
        }

        /// <summary>
        /// Entry point for a parsed XmlDocument: resets the bitmap strips and textures so a strip
        /// from an earlier load is never sliced into this file's icons, records the path, and
        /// parses the RhinoUI root; any exception is logged and the accumulated Result returned.
        /// </summary>
        public override SerializerResult TryDeserialize(string filePath, XmlDocument doc, out LegacyRuiFile ruiFile)
        {
            ruiFile = null;
            LargeBitmapBytes = null;
            MediumBitmapBytes = null;
            SmallBitmapBytes = null;
            LargeBitmapTexture = null;
            MediumBitmapTexture = null;
            SmallBitmapTexture = null;
            // A null document is logged as critical and Result is returned without touching File.
            if (doc == null)
            {
                Log("Doc is null!", Severity.Crit);
                return Result;
            }

            // FilePath and File.Source are set before parsing so log messages and the model carry
            // the path even if parsing throws.
            FilePath = filePath;
            File.Source = filePath;

            try
            {
                // SelectSingleNode with a bare name on the document matches only a root element
                // named RhinoUI; otherwise null goes on and the XmlNode overload logs it as
                // critical.
                var ruiNode = doc.SelectSingleNode(VersionNodeName);
                return TryDeserialize(ruiNode, out ruiFile);
            }
            catch (Exception ex)
            {
                Log(ex);
                return Result;
            }
        }

        /// <summary>
        /// Loads a RUI stream with no explicit diff stream, so the diff step looks for a diff file
        /// on disk.
        /// </summary>
        public static SerializerResult TryDeserializeLegacy(Stream ruiStream, string ruiPath, out LegacyRuiFile legacyRuiFile, out Version version)
        {
           return TryDeserializeLegacyPrivate(ruiStream, ruiPath,default, out legacyRuiFile, out version);
        }

        /// <summary>
        /// Loads a RUI stream and applies the given diff stream in place of any diff file on disk.
        /// </summary>
        public static SerializerResult TryDeserializeLegacy(Stream ruiStream, Stream diffStream, string ruiPath, out LegacyRuiFile legacyRuiFile, out Version version)
        {
            return TryDeserializeLegacyPrivate(ruiStream, ruiPath, diffStream, out legacyRuiFile, out version);
        }

        /// <summary>
        /// Runs the full pipeline; each stage's result is pushed into one accumulator and checked
        /// with IsFailure before the next stage, so a later stage never runs on a failed earlier
        /// one.
        /// </summary>
        static SerializerResult TryDeserializeLegacyPrivate(Stream ruiStream, string ruiPath, Stream? diffStream, out LegacyRuiFile legacyRuiFile, out Version version)
        {
            legacyRuiFile = null;
            version = new Version(0, 0, 0, 0);

            var result = new SerializerResult(Severity.Err);

            // make sure we can read the ui version
            result.Push(TryGetVersion(ruiStream, out version));
            // TryGetVersion rewinds the stream to position 0, so the full parse below starts at
            // the beginning; the stream must therefore be seekable.
            if (result.IsFailure)
                return result;

            // also fail on rui too old, too new
            if (version.Major <= 0)
                return SerializerResult.Failure(Localization.LocalizeString("Version is less than 0", 2513));

            //read the rui file
            var serailizer = new LegacyRuiFileSerializer();
            // Files whose major version is 0 or less are turned away before this parse; with no
            // major attribute TryGetVersion uses "0", so such a file is rejected too.
            result.Push(serailizer.TryDeserialize(ruiStream, out legacyRuiFile));
            if (result.IsFailure)
                return result;
            // OriginalPath must be set before the diff step, since TryResolveAnyDiffs() derives
            // the settings folder from it.
            legacyRuiFile.OriginalPath = ruiPath;

            //resolve references - get the bitmaps, lookup toolbarItem references, etc
            result.Push(serailizer.TryResolveReferences());
            // References are bound before diffs; each diff pass then calls TryResolveReferences
            // again, so elements a diff adds also get icons, macros and toolbars. An explicit diff
            // stream takes precedence over the diff file named by File.DiffFileName.
            if (result.IsFailure)
                return result;

            //patch any diffs - this applies to all RUI files
            if (diffStream != null)
                result.Push(serailizer.TryResolveAnyDiffs(diffStream));
            else
                result.Push(serailizer.TryResolveAnyDiffs());

            // Copies are resolved last, over the merged model, so duplicate detection also sees
            // items and macros that came from the diff.
            if (result.IsFailure)
                return result;

            // resolve copies
            result.Push(serailizer.TryResolveCopies());
            // TryResolveCopies always reports success, so the outcome here reflects the earlier
            // stages.
            return result;
        }

        /// <summary>
        /// Streams through the XML only until the start tag of the RhinoUI element, so the rest of
        /// the document is not parsed here; the four version components are built from the major
        /// and minor attributes plus ".0.0".
        /// </summary>
        static SerializerResult TryGetVersion(Stream stream, out Version version)
        {
            version = new Version(0, 0, 0, 0);
            try
            {
                var settings = new XmlReaderSettings()
                {
                    IgnoreWhitespace = true,
                    IgnoreComments = true,
                    DtdProcessing = DtdProcessing.Ignore
                };

                // XmlReaderSettings.CloseInput keeps its default of false, so disposing the reader
                // leaves the stream open for the full parse that follows.
                using (var xr = XmlReader.Create(stream, settings))
                {
                    while (xr.Read())
                    {
                        if (xr.NodeType == XmlNodeType.Element && xr.Name == VersionNodeName)
                        {
                            var majorVersionString = xr.GetAttribute("major_ver") ?? xr.GetAttribute("major_version") ?? "0";
                            var minorVersionString = xr.GetAttribute("minor_ver") ?? xr.GetAttribute("minor_version") ?? "0";

                            // A non-numeric attribute such as "x" makes TryParse fail, and version
                            // then holds the value TryParse left.
                            var parsed = Version.TryParse(majorVersionString + "." + minorVersionString + ".0.0", out version);

                            // reset reader
                            stream.Seek(0, SeekOrigin.Begin);
                            // Rewinding is needed whichever way the loop ends, so the caller's
                            // second read starts at the document's first byte.
                            stream.Position = 0;
                            return parsed ? SerializerResult.Success() : SerializerResult.IfNotNull("Version is null");
                        }
                    }
                }

                // reset reader
                stream.Seek(0, SeekOrigin.Begin);
                stream.Position = 0;

                // The same rewind has happened, but no RhinoUI element was found, so the pipeline
                // stops here.
                return SerializerResult.Failure("Could not find Version");
            }
            catch (Exception ex)
            {
                // Exceptions become a failure carrying the message; for example Seek throws
                // NotSupportedException on a stream that cannot seek.
                return SerializerResult.Failure(ex.Message);
            }
        }

        /// <summary>
        /// Parses the RhinoUI element into File: file-level attributes through inline handlers and
        /// each register element through its own register method. The version handlers rebuild
        /// Version one component at a time, so major and minor may appear in either order.
        /// </summary>
        public SerializerResult TryDeserialize(XmlNode ruiNode, out LegacyRuiFile ruiFile)
        {
            ruiFile = File;
            try
            {
                // A missing node is logged as critical; File is still handed back but is not added
                // to PreviousFiles.
                if (ruiNode == null)
                {
                    Log("RhinoUI XmlNode could not be found on RUI File", Severity.Crit);
                    return Result;
                }

                // Must run before the registers are parsed, since menus, toolbars, groups and
                // macros read their child handlers from dictionaries this call fills.
                InitInstructions();

                DeserializeWithInstructions(ruiNode,
                    new Dictionary<string, Action<XmlAttribute>>()
                    {
                    {"major_ver", (a) => File.Version = GetMajorVersion(File, a) },
                    {"minor_ver", (a) => File.Version = GetMinorVersion(File, a) },
                    {"major_version", (a) => File.Version = GetMajorVersion(File, a) },
                    {"minor_version", (a) => File.Version = GetMinorVersion(File, a) },
                    {"plug_in_guid", (a) => File.PlugInId = XmlUtils.GetGuid(a) },
                    {"guid", (a) => File.Id = XmlUtils.GetGuid(a, Guid.Empty) },
                    {"localize", (a) => File.Localize = XmlUtils.GetBool(a) },
                    {"default_language_id", (a) => File.DefaultLanguage = XmlUtils.GetEnum(a, LegacyLocale.None) },
                    {"sidebar_one", (a) => File.SideBar = XmlUtils.GetGuid(a) },
                    {"dpi_scale", (a) => File.DpiScale = XmlUtils.GetInt(a, 100) },
                    {"modified", (a) => File.ModifiedFlag = XmlUtils.GetBool(a, true) },
                    },
                    new Dictionary<string, Action<XmlNode>>()
                    {
                        {"extend_rhino_menus", ExtendedMenuRegister },
                        {"menus", MenuRegister },
                        {"tool_bars", (n) => ToolbarRegister(n) },
                        {"icons", (n) => IconRegister(File, n) },
                        {"bitmaps", (n) => BitmapRegister(File, n) },
                        {"macros", MacroRegister },
                        {"scripts", (n) => ScriptRegister(File,n)},
                        {"tool_bar_groups", (n) => ToolbarGroupRegister(File, n) },
                    },
                    new[]
                    {
                        "bitmaps",
                        "macros",
                    });

                // Registered only after the whole node is parsed, so later files can point into
                // this one; during this file's own parse its entry is present only if an earlier
                // load registered the same id.
                PreviousFiles[File.Id] = File;
                return Result;
            }
            catch (Exception ex)
            {
                Log(ex);
                return Result;
            }
        }

        /// <summary>
        /// Binds what parsing left as bare ids. It runs again after each diff pass and is meant to
        /// be repeatable: ResolveMacro returns early for references that already have a value, and
        /// ResolveBitmapTexture fills only sizes whose Image is still null.
        /// </summary>
        public override SerializerResult TryResolveReferences()
        {
            ResolveBitmapTexture(File);
            ResolveIconsForMacrosAndToolbars(File);
            ResolveToolbarMacros();
            ResolveToolbarGroups(File);
            return Result;
        }

        Version GetMinorVersion(LegacyRuiFile toolbar, XmlAttribute attribute)
        {
            var minor = 0;
            if (attribute != null)
                minor = XmlUtils.GetInt(attribute);

            return new Version(toolbar.Version.Major, minor, toolbar.Version.Build, toolbar.Version.Revision);
        }

        /// <summary>
        /// A missing attribute gives major 0; minor, build and revision are kept from the current
        /// Version.
        /// </summary>
        Version GetMajorVersion(LegacyRuiFile toolbar, XmlAttribute attribute)
        {
            var major = 0;
            if (attribute != null)
                major = XmlUtils.GetInt(attribute);

            //since there is no dif schema yet, we can not have this.
            if (this is LegacyRuiDiffFileSerializer)
                return toolbar.Version;

            return new Version(major, toolbar.Version.Minor, toolbar.Version.Build, toolbar.Version.Revision);
        }

        /// <summary>
        /// Group items are bound to toolbars only from this file's ToolbarRegister; PreviousFiles
        /// is not searched, and an unbound item is logged at Info and left without a value.
        /// </summary>
        void ResolveToolbarGroups(LegacyRuiFile file)
        {
            //resolve toolbars in groups
            foreach (var group in file.ToolbarGroupsRegister)
            {
                foreach (var item in group.Children)
                {
                    var guid = item.Toolbar.Id;

                    if (file.ToolbarRegister.TryGet(guid, out var toolbar))
                        item.Toolbar.Value = toolbar;
                    else
                        Log($"Could not resolve Toolbar {guid}", Severity.Info);
                }
            }
        }


        /// <summary>
        /// Icons are looked up by type in the same register, so one id can give both a
        /// LegacyToolbarBitmap and a LegacyToolbarSvgIcon. A macro prefers its Bitmap id and falls
        /// back to its Svg id when the bitmap id is empty.
        /// </summary>
        void ResolveIconsForMacrosAndToolbars(LegacyRuiFile file)
        {
            //resolve icons in macros
            foreach (var macro in file.MacroRegister)
            {
                var iconId = macro.Bitmap.Id != Guid.Empty ? macro.Bitmap.Id : macro.Svg.Id;
                if (file.IconRegister.TryGet(iconId, out LegacyToolbarBitmap icon))
                    macro.Bitmap.Value = icon;

                //useable with either
                if (file.IconRegister.TryGet(iconId, out LegacyToolbarSvgIcon svgOrPng))
                {
                    macro.Svg = svgOrPng;
                }
                else if (macro.Bitmap.Value == null)
                {
                    Rhino.Runtime.HostUtils.LogDebugEvent($"RUI load: macro {macro.Id} refers to icon {iconId}, which is not in the file.");
                }
            }

            // The loop variable is a toolbar; its SVG is looked up by its Svg id first, then by
            // its Bitmap id, so a bitmap_guid that names an SVG icon still binds.
            foreach (var toolbarItem in file.ToolbarRegister)
            {
                if (file.IconRegister.TryGet(toolbarItem.Bitmap.Id, out LegacyToolbarBitmap icon))
                    toolbarItem.Bitmap.Value = icon;

                if (file.IconRegister.TryGet(toolbarItem.Svg.Id, out LegacyToolbarSvgIcon svg))
                    toolbarItem.Svg = svg;
                else if (file.IconRegister.TryGet(toolbarItem.Bitmap.Id, out svg))
                    toolbarItem.Svg = svg;
            }
        }

        /// <summary>
        /// Builds the item label from the button text or the name, borrowing missing locales from the other
        /// </summary>
        /// <param name="macro"></param>
        private static void CaptureItemLabel(LegacyToolbarMacro macro)
        {
            // Example: ButtonText {en "Box"} and Name {en "Box3", de "Quader"} give a label en
            // "Box", de "Quader"; ReturnCopy keeps later edits to the label from reaching
            // ButtonText or Name.
            var hasButtonText = !macro.ButtonText.IsEmpty();
            var label = hasButtonText ? macro.ButtonText.ReturnCopy() : macro.Name.ReturnCopy();
            var fallback = hasButtonText ? macro.Name : macro.ButtonText;
            foreach (var locale in Locales())
            {
                if (label.TryGetValue(locale, out var current) && !string.IsNullOrEmpty(current))
                    continue;
                if (fallback.TryGetValue(locale, out var alt) && !string.IsNullOrEmpty(alt))
                    label.UpdateText(locale, alt);
            }

            macro.ItemLabel = label;
        }

        /// <summary>
        /// The left macro's label wins, then the right macro's; when both are empty the item keeps
        /// its name, otherwise the name read from the item's text element is replaced by a copy of
        /// the label.
        /// </summary>
        private static void FillItemName(LegacyToolbarItem toolbarItem)
        {
            var itemLabel = ItemLabel(toolbarItem.LeftMacro);
            if (itemLabel.IsEmpty())
                itemLabel = ItemLabel(toolbarItem.RightMacro);
            if (itemLabel.IsEmpty())
                return;
            toolbarItem.Name = itemLabel.ReturnCopy();
        }
        /// <summary>
        /// Returns LegacyLocaleText.Default for a null reference or an unbound macro, so callers
        /// can call IsEmpty on the result without a null check.
        /// </summary>
        private static LegacyLocaleText ItemLabel(LegacyRefResource<LegacyToolbarMacro> macro)
        {
            var m = macro?.Value;
            if (m == null)
                return LegacyLocaleText.Default;
            return m.ItemLabel;
        }

        /// <summary>
        /// Scrubs macro name of bad values by borrowing from other languages
        /// </summary>
        /// <param name="macro"></param>
        public static void FixBadMacroName(LegacyToolbarMacro macro)
        {
            // Two passes: the first finds a good donor text and whether any text is bad, and the
            // second writes the donor into every bad or empty text. Example: Name "Macro 12",
            // ButtonText "Line" marks a bad name, takes "Line" at index 1 and stops; then Name,
            // and MenuText or ToolTip if empty, get English_US "Line".
            string goodName = string.Empty;
            int goodNameIndex = -1;
            bool foundBadName = false;

            for (int i = 0; i < LocaleFillers.Count; i++)
            {
                LegacyLocaleText localeText = LocaleFillers[i](macro);
                // Empty texts are skipped in the first pass, so empty texts alone never start the
                // rewrite.
                if (localeText.IsEmpty())
                    continue;

                // The first pass stops at a bad text once a donor is known, or at the first good
                // text after a bad one, so the donor is the earliest good text in LocaleFillers
                // order.
                if (HasBadText(localeText))
                {
                    foundBadName = true;
                    if (goodNameIndex >= 0)
                        break;
                    else continue;
                }

                // The donor is whatever GetText returns for that text, and the second pass stores
                // it only under English_US.
                goodName = localeText.GetText();
                goodNameIndex = i;

                if (foundBadName)
                    break;
            }

            // With no bad text nothing changes, even when some texts are empty.
            if (!foundBadName)
                return;
            if (string.IsNullOrEmpty(goodName))
                return;

            for (int i = 0; i < LocaleFillers.Count; i++)
            {
                if (i == goodNameIndex)
                    continue;

                LegacyLocaleText localeText = LocaleFillers[i](macro);
                // Only bad or empty texts are rewritten; other locales inside those texts stay as
                // they were.
                if (HasBadText(localeText) || localeText.IsEmpty())
                    localeText.UpdateText(LegacyLocale.English_US, goodName);
            }
        }

        /// <summary>
        /// A null text counts as bad; the prefix test uses the culture-sensitive StartsWith(string)
        /// overload with the literal "Macro ".
        /// </summary>
        private static bool HasBadText(LegacyLocaleText text)
        {
            if (text == null)
                return true;
            if (text.GetText().StartsWith("Macro "))
                return true;
            return false;
        }

        /// <summary>
        /// Each item is bound inside its own try/catch, so an exception on one item is logged and
        /// the rest of the toolbar still binds; the status codes from ResolveMacro are not used.
        /// </summary>
        void ResolveToolbarMacros()
        {
            foreach (var toolbarElement in File.ToolbarRegister)
            {
                foreach (LegacyToolbarItem toolbarItem in toolbarElement)
                {
                    try
                    {
                        ResolveMacro(toolbarItem, toolbarItem.LeftMacro);
                        ResolveMacro(toolbarItem, toolbarItem.RightMacro);

                        FillItemName(toolbarItem);
                    }
                    catch (Exception ex)
                    {
                        Log(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves a macro reference of a toolbar item from this file or a previously loaded file
        /// </summary>
        /// <param name="toolbarItem"></param>
        /// <param name="macro"></param>
        /// <returns></returns>
        int ResolveMacro(LegacyToolbarItem toolbarItem, LegacyRefResource<LegacyToolbarMacro> macro)
        {
            if (macro == null)
                return 1;

            if (macro.HasValue)
                return 0;

            if (macro.Id == Guid.Empty)
                return 0;


            // A cross-file reference needs its source file in PreviousFiles; the macro is looked
            // for in that file first and then in this file.
            if (macro.SourceFileGuid != Guid.Empty)
            {
                //scenario where source_guid == guid because the macro is from another rui file
                if (!PreviousFiles.TryGetValue(macro.SourceFileGuid, out var lab))
                {
                    Log($"Could not find SourceFile {macro.SourceFileGuid}", Severity.Debug);
                    return 1;
                }

                if (!lab.MacroRegister.TryGet(macro.Id, out var foundMacro) && !File.MacroRegister.TryGet(macro.Id, out foundMacro))
                {
                    Log($"Could not find Macro {macro.Id} in File {lab.OriginalPath} / {lab.Id} OR from original file", Severity.Debug);
                    return 1;
                }

                //copy becuause it sounds like ... they take it as a starting point? each instance target is separate but can reference the other as a starting point. even though they have different guids.
                var copy = foundMacro.ReturnCopy(false);
                FixBadMacroName(copy);
                macro.Value = copy;
                UpdateBadToolbarItemNameFromMacro(toolbarItem, copy);
                return 0;
            }

            // A same-file miss falls back to searching every previous file, and the first file in
            // dictionary order that has the id wins.
            if (!File.MacroRegister.TryGet(macro.Id, out var macroCopy))
            {
                foreach (var file in PreviousFiles.Values)
                {
                    if (file.MacroRegister.TryGet(macro.Id, out macroCopy))
                        break;
                }

                if (macroCopy == null)
                {
                    Log($"Could not find Macro {macro.Id} in same file {File.OriginalPath} / {File.Id}", Severity.Debug);
                    return 1;
                }
            }

            // Same-file macros are not copied: the registered instance is bound and edited
            // directly, so every item pointing at it shares it until TryResolveCopies splits the
            // duplicates.
            FixBadMacroName(macroCopy);
            macro.Value = macroCopy;
            UpdateBadToolbarItemNameFromMacro(toolbarItem, macroCopy);

            return 0;
        }

        /// <summary>
        /// Only an empty name or one starting with the localized "Toolbar item" (case ignored) is
        /// replaced. The donor is Name, else MenuText, else ToolTip; for example "Toolbar item 3"
        /// with an empty Name and MenuText "Circle" becomes "Circle". FillItemName runs afterwards
        /// and may replace it again with the macro's item label.
        /// </summary>
        public static void UpdateBadToolbarItemNameFromMacro(LegacyToolbarItem item, LegacyToolbarMacro macroCopy)
        {
            if (!HasBadItemName(item))
                return;

            LegacyLocaleText mac = macroCopy.Name.IsEmpty() ? macroCopy.MenuText : macroCopy.Name;
            if (mac.IsEmpty())
                mac = macroCopy.ToolTip;
            if (mac.IsEmpty())
                return;

            item.Name = mac.ReturnCopy();
        }

        private static bool HasBadItemName(LegacyToolbarItem item)
        {
            return item.Name.IsEmpty() || item.Name.GetText().StartsWith(Localization.LocalizeString("Toolbar item", 2114), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Decodes the stored strips into Eto bitmaps, then for each icon size cuts one cell per
        /// bitmap icon that has an entry of that size and no image yet. A decode exception is
        /// swallowed and leaves that texture null, so that size is skipped.
        /// </summary>
        void ResolveBitmapTexture(LegacyRuiFile file)
        {
            try
            {
                if (SmallBitmapBytes != null)
                    SmallBitmapTexture = new Eto.Drawing.Bitmap(SmallBitmapBytes.Bytes);
                if (MediumBitmapBytes != null)
                    MediumBitmapTexture = new Eto.Drawing.Bitmap(MediumBitmapBytes.Bytes);
                if (LargeBitmapBytes != null)
                    LargeBitmapTexture = new Eto.Drawing.Bitmap(LargeBitmapBytes.Bytes);
            }
            catch { }

            // A size with no strip gives null, and a strip smaller than one icon in either
            // dimension is skipped.
            foreach (int iconSize in this.IconSizes)
            {
                Eto.Drawing.Bitmap src = iconSize switch
                {
                    16 => this.SmallBitmapTexture,
                    24 => this.MediumBitmapTexture,
                    32 => this.LargeBitmapTexture,
                    _ => null
                };

                if (src == null
                    || iconSize <= 0
                    || src.Width < iconSize
                    || src.Height < iconSize
                )
                    continue;

                using Eto.Drawing.BitmapData data = src.Lock();


                // The strip stays locked through data for this whole size pass; the using
                // declaration releases it at the end of each pass of the size loop.
                foreach (ILegacyToolbarIcon legacyToolbarIcon in file.IconRegister)
                {
                    if (legacyToolbarIcon is LegacyToolbarBitmap icon
                        && icon.TryGet(iconSize, out var size)
                        && size.Image == null)
                    {
                        try
                        {

                            // Cells run left to right, then top to bottom. Example: a 240×48 strip
                            // at size 24 gives 10 columns and 2 rows, so Index 13 is column 3, row
                            // 1, read from x 72, y 24.
                            int count1 = src.Width / iconSize;
                            int count2 = src.Height / iconSize;
                            if (count1 <= 0)
                                continue;
                            if (count2 <= 0)
                                continue;
                            int col = size.Index % count1;
                            int row = size.Index / count1;
                            if (col >= count1)
                                continue;
                            if (row >= count2)
                                continue;
                            int x = col * iconSize;
                            int y = row * iconSize;
                            bool empty = true;
                            // A fresh bitmap is made for each icon so no two icons share pixel
                            // data.
                            Eto.Drawing.Bitmap bitmap = new Eto.Drawing.Bitmap(iconSize, iconSize, Eto.Drawing.PixelFormat.Format32bppRgba);
                            using (Eto.Drawing.BitmapData bitmapData = bitmap.Lock())
                            {
                                for (int j = 0; j < iconSize; j++)
                                {
                                    for (int k = 0; k < iconSize; k++)
                                    {
                                        Eto.Drawing.Color pixel = data.GetPixel(x + k, y + j);
                                        // Only pixels with alpha above zero are copied; a cell
                                        // with none is thrown away and that size keeps no image.
                                        if (pixel.A <= 0)
                                            continue;
                                        bitmapData.SetPixel(k, j, pixel);
                                        empty = false;
                                    }
                                }
                            }

                            if (empty)
                                continue;

                            size.Image = bitmap;
                        }
                        catch (Exception ex)
                        {
                            // A failure on one icon is logged and the loop goes on with the next
                            // icon.
                            Log(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Virtual so a derived serializer can add or swap handlers; because the dictionaries are
        /// filled with Add, it may run only once per instance. A nested menu element goes back
        /// through DeserializeMenu with the same extended flag and is added to its parent menu.
        /// </summary>
        protected virtual void InitInstructions()
        {
            // menu
            LegacyMenuProperties.Add("text", (a, menu) => menu.Name = XmlUtils.GetLocaleText(a));
            LegacyMenuProperties.Add("menu", (a, menu) => menu.TryAdd(DeserializeMenu(a, false)));
            LegacyMenuProperties.Add("menu_item", LoadMenuItem);

            // extended menu
            LegacyExtendedMenuProperties.Add("text", (a, menu) => menu.Name = XmlUtils.GetLocaleText(a));
            LegacyExtendedMenuProperties.Add("menu", (a, menu) => menu.TryAdd(DeserializeMenu(a, true)));
            LegacyExtendedMenuProperties.Add("menu_item", LoadMenuItem);

            // tool bat item
            LoadToolbarItemsProperties.Add("tool_bar_item", LoadToolbarItem);

            // The library-id elements go to Defunct, so only the macro ids themselves are read
            // into the item.
            ToolbarItemProperties.Add("left_macro_id", FillLeftMacro);
            ToolbarItemProperties.Add("right_macro_id", FillRightMacro);
            ToolbarItemProperties.Add("left_macro_lib_id", Defunct);
            ToolbarItemProperties.Add("right_macro_lib_id", Defunct);
            ToolbarItemProperties.Add("link", (n, toolbarItem) => toolbarItem.Link = GetLink(toolbarItem, n));
            ToolbarItemProperties.Add("text", (n, toolbarItem) => toolbarItem.Name = XmlUtils.GetLocaleText(n));

            // toolbar properties
            ToolbarProperties.Add("text", (n, toolbar) => toolbar.Name = XmlUtils.GetLocaleText(n));
            ToolbarProperties.Add("tool_bar_item", LoadToolbarItem);

            //  toolbarGroup properties            
            ToolbarGroupProperties.Add("text", (n, groupElement) => groupElement.Name = XmlUtils.GetLocaleText(n));
            ToolbarGroupProperties.Add("tool_bar_group_item", (n, groupElement) => LoadToolbarGroupItem(groupElement, n));
            ToolbarGroupProperties.Add("dock_bar_info", (n, groupElement) => groupElement.DockBarInfo = LoadInfo(n));

            // Toolbars, toolbar groups and macros get their element handlers here, after the
            // item-level handlers they use.
            ToolbarRegisterProperties.Add("tool_bar", LoadToolbar);

            MacroRegisterProperties.Add("macro_item", LoadMacro);
        }

        /// <summary>
        /// Each menu under extend_rhino_menus is loaded as an extended menu, so its children use
        /// LegacyExtendedMenuProperties.
        /// </summary>
        void ExtendedMenuRegister(XmlNode manyMenusNode)
        {
            DeserializeWithInstructions(manyMenusNode,
                null,
                new Dictionary<string, Action<XmlNode>>
               {
                        {"menu", (n) => LoadExtendedMenu(n) },
               },
                new[]
                {
                    "menu",
                }
                );
        }

        void LoadExtendedMenu(XmlNode menuNode)
        {
            // The lookup may hand back a menu already registered under the element's source guid,
            // so a repeated element merges into it; the TryAdd result below is not checked.
            TryGetNewOrExisting(menuNode, true, out var menu);
            _ = DeserializeMenu(menuNode, true, menu);
            File.ExtendedMenuRegister.TryAdd(menu);
        }

        /// <summary>
        /// Each menu under menus is loaded as a normal menu with LegacyMenuProperties.
        /// </summary>
        void MenuRegister(XmlNode manyMenusNode)
        {
            DeserializeWithInstructions(manyMenusNode,
              null,
              new Dictionary<string, Action<XmlNode>>
             {
                        {"menu", (n) => LoadMenu(n) },
             },
              new[]
              {
                    "menu",
              }
              );
        }

        void LoadMenu(XmlNode menuNode)
        {
            // As for extended menus, a source-guid match is reused and filled, and the TryAdd
            // result is not checked.
            TryGetNewOrExisting(menuNode, false, out var menu);
            _ = DeserializeMenu(menuNode, false, menu);
            File.MenuRegister.TryAdd(menu);
        }

        /// <summary>
        /// Only for extended and normal menu elements
        /// </summary>
        /// <param name="menuNode"></param>
        /// <param name="extended"></param>
        /// <param name="menu"></param>
        /// <returns></returns>
        LegacyMenu DeserializeMenu(XmlNode menuNode, bool extended, LegacyMenu menu = null)
        {
            // Nested menus arrive with menu null, so they do their own source-guid lookup; the ??=
            // guards against that lookup leaving null.
            if (menu == null)
                TryGetNewOrExisting(menuNode, extended, out menu);
            menu ??= new();

            // The extended flag only picks which child-handler dictionary applies; attributes
            // always use LegacyMenuAttributes.
            var props = extended ? LegacyExtendedMenuProperties : LegacyMenuProperties;

            DeserializeWithInstructions(menuNode,
            menu,
            LegacyMenuAttributes,
            props,
            "source_file_guid");

            return menu;
        }


        /// <summary>
        /// Virtual so a derived serializer can change how items join a menu; here each element
        /// always becomes a new item.
        /// </summary>
        protected virtual void LoadMenuItem(XmlNode itemNode, LegacyMenu menu)
        {
            var menuItem = DeserializeMenuItem(itemNode);
            menu.TryAdd(menuItem);
        }

        LegacyMenuItem DeserializeMenuItem(XmlNode itemNode)
        {
            LegacyMenuItem item = new();

            DeserializeWithInstructions(itemNode,
                item,
                MenuItemAttributes,
                MenuItemProperties,
                "source_guid");

            return item;
        }

        /// <summary>
        /// Only icon children are read; each goes to LoadIcon with the file passed in.
        /// </summary>
        void IconRegister(LegacyRuiFile ruiFile, XmlNode manyIconsNode)
        {
            DeserializeWithInstructions(manyIconsNode,
              null,
              new Dictionary<string, Action<XmlNode>>
             {
                        {"icon", (n) =>  LoadIcon(n, ruiFile) },
             }
              );
        }

        /// <summary>
        /// Parses one icon and registers it unless it is empty or has no id. A non-empty SourceGuid
        /// replaces Id and is then cleared, so the icon is stored under its source id. PNG data is
        /// turned into SVG before registration, and a failed TryAdd, such as a repeated id, is
        /// logged at Info.
        /// </summary>
        void LoadIcon(XmlNode iconNode, LegacyRuiFile ruiFile)
        {
            LegacyToolbarSvgIcon toolbarSvgIcon = new();

            DeserializeWithInstructions(iconNode,
                toolbarSvgIcon,
                SvgIconAttributes,
                SvgIconProperties,
                "source_guid");

            if (toolbarSvgIcon.IsEmpty())
                return;

            if (toolbarSvgIcon.SourceGuid != Guid.Empty)
            {
                toolbarSvgIcon.Id = toolbarSvgIcon.SourceGuid;
                toolbarSvgIcon.SourceGuid = Guid.Empty;
            }

            if (toolbarSvgIcon.Id == Guid.Empty)
                return;

            toolbarSvgIcon.ResolvePngBytesIntoSvg();

            if (!ruiFile.IconRegister.TryAdd(toolbarSvgIcon))
                Log($"Could not register Icon {toolbarSvgIcon} : {toolbarSvgIcon.Id}", Severity.Info);
        }

        /// <summary>
        /// Keeps the guid only if ImageResources.ImageIdMap has it, so unknown resource ids end up
        /// as Guid.Empty.
        /// </summary>
        static Guid GetResourceId(XmlAttribute a)
        {
            var resourceId = XmlUtils.GetGuid(a);
            var imageIdMap = ImageResources.ImageIdMap;
            return imageIdMap.ContainsKey(resourceId) ? resourceId : Guid.Empty;
        }
        /// <summary>
        /// Accepts SVG text stored as escaped text, where InnerText starts with "&lt;", or as child
        /// markup, where InnerXml does; anything else gives an empty string. Example:
        /// &lt;dark_svg&gt;&lt;svg/&gt;&lt;/dark_svg&gt; has empty InnerText, so InnerXml
        /// "&lt;svg/&gt;" is returned.
        /// </summary>
        static string GetSvgValue(XmlNode node)
        {
            var val = node.InnerText ?? string.Empty;
            // eg,
            //<dark>&lt;?xml version="1.0" encoding="UTF-8" standalone="no"?&gt;
            if (val.StartsWith("<"))
                return val;

            val = node.InnerXml ?? string.Empty;
            // eg,
            //<dark_svg>&lt;?xml version="1.0" encoding="UTF-8" standalone="no"?&gt;
            if (val.StartsWith("<"))
                return val;
            return string.Empty;
        }

        /// <summary>
        /// One strip per size: LoadBitmapBytes sets these while parsing, ResolveBitmapTexture
        /// decodes them into the textures below, and the XmlDocument overload of TryDeserialize
        /// clears all six. A later bitmap element of the same size replaces an earlier one.
        /// </summary>
        LegacyRBitmap SmallBitmapBytes { get; set; }
        LegacyRBitmap MediumBitmapBytes { get; set; }
        LegacyRBitmap LargeBitmapBytes { get; set; }
        Eto.Drawing.Bitmap SmallBitmapTexture { get; set; }
        Eto.Drawing.Bitmap MediumBitmapTexture { get; set; }
        Eto.Drawing.Bitmap LargeBitmapTexture { get; set; }

        /// <summary>
        /// The cell size comes from the element name: medium and normal both mean 24, so if both
        /// appear the one read later supplies the 24-pixel strip.
        /// </summary>
        void BitmapRegister(LegacyRuiFile ruiFile, XmlNode node)
        {
            //we need to get the width of the icon from the bitmap icon node but nothing can be fully known about the image until bitmap bytes are parsed:
            DeserializeWithInstructions(node,
              null,
              new Dictionary<string, Action<XmlNode>>
             {
                        {"small_bitmap", (n) => DeserializeBitmaps(ruiFile, n, 16) },
                        {"medium_bitmap", (n) => DeserializeBitmaps(ruiFile, n, 24) },
                        {"normal_bitmap", (n) => DeserializeBitmaps(ruiFile, n, 24) },
                        {"large_bitmap", (n) => DeserializeBitmaps(ruiFile, n, 32) }
             }
              );
        }

        /// <summary>
        /// item_width and item_height are read but ignored, since the cell size comes from the
        /// parent element's name.
        /// </summary>
        void DeserializeBitmaps(LegacyRuiFile file, XmlNode iconNode, int size)
        {
            DeserializeWithInstructions(iconNode,
                new Dictionary<string, Action<XmlAttribute>>
                {
                    {"item_width", n => {} },
                    {"item_height", n => {} },
                },
                new Dictionary<string, Action<XmlNode>>
                {
                    { "bitmap_item", (n) => LoadBitmapItem(file, n, size) },
                    { "bitmap", (n) => LoadBitmapBytes(file, n, size) }
                });
        }

        void LoadBitmapItem(LegacyRuiFile file, XmlNode bitmapItemNode, int size)
        {
            LegacyToolbarBitmap icon = new();
            // Each bitmap item gives one size entry; for the same guid in another size group,
            // TryAdd adds that size entry to the icon already registered with that id.
            LegacyToolbarBitmapSize bitmapSize = new() { Size = size };

            // A missing index gives -1, and a guid is read under the explicit attribute name
            // "guid".
            DeserializeWithInstructions(bitmapItemNode,
              new Dictionary<string, Action<XmlAttribute>>
            {
                     {"guid", (a) => icon.Id = XmlUtils.GetGuid(a,"guid")  },
                     {"index", (a) => bitmapSize.Index = XmlUtils.GetInt(a, "index", -1)  },
            },
            null
             );
            icon.AddIcon(bitmapSize);
            if (!file.IconRegister.TryAdd(icon))
                Log($"Could not register Bitmap {icon} : {icon.Id}");
        }

        /// <summary>
        /// Sizes other than 16, 24 and 32 are ignored; if decoding the text throws, the exception
        /// is logged and the earlier strip for that size stays.
        /// </summary>
        void LoadBitmapBytes(LegacyRuiFile a, XmlNode bitmapNode, int size)
        {
            try
            {
                if (size == 16)
                    SmallBitmapBytes = new LegacyRBitmap(bitmapNode.InnerText);
                else if (size == 24)
                    MediumBitmapBytes = new LegacyRBitmap(bitmapNode.InnerText);
                else if (size == 32)
                    LargeBitmapBytes = new LegacyRBitmap(bitmapNode.InnerText);
            }
            catch (Exception ex)
            {
                Log(ex);
            }
        }

        /// <summary>
        /// Each tool_bar child goes to LoadToolbar through ToolbarRegisterProperties.
        /// </summary>
        void ToolbarRegister(XmlNode toolbarsNode)
        {
            DeserializeWithInstructions(toolbarsNode,
              null,
              ToolbarRegisterProperties,
              "tool_bar");
        }

        /// <summary>
        /// Maps a display style attribute value; unknown values give Bitmap
        /// </summary>
        /// <param name="attribute"></param>
        /// <returns></returns>
        public static LegacyItemDisplayStyle GetDisplayStyle(XmlAttribute attribute)
        {
            // A null attribute value falls through to Bitmap, and matching ignores case because of
            // ToLowerInvariant.
            var val = attribute.Value?.ToLowerInvariant();

            return val switch
            {
                "text_only" => LegacyItemDisplayStyle.Text,
                "control_and_text" => LegacyItemDisplayStyle.BitmapAndText,
                "control_only" => LegacyItemDisplayStyle.Bitmap,
                //list box uses these:
                "text" => LegacyItemDisplayStyle.Text,
                "bitmapandtext" => LegacyItemDisplayStyle.BitmapAndText,
                "bitmap" => LegacyItemDisplayStyle.Bitmap,
                _ => LegacyItemDisplayStyle.Bitmap,
            };
        }

        /// <summary>
        /// TryGetNewOrExisting may return the toolbar already registered, so attributes and items
        /// of a repeated element merge into it; the TryAdd result is not checked.
        /// </summary>
        void LoadToolbar(XmlNode toolbarNode)
        {
            TryGetNewOrExisting(toolbarNode, out var toolbar);

            DeserializeWithInstructions(toolbarNode,
                toolbar,
                ToolbarAttributes,
                ToolbarProperties,
                new[] { "tool_bar_items", "tool_bar_items" });

            File.ToolbarRegister.TryAdd(toolbar);
        }

        /// <summary>
        /// Three cases: a source guid different from guid copies the registered source toolbar
        /// under the new guid (or makes an empty toolbar with that guid if the source is missing);
        /// only one id, or both equal, reuses the registered toolbar or makes a new one with that
        /// id; no id at all makes a toolbar with a default id.
        /// </summary>
        void TryGetNewOrExisting(XmlNode node, out LegacyToolbar item)
        {
            var srcGuid = XmlUtils.GetSourceGuid(node);
            var guid = XmlUtils.GetGuidFromAttributes(node, "guid");
            var specificSrc = srcGuid != Guid.Empty && guid != Guid.Empty && srcGuid != guid;
            var okSrc = srcGuid != Guid.Empty || guid != Guid.Empty;
            var guidOrSrc = guid == Guid.Empty ? srcGuid : guid;

            if (specificSrc)
            {
                if (File.ToolbarRegister.TryGet(srcGuid, out var specificToolbarSrc))
                {
                    item = specificToolbarSrc.ReturnCopy();
                    item.Id = guid;
                }
                else
                    item = new LegacyToolbar { Id = guid };
            }
            else if (okSrc)
            {
                if (File.ToolbarRegister.TryGet(guidOrSrc, out var defaultToolbarSrc))
                    item = defaultToolbarSrc;
                else
                    item = new LegacyToolbar { Id = guidOrSrc };
            }
            else
            {
                item = new LegacyToolbar();
            }
        }

        /// <summary>
        /// Decides where a toolbar item starts from: a copy from another file, a copy of an item
        /// already in this toolbar, or a new item. Returns false and a new item for combinations
        /// not handled, logged at Debug.
        /// </summary>
        protected bool TryGetExisingOrNew(XmlNode node, LegacyToolbar toolbar, out LegacyToolbarItem item)
        {
            var srcGuid = XmlUtils.GetSourceGuid(node);
            var sourceFile = XmlUtils.GetGuidFromAttributes(node, "source_file_guid");
            var guid = XmlUtils.GetGuidFromAttributes(node, "guid");
            var sourceToolbarGuid = XmlUtils.GetGuidFromAttributes(node, "source_tool_bar_guid");

            //scenario where source_guid == guid because the toolbar item is from another rui file
            if (guid != Guid.Empty && sourceFile == Guid.Empty && srcGuid != Guid.Empty)
            {
                foreach (var file in PreviousFiles.Values)
                {
                    if (file.ToolbarRegister.TryGet(sourceToolbarGuid, out var _))
                    {
                        sourceFile = file.Id;
                        break;
                    }
                }
            }
            else if (guid == Guid.Empty && sourceFile == Guid.Empty && srcGuid != Guid.Empty)
            {
                sourceFile = File.Id;
            }

            if (sourceFile != Guid.Empty)
            {
                return TryGetFromOtherFile(sourceFile, srcGuid, guid, sourceToolbarGuid, out item);
            }

            // After that: source and guid both set and different means copy the matching item from
            // this toolbar; guid alone means a new item with that id.
            var specificSrc = srcGuid != Guid.Empty && guid != Guid.Empty && srcGuid != guid;
            var okSrc = srcGuid == Guid.Empty && guid != Guid.Empty;

            if (specificSrc)
            {
                if (srcGuid != Guid.Empty && toolbar.TryGet(srcGuid, out var specificToolbarItemSrc))
                {
                    item = specificToolbarItemSrc;
                    if (item != null && guid != Guid.Empty)
                    {
                        // The copy is returned as is; the guid attribute applied afterwards in
                        // LoadToolbarItem gives it its own id.
                        item = specificToolbarItemSrc.ReturnCopy();
                        return true;
                    }
                }
            }

            if (okSrc)
            {
                if (srcGuid != Guid.Empty && toolbar.TryGet(srcGuid, out var defaultMacroSrc))
                    item = defaultMacroSrc;
                else
                    item = new LegacyToolbarItem { Id = guid };

                return true;
            }

            item = new LegacyToolbarItem();
            Log($"An unhandled scenario occured with a Toolbar Item {guid}", Severity.Debug);
            return false;
        }

        /// <summary>
        /// Always hands out a usable item, a fresh one on failure. With a source toolbar id only
        /// that toolbar is searched; otherwise the file's toolbars are searched in order and the
        /// first holding the source item wins. A found item is copied and stamped with the new id,
        /// the source file and the source item id.
        /// </summary>
        private bool TryGetFromOtherFile(Guid sourceFileId, Guid sourceId, Guid id, Guid sourceToolbarId, out LegacyToolbarItem item)
        {
            item = new LegacyToolbarItem();

            if (sourceFileId == Guid.Empty)
                return false;
            if (!PreviousFiles.TryGetValue(sourceFileId, out var file))
            {
                Log($"ToolbarItem {id} from file {sourceFileId}, with source item {sourceId} could not be resolved", Severity.Info);
                return false;
            }

            if (sourceToolbarId != Guid.Empty)
            {
                if (file.ToolbarRegister.TryGet(sourceToolbarId, out var toolbar))
                {
                    if (toolbar.TryGet(sourceId, out var toolbarItem))
                    {
                        item = toolbarItem.ReturnCopy();
                        item.Id = id;
                        item.SourceFileGuid = sourceFileId;
                        item.SourceGuid = sourceId;
                        return true;
                    }
                    Log($"ToolbarItem {id} from sourceToolbar {sourceToolbarId} could not be resolved", Severity.Info);
                    return false;
                }
                else
                {
                    Log($"ToolbarItem {id} from sourceToolbar {sourceToolbarId} could not be resolved as it could not be found in {file.Id}", Severity.Info);
                    return false;
                }
            }

            foreach (var toolbar in file.ToolbarRegister)
            {
                if (toolbar.TryGet(sourceId, out var toolbarItem))
                {
                    item = toolbarItem.ReturnCopy();
                    item.Id = id;
                    item.SourceFileGuid = sourceFileId;
                    item.SourceGuid = sourceId;
                    return true;
                }
            }

            Log($"ToolbarItem {id} from file {sourceFileId}, with source item {sourceId} could not be resolved", Severity.Info);
            return false;
        }

        /// <summary>
        /// Without a source guid a new menu is made. Otherwise the matching register is searched at
        /// its top level first, then through nested submenus; if neither finds the id a new menu is
        /// made.
        /// </summary>
        void TryGetNewOrExisting(XmlNode node, bool extended, out LegacyMenu menu)
        {
            var src = XmlUtils.GetSourceGuid(node);

            if (src == Guid.Empty)
            {
                menu = new LegacyMenu();
                return;
            }

            if (extended)
            {
                if (File.ExtendedMenuRegister.TryGet(src, out menu) && menu != null)
                    return;

                if (TryGet(File.ExtendedMenuRegister, src, out menu) && menu != null)
                    return;
            }
            else
            {
                if (File.MenuRegister.TryGet(src, out menu) && menu != null)
                    return;

                if (TryGet(File.MenuRegister, src, out menu) && menu != null)
                    return;
            }
            menu ??= new();
        }

        /// <summary>
        /// Depth-first: a menu's own id is checked before its submenus, and a submenu is fully
        /// searched before the next sibling; menu items are skipped.
        /// </summary>
        static bool TryGet(IEnumerable<LegacyMenuElement> menus, Guid id, out LegacyMenu found)
        {
            foreach (var menu in menus)
            {
                if (menu is LegacyMenu m)
                {
                    if (m.Id == id)
                    {
                        found = m;
                        return true;
                    }
                    if (TryGet(m, id, out var test))
                    {
                        found = test;
                        return true;
                    }
                }
            }

            found = null;
            return false;
        }


        /// <summary>
        /// After the items are loaded the OrderToolbarItems hook runs with the same node, so a
        /// derived serializer can reorder them.
        /// </summary>
        protected void LoadToolbarItems(XmlNode toolbarItemsNode, LegacyToolbar toolbar)
        {
            DeserializeWithInstructions(toolbarItemsNode,
              toolbar,
              null,
              LoadToolbarItemsProperties,
              "source_guid");

            OrderToolbarItems(toolbarItemsNode, toolbar);
        }

        /// <summary>
        /// Does nothing here; derived serializers may override it to reorder items once they are
        /// all added.
        /// </summary>
        protected virtual void OrderToolbarItems(XmlNode toolbarItemsNode, LegacyToolbar toolbar) { }

        protected void LoadToolbarItem(XmlNode toolbarItemNode, LegacyToolbar toolbar)
        {
            TryGetExisingOrNew(toolbarItemNode, toolbar, out var toolbarItem); //cant take copies since it would break the link

            // Parent is set before the attributes and children are applied, so handlers that run
            // during deserialization see the owning toolbar.
            toolbarItem.Parent = toolbar;

            DeserializeWithInstructions(toolbarItemNode,
                toolbarItem,
                ToolbarItemAttributes,
                ToolbarItemProperties,
                "control_source",
                "source_guid");

            // An item still without an id after its attributes are read is dropped and never
            // added.
            if (toolbarItem.Id == Guid.Empty)
                return;

            // The parent is taken just before TryAdd so that, for the toolbar with
            // MostRecentlyUsedId, the line after TryAdd can put it back.
            var currentToolbar = toolbarItem.Parent;

            // A failed TryAdd is logged at Info; for the toolbar with MostRecentlyUsedId the
            // parent held before TryAdd is then restored.
            if (!toolbar.TryAdd(toolbarItem))
                Log($"Could not add item {toolbarItem.Name} / {toolbarItem.Id} to {toolbar.Name} / {toolbar.Id}", Severity.Info);

            // keep the existing parent since eg Gismo's MRU uses a link when not present
            if (toolbar.Id == MostRecentlyUsedId && currentToolbar != null)
                toolbarItem.Parent = currentToolbar;
        }

        /// <summary>
        /// Case is ignored; an unknown style gives None, unlike display styles, which fall back to
        /// Bitmap.
        /// </summary>
        static LegacyLinkStyle GetLinkStyle(XmlAttribute a)
        {
            return a.Value.ToLowerInvariant() switch
            {
                "float_to_top" => LegacyLinkStyle.FloatToTop,
                "normal" => LegacyLinkStyle.Normal,
                "floattotop" => LegacyLinkStyle.FloatToTop,
                _ => LegacyLinkStyle.None,
            };
        }

        /// <summary>
        /// The link's source file defaults to this file before the attributes are read, so only a
        /// source_file_guid or file_guid attribute points it elsewhere. The same link object on the
        /// item is filled and returned.
        /// </summary>
        LegacyLink GetLink(LegacyToolbarItem item, XmlNode node)
        {
            item.Link.SourceFileGuid = File.Id;

            DeserializeWithInstructions(node,
                item.Link,
                LinkAttributes,
                LinkProperties,
                "source_guid");

            return item.Link;
        }

        static void FillLeftMacro(XmlNode node, LegacyToolbarItem item)
        {
            // Assigning the guid makes a new macro reference, and source_file_guid from the same
            // element is Guid.Empty when absent, which sends ResolveMacro down its same-file path.
            item.LeftMacro = XmlUtils.GetGuid(node);
            item.LeftMacro.SourceFileGuid = XmlUtils.GetGuidFromAttributes(node, "source_file_guid");
        }

        static void FillRightMacro(XmlNode node, LegacyToolbarItem item)
        {
            // Same as the left macro: the element's guid gives the reference and its
            // source_file_guid attribute picks the file.
            item.RightMacro = XmlUtils.GetGuid(node);
            item.RightMacro.SourceFileGuid = XmlUtils.GetGuidFromAttributes(node, "source_file_guid");
        }

        /// <summary>
        /// Virtual so a derived serializer can change how the macros element is walked; here each
        /// macro_item goes to LoadMacro.
        /// </summary>
        protected virtual void MacroRegister(XmlNode macrosNode)
        {
            DeserializeWithInstructions(macrosNode,
              null,
              MacroRegisterProperties,
              "macro_item");
        }

        /// <summary>
        /// No child handlers are given, so script elements under this register set nothing on the
        /// file.
        /// </summary>
        void ScriptRegister(LegacyRuiFile a, XmlNode macrosNode)
        {
            DeserializeWithInstructions(macrosNode,
                 null,
                 new Dictionary<string, Action<XmlNode>>(),
                 Array.Empty<string>()
                 );
        }

        /// <summary>
        /// Each tool_bar_group child goes to ToolbarGroup; the attribute dictionary passed is
        /// empty.
        /// </summary>
        void ToolbarGroupRegister(LegacyRuiFile ruiFile, XmlNode registerNode)
        {
            DeserializeWithInstructions(registerNode,
                    new(),
                   new Dictionary<string, Action<XmlNode>>
                   {
                        {"tool_bar_group", (n) => ToolbarGroup(ruiFile, n) }
                   },
                   new[]
                   {
                       "tool_bar_group",
                   }
                   );
        }

        /// <summary>
        /// A group whose id is already registered is skipped, so the first group with a given id
        /// wins.
        /// </summary>
        void ToolbarGroup(LegacyRuiFile ruiFile, XmlNode groupNode)
        {
            LegacyToolbarGroup toolbarGroup = new();

            DeserializeWithInstructions(groupNode,
                toolbarGroup,
                ToolbarGroupAttributes,
                ToolbarGroupProperties,
                "source_guid");

            if (File.ToolbarGroupsRegister.Contains(toolbarGroup.Id))
                return;

            bool worked = ruiFile.ToolbarGroupsRegister.TryAdd(toolbarGroup);
            if (!worked)
            {
                Log($"Could not register ToolbarGroup {toolbarGroup} : {toolbarGroup.Id}");
                ruiFile.ToolbarGroupsRegister.TryAdd(toolbarGroup);
            }
        }

        /// <summary>
        /// Numeric fields default to -1 when unreadable. dock_location_u maps four numeric codes to
        /// the four sides and anything else to Right, while dock_location reads an enum name with
        /// None as fallback; both write DockLocation, so the attribute read last wins.
        /// </summary>
        LegacyDockBarInfo LoadInfo(XmlNode infoNode)
        {
            LegacyDockBarInfo dockBarInfo = new();

            DeserializeWithInstructions(
                infoNode,
                new Dictionary<string, Action<XmlAttribute>>
                {

                   {"dpi_scale", (n) => dockBarInfo.DpiScale = XmlUtils.GetInt(n, -1) },
                   {"dock_bar", (n) => dockBarInfo.DockBar = XmlUtils.GetBool(n) },
                   {"docking", (n) => dockBarInfo.Docking = XmlUtils.GetBool(n) },
                   {"horz", (n) => dockBarInfo.Horizontal = XmlUtils.GetBool(n) },
                   {"visible", (n) => dockBarInfo.Visible = XmlUtils.GetBool(n) },
                   {"floating", (n) => dockBarInfo.Floating = XmlUtils.GetBool(n) },
                   {"mru_float_style", (n) => dockBarInfo.MruFloatStyle = XmlUtils.GetEnum<LegacyMruFloatStyle>(n) },
                   {"bar_id", (n) => dockBarInfo.BarId = XmlUtils.GetInt(n, -1) },
                   {"mru_width", (n) => dockBarInfo.MruWidth = XmlUtils.GetInt(n, -1) },
                   {"point_pos", (n) => dockBarInfo.PointPosition = XmlUtils.GetPointF(n) },
                   {"float_point", (n) => dockBarInfo.FloatPoint = XmlUtils.GetPointF(n) },
                   {"rect_mru_dock_pos", (n) => dockBarInfo.MruDockBounds = XmlUtils.GetRectangleF(n) },
                   {"dock_location_u",
                       (n) =>
                       {
                           dockBarInfo.DockLocation = XmlUtils.GetInt(n, -1) switch
                           {
                               59420 => LegacyDockLocation.Left,
                               59421 => LegacyDockLocation.Right,
                               59419 => LegacyDockLocation.Top,
                               59422 => LegacyDockLocation.Bottom,
                               _ => LegacyDockLocation.Right
                           };
                       }
                   },
                   {"dock_location",
                       (n) => dockBarInfo.DockLocation = XmlUtils.GetEnum(n, LegacyDockLocation.None)
                   },
                   {"float_size", (n) => dockBarInfo.FloatSize = XmlUtils.GetSize(n) },
                },
                new(),
                Array.Empty<string>()
                );

            return dockBarInfo;
        }

        /// <summary>
        /// A group item whose id the group already holds is skipped, so the first one with that id
        /// stays.
        /// </summary>
        void LoadToolbarGroupItem(LegacyToolbarGroup groupElement, XmlNode itemNode)
        {
            LegacyToolbarGroupItem item = new();

            DeserializeWithInstructions(itemNode,
                item,
                ToolbarGroupItemAttributes,
                ToolbarGroupItemProperties,
                "source_guid");

            if (groupElement.Contains(item.Id))
                return;

            if (!groupElement.TryAdd(item))
            {
                Log($"Could not register ToolbarGroup {item}: {item.Id}");
                groupElement.TryAdd(item);
            }
        }

        /// <summary>
        /// No-op handler, so help_text is known but not stored.
        /// </summary>
        static void Ignore(XmlNode a, LegacyToolbarMacro _) { }

        /// <summary>
        /// Every macro_item element is loaded into a new macro.
        /// </summary>
        void LoadMacro(XmlNode macroNode)
        {
            LoadMacro(macroNode, new LegacyToolbarMacro());
        }

        /// <summary>
        /// Order matters: bad names are rewritten first so CaptureItemLabel builds the label from
        /// corrected texts, then ToolTip and MenuText borrow missing locales. ToolTip is filled
        /// before MenuText, so a ToolTip borrowing from MenuText sees the MenuText as parsed. A
        /// failed TryAdd is only logged at Debug.
        /// </summary>
        public void LoadMacro(XmlNode macroNode, LegacyToolbarMacro macro)
        {
            DeserializeWithInstructions(macroNode,
                macro,
                MacroAttributes,
                MacroProperties,
                "source_guid");

            FixBadMacroName(macro);

            CaptureItemLabel(macro);
            TryFill(macro, macro.ToolTip, ToolTipBorrowOrder);
            TryFill(macro, macro.MenuText, MenuTextBorrowOrder);
            if (!File.MacroRegister.TryAdd(macro))
                Log($"Could not register Macro {macro} : {macro.Id}", Severity.Debug);
        }

        /// <summary>
        /// If not all locales are filled and english is not filled, when borrow until it is.  ex Names and toolbtns
        /// </summary>
        /// <param name="macro"></param>
        /// <param name="text"></param>
        /// <param name="borrowOrder"></param>
        protected void TryFill(LegacyToolbarMacro macro, LegacyLocaleText text, List<Func<LegacyToolbarMacro, LegacyLocaleText>> borrowOrder)
        {
            //if all locales are filled or english is filled, we don't need to do anything
            if (text.Count >= LocaleCount)
                return;
            if (text.TryGetValue(LegacyLocale.English_US, out var engus) && !string.IsNullOrEmpty(engus))
                return;

            foreach (LegacyLocale locale in Locales())
            {
                foreach (var e in borrowOrder)
                {
                    // Once a locale has a value the inner loop stops, so later sources in the
                    // order never replace a text already borrowed.
                    if (text.TryGetValue(locale, out var label) && !string.IsNullOrEmpty(label))
                        break;

                    var eText = e.Invoke(macro);
                    if (!eText.IsEmpty() && eText.TryGetValue(locale, out var eVal) && !string.IsNullOrEmpty(eVal))
                    {
                        // English is always taken; other locales are taken only when English is
                        // missing or differs from the value, so an untranslated copy of the
                        // English text is not spread to other locales.
                        if (locale == LegacyLocale.English_US)
                        {
                            text.UpdateText(locale, eVal);
                        }
                        else if (!text.TryGetValue(LegacyLocale.English_US, out var eng) || !string.Equals(eVal, eng, StringComparison.Ordinal))
                        {
                            text.UpdateText(locale, eVal);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// English_US comes first, so TryFill sets English before any other locale is compared
        /// against it; the count of these entries sets LocaleCount.
        /// </summary>
        static IEnumerable<LegacyLocale> Locales()
        {
            yield return LegacyLocale.English_US;
            yield return LegacyLocale.Spanish;
            yield return LegacyLocale.Chinese_Taiwan;
            yield return LegacyLocale.Czech;
            yield return LegacyLocale.German;
            yield return LegacyLocale.French;
            yield return LegacyLocale.Italian;
            yield return LegacyLocale.Japanese;
            yield return LegacyLocale.Korean;
            yield return LegacyLocale.Polish;
            yield return LegacyLocale.Russian;
            yield return LegacyLocale.Chinese;
            yield return LegacyLocale.Turkish;
            yield return LegacyLocale.Portugese_Portugal;
        }

        /// <summary>
        /// The diff serializer is built over File so the diff is applied to the model already
        /// loaded; its outcome is merged into this serializer's Result and references are bound
        /// again for anything the diff added.
        /// </summary>
        public SerializerResult TryResolveAnyDiffs(Stream stream)
        {
            var diffSerializer = new LegacyRuiDiffFileSerializer(File);
            Result.Push(diffSerializer.TryDeserialize(stream, out var _));
            TryResolveReferences();
            return Result;
        }

        public SerializerResult TryResolveAnyDiffs()
        {
            // A file with no diff name has nothing to apply and reports success.
            var name = File.DiffFileName;
            if (string.IsNullOrEmpty(name))
                return SerializerResult.Success();

            var dir = Path.GetDirectoryName(File.OriginalPath);
            if (string.IsNullOrEmpty(dir))
            {
                Log("Rui Directory is null or unknown");
                return Result;
            }
            var parent = Path.GetDirectoryName(dir);

            if (string.IsNullOrEmpty(parent))
            {
                Log("Rui Directory is null or unknown");
                return Result;
            }
            // Example: OriginalPath /a/UI/x.rui gives dir /a/UI and parent /a, so the diff is
            // looked for in /a/settings/<scheme>/<DiffFileName>, with every ": " in the scheme
            // name turned into "__".
            var diffPath = Path.Combine(parent, "settings", Rhino.RhinoApp.SchemeName.Replace(": ", "__"), File.DiffFileName);

            // A missing diff file is not an error; the file simply loads without changes.
            if (!System.IO.File.Exists(diffPath))
                return SerializerResult.Success();


            var diffSerializer = new LegacyRuiDiffFileSerializer(File);
            Result.Push(diffSerializer.TryDeserialize(diffPath, out var _));
            TryResolveReferences();
            return Result;
        }

        /// <summary>
        /// Saves macros that are used in multiple places by ensuring that the duplicates are resolved to ref original instance with but using a copy for dups.
        /// </summary>
        public SerializerResult TryResolveCopies()
        {
            // The three id sets are shared across all toolbars and then the menus, so a macro or
            // id first seen on one toolbar counts as taken for everything visited after it.
            HashSet<Guid> macroIdBucket = new();
            HashSet<Guid> toolbarItemBucket = new();
            HashSet<Guid> toolbarIdBucket = new();


            foreach (LegacyToolbar toolbar in File.ToolbarRegister)
            {
                // The toolbar with MostRecentlyUsedId is skipped entirely, so its items neither
                // add ids nor get copied macros.
                if ((Guid)toolbar.Id == MostRecentlyUsedId)
                    continue;

                toolbarIdBucket.Add(toolbar.Id);

                for (int i = 0; i < toolbar.Items.Count; i++)
                {
                    var item = toolbar.Items[i];

                    // Only bound macros count; the first reference to a macro id keeps the shared
                    // instance, and each later one gets its own ReturnCopy(false) with the
                    // reference rebuilt from the copy's Id.
                    if (item.LeftMacro.HasValue)
                    {
                        if (macroIdBucket.Contains(item.LeftMacro.Id))
                        {
                            var copy = item.LeftMacro.Value.ReturnCopy(false);
                            item.LeftMacro = copy.Id;
                            item.LeftMacro.Value = copy;
                        }
                        else
                        {
                            macroIdBucket.Add(item.LeftMacro.Id);
                        }
                    }

                    if (item.RightMacro.HasValue)
                    {
                        if (macroIdBucket.Contains(item.RightMacro.Id))
                        {
                            var copy = item.RightMacro.Value.ReturnCopy(false);
                            item.RightMacro = copy.Id;
                            item.RightMacro.Value = copy;
                        }
                        else
                        {
                            macroIdBucket.Add(item.RightMacro.Id);
                        }
                    }

                    // An item id already used by an earlier item, by a toolbar visited so far, or
                    // by a bound macro gets a new guid from its toolbar.
                    if (toolbarItemBucket.Contains(item.Id) || toolbarIdBucket.Contains(item.Id) || macroIdBucket.Contains(item.Id))
                    {
                        toolbar.ResolveNewGuid(item);
                    }

                    // item.Id is read again after ResolveNewGuid, so whatever id the item now has
                    // is what counts as taken.
                    toolbarItemBucket.Add(item.Id);
                }
            }

            // Menus run after toolbars and share the macro bucket, so a macro used by both a
            // toolbar and a menu item gives the menu item a copy.
            ResolveMenuCopies(File.MenuRegister, ref macroIdBucket);
            ResolveMenuCopies(File.ExtendedMenuRegister, ref macroIdBucket);

            // Always reports success; nothing in this pass can fail.
            return SerializerResult.Success();

        }

        /// <summary>
        /// Walks each top-level menu with the shared macro id set.
        /// </summary>
        private void ResolveMenuCopies(IEnumerable<LegacyMenu> menus, ref HashSet<Guid> macroIdBucket)
        {
            foreach (LegacyMenu menu in menus)
            {
                ResolveMenuCopies(menu, ref macroIdBucket);
            }
        }
        /// <summary>
        /// Depth-first over the elements: items are handled in place and submenus recursed. An item
        /// with an unbound macro is logged, yet its macro id is still added below, so a later bound
        /// item with that id gets a copy.
        /// </summary>
        private void ResolveMenuCopies(LegacyMenu menu, ref HashSet<Guid> macroIdBucket)
        {
            foreach (var element in menu)
            {
                if (element is LegacyMenuItem legacyMenuItem)
                {
                    if (legacyMenuItem.Macro.Value == null)
                    {
                        Rhino.Runtime.HostUtils.LogDebugEvent($"RUI load: menu item {legacyMenuItem.Id} refers to macro {legacyMenuItem.Macro.Id}, which is not in the file.");
                    }
                    else if (macroIdBucket.Contains(legacyMenuItem.Macro.Id))
                    {
                        var copy = legacyMenuItem.Macro.Value.ReturnCopy(false);
                        legacyMenuItem.Macro = copy.Id;
                        legacyMenuItem.Macro.Value = copy;
                    }
                    macroIdBucket.Add(legacyMenuItem.Macro.Id);
                }
                else if (element is LegacyMenu subMenu)
                {
                    ResolveMenuCopies(subMenu, ref macroIdBucket);
                }
            }
        }

        /// <summary>
        /// IMPORTANT for diffs and copies
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected bool AvailableOnCurrentPlatform(ILegacyToolbarElement item)
        {
            // Elements other than menus, toolbars and macros count as None, which is treated as
            // available.
            var platform = item switch
            {
                LegacyMenu l => l.Platforms,
                LegacyToolbar t => t.Platforms,
                LegacyToolbarMacro m => m.Platforms,
                _ => LegacyXmlFilePlatform.None,
            };

            // All and None are available everywhere; the three named platforms are checked against
            // the running host, and any other value is unavailable.
            return platform switch
            {
                LegacyXmlFilePlatform.All => true,
                LegacyXmlFilePlatform.None => true,
                LegacyXmlFilePlatform.Linux => Rhino.Runtime.HostUtils.RunningOnLinux,
                LegacyXmlFilePlatform.Mac => Rhino.Runtime.HostUtils.RunningOnOSX,
                LegacyXmlFilePlatform.Win => Rhino.Runtime.HostUtils.RunningOnWindows,
                _ => false,
            };
        }

        /// <summary>
        /// Replaces '~' in a menu path with a backspace character
        /// </summary>
        /// <param name="attribute"></param>
        /// <returns></returns>
        protected static string UnescapeMenuPath(XmlAttribute attribute)
        {
            // A null attribute or value gives an empty string; for example "File~Open" becomes
            // "File\bOpen".
            return attribute?.Value?.Replace('~', '\b') ?? string.Empty;
        }

        /// <summary>
        /// Rewrites -Import commands that open .gh or .ghx files into -GrasshopperOpen. Null gives
        /// an empty string, and any exception hands back the script unchanged.
        /// </summary>
        internal static string ParseScript(string script)
        {
            try
            {
                if (string.IsNullOrEmpty(script))
                    return script ?? string.Empty;

                // check for common usages of grasshopper -open command for files - update them to -grasshopperopen for v8+
                if (!script.Contains(".gh"))
                    return script;

                if (!script.Contains("-Import"))
                    return script;

                var containsGrasshopper = false;
                var list = script.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
                var result = new StringBuilder(script.Length);
                foreach (var line in list)
                {
                    if (GrasshopperOpenExpression.IsMatch(line))
                    {
                        containsGrasshopper = true;
                        // The ! and _ prefixes and the file token are kept. Example: !_-Import
                        // "a.gh" becomes !_-GrasshopperOpen "a.gh". AppendLine ends every line
                        // with Environment.NewLine, a final one included.
                        result.AppendLine(GrasshopperOpenExpression.Replace(line, "$1$2-GrasshopperOpen $3"));
                    }
                    else
                        result.AppendLine(line);
                }

                // With no line rewritten the original string is returned, so its line endings stay
                // untouched.
                return containsGrasshopper ? result.ToString() : script;
            }
            catch
            {
                return script ?? string.Empty;
            }
        }

        private static LegacyXmlFilePlatform GetPlatform(XmlAttribute node)
        {
            // A missing attribute means All, and so does any value not listed; "osx" is another
            // spelling of Mac.
            if (node == null)
                return LegacyXmlFilePlatform.All;

            // ToLower uses the current culture, so matching ignores case for these ASCII names.
            var platform = node.Value?.ToLower();
            return platform switch
            {
                "win" => LegacyXmlFilePlatform.Win,
                "mac" => LegacyXmlFilePlatform.Mac,
                "osx" => LegacyXmlFilePlatform.Mac,
                "linux" => LegacyXmlFilePlatform.Linux,
                _ => LegacyXmlFilePlatform.All,
            };
        }

        /// <summary>
        /// The same three sizes as the strip slots in LoadBitmapBytes and the switch in
        /// ResolveBitmapTexture; a size listed here with no strip is skipped.
        /// </summary>
        int[] IconSizes { get; } = new int[] { 16, 24, 32 };
        /// <summary>
        /// Captures an optional '!', an optional '_', then after -Import and whitespace a path
        /// token with an optional opening quote, non-quote characters ending in .gh or .ghx, and an
        /// optional closing quote; matching ignores case.
        /// </summary>
        private static Regex GrasshopperOpenExpression { get; } = new (@"(!?)(_?)-Import\s+(""?[^""]*\.ghx?""?)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    }
}
