/*
 * Shows and edits the properties of the selected light objects through a
 * LightsPropertiesViewModel, using sliders, numeric steppers, a color picker, an on/off switch and
 * a falloff drop-down. Each control's change handler writes its value into the view model. The
 * view model's PropertyChanged is marshalled onto the UI thread and applied by UpdateProperty,
 * which detaches the control handlers while it sets controls so the new values are not echoed
 * back. DisplayData is the entry point on a selection change: it unhooks, replaces the view model
 * when the document changed, re-hooks and passes the lights on. Slider drags are grouped into one
 * undo record, opened at OnBeginChange and closed at OnEndChanged, with live values written
 * through the WithoutUndo setters.
 */
using Eto.Drawing;

using Eto.Forms;

using Rhino.DocObjects;

using Rhino.Geometry;

using Rhino.Runtime;

using Rhino.UI.Controls;
using Slider = Rhino.UI.Controls.Slider;

using Rhino.UI.ViewModels;



using System;


using System.ComponentModel;

using System.Linq;





namespace Rhino.UI.ObjectProperties

{
  /// <summary>
  /// The controls and layout are built once in the constructor; the view model is attached later
  /// through ViewModel or DisplayData, and the handlers are live only while it is hooked.
  /// </summary>
  class LightsPanel : Panel

  {
    #region members

    private TableLayout m_main_layout;

    /// <summary>
    /// Null until DisplayData receives a non-null document or the ViewModel setter is used; the
    /// slider handlers return early while it is null.
    /// </summary>
    private LightsPropertiesViewModel m_view_model;

    /// <summary>
    /// True between HookViewModel and UnHookViewModel, so repeated calls to either one do not
    /// subscribe or unsubscribe twice; it is set even when no view model exists.
    /// </summary>
    private bool m_view_model_hook;

    /// <summary>
    /// True while the control event handlers are attached; UpdateProperty clears it and sets it
    /// again around its control updates so those updates do not write back into the view model.
    /// </summary>
    private bool m_control_hook;

    private Label m_color_lb;

    private LabelSeparator m_fall_off_label_separator;

    private LabelSeparator m_color_label_separator;

    private LabelSeparator m_intensity_label_separator;

    private LabelSeparator m_shadow_intensity_label_separator;

    private LabelSeparator m_spotlight_hardness_label;

    private DropDown m_fall_off_dd;

    private NumericUpDownWithUnitParsing m_intensity_stepper;

    private NumericUpDownWithUnitParsing m_shadow_intensity_stepper;

    private NumericUpDownWithUnitParsing m_spotlight_hardness_stepper;

    private LabelSeparator m_width_separator;
    private LabelSeparator m_length_separator;
    private LabelSeparator m_radius_separator;
    private Slider m_width_slider;
    private Slider m_length_slider;
    private Slider m_radius_slider;
    private NumericUpDownWithUnitParsing m_width_stepper;
    private NumericUpDownWithUnitParsing m_length_stepper;
    private NumericUpDownWithUnitParsing m_radius_stepper;
    private TableLayout m_width_layout;
    private TableLayout m_length_layout;
    private TableLayout m_radius_layout;

    private Slider m_intensity_slider;

    private Slider m_shadow_intensity_slider;

    private Slider m_spotlight_hardness_slider;

    private ToggleSwitch m_enabled_cb;

    private Label m_enabled_lb;

    private TableLayout m_enabled_table;

    private ColorPicker m_colorPicker;

    private TableLayout m_spotlight_hardness_layout;

    private TableLayout m_color_and_enabled_layout;

    /// <summary>
    /// Serial number of the undo record opened for an intensity slider drag; 0 means no record is
    /// open, and BeginUndoRecord supplies the value.
    /// </summary>
    private uint undo_record_intensity_sn;

    private uint undo_record_shadow_intensity_sn;

    /// <summary>
    /// Same role for the spotlight hardness slider.
    /// </summary>
    private uint undo_record_spotlight_hardness_sn;
    /// <summary>
    /// The width, length and radius serials are passed by ref to SizeSliderChanged, so each size
    /// slider keeps its own open record.
    /// </summary>
    private uint undo_record_width_sn;
    private uint undo_record_length_sn;
    private uint undo_record_radius_sn;

    /// <summary>
    /// Shared by all three size sliders: true from OnBeginChange to OnEndChanged, and it makes
    /// UpdateSizeControl leave the slider range and position alone during a drag.
    /// </summary>
    private bool m_size_dragging;


    /// <summary>
    /// HookViewModel returns at once while m_view_model_hook is already true, so assigning here
    /// while hooked only swaps the reference; the subscriptions follow the new model after the next
    /// unhook and hook.
    /// </summary>
    public LightsPropertiesViewModel ViewModel
    {
      get
      {
        return m_view_model;
      }
      set
      {
        m_view_model = value;
        HookViewModel();
      }
    }
    #endregion

    #region constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="LightsPanel"/> class.
    /// </summary>
    public LightsPanel()
    {
      // The controls must exist before InitializeLayout places them into tables.
      InitializeControls();
      InitializeLayout();
    }
    #endregion

    #region methods

