/*
 * Builds the viewport properties page for a detail view: an Eto table of controls for title, lock,
 * projection, display mode, scale, lens, rotation, and camera and target coordinates. Each control
 * binds by property name to a DetailViewViewModel that serves as the DataContext. Numeric edits
 * commit on Enter or lost focus, and the three buttons call placement methods on that view model.
 * NewHost registers the page so it appears only for detail viewports. A panel built without a host
 * listens for view modifications while loaded, and when the page view owning the current detail
 * changes, it replays the last UpdateSelection arguments into the view model on the next idle.
 */
using System;
using Eto.Forms;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Commands;
using Rhino.ApplicationSettings;
using Eto.Drawing;
using Rhino.UI.Controls;

namespace Rhino.UI.ObjectProperties
{
  #region DetailBase

  class DetailViewPanel : Panel, IObjectPropertiesPage
  {
    /// <summary>
    /// Assembly whose string table backs the "Viewport" page title lookup in NewHost.
    /// </summary>
    private static System.Reflection.Assembly Assembly => typeof(DetailViewPanel).Assembly;
    /// <summary>
    /// Set by UpdateSelection and read by OnRhinoViewModified and OnIdleRefresh; while null, both
    /// return without refreshing.
    /// </summary>
    private DetailViewObject m_current_detail;
    private uint m_current_doc_sn;
    public static ObjectPropertiesPageHost NewHost()
    {
      Func<IObjectPropertiesPage, ObjectPropertiesPageEventArgs, bool> shouldIncludePage = ShouldIncludePage;
      // The factory lambda reaches the private constructor, so every hosted panel gets a non-null
      // Host and skips the view-modified subscription in OnLoad.
      return new ObjectPropertiesPageHost(Localization.LocalizeString("Viewport", Assembly, 3071), "Viewport Properties", Resources.Assets.Rhino.RuntimeResourceId(Resources.ResourceIds.Svg_PropertiesCameraSvg), PropertyPageType.PageView, -1, shouldIncludePage, host => new DetailViewPanel(host)) { UseHostScrollbar = false };
    }

    private static bool ShouldIncludePage(IObjectPropertiesPage sender, ObjectPropertiesPageEventArgs e)
    {
      // The null-conditional chain makes a null event or null viewport compare unequal, so the
      // page is excluded rather than throwing.
      if (e?.Viewport?.ViewportType == ViewportType.DetailViewport)
      {
        return true;
      }
      return false;
    }

    #endregion

    #region Constructors

    public ObjectPropertiesPageHost Host { get; }

