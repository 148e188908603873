/*
 * Builds the Smooth command's option panel and shows it in a command dialog when the named hook is
 * invoked. All smoothing settings live in the NamedParametersEventArgs passed in. A nested view
 * model reads and writes those entries under keys equal to its property names, and each accepted
 * change raises a property notification, runs the named update callback, then redraws the views.
 * Check boxes, a radio list and numeric fields bind to the view model through the data context.
 * The two sliders bind directly to derived properties that map the factor and the step count onto
 * 0 to 100, and the slider ranges are kept only in view model fields.
 */
using System;
using System.Linq.Expressions;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.DocObjects;
using Eto.Drawing;
using Eto.Forms;
using Slider = Eto.Forms.Slider;
using static Rhino.UI.Controls.RhinoLayout;

namespace Rhino.UI.Internal
{
    /// <summary>
    /// This class needs to be internal becuase there is a .NET command
    /// class that also uses this
    /// </summary>
    class SmoothDialog : Panel
    {
        #region viewmodel

        /// <summary>
        /// Exposes the Args entries as bindable properties. Setters write through only when the
        /// entry already exists in Args and the new value differs.
        /// </summary>
        class SmoothViewModel : ViewModel
        {
            #region constructors

            public SmoothViewModel(NamedParametersEventArgs args)
            {
                Args = args;
            }

            #endregion constructors

            #region methods

            /// <summary>
            /// Looked up again on every read from the serial number stored in Args; the redraw
            /// below uses the null-conditional because the lookup may yield no document.
            /// </summary>
            public RhinoDoc Document
            {
                get
                {
                    Args.TryGetUnsignedInt("DocumentRuntimeSerialNumber", out uint docSN);
                    return RhinoDoc.FromRuntimeSerialNumber(docSN);
                }
            }

            /// <summary>
            /// Called in the event that we want to update our display in response to a
            /// new set of input settings. e.g. if we changed from or to Factor or Steps
            /// smoothing; if we changed any of the smoothing axes; etc. - Basically,
            /// whenever any input parameters have changed that should trigger a call
            /// to <see cref="Commands.Command.ReplayHistory"/>.
            /// </summary>
            private void CallDisplayUpdateHook()
            {
                // The callback receives the same Args instance that the setters have just written
                // to, so it sees the new values.
                HostUtils.ExecuteNamedCallback("CCommandSmooth::UpdateHook", Args);
                Document?.Views.Redraw();
            }
            #endregion methods

            #region properties

            public NamedParametersEventArgs Args { get; }

            #region bool properties

