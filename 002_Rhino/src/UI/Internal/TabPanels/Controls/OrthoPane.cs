/*
 * Shows the Ortho modelling aid as a toggle pane whose context menu turns Ortho on or off, sets
 * the ortho angle, toggles snapping to CPlane Z and opens the modelling aids options. Each menu
 * item changes ModelAidSettings directly or runs a script command. The opening handler reloads
 * checks and the angle label from those settings. UpdateUI sets Pushed from the setting combined
 * with a native query, and Toggle flips the setting.
 */
using Eto.Forms;
using System;
using Rhino.ApplicationSettings;
using Rhino.Commands;
using Command = Eto.Forms.Command;
using Rhino.Resources;

#pragma warning disable 1591

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class OrthoPane : StatusBarPane
  {
    public OrthoPane(StatusBar statusBar)
      : base(statusBar, Localization.LocalizeString("Ortho", TabPanelUtilities.Assembly, 1875), StatusBarPane.AutoSizeFixedWidth)
    {
      ContextMenu = new ContextMenu
      {
        Items =
        {
          (OnMenuItem = new RadioMenuItem
          {
            Text = Localization.LocalizeString("Ortho On", this, 1933),
            Command = new Command((s, e) => ModelAidSettings.Ortho = true)
          }),
          (OffMenuItem = new RadioMenuItem
          {
            Text = Localization.LocalizeString("Ortho Off", this, 1934),
            Command = new Command((s, e) => ModelAidSettings.Ortho = false)
          }),
          new SeparatorMenuItem(),
          (AngleMenuItem = new ButtonMenuItem
          {
            Command = new Command((s, e)=> RunScript("'_OrthoAngle", Localization.LocalizeString("Set Ortho Angle", this, 1935)))
          }),
          (SnapToZItem = new CheckMenuItem
          {
            Text = Localization.LocalizeString("Snap to CPlane Z", 2665),
            Command = new Command((s, e) => ModelAidSettings.OrthoUseZ = !ModelAidSettings.OrthoUseZ)
          }),
          new SeparatorMenuItem(),
          new ButtonMenuItem
          {
            Text = Localization.LocalizeString("Settings...", this, 1936),
            Command = new Command((s, e) => RunScript("! _OptionsPage _ModelingAids", Localization.LocalizeString("Ortho Settings...", this, 1937)))
          },
        },
      };
      ContextMenu.Opening += OnContextMenuOpening;
    }

    public override string ResourceIdString => ResourceIds.StatusBarOrthoSvg;

    void OnContextMenuOpening(object sender, EventArgs e)
    {
      OnMenuItem.Checked = ModelAidSettings.Ortho;
      OffMenuItem.Checked = !ModelAidSettings.Ortho;
      // The stored angle is in radians and is shown in degrees with up to six significant digits:
      // an angle of π/4 shows "Set Ortho Angle <45>".
      AngleMenuItem.Text = string.Format(Localization.LocalizeString("Set Ortho Angle <{0:G6}>", this, 1938), RhinoMath.ToDegrees(ModelAidSettings.OrthoAngle));
      SnapToZItem.Checked = ModelAidSettings.OrthoUseZ;
    }

    RadioMenuItem OnMenuItem { get; }
    RadioMenuItem OffMenuItem { get; }
    ButtonMenuItem AngleMenuItem { get; }
    CheckMenuItem SnapToZItem { get; }

    protected override void Toggle()
    {
      var ortho = !ModelAidSettings.Ortho;
      ModelAidSettings.Ortho = ortho;
      Pushed = ortho;
    }

    /// <summary>
    /// The XOR shows the Ortho state inverted whenever the native call returns true for this window
    /// controller.
    /// </summary>
    public override void UpdateUI()
    {
      Pushed = ModelAidSettings.Ortho ^ UnsafeNativeMethods.RHC_InGetPointAndShiftDown(WindowControllerRuntimeSerialNumber);
    }
  }
}
#pragma warning restore 1591
