/*
 * Provides the Colors page of the options dialog. ColorsPage is the object the dialog host calls,
 * and ColorsPanel builds the controls and creates a ColorsViewModel as its DataContext. The page
 * keeps that view model and forwards show, defaults, cancel and script calls to it, then refreshes
 * bindings so the controls show its values. The panel builds two copies of the colour list, one
 * for Custom mode and one for Light/Dark, and binds each copy's visibility to a view model flag.
 * Outside macOS a radio list picks the mode; on macOS only the custom list is shown.
 */
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.Controls;
using static Rhino.UI.Internal.TabPanels.ColorModes;
using System;
using System.Collections.Generic;
using System.Reflection;
using Rhino.Runtime;

using Eto.Drawing;


namespace Rhino.UI.Internal.OptionsPages
{

  /// <summary>
  /// Page object handed to the options dialog; it keeps no colour state of its own and passes every
  /// lifecycle call to the view model that its ColorsPanel owns.
  /// </summary>
  public class ColorsPage : Scrollable, IOptionsPage,IHelp
  {
    /// <summary>
    /// Set once in the constructor from the panel's DataContext; every forwarding member reads it
    /// through ViewModel.
    /// </summary>
    ColorsViewModel _vm;

    /// <summary>
    /// Builds the host entry for this page, with a Defaults button and no Apply button; the factory
    /// captures doc_sn for the page it creates.
    /// </summary>
    internal static OptionsPageHost NewHost(uint doc_sn)
    {
      return new OptionsPageHost(
        pageType: OptionsDialogPage.PageType.Options,
        localizedTitle: Localization.LocalizeString("Colors", 2238),
        englishTitle: "Colors",
        imageResourId: Rhino.Resources.ResourceIds.GridUtilitySvg,
        showDefaultsButton: true,
        showApplyButton: false,
        newPanelFunc: (OptionsPageHost host) => new Rhino.UI.Internal.OptionsPages.ColorsPage(host, doc_sn));
    }
    
    private OptionsPageHost Host
    {
      get;
    }

    /// <summary>
    /// Accepts without touching the view model; NewHost shows no Apply button for this page.
    /// </summary>
    public bool OnApply()
    {
      return true;
    }

    public void OnCancel()
    {
      ViewModel.OnCancel();
    }

    public void OnDefaults()
    {
      // The reset only changes view model values, so bindings are pushed toward the controls
      // afterwards; otherwise the swatches would keep showing the old colours.
      ViewModel.OnDefaults();
      UpdateBindings(BindingUpdateMode.Destination);
    }
    public void OnHelp()
    {
      Rhino.UI.RhinoHelp.Show(HelpUrl);
    }

    public bool OnHidePage()
    {
      return true;
    }

    public bool OnShowPage()
    {
      // The view model reloads its state before the page appears, and the refresh that follows
      // copies those values into the already built controls.
      ViewModel.OnShowPage();
      UpdateBindings(BindingUpdateMode.Destination);

      return true;
    }

    public Rhino.Commands.Result RunScript(Rhino.RhinoDoc doc, Rhino.Commands.RunMode mode)
    {
      return ViewModel.RunScript(doc, mode);
    }



    /// <summary>
    /// The panel creates the view model, so _vm can only be read from the panel after it has been
    /// constructed.
    /// </summary>
    public ColorsPage(OptionsPageHost host, uint docRuntimeSerialNumber)
    {
      Host = host;
      Border = BorderType.None;
      var panel = new ColorsPanel(host, docRuntimeSerialNumber);
      _vm = panel.ViewModel;
      Content = panel;
    }

    private ColorsViewModel ViewModel => _vm;

    /// <summary>
    /// Relative help topic that OnHelp passes to RhinoHelp.Show.
    /// </summary>
    public string HelpUrl => "options/appearance_colors.htm";
  }

  /// <summary>
  /// Builds the colour controls and owns the ColorsViewModel as its DataContext, so every binding
  /// made in ColorLayout resolves against that model.
  /// </summary>
  internal class ColorsPanel : Panel
  {
    static Assembly Assembly { get;} = typeof(ColorsPage).Assembly;

    /// <summary>
    /// Labels for the mode radio buttons. GetText indexes this dictionary directly, so any
    /// ColorMode value the radio list shows needs an entry here or the lookup throws.
    /// </summary>
    static Dictionary<ColorMode, string> ColorModeStrings { get; } = new Dictionary<ColorMode, string>() {
      { ColorMode.Dark, Localization.LocalizeString("Dark", Assembly, 1265) },
      { ColorMode.Light, Localization.LocalizeString("Light", Assembly, 1268) },
      { ColorMode.Custom, Localization.LocalizeString("Custom", Assembly, 1269) }
    };

    RadioButtonList _radios;

    /// <summary>
    /// Passed unchanged to every ColorDrawable made by CreateColorDrawable.
    /// </summary>
    int colorDrawableWidth = -1;
    int colorDrawableHeight = -1;
    
