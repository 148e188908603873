/*
 * Exposes one display mode's pipeline attributes as notifying properties, all of which read and
 * write a private working duplicate. Assigning DisplayModeDescription, or calling
 * InitializeViewModel, drops the cached defaults copy and duplicates the mode's live attributes
 * and custom lights. It then raises PropertyChanged for every public property found by reflection.
 * Each attribute setter returns early when the value is equal. Otherwise it stores the value and
 * runs OnAttributeChanged, which notifies the property, writes a fresh duplicate back through
 * DisplayModeDescription.UpdateDisplayMode, redraws the active document's views and raises
 * EnableDisableControls. Modified compares the working duplicate with a lazily built second
 * instance that holds the mode's default attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Eto.Drawing;
using Rhino.Display;
using Rhino.Render;

namespace Rhino.UI.Internal.OptionsPages
{
  /// <summary>
  /// View model of the Display Modes options pages: one display mode's attributes as bindable
  /// properties. The values are edited in a copy of the mode's attributes; every change raises
  /// PropertyChanged for the property and for EnableDisableControls, and is written back to the
  /// display mode unless do_not_write_data is set. CopyDisplayModeDescription holds the stored
  /// defaults of a built-in mode, which the pages compare against to flag modified rows.
  /// </summary>
  internal class DisplayAttributesOptionsViewModel : ViewModel, ICloneable
  {
    /// <summary>
    /// Color usage of the hidden, edge, silhouette and intersection lines (index into the
    /// *LineColorUsageDescriptions lists).
    /// </summary>
    public enum LineColorUsage
    {
      /// <summary>
      /// Values match list positions: 0 is the first entry, "Object color", and 1 is the second,
      /// "Custom color", in two-entry lists such as HiddenLineColorUsageDescriptions.
      /// </summary>
      ObjectColor = 0,
      CustomColor = 1,
    }

    /// <summary>
    /// The display mode being edited, or null until DisplayModeDescription is set. While it is
    /// null, the getters read the blank attributes created below, and ModifyViewportProperties and
    /// UpdateDisplayMode return without writing anything.
    /// </summary>
    DisplayModeDescription m_display_mode;
    /// <summary>
    /// The working duplicate that every attribute property reads and writes. DisplayData replaces
    /// it with a new duplicate of the mode's attributes. Write-backs always send a further
    /// duplicate, so the display mode never holds this object itself.
    /// </summary>
    DisplayPipelineAttributes m_attributes = new DisplayPipelineAttributes();
    /// <summary>
    /// Cache behind CopyDisplayModeDescription, built from the mode's default attributes. It is
    /// cleared only when the mode is replaced or InitializeViewModel runs, so edits made through
    /// the setters never change it.
    /// </summary>
    DisplayAttributesOptionsViewModel m_copy;

    /// <summary>
    /// When true, changes stay in the view model and are not written to the display mode.
    /// </summary>
    public bool do_not_write_data;

    /// <summary>
    /// The custom lights of the "Custom lighting" method.
    /// </summary>
    public LightArray light_list = new LightArray();

    /// <summary>
    /// Starts with no mode and fresh default attributes, so getters work at once. Setters store
    /// values and notify, but nothing reaches a display mode until DisplayModeDescription is set.
    /// </summary>
    public DisplayAttributesOptionsViewModel()
    {
    }

    #region Display mode
    /// <summary>
    /// Stored and returned as given; setting it neither changes m_display_mode nor reloads any
    /// attributes.
    /// </summary>
    public Guid SelectedDisplayModeId { get; set; }

    public DisplayModeDescription DisplayModeDescription
    {
      get => m_display_mode;
      // The order matters here. m_copy is cleared before DisplayData so that, when DisplayData
      // notifies CopyDisplayModeDescription, anyone reading it gets a copy rebuilt from the new
      // mode, not the old mode's defaults.
      set
      {
        m_display_mode = value;
        m_copy = null;
        DisplayData();
      }
    }

    /// <summary>
    /// The display mode's name. Setting it renames the mode.
    /// </summary>
    public string SelectedDisplayMode
    {
      // Returns an empty string rather than null when no mode is set, so a bound text control
      // always receives a string.
      get => m_display_mode?.EnglishName ?? "";
      set
      {
        // An unchanged name, or no mode at all, returns before any notification or write.
        // Re-applying the current name therefore costs nothing.
        if (m_display_mode == null || m_display_mode.EnglishName == value)
          return;
        m_display_mode.EnglishName = value;
        RaisePropertyChanged();
        // Renaming uses the same write-back as attribute edits: the current attribute duplicate is
        // sent and the views are redrawn. Unlike the attribute setters, it does not raise
        // EnableDisableControls.
        ModifyViewportProperties(nameof(SelectedDisplayMode));
      }
    }

    /// <summary>
    /// True for the modes that ship with the host; only those have stored defaults to compare with
    /// and to restore.
    /// </summary>
    public bool BuiltIn => m_display_mode != null && m_display_mode.IsBuiltIn;

    /// <summary>
    /// Returns exactly BuiltIn. Because it is a separate public property, DisplayData's reflection
    /// pass notifies it as well.
    /// </summary>
    public bool BuiltInDefaults => BuiltIn;

    /// <summary>
    /// Compares the mode's id with the static id of the shaded mode, so only that one mode gives
    /// true. It gives false when no mode is set.
    /// </summary>
    public bool BuiltInShadedMode => m_display_mode != null && m_display_mode.Id == DisplayModeDescription.ShadedId;

    /// <summary>
    /// The stored copy of a built-in mode's attributes, as a read-only view model.
    /// </summary>
    public DisplayAttributesOptionsViewModel CopyDisplayModeDescription
    {
      get
      {
        // Built on the first read and reused until m_copy is cleared. The copy shares
        // m_display_mode with this instance but holds a duplicate of the mode's
        // DefaultDisplayAttributes, not of its live attributes.
        if (m_copy == null)
        {
          // With do_not_write_data set, the copy's setters notify and then stop, so editing the
          // copy never reaches the display mode. Its UpdateDisplayMode still writes, and because
          // the mode is shared, that call pushes the defaults into it.
          m_copy = new DisplayAttributesOptionsViewModel { do_not_write_data = true };
          m_copy.m_display_mode = m_display_mode;
          // With no mode, a blank attributes object stands in, so Modified then compares the
          // working values against default-constructed ones.
          m_copy.m_attributes = m_display_mode?.DefaultDisplayAttributes.Duplicate() ?? new DisplayPipelineAttributes();
          // The copy's light list is built from its own default attributes, so ModifiedLights
          // compares the current lights with the default lights.
          m_copy.light_list = CopyLights(m_copy.m_attributes.CustomLights);
        }
        return m_copy;
      }
    }

    /// <summary>
    /// Passes straight through to the static list of all display modes; this instance's mode plays
    /// no part in the result.
    /// </summary>
    public DisplayModeDescription[] GetDisplayModes() => DisplayModeDescription.GetDisplayModes();

    /// <summary>
    /// Reads the display mode's attributes into the view model and refreshes every binding.
    /// </summary>
    public void DisplayData()
    {
      // With no mode, the current working attributes stay as they are; only the light list and the
      // notifications are refreshed.
      if (m_display_mode != null)
        m_attributes = m_display_mode.DisplayAttributes.Duplicate();
      // light_list is rebuilt from the attributes' CustomLights, so any list assigned directly to
      // the public field is replaced at this point.
      light_list = CopyLights(m_attributes.CustomLights);
      // Reflection on the runtime type notifies every public property. That includes the dropdown
      // lists, CopyDisplayModeDescription and RealTimeDisplayModeDescriptions, whose getter builds
      // a new list each time it is read. A property added to this class is picked up here without
      // further changes.
      foreach (var property in GetType().GetProperties())
        RaisePropertyChanged(property.Name);
      // Runs after all property notifications, so the sections re-evaluate their rows with the new
      // values already in place.
      EnableDisableControls();
    }

    public void InitializeViewModel()
    {
      // Performs the same reload as assigning DisplayModeDescription, for the mode already held.
      // Clearing m_copy makes the next comparison rebuild the defaults from that mode.
      m_copy = null;
      DisplayData();
    }

    /// <summary>
    /// Writes the attributes to the display mode (unless do_not_write_data is set) and, when
    /// redraw is true, redraws the views.
    /// </summary>
    public void ModifyViewportProperties(string propertyName = null, bool redraw = true)
    {
      // Either condition stops the whole step, including the redraw. The stored copy depends on
      // this to stay read-only.
      if (do_not_write_data || m_display_mode == null)
        return;
      // A duplicate is assigned so that later edits to m_attributes stay local until the next
      // write-back. The assignment comes before UpdateDisplayMode so that the update sees the new
      // attributes.
      m_display_mode.DisplayAttributes = m_attributes.Duplicate();
      DisplayModeDescription.UpdateDisplayMode(m_display_mode);
      // Only the active document's views are redrawn. With no active document the write still
      // happens, but nothing is redrawn.
      if (redraw)
        RhinoDoc.ActiveDoc?.Views.Redraw();
    }

    /// <summary>
    /// Writes the attributes to the display mode now, whatever do_not_write_data says.
    /// </summary>
    public void UpdateDisplayMode()
    {
      // Unlike ModifyViewportProperties, this never redraws. A caller that wants the change on
      // screen has to redraw the views itself.
      if (m_display_mode == null)
        return;
      m_display_mode.DisplayAttributes = m_attributes.Duplicate();
      DisplayModeDescription.UpdateDisplayMode(m_display_mode);
    }

    /// <summary>
    /// True when any attribute differs from the stored copy.
    /// </summary>
    public bool Modified()
    {
      // Reading CopyDisplayModeDescription builds the stored copy on first use, so the first call
      // may duplicate the defaults.
      var stored = CopyDisplayModeDescription.m_attributes;
      // Each public property of DisplayPipelineAttributes is read by reflection on both objects
      // and compared with object.Equals on the boxed values. Doubles must match exactly, so 0.5
      // against 0.5000001 counts as modified.
      foreach (var property in typeof(DisplayPipelineAttributes).GetProperties())
      {
        // Properties of type LightArray are left out of this loop; the lights are judged only by
        // ModifiedLights.
        if (property.PropertyType != typeof(LightArray) && !Equals(property.GetValue(m_attributes), property.GetValue(stored)))
          return true;
      }
      // Reached only when every other property matches. It compares this instance's light_list,
      // not the working attributes' CustomLights, with the copy's list.
      return ModifiedLights(CopyDisplayModeDescription);
    }

    /// <summary>
    /// Raised (as a PropertyChanged of this name) after every change, so the sections refresh which
    /// rows are shown, enabled and flagged.
    /// </summary>
    public void EnableDisableControls() => RaisePropertyChanged(nameof(EnableDisableControls));

    /// <summary>
    /// CallerMemberName fills in the calling property's name, so the bare call in the Annotations
    /// setter raises PropertyChanged for "Annotations". For Transparency going from 0.5 to 0.25,
    /// the order is: notify "Transparency", write and redraw, then raise EnableDisableControls.
    /// Dragging a slider through ten values therefore does ten write-backs and ten redraws.
    /// </summary>
    void OnAttributeChanged([CallerMemberName] string propertyName = null)
    {
      RaisePropertyChanged(propertyName);
      ModifyViewportProperties(propertyName);
      EnableDisableControls();
    }

    public object Clone()
    {
      // MemberwiseClone shares m_display_mode, m_copy and the dropdown list objects with the
      // original. Only the attributes and the lights are duplicated, so edits on the clone leave
      // the original's working values alone, but a write-back from either one goes to the same
      // mode.
      var clone = (DisplayAttributesOptionsViewModel)MemberwiseClone();
      clone.m_attributes = m_attributes.Duplicate();
      clone.light_list = CopyLights(light_list);
      // Materials are not shared: nulling them makes the clone create its own material on the
      // first read of FrontMaterial or BackMaterial.
      clone.m_front_material = null;
      clone.m_back_material = null;
      return clone;
    }
    #endregion

    #region Lights
    /// <summary>
    /// Returns the field itself. Changes made to the returned array bypass notification and
    /// write-back until SetCustomLights is called.
    /// </summary>
    public LightArray GetCustomLights() => light_list;

    public void SetCustomLights(LightArray lights)
    {
      // One new array becomes both light_list and the attributes' CustomLights, so the caller's
      // array object is not kept. Later edits to the caller's array do not reach the mode.
      m_attributes.CustomLights = light_list = CopyLights(lights);
      // The name passed is that of the field, so PropertyChanged carries "light_list". The
      // write-back and EnableDisableControls then follow as for any attribute.
      OnAttributeChanged(nameof(light_list));
    }

    static LightArray CopyLights(LightArray lights)
    {
      var copy = new LightArray();
      // A null source gives an empty array, not null, so light_list is never null after
      // DisplayData, SetCustomLights or Clone.
      if (lights != null)
      {
        // Elements are taken by index with Count and ElementAt and appended in order, so position
        // i of the result holds the element at position i of the source.
        for (int i = 0; i < lights.Count(); i++)
          copy.Append(lights.ElementAt(i));
      }
      return copy;
    }

    /// <summary>
    /// True when the custom lights differ from those of other.
    /// </summary>
    public bool ModifiedLights(DisplayAttributesOptionsViewModel other)
    {
      var a = light_list;
      var b = other?.light_list;
      // Both null counts as unmodified. Exactly one null counts as modified, and that includes a
      // null other.
      if (a == null || b == null)
        return a != b;
      // A different number of lights counts as modified without looking at the lights, for example
      // two current lights against three default ones.
      if (a.Count() != b.Count())
        return true;
      // Lights are paired by position, so the same lights in another order count as modified.
      for (int i = 0; i < a.Count(); i++)
      {
        Rhino.Geometry.Light x = a.ElementAt(i), y = b.ElementAt(i);
        // Only enabled state, diffuse color, intensity and direction are compared. Lights that
        // differ in any other property count as equal here.
        if (x.IsEnabled != y.IsEnabled || x.Diffuse != y.Diffuse || x.Intensity != y.Intensity || x.Direction != y.Direction)
          return true;
      }
      return false;
    }
    #endregion

    #region Materials
    /// <summary>
    /// Cached editor material for the front face. Null means the next read of FrontMaterial creates
    /// a new default material.
    /// </summary>
    DisplayAttributeMaterial m_front_material;
    /// <summary>
    /// Back-face counterpart of m_front_material, read through BackMaterial with the same lazy
    /// creation.
    /// </summary>
    DisplayAttributeMaterial m_back_material;

    /// <summary>
    /// The first read creates and keeps a material, so this getter never returns null.
    /// </summary>
    public DisplayAttributeMaterial FrontMaterial => m_front_material ?? (m_front_material = new DisplayAttributeMaterial());

    public DisplayAttributeMaterial BackMaterial => m_back_material ?? (m_back_material = new DisplayAttributeMaterial());

    /// <summary>
    /// Only re-notifies FrontMaterial; the material object is neither replaced nor reread.
    /// </summary>
    public void GetFrontMaterial() => RaisePropertyChanged(nameof(FrontMaterial));

    /// <summary>
    /// Raises EnableDisableControls and nothing else, so the sections refresh their rows without
    /// any write-back.
    /// </summary>
    public void GetFrontMaterialStates() => EnableDisableControls();

    /// <summary>
    /// A null material keeps the current one, which the native editor changed in place.
    /// </summary>
    public void SetFrontMaterial(DisplayAttributeMaterial material)
    {
      // Whether or not the assignment happens, nothing is written to the display mode and nothing
      // is redrawn; only FrontMaterial is notified.
      if (material != null)
        m_front_material = material;
      RaisePropertyChanged(nameof(FrontMaterial));
    }

    /// <summary>
    /// Follows the same rule as SetFrontMaterial for the back face: null keeps the current
    /// material, and only BackMaterial is notified.
    /// </summary>
    public void SetBackMaterial(DisplayAttributeMaterial material)
    {
      if (material != null)
        m_back_material = material;
      RaisePropertyChanged(nameof(BackMaterial));
    }

    /// <summary>
    /// Both caches are dropped, so the next reads of FrontMaterial and BackMaterial build fresh
    /// default materials.
    /// </summary>
    public void SetDefaultMaterials()
    {
      m_front_material = null;
      m_back_material = null;
      RaisePropertyChanged(nameof(FrontMaterial));
      RaisePropertyChanged(nameof(BackMaterial));
      // Writes the current attributes back and redraws. The two material fields are not part of
      // m_attributes, so this write does not carry them.
      ModifyViewportProperties();
    }
    #endregion

    /// <summary>
    /// Edge length in pixels of one shadow map: the memory slider (0 to 256) in steps of 32 pixels,
    /// so 64 gives 2048.
    /// </summary>
    public int GetShadowMapSize() => ShadowMemoryUsage * 32;

    /// <summary>
    /// Converts through the packed 32-bit ARGB value, so all four channels survive the trip. Opaque
    /// red (A 255, R 255, G 0, B 0) packs to 0xFFFF0000 and comes back with the same channels.
    /// </summary>
    static Color ToEto(System.Drawing.Color c) => Color.FromArgb(c.ToArgb());

    /// <summary>
    /// The reverse conversion, used by every color setter. Because the setters compare in Eto form,
    /// two System.Drawing colors that convert to the same Eto color count as equal.
    /// </summary>
    static System.Drawing.Color ToSystemDrawing(Color c) => System.Drawing.Color.FromArgb(c.ToArgb());

    #region Dropdown lists
    /// <summary>
    /// The position in each list is the value stored by the matching index property; choosing "Cull
    /// backfaces" here gives 1. Each list is created once per instance and, after Clone, is shared
    /// by reference with the clone.
    /// </summary>
    public List<string> BackfaceColorUsages { get; } = new List<string> { "Use front face settings", "Cull backfaces", "Object color", "Single color for all backfaces", "Rendering material", "Custom material" };

    /// <summary>
    /// Follows the order cast by SelectedBackgroundModeIndex, so "Wallpaper" at position 3 stores
    /// fill mode value 3 and "Transparent" stores 5.
    /// </summary>
    public List<string> BackgroundModeDescriptions { get; } = new List<string> { "Solid color", "2 color gradient", "4 color gradient", "Wallpaper", "Render environment", "Transparent" };

    public List<string> BoundaryColorUsageDescriptions { get; } = new List<string> { "Object color", "Custom color", "Color reduction" };

    public List<string> BoundaryWidthDescriptions { get; } = new List<string> { "Scale thickness", "Fixed thickness" };

    public List<string> ClippingEdgeColorUsageDescriptions { get; } = new List<string> { "Object color", "Custom color" };

    public List<string> ClippingFillColorUsageDescriptions { get; } = new List<string> { "Object color", "Clipping plane color", "Custom color" };

    public List<string> ColorMaterialUsages { get; } = new List<string> { "Object color", "Rendering material", "Single color for all objects", "Custom object attributes" };

    /// <summary>
    /// Holds the same six entries as PointStyleDescriptions and WeightedPointStyleDescriptions, but
    /// each is a separate list object, so changing one at runtime leaves the others as they are.
    /// </summary>
    public List<string> ControlPointStyleDescriptions { get; } = new List<string> { "Simple", "Control point", "Active point", "Round simple", "Round control point", "Round active point" };

    public List<string> ControlPolygonColorModeDescriptions { get; } = new List<string> { "Object color", "Custom color" };

    public List<string> ControlPolygonUsageDescriptions { get; } = new List<string> { "Solid lines", "Fixed thickness", "Dotted lines" };

    public List<string> CreaseColorUsageDescriptions { get; } = new List<string> { "Object color", "Custom color", "Color reduction" };

    public List<string> CreaseWidthDescriptions { get; } = new List<string> { "Scale thickness", "Fixed thickness" };

    public List<string> CurveColorUsageDescriptions { get; } = new List<string> { "Object color", "Custom color" };

    public List<string> CurveColorWidthDescriptions { get; } = new List<string> { "Scale thickness", "Fixed thickness" };

    public List<string> DynamicAppearanceDescriptions { get; } = new List<string> { "Wireframe", "Bounding box" };

    public List<string> DynamicDisplayUsageDescriptions { get; } = new List<string> { "Same as static display", "Custom" };

    public List<string> EdgeLineColorUsageDescriptions { get; } = new List<string> { "Object color", "Custom color" };

    public List<string> GridAppearanceDescriptions { get; } = new List<string> { "Solid lines", "Dotted lines", "Transparent lines", "Transparent dotted lines", "Faded lines" };

    public List<string> GridPlaneUsageDescriptions { get; } = new List<string> { "None", "Custom" };

    public List<string> GridplaneVisibilityDescriptions { get; } = new List<string> { "Always", "Above only", "Below only" };

    public List<string> GridUsageDescriptions { get; } = new List<string> { "Use document settings", "Custom" };

    public List<string> GroundPlaneUsages { get; } = new List<string> { "Use render settings", "Custom" };

    public List<string> HiddenLineColorUsageDescriptions { get; } = new List<string> { "Object color", "Custom color" };

    public List<string> IntersectionLineColorUsageDescriptions { get; } = new List<string> { "Object color", "Custom color" };

    public List<string> IsocurveColorUsageDescriptions { get; } = new List<string> { "Object color", "Single color", "Separate U and V colors" };

    public List<string> IsocurveWidthUsageDescriptions { get; } = new List<string> { "Scale thickness", "Fixed thickness", "Separate U and V thickness" };

    /// <summary>
    /// Has five entries. Since LightingMethodIndex casts the position to the enum, "Custom
    /// lighting" at position 3 stores value 3, the method whose lights light_list holds.
    /// </summary>
    public List<string> LightingMethods { get; } = new List<string> { "No lighting", "Default lighting", "Scene lighting", "Custom lighting", "Ambient occlusion" };

    public List<string> LockedObjectsAppearanceDescriptions { get; } = new List<string> { "Normal", "Ghosted" };

    public List<string> LockedObjectsUsageDescriptions { get; } = new List<string> { "Same as other objects", "Custom color", "Object color with transparency" };

    public List<string> MeshEdgeColorUsageDescriptions { get; } = new List<string> { "Object color", "Custom color" };

    public List<string> MeshNakedEdgeColorUsageDescriptions { get; } = new List<string> { "Object color", "Custom color" };

    public List<string> MeshNonManifoldEdgeColorUsageDescriptions { get; } = new List<string> { "Object color", "Custom color" };

    /// <summary>
    /// "Same as edges" comes first in this list, so "Object color" is position 1 here, not 0 as in
    /// the plain two-entry color lists.
    /// </summary>
    public List<string> NakedEdgeColorUsageDescriptions { get; } = new List<string> { "Same as edges", "Object color", "Isocurve color", "Custom color" };

    /// <summary>
    /// "Same as edges" also comes first here, so "Fixed thickness" is position 2, not 1 as in the
    /// other width lists.
    /// </summary>
    public List<string> NakedEdgeWidthUsageDescriptions { get; } = new List<string> { "Same as edges", "Scale thickness", "Fixed thickness" };

    public List<string> PlaneColorUsageDescriptions { get; } = new List<string> { "Object color", "Layer color", "Custom color" };

    public List<string> PointStyleDescriptions { get; } = new List<string> { "Simple", "Control point", "Active point", "Round simple", "Round control point", "Round active point" };

    public List<string> ShadingEffectsDescriptions { get; } = new List<string> { "None", "Stripes", "Checkers" };

    public List<string> SilhouetteLineColorUsageDescriptions { get; } = new List<string> { "Object color", "Custom color" };

    public List<string> SurfaceEdgeColorUsageDescriptions { get; } = new List<string> { "Object color", "Isocurve color", "Custom color" };

    public List<string> SymmetryColorUsageDescriptions { get; } = new List<string> { "Object color", "Custom color", "Color reduction" };

    /// <summary>
    /// The order is reversed from the other color lists: position 0 is "Custom color" and position
    /// 1 is "Object color", so LineColorUsage values do not match this list.
    /// </summary>
    public List<string> SymmetryReflectiveAxisDescriptions { get; } = new List<string> { "Custom color", "Object color" };

    public List<string> WeightedPointStyleDescriptions { get; } = new List<string> { "Simple", "Control point", "Active point", "Round simple", "Round control point", "Round active point" };

    public List<string> WireColorUsageDescriptions { get; } = new List<string> { "Object color", "Custom color", "Color reduction" };

    public List<string> WireWidthDescriptions { get; } = new List<string> { "Scale thickness", "Fixed thickness" };

    public List<string> WireframeColorUsageDescriptions { get; } = new List<string> { "Object color", "Custom color" };

    /// <summary>
    /// Position 0 defers to the application settings, which makes "Object color" position 1 and
    /// "Custom color" position 2.
    /// </summary>
    public List<string> WorldAxisIconColorUsageDescriptions { get; } = new List<string> { "Use application settings", "Object color", "Custom color" };

    /// <summary>
    /// The realtime display engines the host offers, by description.
    /// </summary>
    public List<string> RealTimeDisplayModeDescriptions
    {
      // A new list is built on every read from a RealTimeDisplayModeList that is disposed at once,
      // so two reads return two distinct lists. DisplayData's notification for this property
      // prompts bound readers to fetch it again.
      get
      {
        var list = new List<string>();
        using (var modes = new RealTimeDisplayModeList())
        {
          // Descriptions are taken in the native list's order, so position i here is description i
          // of that list.
          for (int i = 0; i < modes.Count(); i++)
            list.Add(modes.Description(i));
        }
        return list;
      }
    }
    #endregion

    #region Attributes
    /// <summary>
    /// Every attribute property below has this shape: the getter reads the working duplicate, and
    /// the setter returns on an equal value without notification, write or redraw. Otherwise the
    /// setter stores the value and calls OnAttributeChanged with its own name.
    /// </summary>
    public bool Annotations
    {
      get => m_attributes.Annotations;
      set
      {
        // The equality test comes first, so re-applying the current value does nothing. Toggling a
        // checkbox off and on again still causes two full write-backs.
        if (m_attributes.Annotations == value)
          return;
        m_attributes.Annotations = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Compared with ==, so any difference, even in the last bit, counts as a change and writes
    /// back; setting 50 when the value is already 50.0 is ignored.
    /// </summary>
    public double AxesSizePercentage
    {
      get => m_attributes.AxesSizePercentage;
      set
      {
        if (m_attributes.AxesSizePercentage == value)
          return;
        m_attributes.AxesSizePercentage = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Properties ending in Eto convert on both sides: the getter returns an Eto color made from
    /// the stored ARGB value, and the setter converts back before storing.
    /// </summary>
    public Color BackDiffuseEto
    {
      get => ToEto(m_attributes.BackDiffuse);
      set
      {
        // The stored value is converted before comparing, so a color picker that hands back the
        // color it was shown causes no write.
        if (ToEto(m_attributes.BackDiffuse) == value)
          return;
        m_attributes.BackDiffuse = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public double BackMaterialShine
    {
      get => m_attributes.BackMaterialShine;
      set
      {
        if (m_attributes.BackMaterialShine == value)
          return;
        m_attributes.BackMaterialShine = value;
        OnAttributeChanged();
      }
    }

    public double BackTransparency
    {
      get => m_attributes.BackTransparency;
      set
      {
        if (m_attributes.BackTransparency == value)
          return;
        m_attributes.BackTransparency = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Strings are compared by value, but null and "" differ, so clearing the name from null to ""
    /// still writes back and redraws.
    /// </summary>
    public string BackgroundFileName
    {
      get => m_attributes.BackgroundFileName;
      set
      {
        if (m_attributes.BackgroundFileName == value)
          return;
        m_attributes.BackgroundFileName = value;
        OnAttributeChanged();
      }
    }

    public bool BakeTextures
    {
      get => m_attributes.BakeTextures;
      set
      {
        if (m_attributes.BakeTextures == value)
          return;
        m_attributes.BakeTextures = value;
        OnAttributeChanged();
      }
    }

    public bool BoundaryApplyPettern
    {
      get => m_attributes.BoundaryApplyPettern;
      set
      {
        if (m_attributes.BoundaryApplyPettern == value)
          return;
        m_attributes.BoundaryApplyPettern = value;
        OnAttributeChanged();
      }
    }

    public Color BoundaryColorEto
    {
      get => ToEto(m_attributes.BoundaryColor);
      set
      {
        if (ToEto(m_attributes.BoundaryColor) == value)
          return;
        m_attributes.BoundaryColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public double BoundaryColorReductionPercent
    {
      get => m_attributes.BoundaryColorReductionPercent;
      set
      {
        if (m_attributes.BoundaryColorReductionPercent == value)
          return;
        m_attributes.BoundaryColorReductionPercent = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Any int is stored as given; nothing here checks it against the length of a dropdown list.
    /// </summary>
    public int BoundaryColorUsageIndex
    {
      get => m_attributes.BoundaryColorUsageIndex;
      set
      {
        if (m_attributes.BoundaryColorUsageIndex == value)
          return;
        m_attributes.BoundaryColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public double BoundaryThickness
    {
      get => m_attributes.BoundaryThickness;
      set
      {
        if (m_attributes.BoundaryThickness == value)
          return;
        m_attributes.BoundaryThickness = value;
        OnAttributeChanged();
      }
    }

    public double BoundaryThicknessScale
    {
      get => m_attributes.BoundaryThicknessScale;
      set
      {
        if (m_attributes.BoundaryThicknessScale == value)
          return;
        m_attributes.BoundaryThicknessScale = value;
        OnAttributeChanged();
      }
    }

    public int BoundarywidthUsageIndex
    {
      get => m_attributes.BoundarywidthUsageIndex;
      set
      {
        if (m_attributes.BoundarywidthUsageIndex == value)
          return;
        m_attributes.BoundarywidthUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public bool ClipSelectionHighlight
    {
      get => m_attributes.ClipSelectionHighlight;
      set
      {
        if (m_attributes.ClipSelectionHighlight == value)
          return;
        m_attributes.ClipSelectionHighlight = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// A clipping-edge color set here is written even while ClippingEdgeColorUsageIndex selects
    /// another source, since setters check only their own value.
    /// </summary>
    public Color ClippingEdgeColorEto
    {
      get => ToEto(m_attributes.ClippingEdgeColor);
      set
      {
        if (ToEto(m_attributes.ClippingEdgeColor) == value)
          return;
        m_attributes.ClippingEdgeColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public int ClippingEdgeColorUsageIndex
    {
      get => m_attributes.ClippingEdgeColorUsageIndex;
      set
      {
        if (m_attributes.ClippingEdgeColorUsageIndex == value)
          return;
        m_attributes.ClippingEdgeColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public double ClippingEdgeThickness
    {
      get => m_attributes.ClippingEdgeThickness;
      set
      {
        if (m_attributes.ClippingEdgeThickness == value)
          return;
        m_attributes.ClippingEdgeThickness = value;
        OnAttributeChanged();
      }
    }

    public Color ClippingFillColorEto
    {
      get => ToEto(m_attributes.ClippingFillColor);
      set
      {
        if (ToEto(m_attributes.ClippingFillColor) == value)
          return;
        m_attributes.ClippingFillColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public int ClippingFillColorUsageIndex
    {
      get => m_attributes.ClippingFillColorUsageIndex;
      set
      {
        if (m_attributes.ClippingFillColorUsageIndex == value)
          return;
        m_attributes.ClippingFillColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Turning this off does not clear the clipping-edge or clipping-fill settings; they stay in
    /// the attributes and are written back unchanged.
    /// </summary>
    public bool ClippingPlanes
    {
      get => m_attributes.ClippingPlanes;
      set
      {
        if (m_attributes.ClippingPlanes == value)
          return;
        m_attributes.ClippingPlanes = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Each size or thickness double is stored exactly as the control sends it; this class applies
    /// no minimum or maximum.
    /// </summary>
    public double ControlPointSize
    {
      get => m_attributes.ControlPointSize;
      set
      {
        if (m_attributes.ControlPointSize == value)
          return;
        m_attributes.ControlPointSize = value;
        OnAttributeChanged();
      }
    }

    public Color ControlPolygonColorEto
    {
      get => ToEto(m_attributes.ControlPolygonColor);
      set
      {
        if (ToEto(m_attributes.ControlPolygonColor) == value)
          return;
        m_attributes.ControlPolygonColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public int ControlPolygonColorModeIndex
    {
      get => m_attributes.ControlPolygonColorModeIndex;
      set
      {
        if (m_attributes.ControlPolygonColorModeIndex == value)
          return;
        m_attributes.ControlPolygonColorModeIndex = value;
        OnAttributeChanged();
      }
    }

    public double ControlPolygonWireThickness
    {
      get => m_attributes.ControlPolygonWireThickness;
      set
      {
        if (m_attributes.ControlPolygonWireThickness == value)
          return;
        m_attributes.ControlPolygonWireThickness = value;
        OnAttributeChanged();
      }
    }

    public bool CreaseApplyPettern
    {
      get => m_attributes.CreaseApplyPettern;
      set
      {
        if (m_attributes.CreaseApplyPettern == value)
          return;
        m_attributes.CreaseApplyPettern = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// As with the other color properties, this converts through ARGB, so alpha set in the picker
    /// is kept in the stored attribute.
    /// </summary>
    public Color CreaseColorEto
    {
      get => ToEto(m_attributes.CreaseColor);
      set
      {
        if (ToEto(m_attributes.CreaseColor) == value)
          return;
        m_attributes.CreaseColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public double CreaseColorReductionPercent
    {
      get => m_attributes.CreaseColorReductionPercent;
      set
      {
        if (m_attributes.CreaseColorReductionPercent == value)
          return;
        m_attributes.CreaseColorReductionPercent = value;
        OnAttributeChanged();
      }
    }

    public int CreaseColorUsageIndex
    {
      get => m_attributes.CreaseColorUsageIndex;
      set
      {
        if (m_attributes.CreaseColorUsageIndex == value)
          return;
        m_attributes.CreaseColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public double CreaseThickness
    {
      get => m_attributes.CreaseThickness;
      set
      {
        if (m_attributes.CreaseThickness == value)
          return;
        m_attributes.CreaseThickness = value;
        OnAttributeChanged();
      }
    }

    public double CreaseThicknessScale
    {
      get => m_attributes.CreaseThicknessScale;
      set
      {
        if (m_attributes.CreaseThicknessScale == value)
          return;
        m_attributes.CreaseThicknessScale = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// A toggle and its matching color, thickness and usage index are separate attributes, so
    /// switching this one alone triggers one write-back.
    /// </summary>
    public bool Creases
    {
      get => m_attributes.Creases;
      set
      {
        if (m_attributes.Creases == value)
          return;
        m_attributes.Creases = value;
        OnAttributeChanged();
      }
    }

    public int CreasewidthUsageIndex
    {
      get => m_attributes.CreasewidthUsageIndex;
      set
      {
        if (m_attributes.CreasewidthUsageIndex == value)
          return;
        m_attributes.CreasewidthUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public Color CurveColorEto
    {
      get => ToEto(m_attributes.CurveColor);
      set
      {
        if (ToEto(m_attributes.CurveColor) == value)
          return;
        m_attributes.CurveColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public int CurveColorUsageIndex
    {
      get => m_attributes.CurveColorUsageIndex;
      set
      {
        if (m_attributes.CurveColorUsageIndex == value)
          return;
        m_attributes.CurveColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public int CurveColorWidthIndex
    {
      get => m_attributes.CurveColorWidthIndex;
      set
      {
        if (m_attributes.CurveColorWidthIndex == value)
          return;
        m_attributes.CurveColorWidthIndex = value;
        OnAttributeChanged();
      }
    }

    public double CurveThickness
    {
      get => m_attributes.CurveThickness;
      set
      {
        if (m_attributes.CurveThickness == value)
          return;
        m_attributes.CurveThickness = value;
        OnAttributeChanged();
      }
    }

    public double CurveThicknessScale
    {
      get => m_attributes.CurveThicknessScale;
      set
      {
        if (m_attributes.CurveThicknessScale == value)
          return;
        m_attributes.CurveThicknessScale = value;
        OnAttributeChanged();
      }
    }

    public bool Curves
    {
      get => m_attributes.Curves;
      set
      {
        if (m_attributes.Curves == value)
          return;
        m_attributes.Curves = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// The altitude is stored even while CustomGroundPlaneAutomaticAltitude is set; the two values
    /// are written independently.
    /// </summary>
    public double CustomGroundPlaneAltitude
    {
      get => m_attributes.CustomGroundPlaneAltitude;
      set
      {
        if (m_attributes.CustomGroundPlaneAltitude == value)
          return;
        m_attributes.CustomGroundPlaneAltitude = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Changing this one flag leaves CustomGroundPlaneAltitude as it was, so the previous altitude
    /// is still there when the flag is cleared.
    /// </summary>
    public bool CustomGroundPlaneAutomaticAltitude
    {
      get => m_attributes.CustomGroundPlaneAutomaticAltitude;
      set
      {
        if (m_attributes.CustomGroundPlaneAutomaticAltitude == value)
          return;
        m_attributes.CustomGroundPlaneAutomaticAltitude = value;
        OnAttributeChanged();
      }
    }

    public bool CustomGroundPlaneOn
    {
      get => m_attributes.CustomGroundPlaneOn;
      set
      {
        if (m_attributes.CustomGroundPlaneOn == value)
          return;
        m_attributes.CustomGroundPlaneOn = value;
        OnAttributeChanged();
      }
    }

    public bool CustomGroundPlaneShadowOnly
    {
      get => m_attributes.CustomGroundPlaneShadowOnly;
      set
      {
        if (m_attributes.CustomGroundPlaneShadowOnly == value)
          return;
        m_attributes.CustomGroundPlaneShadowOnly = value;
        OnAttributeChanged();
      }
    }

    public bool DrawLightsUsingLightColor
    {
      get => m_attributes.DrawLightsUsingLightColor;
      set
      {
        if (m_attributes.DrawLightsUsingLightColor == value)
          return;
        m_attributes.DrawLightsUsingLightColor = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Like the other index properties, the value is compared as an int, and choosing the same
    /// position again changes nothing.
    /// </summary>
    public int DynamicDisplayUsageIndex
    {
      get => m_attributes.DynamicDisplayUsageIndex;
      set
      {
        if (m_attributes.DynamicDisplayUsageIndex == value)
          return;
        m_attributes.DynamicDisplayUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public int DynamicappearanceIndex
    {
      get => m_attributes.DynamicappearanceIndex;
      set
      {
        if (m_attributes.DynamicappearanceIndex == value)
          return;
        m_attributes.DynamicappearanceIndex = value;
        OnAttributeChanged();
      }
    }

    public Color EdgeLineColorEto
    {
      get => ToEto(m_attributes.EdgeLineColor);
      set
      {
        if (ToEto(m_attributes.EdgeLineColor) == value)
          return;
        m_attributes.EdgeLineColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public int EdgeLineColorUsageIndex
    {
      get => m_attributes.EdgeLineColorUsageIndex;
      set
      {
        if (m_attributes.EdgeLineColorUsageIndex == value)
          return;
        m_attributes.EdgeLineColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public double EdgeLineThickness
    {
      get => m_attributes.EdgeLineThickness;
      set
      {
        if (m_attributes.EdgeLineThickness == value)
          return;
        m_attributes.EdgeLineThickness = value;
        OnAttributeChanged();
      }
    }

    public bool Edges
    {
      get => m_attributes.Edges;
      set
      {
        if (m_attributes.Edges == value)
          return;
        m_attributes.Edges = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// FlatShading and FrontFlatShaded are separate attributes; setting one raises PropertyChanged
    /// only for that one.
    /// </summary>
    public bool FlatShading
    {
      get => m_attributes.FlatShading;
      set
      {
        if (m_attributes.FlatShading == value)
          return;
        m_attributes.FlatShading = value;
        OnAttributeChanged();
      }
    }

    public Color FrontDiffuseEto
    {
      get => ToEto(m_attributes.FrontDiffuse);
      set
      {
        if (ToEto(m_attributes.FrontDiffuse) == value)
          return;
        m_attributes.FrontDiffuse = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public bool FrontFlatShaded
    {
      get => m_attributes.FrontFlatShaded;
      set
      {
        if (m_attributes.FrontFlatShaded == value)
          return;
        m_attributes.FrontFlatShaded = value;
        OnAttributeChanged();
      }
    }

    public double FrontMaterialShine
    {
      get => m_attributes.FrontMaterialShine;
      set
      {
        if (m_attributes.FrontMaterialShine == value)
          return;
        m_attributes.FrontMaterialShine = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// The six gradient corner and edge colors are independent, so changing four of them means four
    /// write-backs and four redraws.
    /// </summary>
    public Color GradientBottomColorEto
    {
      get => ToEto(m_attributes.GradientBottomColor);
      set
      {
        if (ToEto(m_attributes.GradientBottomColor) == value)
          return;
        m_attributes.GradientBottomColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public Color GradientBottomLeftColorEto
    {
      get => ToEto(m_attributes.GradientBottomLeftColor);
      set
      {
        if (ToEto(m_attributes.GradientBottomLeftColor) == value)
          return;
        m_attributes.GradientBottomLeftColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public Color GradientBottomRightColorEto
    {
      get => ToEto(m_attributes.GradientBottomRightColor);
      set
      {
        if (ToEto(m_attributes.GradientBottomRightColor) == value)
          return;
        m_attributes.GradientBottomRightColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public Color GradientTopColorEto
    {
      get => ToEto(m_attributes.GradientTopColor);
      set
      {
        if (ToEto(m_attributes.GradientTopColor) == value)
          return;
        m_attributes.GradientTopColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public Color GradientTopLeftColorEto
    {
      get => ToEto(m_attributes.GradientTopLeftColor);
      set
      {
        if (ToEto(m_attributes.GradientTopLeftColor) == value)
          return;
        m_attributes.GradientTopLeftColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public Color GradientTopRightColorEto
    {
      get => ToEto(m_attributes.GradientTopRightColor);
      set
      {
        if (ToEto(m_attributes.GradientTopRightColor) == value)
          return;
        m_attributes.GradientTopRightColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// A percentage held as a double; values such as 33.3 and 33.30000001 count as different.
    /// </summary>
    public double GridFadePercent
    {
      get => m_attributes.GridFadePercent;
      set
      {
        if (m_attributes.GridFadePercent == value)
          return;
        m_attributes.GridFadePercent = value;
        OnAttributeChanged();
      }
    }

    public double GridPlaneTransparency
    {
      get => m_attributes.GridPlaneTransparency;
      set
      {
        if (m_attributes.GridPlaneTransparency == value)
          return;
        m_attributes.GridPlaneTransparency = value;
        OnAttributeChanged();
      }
    }

    public double GridTransparency
    {
      get => m_attributes.GridTransparency;
      set
      {
        if (m_attributes.GridTransparency == value)
          return;
        m_attributes.GridTransparency = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Hidden-line color, thickness, usage index and toggle each notify only their own name;
    /// EnableDisableControls is what lets the sections re-check the related rows.
    /// </summary>
    public Color HiddenLineColorEto
    {
      get => ToEto(m_attributes.HiddenLineColor);
      set
      {
        if (ToEto(m_attributes.HiddenLineColor) == value)
          return;
        m_attributes.HiddenLineColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public int HiddenLineColorUsageIndex
    {
      get => m_attributes.HiddenLineColorUsageIndex;
      set
      {
        if (m_attributes.HiddenLineColorUsageIndex == value)
          return;
        m_attributes.HiddenLineColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public double HiddenLineThickness
    {
      get => m_attributes.HiddenLineThickness;
      set
      {
        if (m_attributes.HiddenLineThickness == value)
          return;
        m_attributes.HiddenLineThickness = value;
        OnAttributeChanged();
      }
    }

    public bool HiddenLines
    {
      get => m_attributes.HiddenLines;
      set
      {
        if (m_attributes.HiddenLines == value)
          return;
        m_attributes.HiddenLines = value;
        OnAttributeChanged();
      }
    }

    public bool HideControlPoints
    {
      get => m_attributes.HideControlPoints;
      set
      {
        if (m_attributes.HideControlPoints == value)
          return;
        m_attributes.HideControlPoints = value;
        OnAttributeChanged();
      }
    }

    public bool HideControlPolygon
    {
      get => m_attributes.HideControlPolygon;
      set
      {
        if (m_attributes.HideControlPolygon == value)
          return;
        m_attributes.HideControlPolygon = value;
        OnAttributeChanged();
      }
    }

    public bool HideObjects
    {
      get => m_attributes.HideObjects;
      set
      {
        if (m_attributes.HideObjects == value)
          return;
        m_attributes.HideObjects = value;
        OnAttributeChanged();
      }
    }

    public bool HighlightControlPolygon
    {
      get => m_attributes.HighlightControlPolygon;
      set
      {
        if (m_attributes.HighlightControlPolygon == value)
          return;
        m_attributes.HighlightControlPolygon = value;
        OnAttributeChanged();
      }
    }

    public bool HighlightMeshes
    {
      get => m_attributes.HighlightMeshes;
      set
      {
        if (m_attributes.HighlightMeshes == value)
          return;
        m_attributes.HighlightMeshes = value;
        OnAttributeChanged();
      }
    }

    public bool HighlightSurfaces
    {
      get => m_attributes.HighlightSurfaces;
      set
      {
        if (m_attributes.HighlightSurfaces == value)
          return;
        m_attributes.HighlightSurfaces = value;
        OnAttributeChanged();
      }
    }

    public bool HonorDrawOrder
    {
      get => m_attributes.HonorDrawOrder;
      set
      {
        if (m_attributes.HonorDrawOrder == value)
          return;
        m_attributes.HonorDrawOrder = value;
        OnAttributeChanged();
      }
    }

    public double HorizontalViewportScale
    {
      get => m_attributes.HorizontalViewportScale;
      set
      {
        if (m_attributes.HorizontalViewportScale == value)
          return;
        m_attributes.HorizontalViewportScale = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Written back like any other attribute, so the change reaches the display mode at once unless
    /// do_not_write_data is set.
    /// </summary>
    public bool InMenu
    {
      get => m_attributes.InMenu;
      set
      {
        if (m_attributes.InMenu == value)
          return;
        m_attributes.InMenu = value;
        OnAttributeChanged();
      }
    }

    public Color IntersectionLineColorEto
    {
      get => ToEto(m_attributes.IntersectionLineColor);
      set
      {
        if (ToEto(m_attributes.IntersectionLineColor) == value)
          return;
        m_attributes.IntersectionLineColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public int IntersectionLineColorUsageIndex
    {
      get => m_attributes.IntersectionLineColorUsageIndex;
      set
      {
        if (m_attributes.IntersectionLineColorUsageIndex == value)
          return;
        m_attributes.IntersectionLineColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public double IntersectionLineThickness
    {
      get => m_attributes.IntersectionLineThickness;
      set
      {
        if (m_attributes.IntersectionLineThickness == value)
          return;
        m_attributes.IntersectionLineThickness = value;
        OnAttributeChanged();
      }
    }

    public bool Intersections
    {
      get => m_attributes.Intersections;
      set
      {
        if (m_attributes.Intersections == value)
          return;
        m_attributes.Intersections = value;
        OnAttributeChanged();
      }
    }

    public bool IsocurveApplyPatternU
    {
      get => m_attributes.IsocurveApplyPatternU;
      set
      {
        if (m_attributes.IsocurveApplyPatternU == value)
          return;
        m_attributes.IsocurveApplyPatternU = value;
        OnAttributeChanged();
      }
    }

    public bool IsocurveApplyPatternV
    {
      get => m_attributes.IsocurveApplyPatternV;
      set
      {
        if (m_attributes.IsocurveApplyPatternV == value)
          return;
        m_attributes.IsocurveApplyPatternV = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Stored separately from IsocurveColorUEto and IsocurveColorVEto; setting one of the three
    /// leaves the other two unchanged.
    /// </summary>
    public Color IsocurveColorEto
    {
      get => ToEto(m_attributes.IsocurveColor);
      set
      {
        if (ToEto(m_attributes.IsocurveColor) == value)
          return;
        m_attributes.IsocurveColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public Color IsocurveColorUEto
    {
      get => ToEto(m_attributes.IsocurveColorU);
      set
      {
        if (ToEto(m_attributes.IsocurveColorU) == value)
          return;
        m_attributes.IsocurveColorU = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public int IsocurveColorUsageIndex
    {
      get => m_attributes.IsocurveColorUsageIndex;
      set
      {
        if (m_attributes.IsocurveColorUsageIndex == value)
          return;
        m_attributes.IsocurveColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Shares the conversion and early return of the other color properties; the V color is written
    /// independently of the U color.
    /// </summary>
    public Color IsocurveColorVEto
    {
      get => ToEto(m_attributes.IsocurveColorV);
      set
      {
        if (ToEto(m_attributes.IsocurveColorV) == value)
          return;
        m_attributes.IsocurveColorV = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public double IsocurveThickness
    {
      get => m_attributes.IsocurveThickness;
      set
      {
        if (m_attributes.IsocurveThickness == value)
          return;
        m_attributes.IsocurveThickness = value;
        OnAttributeChanged();
      }
    }

    public double IsocurveUThickness
    {
      get => m_attributes.IsocurveUThickness;
      set
      {
        if (m_attributes.IsocurveUThickness == value)
          return;
        m_attributes.IsocurveUThickness = value;
        OnAttributeChanged();
      }
    }

    public double IsocurveVThickness
    {
      get => m_attributes.IsocurveVThickness;
      set
      {
        if (m_attributes.IsocurveVThickness == value)
          return;
        m_attributes.IsocurveVThickness = value;
        OnAttributeChanged();
      }
    }

    public int IsocurveWidthUsageIndex
    {
      get => m_attributes.IsocurveWidthUsageIndex;
      set
      {
        if (m_attributes.IsocurveWidthUsageIndex == value)
          return;
        m_attributes.IsocurveWidthUsageIndex = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// The U and V thickness scales are separate doubles, so each one triggers its own write-back.
    /// </summary>
    public double Isocurve_U_ThicknessScale
    {
      get => m_attributes.Isocurve_U_ThicknessScale;
      set
      {
        if (m_attributes.Isocurve_U_ThicknessScale == value)
          return;
        m_attributes.Isocurve_U_ThicknessScale = value;
        OnAttributeChanged();
      }
    }

    public double Isocurve_V_ThicknessScale
    {
      get => m_attributes.Isocurve_V_ThicknessScale;
      set
      {
        if (m_attributes.Isocurve_V_ThicknessScale == value)
          return;
        m_attributes.Isocurve_V_ThicknessScale = value;
        OnAttributeChanged();
      }
    }

    public bool LayersFollowLockUsage
    {
      get => m_attributes.LayersFollowLockUsage;
      set
      {
        if (m_attributes.LayersFollowLockUsage == value)
          return;
        m_attributes.LayersFollowLockUsage = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// The ambient color is written even when the lighting method leaves it unused, since setters
    /// do not look at other attributes.
    /// </summary>
    public Color LightingMethodAmbientColorEto
    {
      get => ToEto(m_attributes.LightingMethodAmbientColor);
      set
      {
        if (ToEto(m_attributes.LightingMethodAmbientColor) == value)
          return;
        m_attributes.LightingMethodAmbientColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Index into the dropdown list, in the order of DisplayPipelineAttributes.LightingSchema.
    /// </summary>
    public int LightingMethodIndex
    {
      // The enum is read as its int, so a dropdown can bind the position directly.
      get => (int)m_attributes.LightingScheme;
      set
      {
        // Compared as an int before casting: choosing position 3 while the scheme is already value
        // 3 changes nothing.
        if ((int)m_attributes.LightingScheme == value)
          return;
        // The cast accepts any int, including 5, which lies past the five entries of
        // LightingMethods; no check is made here.
        m_attributes.LightingScheme = (DisplayPipelineAttributes.LightingSchema)value;
        OnAttributeChanged();
      }
    }

    public bool Lights
    {
      get => m_attributes.Lights;
      set
      {
        if (m_attributes.Lights == value)
          return;
        m_attributes.Lights = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Stored as a plain index; the meaning of each value lies in the attributes type, not in this
    /// class.
    /// </summary>
    public int LinearWorkflowUsageIndex
    {
      get => m_attributes.LinearWorkflowUsageIndex;
      set
      {
        if (m_attributes.LinearWorkflowUsageIndex == value)
          return;
        m_attributes.LinearWorkflowUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public Color LockedColorEto
    {
      get => ToEto(m_attributes.LockedColor);
      set
      {
        if (ToEto(m_attributes.LockedColor) == value)
          return;
        m_attributes.LockedColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Appearance index and LockedObjectUsageIndex are separate values, each with its own
    /// write-back.
    /// </summary>
    public int LockedObjectAppearanceIndex
    {
      get => m_attributes.LockedObjectAppearanceIndex;
      set
      {
        if (m_attributes.LockedObjectAppearanceIndex == value)
          return;
        m_attributes.LockedObjectAppearanceIndex = value;
        OnAttributeChanged();
      }
    }

    public double LockedObjectTransparency
    {
      get => m_attributes.LockedObjectTransparency;
      set
      {
        if (m_attributes.LockedObjectTransparency == value)
          return;
        m_attributes.LockedObjectTransparency = value;
        OnAttributeChanged();
      }
    }

    public int LockedObjectUsageIndex
    {
      get => m_attributes.LockedObjectUsageIndex;
      set
      {
        if (m_attributes.LockedObjectUsageIndex == value)
          return;
        m_attributes.LockedObjectUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public bool LockedObjectsDrawBehindOthers
    {
      get => m_attributes.LockedObjectsDrawBehindOthers;
      set
      {
        if (m_attributes.LockedObjectsDrawBehindOthers == value)
          return;
        m_attributes.LockedObjectsDrawBehindOthers = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Color-reduction values are doubles compared exactly, like the other percentages.
    /// </summary>
    public double MeshEdgeColorReduction
    {
      get => m_attributes.MeshEdgeColorReduction;
      set
      {
        if (m_attributes.MeshEdgeColorReduction == value)
          return;
        m_attributes.MeshEdgeColorReduction = value;
        OnAttributeChanged();
      }
    }

    public int MeshEdgeColorUsageIndex
    {
      get => m_attributes.MeshEdgeColorUsageIndex;
      set
      {
        if (m_attributes.MeshEdgeColorUsageIndex == value)
          return;
        m_attributes.MeshEdgeColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public double MeshEdgeThickness
    {
      get => m_attributes.MeshEdgeThickness;
      set
      {
        if (m_attributes.MeshEdgeThickness == value)
          return;
        m_attributes.MeshEdgeThickness = value;
        OnAttributeChanged();
      }
    }

    public double MeshNakedEdgeColorReduction
    {
      get => m_attributes.MeshNakedEdgeColorReduction;
      set
      {
        if (m_attributes.MeshNakedEdgeColorReduction == value)
          return;
        m_attributes.MeshNakedEdgeColorReduction = value;
        OnAttributeChanged();
      }
    }

    public int MeshNakedEdgeColorUsageIndex
    {
      get => m_attributes.MeshNakedEdgeColorUsageIndex;
      set
      {
        if (m_attributes.MeshNakedEdgeColorUsageIndex == value)
          return;
        m_attributes.MeshNakedEdgeColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public double MeshNakedEdgeThickness
    {
      get => m_attributes.MeshNakedEdgeThickness;
      set
      {
        if (m_attributes.MeshNakedEdgeThickness == value)
          return;
        m_attributes.MeshNakedEdgeThickness = value;
        OnAttributeChanged();
      }
    }

    public double MeshNonManifoldEdgeColorReduction
    {
      get => m_attributes.MeshNonManifoldEdgeColorReduction;
      set
      {
        if (m_attributes.MeshNonManifoldEdgeColorReduction == value)
          return;
        m_attributes.MeshNonManifoldEdgeColorReduction = value;
        OnAttributeChanged();
      }
    }

    public int MeshNonManifoldEdgeColorUsageIndex
    {
      get => m_attributes.MeshNonManifoldEdgeColorUsageIndex;
      set
      {
        if (m_attributes.MeshNonManifoldEdgeColorUsageIndex == value)
          return;
        m_attributes.MeshNonManifoldEdgeColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public double MeshNonManifoldEdgeThickness
    {
      get => m_attributes.MeshNonManifoldEdgeThickness;
      set
      {
        if (m_attributes.MeshNonManifoldEdgeThickness == value)
          return;
        m_attributes.MeshNonManifoldEdgeThickness = value;
        OnAttributeChanged();
      }
    }

    public double MeshVertexSize
    {
      get => m_attributes.MeshVertexSize;
      set
      {
        if (m_attributes.MeshVertexSize == value)
          return;
        m_attributes.MeshVertexSize = value;
        OnAttributeChanged();
      }
    }

    public double MeshWireThickness
    {
      get => m_attributes.MeshWireThickness;
      set
      {
        if (m_attributes.MeshWireThickness == value)
          return;
        m_attributes.MeshWireThickness = value;
        OnAttributeChanged();
      }
    }

    public bool MeshWires
    {
      get => m_attributes.MeshWires;
      set
      {
        if (m_attributes.MeshWires == value)
          return;
        m_attributes.MeshWires = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Uses the same ARGB round trip as the other color properties, under the name it has.
    /// </summary>
    public Color MeshesEdgeColoreto
    {
      get => ToEto(m_attributes.MeshesEdgeColor);
      set
      {
        if (ToEto(m_attributes.MeshesEdgeColor) == value)
          return;
        m_attributes.MeshesEdgeColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public Color MeshesNakedEdgeColoreto
    {
      get => ToEto(m_attributes.MeshesNakedEdgeColor);
      set
      {
        if (ToEto(m_attributes.MeshesNakedEdgeColor) == value)
          return;
        m_attributes.MeshesNakedEdgeColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public Color MeshesNonManifoldEdgeColoreto
    {
      get => ToEto(m_attributes.MeshesNonManifoldEdgeColor);
      set
      {
        if (ToEto(m_attributes.MeshesNonManifoldEdgeColor) == value)
          return;
        m_attributes.MeshesNonManifoldEdgeColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// The mesh wireframe color is written independently of MeshWireThickness and MeshWires.
    /// </summary>
    public Color MeshesWireframeColoreto
    {
      get => ToEto(m_attributes.MeshesWireframeColor);
      set
      {
        if (ToEto(m_attributes.MeshesWireframeColor) == value)
          return;
        m_attributes.MeshesWireframeColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public bool NakedEdgeApplyPettern
    {
      get => m_attributes.NakedEdgeApplyPettern;
      set
      {
        if (m_attributes.NakedEdgeApplyPettern == value)
          return;
        m_attributes.NakedEdgeApplyPettern = value;
        OnAttributeChanged();
      }
    }

    public Color NakedEdgeColorEto
    {
      get => ToEto(m_attributes.NakedEdgeColor);
      set
      {
        if (ToEto(m_attributes.NakedEdgeColor) == value)
          return;
        m_attributes.NakedEdgeColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Sits alongside NakedEdgeColorUsageIndex, but the two are stored and written independently.
    /// </summary>
    public double NakedEdgeColorReductionPercent
    {
      get => m_attributes.NakedEdgeColorReductionPercent;
      set
      {
        if (m_attributes.NakedEdgeColorReductionPercent == value)
          return;
        m_attributes.NakedEdgeColorReductionPercent = value;
        OnAttributeChanged();
      }
    }

    public int NakedEdgeColorUsageIndex
    {
      get => m_attributes.NakedEdgeColorUsageIndex;
      set
      {
        if (m_attributes.NakedEdgeColorUsageIndex == value)
          return;
        m_attributes.NakedEdgeColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public double NakedEdgeThickness
    {
      get => m_attributes.NakedEdgeThickness;
      set
      {
        if (m_attributes.NakedEdgeThickness == value)
          return;
        m_attributes.NakedEdgeThickness = value;
        OnAttributeChanged();
      }
    }

    public double NakedEdgeThicknessScale
    {
      get => m_attributes.NakedEdgeThicknessScale;
      set
      {
        if (m_attributes.NakedEdgeThicknessScale == value)
          return;
        m_attributes.NakedEdgeThicknessScale = value;
        OnAttributeChanged();
      }
    }

    public int NakedEdgeWidthUsageIndex
    {
      get => m_attributes.NakedEdgeWidthUsageIndex;
      set
      {
        if (m_attributes.NakedEdgeWidthUsageIndex == value)
          return;
        m_attributes.NakedEdgeWidthUsageIndex = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// A toggle written back on change like every other bool here; DisplayData renotifies it
    /// through reflection.
    /// </summary>
    public bool PerPixelLightning
    {
      get => m_attributes.PerPixelLightning;
      set
      {
        if (m_attributes.PerPixelLightning == value)
          return;
        m_attributes.PerPixelLightning = value;
        OnAttributeChanged();
      }
    }

    public int PlaneColorColorUsageIndex
    {
      get => m_attributes.PlaneColorColorUsageIndex;
      set
      {
        if (m_attributes.PlaneColorColorUsageIndex == value)
          return;
        m_attributes.PlaneColorColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public Color PlaneColorEto
    {
      get => ToEto(m_attributes.PlaneColor);
      set
      {
        if (ToEto(m_attributes.PlaneColor) == value)
          return;
        m_attributes.PlaneColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public double PlanesTransparency
    {
      get => m_attributes.PlanesTransparency;
      set
      {
        if (m_attributes.PlanesTransparency == value)
          return;
        m_attributes.PlanesTransparency = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Point-cloud sizes are doubles with no clamping in this class.
    /// </summary>
    public double PointCloudCPSize
    {
      get => m_attributes.PointCloudCPSize;
      set
      {
        if (m_attributes.PointCloudCPSize == value)
          return;
        m_attributes.PointCloudCPSize = value;
        OnAttributeChanged();
      }
    }

    public int PointCloudControlPointIndex
    {
      get => m_attributes.PointCloudControlPointIndex;
      set
      {
        if (m_attributes.PointCloudControlPointIndex == value)
          return;
        m_attributes.PointCloudControlPointIndex = value;
        OnAttributeChanged();
      }
    }

    public double PointCloudSize
    {
      get => m_attributes.PointCloudSize;
      set
      {
        if (m_attributes.PointCloudSize == value)
          return;
        m_attributes.PointCloudSize = value;
        OnAttributeChanged();
      }
    }

    public int PointCloudStyleIndex
    {
      get => m_attributes.PointCloudStyleIndex;
      set
      {
        if (m_attributes.PointCloudStyleIndex == value)
          return;
        m_attributes.PointCloudStyleIndex = value;
        OnAttributeChanged();
      }
    }

    public bool PointClouds
    {
      get => m_attributes.PointClouds;
      set
      {
        if (m_attributes.PointClouds == value)
          return;
        m_attributes.PointClouds = value;
        OnAttributeChanged();
      }
    }

    public int PointStyleIndex
    {
      get => m_attributes.PointStyleIndex;
      set
      {
        if (m_attributes.PointStyleIndex == value)
          return;
        m_attributes.PointStyleIndex = value;
        OnAttributeChanged();
      }
    }

    public double PointStyleSize
    {
      get => m_attributes.PointStyleSize;
      set
      {
        if (m_attributes.PointStyleSize == value)
          return;
        m_attributes.PointStyleSize = value;
        OnAttributeChanged();
      }
    }

    public bool Points
    {
      get => m_attributes.Points;
      set
      {
        if (m_attributes.Points == value)
          return;
        m_attributes.Points = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// The post-process flag and PostProcessGamma are separate attributes; changing the gamma while
    /// the flag is off still writes and redraws.
    /// </summary>
    public bool PostProcessFrameBuffer
    {
      get => m_attributes.PostProcessFrameBuffer;
      set
      {
        if (m_attributes.PostProcessFrameBuffer == value)
          return;
        m_attributes.PostProcessFrameBuffer = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// A gamma that moves from 2.2 to 2.2 through a text box causes no write, because the equality
    /// test stops it.
    /// </summary>
    public double PostProcessGamma
    {
      get => m_attributes.PostProcessGamma;
      set
      {
        if (m_attributes.PostProcessGamma == value)
          return;
        m_attributes.PostProcessGamma = value;
        OnAttributeChanged();
      }
    }

    public bool PreProcessColors
    {
      get => m_attributes.PreProcessColors;
      set
      {
        if (m_attributes.PreProcessColors == value)
          return;
        m_attributes.PreProcessColors = value;
        OnAttributeChanged();
      }
    }

    public double PreProcessGamma
    {
      get => m_attributes.PreProcessGamma;
      set
      {
        if (m_attributes.PreProcessGamma == value)
          return;
        m_attributes.PreProcessGamma = value;
        OnAttributeChanged();
      }
    }

    public bool PreProcessTextures
    {
      get => m_attributes.PreProcessTextures;
      set
      {
        if (m_attributes.PreProcessTextures == value)
          return;
        m_attributes.PreProcessTextures = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// A position in RealTimeDisplayModeDescriptions as enumerated at read time; this setter does
    /// not check it against that list.
    /// </summary>
    public int RealTimeDisplayModeIndex
    {
      get => m_attributes.RealTimeDisplayModeIndex;
      set
      {
        if (m_attributes.RealTimeDisplayModeIndex == value)
          return;
        m_attributes.RealTimeDisplayModeIndex = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Stored as given; this class does not look up any pipeline by this index.
    /// </summary>
    public int RegisteredPipelineIndex
    {
      get => m_attributes.RegisteredPipelineIndex;
      set
      {
        if (m_attributes.RegisteredPipelineIndex == value)
          return;
        m_attributes.RegisteredPipelineIndex = value;
        OnAttributeChanged();
      }
    }

    public bool Seams
    {
      get => m_attributes.Seams;
      set
      {
        if (m_attributes.Seams == value)
          return;
        m_attributes.Seams = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Holds a position in a list such as BackfaceColorUsages, where 1 is "Cull backfaces"; any int
    /// is accepted.
    /// </summary>
    public int SelectedBackfaceColorUsageIndex
    {
      get => m_attributes.SelectedBackfaceColorUsageIndex;
      set
      {
        if (m_attributes.SelectedBackfaceColorUsageIndex == value)
          return;
        m_attributes.SelectedBackfaceColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Index into the dropdown list, in the order of DisplayPipelineAttributes.FrameBufferFillMode.
    /// </summary>
    public int SelectedBackgroundModeIndex
    {
      // The fill-mode enum is exposed as its int so it can bind to a dropdown position.
      get => (int)m_attributes.FillMode;
      set
      {
        // Equal ints return early, so reselecting "Solid color" at 0 when the fill mode is already
        // 0 does nothing.
        if ((int)m_attributes.FillMode == value)
          return;
        // The cast does not check range, so a value beyond the last fill mode is stored as it is.
        m_attributes.FillMode = (DisplayPipelineAttributes.FrameBufferFillMode)value;
        OnAttributeChanged();
      }
    }

    public int SelectedColorMaterialUsageIndex
    {
      get => m_attributes.SelectedColorMaterialUsageIndex;
      set
      {
        if (m_attributes.SelectedColorMaterialUsageIndex == value)
          return;
        m_attributes.SelectedColorMaterialUsageIndex = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Uses the same six-entry style positions as the point and weighted-point style properties;
    /// "Round simple" is 3.
    /// </summary>
    public int SelectedControlPointStyleIndex
    {
      get => m_attributes.SelectedControlPointStyleIndex;
      set
      {
        if (m_attributes.SelectedControlPointStyleIndex == value)
          return;
        m_attributes.SelectedControlPointStyleIndex = value;
        OnAttributeChanged();
      }
    }

    public int SelectedControlPolygonUsageIndex
    {
      get => m_attributes.SelectedControlPolygonUsageIndex;
      set
      {
        if (m_attributes.SelectedControlPolygonUsageIndex == value)
          return;
        m_attributes.SelectedControlPolygonUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public int SelectedGridAppearanceIndex
    {
      get => m_attributes.SelectedGridAppearanceIndex;
      set
      {
        if (m_attributes.SelectedGridAppearanceIndex == value)
          return;
        m_attributes.SelectedGridAppearanceIndex = value;
        OnAttributeChanged();
      }
    }

    public int SelectedGridPlaneUsageIndex
    {
      get => m_attributes.SelectedGridPlaneUsageIndex;
      set
      {
        if (m_attributes.SelectedGridPlaneUsageIndex == value)
          return;
        m_attributes.SelectedGridPlaneUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public int SelectedGridPlaneVisibilityIndex
    {
      get => m_attributes.SelectedGridPlaneVisibilityIndex;
      set
      {
        if (m_attributes.SelectedGridPlaneVisibilityIndex == value)
          return;
        m_attributes.SelectedGridPlaneVisibilityIndex = value;
        OnAttributeChanged();
      }
    }

    public int SelectedGridUsageIndex
    {
      get => m_attributes.SelectedGridUsageIndex;
      set
      {
        if (m_attributes.SelectedGridUsageIndex == value)
          return;
        m_attributes.SelectedGridUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public int SelectedGroundplaneUsageIndex
    {
      get => m_attributes.SelectedGroundplaneUsageIndex;
      set
      {
        if (m_attributes.SelectedGroundplaneUsageIndex == value)
          return;
        m_attributes.SelectedGroundplaneUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public int SelectedWorldAxisIconColorUsageIndex
    {
      get => m_attributes.SelectedWorldAxisIconColorUsageIndex;
      set
      {
        if (m_attributes.SelectedWorldAxisIconColorUsageIndex == value)
          return;
        m_attributes.SelectedWorldAxisIconColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public bool ShadeSelectedPlane
    {
      get => m_attributes.ShadeSelectedPlane;
      set
      {
        if (m_attributes.ShadeSelectedPlane == value)
          return;
        m_attributes.ShadeSelectedPlane = value;
        OnAttributeChanged();
      }
    }

    public bool ShadeVertexColors
    {
      get => m_attributes.ShadeVertexColors;
      set
      {
        if (m_attributes.ShadeVertexColors == value)
          return;
        m_attributes.ShadeVertexColors = value;
        OnAttributeChanged();
      }
    }

    public int ShadingEffectsIndex
    {
      get => m_attributes.ShadingEffectsIndex;
      set
      {
        if (m_attributes.ShadingEffectsIndex == value)
          return;
        m_attributes.ShadingEffectsIndex = value;
        OnAttributeChanged();
      }
    }

    public double ShadingEffectsRotation
    {
      get => m_attributes.ShadingEffectsRotation;
      set
      {
        if (m_attributes.ShadingEffectsRotation == value)
          return;
        m_attributes.ShadingEffectsRotation = value;
        OnAttributeChanged();
      }
    }

    public double ShadingEffectsSeparation
    {
      get => m_attributes.ShadingEffectsSeparation;
      set
      {
        if (m_attributes.ShadingEffectsSeparation == value)
          return;
        m_attributes.ShadingEffectsSeparation = value;
        OnAttributeChanged();
      }
    }

    public double ShadingEffectsWidth
    {
      get => m_attributes.ShadingEffectsWidth;
      set
      {
        if (m_attributes.ShadingEffectsWidth == value)
          return;
        m_attributes.ShadingEffectsWidth = value;
        OnAttributeChanged();
      }
    }

    public double ShadowBiasX
    {
      get => m_attributes.ShadowBiasX;
      set
      {
        if (m_attributes.ShadowBiasX == value)
          return;
        m_attributes.ShadowBiasX = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// This property is a float, not a double, so a double from a control has to be narrowed before
    /// it is set, and the comparison is made in float precision.
    /// </summary>
    public float ShadowClippingRadius
    {
      get => m_attributes.ShadowClippingRadius;
      set
      {
        if (m_attributes.ShadowClippingRadius == value)
          return;
        m_attributes.ShadowClippingRadius = value;
        OnAttributeChanged();
      }
    }

    public Color ShadowColorEto
    {
      get => ToEto(m_attributes.ShadowColor);
      set
      {
        if (ToEto(m_attributes.ShadowColor) == value)
          return;
        m_attributes.ShadowColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public double ShadowEdgeBlur
    {
      get => m_attributes.ShadowEdgeBlur;
      set
      {
        if (m_attributes.ShadowEdgeBlur == value)
          return;
        m_attributes.ShadowEdgeBlur = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// An int compared and written like the other indexes; no range is enforced here.
    /// </summary>
    public int ShadowIntensity
    {
      get => m_attributes.ShadowIntensity;
      set
      {
        if (m_attributes.ShadowIntensity == value)
          return;
        m_attributes.ShadowIntensity = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Also drives GetShadowMapSize: 128 gives maps 4096 pixels on a side.
    /// </summary>
    public int ShadowMemoryUsage
    {
      get => m_attributes.ShadowMemoryUsage;
      set
      {
        // Only ShadowMemoryUsage is notified on a change; nothing is raised for the derived shadow
        // map size, so a display of it must re-read after this change.
        if (m_attributes.ShadowMemoryUsage == value)
          return;
        m_attributes.ShadowMemoryUsage = value;
        OnAttributeChanged();
      }
    }

    public int ShadowSoftEdgeQuality
    {
      get => m_attributes.ShadowSoftEdgeQuality;
      set
      {
        if (m_attributes.ShadowSoftEdgeQuality == value)
          return;
        m_attributes.ShadowSoftEdgeQuality = value;
        OnAttributeChanged();
      }
    }

    public int ShadowTransparencyTolerance
    {
      get => m_attributes.ShadowTransparencyTolerance;
      set
      {
        if (m_attributes.ShadowTransparencyTolerance == value)
          return;
        m_attributes.ShadowTransparencyTolerance = value;
        OnAttributeChanged();
      }
    }

    public bool ShadowsIgnoreUserDefinedClippingPlanes
    {
      get => m_attributes.ShadowsIgnoreUserDefinedClippingPlanes;
      set
      {
        if (m_attributes.ShadowsIgnoreUserDefinedClippingPlanes == value)
          return;
        m_attributes.ShadowsIgnoreUserDefinedClippingPlanes = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Turning shadows off keeps every shadow setting in the attributes, so they are written back
    /// unchanged and are still there when shadows are turned on again.
    /// </summary>
    public bool ShadowsOn
    {
      get => m_attributes.ShadowsOn;
      set
      {
        if (m_attributes.ShadowsOn == value)
          return;
        m_attributes.ShadowsOn = value;
        OnAttributeChanged();
      }
    }

    public bool ShowClippingEdges
    {
      get => m_attributes.ShowClippingEdges;
      set
      {
        if (m_attributes.ShowClippingEdges == value)
          return;
        m_attributes.ShowClippingEdges = value;
        OnAttributeChanged();
      }
    }

    public bool ShowClippingFills
    {
      get => m_attributes.ShowClippingFills;
      set
      {
        if (m_attributes.ShowClippingFills == value)
          return;
        m_attributes.ShowClippingFills = value;
        OnAttributeChanged();
      }
    }

    public bool ShowForflatFaces
    {
      get => m_attributes.ShowForflatFaces;
      set
      {
        if (m_attributes.ShowForflatFaces == value)
          return;
        m_attributes.ShowForflatFaces = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Grid toggles and grid indexes are separate attributes, each raising only its own name plus
    /// EnableDisableControls.
    /// </summary>
    public bool ShowGrid
    {
      get => m_attributes.ShowGrid;
      set
      {
        if (m_attributes.ShowGrid == value)
          return;
        m_attributes.ShowGrid = value;
        OnAttributeChanged();
      }
    }

    public bool ShowGridAxes
    {
      get => m_attributes.ShowGridAxes;
      set
      {
        if (m_attributes.ShowGridAxes == value)
          return;
        m_attributes.ShowGridAxes = value;
        OnAttributeChanged();
      }
    }

    public bool ShowWorldAxisIcon
    {
      get => m_attributes.ShowWorldAxisIcon;
      set
      {
        if (m_attributes.ShowWorldAxisIcon == value)
          return;
        m_attributes.ShowWorldAxisIcon = value;
        OnAttributeChanged();
      }
    }

    public bool ShowZAxis
    {
      get => m_attributes.ShowZAxis;
      set
      {
        if (m_attributes.ShowZAxis == value)
          return;
        m_attributes.ShowZAxis = value;
        OnAttributeChanged();
      }
    }

    public Color SilhouetteLineColorEto
    {
      get => ToEto(m_attributes.SilhouetteLineColor);
      set
      {
        if (ToEto(m_attributes.SilhouetteLineColor) == value)
          return;
        m_attributes.SilhouetteLineColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public int SilhouetteLineColorUsageIndex
    {
      get => m_attributes.SilhouetteLineColorUsageIndex;
      set
      {
        if (m_attributes.SilhouetteLineColorUsageIndex == value)
          return;
        m_attributes.SilhouetteLineColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public double SilhouetteLineThickness
    {
      get => m_attributes.SilhouetteLineThickness;
      set
      {
        if (m_attributes.SilhouetteLineThickness == value)
          return;
        m_attributes.SilhouetteLineThickness = value;
        OnAttributeChanged();
      }
    }

    public bool Silhouttes
    {
      get => m_attributes.Silhouttes;
      set
      {
        if (m_attributes.Silhouttes == value)
          return;
        m_attributes.Silhouttes = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// An int quality level stored as given.
    /// </summary>
    public int SkylightShadowQuality
    {
      get => m_attributes.SkylightShadowQuality;
      set
      {
        if (m_attributes.SkylightShadowQuality == value)
          return;
        m_attributes.SkylightShadowQuality = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// The single color for all objects is converted and compared like the other color properties.
    /// </summary>
    public Color SolidColorEto
    {
      get => ToEto(m_attributes.SolidColor);
      set
      {
        if (ToEto(m_attributes.SolidColor) == value)
          return;
        m_attributes.SolidColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public bool SubDBoundaries
    {
      get => m_attributes.SubDBoundaries;
      set
      {
        if (m_attributes.SubDBoundaries == value)
          return;
        m_attributes.SubDBoundaries = value;
        OnAttributeChanged();
      }
    }

    public bool SubDCreases
    {
      get => m_attributes.SubDCreases;
      set
      {
        if (m_attributes.SubDCreases == value)
          return;
        m_attributes.SubDCreases = value;
        OnAttributeChanged();
      }
    }

    public bool SubDSymmetry
    {
      get => m_attributes.SubDSymmetry;
      set
      {
        if (m_attributes.SubDSymmetry == value)
          return;
        m_attributes.SubDSymmetry = value;
        OnAttributeChanged();
      }
    }

    public bool SubDWires
    {
      get => m_attributes.SubDWires;
      set
      {
        if (m_attributes.SubDWires == value)
          return;
        m_attributes.SubDWires = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Written back like the display toggles, so it reaches the mode on every change.
    /// </summary>
    public bool SupportsShadeCommand
    {
      get => m_attributes.SupportsShadeCommand;
      set
      {
        if (m_attributes.SupportsShadeCommand == value)
          return;
        m_attributes.SupportsShadeCommand = value;
        OnAttributeChanged();
      }
    }

    public bool SurfaceEdgeApplyPettern
    {
      get => m_attributes.SurfaceEdgeApplyPettern;
      set
      {
        if (m_attributes.SurfaceEdgeApplyPettern == value)
          return;
        m_attributes.SurfaceEdgeApplyPettern = value;
        OnAttributeChanged();
      }
    }

    public Color SurfaceEdgeColorEto
    {
      get => ToEto(m_attributes.SurfaceEdgeColor);
      set
      {
        if (ToEto(m_attributes.SurfaceEdgeColor) == value)
          return;
        m_attributes.SurfaceEdgeColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public double SurfaceEdgeColorReductionPercent
    {
      get => m_attributes.SurfaceEdgeColorReductionPercent;
      set
      {
        if (m_attributes.SurfaceEdgeColorReductionPercent == value)
          return;
        m_attributes.SurfaceEdgeColorReductionPercent = value;
        OnAttributeChanged();
      }
    }

    public int SurfaceEdgeColorUsageIndex
    {
      get => m_attributes.SurfaceEdgeColorUsageIndex;
      set
      {
        if (m_attributes.SurfaceEdgeColorUsageIndex == value)
          return;
        m_attributes.SurfaceEdgeColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public double SurfaceEdgeThickness
    {
      get => m_attributes.SurfaceEdgeThickness;
      set
      {
        if (m_attributes.SurfaceEdgeThickness == value)
          return;
        m_attributes.SurfaceEdgeThickness = value;
        OnAttributeChanged();
      }
    }

    public double SurfaceEdgeThicknessScale
    {
      get => m_attributes.SurfaceEdgeThicknessScale;
      set
      {
        if (m_attributes.SurfaceEdgeThicknessScale == value)
          return;
        m_attributes.SurfaceEdgeThicknessScale = value;
        OnAttributeChanged();
      }
    }

    public int SurfaceEdgeWidthUsageIndex
    {
      get => m_attributes.SurfaceEdgeWidthUsageIndex;
      set
      {
        if (m_attributes.SurfaceEdgeWidthUsageIndex == value)
          return;
        m_attributes.SurfaceEdgeWidthUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public bool SurfaceEdges
    {
      get => m_attributes.SurfaceEdges;
      set
      {
        if (m_attributes.SurfaceEdges == value)
          return;
        m_attributes.SurfaceEdges = value;
        OnAttributeChanged();
      }
    }

    public bool SurfaceIsoCurves
    {
      get => m_attributes.SurfaceIsoCurves;
      set
      {
        if (m_attributes.SurfaceIsoCurves == value)
          return;
        m_attributes.SurfaceIsoCurves = value;
        OnAttributeChanged();
      }
    }

    public double SymmetryAxisThickness
    {
      get => m_attributes.SymmetryAxisThickness;
      set
      {
        if (m_attributes.SymmetryAxisThickness == value)
          return;
        m_attributes.SymmetryAxisThickness = value;
        OnAttributeChanged();
      }
    }

    public Color SymmetryColorEto
    {
      get => ToEto(m_attributes.SymmetryColor);
      set
      {
        if (ToEto(m_attributes.SymmetryColor) == value)
          return;
        m_attributes.SymmetryColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    public double SymmetryColorReductionPercent
    {
      get => m_attributes.SymmetryColorReductionPercent;
      set
      {
        if (m_attributes.SymmetryColorReductionPercent == value)
          return;
        m_attributes.SymmetryColorReductionPercent = value;
        OnAttributeChanged();
      }
    }

    public int SymmetryColorUsageIndex
    {
      get => m_attributes.SymmetryColorUsageIndex;
      set
      {
        if (m_attributes.SymmetryColorUsageIndex == value)
          return;
        m_attributes.SymmetryColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public Color SymmetryReflectiveAxisColorEto
    {
      get => ToEto(m_attributes.SymmetryReflectiveAxisColor);
      set
      {
        if (ToEto(m_attributes.SymmetryReflectiveAxisColor) == value)
          return;
        m_attributes.SymmetryReflectiveAxisColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// A position in the reversed SymmetryReflectiveAxisDescriptions list, where 0 is "Custom
    /// color".
    /// </summary>
    public int SymmetryReflectiveAxisIndex
    {
      get => m_attributes.SymmetryReflectiveAxisIndex;
      set
      {
        if (m_attributes.SymmetryReflectiveAxisIndex == value)
          return;
        m_attributes.SymmetryReflectiveAxisIndex = value;
        OnAttributeChanged();
      }
    }

    public bool TangentEdges
    {
      get => m_attributes.TangentEdges;
      set
      {
        if (m_attributes.TangentEdges == value)
          return;
        m_attributes.TangentEdges = value;
        OnAttributeChanged();
      }
    }

    public bool TangentSeams
    {
      get => m_attributes.TangentSeams;
      set
      {
        if (m_attributes.TangentSeams == value)
          return;
        m_attributes.TangentSeams = value;
        OnAttributeChanged();
      }
    }

    public bool Text
    {
      get => m_attributes.Text;
      set
      {
        if (m_attributes.Text == value)
          return;
        m_attributes.Text = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// For example, going from 0.5 to 0.25 stores 0.25, notifies "Transparency", writes a duplicate
    /// back, redraws and raises EnableDisableControls.
    /// </summary>
    public double Transparency
    {
      get => m_attributes.Transparency;
      set
      {
        if (m_attributes.Transparency == value)
          return;
        m_attributes.Transparency = value;
        OnAttributeChanged();
      }
    }

    public bool UseSectionStyles
    {
      get => m_attributes.UseSectionStyles;
      set
      {
        if (m_attributes.UseSectionStyles == value)
          return;
        m_attributes.UseSectionStyles = value;
        OnAttributeChanged();
      }
    }

    public double VerticalViewportScale
    {
      get => m_attributes.VerticalViewportScale;
      set
      {
        if (m_attributes.VerticalViewportScale == value)
          return;
        m_attributes.VerticalViewportScale = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Uses the same six style positions as PointStyleIndex; "Active point" is 2.
    /// </summary>
    public int WeightedPointStyleIndex
    {
      get => m_attributes.WeightedPointStyleIndex;
      set
      {
        if (m_attributes.WeightedPointStyleIndex == value)
          return;
        m_attributes.WeightedPointStyleIndex = value;
        OnAttributeChanged();
      }
    }

    public bool WireApplyPettern
    {
      get => m_attributes.WireApplyPettern;
      set
      {
        if (m_attributes.WireApplyPettern == value)
          return;
        m_attributes.WireApplyPettern = value;
        OnAttributeChanged();
      }
    }

    public Color WireColorEto
    {
      get => ToEto(m_attributes.WireColor);
      set
      {
        if (ToEto(m_attributes.WireColor) == value)
          return;
        m_attributes.WireColor = ToSystemDrawing(value);
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Wire color reduction is stored even when WireColorUsageIndex selects another color source.
    /// </summary>
    public double WireColorReductionPercent
    {
      get => m_attributes.WireColorReductionPercent;
      set
      {
        if (m_attributes.WireColorReductionPercent == value)
          return;
        m_attributes.WireColorReductionPercent = value;
        OnAttributeChanged();
      }
    }

    public int WireColorUsageIndex
    {
      get => m_attributes.WireColorUsageIndex;
      set
      {
        if (m_attributes.WireColorUsageIndex == value)
          return;
        m_attributes.WireColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    public double WireThickness
    {
      get => m_attributes.WireThickness;
      set
      {
        if (m_attributes.WireThickness == value)
          return;
        m_attributes.WireThickness = value;
        OnAttributeChanged();
      }
    }

    public double WireThicknessScale
    {
      get => m_attributes.WireThicknessScale;
      set
      {
        if (m_attributes.WireThicknessScale == value)
          return;
        m_attributes.WireThicknessScale = value;
        OnAttributeChanged();
      }
    }

    public int WireframeColorUsageIndex
    {
      get => m_attributes.WireframeColorUsageIndex;
      set
      {
        if (m_attributes.WireframeColorUsageIndex == value)
          return;
        m_attributes.WireframeColorUsageIndex = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// Stored as given, like the other width usage indexes.
    /// </summary>
    public int WirewidthUsageIndex
    {
      get => m_attributes.WirewidthUsageIndex;
      set
      {
        if (m_attributes.WirewidthUsageIndex == value)
          return;
        m_attributes.WirewidthUsageIndex = value;
        OnAttributeChanged();
      }
    }

    /// <summary>
    /// The last attribute property. DisplayData and Modified both find properties by reflection, so
    /// a property added to this class or to DisplayPipelineAttributes is covered there without
    /// further changes.
    /// </summary>
    public bool XrayAllObjects
    {
      get => m_attributes.XrayAllObjects;
      set
      {
        if (m_attributes.XrayAllObjects == value)
          return;
        m_attributes.XrayAllObjects = value;
        OnAttributeChanged();
      }
    }
    #endregion
  }
}
