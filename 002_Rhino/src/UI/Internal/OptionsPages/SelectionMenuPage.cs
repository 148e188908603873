/*
 * Builds the Selection Menu options page, a column of checkboxes and numeric boxes bound through
 * the DataContext to a SelectionMenuViewModel. NewHost creates one view model for a document
 * serial number and gives the host a factory that builds the page around it. The options-dialog
 * callbacks forward to the view model. Showing the page snapshots the original values, while
 * Cancel and Defaults change the view model; each of these then refreshes the controls from it
 * with UpdateBindings. OnApply and OnHidePage accept without further work, and RunScript hands the
 * document to the view model.
 */
using System.Linq.Expressions;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.OptionsPages
{
  public class SelectionMenuPage : Panel, IOptionsPage, IHelp
  {
    internal static OptionsPageHost NewHost(uint doc_sn)
    {
      // Created once, outside the factory lambda, so every page the host builds from this factory
      // shares this view model.
      var vm = new SelectionMenuViewModel(doc_sn);

      return new OptionsPageHost(OptionsDialogPage.PageType.Application,
                                 Localization.LocalizeString("Selection Menu", 27), "Selection Menu", ResourceIds.Svg_CancelSvg, true, false,
                                 host => new SelectionMenuPage(host, vm));
    }
    OptionsPageHost Host { get; }

    public bool OnApply()
    {
      return true;
    }

    public void OnCancel()
    {
      // Cancel changes only the view model. The UpdateBindings call that follows pushes those
      // values back into the checkboxes and edit boxes, which would otherwise keep showing the
      // discarded edits.
      ViewModel.Cancel();
      UpdateBindings(BindingUpdateMode.Destination);
    }

    public void OnDefaults()
    {
      ViewModel.Defaults();
      UpdateBindings(BindingUpdateMode.Destination);
    }

    public void OnHelp()
    {
      RhinoHelp.Show(HelpUrl);
    }

    public bool OnHidePage()
    {
      return true;
    }

    public bool OnShowPage()
    {
      // Records the current values each time the page appears, and a later OnCancel returns to
      // this snapshot.
      ViewModel.SetOriginalValues();
      UpdateBindings(BindingUpdateMode.Destination);
      return true;
    }

    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      // The run mode is ignored; only the document is passed on.
      return ViewModel.RunScript(doc);
    }

    /// <summary>
    /// Null if DataContext is anything other than a SelectionMenuViewModel, so the callbacks above
    /// depend on the constructor having set it.
    /// </summary>
    SelectionMenuViewModel ViewModel => DataContext as SelectionMenuViewModel;

    /// <summary>
    /// Settings that MakeEditBox applies to all three numeric boxes; changing one affects X offset,
    /// Y offset and max automatic height together.
    /// </summary>
    private int m_edit_max_decimal_places = 10;
    private int m_edit_max_length = 10;
    private int m_edit_width = 50;

    private Panel ContentPanel { get; } = new Panel();

    public SelectionMenuPage(OptionsPageHost host, SelectionMenuViewModel vm)
    {
      // The view model is set as DataContext before the content is built, and every
      // BindDataContext call in SelectionMenuPanel resolves against it.
      DataContext = vm;
      Host = host;


      Content = SelectionMenuPanel();

      // Only on macOS, 10 pixels of padding and a fixed width of 600 are added.
      if (HostUtils.RunningOnOSX)
      {
        Padding = 10;
        Width = 600;
      }
    }

    private OptionsList SelectionMenuPanel()
    {
#pragma warning disable 0219 // Suppress unused variable warning
      // Sections and items appear in the order they are added, so moving a block of code here
      // moves that block on the page.
      var panel = new OptionsList(false, 0, false);


      panel.AddSection(Localization.LocalizeString("Dialog placement", 28) );

      var ctrl = new CheckBox();
      // The same ctrl variable is reused for each checkbox. Each assignment makes a new CheckBox
      // with its own binding, so earlier checkboxes keep theirs.
      ctrl.CheckedBinding.BindDataContext<SelectionMenuViewModel>(m => m.FollowCursor);
      panel.AddSectionItem(Localization.LocalizeString("Follow cursor", 29) , ctrl);


      var xedit = MakeEditBox();
      xedit.ValueBinding.BindDataContext<SelectionMenuViewModel>(m => m.XOffset);
      // Each offset row is a table holding the edit box, a units label and an empty cell from the
      // trailing null.
      panel.AddSectionItem(Localization.LocalizeString("X offset:", 30) , new TableLayout { Padding = 0,
                                                                                        Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog ),
                                                                                        Rows = { new TableRow(xedit,
                                                                                                              new Label { Text = Localization.LocalizeString("pixels", 31)},
                                                                                                              null)}});


      var yedit = MakeEditBox();
      yedit.ValueBinding.BindDataContext<SelectionMenuViewModel>(m => m.YOffset);
      panel.AddSectionItem(Localization.LocalizeString("Y offset:", 32) , new TableLayout {Padding = 0,
                                                                                            Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog ),
                                                                                       Rows = { new TableRow(yedit,
                                                                                                              new Label { Text = Localization.LocalizeString("pixels", 33)},
                                                                                                              null)}});



      // Height

      // Add some padding
      panel.AddSection("");
      panel.AddSection(Localization.LocalizeString("Dialog height", 34) );

      ctrl = new CheckBox();
      ctrl.CheckedBinding.BindDataContext<SelectionMenuViewModel>(m => m.AutomaticResize);
      panel.AddSectionItem(Localization.LocalizeString("Automatic height", 35) , ctrl);

      var maxItemMaxEdit = MakeEditBox();
      // Same row layout as the offsets, but the unit is items rather than pixels.
      maxItemMaxEdit.ValueBinding.BindDataContext<SelectionMenuViewModel>(m => m.MaxAutomaticHeight);
      panel.AddSectionItem(Localization.LocalizeString("Max automatic height", 56), new TableLayout {Padding = 0,
                                                                                                       Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog ),
                                                                                    Rows = { new TableRow( maxItemMaxEdit,
                                                                                                           new Label { Text = Localization.LocalizeString("items", 257)},
                                                                                                           null)}});



      // Appearance

      // Add some padding
      panel.AddSection("");
      panel.AddSection(Localization.LocalizeString("Dialog appearance", 267) );

      ctrl = new CheckBox();
      ctrl.CheckedBinding.BindDataContext<SelectionMenuViewModel>(m => m.ShowTitlebarAndBorder);
      panel.AddSectionItem(Localization.LocalizeString("Show titlebar and border", 1221) , ctrl);


      // Menu items

      // Add some padding
      panel.AddSection("");
      panel.AddSection(Localization.LocalizeString("Items", 1222) );

      ctrl = new CheckBox();
      ctrl.CheckedBinding.BindDataContext<SelectionMenuViewModel>(m => m.ShowObjectName);
      panel.AddSectionItem(Localization.LocalizeString("Show object name/type", 2099), ctrl);

      ctrl = new CheckBox();
      ctrl.CheckedBinding.BindDataContext<SelectionMenuViewModel>(m => m.ShowObjectType);
      panel.AddSectionItem(Localization.LocalizeString("Show object type", 3040) , ctrl);

      ctrl = new CheckBox();
      ctrl.CheckedBinding.BindDataContext<SelectionMenuViewModel>(m => m.ShowObjectLayer);
      panel.AddSectionItem(Localization.LocalizeString("Show object layer", 3043) , ctrl);

      ctrl = new CheckBox();
      ctrl.CheckedBinding.BindDataContext<SelectionMenuViewModel>(m => m.ShowObjectColor);
      panel.AddSectionItem(Localization.LocalizeString("Show object color", 3044) , ctrl);

      ctrl = new CheckBox();
      ctrl.CheckedBinding.BindDataContext<SelectionMenuViewModel>(m => m.ShowObjectTypeDetails);
      // Besides its checked state, this checkbox's Enabled is bound to EnableObjectTypeDetails, so
      // the view model decides when it can be changed.
      ctrl.BindDataContext(c => c.Enabled, (SelectionMenuViewModel m) => m.EnableObjectTypeDetails);
      panel.AddSectionItem(Localization.LocalizeString("Show curve type details", 3045) , ctrl);

      ctrl = new CheckBox();
      ctrl.CheckedBinding.BindDataContext<SelectionMenuViewModel>(m => m.ShowAllOption);
      panel.AddSectionItem(Localization.LocalizeString("Show \"All\" option", 3046) , ctrl);



      // Highlight

      // Add some padding
      panel.AddSection("");
      panel.AddSection(Localization.LocalizeString("Highlight", 3047) );

      ctrl = new CheckBox();
      ctrl.CheckedBinding.BindDataContext<SelectionMenuViewModel>(m => m.DynamicHighlight);
      panel.AddSectionItem(Localization.LocalizeString("Dynamic highlight", 3048) , ctrl);

      ctrl = new CheckBox();
      ctrl.CheckedBinding.BindDataContext<SelectionMenuViewModel>(m => m.UseCustomColor);
      panel.AddSectionItem(Localization.LocalizeString("Custom highlight color", 3049) , ctrl);

      // Unlike the expression bindings above, the color swatch names its view-model property as
      // the string "HighlightColor", which the compiler does not check if properties are renamed.
      panel.AddSectionItem(Localization.LocalizeString("Highlight color", 3050) , new ColorDrawable("HighlightColor", -1, -1));


      return panel;
    }



    #region Helper Functions

    NumericUpDownWithUnitParsing MakeEditBox()
    {
      // MinValue 0 keeps both offsets and the item count from going negative, and ShowStepper adds
      // up and down arrows; each call returns a separate control.
      var ctrl = new NumericUpDownWithUnitParsing {ShowStepper = true,
        Width = m_edit_width,
        MaximumDecimalPlaces = m_edit_max_decimal_places,
        MaxLength = m_edit_max_length,
        MinValue = 0,
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.Always};

      return ctrl;
    }

    #endregion

    #region WebHelp
    /// <summary>
    /// Relative help topic path that OnHelp passes to RhinoHelp.Show.
    /// </summary>
    public string HelpUrl => @"options/selection_menu.htm";
    /// <summary>
    /// Reads through ViewModel, so like the callbacks it relies on DataContext holding the view
    /// model.
    /// </summary>
    public RhinoDoc Document => ViewModel.Document;
    #endregion
  }
}
