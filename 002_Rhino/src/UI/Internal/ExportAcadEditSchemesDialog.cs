/*
 * Builds a modal editor for the view model's AutoCAD export schemes. The editor has a scheme
 * picker, General and Curves tabs, a vertical stack of scheme-management buttons and a Help/Close
 * row. Almost every control binds to a property of the ExportAcadUIViewModel given as DataContext,
 * so edits go straight into the view model's current option. The scheme picker and the version
 * picker both call RefreshCurveTabDropDowns, because the five curve-mode lists depend on the
 * current option's version. Scheme actions run on the view model first and then reload the scheme
 * picker from the view model's options table.
 */
#pragma warning disable 1587

using Eto;
using Eto.Forms;
using Eto.Drawing;

using Rhino.FileIO;
using Rhino.UI;
using Rhino.UI.Controls;

using System;


namespace Rhino.UI.Internal
{
  /// <summary>
  /// Export schemes EditDialog.
  /// </summary>
  class ExportAcadEditSchemesDialog : Dialog
  {
    /// <summary>
    /// The view model is assigned to DataContext before any control is created. This lets every
    /// BindDataContext call below resolve against it once the control sits in this dialog's tree.
    /// </summary>
    public ExportAcadEditSchemesDialog(ExportAcadUIViewModel vm)
    {
      DataContext = AcadViewModel = vm;

      m_dropdown = new DropDown();
      // The picker shows the view model's options table directly. Its SelectedIndex is bound to
      // UIOptionIndex, so picking an entry changes which scheme is current.
      m_dropdown.DataStore = vm.UIDwgOptionsTable;
      m_dropdown.SelectedIndexBinding.BindDataContext((ExportAcadUIViewModel m) => m.UIOptionIndex);
      // A newly selected scheme may carry a different version, so the curve dropdowns are
      // resynchronized. This handler is attached before the tabs exist, which is why
      // RefreshCurveTabDropDowns returns early when those dropdowns are still null.
      m_dropdown.SelectedIndexChanged += (sender, e) => RefreshCurveTabDropDowns();

      Title = Localization.LocalizeString("AutoCAD Export Schemes", 1352);


      // Rows from top to bottom are: a labelled separator, the scheme picker, the tabs beside the
      // button stack, and the dialog buttons. ScaleHeight on the tabs row gives it all spare
      // height when the dialog is resized.
      Content = new RhinoDialogTableLayout(false)
      {
        Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog),
        Rows =
        {
          new LabelSeparator { Text = Localization.LocalizeString("Export Scheme", 4092)},
          new TableLayout { Rows = { new TableRow(m_dropdown, null) } },
          new TableRow(new TableLayout
          {
              Spacing = new Size(5,0),
              Rows =
              {
                  new TableRow(new TableCell(Tabs(), true), ButtonStack())
              }
          }) {ScaleHeight=true},
          DialogButtons()
        }
      };

      // Rhino look
      this.UseRhinoStyle();
    }

    /// <summary>
    /// This holds the same object as DataContext. It is read directly when item lists and current
    /// indices are needed outside a binding.
    /// </summary>
    ExportAcadUIViewModel AcadViewModel { get; }

    /// <summary>
    /// These five are created by ResetCurveTabDropDowns and kept, so RefreshCurveTabDropDowns can
    /// refill them in place. They stay null until CurveTab has run.
    /// </summary>
    DropDown m_linesDropDown;
    DropDown m_arcsDropDown;
    DropDown m_polylinesDropDown;
    DropDown m_curvesDropDown;
    DropDown m_polycurvesDropDown;