            /// <summary>
            /// The caller's property name becomes the Args key. Nothing happens when the key is
            /// absent or already holds this value. Otherwise the value is stored, the change is
            /// announced, and the display is refreshed, in that order. Returns whether a change was
            /// made, so callers can notify dependent properties.
            /// </summary>
            bool SetBoolProperty(bool value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            {
                bool changed = false;
                if (Args.TryGetBool(propertyName, out bool oldValue) && oldValue != value)
                {
                    changed = true;
                    Args.Set(propertyName, value);
                    RaisePropertyChanged(propertyName);
                    CallDisplayUpdateHook();
                }
                return changed;
            }

            /// <summary>
            /// Reads the entry named after the calling property; a missing entry reads as false.
            /// </summary>
            bool GetBoolProperty([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            {
                Args.TryGetBool(propertyName, out bool value);
                return value;
            }

            #endregion bool properties

            #region int properties

            /// <summary>
            /// Same write-through rule as the bool version, keyed by the calling property's name.
            /// </summary>
            bool SetIntProperty(int value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            {
                bool changed = false;
                if (Args.TryGetInt(propertyName, out int oldValue) && oldValue != value)
                {
                    changed = true;
                    Args.Set(propertyName, value);
                    RaisePropertyChanged(propertyName);
                    CallDisplayUpdateHook();
                }
                return changed;
            }

            /// <summary>
            /// A missing entry reads as 0.
            /// </summary>
            int GetIntProperty([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            {
                Args.TryGetInt(propertyName, out int value);
                return value;
            }

            #endregion int properties

            #region double properties

            /// <summary>
            /// Same rule again; the comparison is exact, so any numeric difference counts as a
            /// change.
            /// </summary>
            bool SetDoubleProperty(double value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            {
                bool changed = false;
                if (Args.TryGetDouble(propertyName, out double oldValue) && oldValue != value)
                {
                    changed = true;
                    Args.Set(propertyName, value);
                    RaisePropertyChanged(propertyName);
                    CallDisplayUpdateHook();
                }
                return changed;
            }

            /// <summary>
            /// A missing entry reads as 0.0.
            /// </summary>
            double GetDoubleProperty([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            {
                Args.TryGetDouble(propertyName, out double value);
                return value;
            }
            #endregion double properties

            /// <summary>
            /// The three axis flags and the boundary flag map one to one onto Args entries with the
            /// same names.
            /// </summary>
            public bool XSmooth
            {
                get => GetBoolProperty();
                set => SetBoolProperty(value);
            }

            public bool YSmooth
            {
                get => GetBoolProperty();
                set => SetBoolProperty(value);
            }

            public bool ZSmooth
            {
                get => GetBoolProperty();
                set => SetBoolProperty(value);
            }

            public bool FixBoundaries
            {
                get => GetBoolProperty();
                set => SetBoolProperty(value);
            }

            /// <summary>
            /// 0 = world, 1 = cp, 2 = obj
            /// </summary>
            public int CoordinateSystem
            {
                get => GetIntProperty();
                // Set from the radio list's selected index, so the list's item order fixes the
                // stored number.
                set => SetIntProperty(value);
            }

            public double SmoothFactor
            {
                get => GetDoubleProperty();
                set
                {
                    // The slider position depends on the factor, so it is announced only when the
                    // factor really changed.
                    if (SetDoubleProperty(value))
                    {
                        RaisePropertyChanged(nameof(FactorSliderValue));
                    }
                }
            }

            /// <summary>
            /// This is a derived quantity (function of <see cref="SmoothFactor"/>,
            /// <see cref="FactorMin"/>, and <see cref="FactorMax"/>), so it doesn't
            /// have Get/Set methods.
            /// </summary>
            public int FactorSliderValue
            {
                // Takes the factor's fraction n of the FactorMin to FactorMax range and returns
                // 100 times n raised to ln 0.5 / ln 0.1, about 0.301. For min 0, max 1 and factor
                // 0.1, n = 0.1 and the result is about 50, so the left half of the slider covers
                // the smallest tenth of the range. A factor equal to FactorMin gives 0.
                get => (int)(100.0 * Math.Exp( Math.Log( ( SmoothFactor - FactorMin ) / ( FactorMax - FactorMin ) ) / Math.Log( 0.1 ) * Math.Log( 0.5 ) ));
                set
                {
                    double n = value * 0.01; // Convert to [0, 1] range
                    // Inverse of the getter: n is raised to ln 0.1 / ln 0.5, about 3.32. Slider 50
                    // gives n = 0.5 and a factor about one tenth of the way from FactorMin; slider
                    // 100 gives FactorMax and slider 0 gives FactorMin. Assigning SmoothFactor
                    // stores the value and runs the update hook.
                    SmoothFactor = FactorMin + ( FactorMax - FactorMin ) * Math.Exp( Math.Log( n ) * Math.Log( 0.1 ) / Math.Log( 0.5 ) );
                }
            }

            #region non-settable properties

            /// <summary>
            /// The factor bounds live only in these fields, not in Args, so changing them moves the
            /// slider position but does not run the update hook.
            /// </summary>
            double _factorMin = 0.0;
            /// <summary>
            /// Lower bound on smoothing factor slider.
            /// </summary>
            public double FactorMin
            {
                get { return _factorMin; }
                set
                {
                    if (SetProperty(value, ref _factorMin))
                    {
                        RaisePropertyChanged(nameof(FactorSliderValue));
                    }
                }
            }

            double _factorMax = 1.0;
            /// <summary>
            /// Upper bound on smoothing factor slider
            /// </summary>
            public double FactorMax
            {
                get { return _factorMax; }
                set
                {
                    if (SetProperty(value, ref _factorMax))
                    {
                        RaisePropertyChanged(nameof(FactorSliderValue));
                    }
                }
            }

            /// <summary>
            /// The step bounds are view model fields too, but unlike the factor bounds, changing
            /// them also runs the update hook.
            /// </summary>
            int _stepsMin = 1;
            /// <summary>
            /// Lower bound on smoothing steps min:max slider
            /// </summary>
            public int StepsMin
            {
                get { return _stepsMin; }
                set
                {
                    if (SetProperty(value, ref _stepsMin))
                    {
                        // The upper bound must stay at least ten above the lower one, and Steps is
                        // pulled up into range. For example, StepsMin 5 with StepsMax 12 raises
                        // StepsMax to 15, and a Steps value of 3 becomes 5.
                        if (StepsMax < CalcMinMaxValue())
                            StepsMax = CalcMinMaxValue();

                        if (Steps < StepsMin)
                            Steps = StepsMin;

                        RaisePropertyChanged( nameof(StepsSlider));
                        CallDisplayUpdateHook();
                    }
                }
            }

            /// <summary>
            /// The minimum number of smoothing steps for the high end of the TrackBar
            /// </summary>
            int CalcMinMaxValue()
            {
                return StepsMin + 10;
            }

            int _stepsMax = 100;
            /// <summary>
            /// Upper bound on smoothing steps min:max slider
            /// </summary>
            public int StepsMax
            {
                get { return _stepsMax; }
                set
                {
                    // A value below StepsMin + 10 is replaced by that minimum. For example, with
                    // StepsMin 1 an entry of 5 stores 11, and the field is then flagged as
                    // invalid.
                    int stepsMax = Math.Max( value, CalcMinMaxValue() );

                    if (SetProperty(stepsMax, ref _stepsMax))
                    {
                        // Only a clamped entry is flagged, and only when the stored value actually
                        // changed.
                        if (stepsMax > value)
                        {
                            RaiseInvalidPropertyValue(nameof(StepsMax));
                        }

                        // Lowering the upper bound pulls Steps down so it stays within the slider
                        // range.
                        if (Steps > StepsMax)
                            Steps = StepsMax;

                        RaisePropertyChanged(nameof(StepsSlider));
                        CallDisplayUpdateHook();
                    }
                }
            }

            /// <summary>
            /// Value strictly on [0, 100]
            /// </summary>
            public int StepsSlider
            {
                // Gives the position of Steps between StepsMin and StepsMax as a rounded
                // percentage. With bounds 1 and 100, Steps 55 gives 54 / 99 * 100, about 54.5,
                // which rounds to 55. The double arithmetic keeps the fraction from being
                // truncated to zero.
                get => (int)Math.Round((( Steps - StepsMin) / ( StepsMax * 1.0 - StepsMin * 1.0 )) * 100.0);
                // Maps a percentage back to a whole step count. With bounds 1 and 100, slider 25
                // gives 99 * 0.25 + 1 = 25.75, stored as 26.
                set => Steps = (int)Math.Round((( StepsMax - StepsMin ) * (value / 100.0)) + StepsMin);
            }

            public int Steps
            {
                get
                {
                    // Read under the literal key that SetIntProperty also uses when called from
                    // this setter, since the caller name is Steps.
                    Args.TryGetInt("Steps", out int value);
                    return value;
                }
                set
                {
                    if (SetIntProperty(value))
                    {
                        // The slider follows the step count, so it is notified only after a real
                        // change.
                        RaisePropertyChanged(nameof(StepsSlider));
                    }
                }
            }
            #endregion non-settable properties
            #endregion properties
        }
        #endregion viewmodel

        #region private fields
        /// <summary>
        /// Remember which axis check box was last right clicked, so a second right click on the
        /// same box undoes the isolation.
        /// </summary>
        bool bSmoothX_clicked;
        bool bSmoothY_clicked;
        bool bSmoothZ_clicked;
        #endregion private fields

        #region properties
        SmoothViewModel ViewModel { get; }
        #endregion properties

        #region methods
        /// <summary>
        /// Shows the panel semi-modally over the document whose serial number is in Args, or over
        /// the active document when that lookup gives null. The dialog result is stored as an
        /// integer under success.
        /// </summary>
        internal static void HookProc(object sender, NamedParametersEventArgs args)
        {
            var dlg = new CommandDialog
            {
                ShowHelpButton = false,
                Title = Localization.LocalizeString("Smooth", 3023),
                Content = new SmoothDialog(args)
            };
            dlg.SetPositionType(typeof(SmoothDialog));

            args.TryGetUnsignedInt("docRuntimeSerialNumber", out uint docRuntimeSerialNumber);
            args.Set("success", (int)dlg.ShowSemiModal(RhinoDoc.FromRuntimeSerialNumber(docRuntimeSerialNumber) ?? RhinoDoc.ActiveDoc, RhinoEtoApp.MainWindow));
        }

        TableLayout createCheckBoxes()
        {
            var xSmoothCheckBox = new CheckBox
            {
                Text = Localization.LocalizeString("Smooth X", 782)
            };
            xSmoothCheckBox.CheckedBinding.BindDataContext<SmoothViewModel>(m => m.XSmooth);
            // Right clicks on the axis boxes are handled in the mouse handlers below; the binding
            // above handles the ordinary check toggle.
            xSmoothCheckBox.MouseDown += SmoothX_MouseDown;

            var ySmoothCheckBox = new CheckBox
            {
                Text = Localization.LocalizeString("Smooth Y", 783)
            };
            ySmoothCheckBox.CheckedBinding.BindDataContext<SmoothViewModel>(m => m.YSmooth);
            ySmoothCheckBox.MouseDown += SmoothY_MouseDown;

            var zSmoothCheckBox = new CheckBox
            {
                Text = Localization.LocalizeString("Smooth Z", 784)
            };
            zSmoothCheckBox.CheckedBinding.BindDataContext<SmoothViewModel>(m => m.ZSmooth);
            zSmoothCheckBox.MouseDown += SmoothZ_MouseDown;

            var boundariesCheckBox = new CheckBox
            {
                Text = Localization.LocalizeString("Fix boundaries", 5598)
            };
            boundariesCheckBox.CheckedBinding.BindDataContext<SmoothViewModel>(m => m.FixBoundaries);

            var layout = new TableLayout();
            layout.Rows.Add(new TableRow(xSmoothCheckBox));
            layout.Rows.Add(new TableRow(ySmoothCheckBox));
            layout.Rows.Add(new TableRow(zSmoothCheckBox));
            layout.Rows.Add(new TableRow(boundariesCheckBox));
            layout.Spacing = Spacing(SpacingType.Dialog);
            return layout;
        }

        /// <summary>
        /// The first right click on X makes X the only smoothed axis, and a second consecutive
        /// right click on X turns all three axes on. The other boxes' flags are cleared, so their
        /// next right click starts by isolating again.
        /// </summary>
        void SmoothX_MouseDown(object sender, MouseEventArgs e)
        {
            if (Eto.Forms.MouseButtons.Alternate == e.Buttons)
            {
                // Each assignment that actually changes a flag runs the update hook and a redraw,
                // so one right click can trigger several.
                ViewModel.XSmooth = true;
                bSmoothY_clicked = bSmoothZ_clicked = false;
                if (false == bSmoothX_clicked)
                {
                    bSmoothX_clicked = true;
                    ViewModel.YSmooth = ViewModel.ZSmooth = false;
                }
                else
                {
                    bSmoothX_clicked = false;
                    ViewModel.YSmooth = ViewModel.ZSmooth = true;
                }
            }
        }

        /// <summary>
        /// Same toggle as the X handler, isolating Y or restoring all three axes.
        /// </summary>
        void SmoothY_MouseDown(object sender, MouseEventArgs e)
        {
            if (Eto.Forms.MouseButtons.Alternate == e.Buttons)
            {
                ViewModel.YSmooth = true;
                bSmoothX_clicked = bSmoothZ_clicked = false;
                if (false == bSmoothY_clicked)
                {
                    bSmoothY_clicked = true;
                    ViewModel.XSmooth = ViewModel.ZSmooth = false;
                }
                else
                {
                    bSmoothY_clicked = false;
                    ViewModel.XSmooth = ViewModel.ZSmooth = true;
                }
            }
        }

        /// <summary>
        /// Same toggle again, around Z.
        /// </summary>
        void SmoothZ_MouseDown(object sender, MouseEventArgs e)
        {
            if (Eto.Forms.MouseButtons.Alternate == e.Buttons)
            {
                ViewModel.ZSmooth = true;
                bSmoothX_clicked = bSmoothY_clicked = false;
                if (false == bSmoothZ_clicked)
                {
                    bSmoothZ_clicked = true;
                    ViewModel.XSmooth = ViewModel.YSmooth = false;
                }
                else
                {
                    bSmoothZ_clicked = false;
                    ViewModel.XSmooth = ViewModel.YSmooth = true;
                }
            }
        }

        TableLayout createRadioList()
        {
            var radioList = new RadioButtonList()
            {
                Items =
                {
                    Localization.LocalizeString("World coordinates", 5599),
                    Localization.LocalizeString("CPlane coordinates", 5600),
                    Localization.LocalizeString("Object coordinates", 5601)
                },
                Orientation = Orientation.Vertical,
                Spacing = Spacing(SpacingType.Dialog),
            };
            // The selected index is stored as CoordinateSystem, so the item order defines the
            // stored value.
            radioList.SelectedIndexBinding.BindDataContext<SmoothViewModel>(m => m.CoordinateSystem);

            var layout = new TableLayout();
            layout.Rows.Add(new TableRow(radioList));
            return layout;
        }

        /// <summary>
        /// Empty rows above and below take the spare height, so the control sits vertically centred
        /// in its row.
        /// </summary>
        static Control Centered(Control control)
        {
            return new TableLayout()
            {
                Rows =
                {
                    null,
                    control,
                    null
                }
            };
        }

        TableLayout createSmoothFactorGroup()
        {
            // Editing either bound changes the slider position, because the same factor maps to a
            // different percentage.
            var factorMinUpDn = new NumericUpDownWithUnitParsing(true) { ShowStepper = false };
            factorMinUpDn.ValueBinding.BindDataContext<SmoothViewModel>(m => m.FactorMin);
            factorMinUpDn.Width = 50;

            var factorMaxUpDn = new NumericUpDownWithUnitParsing(true) { ShowStepper = false };
            factorMaxUpDn.ValueBinding.BindDataContext<SmoothViewModel>(m => m.FactorMax);
            factorMaxUpDn.Width = 50;

            var factorSlider = new Slider()
            {
                Orientation = Orientation.Horizontal,
                MinValue = 0,
                MaxValue = 100,
                TickFrequency = 10, 
            };
            // Bound directly to the view model rather than through the data context; moving the
            // slider assigns SmoothFactor through the nonlinear mapping.
            factorSlider.Bind(c => c.Value, ViewModel, m => m.FactorSliderValue);

            var factorSliderLayout = new TableLayout
            {
                Rows =
                {
                    new TableRow(Centered(factorMinUpDn), new TableCell(factorSlider, false){ScaleWidth = true}, Centered(factorMaxUpDn)),
                },
                Spacing = Spacing(SpacingType.Dialog)
            };

            var factorUpDn = new NumericUpDownWithUnitParsing(true) { ShowStepper = false };
            factorUpDn.ValueBinding.BindDataContext<SmoothViewModel>(m => m.SmoothFactor);
            factorUpDn.Width = 50;
            // Allows up to ten decimal places, so the small factors produced by the slider's lower
            // half can be shown.
            factorUpDn.MaximumDecimalPlaces = 10;

            var factorLayout = new TableLayout
            {
                Rows =
                {
                    new TableRow (new Label() { Text = Localization.LocalizeString("Smooth factor per step", 5602), VerticalAlignment = VerticalAlignment.Center },
                        null, factorUpDn)
                },
                Spacing = Spacing(SpacingType.Dialog)
            };

            return new TableLayout
            {
                Rows = { factorLayout, factorSliderLayout },
                Spacing = Spacing(SpacingType.Dialog)
            };
        }

        TableLayout createSmoothStepGroup()
        {
            // The field's minimum of 1 matches the initial StepsMin. The upper-bound field below
            // only stops values under 10, while the view model itself enforces StepsMin + 10.
            var stepMinUpDn = new NumericUpDownWithUnitParsing(true) { ShowStepper = false, MinValue = 1 };
            stepMinUpDn.ValueBinding.BindDataContext<SmoothViewModel>(m => m.StepsMin);
            stepMinUpDn.Width = 50;

            var stepMaxUpDn = new NumericUpDownWithUnitParsing(true) { ShowStepper = false, MinValue = 10 };
            stepMaxUpDn.ValueBinding.BindDataContext<SmoothViewModel>(m => m.StepsMax);
            stepMaxUpDn.Width = 50;

            var stepSlider = new Slider()
            {
                Orientation = Orientation.Horizontal,
                MinValue = 0,
                MaxValue = 100,
                TickFrequency = 10
            };
            // Moving the slider sets Steps, which notifies StepsSlider back only when the rounded
            // step count changes.
            stepSlider.Bind(c => c.Value, ViewModel, m => m.StepsSlider);

            var stepSliderLayout = new TableLayout
            {
                Rows =
                {
                    new TableRow(Centered(stepMinUpDn), new TableCell(stepSlider, false){ScaleWidth = true}, Centered(stepMaxUpDn))
                },
                Spacing = Spacing(SpacingType.Dialog)
            };

            var stepUpDn = new NumericUpDownWithUnitParsing(true) { ShowStepper = false };
            // Steps is written to Args under the same name and runs the update hook when it
            // changes.
            stepUpDn.ValueBinding.BindDataContext<SmoothViewModel>(m => m.Steps);
            stepUpDn.Width = 50;

            var stepLayout = new TableLayout
            {
                Rows =
                {
                    new TableRow(new Label(){Text = Localization.LocalizeString("Number of smooth steps", 5603), VerticalAlignment = VerticalAlignment.Center},
                        null, stepUpDn)
                },
                Spacing = Spacing(SpacingType.Dialog)
            };

            return new TableLayout
            {
                Rows = { stepLayout, stepSliderLayout },
                Spacing = Spacing(SpacingType.Dialog)
            };
        }
        #endregion methods

        #region Constructor
        /// <summary>
        /// The same view model instance serves as the data context for the BindDataContext bindings
        /// and as the direct source of the two slider bindings.
        /// </summary>
        SmoothDialog(NamedParametersEventArgs args)
        {
            // Create the view model from the arguments.
            DataContext = ViewModel = new SmoothViewModel(args);

            #region layout
            // The rows with empty text separate the four control groups.
            Content = new TableLayout
            {
                Spacing = Spacing(SpacingType.Dialog),
                Rows =
                {
                    createCheckBoxes(),
                    new TableRow(""),
                    createRadioList(),
                    new TableRow(""),
                    createSmoothFactorGroup(),
                    new TableRow(""),
                    createSmoothStepGroup(),
                }
            };
            #endregion layout

        }
        #endregion Constructor
    }
}
