/*
 * Builds the collapsible "Angular units" section of a dimension properties panel, with rows for
 * units format, resolution, round off and zero suppression. Each row is bound to the angular
 * dimension view model, and its label is emphasized when that value is overridden; the expander is
 * emphasized when at least one is. The round-off box commits its value through the view model when
 * it loses focus. While hooked, a BeginCommand handler also commits it if a command starts while
 * the box still has focus.
 */
using Eto.Forms;
using Rhino.Geometry;

namespace Rhino.UI.Controls
{
  class AngularDimensionV9Panel : DimensionV9Panel
  {
    /// <summary>
    /// Passed positionally to the round-off box along with its minimum value of 0.
    /// </summary>
    const int AngRoundoffUnlimitedDecimal = 3;
    const double AngRoundoffUnlimitedIncrement = 0.1;
    const double AngRoundoffMinimum = 0;

    /// <summary>
    /// Kept as a field so OnBeginCommand can check whether the box still has focus.
    /// </summary>
    private NumericUpDownWithUnitParsing m_ang_round_edit;

    /// <summary>
    /// Removes itself first, so each subscription fires once. It does nothing more unless the data
    /// context is an angular dimension view model.
    /// </summary>
    void OnBeginCommand(object? sender, Rhino.Commands.CommandEventArgs e)
    {
      // Unhook the event so that we only do this once
      Commands.Command.BeginCommand -= OnBeginCommand;

      if (DataContext is not ViewModels.AngularDimensionV9ViewModel)
        return;
      // A command starting while the box has focus has not triggered a lost-focus commit, so the
      // typed value is committed here.
      if (m_ang_round_edit.HasFocus)
      {
        OnAngRoundEditLostFocus();
        // Must come after the commit, because OnAngRoundEditLostFocus unhooks this handler;
        // reversing the two lines would leave it unhooked while focus remains.
        Commands.Command.BeginCommand += OnBeginCommand;
      }
    }

    /// <summary>
    /// Acts as the round-off box's lost-focus callback and is also called from OnBeginCommand.
    /// </summary>
    void OnAngRoundEditLostFocus()
    {
      // Unhooks so that a later command does not commit the same value again.
      Commands.Command.BeginCommand -= OnBeginCommand;
      // Uses the base view model type; when the data context is of another type, vm is null and
      // nothing is committed.
      var vm = DataContext as ViewModels.AnnotationV9ViewModel;
      // EpsilonEquals is passed as the comparison used for the roundoff value.
      vm?.CommitProperty<AngularDimension, double>(
        d => d.AngleRoundoff,
        Rhino.UI.Annotations.Functions.EpsilonEquals,
        Localization.LocalizeString("Angle Roundoff property change", 1));
    }