    Color backGroundColor = HostUtils.RunningOnOSX ?
      Eto.Drawing.SystemColors.ControlBackground :
      Eto.Drawing.SystemColors.WindowBackground;

    public ColorsPanel(OptionsPageHost host, uint doc_sn)
    {
      DataContext = new ColorsViewModel(host, doc_sn);
      Content = ColorLayout();
    }

    public ColorsViewModel ViewModel => DataContext as ColorsViewModel;

    /// <summary>
    /// Each swatch binds by property name, and nameof keeps these strings in step with the view
    /// model's properties.
    /// </summary>
    ColorDrawable CreateColorDrawable(string propertyName) {
      return new ColorDrawable(propertyName, colorDrawableWidth, colorDrawableHeight);
    }

    void AddViewportColors(ref OptionsList list) {
      list.AddSection(Localization.LocalizeString("Viewport colors", 2239));
      list.AddSectionItem(Localization.LocalizeString("Background", 2773), CreateColorDrawable(nameof(ViewModel.BackgroundColor)));
      list.AddSectionItem(Localization.LocalizeString("Major grid line", 2241), CreateColorDrawable(nameof(ViewModel.MajorGridLineColor)));
      list.AddSectionItem(Localization.LocalizeString("Minor grid line", 2242), CreateColorDrawable(nameof(ViewModel.MinorGridLineColor)));
      list.AddSectionItem(Localization.LocalizeString("X-axis line", 2243), CreateColorDrawable(nameof(ViewModel.XAxisLineColor)));
      list.AddSectionItem(Localization.LocalizeString("Y-axis line", 2244), CreateColorDrawable(nameof(ViewModel.YAxisLineColor)));
      list.AddSectionItem(Localization.LocalizeString("Z-axis line", 2245), CreateColorDrawable(nameof(ViewModel.ZAxisLineColor)));
      list.AddSectionItem(Localization.LocalizeString("World axis icon X", 2246), CreateColorDrawable(nameof(ViewModel.WorldAxesIconXColor)));
      list.AddSectionItem(Localization.LocalizeString("World axis icon Y", 2247), CreateColorDrawable(nameof(ViewModel.WorldAxesIconYColor)));
      list.AddSectionItem(Localization.LocalizeString("World axis icon Z", 2248), CreateColorDrawable(nameof(ViewModel.WorldAxesIconZColor)));
      list.AddSectionItem(Localization.LocalizeString("Layout", 2249), CreateColorDrawable(nameof(ViewModel.LayoutColor)));
    }


    void AddObjectDisplayColors(ref OptionsList list) {
      list.AddSection(Localization.LocalizeString("Object display", 2250));
      list.AddSectionItem(Localization.LocalizeString("Selected objects", 2251), CreateColorDrawable(nameof(ViewModel.SelectedObjectColor)));
      list.AddSectionItem(Localization.LocalizeString("Locked objects", 2252), CreateColorDrawable(nameof(ViewModel.LockedObjectColor)));
      list.AddSectionItem(Localization.LocalizeString("New layer", 2253), CreateColorDrawable(nameof(ViewModel.NewLayerColor)));
      var black_white_switching = new CheckBox();
      // Two-way binding, so toggling the box writes BlackWhiteSwitching straight into the view
      // model.
      black_white_switching.CheckedBinding.BindDataContext((ColorsViewModel m) => m.BlackWhiteSwitching, DualBindingMode.TwoWay);
      list.AddSectionItem(Localization.LocalizeString("Black/White Switching", 3785), black_white_switching);
    }

    void AddInterfaceObjectColors(ref OptionsList list) {
      list.AddSection(Localization.LocalizeString("Interface objects", 2254));
      list.AddSectionItem(Localization.LocalizeString("Feedback", 2255), CreateColorDrawable(nameof(ViewModel.FeedbackColor)));
      list.AddSectionItem(Localization.LocalizeString("Tracking lines", 2256), CreateColorDrawable(nameof(ViewModel.TrackingLinesColor)));
      list.AddSectionItem(Localization.LocalizeString("Crosshair", 2257), CreateColorDrawable(nameof(ViewModel.CrosshairColor)));
    }
    void AddLayerDialogBoxColors(ref OptionsList list) {
      list.AddSection(Localization.LocalizeString("Layer dialog box", 2258));
      list.AddSectionItem(Localization.LocalizeString("Layout settings background", 2259), CreateColorDrawable(nameof(ViewModel.LayerBackgroundColor)));
    }
    void AddGeneralColors(ref OptionsList list) {
      list.AddSection(Localization.LocalizeString("General", 2260));
      // These three labels use the overload that takes this panel for localization, not an
      // explicit id-only lookup.
      list.AddSectionItem(Localization.LocalizeString("Content Background", this, 3153), CreateColorDrawable(nameof(ViewModel.ContentBackground)));
      list.AddSectionItem(Localization.LocalizeString("Frame Background", this, 3154), CreateColorDrawable(nameof(ViewModel.FrameBackground)));
      list.AddSectionItem(Localization.LocalizeString("Selected Tab Background", this, 3155), CreateColorDrawable(nameof(ViewModel.SelectedTabBackground)));
      list.AddSectionItem(Localization.LocalizeString("Active viewport title", 2266), CreateColorDrawable(nameof(ViewModel.ActiveViewportTitleColor)));
      list.AddSectionItem(Localization.LocalizeString("Inactive viewport title", 2267), CreateColorDrawable(nameof(ViewModel.InactiveViewportTitleColor)));
    }

