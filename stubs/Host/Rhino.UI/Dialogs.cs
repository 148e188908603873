// Stand-in for the CAD host's host dialogs.
namespace Rhino.UI
{
  public static class Dialogs
  {
    /// <summary>Messages shown, newest last; the answer the stand-in gives is ShowMessageAnswer.</summary>
    public static System.Collections.Generic.List<string> Messages { get; } = new System.Collections.Generic.List<string>();
    /// <summary>The items a multi-list box returns as chosen (set by whoever plays the user); null means cancelled.</summary>
    public static string[] MultiListBoxAnswer { get; set; }
    public static string[] ShowMultiListBox(string title, string message, System.Collections.Generic.IList<string> items, System.Collections.Generic.IList<string> defaults) => MultiListBoxAnswer;
    /// <summary>The item a list box returns as chosen (set by whoever plays the user); null means cancelled.</summary>
    public static object ListBoxAnswer { get; set; }
    public static object ShowListBox(string title, string message, System.Collections.IList items) => ListBoxAnswer;
    /// <summary>The index a context menu returns as picked (set by whoever plays the user); -1 means dismissed.</summary>
    public static int ContextMenuAnswer { get; set; } = -1;
    public static int ShowContextMenu(System.Collections.Generic.IEnumerable<string> items, System.Drawing.Point screenPoint, System.Collections.Generic.IEnumerable<int> modes) => ContextMenuAnswer;
    public static ShowMessageResult ShowMessageAnswer { get; set; } = ShowMessageResult.OK;
    public static ShowMessageResult ShowMessage(string message, string title) { Messages.Add(message); return ShowMessageAnswer; }
    public static ShowMessageResult ShowMessage(string message, string title, ShowMessageButton buttons, ShowMessageIcon icon) { Messages.Add(message); return ShowMessageAnswer; }
    public static ShowMessageResult ShowMessage(object parent, string message, string title, ShowMessageButton buttons, ShowMessageIcon icon) { Messages.Add(message); return ShowMessageAnswer; }
    /// <summary>The colour the stand-in colour dialog picks; null cancels.</summary>
    public static System.Drawing.Color? ColorDialogAnswer { get; set; }
    public static bool ShowColorDialog(object parent, ref Rhino.Display.Color4f color, bool allowAlpha)
    {
      if (ColorDialogAnswer == null) return false;
      color = new Rhino.Display.Color4f(ColorDialogAnswer.Value);
      return true;
    }
    /// <summary>The callback sees the colour as it changes, as the host's dialog reports it live.</summary>
    public static bool ShowColorDialog(object parent, ref Rhino.Display.Color4f color, bool allowAlpha, OnColorChangedEvent colorCallback)
    {
      if (!ShowColorDialog(parent, ref color, allowAlpha)) return false;
      colorCallback?.Invoke(color);
      return true;
    }
    public delegate void OnColorChangedEvent(Rhino.Display.Color4f color);
    /// <summary>The colour lists the stand-in colour dialog was last shown with.</summary>
    public static Rhino.UI.NamedColorList LastColorList { get; private set; }
    public static bool ShowColorDialog(object parent, ref Rhino.Display.Color4f color, bool allowAlpha, Rhino.UI.NamedColorList namedColorList, OnColorChangedEvent colorCallback)
    {
      LastColorList = namedColorList;
      return ShowColorDialog(parent, ref color, allowAlpha, colorCallback);
    }
    public static bool ShowColorDialog(ref Rhino.Display.Color4f color, bool allowAlpha) => ShowColorDialog(null, ref color, allowAlpha);
    public static bool ShowColorDialog(ref System.Drawing.Color color) { var c = new Rhino.Display.Color4f(color); if (!ShowColorDialog(null, ref c, false)) return false; color = c.AsSystemColor(); return true; }
    public static double? PrintWidthAnswer { get; set; }
    public static double ShowPrintWidths(string title, string message, double defaultWidth) => PrintWidthAnswer ?? RhinoMath.UnsetValue;
    public static System.Guid LinetypeAnswer { get; set; }
    public static System.Guid ShowLineTypes(string title, string message, RhinoDoc doc, System.Guid selectedLinetypeId) => LinetypeAnswer;
    public static bool ShowLayerMaterialDialog(RhinoDoc doc, System.Collections.Generic.IEnumerable<int> layerIndices) => false;
    public static bool ShowSelectLayerDialog(ref int layerIndex, string dialogTitle, bool showNewLayerButton, bool showSetCurrentButton, ref bool initialSetCurrentState) => false;
  }
}