    private void InitializeControls()
    {
      // The intensity slider spans 0 to 5 with two decimals, while the stepper below accepts up to
      // 100000000, so higher intensities can be typed but not dragged to.
      m_intensity_slider = new Slider(null, false);

      m_intensity_slider.SetMinMax(0, 5);

      m_intensity_slider.Decimals = 2;

      m_intensity_slider.MultipleValues = false;

      m_intensity_slider.AllowValuesToCross = false;

      m_intensity_slider.AllowValuesToCrossRange = true;

      m_intensity_slider.AllowValuesToCrossMinRange = false;

      m_intensity_slider.DrawNumberUnderPoint = true;

      m_intensity_slider.DrawArrows = true;

      m_intensity_label_separator = new LabelSeparator();

      m_intensity_label_separator.Text = Localization.LocalizeString("Intensity", 509);

      // Intensity stepper control

      m_intensity_stepper = new NumericUpDownWithUnitParsing(true)
      {
        Width = 60,

        Height = 20,

        HideAlternateTextWhenValueChanges = true,

        DecimalPlaces = 2,

        Increment = 0.1f,

        MinValue = 0,

        MaxValue = 100000000.0f,

        AlternateText = Localization.LocalizeString("Varies", 510),

        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.OnValueChange
      };

      // Shadow intensity slider control

      m_shadow_intensity_slider = new Slider(null);

      // Shadow intensity is shown as a percentage from 0 to 100, while the view model holds a
      // fraction; UpdateProperty multiplies by 100 and the handlers divide by 100, so a stored
      // 0.35 shows as 35.
      m_shadow_intensity_slider.SetMinMax(0, 100);

      m_shadow_intensity_label_separator = new LabelSeparator();

      m_shadow_intensity_label_separator.Text = Localization.LocalizeString("Shadow intensity", 511);

      // Shadow intensity stepper control

      m_shadow_intensity_stepper = new NumericUpDownWithUnitParsing(true)
      {
        Width = 60,

        Height = 20,

        HideAlternateTextWhenValueChanges = true,

        DecimalPlaces = 0,

        Increment = 1.0f,

        MinValue = 0,

        MaxValue = 100.0f,

        AlternateText = Localization.LocalizeString("Varies", 512),

        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.OnValueChange
      };

      // Spotlight hardness slider control

      m_spotlight_hardness_slider = new Slider(null);

      // Spotlight hardness uses the same percentage scale and conversion as shadow intensity.
      m_spotlight_hardness_slider.SetMinMax(0, 100);

      m_spotlight_hardness_label = new LabelSeparator();

      m_spotlight_hardness_label.Text = Localization.LocalizeString("Spotlight hardness", 513);

      // Spotlight hardness stepper control

      m_spotlight_hardness_stepper = new NumericUpDownWithUnitParsing(true)
      {
        Width = 60,

        Height = 20,

        HideAlternateTextWhenValueChanges = true,

        DecimalPlaces = 0,

        Increment = 1.0f,

        MinValue = 0,

        MaxValue = 100.0f,

        AlternateText = Localization.LocalizeString("Varies", 514),

        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.OnValueChange
      };

      // On Column

      m_color_label_separator = new LabelSeparator();

      m_color_label_separator.Text = Localization.LocalizeString("Color:", 515);

      // Color Label

      m_color_lb = new Label
      {
        Text = Localization.LocalizeString("Color:", 516)
      };

      // Color Picker

      m_colorPicker = new ColorPicker();

      // Its PropertyChanged handler acts only on IsOn; UpdateProperty sets Indeterminate when the
      // view model's Enabled has no value.
      m_enabled_cb = new ToggleSwitch();

      // Enabled

      var enabled_row = new TableRow(new TableCell(m_enabled_cb));

      // Only Windows adds the separate "On" label beside the switch; on other platforms
      // m_enabled_lb stays null.
      if (HostUtils.RunningOnWindows)
      {
        m_enabled_lb = new Label() { Text = Localization.LocalizeString("On", 517), VerticalAlignment = VerticalAlignment.Center };

        enabled_row.Cells.Add(new TableCell(m_enabled_lb));
      }

      // The trailing cell scales, so it takes the spare width and keeps the switch and label
      // packed to the left.
      enabled_row.Cells.Add(new TableCell(null, true));

      // The null rows above and below take the spare height and centre the switch row vertically.
      m_enabled_table = new TableLayout
      {
        Spacing = new Size(5, 0),

        Rows = { null, enabled_row, null }
      };

      // Fall off
      m_fall_off_label_separator = new LabelSeparator();

      m_fall_off_label_separator.Text = Localization.LocalizeString("Falloff:", 518);

      m_fall_off_dd = new DropDown();

      // Keys "0", "1" and "2" map to the X, Y and Z unit vectors in FallOffValueChanged; the item
      // order must match the index FallOffIndex returns, because UpdateProperty selects by index.
      m_fall_off_dd.Items.Add(Localization.LocalizeString("Constant", 519), "0");

      m_fall_off_dd.Items.Add(Localization.LocalizeString("Linear", 520), "1");

      m_fall_off_dd.Items.Add(Localization.LocalizeString("Inverse Squared", 521), "2");

      m_width_separator = new LabelSeparator { Text = Localization.LocalizeString("Width", 5422) };
      m_length_separator = new LabelSeparator { Text = Localization.LocalizeString("Length", 5423) };
      m_radius_separator = new LabelSeparator { Text = Localization.LocalizeString("Radius", 5424) };

      // The three size controls share identical settings through the two factories below;
      // UpdateSizeControl later adjusts each slider's range separately.
      m_width_slider = CreateSizeSlider();
      m_length_slider = CreateSizeSlider();
      m_radius_slider = CreateSizeSlider();
      m_width_stepper = CreateSizeStepper();
      m_length_stepper = CreateSizeStepper();
      m_radius_stepper = CreateSizeStepper();
    }

