/*
 * Builds the document-level Modeling Aids options page, whose controls are bound to one shared
 * ModelingAidsViewModel that reads and saves the settings. When RunningOnWindows is true, the page
 * shows only the grid-snap, object-snap and construction-plane panel, and Nudge, SmartTrack,
 * Cursor and Gumball become separate child pages. Otherwise all five appear as tabs of one
 * TabControl that share this view model. The options host calls OnShowPage to read settings into
 * the view model and push them into the controls, OnApply to save them and OnDefaults to restore
 * them. Off Windows, OnHidePage also saves every section, and RunScript saves after a successful
 * scripted run.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Controls;
using System;
using System.Globalization;
using static Rhino.UI.Internal.OptionsPages.ModelingAids.ModelingAidsViewModel;

namespace Rhino.UI.Internal.OptionsPages.ModelingAids
{
  class ModelingAidsPage : Panel, IOptionsPage, IHelp
  {
    /// <summary>
    /// Also set as the DataContext, so every BindDataContext expression on this page reads and
    /// writes this instance.
    /// </summary>
    ModelingAidsViewModel ViewModel;
    /// <summary>
    /// Stays null when RunningOnWindows is true. OnDefaults relies on that null to tell the
    /// single-panel layout from the tabbed one.
    /// </summary>
    TabControl m_ModelingAidsPanelMac;

    public string HelpUrl => "options/modeling_aids.htm";

    /// <summary>
    /// The view model is created once here and captured by the page factory lambda, so the page the
    /// host builds uses this instance. Each child host gets its own view model through its own
    /// NewHost(docSn) call.
    /// </summary>
    internal static OptionsPageHost NewHost(uint docSn)
    {
      var vm = new ModelingAidsViewModel(docSn);
      // Off Windows the child pages are null, because the same panels appear as tabs inside this
      // page instead.
      var childPages = RunningOnWindows ? new OptionsDialogPage[]
        {
          NudgePage.NewHost(docSn),
          SmartTrackPage.NewHost(docSn),
          CursorPage.NewHost(docSn),
          GumballPage.NewHost(docSn)
        } : null;
      return new OptionsPageHost(
        OptionsDialogPage.PageType.Document,
        Localization.LocalizeString("Modeling Aids", 5135),
        "Modeling Aids",
        Rhino.Resources.ResourceIds.ModelingAidsSvg,
        true,
        false,
        host => new ModelingAidsPage(vm),
        childPages);
    }

    public bool OnShowPage()
    {
      // On Windows this page reads only its own ModelAid section, since the other sections belong
      // to the separate child pages. The tabbed layout needs all sections.
      if (RunningOnWindows)
        ViewModel.ReadSettings(DialogIndex.ModelAid);
      else
        ViewModel.ReadSettings(DialogIndex.All);

      // Pushes the freshly read view-model values into the bound controls. Without this step the
      // controls would keep whatever they showed before.
      UpdateBindings(BindingUpdateMode.Destination);
      return true;
    }

    public bool OnHidePage()
    {
      // In the tabbed layout, hiding the page saves every section, so edits made in any tab are
      // kept.
      if (!RunningOnWindows)
        ViewModel.SaveSettings(DialogIndex.All);

      return true;
    }

    public bool OnApply()
    {
      if (RunningOnWindows)
        ViewModel.SaveSettings(DialogIndex.ModelAid);
      else
        ViewModel.SaveSettings(DialogIndex.All);

      return true;
    }

    public void OnCancel()
    {
      // Nothing to do.
    }

    public void OnDefaults()
    {
      // The tabbed case casts the selected tab index straight to DialogIndex, which relies on the
      // tab order lining up with the DialogIndex values. For example, with the Gumball tab
      // selected, index 4 restores (DialogIndex)4. Only the visible section is reset.
      if (m_ModelingAidsPanelMac == null)
        ViewModel.RestoreDefaults(DialogIndex.ModelAid);
      else
        ViewModel.RestoreDefaults((DialogIndex)m_ModelingAidsPanelMac.SelectedIndex);

      // Refreshes the controls so they show the restored defaults.
      UpdateBindings(BindingUpdateMode.Destination);
    }

    public void OnHelp()
    {
      RhinoHelp.Show(HelpUrl);
    }

    public Result RunScript(Rhino.RhinoDoc doc, RunMode mode)
    {
      // Settings are saved only when the scripted run returns Success. Any other result leaves the
      // stored settings untouched.
      var rc = ViewModel.ModelingAidsRunScript(doc, mode);
      if (Result.Success == rc)
        ViewModel.SaveSettings(DialogIndex.All);

      return rc;
    }

    /// <summary>
    /// Every tab page receives the same view model. The Snaps tab is built by ModelingAidsPanel and
    /// binds through the DataContext it inherits from this page.
    /// </summary>
    internal TabControl ModelingAidsPanelMac(ModelingAidsViewModel vm)
    {
      return new TabControl
      {
        Pages =
        {
          new TabPage(ModelingAidsPanel()) { Text = Localization.LocalizeString("Snaps", 5136) },
          new TabPage(new NudgePage(vm)) { Text = Localization.LocalizeString("Nudge", 5137) },
          new TabPage(new SmartTrackPage(vm)) { Text = Localization.LocalizeString("SmartTrack and Guides", 5138) },
          new TabPage(new CursorPage(vm)) { Text = Localization.LocalizeString("Cursor Tooltips", 5139) },
          new TabPage(new GumballPage(vm)) { Text = Localization.LocalizeString("Gumball", 5140) }
        }
      };
    }

    public ModelingAidsPage(ModelingAidsViewModel vm)
    {
      // Child controls inherit this DataContext, and it is what all the bindings in
      // ModelingAidsPanel resolve against.
      DataContext = ViewModel = vm;
      if (RunningOnWindows)
      {
        this.Content = ModelingAidsPanel();
      }
      else
      {
        m_ModelingAidsPanelMac = ModelingAidsPanelMac(vm);
        this.Content = m_ModelingAidsPanelMac;
      }
    }

    /// <summary>
    /// Stacks three titled sections: grid snap, object snaps and construction planes. Each section
    /// is an indented layout with the view model's dialog spacing.
    /// </summary>
    RhinoPanelTableLayout ModelingAidsPanel()
    {
      var mainLayout = new RhinoPanelTableLayout();

      mainLayout.Rows.Add(new TableRow(new LabelSeparator { Text = Localization.LocalizeString("Grid snap", 5141) }));

      var layout = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.PropertiesPage);
      layout.Spacing = ModelingAidsViewModel.DialogSpacing;


      var gridSnap = new CheckBox { Text = Localization.LocalizeString("Grid snap on", 5142) };
      gridSnap.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.GridSnap);
      layout.Rows.Add(new TableRow(gridSnap));

      var ortho = new CheckBox { Text = Localization.LocalizeString("Ortho snap every", 5143) };
      ortho.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.Ortho);

      // Steps in tenths and shows one decimal place. InvariantCulture makes the stepper use a
      // period as the decimal separator in every locale.
      var orthoAngle = new NumericStepper
      {
        Increment = 0.1,
        DecimalPlaces = 1,
        Width = ModelingAidsViewModel.NumberWidth,
        CultureInfo = CultureInfo.InvariantCulture
      };
      // Bound to OrthoDegrees on the view model itself, unlike the checkboxes, which bind through
      // ModelAidsState.
      orthoAngle.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.OrthoDegrees);


      // The ortho checkbox sits beside the angle stepper and its unit label.
      layout.Rows.Add(new TableRow(
        new TableCell(
          new TableLayout
          {
            Padding = Padding.Empty,
            Spacing = new Size(5, 0),
            Rows =
            {
              new TableRow(ortho, orthoAngle, new Label { Text = Localization.LocalizeString("degrees", 5144) }),
              null
            }
          })));

      var orthoZ = new CheckBox { Text = Localization.LocalizeString("Ortho snap to CPlane Z", 5145) };
      orthoZ.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.OrthoUseZ);
      layout.Rows.Add(new TableRow(orthoZ));

      var planar = new CheckBox { Text = Localization.LocalizeString("Planar mode on", 5146) };
      planar.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.Planar);
      layout.Rows.Add(new TableRow(planar));

      // In an Eto TableLayout, a null row is an empty row that takes up the spare height, so the
      // checkboxes stay packed at the top.
      layout.Rows.Add(null);


      mainLayout.Rows.Add(layout);
      mainLayout.Rows.Add(new TableRow(new LabelSeparator { Text = Localization.LocalizeString("Object snaps", 5147) }));

      var layout2 = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.PropertiesPage);
      layout2.Spacing = ModelingAidsViewModel.DialogSpacing;


      var disable = new CheckBox { Text = Localization.LocalizeString("Disable object snaps", 5148) };
      // Bound to DisableOsnaps on the view model rather than a ModelAidsState flag.
      disable.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.DisableOsnaps);
      layout2.Rows.Add(new TableRow(disable));

      var projectToCPlane = new CheckBox { Text = Localization.LocalizeString("Project object snaps to CPlane", 5149) };
      projectToCPlane.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.ProjectSnapToCPlane);
      layout2.Rows.Add(new TableRow(projectToCPlane));

      var projectToCPlaneInPlanes = new CheckBox { Text = Localization.LocalizeString("Project object snaps to CPlane in plan parallel views", 5150) };
      projectToCPlaneInPlanes.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.ProjectToCPlaneInPlanParallelViews);
      layout2.Rows.Add(new TableRow(projectToCPlaneInPlanes));

      var snapLocked = new CheckBox { Text = Localization.LocalizeString("Snap to locked objects", 5151) };
      snapLocked.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.SnapToLocked);
      layout2.Rows.Add(new TableRow(snapLocked));

      var snapOccluded = new CheckBox { Text = Localization.LocalizeString("Snap to occluded objects", 5152) };
      snapOccluded.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.SnapToOccluded);
      layout2.Rows.Add(new TableRow(snapOccluded));

      var snapFiltered = new CheckBox { Text = Localization.LocalizeString("Snap to filtered objects", 5153) };
      snapFiltered.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.SnapToFiltered);
      layout2.Rows.Add(new TableRow(snapFiltered));

      var onlySelected = new CheckBox { Text = Localization.LocalizeString("Only snap to selected objects", 5154) };
      onlySelected.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.OnlySnapToSelected);
      layout2.Rows.Add(new TableRow(onlySelected));

      var meshSnap = new CheckBox { Text = Localization.LocalizeString("Near, Mid, Int and Perp snap to mesh objects", 5155) };
      meshSnap.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.NearMidIntPerpSnapToMeshes);
      layout2.Rows.Add(new TableRow(meshSnap));

      var apparentIntersection = new CheckBox { Text = Localization.LocalizeString("Use apparent intersections", 5156) };
      apparentIntersection.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.ExtendToApparentIntersection);
      layout2.Rows.Add(new TableRow(apparentIntersection));

      var approxSnaps = new CheckBox { Text = Localization.LocalizeString("Center snap to approximate arcs, circles and ellipses", 5157) };
      approxSnaps.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.CenterSnapToApproximations);
      layout2.Rows.Add(new TableRow(approxSnaps));


      var highlightSnaps = new CheckBox { Text = Localization.LocalizeString("Object snap highlight", 5158) };
      highlightSnaps.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.EnableOsnapHighlight);
      layout2.Rows.Add(new TableRow(highlightSnaps));


      // Increment 1 with the default of zero decimal places keeps the snap radius in whole pixels.
      // The digitizer radius steps in tenths.
      var snapRadius = new NumericStepper { Increment = 1f, Width = ModelingAidsViewModel.NumberWidth, CultureInfo = CultureInfo.InvariantCulture };
      snapRadius.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.OsnapPickboxRadius);
      var digitizerSnapRadius = new NumericStepper { Increment = 0.1, DecimalPlaces = 1, Width = ModelingAidsViewModel.NumberWidth, CultureInfo = CultureInfo.InvariantCulture };
      digitizerSnapRadius.ValueBinding.BindDataContext((ModelingAidsViewModel m) => m.ModelAidsState.DigitizerOsnapPickboxRadius);

      // The digitizer radius row is added only when RunningOnWindows is true. Otherwise that slot
      // is a null row, and the final null row absorbs leftover space.
      layout2.Rows.Add(new TableRow(
        new TableCell(
          new TableLayout
          {
            Padding = Padding.Empty,
            Spacing = new Size(5, 0),
            Rows =
            {
              new TableRow(new Label { Text = Localization.LocalizeString("Snap radius:", 4732) }, snapRadius, new Label { Text = Localization.LocalizeString("pixels", 5159) }),
              RunningOnWindows ? new TableRow(new Label { Text = Localization.LocalizeString("Digitizer snap radius:", 5330) }, digitizerSnapRadius, new Label { Text = Localization.LocalizeString("units", 5160) }) : null,

              null
            }
          })));

      mainLayout.Rows.Add(layout2);
      mainLayout.Rows.Add(new TableRow(new LabelSeparator { Text = Localization.LocalizeString("Construction Planes", 5161) }));
      var layout3 = new RhinoIndentedTableLayout(RhinoLayout.SpacingType.PropertiesPage);
      layout3.Spacing = ModelingAidsViewModel.DialogSpacing;

      var radioOptions = new RadioButtonList();
      radioOptions.Items.Add(Localization.LocalizeString("Standard construction planes", 5162));
      radioOptions.Items.Add(Localization.LocalizeString("Universal construction planes", 5163));
      radioOptions.Orientation = Orientation.Vertical;
      // The selected index maps directly onto UniversalConstructionPlaneMode: 0 for standard and 1
      // for universal construction planes, in the order the items were added.
      radioOptions.SelectedIndexBinding.BindDataContext((ModelingAidsViewModel m) => m.UniversalConstructionPlaneMode);

      layout3.Rows.Add(radioOptions);

      var OneView = new CheckBox { Text = Localization.LocalizeString("OneView on", 5653)};
      // Bound to OneViewEnabled on the view model.
      OneView.CheckedBinding.BindDataContext((ModelingAidsViewModel m) => m.OneViewEnabled);
      layout3.Rows.Add(new TableRow(OneView));

      mainLayout.Rows.Add(layout3);

      return mainLayout;
    }
  }
}