    private DetailViewPanel(ObjectPropertiesPageHost host)
    {
      // Host is assigned first because the view model is built from it, and the DataContext must
      // exist before the Make helpers below read it.
      Host = host;
      // data context for this panel
      DataContext = new DetailViewViewModel(host);

      var title_edit = new TextBox();
      title_edit.TextBinding.BindDataContext((DetailViewViewModel m) => m.Title, DualBindingMode.OneWay);
      // The Title binding is OneWay, so typed text reaches the view model only here or on Enter,
      // not on every keystroke.
      title_edit.LostFocus += (sender, args) =>
      {
        ViewModel.Title = title_edit.Text;
      };
      title_edit.KeyDown += (s, e) =>
      {
        if (e.Key == Keys.Enter)
        {
          ViewModel.Title = title_edit.Text;
          // Marking Enter handled stops the key from being processed further once the title is
          // committed.
          e.Handled = true;
        }
      };
      // locked
      var locked_check = new CheckBox() { Text = "" };
      locked_check.CheckedBinding.BindDataContext((DetailViewViewModel m) => m.Locked, DualBindingMode.TwoWay);
      // projection
      var projections = new DropDown();
      projections.BindDataContext(c => c.DataStore, (DetailViewViewModel m) => m.ViewProjections);
      projections.SelectedValueBinding.BindDataContext((DetailViewViewModel m) => m.Projection);
      // This binds Enabled by string name; it matches the typed binding on the display mode
      // dropdown below.
      projections.BindDataContext(m => m.Enabled, "ViewControlsEnabled");

      // display mode
      var display_modes = new DropDown();
      display_modes.BindDataContext(c => c.DataStore, (DetailViewViewModel m) => m.DisplayModeDescriptions);
      display_modes.BindDataContext(c => c.SelectedIndex, (DetailViewViewModel m) => m.SelectedDisplayModeIndex);
      display_modes.BindDataContext(c => c.Enabled, (DetailViewViewModel m) => m.ViewControlsEnabled);

      var scales = new DropDown();
      scales.BindDataContext(c => c.DataStore, (DetailViewViewModel m) => m.StandardScaleDescriptions);
      scales.BindDataContext(c => c.SelectedIndex, (DetailViewViewModel m) => m.SelectedStandardScaleIndex);
      scales.BindDataContext(c => c.Enabled, (DetailViewViewModel m) => m.ScaleControlsEnabled);

      // Layout Units
      var layoutRightBox = new Label();
      layoutRightBox.TextBinding.BindDataContext((DetailViewViewModel m) => m.LayoutUnitsString, DualBindingMode.TwoWay);
      // Model Units
      var modelRightBox = new Label();
      modelRightBox.TextBinding.BindDataContext((DetailViewViewModel m) => m.ModelUnitsString, DualBindingMode.TwoWay);

      // Layout length uses page units and model length uses model units; both have a floor of
      // 0.00001 so neither length can be entered as zero or negative.
      var layoutLeftBox = MakeLayoutUnitControl("LayoutLengthInLayoutUnits", "ScaleControlsEnabled");
      layoutLeftBox.MinValue = 0.00001;
      layoutLeftBox.Width = 80;
      var modelLeftBox = MakeNumericControl("ModelLengthInModelUnits", "ScaleControlsEnabled");
      modelLeftBox.MinValue = 0.00001;
      modelLeftBox.Width = 80; ;

      var limitedWidthLayout = new TableLayout
      {
        Padding = Padding.Empty,
        Spacing = new Size(RhinoLayout.Spacing(RhinoLayout.SpacingType.PropertiesPage).Width, 0),
        Rows =
        {
          new TableRow(
            new TableCell(layoutLeftBox,false),
            new TableCell(layoutRightBox,true)
            )
        }
      };
      var limitedWidthModel = new TableLayout
      {
        Padding = Padding.Empty,
        Spacing = new Size(RhinoLayout.Spacing(RhinoLayout.SpacingType.PropertiesPage).Width, 0),
        Rows =
        {
          new TableRow(
            new TableCell(modelLeftBox,false),
            new TableCell(modelRightBox,true)
            )
        }
      };
      // Lens length is always formatted and suffixed in millimeters, whatever the document units
      // are, and cannot go below zero.
      var length = new NumericUpDownWithUnitParsing(true)
      {
        ShowStepper = false,
        Increment = 0,
        DecimalPlaces = 1,
      };
      var lmm = Localization.UnitSystemName(UnitSystem.Millimeters, false, false, true);
      length.SetFormatUnitSystem(UnitSystem.Millimeters, DistanceDisplayMode.Decimal);
      length.Suffix = " " + lmm;
      length.MinValue = 0;
      length.BindDataContext(v => v.Value, nameof(DetailViewViewModel.LensLength));
      length.ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus;
      length.BindDataContext(v => v.Enabled, nameof(DetailViewViewModel.LensLengthEnabled));

      var rotation = new NumericUpDownWithUnitParsing(true)
      {
        ShowStepper = false,
        Increment = 0,
        DecimalPlaces = 2,
      };      
      rotation.BindDataContext(v => v.Value, nameof(DetailViewViewModel.CamRotation));
      rotation.ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus;
      rotation.BindDataContext(v => v.Enabled, nameof(DetailViewViewModel.ViewControlsEnabled));
      // Rotation is clamped to one full turn either way, so -360 through 360 is accepted.
      rotation.MinValue = -360;
      rotation.MaxValue = 360;

      // Coordinates use the decimal helper, which shows three decimals without attaching the view
      // model's units.
      var cameraX = MakeNumericControlDecimal("CameraX", "ViewControlsEnabled");
      var cameraY = MakeNumericControlDecimal("CameraY", "ViewControlsEnabled");
      var cameraZ = MakeNumericControlDecimal("CameraZ", "ViewControlsEnabled");
      var targetX = MakeNumericControlDecimal("TargetX", "ViewControlsEnabled");
      var targetY = MakeNumericControlDecimal("TargetY", "ViewControlsEnabled");
      var targetZ = MakeNumericControlDecimal("TargetZ", "ViewControlsEnabled");

      var set_camera_button = new Button { Text = Localization.LocalizeString("Set camera ...", 290) };
      set_camera_button.Click += (sender, e) =>
      {
        (DataContext as DetailViewViewModel)?.PlaceCamera();
      };
      set_camera_button.BindDataContext(v => v.Enabled, nameof(DetailViewViewModel.ViewControlsEnabled));

      var set_target_button = new Button { Text = Localization.LocalizeString("Set target ...", 291) };
      set_target_button.Click += (sender, e) =>
      {
        (DataContext as DetailViewViewModel)?.PlaceTarget();
      };
      set_target_button.BindDataContext(v => v.Enabled, nameof(DetailViewViewModel.ViewControlsEnabled));

      var rotate_view_button = new Button { Text = Localization.LocalizeString("Rotate view ...", 292) };
      rotate_view_button.Click += (sender, e) =>
      {
        (DataContext as DetailViewViewModel)?.RotateView();
      };
      rotate_view_button.BindDataContext(v => v.Enabled, nameof(DetailViewViewModel.ViewControlsEnabled));
      // One non-collapsible grid holds all rows, and header rows split it into Detail, Scale,
      // Camera and Target sections.
      var ptc = new PropertyPanelControl(true) { Collapsible = false, ShowGridLines = true, AllowHorizontalScroll = false };

      ptc.AddHeaderRow(Localization.LocalizeString("Detail", 297));
      ptc.AddRow(Localization.LocalizeString("Title", 280), title_edit);
      ptc.AddRow(Localization.LocalizeString("Locked", 281), locked_check);
      ptc.AddRow(Localization.LocalizeString("Projection", 282), projections);
      ptc.AddRow(Localization.LocalizeString("Display mode", 3349), display_modes);
      ptc.AddHeaderRow(Localization.LocalizeString("Scale", 298));
      ptc.AddRow(Localization.LocalizeString("Scale Preset", 5542), scales);
      ptc.AddRow(Localization.LocalizeString("Layout", 283), limitedWidthLayout);
      ptc.AddRow(Localization.LocalizeString("Model", 284), limitedWidthModel);
      ptc.AddHeaderRow(Localization.LocalizeString("Camera", 299));
      ptc.AddRow(Localization.LocalizeString("Lens length", 285), length);
      ptc.AddRow(Localization.LocalizeString("Rotation", 286), rotation);
      ptc.AddRow(Localization.LocalizeString("Camera X", 287), cameraX);
      ptc.AddRow(Localization.LocalizeString("Camera Y", 288), cameraY);
      ptc.AddRow(Localization.LocalizeString("Camera Z", 289), cameraZ);
      ptc.AddRow(Localization.LocalizeString("Location", 326), set_camera_button);
      ptc.AddHeaderRow(Localization.LocalizeString("Target", 300));
      ptc.AddRow(Localization.LocalizeString("Target X", 327), targetX);
      ptc.AddRow(Localization.LocalizeString("Target Y", 328), targetY);
      ptc.AddRow(Localization.LocalizeString("Target Z", 730), targetZ);
      ptc.AddRow(Localization.LocalizeString("Location", 731), set_target_button);

      var tlayout = new RhinoPropertiesPageTableLayout();
      tlayout.Spacing = new Size(0,0);
      // ScaleHeight lets the single grid row take the page's full height.
      tlayout.Rows.Add(new TableRow((TableCell)ptc) { ScaleHeight = true });
      Content = tlayout;
    }

