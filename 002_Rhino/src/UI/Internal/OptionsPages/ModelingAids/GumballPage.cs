/*
 * Builds the gumball page of the options dialog, an Eto panel whose checkboxes, radio list and
 * number steppers are bound to a ModelingAidsViewModel. NewHost creates one view model per call
 * and hands the host a panel factory that captures it, so every panel that host builds shares that
 * state. The host drives the page through the IOptionsPage callbacks. OnShowPage loads the gumball
 * settings into the view model and refreshes the controls, OnApply saves them back, and OnDefaults
 * resets them and refreshes again. Control edits reach the view model through bindings resolved
 * against DataContext.
 */
using Rhino.Commands;
using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Controls;
using System.Globalization;
using Eto.Forms;

namespace Rhino.UI.Internal.OptionsPages.ModelingAids
{
  /// <summary>
  /// Options-dialog page that the host drives through the IOptionsPage callbacks and that supplies
  /// a help topic through IHelp.
  /// </summary>
  class GumballPage : Panel, IOptionsPage, IHelp
  {
    /// <summary>
    /// Holds the same instance the constructor assigns to DataContext, so the settings calls and
    /// every binding act on one shared state object.
    /// </summary>
    ModelingAidsViewModel ViewModel;

    /// <summary>
    /// A relative help topic path that OnHelp passes to RhinoHelp.Show.
    /// </summary>
    public string HelpUrl => "options/modeling_aids_gumball.htm";

    /// <summary>
    /// Wraps the page in a leaf host with no child pages that shows a Defaults button and no Apply
    /// button. The view model is built once here from the document serial number.
    /// </summary>
    static internal OptionsPageHost NewHost(uint docSn)
    {
      var vm = new ModelingAidsViewModel(docSn);

      // The factory lambda ignores its argument and captures vm. Every GumballPage the host
      // creates therefore binds to this one view model rather than a fresh one.
      var host = new OptionsPageHost(
        pageType: OptionsDialogPage.PageType.Leaf,
        localizedTitle: Localization.LocalizeString("Gumball", 5110),
        englishTitle: "Gumball",
        imageResourId: ResourceIds.GumballSvg,
        showDefaultsButton: true,
        showApplyButton: false,
        newPanelFunc: _ => new GumballPage(vm),
        childPages: null);

      return host;
    }

    /// <summary>
    /// Reads the gumball settings into the view model and only then pushes the view-model values to
    /// the controls. The order matters: if the refresh ran first, the controls would keep the
    /// values from the previous showing.
    /// </summary>
    public bool OnShowPage()
    {
      ViewModel.ReadSettings(ModelingAidsViewModel.DialogIndex.Gumball);
      UpdateBindings(BindingUpdateMode.Destination);

      return true;
    }

    /// <summary>
    /// Does nothing and always lets the page hide. Edits stay in the view model until OnApply saves
    /// them.
    /// </summary>
    public bool OnHidePage()
    {
      return true;
    }

    /// <summary>
    /// Saves only the gumball part of the view model's settings, selected by DialogIndex.Gumball,
    /// and always reports success.
    /// </summary>
    public bool OnApply()
    {
      ViewModel.SaveSettings(ModelingAidsViewModel.DialogIndex.Gumball);
      return true;
    }

    /// <summary>
    /// Cancel reverts nothing here. Unsaved edits are replaced the next time OnShowPage reads the
    /// settings again.
    /// </summary>
    public void OnCancel()
    { }

    /// <summary>
    /// Resets the gumball settings in the view model, then refreshes the controls so they show the
    /// restored values. Nothing is saved until OnApply runs.
    /// </summary>
    public void OnDefaults()
    {
      ViewModel.RestoreDefaults(ModelingAidsViewModel.DialogIndex.Gumball);
      UpdateBindings(BindingUpdateMode.Destination);
    }

    public void OnHelp()
    {
      RhinoHelp.Show(HelpUrl);
    }

    /// <summary>
    /// Delegates command-line handling entirely to the view model. It uses the same state as the
    /// page's controls.
    /// </summary>
    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      return ViewModel.GumballRunScript(doc, mode);
    }

    /// <summary>
    /// DataContext is set before Content is built. The BindDataContext bindings created in
    /// GumballPanel then resolve against this view model.
    /// </summary>
    public GumballPage(ModelingAidsViewModel vm)
    {
      DataContext = ViewModel = vm;
      Content = GumballPanel();
    }

    /// <summary>
    /// Builds three sections, General, Colors and Size in pixels. Each has a separator heading
    /// followed by an indented layout that uses the view model's shared spacing.
    /// </summary>
    RhinoPanelTableLayout GumballPanel()
    {
      var layout = new RhinoPanelTableLayout();

      layout.Rows.Add(new TableRow(new LabelSeparator {
        Text = Localization.LocalizeString("General", 5111)
      }));

      {
        var indentedLayout = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.PropertiesPage) {
          Spacing = ModelingAidsViewModel.DialogSpacing
        };      

        // The three checkboxes bind their Checked state to boolean-style flags, two on
        // ModelAidsState and one on ViewState, not on GumballState.
        var autoGumball = new CheckBox { Text = Localization.LocalizeString("Enable Gumball", 5112) };
        autoGumball.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.AutoGumballEnabled);
        indentedLayout.Rows.Add(new TableRow(autoGumball));

