/*
 * Modal Eto dialog that edits up to eight display lights and sends every edit straight to the
 * display-attributes view model. Each light is shown as a direction (X, Y and Z spinners) plus
 * diffuse and specular color swatches. The constructor pads the given LightArray to eight entries,
 * builds the controls and layout, fills the controls from Lights, saves the result in LightsCopy
 * and only then hooks the spinner events, all while setup is true so nothing is sent during
 * construction. After that, any spinner change or color-property set runs OnUpdateNow, which
 * rebuilds a fresh array from the controls, stores it in Lights and passes it to SetCustomLights.
 * Cancel restores Lights to the saved copy and closes with false; OK closes with true.
 */
using Eto.Forms;
using Eto.Drawing;
using System;
using System.ComponentModel;
using Rhino.UI.Controls;
using Rhino.DocObjects;
using Rhino;
using Rhino.Render;
using Rhino.Geometry;
using System.Runtime.CompilerServices;

namespace Rhino.UI.Internal.OptionsPages
{
  /// <summary>
  /// The dialog implements INotifyPropertyChanged and sets itself as DataContext. The swatches are
  /// created with the names of its LightColorN and LightSpecularN properties.
  /// </summary>
  internal class CustomLightsDialog : Dialog<bool>, System.ComponentModel.INotifyPropertyChanged
  {
    /// <summary>
    /// Set by the first OnClosing, so the window position is saved at most once even if closing
    /// runs again.
    /// </summary>
    bool closed;
    /// <summary>
    /// Header labels, one per light; InitializeLayout places each one above its light's control
    /// row.
    /// </summary>
    Label m_light_1_lb;
    Label m_light_2_lb;
    Label m_light_3_lb;
    Label m_light_4_lb;
    Label m_light_5_lb;
    Label m_light_6_lb;
    Label m_light_7_lb;
    Label m_light_8_lb;
    #region X,Y,Z Controls
    /// <summary>
    /// Direction spinners, three per light. UpdateLights reads their Value into the rebuilt light's
    /// Direction, and once RegisterControls has run each ValueChanged sends the whole set to the
    /// view model.
    /// </summary>
    NumericUpDownWithUnitParsing m_light_1_x;
    NumericUpDownWithUnitParsing m_light_1_y;
    NumericUpDownWithUnitParsing m_light_1_z;
    NumericUpDownWithUnitParsing m_light_2_x;
    NumericUpDownWithUnitParsing m_light_2_y;
    NumericUpDownWithUnitParsing m_light_2_z;
    NumericUpDownWithUnitParsing m_light_3_x;
    NumericUpDownWithUnitParsing m_light_3_y;
    NumericUpDownWithUnitParsing m_light_3_z;
    NumericUpDownWithUnitParsing m_light_4_x;
    NumericUpDownWithUnitParsing m_light_4_y;
    NumericUpDownWithUnitParsing m_light_4_z;
    NumericUpDownWithUnitParsing m_light_5_x;
    NumericUpDownWithUnitParsing m_light_5_y;
    NumericUpDownWithUnitParsing m_light_5_z;
    NumericUpDownWithUnitParsing m_light_6_x;
    NumericUpDownWithUnitParsing m_light_6_y;
    NumericUpDownWithUnitParsing m_light_6_z;
    NumericUpDownWithUnitParsing m_light_7_x;
    NumericUpDownWithUnitParsing m_light_7_y;
    NumericUpDownWithUnitParsing m_light_7_z;
    NumericUpDownWithUnitParsing m_light_8_x;
    NumericUpDownWithUnitParsing m_light_8_y;
    NumericUpDownWithUnitParsing m_light_8_z;
    #endregion
    #region  Colors & Specular
    /// <summary>
    /// Diffuse swatches. Each is created with the name of the matching LightColorN property, which
    /// is the name PropertyChanged reports when that property is set.
    /// </summary>
    Rhino.UI.Internal.TabPanels.Controls.ColorDrawable m_light_1_color;
    Rhino.UI.Internal.TabPanels.Controls.ColorDrawable m_light_2_color;
    Rhino.UI.Internal.TabPanels.Controls.ColorDrawable m_light_3_color;
    Rhino.UI.Internal.TabPanels.Controls.ColorDrawable m_light_4_color;
    Rhino.UI.Internal.TabPanels.Controls.ColorDrawable m_light_5_color;
    Rhino.UI.Internal.TabPanels.Controls.ColorDrawable m_light_6_color;
    Rhino.UI.Internal.TabPanels.Controls.ColorDrawable m_light_7_color;
    Rhino.UI.Internal.TabPanels.Controls.ColorDrawable m_light_8_color;
    /// <summary>
    /// Specular swatches, paired with the LightSpecularN properties in the same way the diffuse
    /// swatches pair with LightColorN.
    /// </summary>
    Rhino.UI.Internal.TabPanels.Controls.ColorDrawable m_light_1_specular;
    Rhino.UI.Internal.TabPanels.Controls.ColorDrawable m_light_2_specular;
    Rhino.UI.Internal.TabPanels.Controls.ColorDrawable m_light_3_specular;
    Rhino.UI.Internal.TabPanels.Controls.ColorDrawable m_light_4_specular;
    Rhino.UI.Internal.TabPanels.Controls.ColorDrawable m_light_5_specular;
    Rhino.UI.Internal.TabPanels.Controls.ColorDrawable m_light_6_specular;
    Rhino.UI.Internal.TabPanels.Controls.ColorDrawable m_light_7_specular;
    Rhino.UI.Internal.TabPanels.Controls.ColorDrawable m_light_8_specular;
    #endregion
    /// <summary>
    /// OK closes with true and Cancel closes with false; both handlers are attached in
    /// InitializeControls.
    /// </summary>
    Button ButtonOK;
    Button ButtonCancel;
    /// <summary>
    /// Runs UseCurrentSceneLights, which replaces Lights with the scene's lights.
    /// </summary>
    Button m_use_current_scene_lights_button;
    /// <summary>
    /// Runs ResetLights, which reloads the controls from the light list in the view model's
    /// display-mode description.
    /// </summary>
    Button m_reset_button;
    /// <summary>
    /// Receives every rebuilt array through SetCustomLights and supplies the light list that
    /// ResetLights loads.
    /// </summary>
    private DisplayAttributesOptionsViewModel m_view_model;
    /// <summary>
    /// Id of the light last loaded into each slot. UpdateLights gives this id to the new Light it
    /// builds, so a slot keeps the same id across rebuilds. A slot that was never loaded keeps the
    /// field's default value.
    /// </summary>
    private Guid m_id_1;
    private Guid m_id_2;
    private Guid m_id_3;
    private Guid m_id_4;
    private Guid m_id_5;
    private Guid m_id_6;
    private Guid m_id_7;
    private Guid m_id_8;

    /// <summary>
    /// The working set of lights. OnUpdateNow, UseCurrentSceneLights, UpdateLightsId and
    /// CreateLightsArray each replace it with a new array. Its Count() decides how many rows
    /// UpdateLights reads.
    /// </summary>
    public LightArray Lights;
    /// <summary>
    /// Snapshot built in the constructor before any handler is attached; the Cancel handler assigns
    /// it back to Lights.
    /// </summary>
    public LightArray LightsCopy;
    /// <summary>
    /// True while the constructor runs. The color setters and spinner handlers check it, so loading
    /// values during construction sends nothing to the view model.
    /// </summary>
    bool setup;
    /// <summary>
    /// Records whether RegisterControls has attached the spinner handlers, so a second call does
    /// not attach another set.
    /// </summary>
    bool hook;
    #region RDK colors & specular
    /// <summary>
    /// Raised by every color and specular setter, carrying that property's own name.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Called whenever a property has been changed.
    /// </summary>
    /// <param name="memberName"></param>
    protected void OnPropertyChanged([CallerMemberName] string memberName = null)
    {
      // The check avoids invoking the delegate when nobody has subscribed.
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(memberName));
    }