    /// <summary>
    /// Shared settings: no stepper, zero increment, value committed on Enter or lost focus, and
    /// Enabled bound to the named flag.
    /// </summary>
    NumericUpDownWithUnitParsing MakeNumericControlDecimal(string bind_to,string enable)
    {
      var cx = new NumericUpDownWithUnitParsing(true)
      {
        ShowStepper = false,
        Increment = 0,
        DecimalPlaces = 3,
      };
      cx.BindDataContext(v => v.Value, bind_to);
      cx.ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus;
      cx.BindDataContext(v => v.Enabled, enable);

      return cx;
    }

    /// <summary>
    /// Same as the decimal helper, plus UseViewModelUnits, which reads DataContext, so it must be
    /// called after DataContext is set.
    /// </summary>
    NumericUpDownWithUnitParsing MakeNumericControl(string bind_to, string enable)
    {
      var cx = new NumericUpDownWithUnitParsing(true)
      {
        ShowStepper = false,
        Increment = 0,
        DecimalPlaces = 3,
      };
      cx.BindDataContext(v => v.Value, bind_to);
      cx.ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus;
      cx.BindDataContext(v => v.Enabled, enable);
      cx.UseViewModelUnits(DataContext as ViewModel);
      return cx;
    }
    /// <summary>
    /// Uses page units with up to eight decimals and turns off distance display mode; like the
    /// helper above, it depends on DataContext already being set.
    /// </summary>
    NumericUpDownWithUnitParsing MakeLayoutUnitControl(string bind_to, string enable)
    {
      var cx = new NumericUpDownWithUnitParsing(true)
      { 
        ShowStepper = false,
        Increment = 0,
        MaximumDecimalPlaces = 8,
      };
      cx.BindDataContext(v => v.Value, bind_to);
      cx.ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.OnEnterOrLoseFocus;
      cx.BindDataContext(v => v.Enabled, enable);
      cx.UseViewPageUnits(DataContext as ViewModel);
      cx.UseDistanceDisplayMode = false;
      return cx;
    }
    /// <summary>
    /// Null whenever DataContext is not a DetailViewViewModel; UpdatePage dereferences it without a
    /// check.
    /// </summary>
    DetailViewViewModel ViewModel => DataContext as DetailViewViewModel;