        var rotateView = new CheckBox { Text = Localization.LocalizeString("Rotate view around Gumball", 5113) };
        rotateView.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.ViewState.RotateViewAroundAutogumball);
        indentedLayout.Rows.Add(new TableRow(rotateView));

        var mergeFaces = new CheckBox { Text = Localization.LocalizeString("Merge faces after extrude", 5114) };
        mergeFaces.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.GumballExtrudeMergeFaces);
        indentedLayout.Rows.Add(new TableRow(mergeFaces));

        // The item order defines the bound value. Index 0 is Snappy gumball and index 1 is Smooth
        // gumball, so reordering these items changes which setting a stored value selects.
        var snap = new RadioButtonList {
          Items =
          {
            Localization.LocalizeString("Snappy gumball", 5115),
            Localization.LocalizeString("Smooth gumball", 5116)
          },
          Orientation = Orientation.Vertical
        };
        // SnappyGumballEnabled is bound to the selected index rather than to a checked state.
        // Choosing "Smooth gumball", for example, writes 1 to it.
        snap.SelectedIndexBinding.BindDataContext((ModelingAidsViewModel m) => m.SnappyGumballEnabled);
        indentedLayout.Rows.Add(snap);

        layout.Rows.Add(indentedLayout);
      }

      layout.Rows.Add(new TableRow(new LabelSeparator {
        Text = Localization.LocalizeString("Colors", 5117) 
      }));

      {
        var indentedLayout = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.PropertiesPage) {
          Spacing = ModelingAidsViewModel.DialogSpacing
        };

        // All four swatches share the view model's swatch width and height. Each receives only a
        // string and the size in this method, with no binding set on it here.
        var xAxisColor = new ColorDrawable("XAxisColor", ModelingAidsViewModel.ColorSwatchWidth, ModelingAidsViewModel.ColorSwatchHeight);
        var yAxisColor = new ColorDrawable("YAxisColor", ModelingAidsViewModel.ColorSwatchWidth, ModelingAidsViewModel.ColorSwatchHeight);
        var zAxisColor = new ColorDrawable("ZAxisColor", ModelingAidsViewModel.ColorSwatchWidth, ModelingAidsViewModel.ColorSwatchHeight);
        var menuBallColor = new ColorDrawable("MenuBallColor", ModelingAidsViewModel.ColorSwatchWidth, ModelingAidsViewModel.ColorSwatchHeight);

        // Each row holds a label, a swatch and a trailing null cell. In Eto the null cell takes
        // the spare width, so the swatch keeps its own size. The final null row likewise absorbs
        // extra height, keeping the rows packed at the top.
        indentedLayout.Rows.Add(new TableRow(
          new TableLayout {
            Spacing = ModelingAidsViewModel.DialogSpacing,
            Rows =
            {
              new TableRow(
                new Label { Text = Localization.LocalizeString("X-axis color:", 5118) },
                xAxisColor,
                null
              ),
              new TableRow(
                new Label { Text = Localization.LocalizeString("Y-axis color:", 5119) },
                yAxisColor,
                null
              ),
              new TableRow(
                new Label { Text = Localization.LocalizeString("Z-axis color:", 5120) },
                zAxisColor,
                null
              ),
              new TableRow(
                new Label { Text = Localization.LocalizeString("Menu ball color:", 5121) },
                menuBallColor,
                null
              ),
              null
            }
          }
        ));

        layout.Rows.Add(indentedLayout);
      }

      layout.Rows.Add(new TableRow(new LabelSeparator {
        Text = Localization.LocalizeString("Size in pixels", 5122) }));

      {
        var indentedLayout = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.PropertiesPage) {
          Spacing = ModelingAidsViewModel.DialogSpacing
        };

        // All twelve steppers share this setup: a step of 1, the view model's number width, and
        // invariant culture. Invariant culture makes the decimal separator the same whatever the
        // system locale is. No minimum or maximum is set here, so the allowed range is whatever
        // the bound value accepts.
        var gumballRadius = new NumericStepper {
          Increment = 1.0,
          Width = ModelingAidsViewModel.NumberWidth,
          CultureInfo = CultureInfo.InvariantCulture
        };
        // Each stepper binds its Value to one GumballState member, so the view model holds every
        // size field in one place.
        gumballRadius.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.GumballState.GumballRadius);

        var tipLength = new NumericStepper {
          Increment = 1.0,
          Width = ModelingAidsViewModel.NumberWidth,
          CultureInfo = CultureInfo.InvariantCulture
        };
        tipLength.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.GumballState.TipLength);

        var tipWidth = new NumericStepper {
          Increment = 1.0,
          Width = ModelingAidsViewModel.NumberWidth,
          CultureInfo = CultureInfo.InvariantCulture
        };        
        tipWidth.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.GumballState.TipWidth);

        var scaleHandleSize = new NumericStepper {
          Increment = 1.0,
          Width = ModelingAidsViewModel.NumberWidth,
          CultureInfo = CultureInfo.InvariantCulture
        };
        scaleHandleSize.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.GumballState.ScaleHandleSize);

        var scalePlaneLocation = new NumericStepper {
          Increment = 1.0,
          Width = ModelingAidsViewModel.NumberWidth,
          CultureInfo = CultureInfo.InvariantCulture
        };
        scalePlaneLocation.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.GumballState.PlaneLocation);

        var scalePlaneSize = new NumericStepper {
          Increment = 1.0,
          Width = ModelingAidsViewModel.NumberWidth,
          CultureInfo = CultureInfo.InvariantCulture
        };
        scalePlaneSize.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.GumballState.PlaneSize);

        var planeVisibilityAngle = new NumericStepper {
          Increment = 1.0,
          Width = ModelingAidsViewModel.NumberWidth,
          CultureInfo = CultureInfo.InvariantCulture
        };
        // The visibility angle also steps by 1, even though it sits under the "Size in pixels"
        // heading. Its unit comes from the view model, not from this layout.
        planeVisibilityAngle.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.GumballState.PlaneVisibilityAngle);

        var axisThickness = new NumericStepper {
          Increment = 1.0,
          Width = ModelingAidsViewModel.NumberWidth,
          CultureInfo = CultureInfo.InvariantCulture
        };
        axisThickness.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.GumballState.AxisThickness);

        var arcThickness = new NumericStepper {
          Increment = 1.0,
          Width = ModelingAidsViewModel.NumberWidth,
          CultureInfo = CultureInfo.InvariantCulture
        };
        arcThickness.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.GumballState.ArcThickness);

        var menuBallLocation = new NumericStepper {
          Increment = 1.0,
          Width = ModelingAidsViewModel.NumberWidth,
          CultureInfo = CultureInfo.InvariantCulture
        };
        menuBallLocation.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.GumballState.MenuBallLocation);

        var menuBallSize = new NumericStepper {
          Increment = 1.0,
          Width = ModelingAidsViewModel.NumberWidth,
          CultureInfo = CultureInfo.InvariantCulture
        };
        menuBallSize.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.GumballState.MenuBallSize);

        var extrudeBallSize = new NumericStepper {
          Increment = 1.0,
          Width = ModelingAidsViewModel.NumberWidth,
          CultureInfo = CultureInfo.InvariantCulture
        };
        extrudeBallSize.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.GumballState.ExtrudeBallSize);

        // Uses the same grid pattern as the color section: label, stepper and a null filler cell
        // per row, plus a closing null row to take up extra height.
        indentedLayout.Rows.Add(new TableRow(
          new TableLayout {
            Spacing = ModelingAidsViewModel.DialogSpacing,
            Rows =
            {
              new TableRow(
                new Label { Text = Localization.LocalizeString("Gumball radius:", 5123) },
                gumballRadius,
                null
                ),
              new TableRow(
                new Label { Text = Localization.LocalizeString("Tip length:", 5124) },
                tipLength,
                null
                ),
              new TableRow(
                new Label { Text = Localization.LocalizeString("Tip width:", 5125) },
                tipWidth,
                null
                ),
              new TableRow(
                new Label { Text = Localization.LocalizeString("Scale handle size:", 5126) },
                scaleHandleSize,
                null
                ),
              new TableRow(
                new Label { Text = Localization.LocalizeString("Plane location:", 5127) },
                scalePlaneLocation,
                null
                ),
              new TableRow(
                new Label { Text = Localization.LocalizeString("Plane size:", 5128) },
                scalePlaneSize,
                null
                ),
              new TableRow(
                new Label { Text = Localization.LocalizeString("Plane visibility angle:", 5129) },
                planeVisibilityAngle,
                null
                ),
              new TableRow(
                new Label { Text = Localization.LocalizeString("Axis thickness:", 5130) },
                axisThickness,
                null
                ),
              new TableRow(
                new Label { Text = Localization.LocalizeString("Arc thickness:", 5131) },
                arcThickness,
                null
                ),
              new TableRow(
                new Label { Text = Localization.LocalizeString("Menu ball location:", 5132) },
                menuBallLocation,
                null
                ),
              new TableRow(
                new Label { Text = Localization.LocalizeString("Menu ball size:", 5133) },
                menuBallSize,
                null
                ),
              new TableRow(
                new Label { Text = Localization.LocalizeString("Extrude ball size:", 5134) },
                extrudeBallSize,
                null
                ),
              null
            }
          }
        ));

        layout.Rows.Add(indentedLayout);
      }

      // The layout becomes the page's Content in the constructor, which is built once per page
      // instance.
      return layout;
    }
  }
}
