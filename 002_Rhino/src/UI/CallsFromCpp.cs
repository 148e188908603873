using System;
using System.Linq;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.DialogPanels;
using Rhino.UI.Forms;
using Rhino.UI.Internal;
using Rhino.UI.Internal.OptionsPages;

namespace Rhino.UI
{
  /// <summary>
  /// Targets of the named callbacks that Runtime/Initialization registers for the host. Each takes
  /// the host's named parameters: the document comes in under "docSerialNumber", a dialog's inputs
  /// under the names of its constructor's parameters, and what the user chose goes back under the
  /// names of the dialog's result properties, with the dialog's result under "result" (as the SubD
  /// command dialog hooks do). Screen positions come in as "x" and "y".
  /// </summary>
  internal static class CallsFromCpp
  {
    static RhinoDoc Document(NamedParametersEventArgs args)
    {
      args.TryGetUnsignedInt("docSerialNumber", out uint docSerialNumber);
      return RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
    }

    /// <summary>
    /// Hatch command: the dialog reads the pattern, scale, rotation, base point and boundary from the
    /// arguments and writes the picked values back into them.
    /// </summary>
    public static void ShowHatchCreationForm(object sender, NamedParametersEventArgs args)
    {
      var doc = Document(args);
      var result = Commands.Result.Failure;
      if (doc != null)
        result = new HatchCommandDialog(doc.RuntimeSerialNumber, args).ShowSemiModal(doc, RhinoEtoApp.MainWindow);
      args.Set("result", (int)result);
    }

    /// <summary>The one modeless bridge dialog; it sends its values to the native command while open.</summary>
    static BridgeCommandDialog g_bridge_dialog;

    public static void ShowBridgeForm(object sender, NamedParametersEventArgs args)
    {
      var doc = Document(args) ?? RhinoDoc.ActiveDoc;
      if (doc == null)
        return;
      g_bridge_dialog?.Close();
      g_bridge_dialog = new BridgeCommandDialog(doc.RuntimeSerialNumber, args) { Owner = RhinoEtoApp.MainWindow };
      g_bridge_dialog.Closed += (s, e) => g_bridge_dialog = null;
      g_bridge_dialog.RestorePosition();
      g_bridge_dialog.Show();
    }

    /// <summary>The native command ended: the bridge dialog goes away.</summary>
    public static void CloseBridgeForm(object sender, NamedParametersEventArgs args)
    {
      g_bridge_dialog?.Close();
      g_bridge_dialog = null;
    }

    /// <summary>Hands back the layer indices selected in the document's Layers panel under "layers".</summary>
    public static void RhLayerPanelSelectedLayers(object sender, NamedParametersEventArgs args)
    {
      var vm = LayersPanelViewModel.TryGetFromDocument(Document(args));
      args.Set("layers", vm?.SelectedLayerIndices() ?? new int[0]);
    }

    /// <summary>Selects the rows of the layer indices given under "layers"; "deselect" replaces the old selection.</summary>
    public static void RhLayerPanelSelectLayers(object sender, NamedParametersEventArgs args)
    {
      var vm = LayersPanelViewModel.TryGetFromDocument(Document(args));
      if (vm == null || !args.TryGetInts("layers", out int[] layers))
        return;
      args.TryGetBool("deselect", out bool deselect);
      args.Set("result", vm.SelectRowsByLayerIndex(layers.Select(i => (uint)i), deselect));
    }

    /// <summary>Colour picker: the colour comes in and goes back under "color".</summary>
    public static void RhColorDialog(object sender, NamedParametersEventArgs args)
    {
      args.TryGetColor("color", out System.Drawing.Color color);
      var dialog = new RhinoColorDialog { Color = color.ToEto() };
      var ok = dialog.ShowSemiModal(RhinoDoc.ActiveDoc, RhinoEtoApp.MainWindow) == Commands.Result.Success;
      if (ok)
        args.Set("color", dialog.Color.ToSystemDrawing());
      args.Set("result", ok);
    }