    /// <summary>
    /// Diffuse color of slot 1, stored in Lights index 0. When Lights is empty the getter returns a
    /// default-constructed Eto color. In that case the setter changes no light but still raises
    /// PropertyChanged and, outside setup, still runs OnUpdateNow.
    /// </summary>
    public Eto.Drawing.Color LightColor1
    {
      get
      {
        // Count() is checked before ElementAt, so an array shorter than the slot number is never
        // indexed past its end.
        if (Lights.Count() > 0)
          return Lights.ElementAt(0).Diffuse.ToEto();

        return new Eto.Drawing.Color();
      }
      set
      {
        if (Lights.Count() > 0)
        {
          Light light = Lights.ElementAt(0);
          // Converted to a System.Drawing color so it can be compared with, and assigned to, the
          // Light's Diffuse.
          var color = value.ToSystemDrawing();
          // An unchanged color is not assigned again, but the notification and the update below
          // still run.
          if (!light.Diffuse.Equals(color))
          {
            light.Diffuse = color;
          }
        }
        // CallerMemberName supplies "LightColor1", the same name the slot-1 swatch was created
        // with.
        OnPropertyChanged();
        // UpdateControls sets this property during construction. Without this check, each load
        // would run OnUpdateNow while later slots' spinners still held no values.
        if (!setup)
          OnUpdateNow();
      }
    }

    /// <summary>
    /// Same pattern as LightColor1, for slot 2 and Lights index 1.
    /// </summary>
    public Eto.Drawing.Color LightColor2
    {
      get
      {
        if (Lights.Count() > 1)
          return Lights.ElementAt(1).Diffuse.ToEto();

        return new Eto.Drawing.Color();
      }
      set
      {
        if (Lights.Count() > 1)
        {
          var light = Lights.ElementAt(1);
          var color = value.ToSystemDrawing();
          if (!light.Diffuse.Equals(color))
          {
            light.Diffuse = color;
          }
        }
        OnPropertyChanged();
        if (!setup)
          OnUpdateNow();
      }
    }

    /// <summary>
    /// Slot 3, Lights index 2; same read, compare, notify and update steps as LightColor1.
    /// </summary>
    public Eto.Drawing.Color LightColor3
    {
      get
      {
        if (Lights.Count() > 2)
          return Lights.ElementAt(2).Diffuse.ToEto();

        return new Eto.Drawing.Color();
      }
      set
      {
        if (Lights.Count() > 2)
        {
          var light = Lights.ElementAt(2);
          var color = value.ToSystemDrawing();
          if (!light.Diffuse.Equals(color))
          {
            light.Diffuse = color;
          }
        }
        OnPropertyChanged();
        if (!setup)
          OnUpdateNow();
      }
    }

    /// <summary>
    /// Slot 4, Lights index 3. UpdateControls also sets this from a default Light when its source
    /// array has fewer than four entries.
    /// </summary>
    public Eto.Drawing.Color LightColor4
    {
      get
      {
        if (Lights.Count() > 3)
          return Lights.ElementAt(3).Diffuse.ToEto();

        return new Eto.Drawing.Color();
      }
      set
      {
        if (Lights.Count() > 3)
        {
          var light = Lights.ElementAt(3);
          var color = value.ToSystemDrawing();
          if (!light.Diffuse.Equals(color))
          {
            light.Diffuse = color;
          }
        }
        OnPropertyChanged();
        if(!setup)
          OnUpdateNow();
      }
    }

    /// <summary>
    /// Slot 5, Lights index 4; the pattern is the same as LightColor1.
    /// </summary>
    public Eto.Drawing.Color LightColor5
    {
      get
      {
        if (Lights.Count() > 4)
          return Lights.ElementAt(4).Diffuse.ToEto();

        return new Eto.Drawing.Color();
      }
      set
      {
        if (Lights.Count() > 4)
        {
          var light = Lights.ElementAt(4);
          var color = value.ToSystemDrawing();
          if (!light.Diffuse.Equals(color))
          {
            light.Diffuse = color;
          }
        }
        OnPropertyChanged();
        if (!setup)
          OnUpdateNow();
      }
    }

    /// <summary>
    /// Slot 6, Lights index 5; the pattern is the same as LightColor1.
    /// </summary>
    public Eto.Drawing.Color LightColor6
    {
      get
      {
        if (Lights.Count() > 5)
          return Lights.ElementAt(5).Diffuse.ToEto();

        return new Eto.Drawing.Color();
      }
      set
      {
        if (Lights.Count() > 5)
        {
          var light = Lights.ElementAt(5);
          var color = value.ToSystemDrawing();
          if (!light.Diffuse.Equals(color))
          {
            light.Diffuse = color;
          }
        }
        OnPropertyChanged();
        if (!setup)
          OnUpdateNow();
      }
    }

    /// <summary>
    /// Slot 7, Lights index 6; the pattern is the same as LightColor1.
    /// </summary>
    public Eto.Drawing.Color LightColor7
    {
      get
      {
        if (Lights.Count() > 6)
          return Lights.ElementAt(6).Diffuse.ToEto();

        return new Eto.Drawing.Color();
      }
      set
      {
        if (Lights.Count() > 6)
        {
          var light = Lights.ElementAt(6);
          var color = value.ToSystemDrawing();
          if (!light.Diffuse.Equals(color))
          {
            light.Diffuse = color;
          }
        }
        OnPropertyChanged();
        if (!setup)
          OnUpdateNow();
      }
    }

    /// <summary>
    /// Slot 8, Lights index 7. It exists after construction because of the padding to eight, but it
    /// reads as a default color once Lights is replaced by a shorter array.
    /// </summary>
    public Eto.Drawing.Color LightColor8
    {
      get
      {
        if (Lights.Count() > 7)
          return Lights.ElementAt(7).Diffuse.ToEto();

        return new Eto.Drawing.Color();
      }
      set
      {
        if (Lights.Count() > 7)
        {
          var light = Lights.ElementAt(7);
          var color = value.ToSystemDrawing();
          if (!light.Diffuse.Equals(color))
          {
            light.Diffuse = color;
          }
        }
        OnPropertyChanged();
        if (!setup)
          OnUpdateNow();
      }
    }

    /// <summary>
    /// Specular counterpart of LightColor1. It reads and writes the Specular of Lights index 0 and
    /// raises PropertyChanged as LightSpecular1.
    /// </summary>
    public Eto.Drawing.Color LightSpecular1
    {
      get
      {
        if (Lights.Count() > 0)
          return Lights.ElementAt(0).Specular.ToEto();

        return new Eto.Drawing.Color();
      }
      set
      {
        if (Lights.Count() > 0)
        {
          var light = Lights.ElementAt(0);
          var color = value.ToSystemDrawing();
          // Like the diffuse setters, it skips the assignment when the color is unchanged but
          // always notifies.
          if (!light.Specular.Equals(color))
          {
            light.Specular = color;
          }
        }
        OnPropertyChanged();
        if (!setup)
          OnUpdateNow();
      }
    }

    /// <summary>
    /// Specular of slot 2, Lights index 1.
    /// </summary>
    public Eto.Drawing.Color LightSpecular2
    {
      get
      {
        if (Lights.Count() > 1)
          return Lights.ElementAt(1).Specular.ToEto();

        return new Eto.Drawing.Color();
      }
      set
      {
        if (Lights.Count() > 1)
        {
          var light = Lights.ElementAt(1);
          var color = value.ToSystemDrawing();
          if (!light.Specular.Equals(color))
          {
            light.Specular = color;
          }
        }
        OnPropertyChanged();
        if (!setup)
          OnUpdateNow();
      }
    }

    /// <summary>
    /// Specular of slot 3, Lights index 2.
    /// </summary>
    public Eto.Drawing.Color LightSpecular3
    {
      get
      {
        if (Lights.Count() > 2)
          return Lights.ElementAt(2).Specular.ToEto();

        return new Eto.Drawing.Color();
      }
      set
      {
        if (Lights.Count() > 2)
        {
          var light = Lights.ElementAt(2);
          var color = value.ToSystemDrawing();
          if (!light.Specular.Equals(color))
          {
            light.Specular = color;
          }
        }
        OnPropertyChanged();
        if (!setup)
          OnUpdateNow();
      }
    }

