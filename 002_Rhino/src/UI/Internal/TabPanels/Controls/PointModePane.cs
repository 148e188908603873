/*
 * Shows whether point coordinates are displayed in World or CPlane terms, as a pane whose text and
 * pushed state follow ModelAidSettings.PointDisplay. UpdateUI changes the text only when the mode
 * differs from the last one it saw. Toggle switches the mode and then calls UpdateUI straight
 * away.
 */
using Eto.Forms;
using System;
using Rhino.ApplicationSettings;

#pragma warning disable 1591

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class PointModePane : StatusBarPane
  {
    /// <summary>
    /// -1 matches no mode, so the first UpdateUI always sets the text and the pushed state.
    /// </summary>
    private int _previousMode = -1;
    /// <summary>
    /// These are shared by every instance and localized once, on the first call to GetText.
    /// </summary>
    private static string _worldLocalized;
    private static string _cplaneLocalized;

    public PointModePane(StatusBar statusBar)
      : base(statusBar, GetText(PointDisplayMode.CplanePoint), LogestString, GetText(PointDisplayMode.WorldPoint))
    {
      if (ModelAidSettings.PointDisplay==PointDisplayMode.WorldPoint)
        Pushed = true;
    }

    public override void UpdateUI()
    {
      var mode = ModelAidSettings.PointDisplay;
      if ((int)mode != _previousMode)
      {
        _previousMode = (int)mode;
        Text = GetText(mode);
        Pushed = (mode == PointDisplayMode.WorldPoint);
      }
    }

    static string GetText(PointDisplayMode mode)
    {
      if (_worldLocalized == null)
      {
        var assembly = typeof(StatusBarPane).Assembly;
        _worldLocalized = Localization.LocalizeString("World", assembly, 1958);
        _cplaneLocalized = Localization.LocalizeString("CPlane", assembly, 1959);
      }
      // Any mode other than WorldPoint is shown as CPlane.
      return (mode == PointDisplayMode.WorldPoint) ? _worldLocalized : _cplaneLocalized;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      Text = GetText(ModelAidSettings.PointDisplay);
    }

    protected override void Toggle()
    {
      ModelAidSettings.PointDisplay = (ModelAidSettings.PointDisplay == PointDisplayMode.WorldPoint) ? PointDisplayMode.CplanePoint : PointDisplayMode.WorldPoint;
      UpdateUI();
    }
  }
}
#pragma warning restore 1591
