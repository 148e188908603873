/*
 * Shows a warning when an unrolled surface's flattened area differs from its starting area by more
 * than a tolerance. A host raises the hook with named parameters. HookProc wraps those parameters
 * in a view model and builds this panel as the dialog content. It then writes the dialog result
 * back under "success". The view model reads and writes the same parameter object, so edits to the
 * tolerance and the check box reach the caller once the dialog returns.
 */
using System.Globalization;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal
{
    /// <summary>
    /// Only HookProc can build this panel, because its constructor is private.
    /// </summary>
    class ShowUnrollSrfWarning : Panel
    {
        /// <summary>
        /// Handles a named-parameters event. The same args object is the input for the view model
        /// and also carries the result back out.
        /// </summary>
        internal static void HookProc(object sender, NamedParametersEventArgs args)
        {
            var dialog = new CommandDialog()
            {
                ShowHelpButton = false,
                Title = Localization.LocalizeString("Unroll Surface Error", 4970),
                Content = new ShowUnrollSrfWarning(args)
            };
            dialog.Buttons = CommandDialog.ShowButtons.Close;
            dialog.SetPositionType(typeof(ShowUnrollSrfWarning));
            // If the key is absent, docSerialNumber stays 0. When the lookup gives no document,
            // the active document is used to own the dialog.
            args.TryGetUnsignedInt("docSerialNumber", out uint docSerialNumber);
            args.Set("success", (int)dialog.ShowSemiModal(RhinoDoc.FromRuntimeSerialNumber(docSerialNumber) ?? RhinoDoc.ActiveDoc, RhinoEtoApp.MainWindow));
        }

        /// <summary>
        /// A thin wrapper that keeps no copies: every getter reads Args anew and each setter writes
        /// straight back into it.
        /// </summary>
        class ShowUnrollSrfViewModel : ViewModel
        {
            public ShowUnrollSrfViewModel(NamedParametersEventArgs args)
            {
                Args = args;
            }
            public NamedParametersEventArgs Args { get; }
            public RhinoDoc Document
            {
                get
                {
                    // This reads a different key than HookProc does. An absent key leaves 0, and
                    // the constructor handles a null document by keeping the generic units text.
                    Args.TryGetUnsignedInt("DocumentRuntimeSerialNumber", out uint docSerialNumber);
                    return RhinoDoc.FromRuntimeSerialNumber(docSerialNumber);
                }
            }

            public double StartingArea
            {
                get
                {
                    // A missing key leaves rc at 0, which the panel shows as "0.00".
                    Args.TryGetDouble("StartingArea", out double rc);
                    return rc;
                }
            }

            public double FlatArea
            {
                get
                {
                    Args.TryGetDouble("FlatArea", out double rc);
                    return rc;
                }
            }

            public double Deviation
            {
                get
                {
                    Args.TryGetDouble("Deviation", out double rc);
                    return rc;
                }
            }

            public double Tolerance
            {
                get
                {
                    Args.TryGetDouble("Tolerance", out double rc);
                    return rc;
                }
                set
                {
                    // The edit is stored in the shared parameters, so the caller can read the new
                    // tolerance after the dialog closes.
                    Args.Set("Tolerance", value);
                }
            }

            public bool DontShowErrorDialog
            {
                get
                {
                    Args.TryGetBool("DontShowErrorDialog", out bool rc);
                    return rc;
                }
                set
                {
                    // The flag is stored back into the shared parameters, where the caller can
                    // read it after the dialog closes.
                    Args.Set("DontShowErrorDialog", value);
                }
            }
        }

        ShowUnrollSrfViewModel ViewModel { get; }

        private ShowUnrollSrfWarning(NamedParametersEventArgs args)
        {
            // Setting DataContext here gives the check box and tolerance bindings below this view
            // model as their source.
            DataContext = ViewModel = new ShowUnrollSrfViewModel(args);
            var documentUnits = Localization.LocalizeString("units", 4400);
            // This replaces the localized "units" fallback only when a document was found.
            if (ViewModel.Document is RhinoDoc doc)
            {
                documentUnits = doc.GetUnitSystemName(true, false, false, false);
            }

            var checkBox = new CheckBox()
            {
                Text = Localization.LocalizeString("Don't show this dialog for this session.", 4439)
            };
            checkBox.CheckedBinding.BindDataContext<ShowUnrollSrfViewModel>(m => m.DontShowErrorDialog);

            // The tolerance is the only editable value, and it is two-way bound to Tolerance.
            var numericUpDown = new NumericUpDownWithUnitParsing(true);
            numericUpDown.ValueBinding.BindDataContext<ShowUnrollSrfViewModel>(m => m.Tolerance);
            // Input is capped at 9 characters and 8 decimals. With the stepper hidden, the value
            // can only be typed.
            numericUpDown.MaxLength = 9;
            numericUpDown.Width = 60;
            numericUpDown.MaximumDecimalPlaces = 8;
            numericUpDown.ShowStepper = false;

            Content = new TableLayout
            {
                Spacing = new Size(0, 10),
                Rows =
                {
                    new Label
                    {
                        Text = Localization.LocalizeString("Unrolled surface area is not within tolerance of starting surface area.\nCheck your results carefully.", 4401)
                    },
                    new TableLayout
                    {
                        Spacing = new Size(10, 10),
                        Rows =
                        {
                            // Starting Area
                            new TableRow
                            {
                                // Area texts are formatted once, at construction, with invariant
                                // culture and two decimals. For example, 3.14159 with units
                                // "millimeters" becomes "3.14 sq. millimeters". These labels don't
                                // track later changes to the parameters.
                                Cells =
                                {
                                    new Label
                                    {
                                        Text = Localization.LocalizeString("Starting area:", 4402)
                                    },
                                    new Label
                                    {
                                        Text = string.Format(Localization.LocalizeString("{0} sq. {1}", 4403), ViewModel.StartingArea.ToString("0.00", CultureInfo.InvariantCulture), documentUnits)
                                    }
                                }
                            },
                            // Flat Area
                            new TableRow
                            {
                                Cells =
                                {
                                    new Label
                                    {
                                        Text = Localization.LocalizeString("Flattened area:", 4404)
                                    },
                                    new Label
                                    {
                                        Text = string.Format(Localization.LocalizeString("{0} sq. {1}", 4405), ViewModel.FlatArea.ToString("0.00", CultureInfo.InvariantCulture), documentUnits)
                                    }
                                }
                            },
                            // Deviation
                            new TableRow
                            {
                                Cells =
                                {
                                    new Label
                                    {
                                        // Deviation is printed unformatted by the localized
                                        // pattern, with six decimals, so 0.0123 becomes
                                        // "0.012300".
                                        Text = Localization.LocalizeString("Percent difference:", 4406)
                                    },
                                    new Label
                                    {
                                        Text = ViewModel.Deviation.ToString("0.000000", CultureInfo.InvariantCulture)
                                    } 
                                }
                            },
                            // Tolerance
                            new TableRow
                            {
                                Cells =
                                {
                                    new Label
                                    {
                                        // This row pairs the typed tolerance with a localized
                                        // "percent" label in a nested table spaced 5 wide.
                                        Text = Localization.LocalizeString("Report deviations over:", 4407)
                                    },
                                    new TableLayout
                                    {
                                        Spacing = new Size(5, 0),
                                        Rows =
                                        {
                                            new TableRow(numericUpDown, new Label{ Text = Localization.LocalizeString("percent", 4408)})
                                        }
                                    }
                                }
                            }
                        }
                    },
                    new TableLayout
                    {
                        Rows =
                        {
                            new TableRow
                            {
                                // The check box sits in its own table so it spans the dialog width
                                // below the value grid.
                                Cells =
                                {
                                    checkBox
                                }
                            }
                        }
                    }
                }
            };
        }
    }
}