    /// <summary>Opens the document's worksessions panel.</summary>
    public static void WorksessionsManagerDialog(object sender, NamedParametersEventArgs args)
    {
      Panels.OpenPanel(typeof(WorksessionsManagerDlg).GUID);
    }

    static System.Drawing.Point ScreenPoint(NamedParametersEventArgs args)
    {
      args.TryGetInt("x", out int x);
      args.TryGetInt("y", out int y);
      return new System.Drawing.Point(x, y);
    }

    static Commands.Result ShowDialog(Eto.Forms.Dialog<Commands.Result> dialog, NamedParametersEventArgs args)
    {
      var result = dialog.ShowSemiModal(Document(args) ?? RhinoDoc.ActiveDoc, RhinoEtoApp.MainWindow);
      args.Set("result", (int)result);
      return result;
    }

    /// <summary>Match properties: "names", "fields" and "enabled" in, the checked "fields" back.</summary>
    public static void ShowMatchPropertiesForm(object sender, NamedParametersEventArgs args)
    {
      args.TryGetStrings("names", out string[] names);
      args.TryGetUnsignedInts("fields", out uint[] fields);
      args.TryGetUnsignedInts("enabled", out uint[] enabled);
      var dialog = new MatchPropertiesDialog(names ?? new string[0], fields ?? new uint[0], enabled ?? new uint[0]);
      if (ShowDialog(dialog, args) == Commands.Result.Success)
        args.Set("fields", dialog.Fields);
    }

    /// <summary>Purge: "names" and "fields" in, the checked "fields" back.</summary>
    public static void ShowPurgeDialog(object sender, NamedParametersEventArgs args)
    {
      args.TryGetStrings("names", out string[] names);
      args.TryGetUnsignedInts("fields", out uint[] fields);
      var dialog = new PurgeDialog(names ?? new string[0], fields ?? new uint[0]);
      if (ShowDialog(dialog, args) == Commands.Result.Success)
        args.Set("fields", dialog.Fields);
    }

    /// <summary>Pick one layer: "title" and "layers" (the preselected indices) in, "layer" and "setCurrentLayer" back.</summary>
    public static void RhSelectLayerDialog(object sender, NamedParametersEventArgs args) => SelectLayers(args, false);

    /// <summary>Pick several layers: "title" and "layers" in, the picked "layers" back.</summary>
    public static void RhSelectLayersDialog(object sender, NamedParametersEventArgs args) => SelectLayers(args, true);

    static void SelectLayers(NamedParametersEventArgs args, bool multiple)
    {
      var doc = Document(args);
      if (doc == null)
      {
        args.Set("result", (int)Commands.Result.Failure);
        return;
      }
      args.TryGetString("title", out string title);
      args.TryGetInts("layers", out int[] layers);
      args.TryGetBool("includeReferenceLayers", out bool includeReferenceLayers);
      args.TryGetBool("showNewLayerButton", out bool showNewLayerButton);
      args.TryGetBool("showCurrentLayerButton", out bool showCurrentLayerButton);
      var dialog = new SelectLayerDialog(doc.RuntimeSerialNumber, title, layers ?? new int[0], multiple, includeReferenceLayers, showNewLayerButton, showCurrentLayerButton);
      if (ShowDialog(dialog, args) != Commands.Result.Success)
        return;
      if (multiple)
        args.Set("layers", dialog.LayerIndicies);
      else
        args.Set("layer", dialog.LayerIndex);
      args.Set("setCurrentLayer", dialog.SetCurrentLayer);
    }

    /// <summary>Select objects by name: "objectType" and "emptyName" in, the picked "names" back.</summary>
    public static void RhSelNameDialog(object sender, NamedParametersEventArgs args)
    {
      var doc = Document(args);
      if (doc == null)
      {
        args.Set("result", (int)Commands.Result.Failure);
        return;
      }
      args.TryGetInt("objectType", out int objectType);
      args.TryGetString("emptyName", out string emptyName);
      var dialog = new SelNameDialog(doc, objectType, emptyName);
      if (ShowDialog(dialog, args) == Commands.Result.Success)
        args.Set("names", dialog.ViewModel.SelectedNames);
    }

