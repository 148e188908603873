/*
 * Runs the Light page of the object properties panel and a command-line path for editing the
 * selected lights. In the panel path, UpdatePage and OnActivate pass the selected LightObjects and
 * the document to a LightsPanel that is built on first use. In the scripted path, RunScript first
 * records the document index of each selected light. It takes the first light as a template, flags
 * which settings differ among the lights, and then loops on a GetOption prompt whose options
 * depend on the kinds of light present. Each handler either edits the template and copies one
 * field to every recorded light through ScriptUpdateLights, or, for sizes, applies the value to
 * each light's own geometry in ScriptSize. Both paths group their writes under one undo record and
 * redraw only when something changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Rhino;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI.Controls;
using Rhino.UI.ViewModels;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// Object properties page shown only when the selection includes lights; UpdatePage or RunScript
  /// refresh its cached document and selection before other members read them.
  /// </summary>
  class LightsPropertiesPage : ObjectPropertiesPage
  {
    LightsPanel m_panel;
    LightObject[] m_objects;
    RhinoDoc m_doc;
    /// <summary>
    /// Document indexes of the lights selected when RunScript ran; the update helpers re-read each
    /// light from doc.Lights by these indexes rather than using m_objects.
    /// </summary>
    List<int> m_light_indexes = null;

    /// <summary>
    /// Each flag is set by RunScript when a setting differs between the first selected light and
    /// any later one. A set flag makes the matching prompt show a varies default instead of a
    /// single value.
    /// </summary>
    bool m_on_varies = false;
    bool m_color_varies = false;
    bool m_shadow_intensity_varies = false;
    bool m_spotlight_hardness_varies = false;
    bool m_intensity_varies = false;
    bool m_falloff_varies = false;

    public override string EnglishPageTitle => "Light";

    public override string LocalPageTitle
    {
      get { return Localization.LocalizeString("Light", this, 481); }
    }

    public override int Index => 493;

    public override string PageIconEmbeddedResourceString => Rhino.Resources.Assets.Rhino.RuntimeResourceId(Rhino.Resources.ResourceIds.LightsSvg);
    public override System.Drawing.Icon PageIcon(System.Drawing.Size sizeInPixels)
    {
      return Rhino.Resources.Assets.Rhino.SystemDrawing.Icons.TryGet(PageIconEmbeddedResourceString, sizeInPixels);
    }

    public override ObjectType SupportedTypes => ObjectType.Light;

    public override PropertyPageType PageType => PropertyPageType.Object;

    public override void OnHelp()
    {
      base.OnHelp();
      RhinoHelp.Show("commands/lights.htm");
    }

    public override object PageControl
    {
      get
      {
        // The panel and its view model are built once, on first access, and then reused; the view
        // model gets whatever document m_doc held at that moment.
        if (m_panel != null)
          return m_panel;

        m_panel = new LightsPanel();
        var vm = new LightsPropertiesViewModel(m_doc);
        m_panel.ViewModel = vm;

        return m_panel;
      }
    }
    public override bool ShouldDisplay(ObjectPropertiesPageEventArgs e)
    {
      return e.IncludesObjectsType(ObjectType.Light);
    }

    public override void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
      m_doc = e.Document;
      // Caches the document and selected lights so OnActivate can show them again later, then
      // pushes them to the panel if it exists.
      m_objects = GetSelectedObjects<LightObject>();

      (PageControl as LightsPanel)?.DisplayData(m_objects, m_doc);
    }

    public override bool OnActivate(bool active)
    {
      if (PageControl is LightsPanel lp)
      {
        // Data is refreshed only when the page becomes active, but PageOpening is told about both
        // activation and deactivation.
        if (active)
          lp?.DisplayData(m_objects, m_doc);
        
        lp?.PageOpening(active);
      }

      return true;
    }

    public override Result RunScript(ObjectPropertiesPageEventArgs e)
    {
      m_objects = GetSelectedObjects<LightObject>();
      m_doc = e.Document;
      // Rebuilt on every run, so the handlers touch only the lights selected for this run.
      m_light_indexes = new List<int>();

      bool has_spot = false;
      bool has_rect = false;
      bool has_linear = false;
      bool has_point_spot_or_linear = false;
      bool has_directional = false;

      Light old_settings = null;
      RhinoDoc old_doc = null;

      m_on_varies = false;
      m_color_varies = false;
      m_shadow_intensity_varies = false;
      m_spotlight_hardness_varies = false;
      m_intensity_varies = false;
      m_falloff_varies = false;
      int count = 0;

      for (int i = 0; i < m_objects.Count(); i++)
      {
        LightObject obj = m_objects[i];
        m_light_indexes.Add(obj.Index);

        Light light = obj.LightGeometry;
        bool b_is_spot = light.IsSpotLight;
        if (b_is_spot)
          has_spot = true;
        if (light.IsRectangularLight)
          has_rect = true;
        if (light.IsLinearLight)
          has_linear = true;
        if (light.IsPointLight || light.IsSpotLight || light.IsLinearLight)
          has_point_spot_or_linear = true;
        if (light.IsDirectionalLight)
          has_directional = true;

        // The first light becomes the template and the reference: count is zero only for it, so it
        // skips comparison. Later lights are compared only with it, not with each other; for
        // example, intensities 1, 1, 0.5 set m_intensity_varies at the third light.
        if (0 == count++)
        {
          old_settings = light;
          old_doc = obj.Document;
          continue;
        }

        if (old_settings.IsEnabled != light.IsEnabled)
          m_on_varies = true;

        if (!old_settings.Diffuse.Equals(light.Diffuse))
          m_color_varies = true;

        if (!old_settings.ShadowIntensity.Equals(light.ShadowIntensity))
          m_shadow_intensity_varies = true;

        // Hardness is compared only when the current light is a spot light.
        if (b_is_spot)
        {
          if (!old_settings.HotSpot.Equals(light.HotSpot))
            m_spotlight_hardness_varies = true;
        }

        if (!old_settings.Intensity.Equals(light.Intensity))
          m_intensity_varies = true;

        if (!old_settings.AttenuationVector.Equals(light.AttenuationVector))
          m_falloff_varies = true;
      }

      // With no selected lights the loop never runs, old_doc stays null, and the command fails
      // before any prompt appears.
      if (old_doc == null)
        return Result.Failure;

      var go = new GetOption();
      go.SetCommandPrompt(Localization.LocalizeCommandOptionName("Light options", 2630));
      go.AcceptString(false);
      go.AcceptNothing(true);

      int on_option = go.AddOption(Localization.LocalizeCommandOptionName("On", 2631));
      int color_option = go.AddOption(Localization.LocalizeCommandOptionName("Color", 2636));
      int intensity_option = go.AddOption(Localization.LocalizeCommandOptionName("Intensity", 2638));
      int shadow_intensity_option = go.AddOption(Localization.LocalizeCommandOptionName("ShadowIntensity", 2641));
      // An option index of 0 marks an option that was not added because no selected light has that
      // setting; the dispatch below checks for 0 before matching.
      int hardness_option = 0;
      if (has_spot)
        hardness_option = go.AddOption(Localization.LocalizeCommandOptionName("Hardness", 2642));
      int falloff_option = go.AddOption(Localization.LocalizeCommandOptionName("Falloff", 2645));
      int width_option = has_rect ? go.AddOption(Localization.LocalizeCommandOptionName("Width", 5431)) : 0;
      int length_option = (has_rect || has_linear) ? go.AddOption(Localization.LocalizeCommandOptionName("Length", 5432)) : 0;
      int radius_option = has_point_spot_or_linear ? go.AddOption(Localization.LocalizeCommandOptionName("Radius", 5433)) : 0;
      int angle_option = has_directional ? go.AddOption(Localization.LocalizeCommandOptionName("Angle", 5434)) : 0;

      // Each chosen option runs one edit and then returns to this prompt. Entering nothing ends
      // with Nothing, and a cancel here returns Cancel. A handler that returns false, meaning its
      // own prompt was cancelled, breaks out so the method also returns Cancel.
      while (true)
      {
        var get_rc = go.Get();
        if (get_rc == GetResult.Cancel)
          return Result.Cancel;
        if (get_rc == GetResult.Nothing)
          return Result.Nothing;

        if(get_rc == GetResult.Option)
        {
          // A null option is ignored, and the prompt repeats.
          CommandLineOption option = go.Option();
          if (option != null)
          {
            bool rc = true;
            int index = option.Index;
            if (on_option == index)
              rc = ScriptOn(old_doc, old_settings);
            else if (color_option == index)
              rc = ScriptColor(old_doc, old_settings);
            else if (intensity_option == index)
              rc = ScriptIntensity(old_doc, old_settings);
            else if (shadow_intensity_option == index)
              rc = ScriptShadowIntensity(old_doc, old_settings);
            else if (hardness_option == index)
            {
              if (!has_spot)
                continue;
              rc = ScriptHardness(old_doc, old_settings);
            }
            else if (falloff_option == index)
              rc = ScriptFallOff(old_doc, old_settings);
            else if (width_option != 0 && width_option == index)
              rc = ScriptSize(old_doc, old_settings, SizeOption.Width, Localization.LocalizeString("Width", 5369));
            else if (length_option != 0 && length_option == index)
              rc = ScriptSize(old_doc, old_settings, SizeOption.Length, Localization.LocalizeString("Length", 5419));
            else if (radius_option != 0 && radius_option == index)
              rc = ScriptSize(old_doc, old_settings, SizeOption.Radius, Localization.LocalizeString("Radius", 5420));
            else if (angle_option != 0 && angle_option == index)
              rc = ScriptSize(old_doc, old_settings, SizeOption.Angle, Localization.LocalizeString("Angle (degrees)", 5421));
            else
              continue;

            if (!rc)
              break;
          }
          continue;
        }
      }

      return Result.Cancel;
    }

    /// <summary>
    /// Asks Yes or No and applies the answer to every recorded light. Yes is added before No, so it
    /// gets the lower index, and Index &lt; 2 maps it to enabled. Returns false only on cancel;
    /// entering nothing or a non-option result leaves the lights unchanged and returns true.
    /// </summary>
    bool ScriptOn(RhinoDoc doc, Light light)
    {
      var go = new GetOption();
      go.SetCommandPrompt(Localization.LocalizeString("Turn light on", 489));
      go.AcceptString(false);
      go.AcceptNothing(true);
      go.AddOption(Localization.LocalizeCommandOptionName("Yes", 2646));
      go.AddOption(Localization.LocalizeCommandOptionName("No", 2647));
      if (m_on_varies)
        go.SetDefaultString(Localization.LocalizeString("varies", 492));
      var get_rc = go.Get();
      if (get_rc == GetResult.Cancel)
        return false;
      if (get_rc != GetResult.Option)
        return true;

      CommandLineOption option = go.Option();
      if (option == null)
        return true;

      light.IsEnabled = (option.Index < 2);
      ScriptUpdateLights(LightField.on_field, doc, light);
      return true;
    }

    /// <summary>
    /// Defaults to the template's diffuse color. Only a picked color changes anything: it is
    /// written to the template and then copied to every recorded light.
    /// </summary>
    bool ScriptColor(RhinoDoc doc, Light light)
    {
      var go = new GetOption();
      go.SetCommandPrompt(Localization.LocalizeString("Light color", 493));
      go.AcceptString(false);
      go.AcceptNothing(true);
      go.SetDefaultColor(light.Diffuse);
      go.AcceptColor(true);
      if (m_color_varies)
        go.SetDefaultString(Localization.LocalizeString("varies", 494));
      var get_rc = go.Get();
      if (get_rc == GetResult.Cancel)
        return false;
      if (get_rc != GetResult.Color)
        return true;

      light.Diffuse = go.Color();
      ScriptUpdateLights(LightField.color_field, doc, light);
      return true;
    }

    /// <summary>
    /// Intensity is shown and entered as a percentage of the stored factor: a stored 0.75 appears
    /// as 75, and typing 250 stores 2.5. Input is clamped to 0..100000, so the stored value stays
    /// within 0..1000.
    /// </summary>
    bool ScriptIntensity(RhinoDoc doc, Light light)
    {
      var go = new GetOption();
      go.SetCommandPrompt(Localization.LocalizeString("Intensity", 495));
      go.AcceptString(false);
      go.AcceptNothing(true);
      go.SetDefaultNumber(light.Intensity * 100.0);
      go.AcceptNumber(true, true);
      if (m_intensity_varies)
        go.SetDefaultString(Localization.LocalizeString("varies", 496));
      var get_rc = go.Get();
      if (get_rc == GetResult.Cancel)
        return false;
      if (get_rc != GetResult.Number)
        return true;
      var number = go.Number();
      if (number < 0.0) number = 0.0; //validate number
      if (number > 100000.0) number = 100000.0;
      light.Intensity = number / 100.0;
      ScriptUpdateLights(LightField.intensity_field, doc, light);

      return true;
    }

    /// <summary>
    /// Uses the same percentage scaling and clamping as ScriptIntensity, applied to
    /// ShadowIntensity.
    /// </summary>
    bool ScriptShadowIntensity(RhinoDoc doc, Light light)
    {
      var go = new GetOption();
      go.SetCommandPrompt(Localization.LocalizeString("Shadow intensity", 497));
      go.AcceptString(false);
      go.AcceptNothing(true);
      go.SetDefaultNumber(light.ShadowIntensity * 100.0);
      go.AcceptNumber(true, true);
      if (m_shadow_intensity_varies)
        go.SetDefaultString(Localization.LocalizeString("varies", 498));
      var get_rc = go.Get();
      if (get_rc == GetResult.Cancel)
        return false;
      if (get_rc != GetResult.Number)
        return true;
      var shadow = go.Number();
      if (shadow < 0.0) shadow = 0.0; //validate number
      if (shadow > 100000.0) shadow = 100000.0;
      light.ShadowIntensity = shadow / 100.0;
      ScriptUpdateLights(LightField.shadow_intensity_field, doc, light);

      return true;
    }

    /// <summary>
    /// Uses the same percentage scaling and clamping for HotSpot; ScriptUpdateLights copies the
    /// result only to spot lights.
    /// </summary>
    bool ScriptHardness(RhinoDoc doc, Light light)
    {
      var go = new GetOption();
      go.SetCommandPrompt(Localization.LocalizeString("Spotlight hardness", 499));
      go.AcceptString(false);
      go.AcceptNothing(true);
      go.SetDefaultNumber(light.HotSpot * 100.0);
      go.AcceptNumber(true, true);
      if (m_spotlight_hardness_varies)
        go.SetDefaultString(Localization.LocalizeString("varies", 500));
      var get_rc = go.Get();
      if (get_rc == GetResult.Cancel)
        return false;
      if (get_rc != GetResult.Number)
        return true;
      var number = go.Number();
      if (number < 0.0) number = 0.0; //validate number
      if (number > 100000.0) number = 100000.0;
      light.HotSpot = number / 100.0;
      ScriptUpdateLights(LightField.spotlight_hardness_field, doc, light);

      return true;
    }

    /// <summary>
    /// When all selected lights agree, the default string names the template's current attenuation
    /// type; when they differ, it shows varies.
    /// </summary>
    bool ScriptFallOff(RhinoDoc doc, Light light)
    {
      var go = new GetOption();
      go.SetCommandPrompt(Localization.LocalizeString("Light fall off", 501));
      go.AcceptString(false);
      go.AcceptNothing(true);
      int const_att = go.AddOption(Localization.LocalizeCommandOptionName("Constant", 2648));
      int linear_att = go.AddOption(Localization.LocalizeCommandOptionName("Linear", 2650));
      int inv_sq_att = go.AddOption(Localization.LocalizeCommandOptionName("InverseSquared", 2651));
      if (m_falloff_varies)
        go.SetDefaultString(Localization.LocalizeString("varies", 505));
      else
      {
        switch (light.AttenuationType)
        {
        case Light.Attenuation.Constant:
          go.SetDefaultString(Localization.LocalizeString("Constant", 506));
          break;
        case Light.Attenuation.Linear:
          go.SetDefaultString(Localization.LocalizeString("Linear", 507));
          break;
        case Light.Attenuation.InverseSquared:
          go.SetDefaultString(Localization.LocalizeString("InverseSquared", 508));
          break;
        }
      }
      var get_rc = go.Get();
      if (get_rc == GetResult.Cancel)
        return false;
      if (get_rc != GetResult.Option)
        return true;

      var option = go.Option();
      if (option == null)
        return true;

      int index = option.Index;
      // The chosen type is set on the template, but the copy step transfers AttenuationVector, so
      // each light receives the template's whole attenuation vector.
      if (index == const_att)
        light.AttenuationType = Light.Attenuation.Constant;
      if (index == linear_att)
        light.AttenuationType = Light.Attenuation.Linear;
      if (index == inv_sq_att)
        light.AttenuationType = Light.Attenuation.InverseSquared;
      ScriptUpdateLights(LightField.fall_off_field, doc, light);

      return true;
    }
    /// <summary>
    /// Description used for every undo record this page opens.
    /// </summary>
    readonly string m_sUndo = Localization.LocalizeString("Light property change", 480);

    /// <summary>
    /// Copies one field from the template to each recorded light, re-reading each light's geometry
    /// from the light table and writing it back with Modify. Field values outside 0..5 return at
    /// once. For hardness, non-spot lights are skipped, so they are neither modified nor counted as
    /// changed. All writes share one undo record, and the views redraw only if at least one Modify
    /// succeeded.
    /// </summary>
    void ScriptUpdateLights(LightField field, RhinoDoc doc, Light light)
    {
      if ((int)field < 0 || (int)field >= 6)
        return;

      bool bChanged = false;
      LightTable lights = doc.Lights;
      using (new RhinoDocUndoRecord(doc, m_sUndo))
      {
        for (int i = 0; i < m_light_indexes.Count(); i++)
        {
          int item = m_light_indexes[i];
          Light lg = lights[item].LightGeometry;
          bool b_is_spot = lg.IsSpotLight;
          switch (field)
          {
          case LightField.on_field:
            lg.IsEnabled = light.IsEnabled;
            break;
          case LightField.color_field:
            lg.Diffuse = light.Diffuse;
            break;
          case LightField.intensity_field:
            lg.Intensity = light.Intensity;
            break;
          case LightField.shadow_intensity_field:
            lg.ShadowIntensity = light.ShadowIntensity;
            break;
          case LightField.spotlight_hardness_field:
            if (!b_is_spot)
              continue;
            lg.HotSpot = light.HotSpot;
            break;
          case LightField.fall_off_field:
            lg.AttenuationVector = light.AttenuationVector;
            break;
          default:
            continue;
          }

          if (lights.Modify(item, lg))
            bChanged = true;
        }
      }

      if (bChanged)
        doc.Views.Redraw();
    }

    /// <summary>
    /// Selects which size ScriptSize edits; the main prompt maps each size option to one of these
    /// values.
    /// </summary>
    enum SizeOption { 
      Width, 
      Length, 
      Radius, 
      Angle 
    }

    /// <summary>
    /// Returns a vector of the given length along v. It falls back to fallbackDir, and then to the
    /// X axis, when a direction cannot be unitized, such as a zero vector. Example: v (3,4,0) with
    /// length 10 gives (6,8,0); a zero v with a zero fallback gives (10,0,0).
    /// </summary>
    static Vector3d ScaleToLength(Vector3d v, double length, Vector3d fallbackDir) {
      Vector3d direction = v;
      if (!direction.Unitize()) {
        direction = fallbackDir;
        if (!direction.Unitize())
          direction = Vector3d.XAxis;
      }
      return direction * length;
    }

    /// <summary>
    /// Reads the requested size from a light and returns false, leaving value at 0, when that kind
    /// does not apply to the light's type. For linear lights the radius is half the width vector's
    /// length, so a width of length 4 reads as radius 2. Directional lights keep their angle in
    /// Radius.
    /// </summary>
    static bool TryGetSize(Light lg, SizeOption kind, out double value) {
      value = 0.0;
      switch (kind) {
      case SizeOption.Width:
        if (!lg.IsRectangularLight)
          return false;
        value = lg.Width.Length;
        return true;
      case SizeOption.Length:
        if (!lg.IsRectangularLight && !lg.IsLinearLight)
          return false;
        value = lg.Length.Length;
        return true;
      case SizeOption.Radius:
        if (lg.IsLinearLight) {
          value = lg.Width.Length * 0.5;
          return true;
        }
        if (lg.IsPointLight || lg.IsSpotLight) {
          value = lg.Radius;
          return true;
        }
        return false;
      case SizeOption.Angle:
        if (lg.IsDirectionalLight) {
          value = lg.Radius;
          return true;
        }
        return false;
      default:
        return false;
      }
    }

    /// <summary>
    /// Writes a size back in the same units TryGetSize reads; light types that do not match the
    /// kind are left unchanged.
    /// </summary>
    static void ApplySize(Light lg, SizeOption kind, double value) {
      switch (kind) {
      case SizeOption.Width:
        if (lg.IsRectangularLight) {
          // Keep the rectangle's existing center and height (Length) vector
          // fixed and adjust the location corner to compensate for the new width.
          Point3d center = lg.Location + 0.5 * (lg.Width + lg.Length);
          // Example: Location (0,0,0), Width (2,0,0) and Length (0,4,0) give center (1,2,0). A new
          // width of 6 gives newW (6,0,0) and Location (-2,0,0), so the center stays where it was.
          Vector3d newW = ScaleToLength(lg.Width, value, Vector3d.XAxis);
          lg.Location = center - 0.5 * (newW + lg.Length);
          lg.Width = newW;
        }
        break;
      case SizeOption.Length:
        if (lg.IsRectangularLight) {
          Point3d center = lg.Location + 0.5 * (lg.Width + lg.Length);
          // The length is scaled along its own direction, falling back to the light's Direction
          // when it is zero; the location shifts in the same way as for width.
          Vector3d newL = ScaleToLength(lg.Length, value, lg.Direction);
          lg.Location = center - 0.5 * (lg.Width + newL);
          lg.Length = newL;
        }
        else if (lg.IsLinearLight) {
          // A linear light's Direction is set to the same vector as its new Length.
          Vector3d newL = ScaleToLength(lg.Length, value, lg.Direction);
          lg.Length = newL;
          lg.Direction = newL;
        }
        break;
      case SizeOption.Radius:
        if (lg.IsLinearLight) {
          // Stores the radius as a width vector twice as long, matching the halving in TryGetSize.
          lg.Width = ScaleToLength(lg.Width, value * 2.0, Vector3d.XAxis);
        }
        else if (lg.IsPointLight || lg.IsSpotLight) {
          lg.Radius = value;
        }
        break;
      case SizeOption.Angle:
        if (lg.IsDirectionalLight)
          lg.Radius = (value < 0.0) ? 0.0 : value;
        break;
      }
    }

    /// <summary>
    /// Prompts for one size and applies it to each recorded light that has that kind, skipping the
    /// others. Returns false only on cancel, and negative input is raised to 0. Unlike
    /// ScriptUpdateLights, this does not copy from the template: each light gets ApplySize on its
    /// own geometry, so rectangles keep their own centers. Changes share one undo record and redraw
    /// only if a Modify succeeded.
    /// </summary>
    bool ScriptSize(RhinoDoc doc, Light light, SizeOption kind, string prompt)
    {
      double current;
      // If the template light lacks this size, the first selected light that has it gives the
      // default; if none has it, nothing is prompted and the main loop continues.
      if (!TryGetSize(light, kind, out current))
      {
        bool found = false;
        for (int i = 0; i < m_light_indexes.Count && !found; i++)
          found = TryGetSize(doc.Lights[m_light_indexes[i]].LightGeometry, kind, out current);
        if (!found)
          return true;
      }

      var go = new GetOption();
      go.SetCommandPrompt(prompt);
      go.AcceptString(false);
      go.AcceptNothing(true);
      go.SetDefaultNumber(current);
      go.AcceptNumber(true, true);
      GetResult rc = go.Get();
      if (rc == GetResult.Cancel)
        return false;
      if (rc != GetResult.Number)
        return true; // nothing / blank → accept current value, no change

      double value = go.Number();
      if (value < 0.0) value = 0.0;

      bool bChanged = false;
      using (new RhinoDocUndoRecord(doc, m_sUndo)) {
        for (int i = 0; i < m_light_indexes.Count; i++) {
          int item = m_light_indexes[i];
          Light lg = doc.Lights[item].LightGeometry;
          double temp;
          if (!TryGetSize(lg, kind, out temp))
            continue;
          ApplySize(lg, kind, value);
          if (doc.Lights.Modify(item, lg))
            bChanged = true;
        }
      }

      if (bChanged)
        doc.Views.Redraw();

      return true;
    }
  }
}