    /// <summary>
    /// Specular of slot 4, Lights index 3.
    /// </summary>
    public Eto.Drawing.Color LightSpecular4
    {
      get
      {
        if (Lights.Count() > 3)
          return Lights.ElementAt(3).Specular.ToEto();

        return new Eto.Drawing.Color();
      }
      set
      {
        if (Lights.Count() > 3)
        {
          var light = Lights.ElementAt(3);
          var color = value.ToSystemDrawing();
          if (!light.Specular.Equals(color))
          {
            light.Specular = color;
          }
        }
        OnPropertyChanged();
        if (!setup)
          OnUpdateNow();
      }
    }

    /// <summary>
    /// Specular of slot 5, Lights index 4.
    /// </summary>
    public Eto.Drawing.Color LightSpecular5
    {
      get
      {
        if (Lights.Count() > 4)
          return Lights.ElementAt(4).Specular.ToEto();

        return new Eto.Drawing.Color();
      }
      set
      {
        if (Lights.Count() > 4)
        {
          var light = Lights.ElementAt(4);
          var color = value.ToSystemDrawing();
          if (!light.Specular.Equals(color))
          {
            light.Specular = color;
          }
        }
        OnPropertyChanged();
        if (!setup)
          OnUpdateNow();
      }
    }

    /// <summary>
    /// Specular of slot 6, Lights index 5.
    /// </summary>
    public Eto.Drawing.Color LightSpecular6
    {
      get
      {
        if (Lights.Count() > 5)
          return Lights.ElementAt(5).Specular.ToEto();

        return new Eto.Drawing.Color();
      }
      set
      {
        if (Lights.Count() > 5)
        {
          var light = Lights.ElementAt(5);
          var color = value.ToSystemDrawing();
          if (!light.Specular.Equals(color))
          {
            light.Specular = color;
          }
        }
        OnPropertyChanged();
        if (!setup)
          OnUpdateNow();
      }
    }

    /// <summary>
    /// Specular of slot 7, Lights index 6.
    /// </summary>
    public Eto.Drawing.Color LightSpecular7
    {
      get
      {
        if (Lights.Count() > 6)
          return Lights.ElementAt(6).Specular.ToEto();

        return new Eto.Drawing.Color();
      }
      set
      {
        if (Lights.Count() > 6)
        {
          var light = Lights.ElementAt(6);
          var color = value.ToSystemDrawing();
          if (!light.Specular.Equals(color))
          {
            light.Specular = color;
          }
        }
        OnPropertyChanged();
        if (!setup)
          OnUpdateNow();
      }
    }
    /// <summary>
    /// Specular of slot 8, Lights index 7. It returns a default color when Lights has fewer than
    /// eight entries, for example right after UpdateLightsId empties it.
    /// </summary>
    public Eto.Drawing.Color LightSpecular8
    {
      get
      {
        if (Lights.Count() > 7)
          return Lights.ElementAt(7).Specular.ToEto();

        return new Eto.Drawing.Color();
      }
      set
      {
        if (Lights.Count() > 7)
        {
          var light = Lights.ElementAt(7);
          var color = value.ToSystemDrawing();
          if (!light.Specular.Equals(color))
          {
            light.Specular = color;
          }
        }
        OnPropertyChanged();
        if (!setup)
          OnUpdateNow();
      }
    }
    #endregion

    /// <summary>
    /// Holds the array built by the latest UpdateLights call; each call replaces it with a new
    /// array.
    /// </summary>
    LightArray m_array = new LightArray();

    /// <summary>
    /// The order matters: controls must exist before layout and loading, and handlers are attached
    /// only after the controls are filled and LightsCopy is taken.
    /// </summary>
    public CustomLightsDialog(LightArray lights, DisplayAttributesOptionsViewModel model)
    {
      // Suppresses OnUpdateNow in the color setters while UpdateControls loads values below.
      setup = true;
      Lights = lights;
      // Pads the array to eight entries with zero-direction lights, so every slot has a light for
      // the color properties to use. For example, 3 input lights get 5 appended, while 8 or more
      // get none.
      while (Lights.Count() < 8)
        Lights.Append(new Light { Direction = new Vector3d(0, 0, 0) });

      // The dialog is the binding source for its own swatches.
      DataContext = this;
      m_view_model = model;
      Title = Localization.LocalizeString("Custom Lights", 464);
      Resizable = true;
      this.UseRhinoStyle();
      // Creates the controls that InitializeLayout arranges and UpdateControls fills.
      InitializeControls();
      InitializeLayout();
      UpdateControls();
      // Built from the freshly loaded controls, so LightsCopy reflects the padded set as displayed
      // rather than the raw input.
      var l = UpdateLights();
      LightsCopy = l;
      // Attached last, so the loading above fires no spinner handlers.
      RegisterControls();
      // From here on, color sets and spinner changes are sent to the view model.
      setup = false;
    }

    /// <summary>
    /// Zeroes all 24 direction spinners, then fills a new array from native code, pads it to eight,
    /// makes it Lights and reloads every control from it.
    /// </summary>
    private void UseCurrentSceneLights(object sender, EventArgs e)
    {
      // With handlers attached and setup false, each of these assignments can run OnUpdateNow with
      // the current colors and the partly zeroed directions.
      m_light_1_x.Value = 0;
      m_light_1_y.Value = 0;
      m_light_1_z.Value = 0;

      m_light_2_x.Value = 0;
      m_light_2_y.Value = 0;
      m_light_2_z.Value = 0;

      m_light_3_x.Value = 0;
      m_light_3_y.Value = 0;
      m_light_3_z.Value = 0;

      m_light_4_x.Value = 0;
      m_light_4_y.Value = 0;
      m_light_4_z.Value = 0;

      m_light_5_x.Value = 0;
      m_light_5_y.Value = 0;
      m_light_5_z.Value = 0;

      m_light_6_x.Value = 0;
      m_light_6_y.Value = 0;
      m_light_6_z.Value = 0;

      m_light_7_x.Value = 0;
      m_light_7_y.Value = 0;
      m_light_7_z.Value = 0;

      m_light_8_x.Value = 0;
      m_light_8_y.Value = 0;
      m_light_8_z.Value = 0;

      LightArray array = new LightArray();
      // Passes the new array's native pointer to DisplayAttrsMgr_CurrentSceneLights. The code
      // below treats the array as filled by that call.
      global::UnsafeNativeMethods.DisplayAttrsMgr_CurrentSceneLights(array.CppPointer);
      // Same padding as the constructor: a scene with two lights leaves slots 3 to 8 holding
      // zero-direction lights.
      while(array.Count() < 8)
      {
        Light l = new Light { Direction = new Vector3d(0, 0, 0) };
        array.Append(l);
      }

      // Replaced before UpdateControls, so the color setters it calls write into the scene array.
      Lights = array;
      // Loads every slot from the new Lights. Because setup is false, each color setter sends the
      // updated set through OnUpdateNow as the load proceeds.
      UpdateControls();
    }

