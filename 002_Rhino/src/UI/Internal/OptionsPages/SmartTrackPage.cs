/*
 * Builds the SmartTrack and Guides options page and the view model behind it. The view model holds
 * working copies of the SmartTrack settings and the two crosshair appearance settings.
 * SmartTrackViewModel fills its fields from SmartTrackSettings and AppearanceSettings when it is
 * constructed and again in ReadSettings, and writes them back only in SaveSettings. Between those
 * calls, the page's controls edit the copies through two-way bindings. SmartTrackPage drives this
 * cycle through the options dialog hooks: OnShowPage reloads the copies and rebinds, and OnApply
 * saves them. Colors are converted from Eto to System.Drawing on save, and back on load.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.OptionsPages
{
  /// <summary>
  /// Each property pairs a backing field, initialised from the current setting, with a setter that
  /// returns early on an equal value and otherwise passes the new value to SetProperty from the
  /// ViewModel base. Edits therefore stay inside this object until SaveSettings copies them out.
  /// </summary>
  public class SmartTrackViewModel : ViewModel
  {
    readonly uint m_doc_sn;

    /// <summary>
    /// Only stores the document serial number. The settings fields are already filled by their
    /// initialisers, which run before this constructor body.
    /// </summary>
    public SmartTrackViewModel(uint docSn)
    {
      m_doc_sn = docSn;
    }

    /// <summary>
    /// Copies every working value back to the application settings: the SmartTrack values first,
    /// then the two crosshair values to AppearanceSettings. Nothing is range-checked here, so each
    /// value reaches the settings exactly as its bound control left it.
    /// </summary>
    public void SaveSettings()
    {
      SmartTrackSettings.UseSmartTrack = m_useSmartTrack;
      SmartTrackSettings.ActivationDelayMilliseconds = m_activationDelayMilliseconds;
      SmartTrackSettings.MaxSmartPoints = m_maxSmartPoints;
      SmartTrackSettings.UseDottedLines = m_useDottedLines;
      SmartTrackSettings.LineColor = m_lineColor.ToSystemDrawing();
      SmartTrackSettings.TanPerpLineColor = m_tanPerpColor.ToSystemDrawing();
      SmartTrackSettings.PointColor = m_pointColor.ToSystemDrawing();
      SmartTrackSettings.ActivePointColor = m_activePointColor.ToSystemDrawing();
      SmartTrackSettings.GuideColor = m_guideColor.ToSystemDrawing();
      // The ImpliedFrom property is stored under the SmartBasePoint setting. The names differ, but
      // the value passes through unchanged.
      SmartTrackSettings.SmartBasePoint = m_impliedFrom;
      SmartTrackSettings.SmartOrtho = m_smartOrtho;
      SmartTrackSettings.SmartTangents = m_smartTangents;
      SmartTrackSettings.Parallels = m_parallels;
      SmartTrackSettings.SemiPermanentPoints = m_semiPermanentPoints;
      SmartTrackSettings.SmartPointAtCPlaneOrigin = m_smartPointAtCPlaneOrigin;
      AppearanceSettings.ShowCrosshairs = m_showCrosshairs;
      AppearanceSettings.CrosshairScreenLength = m_crosshairScreenLength;
    }

    /// <summary>
    /// Mirrors SaveSettings in the other direction and discards any unsaved edits. It assigns the
    /// backing fields directly rather than going through the setters, so nothing goes through
    /// SetProperty. For that reason, OnShowPage rebinds the page after calling it.
    /// </summary>
    public void ReadSettings()
    {
      m_useSmartTrack = SmartTrackSettings.UseSmartTrack;
      m_activationDelayMilliseconds = SmartTrackSettings.ActivationDelayMilliseconds;
      m_maxSmartPoints = SmartTrackSettings.MaxSmartPoints;
      m_useDottedLines = SmartTrackSettings.UseDottedLines;
      m_lineColor = SmartTrackSettings.LineColor.ToEto();
      m_tanPerpColor = SmartTrackSettings.TanPerpLineColor.ToEto();
      m_pointColor = SmartTrackSettings.PointColor.ToEto();
      m_activePointColor = SmartTrackSettings.ActivePointColor.ToEto();
      m_guideColor = SmartTrackSettings.GuideColor.ToEto();
      m_impliedFrom = SmartTrackSettings.SmartBasePoint;
      m_smartOrtho = SmartTrackSettings.SmartOrtho;
      m_smartTangents = SmartTrackSettings.SmartTangents;
      m_parallels = SmartTrackSettings.Parallels;
      m_semiPermanentPoints = SmartTrackSettings.SemiPermanentPoints;
      m_smartPointAtCPlaneOrigin = SmartTrackSettings.SmartPointAtCPlaneOrigin;
      m_showCrosshairs = AppearanceSettings.ShowCrosshairs;
      m_crosshairScreenLength = AppearanceSettings.CrosshairScreenLength;
    }

    /// <summary>
    /// The field initialisers read the settings once when the view model is created, so values are
    /// current from construction even before ReadSettings is first called.
    /// </summary>
    bool m_useSmartTrack = SmartTrackSettings.UseSmartTrack;
    public bool UseSmartTrack
    {
      get => m_useSmartTrack;
      set
      {
        // The equality check skips SetProperty when a binding writes back the value the field
        // already holds. Every property below follows the same pattern.
        if (value == m_useSmartTrack)
          return;
        SetProperty(value, ref m_useSmartTrack);
      }
    }

    int m_activationDelayMilliseconds = SmartTrackSettings.ActivationDelayMilliseconds;
    public int ActivationDelayMilliseconds
    {
      get => m_activationDelayMilliseconds;
      set
      {
        if (value == m_activationDelayMilliseconds)
          return;
        SetProperty(value, ref m_activationDelayMilliseconds);
      }
    }

    int m_maxSmartPoints = SmartTrackSettings.MaxSmartPoints;
    public int MaxSmartPoints
    {
      get => m_maxSmartPoints;
      set
      {
        if (value == m_maxSmartPoints)
          return;
        SetProperty(value, ref m_maxSmartPoints);
      }
    }

    bool m_useDottedLines = SmartTrackSettings.UseDottedLines;
    public bool UseDottedLines
    {
      get => m_useDottedLines;
      set
      {
        if (value == m_useDottedLines)
          return;
        SetProperty(value, ref m_useDottedLines);
      }
    }

    Color m_lineColor = SmartTrackSettings.LineColor.ToEto();
    public Color LineColor
    {
      get => m_lineColor;
      set
      {
        // Eto Color is a struct compared by its channel values, so assigning an identical color
        // returns here.
        if (value == m_lineColor) 
          return;
        SetProperty(value, ref m_lineColor);
      }
    }

    Color m_tanPerpColor = SmartTrackSettings.TanPerpLineColor.ToEto();
    public Color TanPerpColor
    {
      get => m_tanPerpColor;
      set
      {
        if (value == m_tanPerpColor)
          return;
        SetProperty(value, ref m_tanPerpColor);
      }
    }

    Color m_pointColor = SmartTrackSettings.PointColor.ToEto();
    public Color PointColor
    {
      get => m_pointColor;
      set
      {
        if (value == m_pointColor)
          return;
        SetProperty(value, ref m_pointColor);
      }
    }

    Color m_activePointColor = SmartTrackSettings.ActivePointColor.ToEto();
    public Color ActivePointColor
    {
      get => m_activePointColor;
      set
      {
        if (value == m_activePointColor)
          return;
        SetProperty(value, ref m_activePointColor);
      }
    }

    Color m_guideColor = SmartTrackSettings.GuideColor.ToEto();
    public Color GuideColor
    {
      get => m_guideColor;
      set
      {
        if (value == m_guideColor)
          return;
        SetProperty(value, ref m_guideColor);
      }
    }

    /// <summary>
    /// Backing field for the setting stored as SmartBasePoint; see SaveSettings and ReadSettings.
    /// </summary>
    bool m_impliedFrom = SmartTrackSettings.SmartBasePoint;
    public bool ImpliedFrom
    {
      get => m_impliedFrom;
      set
      {
        if (value == m_impliedFrom)
          return;
        SetProperty(value, ref m_impliedFrom);
      }
    }

    bool m_smartOrtho = SmartTrackSettings.SmartOrtho;
    public bool SmartOrtho
    {
      get => m_smartOrtho;
      set
      {
        if (value == m_smartOrtho)
          return;
        SetProperty(value, ref m_smartOrtho);
      }
    }

    bool m_smartTangents = SmartTrackSettings.SmartTangents;
    public bool SmartTangents
    {
      get => m_smartTangents;
      set
      {
        if (value == m_smartTangents)
          return;
        SetProperty(value, ref m_smartTangents);
      }
    }

    bool m_parallels = SmartTrackSettings.Parallels;
    public bool Parallels
    {
      get => m_parallels;
      set
      {
        if (value == m_parallels)
          return;
        SetProperty(value, ref m_parallels);
      }
    }

    bool m_semiPermanentPoints = SmartTrackSettings.SemiPermanentPoints;
    public bool SemiPermanentPoints
    {
      get => m_semiPermanentPoints;
      set
      {
        if (value == m_semiPermanentPoints)
          return;
        SetProperty(value, ref m_semiPermanentPoints);
      }
    }

    bool m_smartPointAtCPlaneOrigin = SmartTrackSettings.SmartPointAtCPlaneOrigin;
    public bool SmartPointAtCPlaneOrigin
    {
      get => m_smartPointAtCPlaneOrigin;
      set
      {
        if (value == m_smartPointAtCPlaneOrigin)
          return;
        SetProperty(value, ref m_smartPointAtCPlaneOrigin);
      }
    }

    bool m_showCrosshairs = AppearanceSettings.ShowCrosshairs;
    public bool ShowCrosshairs
    {
      get => m_showCrosshairs;
      set
      {
        if (value == m_showCrosshairs)
          return;
        SetProperty(value, ref m_showCrosshairs);
      }
    }

    double m_crosshairScreenLength = AppearanceSettings.CrosshairScreenLength;
    public double CrosshairScreenLength
    {
      get => m_crosshairScreenLength;
      set
      {
        if (value == m_crosshairScreenLength)
          return;
        SetProperty(value, ref m_crosshairScreenLength);
      }
    }
  }

  /// <summary>
  /// An Eto panel that builds its controls once, in the constructor, and binds them to a view
  /// model. The options dialog then drives it through the IOptionsPage hooks below.
  /// </summary>
  class SmartTrackPage : Panel, IOptionsPage, IHelp
  {
    SmartTrackViewModel ViewModel = null;
    /// <summary>
    /// Width passed to every ColorDrawable swatch, together with colorHeight.
    /// </summary>
    int colorWidth = 50;
    int colorHeight = -1;
    /// <summary>
    /// Gap of 5 by 5 applied to each indented section and nested TableLayout, so that all sections
    /// share the same spacing.
    /// </summary>
    Size spacing = new Size(5, 5);
    /// <summary>
    /// Relative help topic path, which OnHelp hands to RhinoHelp.Show.
    /// </summary>
    public string HelpUrl => "Options/Modeling_Aids_SmartTrack.htm";

    /// <summary>
    /// Creates one view model and returns a host whose factory builds the page around it. The
    /// factory ignores its host argument, and every page it creates shares this same vm, so edits
    /// are held in the view model rather than in any one page.
    /// </summary>
    internal static OptionsPageHost NewHost(uint docSn)
    {
      var vm = new SmartTrackViewModel(docSn);
      return new OptionsPageHost(OptionsDialogPage.PageType.Standard, LOC.STR("SmartTrack and Guides Eto"), "SmartTrack and Guides Eto", Resources.ResourceIds.Svg_MeshFromSurfacePolysurfaceSvg, false, false, host => new SmartTrackPage(vm));
    }

    public SmartTrackPage(SmartTrackViewModel vm)
    {
      // The field keeps a typed reference for the dialog hooks, while DataContext is the object
      // every control binding reads from.
      DataContext = ViewModel = vm;
      Content = SmartTrackPanel();
    }

    /// <summary>
    /// Builds the page from top to bottom as separator-headed sections (General, Appearance,
    /// Behavior), followed by the crosshair options with no heading. Each section sits in its own
    /// RhinoIndentedTableLayout. The indent variable is reassigned for the next section only after
    /// the previous one has been added to the panel.
    /// </summary>
    RhinoPanelTableLayout SmartTrackPanel()
    {
      var panel = new RhinoPanelTableLayout();
      panel.Rows.Add(new TableRow(new LabelSeparator { Text = LOC.STR("General") }));

      #region activation
      var indent = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.PropertiesPage);
      indent.Spacing = spacing;
      var chkSmartTrack = new CheckBox { Text = LOC.STR("Enable SmartTrack and Guides") };
      chkSmartTrack.CheckedBinding.BindDataContext<SmartTrackViewModel>(m => m.UseSmartTrack, DualBindingMode.TwoWay);
      indent.Rows.Add(new TableRow(chkSmartTrack));

      // MinValue of 1 stops both steppers at 1 through the control; for example, stepping down
      // from 1 leaves the value at 1.
      var stepActivationDuration = new NumericStepper { Increment = 1, MinValue = 1, Width = 50 };
      stepActivationDuration.ValueBinding.BindDataContext<SmartTrackViewModel>(m => m.ActivationDelayMilliseconds, DualBindingMode.TwoWay);
      var stepMaxPoints = new NumericStepper { Increment = 1, MinValue = 1, Width = 50 };
      stepMaxPoints.ValueBinding.BindDataContext<SmartTrackViewModel>(m => m.MaxSmartPoints, DualBindingMode.TwoWay);

      // The nested table puts a label, a stepper and a unit label on each row. The second row
      // passes null for its third cell so that both rows have the same three columns.
      indent.Rows.Add(new TableRow(new TableLayout { Spacing = spacing, Rows = {
        new TableRow(new Label { Text = LOC.STR("Smart point activation delay:") }, stepActivationDuration, new Label { Text = LOC.STR("milliseconds") }),
        new TableRow(new Label { Text = LOC.STR("Max number of smart points") }, stepMaxPoints, null),
        null
      }}));
      panel.Rows.Add(indent);
      #endregion  

      panel.Rows.Add(new TableRow(new LabelSeparator { Text = LOC.STR("Appearance") }));

      #region appearance
      indent = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.PropertiesPage);
      indent.Spacing = spacing;
      var btnUseDottedLines = new CheckBox { Text = LOC.STR("Dotted lines") };
      btnUseDottedLines.CheckedBinding.BindDataContext<SmartTrackViewModel>(m => m.UseDottedLines, DualBindingMode.TwoWay);
      indent.Rows.Add(new TableRow(btnUseDottedLines));

      // Each swatch receives the view model's color property name as a string rather than a
      // binding expression. These strings must be kept equal to the property names if those
      // properties are renamed.
      var selectLineColor = new ColorDrawable("LineColor", colorWidth, colorHeight);
      var selectTanPerpColor = new ColorDrawable("TanPerpColor", colorWidth, colorHeight);
      var selectPointColor = new ColorDrawable("PointColor", colorWidth, colorHeight);
      var selectActivePointColor = new ColorDrawable("ActivePointColor", colorWidth, colorHeight);
      var selectGuideColor = new ColorDrawable("GuideColor", colorWidth, colorHeight);

      indent.Rows.Add(new TableRow(new TableLayout { Spacing = spacing, Rows = {
        new TableRow(new Label { Text = LOC.STR("Line color:") }, selectLineColor),
        new TableRow(new Label { Text = LOC.STR("Tan and perp line color:") }, selectTanPerpColor),
        new TableRow(new Label { Text = LOC.STR("Point color:") }, selectPointColor),
        new TableRow(new Label { Text = LOC.STR("Active point color:") }, selectActivePointColor),
        new TableRow(new Label { Text = LOC.STR("Guide color:") }, selectGuideColor),
        null
      }}));
      panel.Rows.Add(indent);
      #endregion

      panel.Rows.Add(new TableRow(new LabelSeparator { Text = LOC.STR("Behavior") }));

      #region behavior
      indent = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.PropertiesPage);
      indent.Spacing = spacing;
      // This checkbox edits ImpliedFrom, which SaveSettings stores as SmartBasePoint.
      var chkImpliedFrom = new CheckBox { Text = LOC.STR("Implied From") };
      chkImpliedFrom.CheckedBinding.BindDataContext<SmartTrackViewModel>(m => m.ImpliedFrom, DualBindingMode.TwoWay);
      indent.Rows.Add(new TableRow(chkImpliedFrom));
      var chkSmartOrtho = new CheckBox { Text = LOC.STR("Smart ortho") };
      chkSmartOrtho.CheckedBinding.BindDataContext<SmartTrackViewModel>(m => m.SmartOrtho, DualBindingMode.TwoWay);
      indent.Rows.Add(new TableRow(chkSmartOrtho));
      var chkSmartTangents = new CheckBox { Text = LOC.STR("Smart tangents and perpendiculars") };
      chkSmartTangents.CheckedBinding.BindDataContext<SmartTrackViewModel>(m => m.SmartTangents, DualBindingMode.TwoWay);
      indent.Rows.Add(new TableRow(chkSmartTangents));
      var chkParallels = new CheckBox { Text = LOC.STR("Parallels") };
      chkParallels.CheckedBinding.BindDataContext<SmartTrackViewModel>(m => m.Parallels, DualBindingMode.TwoWay);
      indent.Rows.Add(new TableRow(chkParallels));
      var chkSemiPermanent = new CheckBox { Text = LOC.STR("Semi-permanent points") };
      chkSemiPermanent.CheckedBinding.BindDataContext<SmartTrackViewModel>(m => m.SemiPermanentPoints, DualBindingMode.TwoWay);
      indent.Rows.Add(new TableRow(chkSemiPermanent));
      var chkSmartPointAtCPlaneOrigin = new CheckBox { Text = LOC.STR("Smart point at CPlane origin") };
      chkSmartPointAtCPlaneOrigin.CheckedBinding.BindDataContext<SmartTrackViewModel>(m => m.SmartPointAtCPlaneOrigin, DualBindingMode.TwoWay);
      indent.Rows.Add(new TableRow(chkSmartPointAtCPlaneOrigin));
      indent.Rows.Add(null);
      panel.Rows.Add(indent);
      #endregion

      // The crosshair checkbox goes straight into the panel with no indented section around it.
      // Its length slider follows in a separate indented row.
      var chkShowCrosshairs = new CheckBox { Text = LOC.STR("Display cursor crosshairs") };
      chkShowCrosshairs.CheckedBinding.BindDataContext<SmartTrackViewModel>(m => m.ShowCrosshairs, DualBindingMode.TwoWay);
      panel.Rows.Add(new TableRow(chkShowCrosshairs));

      indent = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.PropertiesPage);
      indent.Spacing = spacing;
      // With a range of 0 to 500 and SnapToTick set, dragged values land on multiples of 10, for
      // example 0, 10 and so on up to 500.
      var crosshairLengthSlider = new Slider { MinValue = 0, MaxValue = 500, TickFrequency = 10, SnapToTick = true, Width = 300 };
      // The cast truncates the stored double, so a length of 123.7 is shown as 123.
      crosshairLengthSlider.ValueBinding.BindDataContext<SmartTrackViewModel>(m => (int)m.CrosshairScreenLength, DualBindingMode.TwoWay);
      // The slider's Enabled state follows ShowCrosshairs, so the length can only be dragged while
      // crosshairs are turned on.
      crosshairLengthSlider.BindDataContext(c => c.Enabled, (SmartTrackViewModel m) => m.ShowCrosshairs);

      indent.Rows.Add(new TableRow(crosshairLengthSlider));
      panel.Rows.Add(indent);
      return panel;
    }

    /// <summary>
    /// Reloads the settings each time the page is shown, discarding edits that were not applied.
    /// ReadSettings assigns the fields without going through the setters. Clearing DataContext and
    /// then assigning the view model again makes the bindings read the reloaded values.
    /// </summary>
    public bool OnShowPage()
    {
      ViewModel.ReadSettings();
      DataContext = null;
      DataContext = ViewModel;
      return true;
    }

    /// <summary>
    /// Hiding keeps pending edits in the view model. They are lost only if OnShowPage reloads
    /// before OnApply runs.
    /// </summary>
    public bool OnHidePage() => true;

    /// <summary>
    /// Writes all working values to the settings in one pass and always reports success.
    /// </summary>
    public bool OnApply()
    {
      ViewModel.SaveSettings();
      return true;
    }

    /// <summary>
    /// Cancel leaves the settings untouched, because edits are held only in the view model until
    /// OnApply runs. The next OnShowPage reloads over them.
    /// </summary>
    public void OnCancel() { }
    public void OnDefaults() { }

    /// <summary>
    /// Opens the topic named by HelpUrl.
    /// </summary>
    public void OnHelp() => RhinoHelp.Show(HelpUrl);

    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      throw new NotImplementedException();
    }
  }
}
