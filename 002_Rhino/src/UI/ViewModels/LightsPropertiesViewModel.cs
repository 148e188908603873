/*
 * Presents the properties of the selected lights in a Rhino document as bindable values, and
 * writes edits back to every selected light. UpdateSelection stores only the light ids, and each
 * getter looks those ids up in the document's light table on every read. A getter reports one
 * value when all found lights agree, and null when they differ or none is found. Setters change
 * each found light's geometry and write it back with Modify, most inside one undo record, then
 * redraw the views. HookListeners subscribes to light table changes so that edits made elsewhere
 * raise notifications for the affected properties, and UnHookListeners removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Eto.Drawing;

namespace Rhino.UI.ViewModels
{
  class LightsPropertiesViewModel : ViewModel
  {
    /// <summary>
    /// Runtime serial of the bound document, or 0 when the view model was built without a document.
    /// </summary>
    public uint DocSerial
    {
      get 
      {
        if (m_doc != null)
          return m_doc.RuntimeSerialNumber;
        return 0;
      }
    }

    public RhinoDoc Doc
    {
      get { return m_doc; }
    }

    /// <summary>
    /// The document may be null; every getter then returns null or false and every setter does
    /// nothing. The selection starts empty until UpdateSelection is called.
    /// </summary>
    public LightsPropertiesViewModel(RhinoDoc doc)
    {
      m_lights_uuid = new List<Guid>();
      m_doc = doc;
    }

    /// <summary>
    /// Replaces the selection with the ids of the given lights, so a null or empty array leaves an
    /// empty selection and the getters fall back to null or false. Notifications are raised for
    /// every displayed property, because a new selection can change all of them at once, including
    /// which controls are enabled.
    /// </summary>
    internal void UpdateSelection(LightObject[] lights)
    {
      m_lights_uuid = new List<Guid>();
      if (lights != null)
      {
        for (int i = 0; i < lights.Length; i++)
        {
          m_lights_uuid.Add(lights[i].Id);
        }
      }
      RaisePropertyChanged(() => Intensity);
      RaisePropertyChanged(() => ShadowIntensity);
      RaisePropertyChanged(() => SpotlightHardness);
      RaisePropertyChanged(() => Enabled);
      RaisePropertyChanged(() => Color);
      RaisePropertyChanged(() => SpotlightHardness_Enabled);
      RaisePropertyChanged(() => FallOff);
      RaisePropertyChanged(() => LightFalloff_Enabled);
      RaisePropertyChanged(() => RectangularWidth);
      RaisePropertyChanged(() => Length);
      RaisePropertyChanged(() => Radius);
      RaisePropertyChanged(() => RectangularWidth_Enabled);
      RaisePropertyChanged(() => Length_Enabled);
      RaisePropertyChanged(() => Radius_Enabled);
      RaisePropertyChanged(() => DirectionalAngle_Enabled);
    }
    /// <summary>
    /// Subscribes to the static light table event at most once; the flag keeps a repeated call from
    /// adding a second handler, which would raise every notification twice. A static event keeps a
    /// reference to this instance until UnHookListeners runs, so each hook should be paired with an
    /// unhook.
    /// </summary>
    public void HookListeners()
    {
      if( !m_hook_listeners )
        RhinoDoc.LightTableEvent += LightTableChanged;
      m_hook_listeners = true;
    }

    /// <summary>
    /// Removes the handler only if it was added, so calling this without a prior hook, or twice,
    /// does nothing.
    /// </summary>
    public void UnHookListeners()
    {
      if( m_hook_listeners )
        RhinoDoc.LightTableEvent -= LightTableChanged;
      m_hook_listeners = false;
    }

    /// <summary>
    /// Reacts only to Modified events. It compares the light's old state with its new geometry
    /// field by field and raises a notification only for properties whose value changed. The event
    /// is not matched against the selection, so a change to any light raises notifications, and the
    /// getters then re-read the selected lights. When no old state is given, the handler returns
    /// before raising anything.
    /// </summary>
    void LightTableChanged(object sender, LightTableEventArgs e)
    {
      if (e.EventType == LightTableEventType.Modified)
      {
        bool intens = false;
        if (e.OldState == null)
        {
          return;
        }
        intens = !Object.Equals(e.OldState.Intensity, e.NewState.LightGeometry.Intensity);

        bool shadowIntens = false;
        if (e.OldState == null)
        {
          return;
        }
        shadowIntens = !Object.Equals(e.OldState.ShadowIntensity, e.NewState.LightGeometry.ShadowIntensity);

        bool hotspot = false;
        if (e.OldState == null)
        {
          return;
        }
        hotspot = !Object.Equals(e.OldState.HotSpot, e.NewState.LightGeometry.HotSpot);
        bool color = false;
        {
          if (e.OldState == null)
          {
            return;
          }
          // Colors are compared after conversion to Eto colors, the same form the Color getter
          // reports.
          Eto.Drawing.Color old = e.OldState.Diffuse.ToEto();
          Eto.Drawing.Color newc = e.NewState.LightGeometry.Diffuse.ToEto();
          color = !Object.Equals(old, newc);
        }
        bool enabled = false;
        if (e.OldState == null)
        {
          return;
        }
        enabled = !(e.OldState.IsEnabled == e.NewState.LightGeometry.IsEnabled);

        bool fallof = false;
        if (e.OldState == null)
        {
          return;
        }
        Vector3d old_fallof = e.OldState.AttenuationVector;
        Vector3d new_fallof = e.NewState.LightGeometry.AttenuationVector;
        fallof = !old_fallof.Equals(new_fallof);

        // Width, length and radius share one flag. If the width or length vector changed, the flag
        // is set without looking at radius; otherwise it depends on radius alone. All three size
        // properties are then raised together, since a linear light's radius is derived from its
        // width (see TryGetSize).
        bool size = false;
        Light oldGeo = e.OldState;
        Light newGeo = e.NewState.LightGeometry;
        if (oldGeo.Width.Equals(newGeo.Width) &&
            oldGeo.Length.Equals(newGeo.Length))
          size = !Object.Equals(oldGeo.Radius, newGeo.Radius);
        else
          size = true;

        if (intens)
          RaisePropertyChanged(() => Intensity);
        if (shadowIntens)
          RaisePropertyChanged(() => ShadowIntensity);
        if (hotspot)
          RaisePropertyChanged(() => SpotlightHardness);
        if (color)
          RaisePropertyChanged(() => Color);
        if (enabled)
          RaisePropertyChanged(() => Enabled);
        if (fallof)
          RaisePropertyChanged(() => FallOff);
        if (size)
        {
          RaisePropertyChanged(() => RectangularWidth);
          RaisePropertyChanged(() => Length);
          RaisePropertyChanged(() => Radius);
        }
      }
    }

    /// <summary>
    /// Reads each found light's intensity through ConvertIntensityWithFalloffRead, so the displayed
    /// value depends on the falloff and the model units.
    /// </summary>
    public double? Intensity
    {
      get
      {
        if (m_doc != null && m_lights_uuid != null && m_doc.Lights != null)
        {
          List<double> results = new List<double>();
          for (int i = 0; i < m_lights_uuid.Count; i++)
          {
            Guid uuid = m_lights_uuid[i];
            // Find returns a negative index when the id does not resolve, and that light is
            // skipped.
            int index = m_doc.Lights.Find(uuid, true);
            if (index >= 0)
            {
              LightObject lo = m_doc.Lights[index];
              if (lo != null)
              {
                var light_geo = lo.LightGeometry;
                if (light_geo != null)
                {
                  double val = ConvertIntensityWithFalloffRead(light_geo.Intensity);
                  results.Add(val);
                }
              }
            }
          }
          if (results.Count > 0)
          {
            // Distinct().Skip(1).Any() is true once two different values exist. Values are
            // compared exactly: readings of 2.0 and 2.0 give 2.0, while 2.0 and 3.0 give null,
            // meaning the lights differ.
            if (results.Distinct().Skip(1).Any())
              return null;
            else
              return results[0];
          }
        }
        return null;
      }
      set
      {
        if (m_doc != null)
        {
          // The undo record stays open while every selected light is modified, so the whole change
          // forms one undo step. The redraw runs after the record is closed.
          using (new RhinoDocUndoRecord(m_doc, Localization.LocalizeString("Light intensity change", 624)))
          {
            SetIntensity(value);
          }
          m_doc.Views.Redraw();
        }
      }
    }

    /// <summary>
    /// Same write as Intensity, but with no undo record and no redraw; the caller must redraw the
    /// views if needed.
    /// </summary>
    public double? IntensityWithoutUndo
    {
      set
      {
        SetIntensity(value);
      }
    }

    /// <summary>
    /// Reports shadow intensity as stored, without the falloff conversion that Intensity applies.
    /// </summary>
    public double? ShadowIntensity
    {
      get
      {
        if (m_doc != null && m_lights_uuid != null && m_doc.Lights != null)
        {
          List<double> results = new List<double>();
          for (int i = 0; i < m_lights_uuid.Count; i++)
          {
            Guid uuid = m_lights_uuid[i];
            int index = m_doc.Lights.Find(uuid, true);
            if (index >= 0)
            {
              LightObject lo = m_doc.Lights[index];
              if (lo != null)
              {
                var light_geo = lo.LightGeometry;
                if (light_geo != null)
                {
                  double val = light_geo.ShadowIntensity;
                  results.Add(val);
                }
              }
            }
          }
          if (results.Count > 0)
          {
            if (results.Distinct().Skip(1).Any())
              return null;
            else
              return results[0];
          }
        }
        return null;
      }
      set
      {
        if (m_doc != null)
        {
          using (new RhinoDocUndoRecord(m_doc, Localization.LocalizeString("Light shadow intensity change", 625)))
          {
            SetShadowIntensity(value);
          }
          m_doc.Views.Redraw();
        }
      }
    }

    /// <summary>
    /// Shadow intensity write with no undo record or redraw.
    /// </summary>
    public double? ShadowIntensityWithoutUndo
    {
      set
      {
        SetShadowIntensity(value);
      }
    }

    /// <summary>
    /// The hotspot value of the selection, shown as spotlight hardness. It is read from every light
    /// type, not only from spotlights.
    /// </summary>
    public double? SpotlightHardness
    {
      get
      {
        if (m_doc != null && m_lights_uuid != null && m_doc.Lights != null)
        {
          List<double> results = new List<double>();
          for (int i = 0; i < m_lights_uuid.Count; i++)
          {
            Guid uuid = m_lights_uuid[i];
            int index = m_doc.Lights.Find(uuid, true);
            if (index >= 0)
            {
              LightObject lo = m_doc.Lights[index];
              if (lo != null)
              {
                var light_geo = lo.LightGeometry;
                if (light_geo != null)
                {
                  double val = light_geo.HotSpot;
                  results.Add(val);
                }
              }
            }
          }
          if (results.Count > 0)
          {
            if (results.Distinct().Skip(1).Any())
              return null;
            else
              return results[0];
          }
        }
        return null;
      }
      set
      {
        if (m_doc != null)
        {
          using (new RhinoDocUndoRecord(m_doc, Localization.LocalizeString("Spotlight hardness change", 626)))
          {
            SetSpotlightHardness(value);
          }
          m_doc.Views.Redraw();
        }
      }
    }

    /// <summary>
    /// Hotspot write with no undo record or redraw.
    /// </summary>
    public double? SpotlightHardnessWithoutUndo
    {
      set
      {
        SetSpotlightHardness(value);
      }
    }

    /// <summary>
    /// True or false when all found lights agree on their on/off state; null when they are mixed or
    /// none is found.
    /// </summary>
    public bool? Enabled
    {
      get
      {
        if (m_doc != null && m_lights_uuid != null && m_doc.Lights != null)
        {
          List<bool> results = new List<bool>();
          for (int i = 0; i < m_lights_uuid.Count; i++)
          {
            Guid uuid = m_lights_uuid[i];
            int index = m_doc.Lights.Find(uuid, true);
            if (index >= 0)
            {
              LightObject lo = m_doc.Lights[index];
              if (lo != null)
              {
                var light_geo = lo.LightGeometry;
                if (light_geo != null)
                {
                  bool val = light_geo.IsEnabled;
                  results.Add(val);
                }
              }
            }
          }
          if (results.Count > 0)
          {
            if (results.Distinct().Skip(1).Any())
              return null;
            else
              return results[0];
          }
        }
        return null;
      }
      set
      {
        if (m_doc != null)
        {
          using (new RhinoDocUndoRecord(m_doc, Localization.LocalizeString("Light on/off change", 627)))
          {
            if (m_lights_uuid != null)
            {
              for (int i = 0; i < m_lights_uuid.Count; i++)
              {
                Guid uuid = m_lights_uuid[i];
                if (m_doc.Lights != null)
                {
                  int index = m_doc.Lights.Find(uuid, true);
                  if (index >= 0)
                  {
                    LightObject lo = m_doc.Lights[index];
                    if (lo != null)
                    {
                      var light_geo = lo.LightGeometry;
                      // A null value changes no light, although the undo record is still opened
                      // and the views are redrawn.
                      if (light_geo != null && value.HasValue)
                      {
                        bool val = value.Value;
                        light_geo.IsEnabled = val;
                        m_doc.Lights.Modify(uuid, light_geo);
                      }
                    }
                  }
                }
              }
            }
          }
          m_doc.Views.Redraw();
        }
      }
    }

    /// <summary>
    /// True when at least one selected light is a spotlight. The loop returns on the first match,
    /// so a mixed selection still enables the hardness control.
    /// </summary>
    public bool SpotlightHardness_Enabled
    {
      get
      {
        if (m_doc != null && m_lights_uuid != null && m_doc.Lights != null)
        {
          List<bool> results = new List<bool>();
          for (int i = 0; i < m_lights_uuid.Count; i++)
          {
            Guid uuid = m_lights_uuid[i];
            int index = m_doc.Lights.Find(uuid, true);
            if (index >= 0)
            {
              LightObject lo = m_doc.Lights[index];
              if (lo != null)
              {
                var light_geo = lo.LightGeometry;
                if (light_geo != null && light_geo.IsSpotLight )
                {
                  return true;
                }
              }
            }
          }
        }
        return false;
      }
    }

    /// <summary>
    /// True when at least one selected light is not directional; returns on the first such light.
    /// </summary>
    public bool LightFalloff_Enabled
    {
      get
      {
        if (m_doc != null && m_lights_uuid != null && m_doc.Lights != null)
        {
          List<bool> results = new List<bool>();
          for (int i = 0; i < m_lights_uuid.Count; i++)
          {
            Guid uuid = m_lights_uuid[i];
            int index = m_doc.Lights.Find(uuid, true);
            if (index >= 0)
            {
              LightObject lo = m_doc.Lights[index];
              if (lo != null)
              {
                var light_geo = lo.LightGeometry;
                if (light_geo != null && !light_geo.IsDirectionalLight)
                {
                  return true;
                }
              }
            }
          }
        }
        return false;
      }
    }

    /// <summary>
    /// Each light's diffuse color is converted to an Eto color before the comparison, so lights
    /// agree only when the converted colors are equal.
    /// </summary>
    public Color? Color
    {
      get
      {
        if (m_doc != null && m_lights_uuid != null && m_doc.Lights != null)
        {
          List<Color> results = new List<Color>();
          for (int i = 0; i < m_lights_uuid.Count; i++)
          {
            Guid uuid = m_lights_uuid[i];
            int index = m_doc.Lights.Find(uuid, true);
            if (index >= 0)
            {
              LightObject lo = m_doc.Lights[index];
              if (lo != null)
              {
                var light_geo = lo.LightGeometry;
                if (light_geo != null)
                {
                  Color color = light_geo.Diffuse.ToEto();
                  results.Add(color);
                }
              }
            }
          }
          if (results.Count > 0)
          {
            if (results.Distinct().Skip(1).Any())
              return null;
            else
              return results[0];
          }
        }
        return null;
      }
      set
      {
        if (m_doc != null && m_lights_uuid != null && m_doc.Lights != null)
        {
          using (new RhinoDocUndoRecord(m_doc, Localization.LocalizeString("Light color change", 628)))
          {
            for (int i = 0; i < m_lights_uuid.Count; i++)
            {
              Guid uuid = m_lights_uuid[i];
              int index = m_doc.Lights.Find(uuid, true);
              if (index >= 0)
              {
                LightObject lo = m_doc.Lights[index];
                if (lo != null)
                {
                  var light_geo = lo.LightGeometry;
                  if (light_geo != null && value.HasValue)
                  {
                    Color col = value.Value;
                    // Eto colors hold float channels; the byte accessors are passed in alpha, red,
                    // green, blue order to match FromArgb.
                    light_geo.Diffuse = System.Drawing.Color.FromArgb(col.Ab, col.Rb, col.Gb, col.Bb);
                    m_doc.Lights.Modify(uuid, light_geo);
                  }
                }
              }
            }
          }
          m_doc.Views.Redraw();
        }
      }
    }

    /// <summary>
    /// Attenuation vector of the selection. Vectors are compared exactly, so any difference in a
    /// component yields null. The intensity conversions also read this getter.
    /// </summary>
    public Vector3d? FallOff
    {
      get
      {
        if (m_doc != null && m_lights_uuid != null && m_doc.Lights != null)
        {
          List<Vector3d> results = new List<Vector3d>();
          for (int i = 0; i < m_lights_uuid.Count; i++)
          {
            Guid uuid = m_lights_uuid[i];
            int index = m_doc.Lights.Find(uuid, true);
            if (index >= 0)
            {
              LightObject lo = m_doc.Lights[index];
              if (lo != null)
              {
                var light_geo = lo.LightGeometry;
                if (light_geo != null)
                {
                  Vector3d val = light_geo.AttenuationVector;
                  results.Add(val);
                }
              }
            }
          }
          if (results.Count > 0)
          {
            if (results.Distinct().Skip(1).Any())
              return null;
            else
              return results[0];
          }
        }
        return null;
      }
      set
      {
        if (m_doc != null && m_lights_uuid != null && m_doc.Lights != null)
        {
          using (new RhinoDocUndoRecord(m_doc, Localization.LocalizeString("Light falloff changed", 2320)))
          {

            for (int i = 0; i < m_lights_uuid.Count; i++)
            {
              Guid uuid = m_lights_uuid[i];
              int index = m_doc.Lights.Find(uuid, true);
              if (index >= 0)
              {
                LightObject lo = m_doc.Lights[index];
                if (lo != null)
                {
                  var light_geo = lo.LightGeometry;
                  if (light_geo != null && value.HasValue)
                  {
                    Vector3d val = value.Value;
                    light_geo.AttenuationVector = val;
                    m_doc.Lights.Modify(uuid, light_geo);
                  }
                }
              }
            }
          }
          m_doc.Views.Redraw();
        }
      }
    }

    /// <summary>
    /// Selects which dimension the shared size helpers read or write.
    /// </summary>
    enum SizeKind { RectangularWidth, Length, Radius }

    /// <summary>
    /// Width, Length and Radius all go through CommonSizeGet and SetSize. Lights that lack the
    /// chosen dimension are ignored on read and left untouched on write. A null value is ignored
    /// and opens no undo record.
    /// </summary>
    public double? RectangularWidth
    {
      get { return CommonSizeGet(SizeKind.RectangularWidth); }
      set
      {
        if (m_doc != null && value.HasValue)
        {
          using (new RhinoDocUndoRecord(m_doc, Localization.LocalizeString("Light width change", 5447)))
            SetSize(SizeKind.RectangularWidth, (double)value);
        }
      }
    }

    public double? Length
    {
      get { return CommonSizeGet(SizeKind.Length); }
      set
      {
        if (m_doc != null && value.HasValue)
        {
          using (new RhinoDocUndoRecord(m_doc, Localization.LocalizeString("Light length change", 5448)))
            SetSize(SizeKind.Length, (double)value);
        }
      }
    }

    public double? Radius
    {
      get { return CommonSizeGet(SizeKind.Radius); }
      set
      {
        if (m_doc != null && value.HasValue)
        {
          using (new RhinoDocUndoRecord(m_doc, Localization.LocalizeString("Light radius change", 5449)))
            SetSize(SizeKind.Radius, (double)value);
        }
      }
    }

    /// <summary>
    /// Size writes with no undo record; SetSize still redraws the views.
    /// </summary>
    public double? RectangularWidthWithoutUndo
    {
      set { if (value.HasValue) SetSize(SizeKind.RectangularWidth, (double)value); }
    }

    public double? LengthWithoutUndo
    {
      set { if (value.HasValue) SetSize(SizeKind.Length, (double)value); }
    }

    public double? RadiusWithoutUndo
    {
      set { if (value.HasValue) SetSize(SizeKind.Radius, (double)value); }
    }

    /// <summary>
    /// True when at least one selected light is rectangular, the only type for which TryGetSize
    /// reports a width.
    /// </summary>
    public bool RectangularWidth_Enabled
    {
      get { return AnyLightMatches(lg => lg.IsRectangularLight); }
    }

    public bool Length_Enabled
    {
      get { return AnyLightMatches(lg => lg.IsRectangularLight || lg.IsLinearLight); }
    }

    public bool Radius_Enabled
    {
      get { return AnyLightMatches(lg => lg.IsPointLight || lg.IsSpotLight || lg.IsLinearLight); }
    }

    public bool DirectionalAngle_Enabled
    {
      get { return AnyLightMatches(lg => lg.IsDirectionalLight); }
    }

    /// <summary>
    /// Reports whether a light has the requested dimension and, if so, its current size. Width and
    /// length are the lengths of the Width and Length vectors. A linear light's radius is half the
    /// length of its width vector, so a width vector of length 1.0 gives 0.5; point, spot and
    /// directional lights use Radius directly. Returning false lets callers skip lights that lack
    /// the dimension.
    /// </summary>
    static bool TryGetSize(Light lg, SizeKind kind, out double value)
    {
      value = 0;
      switch (kind)
      {
        case SizeKind.RectangularWidth:
          if (!lg.IsRectangularLight) return false;
          value = lg.Width.Length;
          return true;
        case SizeKind.Length:
          if (!lg.IsRectangularLight && !lg.IsLinearLight) return false;
          value = lg.Length.Length;
          return true;
        case SizeKind.Radius:
          if (lg.IsLinearLight) { value = lg.Width.Length * 0.5; return true; }
          if (lg.IsPointLight || lg.IsSpotLight) { value = lg.Radius; return true; }
          if (lg.IsDirectionalLight) { value = lg.Radius; return true; }
          return false;
      }
      return false;
    }

    // Apply the new size to one light, preserving axes/orientation.
    static void ApplySize(Light lg, SizeKind kind, double value)
    {
      // Rectangular lights keep their center fixed: the center is Location plus half the width and
      // length vectors, and Location is recomputed from it after resizing. For example, Location
      // (0,0,0), Width (2,0,0) and Length (0,4,0) give center (1,2,0); a new width of 6 gives
      // Width (6,0,0) and Location (-2,0,0).
      switch (kind)
      {
        case SizeKind.RectangularWidth:
          if (lg.IsRectangularLight)
          {
            Point3d center = lg.Location + 0.5 * (lg.Width + lg.Length);
            // A zero-length width vector takes the X axis direction.
            Vector3d newWidth = ScaleToLength(lg.Width, value, Vector3d.XAxis);
            lg.Location = center - 0.5 * (newWidth + lg.Length);
            lg.Width = newWidth;
          }
          break;
        case SizeKind.Length:
          if (lg.IsRectangularLight)
          {
            Point3d center = lg.Location + 0.5 * (lg.Width + lg.Length);
            // The length keeps its direction; if it has zero length, the light's Direction is used
            // instead.
            Vector3d newLength = ScaleToLength(lg.Length, value, lg.Direction);
            lg.Location = center - 0.5 * (lg.Width + newLength);
            lg.Length = newLength;
          }
          else if (lg.IsLinearLight)
          {
            // A linear light's Location is not recomputed, so it stays at the same start point.
            // Direction is set to the new length vector, so the two vectors are equal afterwards.
            Vector3d newLength = ScaleToLength(lg.Length, value, lg.Direction);
            lg.Length = newLength;
            lg.Direction = newLength;
          }
          break;
        case SizeKind.Radius:
          if (lg.IsLinearLight)
          {
            // A linear light's radius is read as half its width, so the width vector is scaled to
            // twice the value; a radius of 0.75 gives a width vector of length 1.5.
            lg.Width = ScaleToLength(lg.Width, value * 2.0, Vector3d.XAxis);
          }
          else if (lg.IsPointLight || lg.IsSpotLight || lg.IsDirectionalLight)
          {
            lg.Radius = value;
          }
          break;
      }
    }

    /// <summary>
    /// Returns a vector of the given length in the direction of v. Unitize fails on a zero-length
    /// vector, so the fallback direction is tried next and the X axis last. For example, v =
    /// (0,3,0) with length 5 gives (0,5,0). A negative length reverses the direction.
    /// </summary>
    static Vector3d ScaleToLength(Vector3d v, double length, Vector3d fallbackDir)
    {
      Vector3d u = v;
      if (!u.Unitize())
      {
        u = fallbackDir;
        if (!u.Unitize())
          u = Vector3d.XAxis;
      }
      return u * length;
    }

    /// <summary>
    /// Collects the chosen dimension from every found light that has it, using TryGetSize, and
    /// returns it when all agree. It returns null when they differ, when no light has the dimension
    /// or when the document is missing.
    /// </summary>
    double? CommonSizeGet(SizeKind kind)
    {
      if (m_doc != null && m_lights_uuid != null && m_doc.Lights != null)
      {
        List<double> results = new List<double>();
        for (int i = 0; i < m_lights_uuid.Count; i++)
        {
          int index = m_doc.Lights.Find(m_lights_uuid[i], true);
          if (index < 0) continue;
          var lg = m_doc.Lights[index]?.LightGeometry;
          double val;
          if (lg != null && TryGetSize(lg, kind, out val))
            results.Add(val);
        }
        if (results.Count > 0)
          return results.Distinct().Skip(1).Any() ? (double?)null : results[0];
      }
      return null;
    }

    /// <summary>
    /// Applies a new size to each found light that has the dimension. TryGetSize only filters here;
    /// the current size it returns is not needed. Unlike the other Set helpers, this one redraws
    /// the views itself, so the WithoutUndo size setters redraw as well.
    /// </summary>
    void SetSize(SizeKind kind, double value)
    {
      if (m_doc == null || m_lights_uuid == null || m_doc.Lights == null)
        return;
      for (int i = 0; i < m_lights_uuid.Count; i++)
      {
        Guid uuid = m_lights_uuid[i];
        int index = m_doc.Lights.Find(uuid, true);
        if (index < 0) continue;
        var lg = m_doc.Lights[index]?.LightGeometry;
        double curr;
        if (lg != null && TryGetSize(lg, kind, out curr))
        {
          ApplySize(lg, kind, value);
          m_doc.Lights.Modify(uuid, lg);
        }
      }
      m_doc.Views.Redraw();
    }

    /// <summary>
    /// Returns true at the first found light that satisfies the predicate; returns false for an
    /// empty selection or a missing document.
    /// </summary>
    bool AnyLightMatches(Func<Light, bool> predicate)
    {
      if (m_doc != null && m_lights_uuid != null && m_doc.Lights != null)
      {
        for (int i = 0; i < m_lights_uuid.Count; i++)
        {
          int index = m_doc.Lights.Find(m_lights_uuid[i], true);
          if (index < 0) continue;
          var lg = m_doc.Lights[index]?.LightGeometry;
          if (lg != null && predicate(lg))
            return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Sets HotSpot on every found light whatever its type; a null value changes nothing. This
    /// helper makes no undo record and no redraw, and the Undo-wrapped property setter supplies
    /// both.
    /// </summary>
    void SetSpotlightHardness(double? val)
    {
      if (m_doc != null && m_lights_uuid != null && m_doc.Lights != null)
      {
        for (int i = 0; i < m_lights_uuid.Count; i++)
        {
          Guid uuid = m_lights_uuid[i];
          int index = m_doc.Lights.Find(uuid, true);
          if (index >= 0)
          {
            LightObject lo = m_doc.Lights[index];
            if (lo != null)
            {
              var light_geo = lo.LightGeometry;
              if (light_geo != null && val.HasValue)
              {
                double v = val.Value;
                light_geo.HotSpot = v;
                m_doc.Lights.Modify(uuid, light_geo);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Same pattern as SetSpotlightHardness, applied to ShadowIntensity.
    /// </summary>
    void SetShadowIntensity(double? val)
    {
      if (m_doc != null && m_lights_uuid != null && m_doc.Lights != null)
      {
        for (int i = 0; i < m_lights_uuid.Count; i++)
        {
          Guid uuid = m_lights_uuid[i];
          int index = m_doc.Lights.Find(uuid, true);
          if (index >= 0)
          {
            LightObject lo = m_doc.Lights[index];
            if (lo != null)
            {
              var light_geo = lo.LightGeometry;
              if (light_geo != null && val.HasValue)
              {
                double v = val.Value;
                light_geo.ShadowIntensity = v;
                m_doc.Lights.Modify(uuid, light_geo);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Converts the displayed value back with ConvertIntensityWithFalloffWrite before storing it,
    /// so that reading through Intensity gives back the entered number.
    /// </summary>
    void SetIntensity(double? val)
    {
      if (m_doc != null && m_lights_uuid != null && m_doc.Lights != null)
      {
        for (int i = 0; i < m_lights_uuid.Count; i++)
        {
          Guid uuid = m_lights_uuid[i];
          int index = m_doc.Lights.Find(uuid, true);
          if (index >= 0)
          {
            LightObject lo = m_doc.Lights[index];
            if (lo != null)
            {
              var light_geo = lo.LightGeometry;
              if (light_geo != null && val.HasValue)
              {
                var intensity = ConvertIntensityWithFalloffWrite(val.Value);
                light_geo.Intensity = intensity;
                m_doc.Lights.Modify(uuid, light_geo);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Inverse of ConvertIntensityWithFalloffRead. The falloff comes from the FallOff getter, which
    /// covers the whole selection; when the selected lights differ, a zero vector is passed to
    /// FallOffIndex. If the index is 0 the value is stored unchanged; otherwise it is divided by
    /// the model-unit factor for meters. With a factor of 0.001, a displayed 0.5 is stored as 500.
    /// </summary>
    double ConvertIntensityWithFalloffWrite(double intensity)
    {
      var fo = FallOff.HasValue ? FallOff.Value : new Vector3d();
      var falloff = Rhino.UI.ObjectProperties.LightsPanel.FallOffIndex(fo);
      if (falloff == 0)
        return intensity;
      var m2 = m_doc.ModelUnits.Size(LengthUnit.Meters);
      return intensity / m2;
    }
    
    /// <summary>
    /// Scales a stored intensity for display. The value is unchanged when the falloff index is 0 or
    /// the unit factor is 0; otherwise it is multiplied by the factor. With a factor of 0.001, a
    /// stored 500 reads as 0.5. Each call re-evaluates FallOff, which walks the whole selection
    /// again.
    /// </summary>
    double ConvertIntensityWithFalloffRead(double intensity)
    {
      var fo = FallOff.HasValue ? FallOff.Value : new Vector3d();
      var falloff = Rhino.UI.ObjectProperties.LightsPanel.FallOffIndex(fo);
      if (falloff == 0)
        return intensity;
      var m2 = m_doc.ModelUnits.Size(LengthUnit.Meters);
      if (m2.Equals(0))
        return intensity;
      return intensity * m2;
    }


    /// <summary>
    /// Localized "(varies)" label, fetched on first use and then cached in m_varies.
    /// </summary>
    string VariesString
    {
      get
      {
        if (string.IsNullOrEmpty(m_varies))
          m_varies = Localization.LocalizeString("(varies)", 85);
        return m_varies;
      }
    }

    string m_varies;
    /// <summary>
    /// Document being edited; may be null, and every member checks it before use.
    /// </summary>
    RhinoDoc m_doc;
    /// <summary>
    /// Ids of the selected lights. They are looked up in the light table on each access, so an id
    /// that no longer resolves is skipped rather than kept stale.
    /// </summary>
    List<Guid> m_lights_uuid;
    /// <summary>
    /// True while LightTableChanged is subscribed to the static light table event.
    /// </summary>
    bool m_hook_listeners;
  }
}
