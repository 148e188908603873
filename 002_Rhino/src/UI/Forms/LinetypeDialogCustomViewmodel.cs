/*
 * Backs a custom-linetype editor. It lists the document's linetypes plus any custom linetypes
 * carried by the selected objects, copies the chosen one into a detached Linetype, and exposes its
 * name, pattern, caps, joins, width, taper and units as bindable properties. Picking an entry
 * through SelectedLinetypeIndex duplicates that linetype and spreads its values over the
 * individual properties, and each property setter writes back into the duplicate and then calls
 * UpdateSelectedObjectsCustomLinetype. That method pushes the edited linetype onto every selected
 * object as a custom linetype inside an undo record, or, when there are no objects, reports it
 * through OnLinetypeChanged. The objects' attributes are snapshotted before the first selection is
 * applied so CancelButton can restore them, while AddLinetypeToDocument turns the edit into a
 * document linetype instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.Internal;
using Rhino.UI.ObjectProperties;
using Control = Eto.Forms.Control;

namespace Rhino.UI.Forms
{
  /// <summary>
  /// Most setters below return early when SetProperty returns false, so writing an unchanged value
  /// does not touch the working linetype or the objects.
  /// </summary>
  class LinetypeDialogCustomViewmodel : ViewModel
  {
    /// <summary>
    /// m_setup is raised only around unit-name setup. The list is loaded after it drops, so the
    /// initial selection is already pushed onto the objects, after their original attributes have
    /// been recorded.
    /// </summary>
    public LinetypeDialogCustomViewmodel(RhinoDoc doc, RhinoObject[] selectedObjects)
    {
      m_setup = true;
      SelectedObjects = selectedObjects;

      m_doc = doc;

      SetupUnitNames();

      m_setup = false;

      LoadLineTypeCollection(doc, SelectedObjects);
    }

    /// <summary>
    /// The starting linetype is assigned while m_setup is set, so no change is reported;
    /// LoadLineTypeCollection later puts it at the top of the list and selects it.
    /// </summary>
    public LinetypeDialogCustomViewmodel(RhinoDoc doc, Linetype startingLinetype)
    {
      m_setup = true;
      Linetype = startingLinetype;

      SelectedObjects = null;

      m_doc = doc;

      SetupUnitNames();

      m_setup = false;
      LoadLineTypeCollection(doc, SelectedObjects);

    }

    public void CancelButton()
    {
      // Without objects there is nothing to restore, because edits reach the caller only through
      // OnLinetypeChanged.
      if (SelectedObjects is null) return;
      foreach (var ro in SelectedObjects)
      {
        // Looks up, by object Id, the attribute copy taken in LoadLineTypeCollection before any
        // edit.
        var old_att = this.m_original_object_linetypes.FirstOrDefault(c => c.Key == ro.Id).Value;
        ro.Attributes = old_att;
        ro.CommitChanges();
      }
    }



    public bool AddToDocument
    {
      get => m_add_to_document;
      set => SetProperty(value, ref m_add_to_document);
    }
    public void AddLinetypeToDocument()
    {
      if (Linetype is null) return;
      if (!Linetype.IsValid) return;
      // An invalid name, or one already in the linetype table, is replaced by a numbered copy
      // name; for example, an existing Dashed becomes Dashed 01.
      if (!ModelComponent.IsValidComponentName(Linetype.Name) || m_doc.Linetypes.Find(Linetype.Name) >= 0)
      {
        Linetype.Name = GetLinetypeCopiesName(Linetype.Name);
      }
      // Add returns the new table index, which the objects then reference directly.
      var new_lt_index = m_doc.Linetypes.Add(Linetype);
      if (SelectedObjects is null) return;
      foreach (RhinoObject ro in SelectedObjects)
      {
        var new_att = ro.Attributes.Duplicate();
        new_att.LinetypeIndex = new_lt_index;
        new_att.LinetypeSource = ObjectLinetypeSource.LinetypeFromObject;
        // The objects switch from carrying the edit as a custom linetype to using the shared table
        // entry, so the custom copy is removed.
        new_att.RemoveCustomLinetype();
        ro.Attributes = new_att;
        ro.CommitChanges();
        m_doc.Objects.ModifyAttributes(ro, new_att, true);
      }
    }

    public void CopyLinetype(Eto.Forms.Control owner)
    {
      // Shows the linetype picker modally over owner.
      var linetypePicker1 = new LineTypeDialog(null, null, m_doc, -1);
      if (linetypePicker1.ShowModal(owner))
      {
        RhinoApp.WriteLine($"{linetypePicker1.SelectedLineTypeId}");

        var lt_index = m_doc.Linetypes.Find(linetypePicker1.SelectedLineTypeId, true);
        // Maps the picked table index to its position in LineTypeCollection. If nothing matches,
        // IndexOf receives null and returns -1, and the selection stays as it was.
        var lt_item = LineTypeCollection.FirstOrDefault(c => c.Linetype.Index == lt_index);
        var lt_Linetype = LineTypeCollection.IndexOf(lt_item);
        if (lt_Linetype >= 0) 
          SelectedLinetypeIndex = lt_Linetype;
      }
    }

    public RhinoObject[] SelectedObjects { get; set; }
    public List<ObjectPropertySourceItem> LineTypeCollection
    {
      get => m_line_type_collection;
      set => SetProperty(value, ref m_line_type_collection);
    }

    /// <summary>
    /// Selecting an entry reloads every edit property from a fresh copy of that linetype. The
    /// SetProperty result is not checked, so reselecting the same index still reloads.
    /// </summary>
    public int SelectedLinetypeIndex
    {
      get => m_selected_linetype_index;
      set
      {
        SetProperty(value, ref m_selected_linetype_index);
        // While this flag is set, the many setter calls inside GetLinetypeProperties do not fire
        // OnLinetypeChanged. The single update afterwards reports the finished result.
        m_loading_selection = true;
        GetLinetypeProperties();
        m_loading_selection = false;
        UpdateSelectedObjectsCustomLinetype();
      }
    }

    public Linetype Linetype
    {
      get => m_linetype;
      set
      {
        if (SetProperty(value, ref m_linetype)) return;
        UpdateSelectedObjectsCustomLinetype();
      }
    }

    public string Name
    {
      get => m_name;
      set
      {
        if (!SetProperty(value, ref m_name)) return;

        if (this.Linetype is null) return;

        // The name is written into the working copy only; the document's linetype table is
        // untouched until AddLinetypeToDocument.
        this.Linetype.Name = value;

        UpdateSelectedObjectsCustomLinetype();
      }
    }

    public string PatternString
    {
      get => m_pattern_string;
      set
      {
        if (!SetProperty(value, ref m_pattern_string)) return;

        // Parsing the text rebuilds the working copy's segments before the objects are updated, so
        // they receive the new pattern.
        CreateLinetypePreview();

        UpdateSelectedObjectsCustomLinetype();
      }
    }

    public bool PatternUseMm
    {
      get => m_pattern_use_mm;
      set
      {
        if (!SetProperty(value, ref m_pattern_use_mm)) return;
        // Re-expresses the working copy's pattern in the newly chosen unit. The assignment runs
        // the PatternString setter, which re-derives the segments from that text.
        this.PatternString = Linetype.PatternString(value);
        RaisePropertyChanged(nameof(PatternString));
      }
    }

    public int SelectedCapStyleIndex
    {
      get => m_selected_cap_style_index;
      set
      {
        if (!SetProperty(value, ref m_selected_cap_style_index)) return;

        SetLinetypeCapStyle();
        UpdateSelectedObjectsCustomLinetype();
      }
    }

    public int SelectedJoinStyleIndex
    {
      get => m_selected_join_style_index;
      set
      {
        if (!SetProperty(value, ref m_selected_join_style_index)) return;

        SetLinetypeJoinStyle();
        UpdateSelectedObjectsCustomLinetype();
      }
    }

    public int SelectedWidthUnitIndex
    {
      get => m_selected_width_unit_index;
      set
      {
        if (!SetProperty(value, ref m_selected_width_unit_index)) return;

        SetLinetypeWidthUnits();
        UpdateSelectedObjectsCustomLinetype();
      }
    }

    public double Width
    {
      get => m_width;
      set
      {
        if (!SetProperty(value, ref m_width)) return;

        // SetTaper takes the start width, so the taper is reapplied whenever the width changes.
        Linetype.Width = value;

        SetLinetypeTaper();

        UpdateSelectedObjectsCustomLinetype();
      }
    }

    public bool TaperEnabled
    {
      get => m_taper_enabled;
      set
      {
        if (!SetProperty(value, ref m_taper_enabled)) return;

        SetLinetypeTaper();

        UpdateSelectedObjectsCustomLinetype();
      }
    }

    public double TaperPosition
    {
      get => m_taper_position;
      set
      {
        if (!SetProperty(value, ref m_taper_position)) return;

        SetLinetypeTaper();

        UpdateSelectedObjectsCustomLinetype();
      }
    }

    public double TaperWidth
    {
      get => m_taper_width;
      set
      {
        if (!SetProperty(value, ref m_taper_width)) return;

        SetLinetypeTaper();

        UpdateSelectedObjectsCustomLinetype();
      }
    }

    public double TaperEndWidth
    {
      get => m_taper_end_width;
      set
      {
        if (!SetProperty(value, ref m_taper_end_width)) return;

        SetLinetypeTaper();

        UpdateSelectedObjectsCustomLinetype();
      }
    }

    public bool AlwaysModelDistances
    {
      get => m_always_model_distances;
      set
      {
        if (!SetProperty(value, ref m_always_model_distances)) return;

        Linetype.AlwaysModelDistances = value;

        UpdateSelectedObjectsCustomLinetype();
      }
    }

    /// <summary>
    /// The order matches the index mapping in GetWidthUnits and SetLinetypeWidthUnits: 0 pixels, 1
    /// document units, then millimeter, meter, inch and foot.
    /// </summary>
    public IEnumerable<string> UnitList { get; set; }


    void CreateLinetypePreview()
    {
      SetLinetypePatternSegments();
    }

    void UpdateSelectedObjectsCustomLinetype()
    {
      // During construction nothing is reported or written to objects.
      if (m_setup)
        return;

      // If there are no selected objects, but there is a linetype being used by the linetype combobox
      // we can use the OnLinetypeChanged property to communicate back it was changed. So the old functionality lives on.
      if (SelectedObjects is null && !m_loading_selection)
      {
        // The callback fires only in the no-objects case and never while a selection is being
        // loaded.
        OnLinetypeChanged?.Invoke(Linetype);
      }

      if (SelectedObjects == null)
        return;

      if (!Linetype.IsValid)
        return;

      // All attribute changes for one edit form a single undo step.
      using (new RhinoDocUndoRecord(m_doc, Localization.LocalizeString("Edit Custom Linetype", 3379)))
      {
        foreach (var ro in SelectedObjects)
        {
          var new_att = ro.Attributes.Duplicate();
          new_att.LinetypeSource = ObjectLinetypeSource.LinetypeFromObject;
          // Each object gets the working linetype as its own custom linetype rather than a table
          // reference.
          new_att.SetCustomLinetype(Linetype);

          ro.Attributes = new_att;
          ro.CommitChanges();
          m_doc.Objects.ModifyAttributes(ro, new_att, true);
        }
      }
      m_doc?.Views.Redraw();
    }

    RhinoDoc m_doc;

    public Action<Linetype> OnLinetypeChanged {get; set; }

    /// <summary>
    /// Snapshot of each selected object's attributes, keyed by object Id and taken before the first
    /// edit, that CancelButton restores.
    /// </summary>
    List<KeyValuePair<Guid, ObjectAttributes>> m_original_object_linetypes = new List<KeyValuePair<Guid, ObjectAttributes>>(); 
    /// <summary>
    /// True only while a constructor sets up initial state; it suppresses
    /// UpdateSelectedObjectsCustomLinetype.
    /// </summary>
    readonly bool m_setup;
    bool m_loading_selection;
    List<ObjectPropertySourceItem> m_line_type_collection = new List<ObjectPropertySourceItem>();
    Linetype m_linetype;
    string m_name;
    int m_selected_cap_style_index;
    int m_selected_join_style_index;
    int m_selected_width_unit_index;
    double m_width;
    bool m_taper_enabled;
    double m_taper_width;
    double m_taper_end_width;
    double m_taper_position;
    bool m_always_model_distances;
    bool m_pattern_use_mm = true;
    string m_pattern_string;
    int m_selected_linetype_index;
    bool m_add_to_document;
    /// <summary>
    /// Preview bitmaps for custom linetypes, keyed by name and pattern and reused across loads
    /// until disposed.
    /// </summary>
    Dictionary<string, Bitmap> m_linetype_preview_cache;
    /// <summary>
    /// Keys of custom linetypes already inserted into LineTypeCollection, so objects sharing a
    /// custom linetype add it only once.
    /// </summary>
    HashSet<string> m_added_linetype_keys;
    /// <summary>
    /// Builds the list with the custom linetypes from objects (or the starting linetype) at the
    /// front, then Continuous, then the remaining usable table linetypes sorted by name, and
    /// finally picks a starting selection.
    /// </summary>
    void LoadLineTypeCollection(RhinoDoc doc, RhinoObject[] selectedObjects)
    {
      // Continuous is looked up by name below, so an empty table is first filled with the
      // defaults.
      if (doc.Linetypes.Count == 0)
        doc.Linetypes.LoadDefaultLinetypes();

      LineTypeCollection = new List<ObjectPropertySourceItem>();

      var continuous_lt = doc.Linetypes.FindName("Continuous");
      var continuous_bitmap = BitmapHelpers.GetLinetypePreview(new Size(200, 16), continuous_lt);
      LineTypeCollection.Add(new ObjectPropertySourceItem() { Linetype = continuous_lt, Image = continuous_bitmap });

      var lt_to_add = new List<ObjectPropertySourceItem>();
      // Deleted and reference linetypes are left out.
      foreach (var lt in doc.Linetypes.Where(c => !c.IsDeleted && !c.IsReference).ToList())
      {
        var lt_bitmap = BitmapHelpers.GetLinetypePreview(new Size(200, 16), lt);
        lt_to_add.Add(new ObjectPropertySourceItem() { Linetype = lt, Image = lt_bitmap });
      }
      LineTypeCollection.AddRange(lt_to_add.OrderBy(c => c.Linetype.Name));

      if (selectedObjects is null)
      {
        if (this.Linetype is null)
        {
          SelectedLinetypeIndex = 0;
          return;
        }
        var linetype_bitmap = BitmapHelpers.GetLinetypePreview(new Size(200, 16), Linetype);
        LineTypeCollection.Insert(0, new ObjectPropertySourceItem() { Image = linetype_bitmap, Linetype = Linetype });
        SelectedLinetypeIndex = 0;
        return;
      }


      // The snapshot must be taken before SelectedLinetypeIndex is set below, since that
      // assignment already applies a linetype to the objects.
      this.m_original_object_linetypes = new List<KeyValuePair<Guid, ObjectAttributes>>();
      if (m_linetype_preview_cache == null)
        m_linetype_preview_cache = new Dictionary<string, Bitmap>(StringComparer.Ordinal);
      if (m_added_linetype_keys == null)
        m_added_linetype_keys = new HashSet<string>(StringComparer.Ordinal);
      foreach (var ro in selectedObjects)
      {
        try
        {
          this.m_original_object_linetypes.Add(new KeyValuePair<Guid, ObjectAttributes>(ro.Id, ro.Attributes.Duplicate()));

          var custom_linetype = ro.Attributes.GetCustomLinetype();
          if (custom_linetype is null) continue;

          // The key is the name, a bar and the pattern string, with a null name counting as empty.
          var key = (custom_linetype.Name ?? string.Empty) + "|" + custom_linetype.PatternString(true).ToString(CultureInfo.InvariantCulture);
          // HashSet.Add returns false for a key already present, so duplicates are skipped.
          if (!m_added_linetype_keys.Add(key)) continue;

          if (!m_linetype_preview_cache.TryGetValue(key, out var preview) || preview == null)
          {
            preview = BitmapHelpers.GetLinetypePreview(new Size(200, 16), custom_linetype);
            m_linetype_preview_cache[key] = preview;
          }
          // Inserting at 0 puts each new custom linetype before the earlier ones, so the last
          // distinct one found ends up first.
          LineTypeCollection.Insert(0, new ObjectPropertySourceItem() { Linetype = custom_linetype, Image = preview });
        }
        catch { }
      }

      // If the first object has a custom linetype, entry 0 (the most recently inserted custom
      // linetype) is selected. Otherwise its table linetype is selected when its source is the
      // object itself, and entry 0 in every other case.
      if (selectedObjects.FirstOrDefault()?.Attributes.GetCustomLinetype() == null)
      {
        var first_ro = selectedObjects.FirstOrDefault();
        if (first_ro is null) return;
        var first_index = first_ro.Attributes.LinetypeIndex;
        if (first_ro.Attributes.LinetypeSource == ObjectLinetypeSource.LinetypeFromObject)
        {
          var first_lt = m_doc.Linetypes.FindIndex(first_index);
          var first_lt_item = LineTypeCollection.FirstOrDefault(c => c.Linetype.Index == first_index);
          var first_lt_index = LineTypeCollection.IndexOf(first_lt_item);
          // Falls back to 0 when the object's table index is not in the list.
          SelectedLinetypeIndex = first_lt_index >= 0 ? first_lt_index : 0;
        }
        else
        {
          SelectedLinetypeIndex = 0;
        }
      }
      else
        SelectedLinetypeIndex = 0;
    }

    /// <summary>
    /// Disposes the cached bitmaps and drops both the cache and the key set, so the next load
    /// creates them anew and adds every custom linetype again.
    /// </summary>
    public void DisposeLinetypePreviews()
    {
      if (m_linetype_preview_cache != null)
      {
        foreach (var kv in m_linetype_preview_cache)
        {
          if (kv.Value != null)
            kv.Value.Dispose();
        }
      }

      m_linetype_preview_cache = null;
      m_added_linetype_keys = null;
    }

    /// <summary>
    /// Builds the same key as the one built inline in LoadLineTypeCollection.
    /// </summary>
    static string GetLinetypeKey(Linetype lt)
    {
      string name = lt.Name;
      if (name == null) name = string.Empty;

      string seg = lt.PatternString(true);
      string pattern = seg.ToString(CultureInfo.InvariantCulture);

      return name + "|" + pattern;
    }

    /// <summary>
    /// Does the same work as DisposeLinetypePreviews.
    /// </summary>
    void ClearLinetypePreviewCache()
    {
      if (m_linetype_preview_cache != null)
      {
        foreach (var kvp in m_linetype_preview_cache)
        {
          if (kvp.Value != null)
            kvp.Value.Dispose();
        }
      }
      m_linetype_preview_cache = null;
      m_added_linetype_keys = null;
    }

    /// <summary>
    /// Repeats the object loop of LoadLineTypeCollection, including the reset of the attribute
    /// snapshot, but writes exceptions to the console instead of ignoring them.
    /// </summary>
    void AddSelectedObjectCustomLinetypes(IEnumerable<RhinoObject> selectedObjects)
    {
      this.m_original_object_linetypes = new List<KeyValuePair<Guid, ObjectAttributes>>();

      if (m_linetype_preview_cache == null)
        m_linetype_preview_cache = new Dictionary<string, Bitmap>(StringComparer.Ordinal);
      if (m_added_linetype_keys == null)
        m_added_linetype_keys = new HashSet<string>(StringComparer.Ordinal);

      foreach (var ro in selectedObjects)
      {
        try
        {
          // Keep a record of the existing linetypes.
          m_original_object_linetypes.Add(new KeyValuePair<Guid, ObjectAttributes>(ro.Id, ro.Attributes.Duplicate()));

          Linetype lt = ro.Attributes.GetCustomLinetype();
          if (lt is null) continue;

          // Dedup key uses name + full pattern
          string key = GetLinetypeKey(lt);
          if (!m_added_linetype_keys.Add(key)) continue;

          if (!m_linetype_preview_cache.TryGetValue(key, out Bitmap img) || img == null)
          {
            img = BitmapHelpers.GetLinetypePreview(new Size(200, 16), lt);
            m_linetype_preview_cache[key] = img;
          }

          LineTypeCollection.Insert(0, new ObjectPropertySourceItem { Linetype = lt, Image = img });
        }
        catch (Exception e)
        {
          Console.WriteLine(e);
        }
      }
    }

    void SetupUnitNames()
    {
      // Without a document, UnitList stays null.
      if (m_doc is null)
        return;
      var document_string = Localization.LocalizeString("Document", 2475);
      var doc_unit = m_doc.ModelUnits;
      // The document entry carries the model unit's display name in parentheses.
      var document_string2 = $"{document_string} ({doc_unit.DisplayName})";

      UnitList = new List<string>()
      {
        Localization.LocalizeString("Pixels", 2474),
        document_string2,
        Localization.LocalizeString("Millimeter", 1530),
        Localization.LocalizeString("Meter", 1535),
        Localization.LocalizeString("Inch", 1536),
        Localization.LocalizeString("Foot", 1709),
      };
    }

    /// <summary>
    /// Splits the current text on commas and rewrites each number with two decimals. With
    /// PatternUseMm set the values are kept as they are; otherwise each is multiplied by 25.4. For
    /// example, 10,5 in mm mode yields 10 and 5 formatted with two decimals.
    /// </summary>
    string ParsePatternStringInMm()
    {
      var temp_pattern_string = PatternString;

      if (string.IsNullOrEmpty(temp_pattern_string))
      {
        // An empty pattern is treated as a single segment of 1.
        temp_pattern_string = "1.00";
      }

      var pattern_splits = temp_pattern_string.Split(new char[] { ',' });
      var mm_convert_string = string.Empty;

      foreach (var mm_split in pattern_splits)
      {
        // Tokens that fail to parse under en-US rules are dropped.
        if (double.TryParse(mm_split, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out var val))
        {
          var pattern_mm_string = Localization.FormatNumber(val * 25.4, UnitSystem.Inches, DistanceDisplayMode.Decimal, 2, false);
          var pattern_mm_string2 = Localization.FormatNumber(val, UnitSystem.Millimeters, DistanceDisplayMode.Decimal, 2, false);
          if (!PatternUseMm)
          {
            mm_convert_string += $"{pattern_mm_string}, ";
          }
          else
          {
            mm_convert_string += $"{pattern_mm_string2}, ";
          }
        }

      }

      // Strips the trailing comma and space. If nothing parsed, it falls back to the working
      // copy's pattern string, and then to 1.0.
      mm_convert_string = mm_convert_string.Length > 2 ? mm_convert_string.Substring(0, mm_convert_string.Length - 2) : Linetype.PatternString(true);

      if (string.IsNullOrEmpty(mm_convert_string))
      {
        mm_convert_string = "1.0";
      }

      return mm_convert_string;
    }

    /// <summary>
    /// Turns the text into signed segment lengths, alternately positive and negative, and returns
    /// the result of SetSegments.
    /// </summary>
    bool SetLinetypePatternSegments()
    {
      var patterns = ParsePatternStringInMm();
      var pattern_splits = patterns.Split(new char[] { ',' });

      var all_pattern_splits = new List<double>();

      var offset = 1;

      foreach (var pattern_split in pattern_splits)
      {
        if (double.TryParse(pattern_split, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out var val))
        {
          all_pattern_splits.Add(val * offset);
        }

        // The sign flips for every token, parsed or not, so an unreadable entry still shifts the
        // alternation; for example, 10, 5, 2, 5 becomes 10, -5, 2, -5.
        offset = -offset;
      }

      return Linetype.SetSegments(all_pattern_splits);
    }

    // We do not want to affect the linetype in the document and we rely
    // on the user accepting the new linetype to commit any changes.
    Linetype DuplicateLinetype(ref Linetype lt)
    {
      var duplicate_linetype = new Linetype();
      duplicate_linetype.Name = lt.Name;
      // Unless the index equals this constant, the copy receives a numbered name so it does not
      // share the name of the linetype it came from.
      if (lt.Index != -2147483647)
      {
        duplicate_linetype.Name = GetLinetypeCopiesName(duplicate_linetype.Name);
      }
      duplicate_linetype.LineCapStyle = lt.LineCapStyle;
      duplicate_linetype.LineJoinStyle = lt.LineJoinStyle;
      duplicate_linetype.Width = lt.Width;
      duplicate_linetype.WidthUnits = lt.WidthUnits;

      var segment_count = lt.SegmentCount;
      var all_segments = new List<double>();
      for (var i = 0; i < segment_count; i++)
      {
        lt.GetSegment(i, out var len, out var dark);

        // Gaps are stored as negative lengths, the same sign convention that
        // SetLinetypePatternSegments produces.
        if (!dark)
          len *= -1.0;

        all_segments.Add(len);
      }

      duplicate_linetype.SetSegments(all_segments);

      // The taper is copied only when the source has exactly three taper points.
      if (GetTaperPoints(lt, out var midPointParam, out var midPointWidth, out var endWidth))
      {
        duplicate_linetype.SetTaper(lt.Width, new Point2d(midPointParam, midPointWidth), endWidth);
      }
      else
      {
        duplicate_linetype.RemoveTaper();
      }

      duplicate_linetype.AlwaysModelDistances = lt.AlwaysModelDistances;
      duplicate_linetype.CommitChanges();

      return duplicate_linetype;
    }

    void GetLinetypeProperties()
    {
      // Assigning Linetype first makes every following setter write into the new copy.
      var lt = LineTypeCollection[SelectedLinetypeIndex]?.Linetype;
      if (lt is null) return;
      Linetype = DuplicateLinetype(ref lt);

      Name = Linetype.Name;
      GetLinetypeCapStyleIndex();
      GetLinetypeJoinStyle();

      // This setter rebuilds the copy's segments from the text, in the current unit mode.
      PatternString = Linetype.PatternString(PatternUseMm);

      TaperEnabled = GetTaperPoints(Linetype, out var midPointParam, out var midPointWidth, out var endWidth);
      TaperPosition = midPointParam;
      TaperWidth = midPointWidth;
      TaperEndWidth = endWidth;
      AlwaysModelDistances = Linetype.AlwaysModelDistances;


      // Width comes after the taper values, and its setter reapplies the taper with the new width.
      Width = Linetype.Width;

      GetWidthUnits();
    }

    /// <summary>
    /// Returns the first free name of the form base followed by a space and a two-digit counter.
    /// </summary>
    string GetLinetypeCopiesName(string lt)
    {
      if (!ModelComponent.IsValidComponentName(lt))
      {
        return m_doc.Linetypes.GetUnusedLinetypeName();
      }
      // This pattern matches " ##" at the end of a string where ## are digits.
      var pattern = new Regex(@" \d+$");
      // Strips an existing trailing number, so copies of Dashed 02 become Dashed 01 or Dashed 03
      // rather than Dashed 02 01.
      string baseName = pattern.Replace(lt, String.Empty);

      int copyNumber = 1;
      string candidateName;
      for (;;)
      {
        // D2 pads the counter to two digits; 100 and above print in full.
        candidateName = string.Format("{0} {1:D2}", baseName, copyNumber);

        // Names are compared case-insensitively, so an existing dashed 01 blocks Dashed 01.
        if (m_doc.Linetypes.Count(c => string.Equals(c.Name, candidateName, StringComparison.InvariantCultureIgnoreCase)) ==
            0)
          if (m_doc.Linetypes.Count(c => string.Equals(c.Name, candidateName, StringComparison.InvariantCultureIgnoreCase)) ==
              0)
            break;

        copyNumber++;
      }

      return candidateName;
    }


    void GetWidthUnits()
    {
      // Inverse of SetLinetypeWidthUnits; unknown units fall back to index 0.
      switch (Linetype.WidthUnits)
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

        // Out-of-range indexes map to UnitSystem.None, the pixels entry.
        default:
        case 0:
          Linetype.WidthUnits = UnitSystem.None;
          break;
        case 1:
          Linetype.WidthUnits = UnitSystem.Unset;
          break;
        case 2:
          Linetype.WidthUnits = UnitSystem.Millimeters;
          break;
        case 3:
          Linetype.WidthUnits = UnitSystem.Meters;
          break;
        case 4:
          Linetype.WidthUnits = UnitSystem.Inches;
          break;
        case 5:
          Linetype.WidthUnits = UnitSystem.Feet;
          break;
      }
    }

    void GetLinetypeCapStyleIndex()
    {
      // Unknown cap styles leave the selected index unchanged; 0 is round, 1 flat and 2 square.
      switch (Linetype.LineCapStyle)
      {
        default:
          return;
        case LineCapStyle.Round:
          SelectedCapStyleIndex = 0;
          break;
        case LineCapStyle.Flat:
          SelectedCapStyleIndex = 1;
          break;
        case LineCapStyle.Square:
          SelectedCapStyleIndex = 2;
          break;
      }
    }

    void SetLinetypeCapStyle()
    {
      // Indexes outside 0 to 2 leave the cap style unchanged.
      switch (SelectedCapStyleIndex)
      {
        default:
          return;

        case 0:
          Linetype.LineCapStyle = LineCapStyle.Round;
          break;
        case 1:
          Linetype.LineCapStyle = LineCapStyle.Flat;
          break;
        case 2:
          Linetype.LineCapStyle = LineCapStyle.Square;
          break;

      }
    }

    void GetLinetypeJoinStyle()
    {
      // Unknown join styles leave the selected index unchanged; 0 is round, 1 miter and 2 bevel.
      switch (Linetype.LineJoinStyle)
      {
        default:
          return;
        case LineJoinStyle.Round:
          SelectedJoinStyleIndex = 0;
          break;
        case LineJoinStyle.Miter:
          SelectedJoinStyleIndex = 1;
          break;
        case LineJoinStyle.Bevel:
          SelectedJoinStyleIndex = 2;
          break;
      }
    }

    void SetLinetypeJoinStyle()
    {
      // Indexes outside 0 to 2 leave the join style unchanged.
      switch (SelectedJoinStyleIndex)
      {
        default:
          return;

        case 0:
          Linetype.LineJoinStyle = LineJoinStyle.Round;
          break;
        case 1:
          Linetype.LineJoinStyle = LineJoinStyle.Miter;
          break;
        case 2:
          Linetype.LineJoinStyle = LineJoinStyle.Bevel;
          break;

      }
    }

    void SetLinetypeTaper()
    {
      // Width is the start, TaperPosition and TaperWidth give the middle point, and TaperEndWidth
      // the end.
      if (TaperEnabled)
      {
        Linetype.SetTaper(Width, new Point2d(TaperPosition, TaperWidth), TaperEndWidth);
      }
      else
      {
        Linetype.RemoveTaper();
      }
    }

    bool GetTaperPoints(Linetype lt, out double midPointParameter, out double midPointWidth, out double endWidth)
    {
      // The defaults are a middle point at 0.5 with width 1.0 and an end width equal to the
      // linetype's width, and they are returned even when the result is false.
      midPointParameter = 0.5;
      midPointWidth = 1.0;
      endWidth = lt.Width;

      var taperPts = lt.GetTaperPoints();

      if (taperPts.Length == 0)
        return false;

      // Only a three-point taper is recognized. The middle point's X is its position and its Y the
      // width, and the last point's Y is the end width.
      if (taperPts.Length != 3)
        return false;

      midPointParameter = taperPts[1].X;
      midPointWidth = taperPts[1].Y;
      endWidth = taperPts[2].Y;
      return true;
    }
  }
}
