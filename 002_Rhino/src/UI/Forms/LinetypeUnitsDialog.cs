/*
 * Builds a close/help dialog for the linetype unit system, bound to a view model. A vertical radio
 * list picks the units and a checkbox sets whether overrides are allowed. Both controls write
 * straight into the view model, which callers read through ViewModel.
 */
using Eto.Forms;
using Rhino.UI.Controls;

namespace Rhino.UI.Forms
{
  internal class LinetypeUnitsDialog : CommandDialog
  {
    private readonly LinetypeUnitsDialogViewModel m_viewmodel;
    public LinetypeUnitsDialogViewModel ViewModel => m_viewmodel;

    public LinetypeUnitsDialog()
      : base()
    {
      // DataContext is set before the controls below are created, so their BindDataContext
      // bindings resolve against this view model.
      DataContext = m_viewmodel = new LinetypeUnitsDialogViewModel();
      Title = Localization.LocalizeString("Linetype Units", 3510);
      HelpURL = "documentproperties/linetypes.htm";
      Buttons = ShowButtons.CloseHelp;

      var type_radios = new RadioButtonList { Orientation = Eto.Forms.Orientation.Vertical };
      type_radios.Items.Add(new ListItem { Text = Localization.LocalizeString("Millimeters", 3511) });
      type_radios.Items.Add(new ListItem { Text = Localization.LocalizeString("Inches", 3512) });
      // Units holds the selected radio index, so the order of the Items.Add calls defines the
      // values: 0 is Millimeters and 1 is Inches.
      type_radios.SelectedIndexBinding.BindDataContext((LinetypeUnitsDialogViewModel m) => m.Units);

      var allow_checkbox = new CheckBox { Text = Localization.LocalizeString("Allow overrides in file", 3513) };
      allow_checkbox.CheckedBinding.BindDataContext((LinetypeUnitsDialogViewModel m) => m.AllowOverrides);

      var heading = new Label { Text = Localization.LocalizeString("Unit system of the linetypes in this file.", 3514) };
      // An empty label adds a blank row between the heading and the radio buttons.
      var spacer = new Label();


      // The trailing null row takes up any extra height, so the controls stay packed at the top.
      Content = new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog)
      {
        Rows =
        {
          new TableRow { Cells = { heading } },
          new TableRow { Cells = { spacer } },
          new TableRow { Cells = { type_radios } },
          new TableRow { Cells = { allow_checkbox } },
          null
        }
      };
    }
  }

  internal class LinetypeUnitsDialogViewModel : ViewModel
  {
    public LinetypeUnitsDialogViewModel()
    {
      // By default, Millimeters (index 0) is selected and overrides are allowed.
      Units = 0;
      AllowOverrides = true;
    }

    private int m_units;
    public int Units
    {
      get => m_units;
      set => SetProperty(value, ref m_units);
    }

    private bool m_allow_overrides;
    public bool AllowOverrides
    {
      get => m_allow_overrides;
      set => SetProperty(value, ref m_allow_overrides);
    }
  }
}
