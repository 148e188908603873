/*
 * Builds an options page that edits the hidden, edge, silhouette and intersection line settings of
 * one display mode through a shared DisplayAttributesOptionsViewModel. The constructor keeps the
 * result of vm.Clone() for Cancel and creates controls bound to the view model through the data
 * context. It then lays them out in one section list inside a Scrollable and asks the view model
 * to display its data. Whenever the view model raises PropertyChanged with the name
 * "EnableDisableControls", the page recomputes which color rows are visible. For built-in modes it
 * also recomputes which rows differ from CopyDisplayModeDescription, and mirrors the overall
 * result onto the host's navigation text and the optional list item. Apply, Cancel (Windows only)
 * and Defaults push values out through ModifyViewportProperties with do_not_write_data cleared for
 * the call.
 */
using System;

using Eto.Drawing;
using Eto.Forms;

using Rhino.Display;
using Rhino.Commands;

using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Controls;
using static System.FormattableString;
using System.ComponentModel;
using static Rhino.UI.Internal.OptionsPages.DisplayAttributesOptionsViewModel;

namespace Rhino.UI.Internal.OptionsPages
{
  internal class LinesObjectsChildPage : Panel, IOptionsPage, IInternalOptionsPage
  {
    #region -- members --

    /// <summary>
    /// Each of the four line types gets the same set of fields: a color usage drop-down, a color
    /// swatch and a width stepper, plus the SettingsRow returned for each, kept so its Modified
    /// flag and visibility can be changed later.
    /// </summary>
    DropDown hidden_line_clor_usage_dd;
    SettingsRow hidden_line_clor_usage_row;
    ColorDrawable hidden_line_color;
    SettingsRow hidden_line_color_row;
    NumericUpDownWithUnitParsing hidden_line_thickness_stepper;
    SettingsRow hidden_line_thickness_row;
    DropDown edge_line_clor_usage_dd;
    SettingsRow edge_line_clor_usage_row;
    ColorDrawable edge_line_color;
    SettingsRow edge_line_color_row;
    NumericUpDownWithUnitParsing edge_line_thickness_stepper;
    SettingsRow edge_line_thickness_row;
    DropDown silhouette_line_clor_usage_dd;
    SettingsRow silhouette_line_clor_usage_row;
    ColorDrawable silhouette_line_color;
    SettingsRow silhouette_line_color_row;
    NumericUpDownWithUnitParsing silhouette_line_thickness_stepper;
    SettingsRow silhouette_line_thickness_row;
    DropDown intersection_line_clor_usage_dd;
    SettingsRow intersection_line_clor_usage_row;
    ColorDrawable intersection_line_color;
    SettingsRow intersection_line_color_row;
    NumericUpDownWithUnitParsing intersection_line_thickness_stepper;
    SettingsRow intersection_line_thickness_row;

    /// <summary>
    /// The live view model passed in by the caller; it is also the DataContext, so every binding in
    /// InitializeControls reads and writes it.
    /// </summary>
    readonly DisplayAttributesOptionsViewModel m_viewModel;
    readonly DisplayModeListItem m_list_item;
    /// <summary>
    /// Holds the object returned by vm.Clone() at construction; OnCancel replays it through
    /// ModifyViewportProperties.
    /// </summary>
    readonly DisplayAttributesOptionsViewModel RestoreViewModel;
    /// <summary>
    /// Set by RegisterControls and cleared by UnRegisterControls, so repeated calls to either one
    /// have no further effect.
    /// </summary>
    bool m_control_hook;

    #endregion -- members --

    #region -- properties --

    /// <summary>
    /// Read from the view model on every access, so it follows whatever DisplayModeDescription the
    /// view model currently holds.
    /// </summary>
    public Guid DisplayModeId => ViewModel.DisplayModeDescription.Id;

    public string Name { get; set; }

    public DisplayAttributesOptionsViewModel ViewModel => m_viewModel;

    #endregion -- properties --

    #region -- static header methods --

    /// <summary>
    /// The page is built by the host's factory delegate with the same vm and dmd; no list item is
    /// passed, so pages made this way have m_list_item null and only update the host's navigation
    /// text.
    /// </summary>
    public static OptionsPageHost NewHost(uint doc_sn, DisplayModeDescription dmd, DisplayAttributesOptionsViewModel vm) =>
      new OptionsPageHost(
        OptionsDialogPage.PageType.BuiltIn,
        Localization.LocalizeString("Lines", 4022),
        "Lines",
        Rhino.Resources.ResourceIds.Tabs_TabDisplaySvg,
        true,
        false,
        host => new LinesObjectsChildPage(host, vm, dmd));

