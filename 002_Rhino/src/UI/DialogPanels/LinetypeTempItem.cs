/*
 * Backs one row of the linetype dialog panel with an editable Linetype and the UI state derived
 * from it, such as cap, join and width-unit indices, taper values, pattern text and shape gap
 * settings. Assigning LineType loads those fields with m_setup raised, so the property setters
 * don't write back to the document. After setup, most edited properties update the held Linetype
 * or a field and then call ModifyLinetype. ModifyLinetype duplicates the document's linetype at
 * the same index, copies the dialog values onto the copy, rebuilds the pattern and any picked
 * shapes, and replaces the document entry. The static LinetypesCommandPanel.SetupMode flag is
 * raised around that replacement so re-entrant edits return early while the document and views
 * update.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Resources;
using Rhino.Runtime;
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.DialogPanels
{
  public class LinetypeTempItem : ViewModel
  {
    /// <summary>
    /// Runtime serial used to look up the owning RhinoDoc whenever a change must reach the
    /// document; if no document matches, Name edits and ModifyLinetype do nothing.
    /// </summary>
    public uint DocumentRuntimeSerial { get; set; }
    /// <summary>
    /// When true, ParsePatternStringInMm treats pattern numbers as inches and multiplies them by
    /// 25.4 before they become segments.
    /// </summary>
    public bool ConvertRequired { get; set; }
    Linetype m_line_type;
    /// <summary>
    /// Raised only while the LineType setter loads fields; ModifyLinetype and
    /// ApplyShapeGapModeToGap return early while it is set, so loading a linetype does not rewrite
    /// the document.
    /// </summary>
    bool m_setup;
    public Linetype LineType
    {
      get { return m_line_type; }
      set
      {
        // A null assignment is ignored, keeping the previous linetype and all derived fields.
        if (value == null)
          return;

        if (!SetProperty(value, ref m_line_type))
          return;

        m_setup = true;
        // The Name setter trims the text and needs the document; when the document cannot be found
        // the old name stays.
        Name = LineType.Name;

        // Cap
        GetLinetypeCapStyleIndex();
        // Join
        GetLinetypeJoinStyle();
        // Width and Unit
        GetWidthUnits();
        Width = LineType.Width;
        // Taper
        double u, w, z;
        // When the linetype has no three-point taper, GetTaperPoints still supplies defaults (0.5,
        // 1 and the linetype width), so the taper fields hold usable values if taper is switched
        // on later.
        TaperEnabled = GetTaperPoints(value, out u, out w, out z);
        TaperPosition = u;
        TaperWidth = w;
        TaperEndWidth = z;

        AlwaysModelDistances = LineType.AlwaysModelDistances;
        // IsMillimeter keeps whatever value it had before this load, so the pattern text is
        // produced in the unit the panel already shows.
        SetPatternDisplayOnly(LineType.PatternString(IsMillimeter));
        IsReference = LineType.IsReference;
        // Reference, system and pattern-locked linetypes are read-only here, because
        // ModifyLinetype returns early when CanDelete is false.
        CanDelete = !IsReference && !LineType.IsSystemComponent && !LineType.IsPatternLocked;

        // Mode and padding are written to the fields directly, without change notifications, and
        // must come after the linetype is stored because both read m_line_type.
        m_shape_gap_mode = InferShapeGapMode();
        m_shape_gap_padding = DeriveShapeGapPadding();

        m_setup = false;
      }
    }

    /// <summary>
    /// Half the X extent of the linetype's stored shape bounds, or 0 when there is no linetype or
    /// the bounds are invalid; bounds from -1.5 to 1.5 give 1.5.
    /// </summary>
    private double ShapeHalfWidth()
    {
      var bbox = m_line_type?.ShapeBounds ?? BoundingBox.Unset;
      if (!bbox.IsValid)
      {
        return 0;
      }
      return (bbox.Max.X - bbox.Min.X) * 0.5;
    }

    public bool ShapeGapIsManual => m_shape_gap_mode == 2;

    /// <summary>
    /// Filled by ApplyShapeObjectIds; ModifyLinetype reads it through ApplyShapesToLinetype to
    /// rebuild shapes from document objects.
    /// </summary>
    private readonly List<Guid> m_shape_object_ids = new List<Guid>();
    /// <summary>
    /// Document object ids of the curves and text entities used as linetype shapes.
    /// </summary>
    public IReadOnlyList<Guid> ShapeObjectIds => m_shape_object_ids;
    public bool HasSelectedShapes => m_shape_object_ids.Count > 0;

    public double ShapeSpacing
    {
      get => LineType?.ShapeSpacing ?? 0;
      set
      {
        if (LineType == null) return;
        // Values within ZeroTolerance of the current spacing are ignored, avoiding a document
        // modification and undo record when nothing changes.
        if (RhinoMath.EpsilonEquals(LineType.ShapeSpacing, value, RhinoMath.ZeroTolerance)) return;
        LineType.ShapeSpacing = value;
        RaisePropertyChanged(nameof(ShapeSpacing));
        ModifyLinetype();
      }
    }

    public bool HasShapes => LineType != null && LineType.HasShapes;

    public double ShapeOffsetU
    {
      get => LineType?.ShapeLocalOffset.X ?? 0;
      set
      {
        if (LineType == null) return;
        var cur = LineType.ShapeLocalOffset;
        if (RhinoMath.EpsilonEquals(cur.X, value, RhinoMath.ZeroTolerance)) return;
        // A new Vector2d is built that keeps the current Y, since only the X part changes here.
        LineType.ShapeLocalOffset = new Vector2d(value, cur.Y);
        RaisePropertyChanged(nameof(ShapeOffsetU));
        ModifyLinetype();
      }
    }
    public double ShapeOffsetV
    {
      get => LineType?.ShapeLocalOffset.Y ?? 0;
      set
      {
        if (LineType == null) return;
        var cur = LineType.ShapeLocalOffset;
        if (RhinoMath.EpsilonEquals(cur.Y, value, RhinoMath.ZeroTolerance)) return;
        LineType.ShapeLocalOffset = new Vector2d(cur.X, value);
        RaisePropertyChanged(nameof(ShapeOffsetV));
        ModifyLinetype();
      }
    }

    /// <summary>0 = None, 1 = Auto, 2 = Manual.</summary>
    private int m_shape_gap_mode = 1;
    public int ShapeGapMode
    {
      get => m_shape_gap_mode;
      set
      {
        // Changing the mode recomputes the gap on the held linetype, then notifies
        // ShapeGapIsManual and ShapeGapPadding because their displayed state depends on the mode.
        if (!SetProperty(value, ref m_shape_gap_mode)) return;
        ApplyShapeGapModeToGap();
        RaisePropertyChanged(nameof(ShapeGapIsManual));
        RaisePropertyChanged(nameof(ShapeGapPadding));
        ModifyLinetype();
      }
    }

    private double m_shape_gap_padding;
    /// <summary>
    /// Raised only inside ClearLinetypeShapes, so ApplyShapesToLinetype strips shapes even though
    /// the id list is empty.
    /// </summary>
    private bool m_clear_shapes;
    public double ShapeGapPadding
    {
      get => m_shape_gap_padding;
      set
      {
        if (!SetProperty(value, ref m_shape_gap_padding)) return;
        ApplyShapeGapModeToGap();
        ModifyLinetype();
      }
    }

    /// <summary>
    /// Recomputes ShapeGap on the held linetype from the current mode: None forces 0, Auto uses the
    /// shape width alone, Manual adds padding on both sides. For a shape 4 wide with padding 0.5,
    /// Auto gives 4 and Manual gives (2 + 0.5) * 2 = 5.
    /// </summary>
    private void ApplyShapeGapModeToGap()
    {
      if (m_setup || m_line_type == null) return;
      if (m_shape_gap_mode == 0)
      {
        m_line_type.ShapeGap = 0;
        return;
      }

      var hw = ShapeHalfWidth();
      // A zero, negative or NaN half width fails this test and leaves the existing gap untouched.
      if (!(hw > 0)) return;

      var pad = m_shape_gap_mode == 2 ? m_shape_gap_padding : 0;
      m_line_type.ShapeGap = (hw + pad) * 2;
    }

    /// <summary>
    /// Inverse of the gap formula, padding = gap / 2 - half width. A gap of 5 around a shape 4 wide
    /// gives 2.5 - 2 = 0.5, and a gap equal to the shape width gives 0. Returns 0 when there is no
    /// positive gap.
    /// </summary>
    private double DeriveShapeGapPadding()
    {
      if (m_line_type == null || m_line_type.ShapeGap <= 0) return 0;
      return m_line_type.ShapeGap * 0.5 - ShapeHalfWidth();
    }

    /// <summary>
    /// Chooses the mode that reproduces the stored gap: no shapes means Auto, a non-positive gap
    /// means None, and a padding outside plus or minus ZeroTolerance means Manual, otherwise Auto.
    /// </summary>
    private int InferShapeGapMode()
    {
      if (m_line_type == null || !m_line_type.HasShapes) return 1; // Auto
      if (m_line_type.ShapeGap <= 0) return 0; // None
      var pad = DeriveShapeGapPadding();
      return (pad > RhinoMath.ZeroTolerance || pad < -RhinoMath.ZeroTolerance) ? 2 : 1;
    }

    /// <summary>
    /// Apply a new set of shape object ids from the pick command and rebuild shapes on the linetype.
    /// </summary>
    public void ApplyShapeObjectIds(IEnumerable<Guid> ids)
    {
      // The list is replaced, not merged; a null argument leaves it empty, which
      // ApplyShapesToLinetype treats as nothing to change.
      m_shape_object_ids.Clear();
      if (ids != null)
        foreach (var id in ids)
          m_shape_object_ids.Add(id);
      RaisePropertyChanged(nameof(ShapeObjectIds));
      RaisePropertyChanged(nameof(HasSelectedShapes));
      ModifyLinetype();
    }

    /// <summary>
    /// Resets shape state on the item and pushes a linetype with no shapes to the document.
    /// </summary>
    public void ClearLinetypeShapes()
    {
      // Must be set before ModifyLinetype and cleared after it, because with an empty id list
      // ApplyShapesToLinetype removes shapes only while this flag is on.
      m_clear_shapes = true;
      m_shape_object_ids.Clear();
      if (LineType != null)
        LineType.ShapeLocalOffset = Vector2d.Zero;
      // Assigned to the field rather than the property, so ApplyShapeGapModeToGap does not run;
      // the gap is reset to 0 when ApplyShapesToLinetype removes the shapes.
      m_shape_gap_mode = 1; // Auto
      m_shape_gap_padding = 0;
      RaisePropertyChanged(nameof(ShapeObjectIds));
      RaisePropertyChanged(nameof(HasSelectedShapes));
      RaisePropertyChanged(nameof(ShapeOffsetU));
      RaisePropertyChanged(nameof(ShapeOffsetV));
      RaisePropertyChanged(nameof(ShapeGapMode));
      RaisePropertyChanged(nameof(ShapeGapIsManual));
      RaisePropertyChanged(nameof(ShapeGapPadding));
      ModifyLinetype();
      m_clear_shapes = false;
    }

    /// <summary>
    /// Collects copies of the curve and text geometry behind the picked ids, skipping ids that no
    /// longer resolve and any other geometry type. Copies are used because ApplyShapesToLinetype
    /// moves them to the origin. Returns false when doc is null or nothing usable is found.
    /// </summary>
    private bool TryGetShapeObjects(RhinoDoc doc, out List<GeometryBase> shapeGeometry)
    {
      shapeGeometry = new List<GeometryBase>();
      if (doc == null)
        return false;

      for (var i = 0; i < m_shape_object_ids.Count; i++)
      {
        var obj = doc.Objects.FindId(m_shape_object_ids[i]);
        if (obj == null)
          continue;
        var g = obj.Geometry;
        if (g == null)
          continue;
        if (g is Curve || g is TextEntity)
        {
          var copy = g.Duplicate();
          if (copy != null)
            shapeGeometry.Add(copy);
        }
      }

      return shapeGeometry.Count > 0;
    }

    /// <summary>
    /// Tight world bounding box over the same curve and text objects; returns false when none
    /// resolve or the box is invalid.
    /// </summary>
    private bool TryGetShapeWorldBounds(RhinoDoc doc, out BoundingBox bounds)
    {
      bounds = BoundingBox.Unset;
      if (doc == null)
        return false;

      var rhinoObjects = new List<RhinoObject>();
      for (var i = 0; i < m_shape_object_ids.Count; i++)
      {
        var roObj = doc.Objects.FindId(m_shape_object_ids[i]);
        if (roObj == null)
          continue;
        var g = roObj.Geometry;
        if (g is Curve || g is TextEntity)
          rhinoObjects.Add(roObj);
      }

      if (rhinoObjects.Count == 0)
        return false;

      return RhinoObject.GetTightBoundingBox(rhinoObjects, ref bounds) && bounds.IsValid;
    }

    /// <summary>
    /// Rebuilds the shapes on docLt, the duplicate that ModifyLinetype is about to store, from the
    /// picked objects.
    /// </summary>
    private void ApplyShapesToLinetype(RhinoDoc doc, Linetype docLt)
    {
      if (doc == null || docLt == null)
      {
        return;
      }

      // With no picked ids and no clear request, the duplicate keeps the shapes and gap it copied,
      // so ordinary edits do not drop existing shapes.
      if (!HasSelectedShapes && !m_clear_shapes)
      {
        return;
      }

      // From here the old shapes are gone; if the ids resolve to nothing, as after
      // ClearLinetypeShapes, the linetype ends with no shapes and a zero gap.
      docLt.RemoveAllShapes();
      docLt.ShapeGap = 0;

      if (!TryGetShapeObjects(doc, out var shape_geometry))
        return;

      // Center shape geometry on its combined (world) bbox.
      if (!TryGetShapeWorldBounds(doc, out var bounds))
        return;

      // Translating by the negative center puts the middle of the combined picked geometry at the
      // origin; a box centered at (10, 5, 0) moves everything by (-10, -5, 0).
      var center = bounds.Center;
      var xf = Transform.Translation(-center.X, -center.Y, -center.Z);

      for (var i = 0; i < shape_geometry.Count; i++)
      {
        var g = shape_geometry[i];
        if (g == null)
          continue;
        g.Transform(xf);
        if (g is Curve crv)
        {
          docLt.AddShape(crv, 0);
        }
        else if (g is TextEntity te)
        {
          docLt.AddShape(te, 0);
        }
      }

      // The gap is recomputed from the bounds the linetype stored after the shapes were added,
      // using the same formula as ApplyShapeGapModeToGap but reading docLt instead of the held
      // linetype.
      if (m_shape_gap_mode == 0)
      {
        docLt.ShapeGap = 0;
        return;
      }

      var stored = docLt.ShapeBounds;
      if (!stored.IsValid)
        return;

      // Gap = (half shape width + padding) * 2; padding only applies in manual mode.
      var hw = (stored.Max.X - stored.Min.X) * 0.5;
      var pad = m_shape_gap_mode == 2 ? m_shape_gap_padding : 0;
      docLt.ShapeGap = (hw + pad) * 2;
    }

    double m_width;
    public double Width
    {
      get { return m_width; }
      set
      {
        if (!SetProperty(value, ref m_width))
          return;

        // Writes the width to the held linetype; ModifyLinetype then copies it onto the document
        // duplicate.
        LineType.Width = value;
        ModifyLinetype();
      }
    }

    private bool m_taper_enabled;
    public bool TaperEnabled
    {
      get { return m_taper_enabled; }
      set
      {
        if (!SetProperty(value, ref m_taper_enabled))
          return;
        // SetLinetypeTaper updates the held linetype; ModifyLinetype sets the taper on the
        // document copy again from the current field values.
        SetLinetypeTaper();
        ModifyLinetype();
      }
    }

    /// <summary>
    /// This and the next two taper values only reach a linetype through ModifyLinetype, and only
    /// while TaperEnabled is true.
    /// </summary>
    double m_taper_end_width;
    public double TaperEndWidth
    {
      get { return m_taper_end_width; }
      set
      {
        if (!SetProperty(value, ref m_taper_end_width))
          return;
        ModifyLinetype();
      }
    }

    double m_taper_width;
    public double TaperWidth
    {
      get { return m_taper_width; }
      set
      {
        if (!SetProperty(value,ref m_taper_width))
          return;
        ModifyLinetype();
      }
    }

    double m_taper_position;
    public double TaperPosition
    {
      get { return m_taper_position; }
      set
      {
        if (!SetProperty(value, ref m_taper_position))
          return;
        ModifyLinetype();
      }
    }

    int m_scaling_style;
    /// <summary>
    /// ScalingStyle 1 and AlwaysModelDistances true describe the same setting, and the two setters
    /// update each other. Setting ScalingStyle to 1 sets AlwaysModelDistances to true, which sets
    /// ScalingStyle to 1 again; SetProperty then reports no change and the loop stops.
    /// </summary>
    public int ScalingStyle
    {
      get { return m_scaling_style; }
      set
      {
        if (!SetProperty(value, ref m_scaling_style))
          return;
        AlwaysModelDistances = (value == 1);
      }
    }

    private bool m_always_model_distances;
    public bool AlwaysModelDistances
    {
      get { return m_always_model_distances; }
      set
      {
        if (!SetProperty(value, ref m_always_model_distances))
          return;

        LineType.AlwaysModelDistances = value;
        ScalingStyle = value ? 1 : 0;
        ModifyLinetype();
      }
    }

    string m_name;
    public string Name
    {
      get { return m_name; }
      set
      {
        // The document is needed to supply an unused name; without it the assignment is ignored.
        var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentRuntimeSerial);
        if (doc == null)
          return;
        if (value!=null)
        {
          value = value.Trim();
          // Blank or whitespace-only names are replaced by an unused linetype name from the
          // document, so a row never ends up nameless.
          if (string.IsNullOrEmpty(value))
            value = doc.Linetypes.GetUnusedLinetypeName();
        }
        if (!SetProperty(value, ref m_name))
          return;

        LineType.Name = m_name.Trim();
        ModifyLinetype();
        // LineType is notified as well because its Name just changed.
        RaisePropertyChanged(nameof(LineType));
      }
    }

    string m_pattern;
    public string Pattern
    {
      get { return m_pattern; }
      set
      {
        if (!SetProperty(value, ref m_pattern))
          return;
        ModifyLinetype();
      }
    }

    /// <summary>
    /// Updates the pattern text box without calling <see cref="ModifyLinetype"/> (e.g. after <see cref="LinetypeTempItem.LineType"/> sync).
    /// </summary>
    public void SetPatternDisplayOnly(string pattern)
    {
      // Ordinal comparison skips the notification when the text is identical.
      if (string.Equals(m_pattern, pattern, StringComparison.Ordinal))
        return;
      m_pattern = pattern;
      RaisePropertyChanged(nameof(Pattern));
    }

    private bool m_can_delete;
    public bool CanDelete
    {
      get { return m_can_delete; }
      set { SetProperty(value, ref m_can_delete); }
    }

    public bool IsReference { get; set; }

    /// <summary>
    /// Picks the highlighted delete icon when the row can be deleted, otherwise the gray one, at 16
    /// by 16.
    /// </summary>
    public Image DeleteImage => Assets.Rhino.Eto.Icons.TryGet(CanDelete ? ResourceIds.Svg_namedItemDeleteHotSvg : ResourceIds.Svg_namedItemDeleteGraySvg, new Size(16, 16));

    int m_selected_pattern_unit_index;
    public int SelectedPatternUnitIndex
    {
      get { return m_selected_pattern_unit_index; }
      set
      {
        if (!SetProperty(value, ref m_selected_pattern_unit_index))
          return;
        // Changing the unit choice rewrites Pattern into the new unit, and that Pattern assignment
        // triggers ModifyLinetype.
        ConvertPatternToCurrentUiInchOrMmFormat();
      }
    }

    int m_selected_cap_style_index;
    public int SelectedCapStyleIndex
    {
      get { return m_selected_cap_style_index; }
      set
      {
        if (!SetProperty(value, ref m_selected_cap_style_index))
          return;
        SetLinetypeCapStyle();
        ModifyLinetype();
      }
    }

    int m_selected_join_style_index;
    public int SelectedJoinStyleIndex
    {
      get { return m_selected_join_style_index; }
      set
      {
        if (!SetProperty(value, ref m_selected_join_style_index))
          return;
        SetLinetypeJoinStyle();
        ModifyLinetype();
      }
    }

    public UnitSystem WidthUnitSystem { get; set; }

    int m_selected_width_unit_index;
    public int SelectedWidthUnitIndex
    {
      get { return m_selected_width_unit_index; }
      set
      {
        if (!SetProperty(value, ref m_selected_width_unit_index))
          return;
        SetLinetypeWidthUnits();
        ModifyLinetype();
      }
    }

    bool m_is_millimeter;
    public bool IsMillimeter
    {
      get { return m_is_millimeter; }
      set { SetProperty(value, ref m_is_millimeter); }
    }
    public int BlockUsage { get; set; } //!< number of blocks that use this linetype.
    public int ObjectUsage { get; set; } //!< number of objects that directly use this linetype.
    public int LayerUsage { get; set; } //!< number of layers that use this linetype.

    /// <summary>
    /// Icons shown in the usage column; UsageIndex chooses between them.
    /// </summary>
    private readonly Image m_linetype_in_use_selected = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_contentInUseSelectedSvg, new System.Drawing.Size(16, 16).ToEto());
    private readonly Image m_linetype_in_use = Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_contentInUseSvg, new System.Drawing.Size(16, 16).ToEto());
    string m_tool_tip;
    public string ToolTip
    {
      get { return m_tool_tip; }
      set { SetProperty(value, ref m_tool_tip); }
    }

    Image m_usage;
    public Image Usage
    {
      get { return m_usage; }
      set { SetProperty(value, ref m_usage); }
    }

    int m_usage_index;
    public int UsageIndex
    {
      get { return m_usage_index; }
      set
      {
        // Index 0 clears the icon, 1 shows the in-use icon and 2 the selected in-use icon; any
        // other value keeps the current image while still storing the index.
        m_usage_index = value;
        Usage = value switch
        {
          0 => null,
          1 => m_linetype_in_use,
          2 => m_linetype_in_use_selected,
          _ => Usage
        };
      }
    }
    /// <summary>
    /// Rewrites the comma-separated pattern into the unit chosen by SelectedPatternUnitIndex, 0 for
    /// millimeters and otherwise inches, and records that unit in IsMillimeter. With inches shown
    /// and millimeters chosen, 0.5 becomes 12.7 at two decimals. Choosing inches multiplies by the
    /// millimeter-to-inch scale at four decimals, so 12.7 becomes 0.5.
    /// </summary>
    private void ConvertPatternToCurrentUiInchOrMmFormat()
    {
      try
      {
        var ls_pattern = Pattern.Split(',');
        var convert_pattern = string.Empty;
        var prev_is_mm = IsMillimeter;
        foreach (var seg in ls_pattern)
        {
          // Segments that do not parse are dropped from the rewritten pattern; NumberStyles.Number
          // allows the space left after each comma.
          if (double.TryParse(seg, NumberStyles.Number, CultureInfo.InvariantCulture, out var num))
          {
            if (SelectedPatternUnitIndex == 0) /* mm */
            {
              if (!prev_is_mm) // prev is inch → convert to mm
              {
                var convert_value = RhinoMath.UnitScale(UnitSystem.Inches, UnitSystem.Millimeters);
                var display = Localization.FormatNumber(num * convert_value, UnitSystem.Inches, DistanceDisplayMode.Decimal, 2);
                convert_pattern += display + ", ";
                IsMillimeter = true;
              }
              else // prev is millimeter
              {
                var display = Localization.FormatNumber(num, UnitSystem.Millimeters, DistanceDisplayMode.Decimal, 2);
                convert_pattern += display + ", ";
                IsMillimeter = true;
              }
            }
            else // inch is selected → convert to inch
            {
              var convert_value = RhinoMath.UnitScale(UnitSystem.Millimeters, UnitSystem.Inches);
              var display = Localization.FormatNumber(num * convert_value, UnitSystem.Inches, DistanceDisplayMode.Decimal, 4);
              convert_pattern += display + ", ";
              IsMillimeter = false;
            }
          }
        }
        // Removes the trailing comma and space; when no segment parsed, this throws, the catch
        // reports it and Pattern keeps its old text.
        convert_pattern = convert_pattern.Substring(0, convert_pattern.Length - 2);
        Pattern = convert_pattern;
      }
      catch (Exception e)
      {
        HostUtils.DebugString("Exception caught during linetype ConvertPatternToCurrentUiInchOrMmFormat");
        HostUtils.ExceptionReport(e);
      }
    }

    /// <summary>
    /// Maps the linetype's width unit to combo index 0 to 5, and any other unit falls back to 0,
    /// the same as None. SetLinetypeWidthUnits is the inverse, so during loading it writes the same
    /// unit back while ModifyLinetype returns under m_setup.
    /// </summary>
    private void GetWidthUnits()
    {
      switch (LineType.WidthUnits)
      {
        case UnitSystem.None:
          SelectedWidthUnitIndex = 0;
          break;
        case UnitSystem.Unset:
          SelectedWidthUnitIndex = 1;
          break;
        case UnitSystem.Millimeters:
          SelectedWidthUnitIndex = 2;
          break;
        case UnitSystem.Meters:
          SelectedWidthUnitIndex = 3;
          break;
        case UnitSystem.Inches:
          SelectedWidthUnitIndex = 4;
          break;
        case UnitSystem.Feet:
          SelectedWidthUnitIndex = 5;
          break;
        default:
          SelectedWidthUnitIndex = 0;
          break;
      }
    }

    void SetLinetypeWidthUnits()
    {
      switch (SelectedWidthUnitIndex)
      {
        case 0:
          LineType.WidthUnits = UnitSystem.None;
          break;
        case 1:
          LineType.WidthUnits = UnitSystem.Unset;
          break;
        case 2:
          LineType.WidthUnits = UnitSystem.Millimeters;
          break;
        case 3:
          LineType.WidthUnits = UnitSystem.Meters;
          break;
        case 4:
          LineType.WidthUnits = UnitSystem.Inches;
          break;
        case 5:
          LineType.WidthUnits = UnitSystem.Feet;
          break;
        default:
          LineType.WidthUnits = UnitSystem.None;
          break;
      }
    }

    /// <summary>
    /// Unknown cap styles return without touching the index, so the combo keeps its previous
    /// choice; indices 0, 1 and 2 mean Round, Flat and Square, mirrored by SetLinetypeCapStyle.
    /// </summary>
    void GetLinetypeCapStyleIndex()
    {
      switch (LineType.LineCapStyle)
      {
        default:
          return;
        case LineCapStyle.Round:
          SelectedCapStyleIndex = 0;
          return;
        case LineCapStyle.Flat:
          SelectedCapStyleIndex = 1;
          return;
        case LineCapStyle.Square:
          SelectedCapStyleIndex = 2;
          return;
      }
    }

    void SetLinetypeCapStyle()
    {
      switch (SelectedCapStyleIndex)
      {
        default:
          return;
        case 0:
          LineType.LineCapStyle = LineCapStyle.Round;
          return;
        case 1:
          LineType.LineCapStyle = LineCapStyle.Flat;
          return;
        case 2:
          LineType.LineCapStyle = LineCapStyle.Square;
          return;
      }
    }

    /// <summary>
    /// Same pattern as the cap style: indices 0, 1 and 2 mean Round, Miter and Bevel, and unknown
    /// join styles leave the index unchanged.
    /// </summary>
    void GetLinetypeJoinStyle()
    {
      switch (LineType.LineJoinStyle)
      {
        default:
          return;
        case LineJoinStyle.Round:
          SelectedJoinStyleIndex = 0;
          return;
        case LineJoinStyle.Miter:
          SelectedJoinStyleIndex = 1;
          return;
        case LineJoinStyle.Bevel:
          SelectedJoinStyleIndex = 2;
          return;
      }
    }

    private void SetLinetypeJoinStyle()
    {
      switch (SelectedJoinStyleIndex)
      {
        default:
          return;
        case 0:
          LineType.LineJoinStyle = LineJoinStyle.Round;
          return;
        case 1:
          LineType.LineJoinStyle = LineJoinStyle.Miter;
          return;
        case 2:
          LineType.LineJoinStyle = LineJoinStyle.Bevel;
          return;
      }
    }

    /// <summary>
    /// Applies the taper fields to the held linetype when enabled, using Width as the start width
    /// and (TaperPosition, TaperWidth) as the middle point; otherwise removes any taper.
    /// </summary>
    private void SetLinetypeTaper()
    {
      if (TaperEnabled)
      {
        LineType.SetTaper(Width, new Point2d(TaperPosition, TaperWidth), TaperEndWidth);
        return;
      }
      LineType.RemoveTaper();
    }

    /// <summary>
    /// Reads a three-point taper, taking position and width from the middle point and the end width
    /// from the last point's Y. Any other point count returns false and leaves the defaults 0.5, 1
    /// and the linetype's width.
    /// </summary>
    bool GetTaperPoints(Linetype lt, out double midPointParameter, out double midPointWidth, out double endWidth)
    {
      midPointParameter = 0.5;
      midPointWidth = 1;
      endWidth = lt.Width;
      var points = lt.GetTaperPoints();
      var count = points.Length;
      if (count == 0)
        return false; // non-taper line type.
      if (count != 3)
        return false; // should never happen

      midPointParameter = points[1].X;
      midPointWidth = points[1].Y;
      endWidth = points[2].Y;

      return true;
    }

    /// <summary>
    /// Pushes the dialog state to the document by replacing the linetype at the same index with an
    /// edited duplicate.
    /// </summary>
    private void ModifyLinetype()
    {
      if(m_setup)
        return;

      // Static guard raised below while the document is modified, so changes arriving during that
      // modification do not start a second edit.
      if (LinetypesCommandPanel.SetupMode)
        return;

      var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentRuntimeSerial);
      if (doc == null)
        return;

      // 1. get the linetype from document and duplicate it
      var old_lt = doc.Linetypes.FindIndex(LineType.LinetypeIndex);
      if (old_lt == null)
        return;
      // Reference, system and pattern-locked linetypes are never written back.
      if (!CanDelete)
        return;
      
      var document_lt = old_lt.DuplicateLinetype();
      if (document_lt == null)
        return;
      
      // 2. copy properties from this item to the new linetype
      var dialogItemLt = LineType;
      if (dialogItemLt == null)
        return;
      document_lt.Name = dialogItemLt.Name;
      
      // setup pattern, width, width unit, caps, taper, etc
      SetLinetypePatternSegments(document_lt);
      if (!document_lt.IsValid)
        return;
      
      document_lt.LineCapStyle = dialogItemLt.LineCapStyle;
      document_lt.LineJoinStyle = dialogItemLt.LineJoinStyle;
      document_lt.WidthUnits = dialogItemLt.WidthUnits;
      document_lt.Width = dialogItemLt.Width;
      
      if (TaperEnabled)
        document_lt.SetTaper(Width, new Point2d(TaperPosition, TaperWidth), TaperEndWidth);
      else
        document_lt.RemoveTaper();
      
      document_lt.AlwaysModelDistances = dialogItemLt.AlwaysModelDistances;

      document_lt.ShapeSpacing = dialogItemLt.ShapeSpacing;
      document_lt.ShapeLocalOffset = dialogItemLt.ShapeLocalOffset;
      // The gap copied here stands unless ApplyShapesToLinetype rebuilds shapes and recomputes it.
      document_lt.ShapeGap = dialogItemLt.ShapeGap;

      ApplyShapesToLinetype(doc, document_lt);

      // write back it to the dialogItemLt for save
      m_line_type = document_lt;

      // The item now holds the duplicate through the field, so the LineType setter does not reload
      // the UI fields; SetupMode stays raised across Modify and Redraw so re-entrant edits return
      // early.
      LinetypesCommandPanel.SetupMode = true;
      if (SuppressUndoRecord)
      {
        doc.Linetypes.Modify(document_lt, m_line_type.LinetypeIndex, true);
      }
      else
      {
        // The using declaration disposes the undo record at the end of this block, so the Modify
        // call happens inside the Edit Linetypes record.
        using var undoRecord = new RhinoDocUndoRecord(doc, Localization.LocalizeString("Edit Linetypes", 3375));
        doc.Linetypes.Modify(document_lt, m_line_type.LinetypeIndex, true);
      }

      doc.Views.Redraw();
      LinetypesCommandPanel.SetupMode = false;
      if (!SuppressLinetypeChangedBroadcast)
        LinetypesCommandPanelViewModel.LinetypeChanged(this, null);
    }

    /// <summary>
    /// When set, linetype edits are applied without a <see cref="RhinoDocUndoRecord"/>.
    /// </summary>
    public static bool SuppressUndoRecord { get; set; }

    /// <summary>
    /// When set, ModifyLinetype skips the LinetypeChanged notification; like SuppressUndoRecord it
    /// is static and affects every item.
    /// </summary>
    public static bool SuppressLinetypeChangedBroadcast { get; set; }

    /// <summary>
    /// Turns Pattern into comma-separated numbers in millimeters. An empty pattern becomes 1.00;
    /// with ConvertRequired each number is treated as inches and multiplied by 25.4, so 0.5 becomes
    /// 12.7, otherwise it is only reformatted to two decimals. Unparsable segments are dropped, and
    /// if nothing survives the method falls back to Pattern, then to 1.0.
    /// </summary>
    private string ParsePatternStringInMm()
    {
      var pattern = Pattern;
      if (string.IsNullOrEmpty(pattern))
        pattern = "1.00";
      var ls_pattern = pattern.Split(',');
      var parsed_pattern = string.Empty;

      foreach (var seg in ls_pattern)
      {
        if (double.TryParse(seg, NumberStyles.Number, CultureInfo.InvariantCulture, out var num))
        {
          var disp_inch_value = Localization.FormatNumber(num * 25.4, UnitSystem.Inches, DistanceDisplayMode.Decimal, 2);
          var disp_mm_value = Localization.FormatNumber(num, UnitSystem.Millimeters, DistanceDisplayMode.Decimal, 2);
          if (ConvertRequired)
            parsed_pattern += disp_inch_value + ", ";
          else
            parsed_pattern += disp_mm_value + ", ";
        }
      }
      parsed_pattern = parsed_pattern.Length > 2 ? parsed_pattern.Substring(0, parsed_pattern.Length - 2) : Pattern;

      if (string.IsNullOrEmpty(parsed_pattern))
        parsed_pattern = "1.0";

      return parsed_pattern;
    }

    /// <summary>
    /// Builds signed segment lengths from the parsed pattern, flipping the sign after every entry,
    /// so 10, 5, 2, 5 becomes 10, -5, 2, -5. The sign also flips for entries that fail to parse,
    /// shifting the signs of those after them.
    /// </summary>
    private void SetLinetypePatternSegments(Linetype lt)
    {
      var ls_pattern = ParsePatternStringInMm().Split(',');
      List<double> lt_pattern = new();
      var sign = 1;
      foreach (var seg in ls_pattern)
      {
        if (double.TryParse(seg, NumberStyles.Number, CultureInfo.InvariantCulture, out var num))
        {
          lt_pattern.Add(num * sign);
        }
        sign *= -1;
      }
      lt.SetSegments(lt_pattern);
      // The held linetype gets the same segments, keeping it in step with the document copy.
      LineType.SetSegments(lt_pattern);
    }
  }
}