    /// <summary>Linetype units: the chosen "units" and "allowOverrides" back.</summary>
    public static void RhLinetypeUnitsDialog(object sender, NamedParametersEventArgs args)
    {
      var dialog = new LinetypeUnitsDialog();
      if (ShowDialog(dialog, args) != Commands.Result.Success)
        return;
      args.Set("units", dialog.ViewModel.Units);
      args.Set("allowOverrides", dialog.ViewModel.AllowOverrides);
    }

    /// <summary>Pick a linetype: "title", "message" and "linetypeId" in, the picked "linetypeId" back.</summary>
    public static void RhSelectLinetypeDialog(object sender, NamedParametersEventArgs args)
    {
      var doc = Document(args);
      if (doc == null)
      {
        args.Set("result", false);
        return;
      }
      args.TryGetString("title", out string title);
      args.TryGetString("message", out string message);
      args.TryGetGuid("linetypeId", out Guid linetypeId);
      var dialog = new LineTypeDialog(title, message, doc, linetypeId);
      var ok = dialog.ShowModal(RhinoEtoApp.MainWindow);
      if (ok)
        args.Set("linetypeId", dialog.SelectedLineTypeId);
      args.Set("result", ok);
    }

    /// <summary>Annotation styles to import: "names" in, the picked "indices" back.</summary>
    public static void RhImportAnnotationStylesDialog(object sender, NamedParametersEventArgs args)
    {
      args.TryGetStrings("names", out string[] names);
      var ok = ImportAnnotationStylesDialog.Show(RhinoEtoApp.MainWindow, names ?? new string[0], out int[] indices);
      args.Set("indices", indices);
      args.Set("result", ok);
    }

    /// <summary>Unit change: "usFrom", "strFrom", "usTo", "strTo", "scale" and "unitMode" in, "scaleGeometry" back.</summary>
    public static void ShowScaleGeometryDialog(object sender, NamedParametersEventArgs args)
    {
      args.TryGetInt("usFrom", out int from);
      args.TryGetString("strFrom", out string fromName);
      args.TryGetInt("usTo", out int to);
      args.TryGetString("strTo", out string toName);
      args.TryGetDouble("scale", out double scale);
      args.TryGetInt("unitMode", out int unitMode);
      var dialog = new ScaleGeometryDialog((UnitSystem)from, fromName, (UnitSystem)to, toName, scale, (ScaleGeometryDialog.UnitMode)unitMode);
      ShowDialog(dialog, args);
      args.Set("scaleGeometry", dialog.ScaleGeometry);
    }

    /// <summary>Markup text: "text" in and back.</summary>
    public static void RhMarkupTextInputDialog(object sender, NamedParametersEventArgs args)
    {
      args.TryGetString("text", out string text);
      var dialog = new MarkupTextInputDialog(text, ScreenPoint(args));
      if (ShowDialog(dialog, args) == Commands.Result.Success)
        args.Set("text", dialog.Text);
    }

    /// <summary>User string of an object: "objectId", "viewportId", "point", "direction" and "preselect" in, "key" back.</summary>
    public static void RhObjectUserStringSelectorDialog(object sender, NamedParametersEventArgs args)
    {
      args.TryGetGuid("objectId", out Guid objectId);
      args.TryGetGuid("viewportId", out Guid viewportId);
      args.TryGetPoint("point", out Geometry.Point3d point);
      args.TryGetInt("direction", out int direction);
      args.TryGetString("preselect", out string preselect);
      var dialog = new ObjectUserStringSelectorDialog(objectId, viewportId, point, direction, preselect);
      if (ShowDialog(dialog, args) == Commands.Result.Success)
        args.Set("key", dialog.SelectedKey ?? string.Empty);
    }