    DropDown VersionDropDown()
    {
      var dd = new DropDown();
      var versions = ExportAcadUIViewModel.VersionsList();
      // Each item gets the display name as text and the enum's ToString as key. The binding below
      // moves only SelectedIndex, so a position in VersionsList is what AcadVersionDropdownIndex
      // receives.
      for (int i = 0; i < versions.Count; i++)
      {
        dd.Items.Add(ExportAcadUIViewModel.VersionUIName(versions[i]), versions[i].ToString());
      }

      dd.SelectedIndexBinding.BindDataContext((ExportAcadUIViewModel m) => m.AcadVersionDropdownIndex);
      // Changing the version changes which curve modes exist, so the Curves tab lists are refilled
      // against the new version.
      dd.SelectedIndexChanged += (sender, e) => RefreshCurveTabDropDowns();
      return dd;
    }

    DropDown SaveSurfacesAsDropDown()
    {
      var dd = new DropDown();
      var r = ExportAcadUIViewModel.ExportSurfaceModeAsList();
      // Same pattern as the version list: item order from ExportSurfaceModeAsList defines the
      // meaning of ExportSurfaceModeDropdownIndex. Unlike the curve lists, this list does not
      // depend on the version and is never refilled.
      for (int i = 0; i < r.Count; i++)
      {
        dd.Items.Add(ExportAcadUIViewModel.ExportSurfaceModeUIName(r[i]), r[i].ToString());
      }

      dd.SelectedIndexBinding.BindDataContext((ExportAcadUIViewModel m) => m.ExportSurfaceModeDropdownIndex);
      return dd;
    }

    DropDown SaveMeshesAsDropDown()
    {
      var dd = new DropDown();
      var r = ExportAcadUIViewModel.ExportMeshModeAsList();
      // Filled once from ExportMeshModeAsList. The bound ExportMeshModeDropdownIndex is a position
      // in that list.
      for (int i = 0; i < r.Count; i++)
      {
        dd.Items.Add(ExportAcadUIViewModel.ExportMeshModeUIName(r[i]), r[i].ToString());
      }

      dd.SelectedIndexBinding.BindDataContext((ExportAcadUIViewModel m) => m.ExportMeshModeDropdownIndex);
      return dd;
    }


    DropDown ProjectDropDown()
    {
      var dd = new DropDown();
      // Filled once from FlattenModeAsList. The bound FlattenModeDropdownIndex indexes into that
      // order.
      var r = ExportAcadUIViewModel.FlattenModeAsList();
      for (int i = 0; i < r.Count; i++)
      {
        dd.Items.Add(ExportAcadUIViewModel.FlattenModeUIName(r[i]), r[i].ToString());
      }

      dd.SelectedIndexBinding.BindDataContext((ExportAcadUIViewModel m) => m.FlattenModeDropdownIndex);
      return dd;
    }