    /// <summary>
    /// Starts at a range of 0 to 12.5 with three decimals; UpdateSizeControl widens the maximum as
    /// values grow, so this range only holds until the first update.
    /// </summary>
    private static Slider CreateSizeSlider()
    {
      var slider = new Slider(null, false);
      slider.SetMinMax(0, 12.5);
      slider.Decimals = 3;
      slider.MultipleValues = false;
      slider.AllowValuesToCross = false;
      slider.AllowValuesToCrossRange = true;
      slider.AllowValuesToCrossMinRange = false;
      slider.DrawNumberUnderPoint = true;
      slider.DrawArrows = true;
      return slider;
    }

    /// <summary>
    /// Three decimal places match the size slider's precision, and the large maximum lets typed
    /// sizes go well beyond the slider's range.
    /// </summary>
    private static NumericUpDownWithUnitParsing CreateSizeStepper()
    {
      return new NumericUpDownWithUnitParsing(true)
      {
        Width = 60,
        Height = 20,
        HideAlternateTextWhenValueChanges = true,
        DecimalPlaces = 3,
        Increment = 0.1f,
        MinValue = 0,
        MaxValue = 100000000.0f,
        AlternateText = Localization.LocalizeString("Varies", 5425),
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.OnValueChange
      };
    }

    /// <summary>
    /// Wraps the stepper in a table with null rows so it is vertically centred. On Windows the
    /// stepper is left of the slider and elsewhere right of it; only the slider cell scales to fill
    /// the width.
    /// </summary>
    private static TableLayout CreateSizeLayout(Slider slider, NumericUpDownWithUnitParsing stepper)
    {
      TableLayout inner_layout;

      inner_layout = new TableLayout
      {
        Rows =
        {
          null,

          new TableRow(stepper),

          null
        }
      };

      var row = HostUtils.RunningOnWindows
        ? new TableRow(new TableCell(inner_layout, false), new TableCell(slider, true))
        : new TableRow(new TableCell(slider, true), new TableCell(inner_layout, false));

      return new TableLayout
      {
        Spacing = new Size(5, 5),
        Rows = { row, null }
      };
    }

    /// <summary>
    /// Arranges the controls differently per platform and stacks them into one column, with each
    /// section's label separator in the row above its controls.
    /// </summary>
    private void InitializeLayout()
    {
      // On Column

      m_color_and_enabled_layout = null;

      // On macOS the color label, picker and switch share one row; on Windows the switch, color
      // separator and picker are stacked; on any other platform this layout stays null.
      if (HostUtils.RunningOnOSX)
      {
        m_color_and_enabled_layout = new TableLayout
        {
          Spacing = new Size(5, 5),

          Rows =
          {
            new TableRow(new TableCell(m_color_lb, false),

            new TableCell(m_colorPicker, true),

            new TableCell(m_enabled_table, false)),

            null
          }
        };
      }

      if (HostUtils.RunningOnWindows)
      {
        m_color_and_enabled_layout = new TableLayout
        {
          Spacing = new Size(5, 5),

          Rows =
          {
            new TableRow(m_enabled_table),

            new TableRow(m_color_label_separator),

            new TableRow(m_colorPicker),

            null
          }
        };
      }

      // Intensity

      TableLayout intensity_column_layout;

      {
        var intensity_stepper = new TableLayout
        {
          Rows =
          {
            null,

            new TableRow(m_intensity_stepper),

            null
          }
        };

        // macOS puts the intensity slider first; every other platform, not only Windows, puts the
        // stepper first.
        if (HostUtils.RunningOnOSX)
        {
          intensity_column_layout = new TableLayout
          {
            Spacing = new Size(5, 5),
            Rows =
            {
              new TableRow(new TableCell(m_intensity_slider, true),

              new TableCell(intensity_stepper, false)),

              null
            }
          };
        }
        else
        {
          intensity_column_layout = new TableLayout
          {
            Spacing = new Size(5, 5),
            Rows =
            {
              new TableRow(new TableCell(intensity_stepper, false),

              new TableCell(m_intensity_slider, true)),

              null
            }
          };
        }
      }
      // Shadow Intensity

      TableLayout shadow_intensity_column_layout;

      {
        var shadow_intensity_stepper = new TableLayout
        {
          Rows =
          {
            null,

            new TableRow(m_shadow_intensity_stepper),

            null
          }
        };

        // Same macOS and other-platform split as the intensity row.
        if (HostUtils.RunningOnOSX)
        {
          shadow_intensity_column_layout = new TableLayout
          {
            Spacing = new Size(5, 5),

            Rows =
            {
              new TableRow(new TableCell(m_shadow_intensity_slider, true),

              new TableCell(shadow_intensity_stepper, false)),

              null
            }
          };
        }
        else
        {
          shadow_intensity_column_layout = new TableLayout
          {
            Spacing = new Size(5, 5),
            Rows =
            {
              new TableRow(
              new TableCell(shadow_intensity_stepper, false),

              new TableCell(m_shadow_intensity_slider, false)),

              null
            }
          };
        }
      }

      // Spotlight hardness

      m_spotlight_hardness_layout = null;

      {
        var spotlight_hardness_stepper = new TableLayout
        {
          Rows =
          {
            null,

            new TableRow(m_spotlight_hardness_stepper),

            null
          }
        };

        // This layout is built only on macOS or Windows.
        if (HostUtils.RunningOnOSX)
        {
          m_spotlight_hardness_layout = new TableLayout
          {
            Spacing = new Size(5, 5),

            Rows =
            {
              new TableRow(new TableCell(m_spotlight_hardness_slider, true),

              new TableCell(spotlight_hardness_stepper, false)),

              null
            }
          };
        }

        if (HostUtils.RunningOnWindows)
        {
          m_spotlight_hardness_layout = new TableLayout
          {
            Spacing = new Size(5, 5),

            Rows =
            {
              new TableRow(new TableCell(spotlight_hardness_stepper, false),

              new TableCell(m_spotlight_hardness_slider, true)),

              null
            }
          };
        }
      }

      // Each size row is built from its own slider and stepper pair by the shared helper.
      m_width_layout = CreateSizeLayout(m_width_slider, m_width_stepper);
      m_length_layout = CreateSizeLayout(m_length_slider, m_length_stepper);
      m_radius_layout = CreateSizeLayout(m_radius_slider, m_radius_stepper);

      // Rows appear in this order in the panel; UpdateProperty toggles the visibility of the
      // hardness, falloff and size rows from the view model's *_Enabled flags, and the final null
      // row takes the spare height.
      m_main_layout = new TableLayout
      {
        Spacing = new Size(5, 5),

        Rows =
        {
          new TableRow(m_color_and_enabled_layout),

          new TableRow(m_intensity_label_separator),

          new TableRow(intensity_column_layout),

          new TableRow(m_shadow_intensity_label_separator),

          new TableRow(shadow_intensity_column_layout),

          new TableRow(m_spotlight_hardness_label),

          new TableRow(m_spotlight_hardness_layout),

          new TableRow(m_fall_off_label_separator),

          new TableRow(m_fall_off_dd),

          new TableRow(m_radius_separator),

          new TableRow(m_radius_layout),

          new TableRow(m_width_separator),

          new TableRow(m_width_layout),

          new TableRow(m_length_separator),

          new TableRow(m_length_layout),

          null
        }
      };

      // The whole column is placed in a single cell of this outer table, which becomes the panel's
      // content.
      var layout = new RhinoPropertiesPageTableLayout
      {
        Spacing = new Size(5, 5),

        Rows ={

          new TableRow(

            new TableCell(m_main_layout)),

          null
        }
      };

      this.Content = layout;
    }