    /// <summary>
    /// Creates the buttons, 8 labels, 24 spinners and 16 swatches and wires the button clicks. It
    /// sets no light values; UpdateControls does that.
    /// </summary>
    void InitializeControls() 
    {
      ButtonOK = new Button();
      ButtonCancel = new Button();

      // Lights already holds the last set sent to the view model, so OK copies nothing before
      // closing.
      ButtonOK.Click += (sender, e) => Close(true);
      // The caption depends on the platform: "OK" when running on Windows, "Apply" otherwise.
      ButtonOK.Text = Rhino.UI.ObjectProperties.HostUtilsRunningOn.Windows ? Localization.LocalizeString("OK", 4110) : Localization.LocalizeString("Apply", 4111);
      ButtonCancel.Click += (sender, e) => 
      {
        // Restores the constructor's snapshot before closing with false, so a caller reading
        // Lights afterwards gets the pre-edit set. The view model is not called in this handler.
        Lights = LightsCopy;
        Close(false);
      };
      
      ButtonCancel.Text = Localization.LocalizeString("Cancel", 4112);

      m_use_current_scene_lights_button = new Button();
      m_use_current_scene_lights_button.Text = Localization.LocalizeString("Use current scene lights", 4114);
      m_use_current_scene_lights_button.Click += UseCurrentSceneLights;

      m_reset_button = new Button();
      m_reset_button.Text = Localization.LocalizeString("Reset to defaults", 4424);
      m_reset_button.Click += ResetLights;

      #region LightLabels
      // Labels
      m_light_1_lb = new Label();
      m_light_1_lb.Text = Localization.LocalizeString("Light #1", 4115);
      m_light_1_lb.TextAlignment = TextAlignment.Left;

      m_light_2_lb = new Label();
      m_light_2_lb.Text = Localization.LocalizeString("Light #2", 4116);
      m_light_2_lb.TextAlignment = TextAlignment.Left;

      m_light_3_lb = new Label();
      m_light_3_lb.Text = Localization.LocalizeString("Light #3", 4117);
      m_light_3_lb.TextAlignment = TextAlignment.Left;

      m_light_4_lb = new Label();
      m_light_4_lb.Text = Localization.LocalizeString("Light #4", 4118);
      m_light_4_lb.TextAlignment = TextAlignment.Left;

      m_light_5_lb = new Label();
      m_light_5_lb.Text = Localization.LocalizeString("Light #5", 4119);
      m_light_5_lb.TextAlignment = TextAlignment.Left;

      m_light_6_lb = new Label();
      m_light_6_lb.Text = Localization.LocalizeString("Light #6", 4120);
      m_light_6_lb.TextAlignment = TextAlignment.Left;

      m_light_7_lb = new Label();
      m_light_7_lb.Text = Localization.LocalizeString("Light #7", 4121);
      m_light_7_lb.TextAlignment = TextAlignment.Left;

      m_light_8_lb = new Label();
      m_light_8_lb.Text = Localization.LocalizeString("Light #8", 4122);
      m_light_8_lb.TextAlignment = TextAlignment.Left;
      #endregion

      #region  X,Y,Z controls
      // Controls set to have no step display so that the with-unit parsing works
      m_light_1_x = new NumericUpDownWithUnitParsing(true);
      // Shows values with no decimal places. The other 23 spinners below use the same three
      // settings.
      m_light_1_x.DecimalPlaces = 0;
      m_light_1_x.Width = 50;
      m_light_1_x.ShowStepper = false;

      m_light_1_y = new NumericUpDownWithUnitParsing(true);
      m_light_1_y.DecimalPlaces = 0;
      m_light_1_y.Width = 50;
      m_light_1_y.ShowStepper = false;

      m_light_1_z = new NumericUpDownWithUnitParsing(true);
      m_light_1_z.DecimalPlaces = 0;
      m_light_1_z.Width = 50;
      m_light_1_z.ShowStepper = false;

      m_light_2_x = new NumericUpDownWithUnitParsing(true);
      m_light_2_x.DecimalPlaces = 0;
      m_light_2_x.Width = 50;
      m_light_2_x.ShowStepper = false;

      m_light_2_y = new NumericUpDownWithUnitParsing(true);
      m_light_2_y.DecimalPlaces = 0;
      m_light_2_y.Width = 50;
      m_light_2_y.ShowStepper = false;

      m_light_2_z = new NumericUpDownWithUnitParsing(true);
      m_light_2_z.DecimalPlaces = 0;
      m_light_2_z.Width = 50;
      m_light_2_z.ShowStepper = false;

      m_light_3_x = new NumericUpDownWithUnitParsing(true);
      m_light_3_x.DecimalPlaces = 0;
      m_light_3_x.Width = 50;
      m_light_3_x.ShowStepper = false;

      m_light_3_y = new NumericUpDownWithUnitParsing(true);
      m_light_3_y.DecimalPlaces = 0;
      m_light_3_y.Width = 50;
      m_light_3_y.ShowStepper = false;

      m_light_3_z = new NumericUpDownWithUnitParsing(true);
      m_light_3_z.DecimalPlaces = 0;
      m_light_3_z.Width = 50;
      m_light_3_z.ShowStepper = false;

      m_light_4_x = new NumericUpDownWithUnitParsing(true);
      m_light_4_x.DecimalPlaces = 0;
      m_light_4_x.Width = 50;
      m_light_4_x.ShowStepper = false;

      m_light_4_y = new NumericUpDownWithUnitParsing(true);
      m_light_4_y.DecimalPlaces = 0;
      m_light_4_y.Width = 50;
      m_light_4_y.ShowStepper = false;

      m_light_4_z = new NumericUpDownWithUnitParsing(true);
      m_light_4_z.DecimalPlaces = 0;
      m_light_4_z.Width = 50;
      m_light_4_z.ShowStepper = false;

      m_light_5_x = new NumericUpDownWithUnitParsing(true);
      m_light_5_x.DecimalPlaces = 0;
      m_light_5_x.Width = 50;
      m_light_5_x.ShowStepper = false;

      m_light_5_y = new NumericUpDownWithUnitParsing(true);
      m_light_5_y.DecimalPlaces = 0;
      m_light_5_y.Width = 50;
      m_light_5_y.ShowStepper = false;

      m_light_5_z = new NumericUpDownWithUnitParsing(true);
      m_light_5_z.DecimalPlaces = 0;
      m_light_5_z.Width = 50;
      m_light_5_z.ShowStepper = false;

      m_light_6_x = new NumericUpDownWithUnitParsing(true);
      m_light_6_x.DecimalPlaces = 0;
      m_light_6_x.Width = 50;
      m_light_6_x.ShowStepper = false;

      m_light_6_y = new NumericUpDownWithUnitParsing(true);
      m_light_6_y.DecimalPlaces = 0;
      m_light_6_y.Width = 50;
      m_light_6_y.ShowStepper = false;

      m_light_6_z = new NumericUpDownWithUnitParsing(true);
      m_light_6_z.DecimalPlaces = 0;
      m_light_6_z.Width = 50;
      m_light_6_z.ShowStepper = false;

      m_light_7_x = new NumericUpDownWithUnitParsing(true);
      m_light_7_x.DecimalPlaces = 0;
      m_light_7_x.Width = 50;
      m_light_7_x.ShowStepper = false;

      m_light_7_y = new NumericUpDownWithUnitParsing(true);
      m_light_7_y.DecimalPlaces = 0;
      m_light_7_y.Width = 50;
      m_light_7_y.ShowStepper = false;

      m_light_7_z = new NumericUpDownWithUnitParsing(true);
      m_light_7_z.DecimalPlaces = 0;
      m_light_7_z.Width = 50;
      m_light_7_z.ShowStepper = false;

      m_light_8_x = new NumericUpDownWithUnitParsing(true);
      m_light_8_x.DecimalPlaces = 0;
      m_light_8_x.Width = 50;
      m_light_8_x.ShowStepper = false;

      m_light_8_y = new NumericUpDownWithUnitParsing(true);
      m_light_8_y.DecimalPlaces = 0;
      m_light_8_y.Width = 50;
      m_light_8_y.ShowStepper = false;

      m_light_8_z = new NumericUpDownWithUnitParsing(true);
      m_light_8_z.DecimalPlaces = 0;
      m_light_8_z.Width = 50;
      m_light_8_z.ShowStepper = false;
      #endregion

      #region  Colors
      // ColorPicker Swatches
      m_light_1_color = new Rhino.UI.Internal.TabPanels.Controls.ColorDrawable("LightColor1", 40, 20)
      {
        DrawOutline = true,
        AllowAlpha = false,
        FullWidth = true
      };

      m_light_2_color = new Rhino.UI.Internal.TabPanels.Controls.ColorDrawable("LightColor2", 40, 20)
      {
        DrawOutline = true,
        AllowAlpha = false,
        FullWidth = true
      };

      m_light_3_color = new Rhino.UI.Internal.TabPanels.Controls.ColorDrawable("LightColor3", 40, 20)
      {
        DrawOutline = true,
        AllowAlpha = false,
        FullWidth = true
      };

      m_light_4_color = new Rhino.UI.Internal.TabPanels.Controls.ColorDrawable("LightColor4", 40, 20)
      {
        DrawOutline = true,
        AllowAlpha = false,
        FullWidth = true
      };

      m_light_5_color = new Rhino.UI.Internal.TabPanels.Controls.ColorDrawable("LightColor5", 40, 20)
      {
        DrawOutline = true,
        AllowAlpha = false,
        FullWidth = true
      };

      m_light_6_color = new Rhino.UI.Internal.TabPanels.Controls.ColorDrawable("LightColor6", 40, 20)
      {
        DrawOutline = true,
        AllowAlpha = false,
        FullWidth = true
      };

      m_light_7_color = new Rhino.UI.Internal.TabPanels.Controls.ColorDrawable("LightColor7", 40, 20)
      {
        DrawOutline = true,
        AllowAlpha = false,
        FullWidth = true
      };

      m_light_8_color = new Rhino.UI.Internal.TabPanels.Controls.ColorDrawable("LightColor8", 40, 20)
      {
        DrawOutline = true,
        AllowAlpha = false,
        FullWidth = true
      };

      m_light_1_color.DrawOutline = true;
      m_light_2_color.DrawOutline = true;
      m_light_3_color.DrawOutline = true;
      m_light_4_color.DrawOutline = true;
      m_light_5_color.DrawOutline = true;
      m_light_6_color.DrawOutline = true;
      m_light_7_color.DrawOutline = true;
      m_light_8_color.DrawOutline = true;
      #endregion

      #region  Specular
      // Created like the diffuse swatches, but tied to the LightSpecularN property names.
      m_light_1_specular = new Rhino.UI.Internal.TabPanels.Controls.ColorDrawable("LightSpecular1", 40, 20)
      {
        DrawOutline = true,
        AllowAlpha = false,
        FullWidth = true
      };

      m_light_2_specular = new Rhino.UI.Internal.TabPanels.Controls.ColorDrawable("LightSpecular2", 40, 20)
      {
        DrawOutline = true,
        AllowAlpha = false,
        FullWidth = true
      };

      m_light_3_specular = new Rhino.UI.Internal.TabPanels.Controls.ColorDrawable("LightSpecular3", 40, 20)
      {
        DrawOutline = true,
        AllowAlpha = false,
        FullWidth = true
      };

      m_light_4_specular = new Rhino.UI.Internal.TabPanels.Controls.ColorDrawable("LightSpecular4", 40, 20)
      {
        DrawOutline = true,
        AllowAlpha = false,
        FullWidth = true
      };

      m_light_5_specular = new Rhino.UI.Internal.TabPanels.Controls.ColorDrawable("LightSpecular5", 40, 20)
      {
        DrawOutline = true,
        AllowAlpha = false,
        FullWidth = true
      };

      m_light_6_specular = new Rhino.UI.Internal.TabPanels.Controls.ColorDrawable("LightSpecular6", 40, 20)
      {
        DrawOutline = true,
        AllowAlpha = false,
        FullWidth = true
      };

      m_light_7_specular = new Rhino.UI.Internal.TabPanels.Controls.ColorDrawable("LightSpecular7", 40, 20)
      {
        DrawOutline = true,
        AllowAlpha = false,
        FullWidth = true
      };

      m_light_8_specular = new Rhino.UI.Internal.TabPanels.Controls.ColorDrawable("LightSpecular8", 40, 20)
      {
        DrawOutline = true,
        AllowAlpha = false,
        FullWidth = true
      };

      m_light_1_specular.DrawOutline = true;
      m_light_2_specular.DrawOutline = true;
      m_light_3_specular.DrawOutline = true;
      m_light_4_specular.DrawOutline = true;
      m_light_5_specular.DrawOutline = true;
      m_light_6_specular.DrawOutline = true;
      m_light_7_specular.DrawOutline = true;
      m_light_8_specular.DrawOutline = true; 
      #endregion
    }

