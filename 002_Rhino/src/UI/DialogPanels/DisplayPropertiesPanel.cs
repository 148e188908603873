using System;
using System.Linq;
using System.Runtime.InteropServices;
using Eto.Forms;
using Rhino.Display;
using Rhino.Resources;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// Display panel: lists the display modes and shows the one the active viewport uses. Picking a
  /// mode sets it on the active viewport and remembers its title in selected_display_mode, which the
  /// display modes options page selects and expands when it is shown.
  /// </summary>
  [Guid("5B5C7A1E-8F0B-4C49-9E2D-3A2B6C1D4E7F")]
  public class DisplayPropertiesPanel : Panel, IPanel
  {
    /// <summary>Title of the display mode last picked in this panel; empty until one is picked.</summary>
    internal static string selected_display_mode = string.Empty;

    public static void Register()
    {
      Core.Register(typeof(DisplayPropertiesPanel), Localization.LocalizeString("Display", 4490), ResourceIds.Tabs_TabDisplaySvg, PanelType.PerDoc);
    }

    private readonly uint m_doc_serial;
    private readonly ListBox m_modes = new ListBox();

    public DisplayPropertiesPanel(uint documentSerialNumber)
    {
      m_doc_serial = documentSerialNumber;
      foreach (var mode in DisplayModeDescription.GetDisplayModes())
        m_modes.Items.Add(new ListItem { Text = mode.LocalName, Key = mode.Id.ToString() });
      m_modes.SelectedIndexChanged += OnModeSelected;
      Content = new TableLayout
      {
        Padding = 6,
        Spacing = new Eto.Drawing.Size(4, 4),
        Rows = { new Label { Text = Localization.LocalizeString("Display Mode", 2124) }, new TableRow(m_modes) { ScaleHeight = true } }
      };
      ShowActiveMode();
    }

    private void ShowActiveMode()
    {
      var viewport = RhinoDoc.FromRuntimeSerialNumber(m_doc_serial)?.Views.ActiveView?.ActiveViewport;
      var id = viewport?.DisplayMode?.Id;
      m_modes.SelectedKey = id?.ToString();
    }

    private void OnModeSelected(object sender, EventArgs e)
    {
      if (!Guid.TryParse(m_modes.SelectedKey, out var id))
        return;
      var mode = DisplayModeDescription.GetDisplayMode(id);
      if (mode == null)
        return;
      selected_display_mode = mode.LocalName;
      var doc = RhinoDoc.FromRuntimeSerialNumber(m_doc_serial);
      var viewport = doc?.Views.ActiveView?.ActiveViewport;
      if (viewport != null && viewport.DisplayMode?.Id != id)
      {
        viewport.DisplayMode = mode;
        doc.Views.Redraw();
      }
    }

    public void PanelShown(uint documentSerialNumber, ShowPanelReason reason) => ShowActiveMode();
    public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason) { }
    public void PanelClosing(uint documentSerialNumber, bool onCloseDocument) { }
  }
}
