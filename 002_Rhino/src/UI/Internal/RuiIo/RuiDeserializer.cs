/*
 * Reads RhinoUI XML (RUI) content into a RuiFile, starting from an assembly's embedded resources,
 * a stream, or an XmlReader that is already positioned. The static Try methods all lead to
 * TryGetFromXmlReader, which binds one deserializer instance to a new RuiFile. TryDeserialize
 * checks the RhinoUI root element, then sends each top-level section (macros, tool bars, groups,
 * menus, bitmaps, icons) to its own parser. Collections go through ParseCollection and each object
 * goes through the generic Parse, which passes attributes and child elements to per-type
 * callbacks; unknown names fall back to the shared object handlers, then the simple handlers.
 * Every parser shares the forward-only reader and uses its Depth to tell when an element has
 * ended, so each callback must move the reader past whatever it consumes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.RuiIo
{
  internal class RuiDeserializer
  {
    /// <summary>
    /// Group 1 captures an optional "!", group 2 an optional "_", and group 3 a path ending in .gh
    /// or .ghx, quoted or not. For example, `!_-Import "a.gh"` yields the groups "!", "_" and
    /// `"a.gh"`.
    /// </summary>
    private static readonly Regex GrasshopperOpenExpression = new Regex(@"(!?)(_?)-Import\s+(""?[^""]*\.ghx?""?)", RegexOptions.Compiled | RegexOptions.IgnoreCase);

    private RuiFile File { get; }
    /// <summary>
    /// Holds the messages of exceptions passed to Capture; TryDeserialize hands out this same list
    /// instance through its out parameter, so later captures show up in it.
    /// </summary>
    private List<string> InnerExceptions { get; } = new List<string>();

    public RuiDeserializer(RuiFile file)
    {
      File = file;
    }

    #region public read static methods

    /// <summary>
    /// Extract and parse all RUI files embedded in the specified assembly as resources.
    /// </summary>
    /// <param name="assembly">Assembly with embedded resource RUI files.</param>
    /// <param name="plugInId">Corresponding PlugIn guid.</param>
    /// <param name="files">Embedded RUI files.</param>
    /// <returns>True on success, false on failure.</returns>
    public static bool TryGetFromAssembly(Assembly assembly, Guid plugInId,
      out RuiFile[] files)
    {
      // Assigned before any early exit, so a null assembly returns false with an empty array
      // rather than null.
      files = Array.Empty<RuiFile>();
      if (assembly == null)
        return false;

      // Avoid doing any unpacking of RUI files multiple times.
      if (RuiFile.Assemblies.TryGetValue(assembly, out var cached) && cached != null)
      {
        files = cached;
        return true;
      }

      var resources = assembly.GetManifestResourceNames();
      if (resources == null)
        return false;

      var list = new List<RuiFile>();
      foreach (var resource in resources)
      {
        // The suffix check ignores case, so a resource named "Tools.RUI" is parsed while
        // "Tools.rui.bak" is skipped.
        if (!resource.EndsWith(".rui", StringComparison.OrdinalIgnoreCase))
          continue;

        // A resource that fails to parse is left out of the list without failing the whole call.
        if (TryGetFromResource(resource, plugInId, assembly, out var file))
          list.Add(file);
      }

      files = list.ToArray();
      // ToArray never returns null, so this returns true whenever resource names were obtained,
      // even if no RUI resource parsed.
      return files != null;
    }

    /// <summary>
    /// <paramref name="resourceName"/> is -Unpacked- and parsed from the embedded <paramref name="assembly"/> and returned in <paramref name="file"/>.
    /// </summary>
    /// <param name="resourceName">Embedded file name.</param>
    /// <param name="plugInId">The Guid for the corresponding plug-in.</param>
    /// <param name="assembly">Reference of the assembly file sits in if there is any.</param>
    /// <param name="file">Result of the file parsed, only if true is returned.</param>
    /// <returns>True on success, deserializer inner exceptions captured thereon can be retrieved using the GetInnerExceptions() method.</returns>
    public static bool TryGetFromResource(string resourceName, Guid plugInId, Assembly assembly, out RuiFile file)
    {
      try
      {
        // GetManifestResourceStream gives null for an unknown name, and TryGetFromStream turns
        // that into false; the stream is disposed once parsing ends.
        using var stream = assembly.GetManifestResourceStream(resourceName);
        return TryGetFromStream(RuiFileSource.Assembly, plugInId, stream, resourceName, assembly, out file);
      }
      catch (Exception e)
      {
        ExceptionHandler(e);
        file = null;
        return false;
      }
    }

    /// <summary>
    /// <paramref name="reader"/> is parsed and returned as <paramref name="file"/>, not set in stone if true is returned as well!
    /// </summary>
    /// <param name="reader">XmlReader with already-opened root element at stream-time.</param>
    /// <param name="fileSource">Source of where the RUI was loaded from.</param>
    /// <param name="plugInId">The Guid for the corresponding plug-in.</param>
    /// <param name="source">Path of the file, for internal use.</param>
    /// <param name="assembly">Reference of the assembly file sits in if there is any.</param>
    /// <param name="file">Result of the file parsed, only if true is returned.</param>
    /// <returns>True on success, deserializer inner exceptions captured thereon can be retrieved using the GetInnerExceptions() method.</returns>
    public static bool TryGetFromXmlReader(XmlReader reader, RuiFileSource fileSource, Guid plugInId, string source,
      Assembly assembly, out RuiFile file)
    {
      // The RuiFile is created before parsing, so on a false result the out value is a partly
      // filled file rather than null.
      file = new RuiFile(fileSource, plugInId, source, assembly, false);
      var deserializer = new RuiDeserializer(file);
      try
      {
        // The discard drops the exception list; any exception thrown while deserializing is
        // recorded on this deserializer through Capture instead.
        if (deserializer.TryDeserialize(reader, out _))
          return true;
      }
      catch (Exception e)
      {
        deserializer.Capture(e);
      }

      return false;
    }

    /// <summary>
    /// <paramref name="stream"/> is parsed - assuming XML, no type or version verification - and returned as <paramref name="file"/>, not set in stone if true is returned as well!
    /// </summary>
    /// <param name="fileSource">Source of where the RUI was loaded from.</param>
    /// <param name="plugInId">The Guid for the corresponding plug-in.</param>
    /// <param name="stream">The XML formatted stream.</param>
    /// <param name="source">Path of the file, for internal use.</param>
    /// <param name="assembly">Reference of the assembly file sits in if there is any.</param>
    /// <param name="file">Result of the file parsed, only if true is returned.</param>
    /// <returns>True on success, deserializer inner exceptions captured thereon can be retrieved using the GetInnerExceptions() method.</returns>
    public static bool TryGetFromStream(RuiFileSource fileSource, Guid plugInId, Stream stream, string source,
      Assembly assembly, out RuiFile file)
    {
      if (stream == null)
      {
        file = null;
        return false;
      }

      try
      {
        // The XmlReader uses default settings and is disposed here, while the stream stays owned
        // by the caller.
        using var reader = XmlReader.Create(stream);
        if (TryGetFromXmlReader(reader, fileSource, plugInId, source, assembly, out file))
          return true;
      }
      catch (Exception e)
      {
        ExceptionHandler(e);
      }

      // Clears the partial file that TryGetFromXmlReader may have produced, so callers of this
      // method get null on every failure.
      file = null;
      return false;
    }

    #endregion

    #region object parsing

    /// <summary>
    /// Records the depth of the root element and loops while the reader is deeper, so the loop
    /// stops once the root closes. It returns false only when the root is rejected; the results of
    /// the section parsers are ignored.
    /// </summary>
    public bool TryDeserialize(XmlReader reader, out List<string> exceptions)
    {
      var depth = reader.Depth;
      exceptions = InnerExceptions;
      if (!ReadRootElement(reader))
        return false;

      do
      {
        // Known sections advance the reader themselves; non-element nodes and unknown elements are
        // skipped one node at a time.
        if (reader.NodeType == XmlNodeType.Element)
        {
          switch (reader.Name)
          {
            case "macros":
              ParseMacros(reader);
              break;
            case "tool_bars":
              ParseToolBars(reader);
              break;
            case "tool_bar_groups":
              ParseToolBarGroups(reader);
              break;
            case "menus":
              ParseMenus(reader);
              break;
            case "extend_rhino_menus":
              ParseExtendMenus(reader);
              break;
            case "bitmaps":
              ParseBitmaps(reader);
              break;
            case "icons":
              ParseIcons(reader);
              break;
            default:
              reader.Read();
              break;
          }
        }
        else
          reader.Read();
      } while (!reader.EOF && reader.Depth > depth);

      return true;
    }

    /// <summary>
    /// IsStartElement moves to content and requires a start tag named RhinoUI. Its attributes fill
    /// the file's id, versions, side bar and plug-in id. The file is accepted only when the major
    /// version is above 0, the minor version is at least 0 and the Id is non-empty. For example,
    /// major_ver="3" minor_ver="0" with no guid and an empty plug-in id is rejected.
    /// </summary>
    private bool ReadRootElement(XmlReader reader)
    {
      if (!reader.IsStartElement()) return false;
      if (!reader.NameEquals("RhinoUI")) return false;
      // Defaults the file Id to the plug-in id given by the caller, so a root without a guid
      // attribute still gets an Id. A later plug_in_guid attribute changes PlugInId but not this
      // Id.
      File.Id = File.PlugInId;
      while (reader.MoveToNextAttribute())
      {
        switch (reader.Name)
        {
          case "guid":
            File.Id = reader.ValueToGuid();
            break;
          case "major_version":
          case "major_ver":
            File.MajorVersion = reader.ValueToInt();
            break;
          case "minor_version":
          case "minor_ver":
            File.MinorVersion = reader.ValueToInt();
            break;
          case "sidebar_one":
            File.SideBar = reader.ValueToGuid();
            break;
          case "plug_in_guid":
            File.PlugInId = reader.ValueToGuid();
            break;
        }
      }

      return File.MajorVersion > 0 && File.MinorVersion >= 0 && File.Id != Guid.Empty;
    }

    private bool ParseMacros(XmlReader reader)
    {
      return ParseCollection(reader, File.Macros, ParseMacroElement);
    }

    /// <summary>
    /// Elements other than macro_item are stepped over by one Read and reported as null, which
    /// ParseCollection does not add.
    /// </summary>
    private RuiMacro ParseMacroElement(XmlReader reader)
    {
      if (!string.Equals(reader.Name, "macro_item"))
      {
        reader.Read();
        return null;
      }
      var macro = new RuiMacro(File);
      // The result of Parse is not checked here, so a macro is returned even when no id attribute
      // set its Id.
      Parse(reader, macro, ParseRuiMacroElement, ParseRuiMacroAttribute);
      return macro;
    }

    /// <summary>
    /// Handles macro-specific attributes; anything else goes to ParseObjectAttribute and then on to
    /// ParseSimpleAttribute.
    /// </summary>
    private bool ParseRuiMacroAttribute(XmlReader reader, RuiMacro macro)
    {
      switch (reader.Name)
      {
        case "bitmap_id":
          macro.BitmapId = reader.ValueToGuid();
          break;
        case "private":
          macro.PrivateMacro = reader.ValueToBool();
          break;
        default:
          return ParseObjectAttribute(reader, macro);
      }

      return true;
    }

    private bool ParseRuiMacroElement(XmlReader reader, RuiMacro macro)
    {
      switch (reader.Name)
      {
        case "script":
          // The script text passes through ParseScript, which may rewrite Grasshopper import
          // lines.
          macro.Script = ParseScript(reader.GetTextValue());
          break;
        case "tooltip":
          macro.ToolTip = ParseRuiText(reader);
          break;
        case "help_text":
          macro.HelpText = ParseRuiText(reader);
          break;
        case "button_text":
          macro.ButtonText = ParseRuiText(reader);
          break;
        case "menu_text":
          macro.MenuText = ParseRuiText(reader);
          break;
        default:
          return ParseObjectElement(reader, macro);
      }

      return true;
    }

    /// <summary>
    /// Returns the script unchanged unless it contains both ".gh" and "-Import". Otherwise each
    /// matching line is rebuilt from the regex groups, so `_-Import "a.gh"` becomes
    /// `_-GrasshopperOpen "a.gh"`, and any text outside the match on that line is not kept. The
    /// rebuilt script uses AppendLine, so every line, including the last, ends with
    /// Environment.NewLine. If no line matched, or anything throws, the original string is
    /// returned.
    /// </summary>
    private static string ParseScript(string script)
    {
      try
      {
        if (string.IsNullOrEmpty(script))
          return script;
        if (!script.Contains(".gh"))
          return script;
        if (!script.Contains("-Import"))
          return script;

        var applied = false;
        var mendedScript = new StringBuilder(script.Length, int.MaxValue);
        foreach (var line in script.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
        {
          var match = GrasshopperOpenExpression.Match(line);
          if (match.Success)
          {
            applied = true;
            mendedScript.AppendLine(match.Groups[1].Value + match.Groups[2].Value + "-GrasshopperOpen " + match.Groups[3].Value);
            continue;
          }

          mendedScript.AppendLine(line);
        }

        return applied ? mendedScript.ToString() : script;
      }
      catch
      {
        return script;
      }
    }

    /// <summary>
    /// Reads the collection element's attributes first: "guid" sets the collection Id, and any
    /// other name is stored in UserAttributes, where a repeated name overwrites the earlier value.
    /// Child "text" elements fill the collection text, and every other element goes to
    /// elementParser, which must advance the reader.
    /// </summary>
    internal bool ParseCollection<TItem>(XmlReader reader, RuiToolBarCollectionT<TItem> collection,
      Func<XmlReader, TItem> elementParser)
      where TItem : IRuiSimpleObject
    {
      var depth = reader.Depth;

      while (reader.MoveToNextAttribute())
      {
        if (reader.Name == "guid")
          collection.Id = reader.ValueToGuid();
        else
          collection.UserAttributes[reader.Name] = reader.Value;
      }

      // After the attribute loop the reader sits on an attribute (or on the element itself), so
      // this Read moves to the first child, or past an empty element.
      reader.Read();
      do
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          // The depth test only looks at element nodes, so the collection's end tag is read
          // through. The method returns on the next sibling element and leaves it for
          // TryDeserialize's switch to handle. When the collection is the last section, the reader
          // runs to EOF and the method returns false.
          if (reader.Depth <= depth)
            return true;
          if (reader.Name == "text")
            ReadRuiText(reader, collection.Text);
          else
          {
            var item = elementParser(reader);
            if (item != null)
              collection.AddItem(item);
          }
        }
        else
          reader.Read();
      } while (!reader.EOF);

      ASSERT(reader, false);
      return false;
    }

    private bool ParseToolBars(XmlReader reader)
    {
      return ParseCollection(reader, File.ToolBars, ParseToolBarElement);
    }

    /// <summary>
    /// Works the same way as the macro element parser: a foreign element is skipped and null is
    /// returned, and a tool bar is returned whether or not Parse succeeded.
    /// </summary>
    private RuiToolBar ParseToolBarElement(XmlReader reader)
    {
      if (!string.Equals(reader.Name, "tool_bar"))
      {
        reader.Read();
        return null;
      }

      var toolBar = new RuiToolBar(File);
      Parse(reader, toolBar, ParseToolBarItemElement, ParseToolBarAttribute);
      return toolBar;
    }

    /// <summary>
    /// A tool_bar_item is added only when Parse reports success, which means a non-empty Id and no
    /// EOF; other children go to the shared object element handler.
    /// </summary>
    private bool ParseToolBarItemElement(XmlReader reader, RuiToolBar toolBar)
    {
      if (reader.NameEquals("tool_bar_item"))
      {
        var item = new RuiToolBarItem(toolBar);
        if (Parse(reader, item, ParseToolBarItemElement, ParseToolBarItemAttribute))
        {
          toolBar.AddItem(item);
          return true;
        }

        ASSERT(reader, false);
        return false;
      }

      return ParseObjectElement(reader, toolBar);
    }

    private bool ParseToolBarItemAttribute(XmlReader reader, RuiToolBarItem item)
    {
      switch (reader.Name)
      {
        case "button_display_mode":
          // The current DisplayStyle is passed as the fallback, so an unrecognised value leaves
          // the style unchanged.
          item.DisplayStyle = ItemDisplayStyleString.FromString(reader.Value, item.DisplayStyle);
          break;
        case "display_style_from_parent":
          item.DisplayModeFromParent = reader.ValueToBool(true);
          break;
        case "bitmap_id":
          item.BitmapId = reader.ValueToGuid();
          break;
        case "button_style":
          item.ButtonType = ToolbarItemButtonTypeString.FromString(reader.Value);
          break;
        case "enabled":
          item.Enabled = reader.ValueToBool(true);
          break;
        default:
          return ParseObjectAttribute(reader, item);
      }

      return true;
    }

    /// <summary>
    /// For the macro and link elements, the "source_file_guid" attribute names the RUI file that
    /// holds the target, and the element's own value is the target's Id.
    /// </summary>
    private bool ParseToolBarItemElement(XmlReader reader, RuiToolBarItem item)
    {
      switch (reader.Name)
      {
        case "left_macro_id":
          item.LeftMacroFileId = reader.GetGuidAttribute("source_file_guid");
          item.LeftMacroId = reader.GetGuidValue();
          break;
        case "right_macro_id":
          item.RightMacroFileId = reader.GetGuidAttribute("source_file_guid");
          item.RightMacroId = reader.GetGuidValue();
          break;
        case "left_macro_lib_id":
          item.LeftLibMacroId = reader.GetGuidValue();
          break;
        case "right_macro_lib_id":
          item.RightLibMacroId = reader.GetGuidValue();
          break;
        case "link":
          // The style attribute is optional; when it is missing or empty, ItemLinkStyle keeps its
          // current value.
          var strLinkType = reader.GetAttribute("style");
          if (!string.IsNullOrEmpty(strLinkType))
            item.ItemLinkStyle = ToolbarItemLinkStyleString.FromString(strLinkType);
          item.LinkedToolBarFileId = reader.GetGuidAttribute("source_file_guid");
          item.LinkedToolBarId = reader.GetGuidValue();
          break;
        case "button_text":
          var text = ParseRuiText(reader);
          if (text != null)
            item.ButtonText = text;
          break;
        default:
          return ParseObjectElement(reader, item);
      }

      return true;
    }

    private bool ParseToolBarAttribute(XmlReader reader, RuiToolBar toolBar)
    {
      switch (reader.Name)
      {
        case "bitmap_id":
          toolBar.BitmapId = reader.ValueToGuid();
          break;
        case "item_display_style":
          toolBar.ItemDisplayStyle = ItemDisplayStyleString.FromString(reader.Value, toolBar.ItemDisplayStyle);
          break;
        case "icon":
          toolBar.Icon = reader.Value;
          break;
        // Accepted and ignored, so this attribute does not fall through to the generic handler and
        // land in UserAttributes.
        case "LastTornOffSize":
          break;
        default:
          return ParseObjectAttribute(reader, toolBar);
      }

      return true;
    }

    private bool ParseToolBarGroups(XmlReader reader)
    {
      return ParseCollection(reader, File.ToolBarGroups,
        ParseToolBarGroupsElement);
    }

    private RuiToolBarGroup ParseToolBarGroupsElement(XmlReader reader)
    {
      if (!string.Equals(reader.Name, "tool_bar_group"))
      {
        reader.Read();
        return null;
      }
      var group = new RuiToolBarGroup(File);
      Parse(reader, group, ParseRuiToolBarGroupElement, ParseRuiToolBarGroupAttribute);
      return group;
    }

    /// <summary>
    /// dock_bar_info is read into a new RuiDockBarInfo and replaces the group's info only when
    /// ParseDockInfo succeeds; every other child is treated as a group item or object element.
    /// </summary>
    private bool ParseRuiToolBarGroupElement(XmlReader reader, RuiToolBarGroup group)
    {
      var result = true;
      if (reader.Name == "dock_bar_info")
      {
        var info = new RuiDockBarInfo();
        if (ParseDockInfo(reader, info))
          group.DockBarInfo = info;
      }
      else
        result = ParseToolbarGroupItemElement(reader, group);
      return result;
    }

    /// <summary>
    /// Each value is parsed with the field's current value as the fallback. Sizes and positions are
    /// scaled using DpiRead as it stands at that moment, so dpi_scale must come before them among
    /// the attributes. If it comes later, the earlier values are scaled with the default DpiRead.
    /// </summary>
    private bool ParseDockInfo(XmlReader reader, RuiDockBarInfo info)
    {
      while (reader.MoveToNextAttribute())
      {
        switch (reader.Name)
        {
          case "dpi_scale":
            info.DpiRead = reader.ValueToInt(info.DpiRead);
            break;
          case "dock_bar":
            info.DockBar = reader.ValueToBool(info.DockBar);
            break;
          case "docking":
            info.Docking = reader.ValueToBool(info.Docking);
            break;
          case "horz":
            info.Horz = reader.ValueToBool(info.Horz);
            break;
          case "visible":
            info.Visible = reader.ValueToBool(info.Visible);
            break;
          case "floating":
            info.Floating = reader.ValueToBool(info.Floating);
            break;
          case "mru_float_style":
            info.MruFloatStyle = reader.ValueToUInt(info.MruFloatStyle);
            break;
          case "bar_id":
            info.BarId = reader.ValueToUInt(info.BarId);
            break;
          case "mru_width":
            info.MruWidth = TabPanelUtilities.ScaleValue(reader.ValueToUInt(info.MruWidth),
              TabPanelUtilities.DpiScaleForReading(info.DpiRead));
            break;
          case "point_pos":
            info.Position = TabPanelUtilities.ScaleValue(reader.ValueToSystemDrawingPoint(info.Position),
              TabPanelUtilities.DpiScaleForReading(info.DpiRead));
            break;
          case "float_point":
            info.MruFloatPos = TabPanelUtilities.ScaleValue(reader.ValueToSystemDrawingPoint(info.MruFloatPos),
              TabPanelUtilities.DpiScaleForReading(info.DpiRead));
            break;
          case "rect_mru_dock_pos":
            info.MruDockPos = TabPanelUtilities.ScaleValue(reader.ValueToSystemDrawingRectangle(info.MruDockPos),
              TabPanelUtilities.DpiScaleForReading(info.DpiRead));
            break;
          // The floating size is not DPI-scaled; on Windows only, it is passed through
          // ValidateMruFloatingSize.
          case "float_size":
            info.SizeFloating = reader.ValueToSystemDrawingSize(info.SizeFloating);
            if (HostUtils.RunningOnWindows)
              info.SizeFloating = TabPanelUtilities.ValidateMruFloatingSize(info.SizeFloating);
            break;
          case "dock_location_u":
            info.MruDockId = reader.ValueToUInt(info.MruDockId);
            break;
          case "dock_location":
            info.DockLocation = reader.ValueToEnum(info.DockLocation);
            break;
        }
      }

      // After the attribute loop the reader is on an attribute or on the element; the shared
      // handler advances it, and Parse's loop then continues from there.
      ParseObjectElement(reader,
        info); //No content typical but other elements possible just keeping the same form
      return true;
    }

    private bool ParseToolbarGroupItemElement(XmlReader reader, RuiToolBarGroup group)
    {
      // Follows the same pattern as tool bar items: an item is added only when Parse succeeds, and
      // other children go to the shared handler.
      if (reader.NameEquals("tool_bar_group_item"))
      {
        var item = new RuiToolBarGroupItem(group);
        if (Parse(reader, item, ParseToolBarGroupItemElement, ParseToolBarGroupItemAttribute))
        {
          group.AddItem(item);
          return true;
        }

        ASSERT(reader, false);
        return false;
      }

      return ParseObjectElement(reader, group);
    }

    private bool ParseToolBarGroupItemAttribute(XmlReader reader, RuiToolBarGroupItem item)
    {
      switch (reader.Name)
      {
        case "major_version":
        case "major_ver":
          item.MajorVersion = reader.ValueToInt();
          break;
        case "minor_version":
        case "minor_ver":
          item.MinorVersion = reader.ValueToInt();
          break;
        case "as_menu":
          item.AsMenu = reader.ValueToBool();
          break;
        case "tooblar_item_display_mode":
          item.ItemDisplayStyle = ItemDisplayStyleString.FromString(reader.Value, item.ItemDisplayStyle);
          break;
        default:
          return ParseObjectAttribute(reader, item);
      }

      return true;
    }

    private bool ParseToolBarGroupItemElement(XmlReader reader, RuiToolBarGroupItem item)
    {
      switch (reader.Name)
      {
        case "tool_bar_id":
          item.ToolBarId = reader.GetGuidValue();
          break;
        case "sidebar":
          item.SideBarId = reader.GetGuidValue();
          break;
        default:
          return ParseObjectElement(reader, item);
      }

      return true;
    }

    private bool ParseRuiToolBarGroupAttribute(XmlReader reader, RuiToolBarGroup group)
    {
      switch (reader.Name)
      {
        case "active_tool_bar_group":
          group.ActiveToolBarId = reader.ValueToGuid();
          break;
        case "point_floating":
          group.PointFloating = reader.ValueToSystemDrawingPoint(Point.Empty);
          break;
        case "hide_single_tab":
          group.HideSingleTab = reader.ValueToBool();
          break;
        case "single_file":
          group.SingleFile = reader.ValueToBool();
          break;
        // The 32-bit form is accepted and ignored; only dock_bar_guid64 sets DockBarId.
        case "dock_bar_guid32":
          break;
        case "dock_bar_guid64":
          group.DockBarId = reader.ValueToGuid();
          break;
        default:
          return ParseObjectAttribute(reader, group);
      }

      return true;
    }

    private bool ParseMenus(XmlReader reader)
    {
      return ParseCollection(reader, File.Menus, ParseMenusElement);
    }

    private RuiMenu ParseMenusElement(XmlReader reader)
    {
      if (!string.Equals(reader.Name, "menu"))
      {
        reader.Read();
        return null;
      }
      // A top-level menu starts with an empty Id, which is expected to be set by an id or guid
      // attribute through the fallback attribute handlers.
      var menu = new RuiMenu(File, Guid.Empty);
      Parse(reader, menu, ParseRuiMenuElement, ParseRuiMenuAttribute);
      return menu;
    }

    private bool ParseRuiMenuAttribute(XmlReader reader, RuiMenu menu)
    {
      if (reader.Name == "ExtendRhinoMenu")
        menu.ExtendRhinoMenu = reader.Value?.Replace('~', '\b');
      else
        return ParseObjectAttribute(reader, menu);
      return true;
    }

    /// <summary>
    /// Nested menus reuse these same callbacks, so menus of any depth are parsed recursively.
    /// Children are keyed by Id in the parent's Collection, so a later child with the same Id
    /// replaces the earlier one, and only children whose Parse succeeded are stored.
    /// </summary>
    private bool ParseRuiMenuElement(XmlReader reader, RuiMenu parentMenu)
    {
      switch (reader.Name)
      {
        case "menu_item":
          var item = new RuiMenuItem(parentMenu);
          if (Parse(reader, item, ParseRuiMenuItemElement, ParseRuiMenuItemAttribute))
            parentMenu.Collection[item.Id] = item;
          break;
        case "menu":
          var menu = new RuiMenu(parentMenu);
          if (Parse(reader, menu, ParseRuiMenuElement, ParseRuiMenuAttribute))
            parentMenu.Collection[menu.Id] = menu;
          break;
        default:
          return ParseObjectElement(reader, parentMenu);
      }

      return true;
    }

    private bool ParseRuiMenuItemAttribute(XmlReader reader, RuiMenuItem item)
    {
      switch (reader.Name)
      {
        case "item_type":
          item.ItemType = MenuItemTypeStyleString.FromString(reader.Value, item.ItemType);
          break;
        case "enabled":
          item.Enabled = reader.ValueToBool(item.Enabled);
          break;
        case "checked":
          item.Checked = reader.ValueToBool(item.Checked);
          break;
        case "DemandLoadUpdatePlugIn":
          item.DemandLoadUpdatePlugIn = reader.ValueToBool(item.DemandLoadUpdatePlugIn);
          break;
        case "ExtendRhinoMenu":
          item.ExtendRhinoMenu = reader.Value?.Replace('~', '\b');
          break;
        default:
          return ParseObjectAttribute(reader, item);
      }

      return true;
    }

    private bool ParseRuiMenuItemElement(XmlReader reader, RuiMenuItem item)
    {
      var result = true;
      switch (reader.Name)
      {
        case "macro_id":
          item.MacroId = reader.GetGuidValue();
          break;
        case "macro_lib_id":
          item.MacroLibraryId = reader.GetGuidValue();
          break;
        default:
          result = ParseObjectElement(reader, item);
          break;
      }

      return result;
    }

    private bool ParseExtendMenus(XmlReader reader)
    {
      // extend_rhino_menus reuses the menu element parser, but its menus go into ExtendMenus
      // instead of Menus.
      return ParseCollection(reader, File.ExtendMenus, ParseMenusElement);
    }

    /// <summary>
    /// Walks the bitmaps section with the same depth loop and sends each size-specific child to
    /// ParseBitmapCollection. It returns true only if all three collections report IsValid;
    /// TryDeserialize ignores this result.
    /// </summary>
    private bool ParseBitmaps(XmlReader reader)
    {
      try
      {
        var depth = reader.Depth;
        reader.Read();
        do
        {
          if (reader.NodeType == XmlNodeType.Element)
          {
            switch (reader.Name)
            {
              case "small_bitmap":
                ParseBitmapCollection(reader, File.Bitmaps.SmallBitmaps);
                break;
              case "normal_bitmap":
                ParseBitmapCollection(reader, File.Bitmaps.MediumBitmaps);
                break;
              case "large_bitmap":
                ParseBitmapCollection(reader, File.Bitmaps.LargeBitmaps);
                break;
              default:
                reader.Read();
                break;
            }
          }
          else
            reader.Read();
        } while (!reader.EOF && reader.Depth > depth);

        return File.Bitmaps.SmallBitmaps.IsValid && File.Bitmaps.MediumBitmaps.IsValid &&
               File.Bitmaps.LargeBitmaps.IsValid;
      }
      catch (Exception)
      {
        throw;
      }
    }

    /// <summary>
    /// Reads item_width and item_height first. If either ends below 1, it returns false without
    /// reading further, and the children are then stepped over by ParseBitmaps' loop. Otherwise it
    /// collects bitmap_item entries keyed by Id, so duplicates overwrite, and takes the single
    /// strip image from "bitmap".
    /// </summary>
    private static bool ParseBitmapCollection(XmlReader reader, RuiBitmapCollection collection)
    {
      var depth = reader.Depth;
      while (reader.MoveToNextAttribute())
      {
        switch (reader.Name)
        {
          case "item_width":
            collection.Width = reader.ValueToInt(collection.Width);
            break;
          case "item_height":
            collection.Height = reader.ValueToInt(collection.Width);
            break;
        }
      }

      if (collection.Width < 1 || collection.Height < 1)
        return false;

      do
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          switch (reader.Name)
          {
            case "bitmap_item":
              var item = RuiBitmapItem.FromXmlReader(reader);
              if (item == null)
                continue;
              collection.Items[item.Id] = item;
              break;
            case "bitmap":
              collection.Bitmap = BitmapFromXmlReader(reader);
              break;
            default:
              reader.Read();
              break;
          }
        }
        else
          reader.Read();
      } while (!reader.EOF && reader.Depth > depth);

      return collection.IsValid;
    }

    /// <summary>
    /// Decodes the element's inner XML as Base64, which also moves the reader past the element.
    /// Empty data, bad Base64 and unreadable image data all give null.
    /// </summary>
    private static Bitmap BitmapFromXmlReader(XmlReader reader)
    {
      try
      {
        var bytes = Convert.FromBase64String(reader.ReadInnerXml());
        return bytes.Length == 0 ? null : new Bitmap(new MemoryStream(bytes));
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Never returns null: callers get either the filled text or a new empty RuiText when nothing
    /// was read.
    /// </summary>
    public static RuiText ParseRuiText(XmlReader reader)
    {
      var text = new RuiText();
      if (ReadRuiText(reader, text) && text.Strings.Count > 0)
        return text;
      return new RuiText();
    }

    /// <summary>
    /// Each child named locale_&lt;number&gt; is stored under that number; for example,
    /// &lt;locale_1033&gt;Line&lt;/locale_1033&gt; sets Strings[1033] = "Line". Non-numeric
    /// suffixes and whitespace-only values are skipped, and a repeated locale overwrites the
    /// earlier one. Success means the loop stopped on a node back at the text element's depth,
    /// usually its end tag, which is left for the caller to read past.
    /// </summary>
    public static bool ReadRuiText(XmlReader reader, RuiText text)
    {
      var depth = reader.Depth;
      reader.Read();
      while (!reader.EOF && reader.Depth > depth)
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          if (reader.Name?.StartsWith("locale_", StringComparison.OrdinalIgnoreCase) == true)
          {
            if (int.TryParse(reader.Name.Substring("locale_".Length), out var locale))
            {
              var textValue = reader.GetTextValue();
              if (!string.IsNullOrWhiteSpace(textValue))
                text.Strings[locale] = textValue;
            }
          }

          reader.Read();
        }
        else
          reader.Read();
      }

      var success = !reader.EOF && reader.Depth == depth;
      STAT_ASSERT(reader, success);
      return success;
    }

    private bool ParseIcons(XmlReader reader)
    {
      return ParseCollection(reader, File.Icons, ParseIconsElement);
    }

    private RuiVectorImage ParseIconsElement(XmlReader reader)
    {
      if (!reader.NameEquals("icon"))
      {
        reader.Read();
        return null;
      }
      var image = new RuiVectorImage(File);
      Parse(reader, image, ParseVectorImageElement, ParseVectorImageAttribute);
      // Icons that read no content are reported as null, so ParseCollection leaves them out.
      if (image.IsEmpty()) return null;
      return image;
    }

    private bool ParseVectorImageAttribute(XmlReader reader, RuiVectorImage item)
    {
      switch (reader.Name)
      {
        case "name":
          item.Name = reader.Value;
          break;
        case "resource":
          // ignored
          break;
        default:
          return ParseSimpleAttribute(reader, item);
      }

      return true;
    }

    private bool ParseVectorImageElement(XmlReader reader, RuiVectorImage item)
    {
      var name = reader.Name;
      switch (name)
      {
        case "light":
          item.LightSvg = reader.ReadInnerXml();
          break;
        case "dark":
          item.DarkSvg = reader.ReadInnerXml();
          break;
        case "png":
          // Each png element adds one string, and the array is rebuilt every time, so the strings
          // keep document order.
          var pngs = new List<string>();
          if (item.Bitmaps != null)
            pngs.AddRange(item.Bitmaps);
          var pngValue = reader.GetTextValue(true);
          pngs.Add(pngValue);
          item.Bitmaps = pngs.ToArray();
          break;
        default:
          return ParseSimpleElement(reader, item);
      }

      return true;
    }

    /// <summary>
    /// Sends every attribute of the current element to attributeParser and ignores the results. The
    /// loop starts from the current node; after each element callback it reads one more node, and
    /// it stops when the depth falls back to the element's own level. Success needs no EOF and a
    /// non-empty Id, usually set from an id or guid attribute.
    /// </summary>
    private bool Parse<TItem>(XmlReader reader, TItem item, Func<XmlReader, TItem, bool> elementParser,
      Func<XmlReader, TItem, bool> attributeParser) where TItem : IRuiSimpleObject
    {
      var result = false;
      var depth = reader.Depth;
      while (reader.MoveToNextAttribute())
        attributeParser(reader, item);

      do
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          elementParser(reader, item);
          reader.Read();
        }
        else
          reader.Read();
      } while (!reader.EOF && reader.Depth > depth);

      result = !reader.EOF && item.Id != Guid.Empty;
      ASSERT(reader, result);
      return result;
    }

    /// <summary>
    /// Reads the two import-tracking ids; any other attribute goes to ParseSimpleAttribute, whose
    /// result is returned instead.
    /// </summary>
    private bool ParseObjectAttribute(XmlReader reader, IRuiObject obj)
    {
      switch (reader.Name)
      {
        case "ImportedFromFileGuid":
          obj.ImportedFromFileId = reader.ValueToGuid();
          break;
        case "ImportedFromItemGuid":
          obj.ImportedFromItemId = reader.ValueToGuid();
          break;
        default:
          return ParseSimpleAttribute(reader, obj);
      }

      return !reader.EOF;
    }

    /// <summary>
    /// A "text" child is read into the object's localized Text; every other element goes to
    /// ParseSimpleElement.
    /// </summary>
    private bool ParseObjectElement(XmlReader reader, IRuiObject IRuiObject)
    {
      if (reader.Name == "text")
        ReadRuiText(reader, IRuiObject.Text);
      else
        return ParseSimpleElement(reader, IRuiObject);
      return !reader.EOF;
    }

    /// <summary>
    /// Both "id" and "guid" set Id, and "platforms" falls back to Both when the value cannot be
    /// read. Unknown attributes are kept in UserAttributes under their own name, so they survive
    /// for later use. This method always returns true.
    /// </summary>
    private bool ParseSimpleAttribute(XmlReader reader, IRuiSimpleObject simple)
    {
      switch (reader.Name)
      {
        case "id":
        case "guid":
          simple.Id = reader.ValueToGuid();
          break;
        case "platforms":
          simple.SupportedPlatforms = reader.ValueToEnum(RuiSupportedPlatform.Both);
          break;
        default:
          ASSERT(reader, false);
          simple.UserAttributes[reader.Name] = reader.Value;
          break;
      }

      return true;
    }

    /// <summary>
    /// Only a false result reaches the message text, which names the reader's current node and
    /// value.
    /// </summary>
    private static void STAT_ASSERT(XmlReader reader, bool result)
    {
      if (result)
        return;

      var error = "Unknown and unhandled attribute when deserializing! " + reader.Name + " / " + reader.Value + ".";
    }

    private void ASSERT(XmlReader reader, bool result)
    {
      if (result)
        return;

      var error = "Unknown and unhandled attribute when deserializing! " + reader.Name + " / " + reader.Value + ".";
    }

    /// <summary>
    /// For an IRuiObject, a "platforms" element sets SupportedPlatforms and any other element is
    /// passed over with one Read. For other objects the result of Read is returned, which is false
    /// at the end of the stream.
    /// </summary>
    private bool ParseSimpleElement(XmlReader reader, IRuiSimpleObject simple)
    {
      var obj = simple as IRuiObject;
      if (obj != null)
      {
        if (reader.Name == "platforms")
          obj.SupportedPlatforms = reader.ValueToEnum(RuiSupportedPlatform.Both);
        else
        {
          reader.Read();
          return true;
        }

        return !reader.EOF;
      }

      return reader.Read();
    }

    #endregion

    /// <summary>
    /// Stores only the message in InnerExceptions, then passes the whole exception on to
    /// ExceptionHandler.
    /// </summary>
    internal void Capture(Exception exception)
    {
      InnerExceptions.Add(exception.Message);
      ExceptionHandler(exception);
    }

    /// <summary>
    /// Walks from the given exception through each InnerException until the chain ends.
    /// </summary>
    internal static void ExceptionHandler(Exception exception)
    {
      for (var e = exception; e != null; e = e.InnerException) { }
    }
  }
}