    RadioButtonList ExportLayerRadioList()
    {
      var dd = new RadioButtonList();
      dd.Orientation = Orientation.Vertical;
      dd.Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog);
      // The two items map to FullLayerPathIndex 0 and 1 in the order added. Swapping these lines
      // would swap their meaning.
      dd.Items.Add(Localization.LocalizeString("Export full layer paths (Parent$Child)", 1320));
      dd.Items.Add(Localization.LocalizeString("Export layer names only (Child)", 1321));
      dd.SelectedIndexBinding.BindDataContext((ExportAcadUIViewModel m) => m.FullLayerPathIndex);
      return dd;
    }

    RadioButtonList ColorRadioList()
    {
      var dd = new RadioButtonList();
      dd.Orientation = Orientation.Vertical;
      dd.Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog);
      // Index 0 is the AutoCAD index choice and index 1 is RGB, as bound to ColorMethodIndex. The
      // localization ids are out of order, but the visible order is what the index follows.
      dd.Items.Add(Localization.LocalizeString("Color by AutoCAD index", 1323));
      dd.Items.Add(Localization.LocalizeString("Color by RGB", 1322));
      dd.SelectedIndexBinding.BindDataContext((ExportAcadUIViewModel m) => m.ColorMethodIndex);
      return dd;
    }

    RadioButtonList RhinoColorRadioList()
    {
      var dd = new RadioButtonList();
      dd.Orientation = Orientation.Vertical;
      dd.Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog);
      // Index 0 selects display colors and index 1 selects print colors for ColorUseMethodIndex.
      dd.Items.Add(Localization.LocalizeString("Use Rhino display colors for dwg colors",3535));
      dd.Items.Add(Localization.LocalizeString("Use Rhino print colors for dwg colors", 3536));
      dd.SelectedIndexBinding.BindDataContext((ExportAcadUIViewModel m) => m.ColorUseMethodIndex);
      return dd;
    }

    RadioButtonList NormalRadioList()
    {
      var dd = new RadioButtonList();
      dd.Orientation = Orientation.Vertical;
      dd.Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog);
      // Index 0 preserves normals and index 1 flips them to +Z via PreserveArcNormalsIndex.
      dd.Items.Add(Localization.LocalizeString("Preserve arc normals", 1324));
      dd.Items.Add(Localization.LocalizeString("Flip arc normals to +Z", 1325));
      dd.SelectedIndexBinding.BindDataContext((ExportAcadUIViewModel m) => m.PreserveArcNormalsIndex);
      return dd;
    }

    TabPage GeneralTab()
    {
      var entitiesOnly = new CheckBox
      {
        Text = Localization.LocalizeString("Entities only", 4082),
      };
      entitiesOnly.CheckedBinding.BindDataContext((ExportAcadUIViewModel m) => m.EntitiesOnly);
      // Besides its checked state, the control's Enabled is driven by EntitiesOnlyEnabled. The
      // view model can therefore lock this option, for example when the chosen version does not
      // allow it.
      entitiesOnly.BindDataContext(c => c.Enabled, (ExportAcadUIViewModel m) => m.EntitiesOnlyEnabled);

      var useLWPolylines = new CheckBox
      {
        Text = Localization.LocalizeString("Use LWPolylines when possible", 1327)
      };
      // This binds through CurrentOption. The checkbox edits whichever option object the view
      // model exposes at that moment, not a copy kept by the dialog.
      useLWPolylines.CheckedBinding.BindDataContext((ExportAcadUIViewModel m) => m.CurrentOption.UseLWPolylines);

      var writeThickCurves = new CheckBox
      {
        Text = Localization.LocalizeString("Use curves with thickness when possible", 4083)
      };
      writeThickCurves.CheckedBinding.BindDataContext((ExportAcadUIViewModel m) => m.CurrentOption.WriteThickCurves);
      // Enabled follows ThickCurvesEnabled, so this box can be disabled while still showing the
      // stored value.
      writeThickCurves.BindDataContext(c => c.Enabled, (ExportAcadUIViewModel m) => m.ThickCurvesEnabled);

      var explodeHatches = new CheckBox
      {
        Text = Localization.LocalizeString("Explode hatches into lines and points", 5652)
      };
      explodeHatches.CheckedBinding.BindDataContext((ExportAcadUIViewModel m) => m.CurrentOption.ExplodeHatches);

      var savePreviewImage = new CheckBox
      {
        Text = LOC.STR("Save preview image")
      };
      savePreviewImage.CheckedBinding.BindDataContext((ExportAcadUIViewModel m) => m.CurrentOption.SavePreviewImage);
      
      // The inner two-column table holds the labelled pickers. The radio lists and checkboxes
      // follow as single-cell rows in the outer table.
      return new TabPage
      {
        Text = Localization.LocalizeString("General", 1328),
        Content = new Panel
        {
          Content = new RhinoDialogTableLayout(false)
          {
            Rows =
            {
              new RhinoDialogTableLayout(true) {
                Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog),
                Rows =
                {
                  new TableRow(new Label { Text = Localization.LocalizeString("AutoCAD version", 4084), VerticalAlignment = VerticalAlignment.Center }, VersionDropDown()),
                  new TableRow(null, entitiesOnly),
                  new TableRow(new Label { Text = "", Height = 8}),
                  new TableRow(new Label { Text = Localization.LocalizeString("Export surfaces as", 4085), VerticalAlignment = VerticalAlignment.Center }, SaveSurfacesAsDropDown()),
                  new TableRow(new Label { Text = Localization.LocalizeString("Export meshes as", 4086),VerticalAlignment = VerticalAlignment.Center }, SaveMeshesAsDropDown()),
                  new TableRow(new Label { Text = "", Height = 8}),
                  new TableRow(new Label { Text = Localization.LocalizeString("Project to planes", 4087), VerticalAlignment = VerticalAlignment.Center }, ProjectDropDown()),
                  new TableRow(new Label { Text = "", Height = 8})
                }
              },
              new TableRow(ExportLayerRadioList(),null),
              new TableRow(new Label { Text = "", Height = 5}),
              new TableRow(ColorRadioList(),null),
              new TableRow(new Label { Text = "", Height = 5}),
              new TableRow(RhinoColorRadioList(),null),
              new TableRow(new Label { Text = "", Height = 5}),
              new TableRow(NormalRadioList(),null),
              new TableRow(new Label { Text = "", Height = 5}),
              new TableRow(useLWPolylines,null),
              new TableRow(writeThickCurves,null),
              new TableRow(explodeHatches,null),
              new TableRow(savePreviewImage,null),
              // spacer
              null
            }
          }
        }
      };
    }

    /// <summary>
    /// Unlike the General tab pickers, the five curve-mode builders take their lists from the
    /// current option's version at creation time. They are built only through
    /// ResetCurveTabDropDowns.
    /// </summary>
    DropDown LinesDropDown()
    {
      var dd = new DropDown();
      var r = ExportAcadUIViewModel.ExportLineModeAsList(AcadViewModel.CurrentOption.Version);
      for (int i = 0; i < r.Count; i++)
      {
        dd.Items.Add(ExportAcadUIViewModel.ExportLineModeUIName(r[i]), r[i].ToString());
      }

      // After construction this dropdown's items are kept in step by RefillDropDown rather than
      // rebuilt, so this binding stays attached to the same control.
      dd.SelectedIndexBinding.BindDataContext((ExportAcadUIViewModel m) => m.ExportLineModeDropdownIndex);
      return dd;
    }

    DropDown ArcsDropDown()
    {
      var dd = new DropDown();
      // The arc modes offered depend on CurrentOption.Version read at this moment.
      var r = ExportAcadUIViewModel.ExportArcModeAsList(AcadViewModel.CurrentOption.Version);
      for (int i = 0; i < r.Count; i++)
      {
        dd.Items.Add(ExportAcadUIViewModel.ExportArcModeUIName(r[i]), r[i].ToString());
      }

      dd.SelectedIndexBinding.BindDataContext((ExportAcadUIViewModel m) => m.ExportArcModeDropdownIndex);
      return dd;
    }

    DropDown PolylinesDropDown()
    {
      var dd = new DropDown();
      // The polyline modes are read for the version current at build time. Later changes go
      // through RefreshCurveTabDropDowns.
      var r = ExportAcadUIViewModel.ExportPolylineModeAsList(AcadViewModel.CurrentOption.Version);
      for (int i = 0; i < r.Count; i++)
      {
        dd.Items.Add(ExportAcadUIViewModel.ExportPolylineModeUIName(r[i]), r[i].ToString());
      }

      dd.SelectedIndexBinding.BindDataContext((ExportAcadUIViewModel m) => m.ExportPolylineModeDropdownIndex);
      return dd;
    }

    DropDown CurvesDropDown()
    {
      var dd = new DropDown();
      // Spline modes feed the "Curves" row; the view model names them ExportSplineMode.
      var r = ExportAcadUIViewModel.ExportSplineModeAsList(AcadViewModel.CurrentOption.Version);
      for (int i = 0; i < r.Count; i++)
      {
        dd.Items.Add(ExportAcadUIViewModel.ExportSplineModeUIName(r[i]), r[i].ToString());
      }

      dd.SelectedIndexBinding.BindDataContext((ExportAcadUIViewModel m) => m.ExportSplineModeDropdownIndex);
      return dd;
    }

    DropDown PolyCurvesDropDown()
    {
      var dd = new DropDown();
      // Polycurve modes for the build-time version. This is the last dropdown assigned in
      // ResetCurveTabDropDowns, which the null check in RefreshCurveTabDropDowns relies on.
      var r = ExportAcadUIViewModel.ExportPolycurveModeAsList(AcadViewModel.CurrentOption.Version);
      for (int i = 0; i < r.Count; i++)
      {
        dd.Items.Add(ExportAcadUIViewModel.ExportPolycurveModeUIName(r[i]), r[i].ToString());
      }

      dd.SelectedIndexBinding.BindDataContext((ExportAcadUIViewModel m) => m.ExportPolycurveModeDropdownIndex);
      return dd;
    }

    /// <summary>
    /// The curve dropdowns are built once, when the Curves tab is created, and their item lists
    /// depend on CurrentOption.Version at that moment. Switching version or scheme afterwards
    /// refills their items through RefreshCurveTabDropDowns, so they keep matching the bound index.
    /// </summary>
    void ResetCurveTabDropDowns()
    {
      // The order matters: m_polycurvesDropDown is assigned last. Once it is non-null, all five
      // fields have been assigned.
      m_linesDropDown = LinesDropDown();
      m_arcsDropDown = ArcsDropDown();
      m_polylinesDropDown = PolylinesDropDown();
      m_curvesDropDown = CurvesDropDown();
      m_polycurvesDropDown = PolyCurvesDropDown();
    }

    void RefreshCurveTabDropDowns()
    {
      // Version and scheme events can fire while the General tab or the scheme picker is being
      // built, before CurveTab has created the dropdowns. In that case nothing is refilled.
      if (m_polycurvesDropDown == null)
        return;
      // The version is read once so all five lists are refilled against the same version. Each
      // gets the view model's current index for that mode.
      var version = AcadViewModel.CurrentOption.Version;
      RefillDropDown(m_linesDropDown, ExportAcadUIViewModel.ExportLineModeAsList(version), ExportAcadUIViewModel.ExportLineModeUIName, AcadViewModel.ExportLineModeDropdownIndex);
      RefillDropDown(m_arcsDropDown, ExportAcadUIViewModel.ExportArcModeAsList(version), ExportAcadUIViewModel.ExportArcModeUIName, AcadViewModel.ExportArcModeDropdownIndex);
      RefillDropDown(m_polylinesDropDown, ExportAcadUIViewModel.ExportPolylineModeAsList(version), ExportAcadUIViewModel.ExportPolylineModeUIName, AcadViewModel.ExportPolylineModeDropdownIndex);
      RefillDropDown(m_curvesDropDown, ExportAcadUIViewModel.ExportSplineModeAsList(version), ExportAcadUIViewModel.ExportSplineModeUIName, AcadViewModel.ExportSplineModeDropdownIndex);
      RefillDropDown(m_polycurvesDropDown, ExportAcadUIViewModel.ExportPolycurveModeAsList(version), ExportAcadUIViewModel.ExportPolycurveModeUIName, AcadViewModel.ExportPolycurveModeDropdownIndex);
    }

    /// <summary>
    /// The lists of all versions share their leading items, so items are only added or removed at
    /// the end, around a selection that stays valid. Clearing would pass index -1 to the view model.
    /// </summary>
    void RefillDropDown<T>(DropDown dd, System.Collections.Generic.IList<T> modes, Func<T, string> uiName, int index)
    {
      // Trace: with 3 items in the dropdown and 5 modes, items 3 and 4 are appended, the index is
      // set, and the while loop does nothing. With 5 items and 3 modes, nothing is appended, the
      // index (expected below 3) is set first, then RemoveAt(3) runs twice until 3 items remain.
      for (var i = dd.Items.Count; i < modes.Count; i++)
        dd.Items.Add(uiName(modes[i]), modes[i].ToString());
      // The selection is set before trimming, so removing items at the end does not disturb a
      // selection that is already inside the shorter list.
      dd.SelectedIndex = index;
      while (dd.Items.Count > modes.Count)
        dd.Items.RemoveAt(modes.Count);
    }

    TabPage CurveTab()
    {
      // Wrapping the numeric box in a row with a trailing empty cell lets that cell take the spare
      // width, so the box keeps its fixed width of 50.
      TableLayout Numeric(Control box)
      {
        var layout = new TableLayout()
        {
          Rows= { new TableRow(box, null) }
        };
        return layout;
      }
      // Vertically centred labels line up with the dropdowns in the same row.
      Label RowLabel(string text)
      {
        var label = new Label
        {
          Text = text,
          VerticalAlignment = VerticalAlignment.Center
        };

        return label;
      }

      // This must run before the layout below, which places the five m_ fields into table rows.
      // Otherwise the cells would receive null controls.
      ResetCurveTabDropDowns();

      var maxAngleCheck = new CheckBox { Text = Localization.LocalizeString("Maximum angle", 4088) };
      maxAngleCheck.CheckedBinding.BindDataContext((ExportAcadUIViewModel m) => m.CurrentOption.CurveUseMaxAngle);
      // Each tessellation value has its own checkbox bound to a Use flag and a numeric box bound
      // to the value on CurrentOption. No stepper is shown, the width is 50 and up to 5 decimal
      // places are allowed.
      var maxAngle = new NumericUpDownWithUnitParsing(true) { ShowStepper = false };
      maxAngle.ValueBinding.BindDataContext((ExportAcadUIViewModel m) => m.CurrentOption.CurveMaxAngleDegrees);
      maxAngle.Width = 50;
      maxAngle.MaximumDecimalPlaces = 5;

      var chordCheck = new CheckBox { Text = Localization.LocalizeString("Chord height", 4089) };
      chordCheck.CheckedBinding.BindDataContext((ExportAcadUIViewModel m) => m.CurrentOption.CurveUseChordHeight);
      var chord = new NumericUpDownWithUnitParsing(true) { ShowStepper = false };
      chord.ValueBinding.BindDataContext((ExportAcadUIViewModel m) => m.CurrentOption.CurveChordHeight);
      chord.Width = 50;
      chord.MaximumDecimalPlaces = 5;

      var segmentCheck = new CheckBox { Text = Localization.LocalizeString("Segment length", 4090) };
      segmentCheck.CheckedBinding.BindDataContext((ExportAcadUIViewModel m) => m.CurrentOption.CurveUseSegmentLength);
      var segment = new NumericUpDownWithUnitParsing(true) { ShowStepper = false };
      segment.ValueBinding.BindDataContext((ExportAcadUIViewModel m) => m.CurrentOption.CurveSegmentLength);
      segment.Width = 50;
      segment.MaximumDecimalPlaces = 5;
      
      var explodePolycurves = new CheckBox { Text = Localization.LocalizeString("Explode polycurves", 4446) };
      explodePolycurves.CheckedBinding.BindDataContext((ExportAcadUIViewModel m) => m.CurrentOption.SplitPolycurves);
      var splitSplines = new CheckBox { Text = Localization.LocalizeString("Split curves at kinks", 4447) };
      splitSplines.CheckedBinding.BindDataContext((ExportAcadUIViewModel m) => m.CurrentOption.SplitSplines);

      var simplifyLinesAndArcsCheck = new CheckBox { Text = Localization.LocalizeString("Simplify lines && arcs", 4448) };
      simplifyLinesAndArcsCheck.CheckedBinding.BindDataContext((ExportAcadUIViewModel m) => m.CurrentOption.Simplify);
      var simplifyTolerance = new NumericUpDownWithUnitParsing(true) { ShowStepper = false };
      simplifyTolerance.ValueBinding.BindDataContext((ExportAcadUIViewModel m) => m.CurrentOption.SimplifyTolerance);
      simplifyTolerance.Width = 50;
      simplifyTolerance.MaximumDecimalPlaces = 5;

      var simplifyToleranceLabel = new Label { Text = Localization.LocalizeString("Simplify tolerance", 1342) };

      // Enabling follows every later change of Checked, whether from the user or from the binding
      // when another scheme is selected. Only the tolerance label and box change; the stored
      // SimplifyTolerance is left alone.
      simplifyLinesAndArcsCheck.CheckedChanged += (sender, e) =>
      {
        var simplify = simplifyLinesAndArcsCheck.Checked == true;
        simplifyToleranceLabel.Enabled = simplify;
        simplifyTolerance.Enabled = simplify;
      };

      var tab = new TabPage
      {
        Text = Localization.LocalizeString("Curves", 1333),

        Content = new Panel
        {
          Content = new RhinoDialogTableLayout(false)
          {
            Rows =
            {

              //uses another table within this table to split into into two columns
              new RhinoDialogTableLayout(true)
              {
                Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog),
                Rows =
                {
                  new TableRow(new Label { Text = Localization.LocalizeString("Rhino Objects", 1334)}, new Label { Text = Localization.LocalizeString("AutoCAD Objects", 1335)}),
                  new TableRow(RowLabel(Localization.LocalizeString("Lines", 1336)), m_linesDropDown),
                  new TableRow(RowLabel(Localization.LocalizeString("Arcs", 1337)), m_arcsDropDown),
                  new TableRow(RowLabel(Localization.LocalizeString("Polylines", 1338)), m_polylinesDropDown),
                  new TableRow(RowLabel(Localization.LocalizeString("Curves", 1339)), m_curvesDropDown),
                  new TableRow(RowLabel(Localization.LocalizeString("Polycurves", 1340)), m_polycurvesDropDown),
                  new TableRow(new Label {  Text = "", Height = 8}), // spacer
                  new TableRow(new Label { Text = Localization.LocalizeString("Curve tessellation parameters", 1341) }),
                  new TableRow(maxAngleCheck, Numeric(maxAngle)),
                  new TableRow(chordCheck, Numeric(chord)),
                  new TableRow(segmentCheck, Numeric(segment)),
                  new TableRow(new Label {  Text = "", Height = 8}), // spacer
                  new TableRow(explodePolycurves),
                  new TableRow(splitSplines),
                  new TableRow(simplifyLinesAndArcsCheck),
                  new TableRow(new Panel {
                      Content = simplifyToleranceLabel, 
                      Padding = new Padding(RhinoLayout.Padding(RhinoLayout.PaddingType.Indented).Left, 0, 0, 0)}, 
                    Numeric(simplifyTolerance))
                }
              },

              // spacer
              null
            }
          }
        }
      };

      // This sets the initial enabled state from the bound value once the tab has loaded. The
      // CheckedChanged handler above covers later changes only.
      tab.LoadComplete += (sender, e) =>
      {
        var simplify = simplifyLinesAndArcsCheck.Checked == true;
        simplifyToleranceLabel.Enabled = simplify;
        simplifyTolerance.Enabled = simplify;
      };

      return tab;
    }
    

    TabControl Tabs()
    {
      // GeneralTab is built first, so its version dropdown exists before the curve dropdowns. The
      // null check in RefreshCurveTabDropDowns covers that gap.
      return new TabControl { Pages = { GeneralTab(), CurveTab() } };
    }

    /// <summary>
    /// This is assigned in the constructor and reused by UpdateDropdown to reload the scheme list.
    /// </summary>
    DropDown m_dropdown;

    void UpdateDropdown()
    {
      // The options table is reassigned because New, Rename, Save as, Delete and Import can change
      // the list of schemes.
      m_dropdown.DataStore = AcadViewModel.UIDwgOptionsTable;
      // Resetting the data store can lose the selection, so this re-reads the bound UIOptionIndex
      // from the view model into the dropdown.
      m_dropdown.UpdateBindings(BindingUpdateMode.Destination);
    }

    /// <summary>
    /// Each action runs on the view model first and then reloads the scheme list. New, Rename, Save
    /// as and Import receive this dialog as an argument.
    /// </summary>
    void OnNew() { AcadViewModel.NewOption(this); UpdateDropdown(); }
    void OnRename() { AcadViewModel.RenameOption(this); UpdateDropdown(); }
    void OnSave() { AcadViewModel.SaveOption(); UpdateDropdown(); }
    void OnSaveAs() { AcadViewModel.SaveAsOption(this); UpdateDropdown(); }
    void OnDelete() { AcadViewModel.DeleteOption(); UpdateDropdown(); }
    void OnClose() { Close(); }
    void OnHelp() { RhinoHelp.Show(AcadViewModel.HelpURL); }
    void OnImport() { AcadViewModel.ReadFlavorFromFile(this, null); UpdateDropdown(); }
    /// <summary>
    /// Export writes a file and leaves the scheme list unchanged, so there is no UpdateDropdown
    /// call.
    /// </summary>
    void OnExport() { AcadViewModel.WriteFlavorToFile(this, null); }

    RhinoButtonStackLayout ButtonStack()
    {
      var new_button = new Button { Text = Localization.LocalizeString("New", 1343) };
      new_button.Click += (object sender, EventArgs args) => OnNew();
      var save_button = new Button { Text = Localization.LocalizeString("Save", 1344) };
      save_button.Click += (object sender, EventArgs args) => OnSave();
      var save_as_button = new Button { Text = Localization.LocalizeString("Save as", 4091) };
      save_as_button.Click += (object sender, EventArgs args) => OnSaveAs();
      var delete_button = new Button { Text = Localization.LocalizeString("Delete", 1346) };
      // Enabled follows DeleteEnabled. The button then stays disabled whenever the view model
      // reports that the current scheme may not be deleted.
      delete_button.BindDataContext(c => c.Enabled, (ExportAcadUIViewModel m) => m.DeleteEnabled);
      delete_button.Click += (object sender, EventArgs args) => OnDelete();
      var rename_button = new Button { Text = Localization.LocalizeString("Rename", 1347) };
      // Rename uses the same DeleteEnabled flag as Delete, so both buttons enable and disable
      // together.
      rename_button.BindDataContext(c => c.Enabled, (ExportAcadUIViewModel m) => m.DeleteEnabled);
      rename_button.Click += (object sender, EventArgs args) => OnRename();
      var export_button = new Button { Text = Localization.LocalizeString("Export...", 1348) };
      export_button.Click += (object sender, EventArgs args) => OnExport();
      var import_button = new Button { Text = Localization.LocalizeString("Import...", 1349) };
      import_button.Click += (object sender, EventArgs args) => OnImport();
      // The buttons are stacked vertically with 5 pixels between them. The trailing null item
      // takes the remaining height, so the buttons stay at the top next to the tabs.
      return new RhinoButtonStackLayout(Orientation.Vertical, RhinoLayout.SpacingType.ButtonRow)
      {
        Spacing = 5,
        Items =
        {
          new StackLayoutItem((Control)new_button),
          new StackLayoutItem((Control)save_as_button),
          new StackLayoutItem((Control)delete_button),
          new StackLayoutItem((Control)rename_button),
          new StackLayoutItem((Control)export_button),
          new StackLayoutItem((Control)import_button),
          null // spacer
        }
      };
    }

    TableLayout DialogButtons()
    {
      var close_button = new Button { Text = Localization.LocalizeString("Close", 1350) };
      close_button.Click += (object sender, EventArgs args) => OnClose();
      var help_button = new Button { Text = Localization.LocalizeString("Help", 1351) };
      // On macOS the help button gets the "mac-help" style name. On other platforms it keeps the
      // default look.
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
        help_button.Style = "mac-help";
      help_button.Click += (object sender, EventArgs args) => OnHelp();

      var dialog_button_layout = new TableLayout
      {
        Rows =
            {
                new TableRow((Control)help_button, null, (Control)close_button)
            }
      };

      return dialog_button_layout;
    }

  }
}
