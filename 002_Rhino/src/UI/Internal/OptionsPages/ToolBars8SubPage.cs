/*
 * Builds an options sub-page of toolbar size and style settings whose controls bind two-way
 * through the Eto data context to a Toolbars8PageViewModel. The constructor creates that view
 * model for the document found by runtime serial number, then assembles three titled sections from
 * the Create helpers. Sliders write to the view model both through their bindings and through a
 * PropertyChanged callback. OnShowPage and OnDefaults push view-model values back into the
 * controls with a destination-side binding update, and OnDefaults first resets the document's tab
 * panel settings.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Controls;
using Slider = Rhino.UI.Controls.Slider;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.Runtime;

namespace Rhino.UI.Internal.OptionsPages
{
  class ToolBars8SubPage : Panel, IOptionsPage
  {
    /// <summary>
    /// The factory lambda captures doc_sn, so the page the host builds later targets the same
    /// document.
    /// </summary>
    public static OptionsPageHost NewHost(uint doc_sn)
    {
      // Localized text is looked up in the assembly that holds Toolbars8Page, and the second
      // caption argument is the unlocalized English text.
      var assembly = typeof(Toolbars8Page).Assembly;

      return new OptionsPageHost(
        OptionsDialogPage.PageType.Application,
        Localization.LocalizeString("Size and Styles", assembly, 3214), "Size and Styles",
        Rhino.Resources.ResourceIds.MRToolPaletteAppPrefPng,
        true, false,
        host => new ToolBars8SubPage(doc_sn));
    }

    /// <summary>
    /// Yields null whenever DataContext is not a Toolbars8PageViewModel, so OnDefaults and the
    /// slider callbacks rely on the constructor having set it.
    /// </summary>
    Toolbars8PageViewModel ViewModel
    {
      get { return DataContext as Toolbars8PageViewModel; }
    }

    public bool OnShowPage()
    {
      // Refreshes the controls, so a page shown again reflects settings changed elsewhere since it
      // was built.
      UpdateBindings(BindingUpdateMode.Destination);
      return true;
    }

    public bool OnHidePage()
    {
      return true;
    }

    /// <summary>
    /// Nothing is deferred to Apply, because values reach the view model as soon as the bound
    /// controls change.
    /// </summary>
    public bool OnApply()
    {
      return true;
    }

    public void OnCancel()
    { }

    public void OnDefaults()
    {
      // The reset must come before the refresh; in the other order the controls would keep showing
      // the old values.
      TabPanelSettings.SetToDefaults(ViewModel.Document);
      UpdateBindings(BindingUpdateMode.Destination);
    }

    public void OnHelp()
    {
      RhinoHelp.Show("options/toolbars_sizes_and_styles.htm");
    }

    /// <summary>
    /// A no-op that reports success, so scripted runs of this page do nothing.
    /// </summary>
    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      return Result.Success;
    }

    public ToolBars8SubPage(uint docRuntimeSerialNumber )
    {
      var assembly = typeof(ToolBars8SubPage).Assembly;

      var viewModel = new Toolbars8PageViewModel(Rhino.RhinoDoc.FromRuntimeSerialNumber(docRuntimeSerialNumber), this);
      // The data context is set before Content is built, so the child controls inherit it and
      // their BindDataContext bindings resolve against this view model.
      DataContext = viewModel;

      if (HostUtils.RunningOnOSX)
      {
        // On OSX, the options page must not resize with its contents, because the size it
        // starts out with is the right size.  The following line is a terrible hack made more
        // terrible by the inability to reliably access the window that contains the page to
        // call SetClientSize().  Putting a fixed width into the first child control keeps its
        // parent from resizing and its parents from resizing.
        Width = 300;
      }

      Content = new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog)
      {
        Rows =
        {
          CreateSeparator(Localization.LocalizeString("Toolbar Appearance", assembly, 3174)),
          CreateButtonOptionsPanel(),
          CreateSeparator(Localization.LocalizeString("Tab Display Style", assembly, 3175)),
          CreateTabDisplayStylePanel(),
          CreateSeparator(Localization.LocalizeString("Most Recently Used Toolbar", assembly, 3176)),
          CreateVisibilityPanel(),
          null
        }
      };
    }

    /// <summary>
    /// The false argument keeps the separator cell from scaling its width.
    /// </summary>
    TableRow CreateSeparator(string text)
    {
      var label = new LabelSeparator()
      {
        Text = text,
      };
      return new TableRow(new TableCell(label, false));
    }

    /// <summary>
    /// The callback receives Value1 truncated to int, so a slider at 24.0 passes 24; with Decimals
    /// set to 0 no fraction is expected.
    /// </summary>
    Slider CreateSlider(Action<int> onValueChanged)
    {
      // Sliders.
      var sldr = new Slider(this, false)
      {
        Decimals = 0,
        DrawEndLines = true,
        DrawTextOnTop = true,
        DrawTextLabels = true,
        MultipleValues = false,
        ToolTip = Localization.LocalizeString("Toolbar button image size in logical units from 16 to 64", this, 1562)
      };
      // The limits come from TabPanelSettings, so the tooltip's stated range is only correct while
      // those constants match it.
      sldr.SetMinMax(TabPanelSettings.MinimumToolBarImageSize, TabPanelSettings.MaximumToolBarImageSize);

      // Register for changes to the Value1.  This allows us to delay persisting the settings until the slider is released.
      sldr.PropertyChanged += (s, e) =>
      {
        var slider = s as Slider;
        if (slider != null)
        {
          // HasValue is checked first because Value1 is nullable, and the name test ignores
          // changes to other slider properties.
          if (slider.Value1.HasValue && e.PropertyName == nameof(slider.Value1))
          {
            onValueChanged((int)slider.Value1.Value);
          }
        }
      };

      return sldr;
    }

    Control CreateButtonOptionsPanel()
    {
      var assembly = typeof(ToolBars8SubPage).Assembly;

      // The two-way binding exposes the int setting as a double, while the callback casts back to
      // int. Both paths therefore end up assigning the same view-model property.
      var buttonSlider = CreateSlider(v => ViewModel.BitmapSize = v);
      buttonSlider.BindDataContext(c => c.Value1, (Toolbars8PageViewModel m) => (double)m.BitmapSize, DualBindingMode.TwoWay);

      var tabSlider = CreateSlider(v => ViewModel.TabIconSize = v);
      tabSlider.BindDataContext(c => c.Value1, (Toolbars8PageViewModel m) => (double)m.TabIconSize, DualBindingMode.TwoWay);
      tabSlider.ToolTip = Localization.LocalizeString("Tab image size in logical units from 16 to 64", this, 1566);

      var layout = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog)
      {
        Rows =
        {
          CreateControlPair(Localization.LocalizeString("Button Size",assembly, 3177), buttonSlider),
          CreateControlPair(Localization.LocalizeString("Tab Size", assembly, 3178), tabSlider)
        }
      };

      // The pop-up size slider exists only while this advanced setting is on.
      if (AdvancedSettings.UseNewToolBarPopUps)
      {
        var popUpSlider = CreateSlider(v => ViewModel.PopUpBitmapSize = v);
        popUpSlider.BindDataContext(c => c.Value1, (Toolbars8PageViewModel m) => (double)m.PopUpBitmapSize, DualBindingMode.TwoWay);
        layout.Rows.Add(CreateControlPair(Localization.LocalizeString("PopUp button size:", assembly, 3179), popUpSlider));
      }

      // The sidebar checkbox is created only on Windows, so other platforms never bind
      // SideBarIsVisible.
      if (HostUtils.RunningOnWindows)
      {
        var showSideBar = CreateCheckBox(Localization.LocalizeString("Sidebar visible", assembly, 3180), Binding.Property((Toolbars8PageViewModel m) => m.SideBarIsVisible));
        layout.Rows.Add(CreateControlPair(string.Empty, showSideBar));
      }

      var hideSingleTab = CreateCheckBox(Localization.LocalizeString("Hide single tab when docked", assembly, 3181), Binding.Property((Toolbars8PageViewModel m) => m.HideSingleToolBarTab));
      var lockDocks = CreateCheckBox(Localization.LocalizeString("Lock docked windows", assembly, 3182), Binding.Property((Toolbars8PageViewModel m) => m.LockDockedWindows));
      // An empty label places each checkbox in the control column, aligned under the sliders.
      layout.Rows.Add(CreateControlPair(string.Empty, hideSingleTab));
      layout.Rows.Add(CreateControlPair(string.Empty, lockDocks));

      // Steps by 10 from 0 upward, and negative delays are rejected by MinValue.
      var cascadeDelay = CreateIntNumericStepper(10, 0, int.MaxValue);
      cascadeDelay.BindDataContext(c => c.Value, (Toolbars8PageViewModel m) => m.CascadeDelay, DualBindingMode.TwoWay);
      layout.Rows.Add(CreateControlPair(Localization.LocalizeString("Cascade delay:", assembly, 3183), FixedWidthItem(cascadeDelay)));

      var cascadeAsMenu = CreateCheckBox(Localization.LocalizeString("Cascade as menu", assembly, 3184), Binding.Property((Toolbars8PageViewModel m) => m.CascadeAsMenu));
      layout.Rows.Add(CreateControlPair(string.Empty, cascadeAsMenu));

      return layout;
    }

    /// <summary>
    /// The trailing null cell takes the spare row width, so the control keeps its own width, which
    /// is 80 for the steppers, instead of stretching.
    /// </summary>
    TableLayout FixedWidthItem(Control control)
    {
      var table = new TableLayout();
      table.Padding = 0;
      table.Spacing = new Size(0, 0);
      table.Rows.Add(new TableRow(
        (TableCell)control,
        null));

      return table;
    }

    /// <summary>
    /// With zero decimal places, the stepper shows whole numbers for the int settings it is bound
    /// to.
    /// </summary>
    NumericUpDownWithUnitParsing CreateIntNumericStepper(int increment, int minValue, int maxValue)
    {
      var stepper = new NumericUpDownWithUnitParsing(true)
      {
        DecimalPlaces = 0,
        MinValue = minValue,
        MaxValue = maxValue,
        Increment = increment,
        Width = 80
      };
      return stepper;
    }

    /// <summary>
    /// The label cell does not scale and the control cell does, so controls line up in one
    /// stretchable column.
    /// </summary>
    TableRow CreateControlPair(string text, Control control)
    {
      return new TableRow
      {
        Cells =
        {
          (TableCell)new Label {Text = text},
          new TableCell(control, true)
        }
      };
    }

    private Control CreateVisibilityPanel()
    {
      // Unlike the cascade delay stepper, this one accepts the full int range, negative values
      // included.
      var quickViewMax = CreateIntNumericStepper(1, int.MinValue, int.MaxValue);
      quickViewMax.BindDataContext(c => c.Value, (Toolbars8PageViewModel m) => m.MaxMruItems, DualBindingMode.TwoWay);
      var layout = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog)
      {
        Rows =
        {
          new TableLayout
          {
            // The nested table sets its own 4-pixel spacing instead of the dialog spacing used by
            // the outer layouts.
            Spacing = new Size(4, 4),
            Rows =
            {
              CreateControlPair(Localization.LocalizeString("Maximum buttons", 1862), FixedWidthItem(quickViewMax))
            }
          }
        }
      };
      return layout;
    }

    Control CreateTabDisplayStylePanel()
    {
      // The three drop-downs share one inner table that scales horizontally, and the trailing null
      // row follows it.
      var layout = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.Dialog)
      {
        Rows =
        {
          new TableRow(new TableCell(new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
          {
            Rows =
            {
              CreateControlPair(Localization.LocalizeString("Floating:", 2736), CreateDisplayStyleDropDown(Binding.Property((Toolbars8PageViewModel m) => m.FloatingDisplayStyle))),
              CreateControlPair(Localization.LocalizeString("Docked top/bottom:", 3032), CreateDisplayStyleDropDown(Binding.Property((Toolbars8PageViewModel m) => m.HorizontalDisplayStyle))),
              CreateControlPair(Localization.LocalizeString("Docked side:", 3169), CreateDisplayStyleDropDown(Binding.Property((Toolbars8PageViewModel m) => m.VerticalDisplayStyle)))
            }
          }, true)),
          null
        }
      };
      return layout;
    }

    EnumDropDown<TabControlDisplayStyle> CreateDisplayStyleDropDown(IndirectBinding<TabControlDisplayStyle> binding)
    {
      var combo = TabPanels.Controls.TabPanelControls.CreateDisplayStyleDropDown();
      // Bitmap is given as the fallback value for both the control side and the data-context side
      // of the binding.
      combo.BindDataContext(c => c.SelectedValue, binding, DualBindingMode.TwoWay, TabControlDisplayStyle.Bitmap, TabControlDisplayStyle.Bitmap);
      return combo;
    }

    CheckBox CreateCheckBox(string text, IndirectBinding<bool?> binding)
    {
      var checkbox = new CheckBox { Text = text };
      // When the binding is null, the checkbox is returned unbound.
      if (binding != null)
      {
        checkbox.BindDataContext(c => c.Checked, binding, DualBindingMode.TwoWay);
      }
      return checkbox;
    }
  }
}