    #endregion -- static header methods --

    #region -- public initialize methods --

    /// <summary>
    /// Order matters: the clone is taken before any control can write to vm, InitializeControls
    /// must create the controls before InitializeLayout wraps them in rows, and
    /// EnableDisableControls (called at the end of layout) needs those rows to exist.
    /// </summary>
    public LinesObjectsChildPage(OptionsPageHost host, DisplayAttributesOptionsViewModel vm, DisplayModeDescription dmd, DisplayModeListItem item = null)
    {
      Host = host;
      // Set before the controls are created so their BindDataContext bindings resolve against this
      // view model.
      DataContext = vm;
      RestoreViewModel = new DisplayAttributesOptionsViewModel();
      RestoreViewModel = (DisplayAttributesOptionsViewModel)vm.Clone();
      Name = "Lines";
      m_viewModel = vm;
      m_list_item = item;
      InitializeControls();
      InitializeLayout();
      RegisterControls();
      PopulateControls();
    }

    #endregion -- public initialize methods --

    #region -- private initialize methods --

    /// <summary>
    /// Binds each drop-down's items and selected index and each stepper's value to the matching
    /// view model properties; the color swatches are given a property-name string instead of a
    /// binding.
    /// </summary>
    void InitializeControls()
    {
      hidden_line_clor_usage_dd = new DropDown();
      hidden_line_clor_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.HiddenLineColorUsageDescriptions);
      hidden_line_clor_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.HiddenLineColorUsageIndex);