    /// <summary>
    /// Method for the Rhino properties panels
    /// </summary>
    public void PageOpening(bool active)
    {
      if (active == true)
      {
        HookViewModel();
      }
      else
      {
        UnHookViewModel();
      }
    }

    /// <summary>
    /// Guarded by m_control_hook, so calling it twice attaches each handler once. Steppers report
    /// through ValueChanged, while sliders report through PropertyChanged with begin, value and end
    /// notifications.
    /// </summary>
    private void RegisterControls()
    {
      if (m_control_hook == false)
      {
        m_intensity_slider.PropertyChanged += new PropertyChangedEventHandler(IntensitySliderValueChanged);

        m_shadow_intensity_slider.PropertyChanged += new PropertyChangedEventHandler(ShadowIntensitySliderValueChanged);

        m_spotlight_hardness_slider.PropertyChanged += new PropertyChangedEventHandler(SpotlightHardnessSliderValueChanged);

        m_intensity_stepper.ValueChanged += new EventHandler<EventArgs>(IntensityStepperValueChanged);

        m_shadow_intensity_stepper.ValueChanged += new EventHandler<EventArgs>(ShadowIntensityStepperValueChanged);

        m_spotlight_hardness_stepper.ValueChanged += new EventHandler<EventArgs>(SpotlightHardnessStepperValueChanged);

        m_enabled_cb.PropertyChanged += new PropertyChangedEventHandler(EnabledValueChanged);

        m_colorPicker.ValueChanged += new EventHandler<EventArgs>(ColorValueChanged);

        m_fall_off_dd.SelectedIndexChanged += new EventHandler<EventArgs>(FallOffValueChanged);

        m_width_slider.PropertyChanged += new PropertyChangedEventHandler(WidthSliderValueChanged);
        m_length_slider.PropertyChanged += new PropertyChangedEventHandler(LengthSliderValueChanged);
        m_radius_slider.PropertyChanged += new PropertyChangedEventHandler(RadiusSliderValueChanged);

        m_width_stepper.ValueChanged += new EventHandler<EventArgs>(WidthStepperValueChanged);
        m_length_stepper.ValueChanged += new EventHandler<EventArgs>(LengthStepperValueChanged);
        m_radius_stepper.ValueChanged += new EventHandler<EventArgs>(RadiusStepperValueChanged);

        m_control_hook = true;
      }
    }