    /// <summary>
    /// No action runs here; the page always reports success.
    /// </summary>
    public Rhino.Commands.Result RunScript(ObjectPropertiesPageEventArgs e)
    {
      return Result.Success;
    }

    public void UpdatePage(ObjectPropertiesPageEventArgs e)
    {


      ViewModel.OnUpdatePage(e);
    }

    /// <summary>
    /// Passes a null host, which is the only case where OnLoad subscribes to view modifications.
    /// </summary>
    public DetailViewPanel() : this(null)
    {

    }

    /// <summary>
    /// Arguments are stored so an idle refresh can resend them later, after a view change, without
    /// a new selection event.
    /// </summary>
    public void UpdateSelection(uint docRuntimeSerial, Rhino.DocObjects.DetailViewObject detail)
    {

      m_current_doc_sn = docRuntimeSerial;
      m_current_detail = detail;
      ViewModel?.UpdateSelection(docRuntimeSerial, detail);
    }

    #endregion

    #region handlers

    /// <summary>
    /// On Load event
    /// </summary>
    /// <param name="e">Empty Event Arguments</param>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      if (Host == null)
      {
        // Removing before adding keeps repeated loads from attaching the handler twice.
        Display.RhinoView.Modified -= OnRhinoViewModified;
        Display.RhinoView.Modified += OnRhinoViewModified;
      }
    }

    /// <summary>
    /// On UnLoad event
    /// </summary>
    /// <param name="e">Empty Event Arguments</param>
    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      Display.RhinoView.Modified -= OnRhinoViewModified;
      // Drops any queued idle refresh so none runs against an unloaded panel.
      if (m_refresh_pending)
      {
        RhinoApp.Idle -= OnIdleRefresh;
        m_refresh_pending = false;
      }
    }

    /// <summary>
    /// True from the moment an idle refresh is queued until it runs or the panel unloads.
    /// </summary>
    private bool m_refresh_pending;

    private void OnRhinoViewModified(object sender, ViewEventArgs args)
    {
      if (null == m_current_detail)
        return;
      var page_view = args?.View as RhinoPageView;
      if (null == page_view)
        return;
      // Only changes to the page view that owns the detail matter; if the detail has no parent
      // page, sn0 is null, never equals sn1, and nothing is queued.
      var sn0 = m_current_detail.ParentPageView?.RuntimeSerialNumber;
      var sn1 = page_view.RuntimeSerialNumber;
      if (sn0 != sn1)
        return;
      // Coalesces bursts, so ten modifications before the next idle produce one refresh.
      if (m_refresh_pending)
        return;
      m_refresh_pending = true;
      RhinoApp.Idle += OnIdleRefresh;
    }

    private void OnIdleRefresh(object sender, EventArgs e)
    {
      // Unsubscribing first makes each queued refresh run exactly once, even if UpdateSelection
      // raises more view events.
      RhinoApp.Idle -= OnIdleRefresh;
      m_refresh_pending = false;
      // The detail may have been cleared between queuing and idle, in which case the refresh is
      // skipped.
      if (null == m_current_detail)
        return;
      ViewModel?.UpdateSelection(m_current_doc_sn, m_current_detail);
    }
    #endregion
  }
}