    /// <summary>
    /// Registers the control events.
    /// </summary>
    private void RegisterControls()
    {
      // Guarded by hook, so calling this twice does not attach a second handler to each spinner,
      // which would send every change twice.
      if (!hook)
      {
        // Each handler sends the whole rebuilt set, not just the changed axis. setup is checked
        // here as well as in the color setters.
        m_light_1_x.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_1_y.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_1_z.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };

        m_light_2_x.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_2_y.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_2_z.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };

        m_light_3_x.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_3_y.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_3_z.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };

        m_light_4_x.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_4_y.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_4_z.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };

        m_light_5_x.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_5_y.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_5_z.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };

        m_light_6_x.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_6_y.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_6_z.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };

        m_light_7_x.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_7_y.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_7_z.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };

        m_light_8_x.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_8_y.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_8_z.ValueChanged += (sender, e) => { if (!setup) OnUpdateNow(); };
        hook = true;
      }
    }

    /// <summary>
    /// Unregisters the control events.
    /// </summary>
    private void UnRegisterControls()
    {
      // Runs only while hook is set, and clears hook at the end so RegisterControls may attach
      // handlers again.
      if (hook)
      {
        m_light_1_x.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_1_y.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_1_z.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };

        m_light_2_x.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_2_y.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_2_z.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };

        m_light_3_x.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_3_y.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_3_z.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };

        m_light_4_x.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_4_y.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_4_z.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };

        m_light_5_x.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_5_y.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_5_z.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };

        m_light_6_x.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_6_y.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_6_z.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };

        m_light_7_x.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_7_y.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_7_z.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };

        m_light_8_x.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_8_y.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };
        m_light_8_z.ValueChanged -= (sender, e) => { if (!setup) OnUpdateNow(); };
        hook = false;
      }
    }

    /// <summary>
    /// Rebuilds the set from the controls, makes it the dialog's Lights and passes it to the view
    /// model. Colors come from the LightColorN and LightSpecularN getters, which read the old
    /// Lights; directions come from the spinners. The slot count therefore follows the old Lights
    /// count.
    /// </summary>
    private void OnUpdateNow()
    {
      LightArray lights = UpdateLights();
      Lights = lights;
      m_view_model.SetCustomLights(Lights);
    }

    /// <summary>
    /// Loads the view model's display-mode light list into the controls, with spinner handlers
    /// detached around the load and reattached afterwards.
    /// </summary>
    private void ResetLights(object sender, EventArgs e)
    {
      UnRegisterControls();
      // The color setters still run OnUpdateNow here because setup is false. For example, with a
      // three-light list, slots 1 to 3 take those lights and slots 4 to 8 take a new
      // zero-direction Light's values.
      UpdateControls(m_view_model.CopyDisplayModeDescription.light_list);
      RegisterControls();
    }

    /// <summary>
    /// Stacks one two-row panel per light, in slot order, above the button row, and makes the whole
    /// stack the dialog's content.
    /// </summary>
    void InitializeLayout() 
    {
      // A single row holding the slot's header label; the trailing null row takes any spare
      // height.
      var light_1_layout = new TableLayout
      {
        Rows =
        {
          new TableRow(new TableCell(m_light_1_lb)),
          null
        }
      };

      // One row of Direction caption, the X, Y and Z spinners, and the Color and Specular
      // swatches. Blank labels act as spacers, and a trailing null cell takes the spare width.
      var light_1_lb_layout = new TableLayout
      {
        Spacing = new Size(3, 3),
        Rows =
        {
          new TableRow(new TableCell(Localization.LocalizeString("Direction", 4123), false), new Label{Text = " "}, new Label{Text = Localization.LocalizeString("X:", 4124)}, m_light_1_x, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Y:", 4125)}, m_light_1_y, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Z:", 4126)}, m_light_1_z, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Color:", 4127)}, m_light_1_color, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Specular:", 4128)}, m_light_1_specular, null),
          null
        }
      };

      // Slot 2 header; slots 3 to 8 below repeat this pair of tables with their own controls and
      // localization keys.
      var light_2_layout = new TableLayout
      {
        Rows =
        {
          new TableRow(new TableCell(m_light_2_lb)),
          null
        }
      };

      var light_2_lb_layout = new TableLayout
      {
        Spacing = new Size(3, 3),
        Rows =
        {
          new TableRow(new TableCell(Localization.LocalizeString("Direction", 4129), false), new Label{Text = " "}, new Label{Text = Localization.LocalizeString("X:", 4130)}, m_light_2_x, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Y:", 4131)}, m_light_2_y, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Z:", 4132)}, m_light_2_z, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Color:", 4133)}, m_light_2_color, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Specular:", 4134)}, m_light_2_specular, null),
          null
        }
      };

      var light_3_layout = new TableLayout
      {
        Rows =
        {
          new TableRow(new TableCell(m_light_3_lb)),
          null
        }
      };

      var light_3_lb_layout = new TableLayout
      {
        Spacing = new Size(3, 3),
        Rows =
        {
          new TableRow(new TableCell(Localization.LocalizeString("Direction", 4135), false), new Label{Text = " "}, new Label{Text = Localization.LocalizeString("X:", 4136)}, m_light_3_x, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Y:", 4137)}, m_light_3_y, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Z:", 4138)}, m_light_3_z, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Color:", 4139)}, m_light_3_color, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Specular:", 4140)}, m_light_3_specular, null),
          null
        }
      };

      var light_4_layout = new TableLayout
      {
        Rows =
        {
          new TableRow(new TableCell(m_light_4_lb)),
          null
        }
      };

      var light_4_lb_layout = new TableLayout
      {
        Spacing = new Size(3, 3),
        Rows =
        {
          new TableRow(new TableCell(Localization.LocalizeString("Direction", 4141), false), new Label{Text = " "}, new Label{Text = Localization.LocalizeString("X:", 4142)}, m_light_4_x, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Y:", 4143)}, m_light_4_y, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Z:", 4144)}, m_light_4_z, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Color:", 4145)}, m_light_4_color, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Specular:", 4146)}, m_light_4_specular, null),
          null
        }
      };

      var light_5_layout = new TableLayout
      {
        Rows =
        {
          new TableRow(new TableCell(m_light_5_lb)),
          null
        }
      };

      var light_5_lb_layout = new TableLayout
      {
        Spacing = new Size(3, 3),
        Rows =
        {
          new TableRow(new TableCell(Localization.LocalizeString("Direction", 4147), false), new Label{Text = " "}, new Label{Text = Localization.LocalizeString("X:", 4148)}, m_light_5_x, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Y:", 4149)}, m_light_5_y, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Z:", 4150)}, m_light_5_z, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Color:", 4151)}, m_light_5_color, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Specular:", 4152)}, m_light_5_specular, null),
          null
        }
      };

      var light_6_layout = new TableLayout
      {
        Rows =
        {
          new TableRow(new TableCell(m_light_6_lb)),
          null
        }
      };

      var light_6_lb_layout = new TableLayout
      {
        Spacing = new Size(3, 3),
        Rows =
        {
          new TableRow(new TableCell(Localization.LocalizeString("Direction", 4153), false), new Label{Text = " "}, new Label{Text = Localization.LocalizeString("X:", 4154)}, m_light_6_x, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Y:", 4155)}, m_light_6_y, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Z:", 4156)}, m_light_6_z, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Color:", 4157)}, m_light_6_color, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Specular:", 4158)}, m_light_6_specular, null),
          null
        }
      };

      var light_7_layout = new TableLayout
      {
        Rows =
        {
          new TableRow(new TableCell(m_light_7_lb)),
          null
        }
      };

      var light_7_lb_layout = new TableLayout
      {
        Spacing = new Size(3, 3),
        Rows =
        {
          new TableRow(new TableCell(Localization.LocalizeString("Direction", 4159), false), new Label{Text = " "}, new Label{Text = Localization.LocalizeString("X:", 4160)}, m_light_7_x, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Y:", 4161)}, m_light_7_y, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Z:", 4162)}, m_light_7_z, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Color:", 4163)}, m_light_7_color, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Specular:", 4164)}, m_light_7_specular, null),
          null
        }
      };

      var light_8_layout = new TableLayout
      {
        Rows =
        {
          new TableRow(new TableCell(m_light_8_lb)),
          null
        }
      };

      var light_8_lb_layout = new TableLayout
      {
        Spacing = new Size(3, 3),
        Rows =
        {
          new TableRow(new TableCell(Localization.LocalizeString("Direction", 4165), false), new Label{Text = " "}, new Label{Text = Localization.LocalizeString("X:", 4166)}, m_light_8_x, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Y:", 4167)}, m_light_8_y, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Z:", 4168)}, m_light_8_z, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Color:", 4169)}, m_light_8_color, new Label{Text = " "}, new Label{Text = Localization.LocalizeString("Specular:", 4170)}, m_light_8_specular, null),
          null
        }
      };

      // The scene and reset buttons sit on the left. An empty scaling cell pushes OK and Cancel to
      // the right edge.
      var OK_CANCEL_layout = new TableLayout
      {
        Padding = new Padding(0, 2, 0, 0),
        Spacing = new Size(2, 2),
        Rows =
        {
          new TableRow(new TableCell(m_use_current_scene_lights_button, false), new TableCell(m_reset_button, false),new TableCell("", true), new TableCell(ButtonOK, false), new TableCell(ButtonCancel, false)),
          null
        }
      };

      // Each of the eight panels, whatever its variable name, holds one light: the header row,
      // then the control row. They cover lights 1 to 8 in order.
      var tollerance_panel = new TableLayout
      {
        Rows =
        {
          new TableRow(light_1_layout),
          new TableRow(light_1_lb_layout)
        }
      };

      var angle_panel = new TableLayout
      {
        Rows =
        {
          new TableRow(light_2_layout),
          new TableRow(light_2_lb_layout)
        }
      };

      var minimum_edge_length_panel = new TableLayout
      {
        Rows =
        {
          new TableRow(light_3_layout),
          new TableRow(light_3_lb_layout)
        }
      };

      var maximum_edge_length_panel = new TableLayout
      {
        Rows =
        {
          new TableRow(light_4_layout),
          new TableRow(light_4_lb_layout)
        }
      };

      var refine_panel = new TableLayout
      {
        Rows =
        {
          new TableRow(light_5_layout),
          new TableRow(light_5_lb_layout)
        }
      };

      var save_panel = new TableLayout
      {
        Rows =
        {
          new TableRow(light_6_layout),
          new TableRow(light_6_lb_layout)
        }
      };

      var deviation_panel = new TableLayout
      {
        Rows =
        {
          new TableRow(light_7_layout),
          new TableRow(light_7_lb_layout)
        }
      };

      var max_panel = new TableLayout
      {
        Rows =
        {
          new TableRow(light_8_layout),
          new TableRow(light_8_lb_layout)
        }
      };

      // Slot panels in order, then the buttons; the final null row absorbs extra height when the
      // resizable dialog grows.
      var table_layout = new TableLayout
      {
        Padding = new Padding(10),
        Spacing = new Size(2, 5),
        Rows =
        {
          new TableRow(tollerance_panel),
          new TableRow(angle_panel),
          new TableRow(minimum_edge_length_panel),
          new TableRow(maximum_edge_length_panel),
          new TableRow(refine_panel),
          new TableRow(save_panel),
          new TableRow(deviation_panel),
          new TableRow(max_panel),
          new TableRow(OK_CANCEL_layout),
          null
        }
      };
      Content = table_layout;
    }

    /// <summary>
    /// Fills the controls from _lights, or from Lights when no array is passed. Colors go through
    /// the property setters, so they are written into Lights at the same index whichever array is
    /// the source.
    /// </summary>
    void UpdateControls(LightArray _lights = null)
    {
      if(_lights is null)
        _lights = Lights;

      // Read once, so a slot is loaded only if its index is below this count.
      int count = _lights.Count();
      // Fallback for missing slots 4 to 8: a new Light with a zero direction, whose default colors
      // and direction the controls take.
      Light base_l = new Light() { Direction = new Vector3d(0, 0, 0) };
      if (count > 0)
      {
        Light light_1 = _lights.ElementAt(0);
        // Kept so the next UpdateLights gives the rebuilt slot-1 light this id.
        m_id_1 = light_1.Id;
        // Goes through the setter, which writes Lights index 0, raises PropertyChanged for the
        // swatch, and sends an update when not in setup.
        LightColor1 = light_1.Diffuse.ToEto();
        LightSpecular1 = light_1.Specular.ToEto();
        // Setting Value fires the spinner's handler when handlers are attached, so each axis can
        // trigger its own update.
        m_light_1_x.Value = light_1.Direction.X;
        m_light_1_y.Value = light_1.Direction.Y;
        m_light_1_z.Value = light_1.Direction.Z;
      }
      if (count > 1)
      {
        Light light_2 = _lights.ElementAt(1);
        m_id_2 = light_2.Id;
        LightColor2 = light_2.Diffuse.ToEto();
        LightSpecular2 = light_2.Specular.ToEto();
        m_light_2_x.Value = light_2.Direction.X;
        m_light_2_y.Value = light_2.Direction.Y;
        m_light_2_z.Value = light_2.Direction.Z;
      }
      if (count > 2)
      {
        Light light_3 = _lights.ElementAt(2);
        m_id_3 = light_3.Id;
        LightColor3 = light_3.Diffuse.ToEto();
        LightSpecular3 = light_3.Specular.ToEto();
        m_light_3_x.Value = light_3.Direction.X;
        m_light_3_y.Value = light_3.Direction.Y;
        m_light_3_z.Value = light_3.Direction.Z;
      }
      if (count > 3)
      {
        Light light_4 = _lights.ElementAt(3);
        m_id_4 = light_4.Id;
        LightColor4 = light_4.Diffuse.ToEto();
        LightSpecular4 = light_4.Specular.ToEto();
        m_light_4_x.Value = light_4.Direction.X;
        m_light_4_y.Value = light_4.Direction.Y;
        m_light_4_z.Value = light_4.Direction.Z;
      }
      else
      {
        LightColor4 = base_l.Diffuse.ToEto();
        LightSpecular4 = base_l.Specular.ToEto();
        m_light_4_x.Value = base_l.Direction.X;
        m_light_4_y.Value = base_l.Direction.Y;
        m_light_4_z.Value = base_l.Direction.Z;
      }
      if (count > 4)
      {
        Light light_5 = _lights.ElementAt(4);
        m_id_5 = light_5.Id;
        LightColor5 = light_5.Diffuse.ToEto();
        LightSpecular5 = light_5.Specular.ToEto();
        m_light_5_x.Value = light_5.Direction.X;
        m_light_5_y.Value = light_5.Direction.Y;
        m_light_5_z.Value = light_5.Direction.Z;
      }
      else
      {
        LightColor5 = base_l.Diffuse.ToEto();
        LightSpecular5 = base_l.Specular.ToEto();
        m_light_5_x.Value = base_l.Direction.X;
        m_light_5_y.Value = base_l.Direction.Y;
        m_light_5_z.Value = base_l.Direction.Z;
      }
      if (count > 5)
      {
        Light light_6 = _lights.ElementAt(5);
        m_id_6 = light_6.Id;
        LightColor6 = light_6.Diffuse.ToEto();
        LightSpecular6 = light_6.Specular.ToEto();
        m_light_6_x.Value = light_6.Direction.X;
        m_light_6_y.Value = light_6.Direction.Y;
        m_light_6_z.Value = light_6.Direction.Z;
      }
      else
      {
        LightColor6 = base_l.Diffuse.ToEto();
        LightSpecular6 = base_l.Specular.ToEto();
        m_light_6_x.Value = base_l.Direction.X;
        m_light_6_y.Value = base_l.Direction.Y;
        m_light_6_z.Value = base_l.Direction.Z;
      }
      if (count > 6)
      {
        Light light_7 = _lights.ElementAt(6);
        m_id_7 = light_7.Id;
        LightColor7 = light_7.Diffuse.ToEto();
        LightSpecular7 = light_7.Specular.ToEto();
        m_light_7_x.Value = light_7.Direction.X;
        m_light_7_y.Value = light_7.Direction.Y;
        m_light_7_z.Value = light_7.Direction.Z;
      }
      else
      {
        LightColor7 = base_l.Diffuse.ToEto();
        LightSpecular7 = base_l.Specular.ToEto();
        m_light_7_x.Value = base_l.Direction.X;
        m_light_7_y.Value = base_l.Direction.Y;
        m_light_7_z.Value = base_l.Direction.Z;
      }
      if (count > 7)
      {
        Light light_8 = _lights.ElementAt(7);
        m_id_8 = light_8.Id;
        LightColor8 = light_8.Diffuse.ToEto();
        LightSpecular8 = light_8.Specular.ToEto();
        m_light_8_x.Value = light_8.Direction.X;
        m_light_8_y.Value = light_8.Direction.Y;
        m_light_8_z.Value = light_8.Direction.Z;
      }
      else
      {
        LightColor8 = base_l.Diffuse.ToEto();
        LightSpecular8 = base_l.Specular.ToEto();
        m_light_8_x.Value = base_l.Direction.X;
        m_light_8_y.Value = base_l.Direction.Y;
        m_light_8_z.Value = base_l.Direction.Z;
      }
    }

    /// <summary>
    /// Clears the Lights array and takes only the light ids from the input array.
    /// </summary>
    /// <param name="array"></param>
    public void UpdateLightsId(LightArray array)
    {
      // Leaves Lights empty. Until it is refilled, the color getters return default colors and
      // UpdateLights returns an empty array.
      Lights = new LightArray();
      // Only ids are taken. Entries past the eighth are ignored, and slots at or beyond count keep
      // their previous ids.
      int count = array.Count();

      if (count > 0)
      {
        Light light_1 = array.ElementAt(0);
        m_id_1 = light_1.Id;
      }
      if (count > 1)
      {
        Light light_2 = array.ElementAt(1);
        m_id_2 = light_2.Id;
      }
      if (count > 2)
      {
        Light light_3 = array.ElementAt(2);
        m_id_3 = light_3.Id;
      }
      if (count > 3)
      {
        Light light_4 = array.ElementAt(3);
        m_id_4 = light_4.Id;
      }
      if (count > 4)
      {
        Light light_5 = array.ElementAt(4);
        m_id_5 = light_5.Id;
      }
      if (count > 5)
      {
        Light light_6 = array.ElementAt(5);
        m_id_6 = light_6.Id;
      }
      if (count > 6)
      {
        Light light_7 = array.ElementAt(6);
        m_id_7 = light_7.Id;
      }
      if (count > 7)
      {
        Light light_8 = array.ElementAt(7);
        m_id_8 = light_8.Id;
      }
    }

    /// <summary>
    /// Updates Lights array with new lights from the input array.
    /// </summary>
    /// <param name="array">New array of lights to use</param>
    public void CreateLightsArray(LightArray array)
    {
      // Builds new Light objects field by field rather than appending the input's lights. Only the
      // first eight are taken: a 10-light input gives 8 entries, a 5-light input gives 5 with no
      // padding.
      Lights = new LightArray();
      int count = array.Count();

      if (count > 0)
      {
        // Only Id, Diffuse, Specular and Direction are carried over; any other Light property
        // keeps the new Light's default.
        Light light = new Light();
        Light light_1 = array.ElementAt(0);
        light.Id = light_1.Id;
        light.Diffuse = light_1.Diffuse;
        light.Specular = light_1.Specular;
        light.Direction = light_1.Direction;
        Lights.Append(light);
      }
      if(count > 1)
      {
        Light light = new Light();
        Light light_2 = array.ElementAt(1);
        light.Id = light_2.Id;
        light.Diffuse = light_2.Diffuse;
        light.Specular = light_2.Specular;
        light.Direction = light_2.Direction;
        Lights.Append(light);
      }
      if (count > 2)
      {
        Light light = new Light();
        Light light_3 = array.ElementAt(2);
        light.Id = light_3.Id;
        light.Diffuse = light_3.Diffuse;
        light.Specular = light_3.Specular;
        light.Direction = light_3.Direction;
        Lights.Append(light);
      }
      if (count > 3)
      {
        Light light = new Light();
        Light light_4 = array.ElementAt(3);
        light.Id = light_4.Id;
        light.Diffuse = light_4.Diffuse;
        light.Specular = light_4.Specular;
        light.Direction = light_4.Direction;
        Lights.Append(light);
      }
      if (count > 4)
      {
        Light light = new Light();
        Light light_5 = array.ElementAt(4);
        light.Id = light_5.Id;
        light.Diffuse = light_5.Diffuse;
        light.Specular = light_5.Specular;
        light.Direction = light_5.Direction;
        Lights.Append(light);
      }
      if (count > 5)
      {
        Light light = new Light();
        Light light_6 = array.ElementAt(5);
        light.Id = light_6.Id;
        light.Diffuse = light_6.Diffuse;
        light.Specular = light_6.Specular;
        light.Direction = light_6.Direction;
        Lights.Append(light);
      }
      if (count > 6)
      {
        Light light = new Light();
        Light light_7 = array.ElementAt(6);

        light.Id = light_7.Id;
        light.Diffuse = light_7.Diffuse;
        light.Specular = light_7.Specular;
        light.Direction = light_7.Direction;
        Lights.Append(light);
      }
      if (count > 7)
      {
        Light light = new Light();
        Light light_8 = array.ElementAt(7);
        light.Id = light_8.Id;
        light.Diffuse = light_8.Diffuse;
        light.Specular = light_8.Specular;
        light.Direction = light_8.Direction;
        Lights.Append(light);
      }
    }

    /// <summary>
    /// Updates the Lights array for the dialog with inputs on the form
    /// </summary>
    /// <returns>The LightArray specified by the layout</returns>
    public LightArray UpdateLights()
    {
      // The slot count comes from Lights. With the usual eight entries all eight rows are read; a
      // shorter Lights drops the later rows.
      int count = Lights.Count();
      // A new array on every call; the previous m_array is replaced, not cleared.
      m_array = new LightArray();
      if (count > 0)
      {
        // Starts from a new Light, so any property not set below keeps that Light's default.
        Light light_1 = new Light();
        light_1.Id = m_id_1;
        // The color comes from the property getter, that is from Lights index 0, not from the
        // swatch control itself.
        var color = LightColor1.ToSystemDrawing();
        if(!light_1.Diffuse.Equals(color))
        {
          light_1.Diffuse = color;
        }
        color = LightSpecular1.ToSystemDrawing();
        if (!light_1.Specular.Equals(color))
        {
          light_1.Specular = color;
        }
        // The direction is taken as entered in the three spinners with no normalizing, so 0, 0, 0
        // stays a zero vector and 2, 0, 0 stays length 2.
        light_1.Direction = new Vector3d(m_light_1_x.Value, m_light_1_y.Value, m_light_1_z.Value);
        m_array.Append(light_1);
      }
      if(count > 1)
      {
        // Slot 2 repeats the slot-1 steps with m_id_2, the index-1 colors and the second row of
        // spinners. Slots 3 to 8 follow the same way.
        Light light_2 = new Light();
        light_2.Id = m_id_2;
        var color = LightColor2.ToSystemDrawing();
        if (!light_2.Diffuse.Equals(color))
        {
          light_2.Diffuse = color;
        }
        color = LightSpecular2.ToSystemDrawing();
        if (!light_2.Specular.Equals(color))
        {
          light_2.Specular = color;
        }
        light_2.Direction = new Vector3d(m_light_2_x.Value, m_light_2_y.Value, m_light_2_z.Value);
        m_array.Append(light_2);
      }
      if (count > 2)
      {
        Light light_3 = new Light();
        light_3.Id = m_id_3;
        var color = LightColor3.ToSystemDrawing();
        if (!light_3.Diffuse.Equals(color))
        {
          light_3.Diffuse = color;
        }
        color = LightSpecular3.ToSystemDrawing();
        if (!light_3.Specular.Equals(color))
        {
          light_3.Specular = color;
        }
        light_3.Direction = new Vector3d(m_light_3_x.Value, m_light_3_y.Value, m_light_3_z.Value);
        m_array.Append(light_3);
      }
      if (count > 3)
      {
        Light light_4 = new Light();
        light_4.Id = m_id_4;
        var color = LightColor4.ToSystemDrawing();
        if (!light_4.Diffuse.Equals(color))
        {
          light_4.Diffuse = color;
        }
        color = LightSpecular4.ToSystemDrawing();
        if (!light_4.Specular.Equals(color))
        {
          light_4.Specular = color;
        }
        light_4.Direction = new Vector3d(m_light_4_x.Value, m_light_4_y.Value, m_light_4_z.Value);
        m_array.Append(light_4);
      }
      if (count > 4)
      {
        Light light_5 = new Light();
        light_5.Id = m_id_5;
        var color = LightColor5.ToSystemDrawing();
        if (!light_5.Diffuse.Equals(color))
        {
          light_5.Diffuse = color;
        }
        color = LightSpecular5.ToSystemDrawing();
        if (!light_5.Specular.Equals(color))
        {
          light_5.Specular = color;
        }
        light_5.Direction = new Vector3d(m_light_5_x.Value, m_light_5_y.Value, m_light_5_z.Value);
        m_array.Append(light_5);
      }
      if (count > 5)
      {
        Light light_6 = new Light();
        light_6.Id = m_id_6;
        var color = LightColor6.ToSystemDrawing();
        if (!light_6.Diffuse.Equals(color))
        {
          light_6.Diffuse = color;
        }
        color = LightSpecular6.ToSystemDrawing();
        if (!light_6.Specular.Equals(color))
        {
          light_6.Specular = color;
        }
        light_6.Direction = new Vector3d(m_light_6_x.Value, m_light_6_y.Value, m_light_6_z.Value);
        m_array.Append(light_6);
      }
      if (count > 6)
      {
        Light light_7 = new Light();
        light_7.Id = m_id_7;
        var color = LightColor7.ToSystemDrawing();
        if (!light_7.Diffuse.Equals(color))
        {
          light_7.Diffuse = color;
        }
        color = LightSpecular7.ToSystemDrawing();
        if (!light_7.Specular.Equals(color))
        {
          light_7.Specular = color;
        }
        light_7.Direction = new Vector3d(m_light_7_x.Value, m_light_7_y.Value, m_light_7_z.Value);
        m_array.Append(light_7);
      }
      if (count > 7)
      {
        Light light_8 = new Light();
        light_8.Id = m_id_8;
        var color = LightColor8.ToSystemDrawing();
        if (!light_8.Diffuse.Equals(color))
        {
          light_8.Diffuse = color;
        }
        color = LightSpecular8.ToSystemDrawing();
        if (!light_8.Specular.Equals(color))
        {
          light_8.Specular = color;
        }
        light_8.Direction = new Vector3d(m_light_8_x.Value, m_light_8_y.Value, m_light_8_z.Value);
        m_array.Append(light_8);
      }
      // The returned array is the one just stored in m_array. OnUpdateNow and the constructor keep
      // it as Lights and LightsCopy respectively.
      return m_array;
    }
    #region Dialog boilerplate
    /// <summary>
    /// Restores the saved window position. Only when that fails, the size is not positive and no
    /// settings entry exists for this window type does it fall back to 200 by 400.
    /// </summary>
    protected override void OnLoadComplete(EventArgs e)
    {
      if (!RestorePosition())
      {
        if (Size.Width <= 0 || Size.Height <= 0)
        {
          if (EtoExtensions.SettingsChildFromWindowType(this, GetType()) == null)
          {
            Size = new Eto.Drawing.Size(200, 400);
          }
        }
      }
      base.OnLoadComplete(e);
      // Called after the base handler, so it acts on the dialog's final bounds.
      Rhino.UI.Internal.TabPanels.ExtensionMethods.ForceOnScreen(this); 
    }

    /// <summary>
    /// Detaches the spinner handlers before the window goes, and saves the position on the first
    /// close only.
    /// </summary>
    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
      UnRegisterControls();
      // closed is set just after, so a second OnClosing skips the save.
      if (!closed)
        SavePosition();
      closed = true;

      base.OnClosing(e);
    }

    private void SavePosition()
    {
      // The position is stored under the dialog's runtime type, so every instance of this dialog
      // shares one saved position.
      EtoExtensions.SavePosition(this, GetType());
    }

    private bool RestorePosition()
    {
      // Returns false when nothing is stored for this type; OnLoadComplete then may apply the
      // fallback size.
      return EtoExtensions.RestorePosition(this, GetType());
    }
    #endregion
  }
}