    /// <summary>
    /// Removing with new delegate instances works because C# delegates compare equal when they
    /// share the same target and method.
    /// </summary>
    private void UnRegisterControls()
    {
      if (m_control_hook == true)
      {
        m_intensity_slider.PropertyChanged -= new PropertyChangedEventHandler(IntensitySliderValueChanged);

        m_shadow_intensity_slider.PropertyChanged -= new PropertyChangedEventHandler(ShadowIntensitySliderValueChanged);

        m_spotlight_hardness_slider.PropertyChanged -= new PropertyChangedEventHandler(SpotlightHardnessSliderValueChanged);

        m_intensity_stepper.ValueChanged -= new EventHandler<EventArgs>(IntensityStepperValueChanged);

        m_shadow_intensity_stepper.ValueChanged -= new EventHandler<EventArgs>(ShadowIntensityStepperValueChanged);

        m_spotlight_hardness_stepper.ValueChanged -= new EventHandler<EventArgs>(SpotlightHardnessStepperValueChanged);

        m_enabled_cb.PropertyChanged -= new PropertyChangedEventHandler(EnabledValueChanged);

        m_colorPicker.ValueChanged -= new EventHandler<EventArgs>(ColorValueChanged);

        m_fall_off_dd.SelectedIndexChanged -= new EventHandler<EventArgs>(FallOffValueChanged);

        m_width_slider.PropertyChanged -= new PropertyChangedEventHandler(WidthSliderValueChanged);
        m_length_slider.PropertyChanged -= new PropertyChangedEventHandler(LengthSliderValueChanged);
        m_radius_slider.PropertyChanged -= new PropertyChangedEventHandler(RadiusSliderValueChanged);

        m_width_stepper.ValueChanged -= new EventHandler<EventArgs>(WidthStepperValueChanged);
        m_length_stepper.ValueChanged -= new EventHandler<EventArgs>(LengthStepperValueChanged);
        m_radius_stepper.ValueChanged -= new EventHandler<EventArgs>(RadiusStepperValueChanged);

        m_control_hook = false;
      }
    }

    /// <summary>
    /// Detaches the controls first, then the view model event, then the model's own listeners; the
    /// flag is cleared even when there is no view model.
    /// </summary>
    private void UnHookViewModel()
    {
      if (m_view_model_hook == true)
      {
        if (m_view_model != null)
        {
          UnRegisterControls();

          m_view_model.PropertyChanged -= ViewModelPropertyChanged;

          m_view_model.UnHookListeners();
        }

        m_view_model_hook = false;
      }
    }

    /// <summary>
    /// Mirrors UnHookViewModel in reverse: controls are attached before the view model can raise
    /// changes.
    /// </summary>
    private void HookViewModel()
    {
      if (m_view_model_hook == false)
      {
        if (m_view_model != null)
        {
          RegisterControls();

          m_view_model.PropertyChanged += ViewModelPropertyChanged;

          m_view_model.HookListeners();
        }

        m_view_model_hook = true;
      }
    }

    /// <summary>
    /// Application.Instance.Invoke runs UpdateProperty on the UI thread, since the view model's
    /// notifications may come from elsewhere.
    /// </summary>
    private void ViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      Application.Instance.Invoke(() =>

      {
        UpdateProperty(e.PropertyName);
      });
    }