    /// <summary>Screen slider value: "value", "min" and "max" in, "value" back.</summary>
    public static void RhCRhinoScreenUISliderObjectDblClickDialog(object sender, NamedParametersEventArgs args)
    {
      args.TryGetDouble("value", out double value);
      args.TryGetDouble("min", out double min);
      args.TryGetDouble("max", out double max);
      var dialog = new ScreenUISliderObjectDblClickDialog(value, min, max, ScreenPoint(args));
      if (ShowDialog(dialog, args) == Commands.Result.Success)
        args.Set("value", dialog.Value);
    }

    /// <summary>Markup linetype: "index" in and back, and "openLinetypesPanel" when the user asked for the panel.</summary>
    public static void RhMarkupLinetypeSelectorDialog(object sender, NamedParametersEventArgs args)
    {
      args.TryGetInt("index", out int index);
      var dialog = new MarkupLinetypeSelectorDialog(index, ScreenPoint(args));
      if (ShowDialog(dialog, args) == Commands.Result.Success)
        args.Set("index", dialog.SelectedLinetypeIndex);
      args.Set("openLinetypesPanel", dialog.OpenLinetypesPanelRequested);
    }

    /// <summary>Markup font: "fontName" and "fontVaries" in, "fontName" back.</summary>
    public static void RhMarkupFontSelectorDialog(object sender, NamedParametersEventArgs args)
    {
      args.TryGetString("fontName", out string fontName);
      args.TryGetBool("fontVaries", out bool fontVaries);
      var dialog = new MarkupFontSelectorDialog(fontName, fontVaries, ScreenPoint(args));
      if (ShowDialog(dialog, args) == Commands.Result.Success)
        args.Set("fontName", dialog.SelectedFontName ?? string.Empty);
    }

    /// <summary>Markup fix with AI: "markupIndex" in, "result" back.</summary>
    public static void RhMarkupFixWithAI(object sender, NamedParametersEventArgs args)
    {
      args.TryGetInt("markupIndex", out int markupIndex);
      args.Set("result", MarkupFixWithAI.Run(Document(args), markupIndex));
    }

    public static void ShowUpdateVideoDriversForm(object sender, NamedParametersEventArgs args)
    {
      new UpdateVideoDriversForm().ShowModal(RhinoEtoApp.MainWindow);
    }

    /// <summary>A usage value from native code: "key" and "value" (text or number).</summary>
    public static void AnalyticsAddListValue(object sender, NamedParametersEventArgs args)
    {
      if (!args.TryGetString("key", out string key))
        return;
      if (args.TryGetString("value", out string text))
        RhinoAnalytics.Instance.AddListValue(key, text);
      else if (args.TryGetInt("value", out int number))
        RhinoAnalytics.Instance.AddListValue(key, number);
    }

    /// <summary>The SVG text of a resource: "resourceId" and "darkMode" in, "svg" back.</summary>
    public static void SVGFromResourceIdHook(object sender, NamedParametersEventArgs args)
    {
      args.TryGetGuid("resourceId", out Guid resourceId);
      args.TryGetBool("darkMode", out bool darkMode);
      args.Set("svg", ImageResources.SvgFromResourceId(resourceId, darkMode) ?? string.Empty);
    }

    public static void GetLoggedInUserName(object sender, NamedParametersEventArgs args) => args.Set("name", Environment.UserName);

    public static void GetDotNetRuntime(object sender, NamedParametersEventArgs args) => args.Set("runtime", System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription);

    public static void GetDotNetInformation(object sender, NamedParametersEventArgs args)
    {
      args.Set("runtime", System.Runtime.InteropServices.RuntimeInformation.FrameworkDescription);
      args.Set("version", Environment.Version.ToString());
      args.Set("is64Bit", Environment.Is64BitProcess);
    }

    public static void GetDotNetStackTrace(object sender, NamedParametersEventArgs args) => args.Set("stackTrace", Environment.StackTrace);

    /// <summary>A plug-in load for the usage report: every text value of the arguments, by name.</summary>
    public static void LogPluginLoad(object sender, NamedParametersEventArgs args)
    {
      RhinoAnalytics.Instance.CachePluginLoad(args.Values.Where(v => v.Value is string).ToDictionary(v => v.Key, v => (string)v.Value));
    }