      // Uses the shared row padding from DisplayAttributesOptionsPage so swatch rows line up with
      // the other rows.
      hidden_line_color = new ColorDrawable("HiddenLineColorEto", -1, -1)
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        DrawOutline = true,
        FullWidth = true,
      };

      // Hidden line width accepts only whole pixels from 1 to 3, while the edge, silhouette and
      // intersection steppers below allow 1 to 10.
      hidden_line_thickness_stepper = new NumericUpDownWithUnitParsing(true)
      {
        MinValue = 1d,
        MaxValue = 3d,
        DecimalPlaces = 0,
      };
      hidden_line_thickness_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.HiddenLineThickness);


      edge_line_clor_usage_dd = new DropDown();
      edge_line_clor_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.EdgeLineColorUsageDescriptions);
      edge_line_clor_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.EdgeLineColorUsageIndex);

      edge_line_color = new ColorDrawable("EdgeLineColorEto", -1, -1)
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        DrawOutline = true,
        FullWidth = true,
      };

      edge_line_thickness_stepper = new NumericUpDownWithUnitParsing(true)
      {
        MinValue = 1d,
        MaxValue = 10d,
        DecimalPlaces = 0,
      };
      edge_line_thickness_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.EdgeLineThickness);

      silhouette_line_clor_usage_dd = new DropDown();
      silhouette_line_clor_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.SilhouetteLineColorUsageDescriptions);
      silhouette_line_clor_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.SilhouetteLineColorUsageIndex);

      silhouette_line_color = new ColorDrawable("SilhouetteLineColorEto", -1, -1)
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        DrawOutline = true,
        FullWidth = true,
      };

      silhouette_line_thickness_stepper = new NumericUpDownWithUnitParsing(true)
      {
        MinValue = 1d,
        MaxValue = 10d,
        DecimalPlaces = 0,
      };
      silhouette_line_thickness_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.SilhouetteLineThickness);


      intersection_line_clor_usage_dd = new DropDown();
      intersection_line_clor_usage_dd.BindDataContext(c => c.DataStore, (DisplayAttributesOptionsViewModel m) => m.IntersectionLineColorUsageDescriptions);
      intersection_line_clor_usage_dd.BindDataContext(c => c.SelectedIndex, (DisplayAttributesOptionsViewModel m) => m.IntersectionLineColorUsageIndex);

      intersection_line_color = new ColorDrawable("IntersectionLineColorEto", -1, -1)
      {
        Padding = new Padding(0, DisplayAttributesOptionsPage.RowTopBottomPadding),
        DrawOutline = true,
        FullWidth = true,
      };

      intersection_line_thickness_stepper = new NumericUpDownWithUnitParsing(true)
      {
        MinValue = 1d,
        MaxValue = 10d,
        DecimalPlaces = 0,
      };
      intersection_line_thickness_stepper.BindDataContext(c => c.Value, (DisplayAttributesOptionsViewModel m) => m.IntersectionLineThickness);
    }

    /// <summary>
    /// Adds one header, then three rows per line type in the order usage, color, width, with an
    /// empty full-width Label as a spacer between groups and none after the last one.
    /// </summary>
    void InitializeLayout()
    {
      var section_list = DisplayAttributesOptionsPage.NewSectionList();

      section_list.AddHeader(Localization.LocalizeString("Technical Line Type Settings", 4035));

      hidden_line_clor_usage_row = section_list.AddRow(Localization.LocalizeString("Hidden line color usage", 4023), hidden_line_clor_usage_dd);
      hidden_line_color_row = section_list.AddRow(Localization.LocalizeString("Hidden line color", 4024), hidden_line_color);
      hidden_line_thickness_row = section_list.AddRow(Localization.LocalizeString("Hidden line width (pixels)", 4025), hidden_line_thickness_stepper);
      section_list.AddFullRow(new Label());

      edge_line_clor_usage_row = section_list.AddRow(Localization.LocalizeString("Edge line color usage", 4026), edge_line_clor_usage_dd);
      edge_line_color_row = section_list.AddRow(Localization.LocalizeString("Edge line color", 4027), edge_line_color);
      edge_line_thickness_row = section_list.AddRow(Localization.LocalizeString("Edge line width (pixels)", 4028), edge_line_thickness_stepper);
      section_list.AddFullRow(new Label());


      silhouette_line_clor_usage_row = section_list.AddRow(Localization.LocalizeString("Silhouette line color usage", 4029), silhouette_line_clor_usage_dd);
      silhouette_line_color_row = section_list.AddRow(Localization.LocalizeString("Silhouette line color", 4030), silhouette_line_color);
      silhouette_line_thickness_row = section_list.AddRow(Localization.LocalizeString("Silhouette line width (pixels)", 4031), silhouette_line_thickness_stepper);
      section_list.AddFullRow(new Label());

      intersection_line_clor_usage_row = section_list.AddRow(Localization.LocalizeString("Intersection line color usage", 4032), intersection_line_clor_usage_dd);
      intersection_line_color_row = section_list.AddRow(Localization.LocalizeString("Intersection line color", 4033), intersection_line_color);
      intersection_line_thickness_row = section_list.AddRow(Localization.LocalizeString("Intersection line width (pixels)", 4034), intersection_line_thickness_stepper);

      section_list.Width = 1;

      // The section list goes inside a Scrollable so the rows can scroll when the page is shorter
      // than the list.
      Content = new Scrollable()
      {
        Content = section_list,
      };

      // Subscribed only after every row exists, because the handler sets row flags; the explicit
      // call then sets the initial visibility and modified state before the page is shown.
      m_viewModel.PropertyChanged += ViewModelChanged;
      EnableDisableControls();
    }

    #endregion -- private initialize methods --

    /// <summary>
    /// Reacts only to the property name "EnableDisableControls"; change notifications for
    /// individual values do not refresh the rows here.
    /// </summary>
    private void ViewModelChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName.Equals("EnableDisableControls"))
        EnableDisableControls();
    }

    /// <summary>
    /// Non-built-in modes always report unmodified. For built-in modes, the result is true if any
    /// of the twelve values differs from CopyDisplayModeDescription; for example, if only
    /// EdgeLineThickness went from 1 to 2, the conjunction is false and the method returns true.
    /// </summary>
    public bool CheckModified()
    {
      if (!m_viewModel.BuiltIn)
        return false;
      var modified = false;
      if (!(m_viewModel.CopyDisplayModeDescription.HiddenLineColorUsageIndex == m_viewModel.HiddenLineColorUsageIndex &&
        m_viewModel.CopyDisplayModeDescription.HiddenLineColorEto == m_viewModel.HiddenLineColorEto &&
        m_viewModel.CopyDisplayModeDescription.HiddenLineThickness == m_viewModel.HiddenLineThickness &&
        m_viewModel.CopyDisplayModeDescription.EdgeLineColorUsageIndex == m_viewModel.EdgeLineColorUsageIndex &&
        m_viewModel.CopyDisplayModeDescription.EdgeLineColorEto == m_viewModel.EdgeLineColorEto &&
        m_viewModel.CopyDisplayModeDescription.EdgeLineThickness == m_viewModel.EdgeLineThickness &&
        m_viewModel.CopyDisplayModeDescription.SilhouetteLineColorUsageIndex == m_viewModel.SilhouetteLineColorUsageIndex &&
        m_viewModel.CopyDisplayModeDescription.SilhouetteLineColorEto == m_viewModel.SilhouetteLineColorEto &&
        m_viewModel.CopyDisplayModeDescription.SilhouetteLineThickness == m_viewModel.SilhouetteLineThickness &&
        m_viewModel.CopyDisplayModeDescription.IntersectionLineColorUsageIndex == m_viewModel.IntersectionLineColorUsageIndex &&
        m_viewModel.CopyDisplayModeDescription.IntersectionLineColorEto == m_viewModel.IntersectionLineColorEto &&
        m_viewModel.CopyDisplayModeDescription.IntersectionLineThickness == m_viewModel.IntersectionLineThickness))
        modified = true;
      return modified;
    }


    /// <summary>
    /// Three steps. For built-in modes, each row's Modified flag is set from its own value compared
    /// against CopyDisplayModeDescription. Each color row's visibility follows its usage index. The
    /// page-level modified result is then pushed to the host and the list item.
    /// </summary>
    void EnableDisableControls()
    {
      if (m_viewModel.BuiltIn)
      {
        hidden_line_clor_usage_row.Modified = !(m_viewModel.CopyDisplayModeDescription.HiddenLineColorUsageIndex == m_viewModel.HiddenLineColorUsageIndex);
        hidden_line_color_row.Modified = !(m_viewModel.CopyDisplayModeDescription.HiddenLineColorEto == m_viewModel.HiddenLineColorEto);
        hidden_line_thickness_row.Modified = !(m_viewModel.CopyDisplayModeDescription.HiddenLineThickness == m_viewModel.HiddenLineThickness);

        edge_line_clor_usage_row.Modified = !(m_viewModel.CopyDisplayModeDescription.EdgeLineColorUsageIndex == m_viewModel.EdgeLineColorUsageIndex);
        edge_line_color_row.Modified = !(m_viewModel.CopyDisplayModeDescription.EdgeLineColorEto == m_viewModel.EdgeLineColorEto);
        edge_line_thickness_row.Modified = !(m_viewModel.CopyDisplayModeDescription.EdgeLineThickness == m_viewModel.EdgeLineThickness);


        silhouette_line_clor_usage_row.Modified = !(m_viewModel.CopyDisplayModeDescription.SilhouetteLineColorUsageIndex == m_viewModel.SilhouetteLineColorUsageIndex);
        silhouette_line_color_row.Modified = !(m_viewModel.CopyDisplayModeDescription.SilhouetteLineColorEto == m_viewModel.SilhouetteLineColorEto);
        silhouette_line_thickness_row.Modified = !(m_viewModel.CopyDisplayModeDescription.SilhouetteLineThickness == m_viewModel.SilhouetteLineThickness);


        intersection_line_clor_usage_row.Modified = !(m_viewModel.CopyDisplayModeDescription.IntersectionLineColorUsageIndex == m_viewModel.IntersectionLineColorUsageIndex);
        intersection_line_color_row.Modified = !(m_viewModel.CopyDisplayModeDescription.IntersectionLineColorEto == m_viewModel.IntersectionLineColorEto);
        intersection_line_thickness_row.Modified = !(m_viewModel.CopyDisplayModeDescription.IntersectionLineThickness == m_viewModel.IntersectionLineThickness);
      }

      // Runs for every mode, not only built-in ones: a usage index equal to
      // (int)LineColorUsage.CustomColor shows that swatch row, and any other index hides it.
      hidden_line_color_row.Visible = m_viewModel.HiddenLineColorUsageIndex == (int)LineColorUsage.CustomColor;
      edge_line_color_row.Visible = m_viewModel.EdgeLineColorUsageIndex == (int)LineColorUsage.CustomColor;
      silhouette_line_color_row.Visible = m_viewModel.SilhouetteLineColorUsageIndex == (int)LineColorUsage.CustomColor;
      intersection_line_color_row.Visible = m_viewModel.IntersectionLineColorUsageIndex == (int)LineColorUsage.CustomColor;

      // Runs after the row flags above are set; for non-built-in modes the result is discarded and
      // the page always counts as unmodified.
      var modified = DisplayAttributesOptionsPage.ModifiedValues(Content);
      if (!m_viewModel.BuiltIn)
        modified = false;

      if (Host != null)
      {
        if (modified)
        {
          // Modified pages get bold navigation text in blue, using a different RGB value when
          // Rhino runs in dark mode.
          Host.NavigationTextColor = Rhino.Runtime.HostUtils.RunningInDarkMode ? System.Drawing.Color.FromArgb(72, 137, 255) : System.Drawing.Color.Blue;
          Host.NavigationTextIsBold = true;
        }
        else
        {
          // Clears both the custom color and the bold text.
          Host.NavigationTextColor = System.Drawing.Color.Empty;
          Host.NavigationTextIsBold = false;
        }
      }
      // Null when the page was created through NewHost.
      if (m_list_item != null)
        m_list_item.Modified = modified;
    }
    private void RegisterControls()
    {
      if (!m_control_hook)
      {
        m_control_hook = true;
      }
    }

    private void UnRegisterControls()
    {
      if (m_control_hook)
      {
        m_control_hook = false;
      }
    }

    /// <summary>
    /// Runs once at construction and again on each OnShowPage, so the controls show the view
    /// model's data each time the page becomes visible.
    /// </summary>
    private void PopulateControls()
    {
      ViewModel.DisplayData();
    }

    #region IOptionsPage members

    OptionsPageHost Host { get; }

    public string HelpUrl { get { return "DocumentProperties/Display.htm"; } }

    /// <summary>
    /// Refreshes the data on every show and never refuses.
    /// </summary>
    public bool OnShowPage()
    {
      PopulateControls();
      return true;
    }

    public bool OnHidePage() { return true; }

    /// <summary>
    /// do_not_write_data is cleared only for the ModifyViewportProperties call with false as its
    /// second argument, then set back to true.
    /// </summary>
    public bool OnApply()
    {
      m_viewModel.do_not_write_data = false;
      m_viewModel.ModifyViewportProperties(null, false);
      m_viewModel.do_not_write_data = true;
      return true;
    }

    /// <summary>
    /// Does nothing outside Windows; on Windows it replays the construction-time clone through
    /// ModifyViewportProperties with true as its second argument.
    /// </summary>
    public void OnCancel()
    {
      if (ObjectProperties.HostUtilsRunningOn.Windows)
      {
        RestoreViewModel.do_not_write_data = false;
        RestoreViewModel.ModifyViewportProperties(null, true);
        RestoreViewModel.do_not_write_data = true;
      }
    }

    /// <summary>
    /// Does nothing unless BuiltInDefaults is set. The twelve values are copied from
    /// CopyDisplayModeDescription while do_not_write_data is true, then the flag is cleared and
    /// ModifyViewportProperties runs once. The flag is left false afterward, unlike in OnApply.
    /// </summary>
    public void OnDefaults()
    {
      if (!m_viewModel.BuiltInDefaults)
        return;
      m_viewModel.do_not_write_data = true;
      m_viewModel.HiddenLineColorUsageIndex = m_viewModel.CopyDisplayModeDescription.HiddenLineColorUsageIndex;
      m_viewModel.HiddenLineColorEto = m_viewModel.CopyDisplayModeDescription.HiddenLineColorEto;
      m_viewModel.HiddenLineThickness = m_viewModel.CopyDisplayModeDescription.HiddenLineThickness;
      m_viewModel.EdgeLineColorUsageIndex = m_viewModel.CopyDisplayModeDescription.EdgeLineColorUsageIndex;
      m_viewModel.EdgeLineColorEto = m_viewModel.CopyDisplayModeDescription.EdgeLineColorEto;
      m_viewModel.EdgeLineThickness = m_viewModel.CopyDisplayModeDescription.EdgeLineThickness;
      m_viewModel.SilhouetteLineColorUsageIndex = m_viewModel.CopyDisplayModeDescription.SilhouetteLineColorUsageIndex;
      m_viewModel.SilhouetteLineColorEto = m_viewModel.CopyDisplayModeDescription.SilhouetteLineColorEto;
      m_viewModel.SilhouetteLineThickness = m_viewModel.CopyDisplayModeDescription.SilhouetteLineThickness;
      m_viewModel.IntersectionLineColorUsageIndex = m_viewModel.CopyDisplayModeDescription.IntersectionLineColorUsageIndex;
      m_viewModel.IntersectionLineColorEto = m_viewModel.CopyDisplayModeDescription.IntersectionLineColorEto;
      m_viewModel.IntersectionLineThickness = m_viewModel.CopyDisplayModeDescription.IntersectionLineThickness;
      m_viewModel.do_not_write_data = false;
      m_viewModel.ModifyViewportProperties(null, true);
    }
    public void OnHelp()
    {
      RhinoHelp.Show("Options/View_Displaymode_Options.htm");
    }

    /// <summary>
    /// Always reports success without doing any work.
    /// </summary>
    public Result RunScript(RhinoDoc doc, RunMode mode) { return Result.Success; }
    #endregion // IOptionsPage members
  }
}