    /// <summary>
    /// Handles one property name per call, by exact string match; names it does not know change
    /// nothing except detaching and re-attaching the control handlers.
    /// </summary>
    private void UpdateProperty(string property)
    {
      // Without this, setting a slider or stepper value below would fire its handler and write the
      // same value back into the view model, possibly opening undo records.
      UnRegisterControls();

      // Update Intensity
      if (property.Equals("Intensity"))
      {
        // A null intensity shows the stepper's alternate "Varies" text and parks the slider at 1;
        // the stepper's own value is left as it was.
        if (!((this.ViewModel.Intensity).HasValue))
        {
          m_intensity_stepper.IsAlternateTextVisible = true;

          m_intensity_slider.Value1 = 1;
        }
        else
        {
          var intensity_value = (this.ViewModel.Intensity).Value;

          m_intensity_stepper.IsAlternateTextVisible = false;

          m_intensity_stepper.Value = intensity_value;

          m_intensity_slider.Value1 = intensity_value;
        }
      }

      // Update Spotlight hardness
      if (property.Equals("SpotlightHardness_Enabled"))
      {
        // The whole hardness row, its slider and its label follow the same flag.
        m_spotlight_hardness_layout.Visible = this.ViewModel.SpotlightHardness_Enabled;

        m_spotlight_hardness_slider.Visible = this.ViewModel.SpotlightHardness_Enabled;

        m_spotlight_hardness_label.Visible = this.ViewModel.SpotlightHardness_Enabled;
      }

      // Update Fall off
      if (property.Equals("LightFalloff_Enabled"))
      {
        m_fall_off_dd.Visible = this.ViewModel.LightFalloff_Enabled;

        m_fall_off_label_separator.Visible = this.ViewModel.LightFalloff_Enabled;
      }

      // Update Enabled
      if (property.Equals("Enabled"))
      {
        // With no value the switch is indeterminate and IsOn is left unchanged; with a value, IsOn
        // is set to it.
        m_enabled_cb.Indeterminate = !(this.ViewModel.Enabled.HasValue);

        if (this.ViewModel.Enabled.HasValue)
        {
          m_enabled_cb.IsOn = (this.ViewModel.Enabled.Value);
        }
      }

      if (property.Equals("ShadowIntensity"))
      {
        // A null value shows "Varies" and parks the slider at 100 percent.
        if (this.ViewModel.ShadowIntensity == null)
        {
          m_shadow_intensity_stepper.IsAlternateTextVisible = true;

          m_shadow_intensity_slider.Value1 = 100;
        }
        else
        {
          // Fraction to percent, for example 0.35 becomes 35 on both the stepper and the slider.
          var shadow_value = this.ViewModel.ShadowIntensity.Value * 100.0;

          m_shadow_intensity_stepper.IsAlternateTextVisible = false;

          m_shadow_intensity_stepper.Value = shadow_value;

          m_shadow_intensity_slider.Value1 = shadow_value;
        }
      }

      if (property.Equals("SpotlightHardness"))
      {
        // A null value shows "Varies" and parks the slider at 100 percent.
        if (this.ViewModel.SpotlightHardness == null)
        {
          m_spotlight_hardness_stepper.IsAlternateTextVisible = true;

          m_spotlight_hardness_slider.Value1 = 100;
        }
        else
        {
          // Fraction to percent, as for shadow intensity; 0.8 becomes 80.
          var spotlight_hardness_value = this.ViewModel.SpotlightHardness.Value * 100.0;

          m_spotlight_hardness_stepper.IsAlternateTextVisible = false;

          m_spotlight_hardness_stepper.Value = spotlight_hardness_value;

          m_spotlight_hardness_slider.Value1 = spotlight_hardness_value;
        }
      }

      if (property.Equals("Color"))
      {
        // With no color the picker shows black.
        if (this.ViewModel.Color == null)
        {
          m_colorPicker.Value = Colors.Black;
        }
        else
        {
          m_colorPicker.Value = this.ViewModel.Color.Value;
        }
      }

      if (property.Equals("FallOff"))
      {
        if (this.ViewModel.FallOff == null)
        {
          // -1 clears the selection; FallOffIndex also yields -1 for any vector that is not
          // exactly one of the three unit axes, for example (0.5, 0.5, 0).
          m_fall_off_dd.SelectedIndex = -1;
        }
        else
        {
          var v = this.ViewModel.FallOff.Value;

          m_fall_off_dd.SelectedIndex = FallOffIndex(v);
        }

      }

      // Any of the four flags recomputes every size row, because the radius row depends on two of
      // them together.
      if (property.Equals("RectangularWidth_Enabled") || property.Equals("Length_Enabled") || property.Equals("Radius_Enabled") || property.Equals("DirectionalAngle_Enabled"))
      {
        bool width_enabled = this.ViewModel.RectangularWidth_Enabled;
        bool length_enabled = this.ViewModel.Length_Enabled;
        bool radius_enabled = this.ViewModel.Radius_Enabled;
        bool angle_enabled = this.ViewModel.DirectionalAngle_Enabled;
        m_width_separator.Visible = width_enabled;
        m_width_layout.Visible = width_enabled;
        m_length_separator.Visible = length_enabled;
        m_length_layout.Visible = length_enabled;
        // The radial row is shown when either the radius or the directional angle applies.
        var radial_visible = radius_enabled || angle_enabled;
        m_radius_separator.Visible = radial_visible;
        m_radius_layout.Visible = radial_visible;
        // Label the radial row "Angle" when only the directional angle applies.
        m_radius_separator.Text = angle_enabled && !radius_enabled
          ? Localization.LocalizeString("Angle", 5426)
          : Localization.LocalizeString("Radius", 5427);
      }

      if (property.Equals("RectangularWidth"))
      {
        // m_size_dragging is passed on so an update caused by the user's own drag does not rescale
        // the slider under the pointer.
        UpdateSizeControl(m_width_slider, m_width_stepper, this.ViewModel.RectangularWidth, m_size_dragging);
      }

      if (property.Equals("Length"))
      {
        UpdateSizeControl(m_length_slider, m_length_stepper, this.ViewModel.Length, m_size_dragging);
      }

      if (property.Equals("Radius"))
      {
        // In angle mode the radial slider uses its own floor.
        bool angleMode = this.ViewModel.DirectionalAngle_Enabled && (this.ViewModel.Radius_Enabled == false);
        // In angle mode the slider maximum never drops below 45, otherwise below 12.5; for example
        // a value of 10 gives a range of 0 to 45 in angle mode, and a radius of 20 gives 0 to 25
        // otherwise.
        UpdateSizeControl(m_radius_slider, m_radius_stepper, this.ViewModel.Radius, m_size_dragging, angleMode ? 45.0 : 12.5);
      }

      RegisterControls();
    }

    /// <summary>
    /// The stepper is always updated; the slider only when no drag is in progress. The maximum is
    /// 125 percent of the value but at least the floor, so a value of 40 with floor 12.5 gives 0 to
    /// 50, while null gives 0 to floor with no slider value.
    /// </summary>
    private static void UpdateSizeControl(Slider slider, NumericUpDownWithUnitParsing stepper, double? value, bool dragging, double floor = 12.5)
    {
      if (value == null)
      {
        stepper.IsAlternateTextVisible = true;
      }
      else
      {
        stepper.IsAlternateTextVisible = false;
        stepper.Value = value.Value;
      }

      // During a drag the slider itself is the source of the value, and changing its range would
      // move the thumb relative to the pointer.
      if (dragging)
        return;

      // Adaptive slider range: 25% headroom above the current value,
      // never below the floor.
      var current = value ?? 0;
      slider.SetMinMax(0, Math.Max(floor, current * 1.25));
      slider.Value1 = value;
    }