    /// <summary>
    /// Turns off the linear units, tolerance and centermark sections of the base panel, since this
    /// panel shows angular units instead.
    /// </summary>
    public AngularDimensionV9Panel(bool inPanel) : base(addLinearUnitsAndTolerance: false, addCentermark: false, addDimensionLines: true, addArrows: true, addForceArrowText: true, inPanel: inPanel)
    {
      // Angular
      var angularUnitsLabel = NewEmphasizedLabel(Localization.LocalizeString("Angular units", 153));
      angularUnitsLabel.BindDataContext(c => c.Emphasize, (ViewModels.AngularDimensionV9ViewModel m) => m.AngleFormatIsOverridden);

      var ddAngularFormat = new DropDown();
      ddAngularFormat.BindDataContext(c => c.DataStore, (ViewModels.AngularDimensionV9ViewModel m) => m.AngleUnitNames);
      ddAngularFormat.SelectedValueBinding.BindDataContext((ViewModels.AngularDimensionV9ViewModel m) => m.AngleFormat);

      var angularUnitsRow = new TableRow(tc(angularUnitsLabel),tc(ddAngularFormat));


      var angularResolutionLabel = NewEmphasizedLabel(Localization.LocalizeString("Angular resolution", 154));
      angularResolutionLabel.BindDataContext(c => c.Emphasize, (ViewModels.AngularDimensionV9ViewModel m) => m.AngleResolutionIsOverridden);
      var ddAngularRes = new DropDown();
      ddAngularRes.BindDataContext(c => c.DataStore, (ViewModels.AngularDimensionV9ViewModel m) => m.AngleResolutions);
      ddAngularRes.SelectedValueBinding.BindDataContext((ViewModels.AngularDimensionV9ViewModel m) => m.AngleResolution);
      var angularResolutionRow = new TableRow(tc(angularResolutionLabel),tc(ddAngularRes));

      var angularRoundoffLabel = NewEmphasizedLabel(Localization.LocalizeString("Round off", 155));
      angularRoundoffLabel.BindDataContext(c => c.Emphasize, (ViewModels.AngularDimensionV9ViewModel m) => m.AngleRoundOffIsOverridden);
      // The edit box gets OnAngRoundEditLostFocus as its lost-focus callback, and
      // AngRoundoffMinimum as its minValue.
      m_ang_round_edit = NewNumericUpDownWithUnitParsing(AngRoundoffUnlimitedDecimal, AngRoundoffUnlimitedIncrement, OnAngRoundEditLostFocus, minValue: AngRoundoffMinimum);
      controlsToAlign.Add(m_ang_round_edit);
      // The alternate text appears only while AngleRoundOffIsInvalid is true, and it is hidden
      // again as soon as the user changes the value.
      m_ang_round_edit.HideAlternateTextWhenValueChanges = true;
      m_ang_round_edit.ValueBinding.BindDataContext((ViewModels.AngularDimensionV9ViewModel m) => m.AngleRoundOff);
      m_ang_round_edit.BindDataContext(c => c.IsAlternateTextVisible, (ViewModels.AngularDimensionV9ViewModel m) => m.AngleRoundOffIsInvalid);

      var angularRoundoffRow = new TableRow(tc(angularRoundoffLabel), NumericCell(m_ang_round_edit));


      var zeroSuppLabel = NewEmphasizedLabel(Localization.LocalizeString("Zero suppression", 156));
      zeroSuppLabel.BindDataContext(c => c.Emphasize, (ViewModels.AngularDimensionV9ViewModel m) => m.AngleZeroSuppressionOptionIsOverridden);

      var ddZeroSupp = new DropDown();
      ddZeroSupp.BindDataContext(c => c.DataStore, (ViewModels.AngularDimensionV9ViewModel m) => m.AngleZeroSuppressionOptions);
      ddZeroSupp.SelectedValueBinding.BindDataContext((ViewModels.AngularDimensionV9ViewModel m) => m.AngleZeroSuppressionOption);


      var zeroSuppresRow = new TableRow(tc(zeroSuppLabel), tc(ddZeroSupp));

      // The trailing null row is an Eto scaling row, so it absorbs extra height and keeps the four
      // rows packed at the top.
      var tableLayout = new TableLayout()
      {
        Spacing = new Eto.Drawing.Size(5, 5),
        Padding = new Eto.Drawing.Padding(0),
        Rows =
            {
              angularUnitsRow,
              angularResolutionRow,
              angularRoundoffRow,
              zeroSuppresRow,
              null
            }
      };

      // Registers the table with the base panel's DialogSectionTables collection.
      DialogSectionTables.Add(tableLayout);
      // The section starts collapsed because expand is false.
      var expander = NewEmphasizedExpander(Localization.LocalizeString("Angular units", 157), null, tableLayout, expand: false);
      expander.BindDataContext(c => c.Emphasize, (ViewModels.AngularDimensionV9ViewModel m) => m.AtLeastOneIsOverridden);
      ExpanderTableLayout.Rows.Add(expander);

    }
  }
}