    void AddWidgetColors(ref OptionsList list) {
      list.AddSection(Localization.LocalizeString("Widget colors", 2268));
      list.AddSectionItem(Localization.LocalizeString("U-axis", 2269), CreateColorDrawable(nameof(ViewModel.UAxisColor)));
      list.AddSectionItem(Localization.LocalizeString("V-axis", 2270), CreateColorDrawable(nameof(ViewModel.VAxisColor)));
      list.AddSectionItem(Localization.LocalizeString("W-axis", 2271), CreateColorDrawable(nameof(ViewModel.WAxisColor)));
    }

    /// <summary>
    /// Adds sections in a fixed order: viewport, object display, interface objects, an optional
    /// General section, then widgets. The General section appears only on Windows and only in the
    /// custom copy, so the Light/Dark copy never has it. The custom copy's visibility follows
    /// CustomPanelIsVisible and the other copy follows CustomPanelIsHidden.
    /// </summary>
    public OptionsList CreateColorLayout(bool bCustom) {
      var layout = new OptionsList(false, 0, false);
      AddViewportColors(ref layout);
      AddObjectDisplayColors(ref layout);
      AddInterfaceObjectColors(ref layout);
      if (HostUtils.RunningOnWindows)
      {
        if (bCustom)
        {
          AddGeneralColors(ref layout);
        }
      } 
      AddWidgetColors(ref layout);
        
      if (bCustom)
        layout.BindDataContext(c => c.Visible, (ColorsViewModel m) => m.CustomPanelIsVisible, DualBindingMode.TwoWay);
      else
        layout.BindDataContext(c => c.Visible, (ColorsViewModel m) => m.CustomPanelIsHidden, DualBindingMode.TwoWay);
      return layout;
    }

    /// <summary>
    /// Builds both list copies up front. Outside macOS both go into the table and bindings decide
    /// which one shows; on macOS the Light/Dark copy is built but never placed.
    /// </summary>
    public RhinoPanelTableLayout ColorLayout() {
      var custom = CreateColorLayout(true);
      var lightdark = CreateColorLayout(false);

      // macOS path: the width is fixed at 900 and the custom list is forced visible, since no
      // radio list or mode binding exists to control it.
      if (HostUtils.RunningOnOSX)
      {
        //macOS doesn't use the radio buttons (or at least removed them long ago).
        this.Width = 900;
        custom.Visible = true;
        return new RhinoPanelTableLayout()
        {
          Rows =
          {
            new TableRow(new TableCell(custom, true)) {ScaleHeight=true},
          }
        };
      }
  

      // Radio buttons for every ColorMode value, with labels taken from ColorModeStrings.
      _radios = new EnumRadioButtonList<ColorMode>
      {
        Orientation = Orientation.Vertical,
        Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog),
        GetText = v => ColorModeStrings[v],
      };
      // Two-way, so picking a button sets ColorsViewModel.ColorMode and a mode change in the model
      // moves the selection.
      _radios.BindDataContext((RadioButtonList c) => c.SelectedValue, (ColorsViewModel m) => m.ColorMode, DualBindingMode.TwoWay);

      // Seems to break binding if done on _radios. Binding to whole panel seems fine.
      this.BindDataContext(c => c.Enabled, (ColorsViewModel m) => m.Enabled, DualBindingMode.TwoWay);

      // After a mode change, only the list for the new mode is refreshed from the view model. For
      // example, choosing Custom refreshes the custom copy; choosing Dark or Light refreshes the
      // Light/Dark copy.
      _radios.SelectedValueChanged += (sender, e) =>
      {
        if (ViewModel.ColorMode == ColorMode.Custom)
        {
          custom.UpdateBindings(BindingUpdateMode.Destination);
          return;
        }
        lightdark.UpdateBindings(BindingUpdateMode.Destination);
        return;
      };

      // The rows are the radios, then the two lists, which share the space because their
      // visibility is bound; the trailing null row absorbs any extra height in the Eto table.
      return new RhinoPanelTableLayout
      {
        Rows = {
            _radios,
            new TableRow(new TableCell(custom, true)),
            new TableRow(new TableCell(lightdark, true)),
            null
        },
      };
    }
  }
}