    private void FallOffValueChanged(object sender, EventArgs e)
    {
      Vector3d fall_off_vec;

      fall_off_vec = new Vector3d();

      // Nothing is written while no item is selected.
      if (m_fall_off_dd.SelectedIndex != -1)
      {
        if (m_fall_off_dd.SelectedKey.Equals("0"))
        {
          fall_off_vec.X = 1;

          fall_off_vec.Y = 0;

          fall_off_vec.Z = 0;
        }
        else if (m_fall_off_dd.SelectedKey.Equals("1"))
        {
          fall_off_vec.X = 0;

          fall_off_vec.Y = 1;

          fall_off_vec.Z = 0;
        }
        else if (m_fall_off_dd.SelectedKey.Equals("2"))
        {
          fall_off_vec.X = 0;

          fall_off_vec.Y = 0;

          fall_off_vec.Z = 1;
        }

        // Uses the regular FallOff setter, unlike the slider paths that use the WithoutUndo
        // setters.
        this.ViewModel.FallOff = fall_off_vec;

        // The stepper's intensity is written back together with the new falloff when the selected
        // lights share one intensity.
        if (!m_intensity_stepper.IsAlternateTextVisible)
          this.ViewModel.Intensity = m_intensity_stepper.Value;
      }
    }

    private void EnabledValueChanged(object sender, PropertyChangedEventArgs e)
    {
      // Notifications from the switch for any other property are ignored, so setting Indeterminate
      // in UpdateProperty does not write Enabled.
      if (e.PropertyName != nameof(ToggleSwitch.IsOn))
      {
        return;
      }
      this.ViewModel.Enabled = m_enabled_cb.IsOn;
    }

    /// <summary>
    /// Stepper edits go through the regular setters; only slider drags use the WithoutUndo variants
    /// together with an explicit undo record.
    /// </summary>
    private void IntensityStepperValueChanged(object sender, EventArgs e)
    {
      this.ViewModel.Intensity = m_intensity_stepper.Value;
    }

    private void ShadowIntensityStepperValueChanged(object sender, EventArgs e)
    {
      // Percent back to fraction, for example 35 becomes 0.35.
      this.ViewModel.ShadowIntensity = m_shadow_intensity_stepper.Value / 100;
    }

    private void SpotlightHardnessStepperValueChanged(object sender, EventArgs e)
    {
      // Percent back to fraction, for example 80 becomes 0.8.
      this.ViewModel.SpotlightHardness = m_spotlight_hardness_stepper.Value / 100;
    }

    private void WidthStepperValueChanged(object sender, EventArgs e)
    {
      this.ViewModel.RectangularWidth = m_width_stepper.Value;
    }

    private void LengthStepperValueChanged(object sender, EventArgs e)
    {
      this.ViewModel.Length = m_length_stepper.Value;
    }

    private void RadiusStepperValueChanged(object sender, EventArgs e)
    {
      this.ViewModel.Radius = m_radius_stepper.Value;
    }

    /// <summary>
    /// Each size slider passes its own undo serial by ref, so an open record is tracked per slider.
    /// </summary>
    private void WidthSliderValueChanged(object sender, PropertyChangedEventArgs e)
    {
      SizeSliderChanged(e, m_width_slider, ref undo_record_width_sn, Localization.LocalizeString("Light width change", 5428),
        v => this.ViewModel.RectangularWidthWithoutUndo = v);
    }

    private void LengthSliderValueChanged(object sender, PropertyChangedEventArgs e)
    {
      SizeSliderChanged(e, m_length_slider, ref undo_record_length_sn, Localization.LocalizeString("Light length change", 5429),
        v => this.ViewModel.LengthWithoutUndo = v);
    }

    private void RadiusSliderValueChanged(object sender, PropertyChangedEventArgs e)
    {
      SizeSliderChanged(e, m_radius_slider, ref undo_record_radius_sn, Localization.LocalizeString("Light radius change", 5430),
        v => this.ViewModel.RadiusWithoutUndo = v);
    }

    /// <summary>
    /// OnBeginChange opens one undo record, and the zero check stops a second one while a record is
    /// open. Each Value1 notification writes the live value without undo. OnEndChanged writes the
    /// final value once more, closes the record and resets the serial to 0. Unlike the intensity
    /// handlers, it also sets m_size_dragging and does not redraw the views.
    /// </summary>
    private void SizeSliderChanged(PropertyChangedEventArgs e, Slider slider, ref uint undo_sn, string undoName, Action<double> setValue)
    {
      if (m_view_model == null) return;
      var doc = m_view_model.Doc;
      if (doc == null) return;

      if (e.PropertyName.Equals("OnBeginChange"))
      {
        // Set before any value is written, so the view model updates that follow the drag leave
        // the slider range alone.
        m_size_dragging = true;

        if (undo_sn == 0)
        {
          undo_sn = doc.BeginUndoRecord(undoName);
        }
      }

      if (e.PropertyName.Equals("Value1"))
      {
        setValue((double)slider.Value1);
      }

      if (e.PropertyName.Equals("OnEndChanged"))
      {
        // Clearing the flag before the final write lets any resulting size update reach
        // UpdateSizeControl with dragging false, so the slider range is recomputed for the final
        // value.
        m_size_dragging = false;

        setValue((double)slider.Value1);

        // The record is closed only if one was opened for this drag.
        if (undo_sn > 0)
        {
          doc.EndUndoRecord(undo_sn);
          undo_sn = 0;
        }
      }
    }

