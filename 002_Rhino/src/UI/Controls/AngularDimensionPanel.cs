/*
 * Builds the angular-units section of a dimension properties panel on top of DimensionPanel. The
 * base is asked for dimension lines, arrows and forced arrow/text controls, but no linear units,
 * tolerance or center mark. Four rows (format, resolution, round off, zero suppression) are bound
 * to an AngularDimensionViewModel data context, and each label is emphasized while its setting is
 * overridden. The rows sit in an expander that is emphasized when any of them is. The round-off
 * value is committed explicitly through CommitProperty, when its edit loses focus or when a
 * command begins while that edit still has focus.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.ViewModels;
using Rhino.Geometry;
using System;
using Rhino.Commands;
using Rhino.UI.Annotations;

namespace Rhino.UI.Controls
{
    class AngularDimensionPanel : DimensionPanel
    {
        /// <summary>
        /// Kept as a field so that OnBeginCommand can check whether it still has focus.
        /// </summary>
        private NumericUpDownWithUnitParsing m_ang_round_edit;

        /// <summary>
        /// Handles a command starting while the round-off edit still has focus: the typed value is
        /// committed first, and then the handler subscribes itself again, because both this method
        /// and the commit path unsubscribe it. If there is no angular view model, or the edit has
        /// no focus, the handler stays unsubscribed.
        /// </summary>
        private void OnBeginCommand(object sender, CommandEventArgs e)
        {
            Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
            if (!(DataContext is AngularDimensionViewModel vm))
            {
                return;
            }
            if (m_ang_round_edit.HasFocus)
            {
                OnAngRoundEditLostFocus();
                Rhino.Commands.Command.BeginCommand += OnBeginCommand;
            }
        }

        private void OnAngRoundEditLostFocus()
        {
            // Once the edit has lost focus it no longer needs to commit when a command starts, so
            // the handler is dropped. The commit writes AngleRoundoff through the view model and
            // uses EpsilonEquals so that nearly equal values count as unchanged. Nothing is
            // committed when the data context is not a DimensionViewModel.
            Rhino.Commands.Command.BeginCommand -= OnBeginCommand;
            (DataContext as DimensionViewModel)?.CommitProperty<AngularDimension, double>(d => d.AngleRoundoff, Functions.EpsilonEquals, Localization.LocalizeString("Angle Roundoff property change", 1));
        }

        public AngularDimensionPanel(bool inPanel) : base(
            addLinearUnitsAndTolerance: false,
            addCentermark: false,
            addDimensionLines: true,
            addArrows: true,
            addForceArrowText: true,
            inPanel: inPanel)
        {
            #region Format

            var format_label = NewEmphasizedLabel(Localization.LocalizeString("Angular units", 153));
            // Each section follows the same pattern: an emphasized label tied to an IsOverridden
            // flag, paired with a control whose choices and selected value come from the view
            // model.
            format_label.BindDataContext(c => c.Emphasize, (AngularDimensionViewModel m) => m.AngleFormatIsOverridden);

            var format = new DropDown();
            format.BindDataContext(c => c.DataStore, (AngularDimensionViewModel m) => m.AngleUnitNames);
            format.SelectedValueBinding.BindDataContext((AngularDimensionViewModel m) => m.AngleFormat);
            var format_row = new TableRow(tc(format_label), tc(format));

            #endregion

            #region Decimal resolution

            var dec_res_label = NewEmphasizedLabel(Localization.LocalizeString("Angular resolution", 154));
            dec_res_label.BindDataContext(c => c.Emphasize, (AngularDimensionViewModel m) => m.AngleResolutionIsOverridden);

            var dec_res = new DropDown();
            dec_res.BindDataContext(c => c.DataStore, (AngularDimensionViewModel m) => m.AngleResolutions);
            dec_res.SelectedValueBinding.BindDataContext((AngularDimensionViewModel m) => m.AngleResolution);
            var dec_res_row = new TableRow(tc(dec_res_label), tc(dec_res));

            #endregion

            #region RoundOff

            var round_off_label = NewEmphasizedLabel(Localization.LocalizeString("Round off", 155));
            round_off_label.BindDataContext(c => c.Emphasize, (AngularDimensionViewModel m) => m.AngleRoundOffIsOverridden);

            // OnAngRoundEditLostFocus is passed here as the edit's lost-focus callback. The edit
            // is also added to the base class's controlsToAlign list.
            m_ang_round_edit = NewNumericUpDownWithUnitParsing(3, 0.1, OnAngRoundEditLostFocus, 0.0, null);
            controlsToAlign.Add(m_ang_round_edit);

            // This is automatically done for other valid/invalid parses, but we need to do it for this one
            // since it's not focused.
            m_ang_round_edit.HideAlternateTextWhenValueChanges = true;

            m_ang_round_edit.ValueBinding.BindDataContext((AngularDimensionViewModel m) => m.AngleRoundOff);
            // The alternate text is shown while the view model reports the round-off value as
            // invalid.
            m_ang_round_edit.BindDataContext(c => c.IsAlternateTextVisible, (AngularDimensionViewModel m) => m.AngleRoundOffIsInvalid);

            var round_off_row = new TableRow(tc(round_off_label), tc(m_ang_round_edit));

            #endregion

            #region Zero suppression

            var zero_supp_label = NewEmphasizedLabel(Localization.LocalizeString("Zero suppression", 156));
            zero_supp_label.BindDataContext(c => c.Emphasize, (AngularDimensionViewModel m) => m.AngleZeroSuppressionOptionIsOverridden);

            var zero_supp = new DropDown();
            zero_supp.BindDataContext(c => c.DataStore, (AngularDimensionViewModel m) => m.AngleZeroSuppressionOptions);
            zero_supp.SelectedValueBinding.BindDataContext((AngularDimensionViewModel m) => m.AngleZeroSuppressionOption);
            var zero_supp_row = new TableRow(tc(zero_supp_label), tc(zero_supp));

            #endregion

            var table = new TableLayout
            {
                Spacing = new Size(5, 5),
                Padding = new Padding(0),
                Rows =
                {
                    format_row,
                    dec_res_row,
                    round_off_row,
                    zero_supp_row,
                    null
                }
            };
            // The expander's emphasis follows AtLeastOneIsOverridden, and it is appended to the
            // base layout's ExpanderTableLayout.
            var expander = NewEmphasizedExpander(Localization.LocalizeString("Angular units", 157), null, table, false);
            expander.BindDataContext(c => c.Emphasize, (AngularDimensionViewModel m) => m.AtLeastOneIsOverridden);
            ExpanderTableLayout.Rows.Add(expander);
        }
    }
}