    public static void GetOperatingSystemInstallType(object sender, NamedParametersEventArgs args) => args.Set("installType", HostUtils.OperatingSystemInstallationType);

    /// <summary>The host keeps no picture of the logged-in user: the "avatar" is empty.</summary>
    public static void GetLoggedInUserAvatarAsBase64(object sender, NamedParametersEventArgs args) => args.Set("avatar", string.Empty);

    /// <summary>Undo or redo several steps: "title" and "names" (the steps, newest first) in, the number of steps to take back under "count".</summary>
    public static void ShowUndoRedoDialog(object sender, NamedParametersEventArgs args)
    {
      args.TryGetString("title", out string title);
      args.TryGetStrings("names", out string[] names);
      names = names ?? new string[0];
      var picked = Dialogs.ShowListBox(title, null, names) as string;
      var count = picked == null ? 0 : Array.IndexOf(names, picked) + 1;
      args.Set("count", count);
      args.Set("result", count > 0);
    }

    /// <summary>Information with a "don't show again" box: "title", "message" and "key" (the setting that keeps the choice) in.</summary>
    public static void ShowInfoMessageWithDontShowAgain(object sender, NamedParametersEventArgs args)
    {
      args.TryGetString("title", out string title);
      args.TryGetString("message", out string message);
      args.TryGetString("key", out string key);
      if (!Internal.TabPanels.TabPanelSettings.DisplayWarning(key))
        return;
      var dialog = new Eto.Forms.Dialog<Eto.Forms.DialogResult> { Title = title, Result = Eto.Forms.DialogResult.Ok };
      dialog.DefaultButton = new Eto.Forms.Button { Text = Localization.LocalizeString("OK") };
      dialog.DefaultButton.Click += (s, e) => dialog.Close(Eto.Forms.DialogResult.Ok);
      dialog.Content = new Eto.Forms.StackLayout { Padding = 10, Spacing = 10, Items = { new Internal.TabPanels.Controls.QuestionPanel(key, message, null), new Eto.Forms.StackLayoutItem(dialog.DefaultButton, Eto.Forms.HorizontalAlignment.Right) } };
      dialog.ShowModal(RhinoEtoApp.MainWindow);
    }

    /// <summary>The value a block instance holds for an attribute: "objectId" and "key" in, "value" back.</summary>
    public static void GetBlockAttributeValue(object sender, NamedParametersEventArgs args)
    {
      args.TryGetGuid("objectId", out Guid objectId);
      args.TryGetString("key", out string key);
      var value = key == null ? null : Document(args)?.Objects.FindId(objectId)?.Attributes.GetUserString(key);
      args.Set("value", value ?? string.Empty);
      args.Set("result", value != null);
    }

    /// <summary>The BlockAttributeText fields of a text object's text: "objectId" in, "keys", "prompts" and "defaults" back.</summary>
    public static void GetBlockAttributesFromTextObject(object sender, NamedParametersEventArgs args)
    {
      args.TryGetGuid("objectId", out Guid objectId);
      var text = Document(args)?.Objects.FindId(objectId) as DocObjects.TextObject;
      SetBlockAttributes(args, text?.AnnotationGeometry?.PlainTextWithFields);
    }

    /// <summary>The BlockAttributeText fields of "text": "keys", "prompts" and "defaults" back.</summary>
    public static void GetBlockAttributesFromString(object sender, NamedParametersEventArgs args)
    {
      args.TryGetString("text", out string text);
      SetBlockAttributes(args, text);
    }

    // The field as the text field dialog writes it: %<BlockAttributeText("key","prompt","default")>%
    static readonly System.Text.RegularExpressions.Regex g_block_attribute_field = new System.Text.RegularExpressions.Regex("%<BlockAttributeText\\(\"([^\"]*)\",\"([^\"]*)\",\"([^\"]*)\"\\)>%");