    /// <summary>
    /// Follows the same begin, value and end sequence as SizeSliderChanged, using its own serial
    /// and redrawing after every live value.
    /// </summary>
    private void IntensitySliderValueChanged(object sender, PropertyChangedEventArgs e)
    {
      if (m_view_model == null)
      {
        return;
      }

      var doc = m_view_model.Doc;

      if (doc == null)
      {
        return;
      }

      if (e.PropertyName.Equals("OnBeginChange"))
      {
        if (undo_record_intensity_sn == 0)
        {
          undo_record_intensity_sn = doc.BeginUndoRecord(Localization.LocalizeString("Light intensity change", 522));
        }
      }

      if (e.PropertyName.Equals("Value1"))
      {
        // The view model already holds the slider's scale for intensity, so no conversion is
        // needed.
        this.ViewModel.IntensityWithoutUndo = (double)m_intensity_slider.Value1;

        // Redrawing on each value lets the viewports follow the drag while the undo record is
        // still open.
        doc.Views.Redraw();
      }

      if (e.PropertyName.Equals("OnEndChanged"))
      {
        if (undo_record_intensity_sn > 0)
        {
          doc.EndUndoRecord(undo_record_intensity_sn);

          undo_record_intensity_sn = 0;
        }
      }
    }

    private void ShadowIntensitySliderValueChanged(object sender, PropertyChangedEventArgs e)
    {
      if (m_view_model == null)
      {
        return;
      }

      var doc = m_view_model.Doc;

      if (doc == null)
      {
        return;
      }

      if (e.PropertyName.Equals("OnBeginChange"))
      {
        if (undo_record_shadow_intensity_sn == 0)
        {
          undo_record_shadow_intensity_sn = doc.BeginUndoRecord(Localization.LocalizeString("Light shadow intensity change", 523));
        }
      }

      if (e.PropertyName.Equals("Value1"))
      {
        // Percent to fraction; a slider value of 50 becomes 0.5.
        this.ViewModel.ShadowIntensityWithoutUndo = (double)m_shadow_intensity_slider.Value1 / 100.0f;

        doc.Views.Redraw();
      }

      if (e.PropertyName.Equals("OnEndChanged"))
      {
        if (undo_record_shadow_intensity_sn > 0)
        {
          doc.EndUndoRecord(undo_record_shadow_intensity_sn);

          undo_record_shadow_intensity_sn = 0;
        }
      }
    }

    private void SpotlightHardnessSliderValueChanged(object sender, PropertyChangedEventArgs e)
    {
      if (m_view_model == null)
      {
        return;
      }

      var doc = m_view_model.Doc;

      if (doc == null)
      {
        return;
      }

      if (e.PropertyName.Equals("OnBeginChange"))
      {
        if (undo_record_spotlight_hardness_sn == 0)
        {
          undo_record_spotlight_hardness_sn = doc.BeginUndoRecord(Localization.LocalizeString("Spotlight hardness change", 524));
        }
      }

      if (e.PropertyName.Equals("Value1"))
      {
        // Percent to fraction; a slider value of 25 becomes 0.25.
        this.ViewModel.SpotlightHardnessWithoutUndo = (double)m_spotlight_hardness_slider.Value1 / 100.0f;

        doc.Views.Redraw();
      }

      if (e.PropertyName.Equals("OnEndChanged"))
      {
        if (undo_record_spotlight_hardness_sn > 0)
        {
          doc.EndUndoRecord(undo_record_spotlight_hardness_sn);

          undo_record_spotlight_hardness_sn = 0;
        }
      }
    }

    /// <summary>
    /// The picker's value is written directly, with no conversion.
    /// </summary>
    private void ColorValueChanged(object sender, EventArgs e)
    {
      this.ViewModel.Color = m_colorPicker.Value;
    }

    /// <summary>
    /// Method for the Rhino properties panels, called when object selection has changed
    /// </summary>
    /// <param name="lights"></param>
    /// <param name="doc"></param>
    public void DisplayData(LightObject[] lights, Rhino.RhinoDoc doc)
    {
      // The panel unhooks before the view model may be replaced, so the old model's events and
      // listeners are released; the current model is then hooked and given the new selection.
      UnHookViewModel();

      CheckDocumentChanged(doc);

      HookViewModel();

      if (this.ViewModel == null)
      {
        return;
      }

      this.ViewModel.UpdateSelection(lights);
    }

    /// <summary>
    /// Creates a new view model when there is none or when the document's RuntimeSerialNumber
    /// differs from the model's DocSerial; a null document keeps the current model. DisplayData has
    /// already unhooked the old model before it is dropped.
    /// </summary>
    private void CheckDocumentChanged(Rhino.RhinoDoc doc)
    {
      if (doc == null)
      {
        return;
      }

      if (m_view_model == null)
      {
        m_view_model = new LightsPropertiesViewModel(doc);
      }
      else
      {
        if (m_view_model.DocSerial != doc.RuntimeSerialNumber)
        {
          m_view_model = new LightsPropertiesViewModel(doc);
        }
      }
    }

    #endregion

    /// <summary>
    /// Maps a falloff vector to the drop-down index using Equals against the three unit axes:
    /// (1,0,0) gives 0, (0,1,0) gives 1, (0,0,1) gives 2, and anything else gives -1, which clears
    /// the selection.
    /// </summary>
    public static int FallOffIndex(Vector3d vec)
    {
      var v0 = new Vector3d(1.0f, 0.0f, 0.0f);
      var v1 = new Vector3d(0.0f, 1.0f, 0.0f);
      var v2 = new Vector3d(0.0f, 0.0f, 1.0f);

      if (vec.Equals(v0))
      {
        return 0;
      }
      else if (vec.Equals(v1))
      {
        return 1;
      }
      else if (vec.Equals(v2))
      {
        return 2;
      }
      else
      {
        return -1;
      }
    }
  }
}
