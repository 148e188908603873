using System;
using System.Linq;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.DialogPanels;

namespace Rhino.UI
{
  /// <summary>
  /// Targets of the named callbacks that Runtime/Initialization registers for the host. Each takes
  /// the host's named parameters: the document comes in under "docSerialNumber", and a dialog's
  /// result goes back under "result" (as the SubD command dialog hooks do).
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
  }
}