    static void SetBlockAttributes(NamedParametersEventArgs args, string text)
    {
      var fields = g_block_attribute_field.Matches(text ?? string.Empty).Cast<System.Text.RegularExpressions.Match>().ToArray();
      args.Set("keys", fields.Select(m => m.Groups[1].Value));
      args.Set("prompts", fields.Select(m => m.Groups[2].Value));
      args.Set("defaults", fields.Select(m => m.Groups[3].Value));
    }

    /// <summary>The SVG text of a macro's image: "fileId", "macroId" and "darkMode" in, "svg" back.</summary>
    public static void SVGFromMacroHook(object sender, NamedParametersEventArgs args)
    {
      args.TryGetGuid("fileId", out Guid fileId);
      args.TryGetGuid("macroId", out Guid macroId);
      args.TryGetBool("darkMode", out bool darkMode);
      args.Set("svg", MacroSvg(Internal.TabPanels.ToolBarFileController.FromFileId(fileId)?.Macros.GetItem(macroId), darkMode));
    }

    /// <summary>The SVG text of a RUI menu item's macro image: "fileId", "menuId", "menuItemId" and "darkMode" in, "svg" back.</summary>
    public static void SVGFromRuiMenuItemHook(object sender, NamedParametersEventArgs args)
    {
      args.TryGetGuid("fileId", out Guid fileId);
      args.TryGetGuid("menuId", out Guid menuId);
      args.TryGetGuid("menuItemId", out Guid menuItemId);
      args.TryGetBool("darkMode", out bool darkMode);
      args.Set("svg", MacroSvg(Internal.TabPanels.ToolBarFileController.MenuItemFromId(fileId, menuId, menuItemId)?.Properties?.Macro, darkMode));
    }

    /// <summary>The file's own image of the macro (its light one when it has no dark one), else the built-in resource of that id.</summary>
    static string MacroSvg(Internal.TabPanels.MacroController macro, bool darkMode)
    {
      if (macro == null)
        return string.Empty;
      var image = macro.FileController?.Icons.GetItem(macro.BitmapId);
      if (image != null)
        return (darkMode ? image.DarkSvg ?? image.LightSvg : image.LightSvg) ?? string.Empty;
      return ImageResources.SvgFromResourceId(macro.BitmapId, darkMode) ?? string.Empty;
    }

    /// <summary>Named items to import: "title", "message" and "names" in, the picked "indices" back.</summary>
    public static void RhImportNamedItemsDialog(object sender, NamedParametersEventArgs args)
    {
      args.TryGetString("title", out string title);
      args.TryGetString("message", out string message);
      args.TryGetStrings("names", out string[] names);
      names = names ?? new string[0];
      var picked = Dialogs.ShowMultiListBox(title, message, names, names) ?? new string[0];
      var indices = Enumerable.Range(0, names.Length).Where(i => picked.Contains(names[i])).ToArray();
      args.Set("indices", indices);
      args.Set("result", indices.Length > 0);
    }

    /// <summary>The detail scale menu at "x", "y": the picked "index" into the standard scales and its model "scale" back.</summary>
    public static void RhDetailScaleMenu(object sender, NamedParametersEventArgs args)
    {
      var index = Dialogs.ShowContextMenu(StandardScales.Descriptions, ScreenPoint(args), null);
      args.Set("index", index);
      if (index >= 0)
        args.Set("scale", StandardScales.Scales[index].Key);
      args.Set("result", index >= 0);
    }

    /// <summary>The display mode menu at "x", "y": the picked "displayModeId" back.</summary>
    public static void RhWhatDisplayModeToShow(object sender, NamedParametersEventArgs args)
    {
      var modes = Rhino.Display.DisplayModeDescription.GetDisplayModes();
      var index = Dialogs.ShowContextMenu(modes.Select(m => m.LocalName), ScreenPoint(args), null);
      if (index >= 0)
        args.Set("displayModeId", modes[index].Id);
      args.Set("result", index >= 0);
    }
  }
}
