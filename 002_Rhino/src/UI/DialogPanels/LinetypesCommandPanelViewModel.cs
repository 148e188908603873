using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using static Rhino.PersistentSettings;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Runtime;
using Eto.Forms;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// View model for the LinetypesCommandPanel layout. Exposes the bindable collections and commands used by the panel.
  /// </summary>
  public partial class LinetypesCommandPanelViewModel : ViewModel
  {
    private LinetypeTempItem m_current_line_type_item;
    private IEnumerable<string> m_unit_list;
    private int m_selected_grid_view_index;
    private int m_selected_row;
    private double m_linetype_scale_value;
    private bool m_event_linetype;
    private LengthUnit m_length_units;
    private bool m_units_changed;
    private bool m_pattern_is_millimeter = true;
    private int m_selected_pattern_unit_index;
    private string m_pattern;

    private bool m_name_varies;
    private bool m_pattern_varies;
    private bool m_pattern_units_varies;
    private bool m_cap_style_varies;
    private bool m_join_style_varies;
    private bool m_width_varies;
    private bool m_width_units_varies;
    private bool m_taper_enabled_varies;
    private bool m_taper_position_varies;
    private bool m_taper_width_varies;
    private bool m_taper_end_varies;
    private bool m_scaling_style_varies;
    private bool m_shape_spacing_varies;
    private bool m_shape_gap_padding_varies;
    private bool m_shape_gap_mode_varies;
    private bool m_shape_offset_u_varies;
    private bool m_shape_offset_v_varies;

    private FilterCollection<string> m_cap_style_items;
    private FilterCollection<string> m_join_style_items;
    private FilterCollection<string> m_width_unit_items;
    private FilterCollection<string> m_scaling_style_items;
    private FilterCollection<string> m_shape_gap_mode_items;

    public LinetypeTableEventArgs LinetypeEvent;
    private bool m_reload_linetypes;
    private List<int> m_selected_row_indices = new List<int>();
    private bool m_is_single_selection = true;
    private int m_subscriber_count;

    /// <summary>
    /// Pending pattern edit that is not yet complete and therefore not yet written to the
    /// LinetypeTempItem. It is written by CommitPattern once the edit is committed.
    /// </summary>
    private LinetypeTempItem m_pending_pattern_item;
    private string m_pending_pattern_text;

    /// <summary> Set when the grid should scroll to a newly added linetype. </summary>
    public bool ScrollToLinetype;

    /// <summary>
    /// These are table indices of Modified events collected between idles. A set keeps each one
    /// once.
    /// </summary>
    private readonly HashSet<int> m_modified_linetype_indices = new HashSet<int>();
    /// <summary>
    /// -1 means no linetype was added since the last idle update.
    /// </summary>
    private int m_added_linetype_index = -1;

    public int SortIndex { get; set; } = 2;

    public LinetypesCommandPanelViewModel(RhinoDoc doc)
    {
      // Setup mode is raised for the whole constructor so the property setters below neither
      // persist the pattern unit nor react to linetype table events while the panel is still being
      // built.
      LinetypesCommandPanel.SetupMode = true;

      // Setup the width unit names
      SetupUnitNames();
      // Set the linetype scale value
      LinetypeScaleValue = doc.Linetypes.LinetypeScale;

      // Setup LineType Collection
      LineTypeCollection = new FilterCollection<LinetypeTempItem>();

      // The drop-down lists are built before the linetypes load, because the Varies setters
      // reached during loading refilter these collections.
      BuildDropDownItems();

      // Load the list of linetypes
      ReloadLinetypes(doc);

      // Set the proper pattern unit from the stored RhinoAppSettings value.
      SelectedPatternUnitIndex = RhinoAppSettings.GetInteger("LinetypeUseMM", 0);
      LinetypesCommandPanel.SetupMode = false;
    }

    void BuildDropDownItems()
    {
      // Item order is the index order used by the proxy indices. The "(varies)" entry is always
      // last, so Count - 1 names it while the Varies flag shows it.
      m_cap_style_items = new FilterCollection<string>
      {
        Localization.LocalizeString("Round", 2353),
        Localization.LocalizeString("Flat", 2354),
        Localization.LocalizeString("Square", 2355),
        m_varies_text
      };
      m_join_style_items = new FilterCollection<string>
      {
        Localization.LocalizeString("Round", 2357),
        Localization.LocalizeString("Miter", 2358),
        Localization.LocalizeString("Bevel", 2359),
        m_varies_text
      };
      m_scaling_style_items = new FilterCollection<string>
      {
        Localization.LocalizeString("Layout Units (Drafting)", 2511),
        Localization.LocalizeString("Model Units", 2820),
        m_varies_text
      };
      m_shape_gap_mode_items = new FilterCollection<string>
      {
        Localization.LocalizeString("None", 4464),
        Localization.LocalizeString("Bounding Box", 4465),
        Localization.LocalizeString("Manual", 4466),
        m_varies_text
      };
      // The width units list starts empty and is filled from UnitList, which depends on the
      // document units.
      m_width_unit_items = new FilterCollection<string>();
      RebuildWidthUnitItems();

      // Each filter reads its Varies flag through a delegate at refresh time, so the "(varies)"
      // entry appears only while the matching flag is true.
      ApplyVariesFilter(m_cap_style_items,      () => CapStyleVaries);
      ApplyVariesFilter(m_join_style_items,     () => JoinStyleVaries);
      ApplyVariesFilter(m_scaling_style_items,  () => ScalingStyleVaries);
      ApplyVariesFilter(m_shape_gap_mode_items, () => ShapeGapModeVaries);
      ApplyVariesFilter(m_width_unit_items,     () => WidthUnitsVaries);
    }

    void RebuildWidthUnitItems()
    {
      if (m_width_unit_items == null)
        return;

      // The list is cleared and refilled in place so bound controls keep the same collection
      // instance.
      m_width_unit_items.Clear();

      if (UnitList != null)
      {
        foreach (var unit in UnitList)
          m_width_unit_items.Add(unit);
      }

      // The placeholder is appended after the units so it stays last, matching the Count - 1 rule
      // in ProxySelectedWidthUnitIndex.
      m_width_unit_items.Add(m_varies_text);

      ApplyVariesFilter(m_width_unit_items, () => WidthUnitsVaries);
    }

    void ApplyVariesFilter(FilterCollection<string> collection, Func<bool> getVaries)
    {
      if (collection == null)
        return;

      // Null entries are always hidden. The placeholder passes the filter only while getVaries()
      // returns true, so a single-valued selection never offers "(varies)".
      collection.Filter = item => item != null && (getVaries() || item != m_varies_text);
      // Refresh is needed because changing Filter alone does not reevaluate which items are
      // visible.
      collection.Refresh();
    }

    public FilterCollection<string> CapStyleItems => m_cap_style_items;
    public FilterCollection<string> JoinStyleItems => m_join_style_items;
    public FilterCollection<string> WidthUnitItems => m_width_unit_items;
    public FilterCollection<string> ScalingStyleItems => m_scaling_style_items;
    public FilterCollection<string> ShapeGapModeItems => m_shape_gap_mode_items;

    /// <summary>
    /// Set by UI to commit the in-progress grid cell edit. Invoked before the linetypes are reloaded or
    /// sorted so that an uncommitted value is written to its LinetypeTempItem first.
    /// </summary>
    public Action CommitGridEdit { get; set; }

    /// <summary>
    /// Set by UI to request a repaint of the usage column graphics for every row after a linetype change.
    /// </summary>
    public Action RefreshUsageGraphics { get; set; }

    /// <summary>
    /// Sets up all linetype event handlers.
    /// </summary>
    public void StartEventWatchers()
    {
      // Unit names are rebuilt on every start, even by a nested caller, because the document units
      // may have changed while the panel was hidden.
      SetupUnitNames();

      // Starts and stops are counted. Only the first start subscribes, and only the matching last
      // stop unsubscribes, so nested show and hide calls do not double the handlers.
      if (++m_subscriber_count > 1)
        return;

      // A full reload is forced on the first idle after subscribing, because table changes made
      // while unsubscribed were never recorded.
      m_reload_linetypes = true;
      m_event_linetype = true;

      RhinoApp.Idle += RhinoApp_Idle;

      // Removing before adding keeps exactly one subscription, even if a handler is still attached
      // from an earlier start.
      RhinoDoc.LinetypeTableEvent -= RhinoDoc_LinetypeTableEvent;
      RhinoDoc.LinetypeTableEvent += RhinoDoc_LinetypeTableEvent;

      RhinoDoc.DocumentPropertiesChanged -= RhinoDoc_DocumentPropertiesChanged;
      RhinoDoc.DocumentPropertiesChanged += RhinoDoc_DocumentPropertiesChanged;
    }

    /// <summary> Release the linetype panel event subscriptions. </summary>
    public void StopEventWatchers()
    {
      // The counter never goes below zero, so an extra stop cannot make a later start skip its
      // subscription.
      if (m_subscriber_count > 0)
        m_subscriber_count--;

      if (m_subscriber_count > 0)
        return;

      RhinoDoc.LinetypeTableEvent -= RhinoDoc_LinetypeTableEvent;
      RhinoDoc.DocumentPropertiesChanged -= RhinoDoc_DocumentPropertiesChanged;
      RhinoApp.Idle -= RhinoApp_Idle;
    }

    /// <summary>
    /// Linetype scale and units are document properties: the next idle pass reads them again.
    /// </summary>
    private void RhinoDoc_DocumentPropertiesChanged(object sender, DocumentEventArgs e)
    {
      RhinoApp.Idle -= RhinoApp_Idle;
      RhinoApp.Idle += RhinoApp_Idle;
    }

    private void RhinoApp_Idle(object sender, EventArgs e)
    {
      // The guard keeps this handler from running while a reload or edit is already inside setup
      // mode, and also while it runs itself.
      if (LinetypesCommandPanel.SetupMode)
        return;

      // Setup mode stays on while the panel resynchronizes, so the table events fired by the
      // reload are ignored instead of queueing another idle pass.
      LinetypesCommandPanel.SetupMode = true;

      var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerial);

      if (m_units_changed)
      {
        // Update the available width units based on the current document length unit.
        SetupUnitNames();
        m_units_changed = false;
      }

      if (m_event_linetype)
      {
        // Any change other than Modified (for example an add or delete) shifts indices, so only a
        // full reload keeps rows and linetypes aligned.
        if (m_reload_linetypes)
        {
          // Commit in-progress grid cell edit before the reload resynchronizes the items from the document.
          CommitGridEdit?.Invoke();

          if (doc != null)
            ReloadLinetypes(doc, false);

          // Select a linetype that was just added and scroll the grid to it.
          if (m_added_linetype_index >= 0)
          {
            // The new linetype is found by its table index, because sorting and filtering make its
            // row position unknown.
            var addedItem = LineTypeCollection.FirstOrDefault(c => c?.LineType != null && c.LineType.LinetypeIndex == m_added_linetype_index);
            if (addedItem != null)
            {
              var addedIndex = LineTypeCollection.IndexOf(addedItem);
              // IndexOf gives -1 when the item is missing. ElementAtOrDefault(-1) returns null, so
              // a missing item leaves the selection alone.
              if (LineTypeCollection.ElementAtOrDefault(addedIndex) != null)
              {
                SelectedGridViewIndex = addedIndex;
                SelectedRow = addedIndex;
                // The view reads and clears this flag. It is set only after the row is selected so
                // the scroll targets the new row.
                ScrollToLinetype = true;
              }
            }
          }
        }
        else
        {
          // Only Modified events were recorded, so existing rows are updated in place and the
          // selection and sort order are kept.
          RefreshModifiedLinetypes(doc);
          // Notify the bindings that the shape state of the current linetype may have changed.
          CurrentLinetypeHasShapes = false;
        }

        // The queued state is cleared after the work is done, so events arriving during this pass
        // were already filtered by setup mode and are not replayed.
        m_modified_linetype_indices.Clear();
        m_added_linetype_index = -1;
        m_reload_linetypes = false;
        m_event_linetype = false;

        // Repaint the usage graphics so they show the changed linetypes.
        RefreshUsageGraphics?.Invoke();
      }

      // Set the Linetype Scale value
      if (doc != null && !RhinoMath.EpsilonEquals(doc.Linetypes.LinetypeScale, m_linetype_scale_value, RhinoMath.Epsilon))
      {
        // The field is written directly instead of through LinetypeScaleValue, because that setter
        // would write the scale back to the document inside a new undo record.
        m_linetype_scale_value = doc.Linetypes.LinetypeScale;
        RaisePropertyChanged(nameof(LinetypeScaleValue));
      }

      // Restore the pattern unit from the persisted app setting.
      // Do this AFTER all the panel values have been updated.
      SelectedPatternUnitIndex = RhinoAppSettings.GetInteger("LinetypeUseMM", 0);

      // The handler removes itself, so it runs once per scheduled update. Table events subscribe
      // it again when needed.
      RhinoApp.Idle -= RhinoApp_Idle;
      LinetypesCommandPanel.SetupMode = false;
    }

    /// <summary>
    /// Records linetype table changes and defers the panel update to the next idle.
    /// </summary>
    private void RhinoDoc_LinetypeTableEvent(object sender, LinetypeTableEventArgs e)
    {
      // Table events fire in bulk while a document opens or closes. They are ignored here, and the
      // next start of the watchers reloads everything.
      if (e.Document.IsOpening || e.Document.IsClosing)
        return;

      // Skip changes made by this panel and sorting of the table.
      if (LinetypesCommandPanel.SetupMode
        || e.EventType == LinetypeTableEventType.Sorted)
      {
        return;
      }

      // The unit index is reapplied on each external change so new rows use the persisted pattern
      // unit.
      SelectedPatternUnitIndex = RhinoAppSettings.GetInteger("LinetypeUseMM", 0);

      m_event_linetype = true;
      LinetypeEvent = e;

      // Modified linetypes are refreshed in place, every other change reloads the whole list.
      if (e.EventType == LinetypeTableEventType.Modified)
        m_modified_linetype_indices.Add(e.LinetypeIndex);
      else
      {
        m_reload_linetypes = true;
        if (e.EventType == LinetypeTableEventType.Added)
          m_added_linetype_index = e.LinetypeIndex;
      }

      // update the controls on the next RhinoApp.Idle
      RhinoApp.Idle += RhinoApp_Idle;
    }

    /// <summary>
    /// Re-read only the document linetypes referenced by Modified events, instead of doing a full reload.
    /// </summary>
    private void RefreshModifiedLinetypes(RhinoDoc doc)
    {
      if (doc == null)
        return;

      bool changed = false;
      bool currentChanged = false;

      foreach (var linetypeIndex in m_modified_linetype_indices)
      {
        // A linetype deleted after its Modified event is no longer in the table and is skipped.
        var lt = doc.Linetypes.FindIndex(linetypeIndex);
        if (lt == null)
          continue;

        // The row is matched on the table index, not the row position, because sorting and
        // filtering reorder rows.
        var temp = LineTypeCollection.FirstOrDefault(c => c?.LineType != null && c.LineType.LinetypeIndex == linetypeIndex);
        if (temp == null)
          continue;

        // Only the LineType of the existing temp item is replaced. The row object stays the same,
        // so selection and CurrentLineTypeItem references remain valid.
        temp.LineType = lt;
        changed = true;

        if (ReferenceEquals(temp, CurrentLineTypeItem))
          currentChanged = true;
      }

      if (currentChanged && CurrentLineTypeItem != null)
      {
        // The field is written directly so the Pattern setter's pending-edit and commit logic does
        // not run for a value that came from the document.
        m_pattern = CurrentLineTypeItem.Pattern;
        RaisePropertyChanged(nameof(Pattern));
        RaiseAllProxyPropertyChanged();
      }

      if (changed)
        LinetypeChanged?.Invoke(this, null);
    }

    /// <summary>
    /// The grid controls are bound to this collection.
    /// </summary>
    private FilterCollection<LinetypeTempItem> m_line_type_collection = new FilterCollection<LinetypeTempItem>();

    /// <summary> The bindable view of all linetypes (filtered by <c>FilterText</c>). </summary>
    public FilterCollection<LinetypeTempItem> LineTypeCollection
    {
      get { return m_line_type_collection; }
      set { SetProperty(value, ref m_line_type_collection); }
    }

    /// <summary>
    /// Case-insensitive "contains" filter applied to <c>LineTypeCollection</c>. Setting an empty string clears the filter.
    /// </summary>
    private string m_filter_text = string.Empty;
    public string FilterText
    {
      get { return m_filter_text; }
      set
      {
        // SetProperty returns false for an unchanged value, so typing the same text again does not
        // refilter.
        if (!SetProperty(value, ref m_filter_text))
          return;

        FilterLinetypes();
      }
    }

    /// <summary>
    /// Filters the Linetype Collection by a Lower-Case string value.
    /// </summary>
    private void FilterLinetypes()
    {
      try
      {
        // The filter and the names are both lowered with the current culture, so the match ignores
        // case under the user's locale rules. For example "dash" matches "Dashed".
        string lower_case_filter_text = FilterText.ToLower(CultureInfo.CurrentCulture);
        // The text is captured once outside the lambda, so filtering does not lower the filter
        // text again for each row.
        LineTypeCollection.Filter = filter => filter != null
                                              && filter.Name.ToLower(CultureInfo.CurrentCulture).Contains(lower_case_filter_text);
      }
      catch
      {
        // If setting the filter throws, the view falls back to an unfiltered copy of the current
        // items so the grid still shows every linetype.
        LineTypeCollection = new FilterCollection<LinetypeTempItem>(m_line_type_collection);
      }
      LineTypeCollection.Refresh();
    }

    /// <summary>
    /// The currently selected line type (see SelectedGridViewIndex).
    /// </summary>
    public LinetypeTempItem CurrentLineTypeItem
    {
      get { return m_current_line_type_item; }
      set
      {
        // Controls are refreshed only when the item reference actually changes.
        if (!SetProperty(value, ref m_current_line_type_item))
          return;

        UpdateControls();
      }
    }

    /// <summary>
    /// True if the current linetype has shapes. Setting it only notifies the bindings.
    /// </summary>
    public bool CurrentLinetypeHasShapes
    {
      get
      {
        // Both levels are null-checked, because there is no current item before loading and the
        // Continuous entry may have no LineType shapes.
        return m_current_line_type_item?.LineType?.HasShapes ?? false;
      }
      set
      {
        RaisePropertyChanged(nameof(CurrentLinetypeHasShapes));
      }
    }

    /// <summary>
    /// True if any selected linetype has shapes, otherwise whether the current linetype has shapes.
    /// </summary>
    public bool AnySelectedHasShapes
    {
      get
      {
        foreach (var item in SelectedItems)
        {
          if (item?.LineType?.HasShapes ?? false)
            return true;
        }

        // When nothing is selected in the grid, the shapes state of the current item decides.
        return CurrentLinetypeHasShapes;
      }
    }

    /// <summary>
    /// True when every selected item can be deleted. Drives the panel-level Delete button.
    /// </summary>
    public bool AllSelectedCanDelete
    {
      get
      {
        bool anySelected = false;
        foreach (var item in SelectedItems)
        {
          anySelected = true;
          // One non-deletable item (Continuous, reference, system or pattern-locked) disables
          // Delete for the whole selection.
          if (item == null || !item.CanDelete)
            return false;
        }

        if (anySelected)
          return true;

        // Nothing in the grid multi-selection; fall back to the current item.
        var current = CurrentLineTypeItem;
        return current != null && current.CanDelete;
      }
    }

    /// <summary>
    /// True if any of the selected items uses the manual gap mode.
    /// </summary>
    public bool AnySelectedIsManualGap
    {
      get
      {
        foreach (var item in SelectedItems)
        {
          if (item?.ShapeGapIsManual ?? false)
            return true;
        }

        var current = CurrentLineTypeItem;
        return current != null && current.ShapeGapIsManual;
      }
    }

    /// <summary>
    /// Runtime serial number of the document shown in the panel.
    /// </summary>
    public uint DocumentSerial { get; set; }

    /// <summary>
    /// Numeric proxy bound to the LinetypeScale control. Writes change the document and are wrapped in
    /// an undo record.
    /// </summary>
    public double LinetypeScaleValue
    {
      get { return m_linetype_scale_value; }
      set
      {
        // An unchanged value returns early, so no empty undo record is created.
        if (!SetProperty(value, ref m_linetype_scale_value))
          return;

        var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerial);
        if (doc == null)
          return;

        // Undo recording is switched on explicitly so the scale change can be undone even if
        // recording was off.
        doc.UndoRecordingEnabled = true;
        using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Edit Linetype Scale", 2997)))
        {
          doc.Linetypes.LinetypeScale = m_linetype_scale_value;
          doc.Views.Redraw();
        }

        // The document reference obtained above is disposed here. It is not disposed when the
        // method returns early on a null document.
        doc.Dispose();
      }
    }

    /// <summary>
    /// Pattern value proxy. Reads from the currently selected temp item. Complete patterns are written to the
    /// temp item at once, incomplete ones are held until CommitPattern is called.
    /// </summary>
    public string Pattern
    {
      get
      {
        // Surface the placeholder when the selection cannot be represented by a single value.
        if (PatternVaries)
          return m_varies_text;

        // The pattern comes from the selected grid row, not from CurrentLineTypeItem. With no
        // valid row the result is empty.
        var item = LineTypeCollection.ElementAtOrDefault(SelectedGridViewIndex);
        if (item == null)
          return string.Empty;

        // The cached field is refreshed on every read so later comparisons in ProxyPattern use the
        // shown value.
        m_pattern = item.Pattern;
        return m_pattern;
      }
      set
      {
        // Writing back the "(varies)" text, for example when a bound control loses focus, must not
        // become a pattern.
        if (string.Equals(value, m_varies_text, System.StringComparison.Ordinal))
          return;
        if (LineTypeCollection.ElementAtOrDefault(SelectedGridViewIndex) == null)
          return;

        // The typed text is always cached so the text box keeps showing it, even when it is not
        // yet written to the item.
        SetProperty(value, ref m_pattern);

        var item = LineTypeCollection[SelectedGridViewIndex];
        // A complete pattern is written at once and any older pending edit is dropped. An
        // incomplete one such as "1," is held until CommitPattern, so partial typing never reaches
        // the linetype.
        if (IsCompletePatternString(value))
        {
          item.Pattern = value;
          m_pending_pattern_item = null;
          m_pending_pattern_text = null;
          return;
        }

        m_pending_pattern_item = item;
        m_pending_pattern_text = value;
      }
    }

    /// <summary>
    /// Returns <c>false</c> when the input is incomplete (trailing comma or dot, empty entry,
    /// unparseable or negative value) or when no value is greater than zero.
    /// </summary>
    private static bool IsCompletePatternString(string value)
    {
      if (string.IsNullOrWhiteSpace(value))
        return false;

      var trimmed = value.TrimEnd();
      // The whitespace check above makes trimmed non-empty, so reading its last character is in
      // range.
      char last_char = trimmed[trimmed.Length - 1];
      // A trailing comma or dot means the user is still typing. "1," and "1." are both incomplete.
      if (last_char == ',' || last_char == '.')
        return false;

      bool has_real_value = false;
      // Examples: "1, 0.5" is complete. "1, , 2" has an empty entry and "1, -2" a negative one, so
      // both are incomplete. "0, 0" has no value above zero tolerance and is rejected too.
      string[] items = trimmed.Split(',');
      foreach (string item in items)
      {
        var trimmedItem = item.Trim();
        if (trimmedItem.Length == 0)
          return false;

        double paramValue;
        // Parsing uses the invariant culture, so the decimal separator is always "." whatever the
        // user's locale.
        if (!double.TryParse(trimmedItem, NumberStyles.Number, CultureInfo.InvariantCulture, out paramValue))
          return false;
        if (paramValue < 0.0)
          return false;
        if (paramValue > RhinoMath.ZeroTolerance)
          has_real_value = true;
      }

      return has_real_value;
    }

    /// <summary>
    /// Writes any pending pattern edit to its item.
    /// Safe to call when no edit is pending.
    /// </summary>
    public void CommitPattern()
    {
      // The pending state is read and cleared first, so a second call, or a re-entrant one from a
      // property change, finds nothing to commit.
      var item = m_pending_pattern_item;
      var text = m_pending_pattern_text;
      m_pending_pattern_item = null;
      m_pending_pattern_text = null;
      // If the selection became a varies multi-selection after typing, the pending text is
      // discarded instead of being written to one item.
      if (item == null || PatternVaries)
        return;

      string sanitized = SanitizePatternString(text);
      // When nothing usable remains after sanitizing, the item keeps its previous pattern.
      if (!string.IsNullOrEmpty(sanitized))
        item.Pattern = sanitized;

      // The display is refreshed only if the committed item is still the selected row. Otherwise
      // the text box would show another linetype's pattern.
      if (ReferenceEquals(item, LineTypeCollection.ElementAtOrDefault(SelectedGridViewIndex)))
      {
        m_pattern = item.Pattern;
        RaisePropertyChanged(nameof(Pattern));
      }
    }

    /// <summary>
    /// Drops empty, unparseable and negative entries from a pattern string. Returns the empty string
    /// when no value greater than zero remains.
    /// </summary>
    private static string SanitizePatternString(string value)
    {
      if (string.IsNullOrWhiteSpace(value))
        return string.Empty;

      var parsed = new List<string>();
      bool has_real_value = false;
      // Examples: "1, , abc, -2, 0.5" becomes "1, 0.5", and "0, 0" becomes the empty string. Zero
      // entries are kept alongside a positive one, so "1, 0" stays "1, 0".
      foreach (string item in value.Split(','))
      {
        var trimmed = item.Trim();
        if (trimmed.Length == 0)
          continue;

        double paramValue;
        if (!double.TryParse(trimmed, NumberStyles.Number, CultureInfo.InvariantCulture, out paramValue))
          continue;

        if (paramValue < 0.0)
          continue;
        if (paramValue > RhinoMath.ZeroTolerance)
          has_real_value = true;

        parsed.Add(trimmed);
      }

      // Kept entries are joined with ", ", the separator the pattern sort helpers split on.
      return has_real_value
        ? string.Join(", ", parsed)
        : string.Empty;
    }

    /// <summary>
    /// User preference for pattern display units (millimeters vs inches). Toggling re-parses every
    /// item via <c>ParsePatternStringsInCollection</c> so cached display strings match the new unit.
    /// </summary>
    public bool PatternIsMillimeter
    {
      get { return m_pattern_is_millimeter; }
      set
      {
        if (!SetProperty(value, ref m_pattern_is_millimeter))
          return;

        // Every row's display string is re-parsed so all rows show the same unit as the drop-down.
        ParsePatternStringsInCollection(value);
      }
    }

    /// <summary>
    /// Index of the row currently selected in the grid. Setting it updates <c>CurrentLineTypeItem</c> to mirror
    /// the corresponding row and copies the pattern into the proxy field for display.
    /// </summary>
    public int SelectedGridViewIndex
    {
      get { return m_selected_grid_view_index; }
      set
      {
        if (!SetProperty(value, ref m_selected_grid_view_index))
          return;

        // A negative index (no selection) is stored but leaves CurrentLineTypeItem and the cached
        // pattern unchanged.
        if (SelectedGridViewIndex < 0)
          return;

        // The pattern field is set before CurrentLineTypeItem, so the controls refreshed by that
        // setter read the new row's pattern.
        SetProperty(LineTypeCollection.ElementAtOrDefault(value)?.Pattern, ref m_pattern);
        CurrentLineTypeItem = LineTypeCollection.ElementAtOrDefault(m_selected_grid_view_index);
      }
    }

    /// <summary> Single-row selection index used by the grid to drive the buttons. </summary>
    public int SelectedRow
    {
      get { return m_selected_row; }
      set
      {
        SetProperty(value, ref m_selected_row);
      }
    }

    /// <summary>
    /// Index of the pattern-unit drop-down. Persisted under the RhinoAppSettings
    /// key <c>LinetypeUseMM</c>; updating triggers a re-parse of displayed pattern strings.
    /// </summary>
    public int SelectedPatternUnitIndex
    {
      get { return m_selected_pattern_unit_index; }

      set
      {
        if (!SetProperty(value, ref m_selected_pattern_unit_index))
          return;

        // Index 1 is inches and every other index is millimeters, matching how the constructor and
        // idle handler read the setting.
        PatternIsMillimeter = value != 1;
        RaisePropertyChanged(nameof(Pattern));

        // Do not record setup mode pattern setting, because it gets triggered by other things.
        if (!LinetypesCommandPanel.SetupMode)
          RhinoAppSettings.SetInteger("LinetypeUseMM", value);
      }
    }

    /// <summary> Set when the toolbar Name sort is active. Re-applied after each reload. </summary>
    public bool SortByName { get; set; }
    /// <summary> Set when the toolbar Pattern sort is active. Re-applied after each reload. </summary>
    public bool SortByPattern { get; set; }

    /// <summary>
    /// Localized labels for the width-unit drop-down.
    /// Setting this also rebuilds <c>WidthUnitItems</c> so the index range stays consistent with the list.
    /// </summary>
    public IEnumerable<string> UnitList
    {
      get
      {
        return m_unit_list;
      }
      set
      {
        // The width list is rebuilt only when a new list instance is assigned.
        if (!SetProperty(value, ref m_unit_list))
          return;

        // Rebuild so the drop-down index range matches the new list.
        RebuildWidthUnitItems();
        RaisePropertyChanged(nameof(WidthUnitItems));
        // The selected index is raised again because rebuilding the items can reset the drop-down
        // selection.
        RaisePropertyChanged(nameof(ProxySelectedWidthUnitIndex));
      }
    }

    /// <summary>
    /// Indices of every row currently selected in the grid. Setting this also recomputes the per-property
    /// "Varies" flags via <see cref="LinetypesVary"/> and toggles the IsSingleSelection flag.
    /// </summary>
    public List<int> SelectedRowIndices
    {
      get { return m_selected_row_indices; }
      set
      {
        // A null selection is stored as an empty list, so SelectedItems and Count() never see null
        // from this setter.
        var selected_row_indices = value ?? new List<int>();
        if (!SetProperty(selected_row_indices, ref m_selected_row_indices))
        {
          // SetProperty reports no change when the same list instance comes back after being
          // changed in place, so the Varies flags and the selection mode are still recomputed.
          LinetypesVary();
          IsSingleSelection = SelectedItems.Count() <= 1;
          return;
        }

        LinetypesVary();
        IsSingleSelection = SelectedItems.Count() <= 1;
        // Proxy notifications are raised only when a new list was assigned.
        RaiseAllProxyPropertyChanged();
      }
    }

    /// <summary>
    /// Items corresponding to the current row selection, in selection order. Missing indices (e.g. stale
    /// selection after a reload) are silently skipped.
    /// </summary>
    public IEnumerable<LinetypeTempItem> SelectedItems
    {
      get
      {
        if (m_selected_row_indices == null)
          yield break;

        foreach (var index in m_selected_row_indices)
        {
          // ElementAtOrDefault skips indices that a reload or delete has made out of range.
          var item = LineTypeCollection.ElementAtOrDefault(index);
          if (item != null)
            yield return item;
        }
      }
    }

    /// <summary>
    /// True when the grid has at most one row selected. Used to gate single-selection-only toolbar buttons.
    /// </summary>
    public bool IsSingleSelection
    {
      get { return m_is_single_selection; }
      set { SetProperty(value, ref m_is_single_selection); }
    }

    //---------------------------------------------------
    /// <summary>
    /// Per-property "(Varies)" flags. Set true when the multi-selection spans more than one distinct value
    /// for the corresponding property. Drives both the placeholder string in the proxy getters and the
    /// "(Varies)" entry of the combo lists.
    /// </summary>
    public bool NameVaries
    {
      get { return m_name_varies; }
      set
      {
        SetProperty(value, ref m_name_varies);
        // ProxyName is raised even when the flag is unchanged, so a name edited elsewhere is shown
        // again.
        RaisePropertyChanged(nameof(ProxyName));
      }
    }

    public bool PatternVaries
    {
      get { return m_pattern_varies; }
      set
      {
        // The pattern is raised only on a real change, because its getter rewrites the cached
        // field.
        if (SetProperty(value, ref m_pattern_varies))
          RaisePropertyChanged(nameof(Pattern));
      }
    }

    public bool PatternUnitsVaries
    {
      get { return m_pattern_units_varies; }
      set { SetProperty(value, ref m_pattern_units_varies); }
    }

    public bool CapStyleVaries
    {
      get { return m_cap_style_varies; }
      set
      {
        // The drop-down is refiltered only on a real change, but the index is always raised so the
        // control moves on or off the placeholder.
        if (SetProperty(value, ref m_cap_style_varies))
          ApplyVariesFilter(m_cap_style_items, () => m_cap_style_varies);

        RaisePropertyChanged(nameof(ProxySelectedCapStyleIndex));
      }
    }

    public bool JoinStyleVaries
    {
      get { return m_join_style_varies; }
      set
      {
        if (SetProperty(value, ref m_join_style_varies))
          ApplyVariesFilter(m_join_style_items, () => m_join_style_varies);

        RaisePropertyChanged(nameof(ProxySelectedJoinStyleIndex));
      }
    }

    public bool WidthVaries
    {
      get { return m_width_varies; }
      set { SetProperty(value, ref m_width_varies); }
    }

    public bool WidthUnitsVaries
    {
      get { return m_width_units_varies; }
      set
      {
        if (SetProperty(value, ref m_width_units_varies))
          ApplyVariesFilter(m_width_unit_items, () => m_width_units_varies);

        RaisePropertyChanged(nameof(ProxySelectedWidthUnitIndex));
      }
    }

    public bool TaperEnabledVaries
    {
      get { return m_taper_enabled_varies; }
      set { SetProperty(value, ref m_taper_enabled_varies); }
    }

    public bool TaperPositionVaries
    {
      get { return m_taper_position_varies; }
      set { SetProperty(value, ref m_taper_position_varies); }
    }

    public bool TaperWidthVaries
    {
      get { return m_taper_width_varies; }
      set { SetProperty(value, ref m_taper_width_varies); }
    }

    public bool TaperEndVaries
    {
      get { return m_taper_end_varies; }
      set { SetProperty(value, ref m_taper_end_varies); }
    }

    public bool ScalingStyleVaries
    {
      get { return m_scaling_style_varies; }
      set
      {
        if (SetProperty(value, ref m_scaling_style_varies))
          ApplyVariesFilter(m_scaling_style_items, () => m_scaling_style_varies);

        RaisePropertyChanged(nameof(ProxyScalingStyle));
      }
    }

    public bool ShapeSpacingVaries
    {
      get { return m_shape_spacing_varies; }
      set { SetProperty(value, ref m_shape_spacing_varies); }
    }

    public bool ShapeGapPaddingVaries
    {
      get { return m_shape_gap_padding_varies; }
      set { SetProperty(value, ref m_shape_gap_padding_varies); }
    }

    public bool ShapeOffsetUVaries
    {
      get { return m_shape_offset_u_varies; }
      set { SetProperty(value, ref m_shape_offset_u_varies); }
    }

    public bool ShapeOffsetVVaries
    {
      get { return m_shape_offset_v_varies; }
      set { SetProperty(value, ref m_shape_offset_v_varies); }
    }

    /// <summary> True when the selected items use different shape gap modes (placeholder "(Varies)" is shown). </summary>
    public bool ShapeGapModeVaries
    {
      get { return m_shape_gap_mode_varies; }
      set
      {
        if (SetProperty(value, ref m_shape_gap_mode_varies))
          ApplyVariesFilter(m_shape_gap_mode_items, () => m_shape_gap_mode_varies);

        RaisePropertyChanged(nameof(ProxyShapeGapMode));
      }
    }

    /// <summary>
    /// Name proxy. Surfaces the "(Varies)" placeholder for multi-selected items and routes
    /// writes through the current line type item.
    /// </summary>
    public string ProxyName
    {
      get
      {
        if (NameVaries)
          return m_varies_text;

        return CurrentLineTypeItem?.Name ?? string.Empty;
      }
      set
      {
        if (NameVaries)
          return;

        if (CurrentLineTypeItem != null)
          CurrentLineTypeItem.Name = value;
      }
    }

    /// <summary>
    /// Refresh the ProxyName property after an external name change.
    /// </summary>
    public void RefreshProxyName()
    {
      RaisePropertyChanged(nameof(ProxyName));
    }

    /// <summary>
    /// Pattern proxy that applies edits across every selected item and exposes the "(Varies)" placeholder
    /// for multi-selections. Edits go through <c>ApplyToSelected</c> so they are folded into a single undo
    /// record.
    /// </summary>
    public string ProxyPattern
    {
      get
      {
        // The getter is shared with Pattern, so both show the placeholder under the same
        // condition.
        return PatternVaries ? m_varies_text : Pattern ?? string.Empty;
      }
      set
      {
        if (string.Equals(value, m_varies_text, System.StringComparison.Ordinal))
          return;
        // Writing back the same text does nothing, so rebinding does not create an undo record.
        if (string.Equals(value, m_pattern, System.StringComparison.Ordinal))
          return;

        // The edit reaches every selected editable item under one undo label. Non-editable items
        // in the selection are left unchanged.
        ApplyToSelected(Localization.LocalizeString("Edit Linetype Segments", 3389), it => { it.Pattern = value; });
        SetProperty(value, ref m_pattern);
        // once you edit, the pattern are no longer "varying"
        if (m_pattern_varies)
        {
          // The field is set directly and the flag change raised by hand, because the
          // PatternVaries setter would also raise Pattern, whose getter overwrites the cached
          // field just set.
          m_pattern_varies = false;
          RaisePropertyChanged(nameof(PatternVaries));
        }
      }
    }

    /// <summary>
    /// Width value of the primary type of the selected linetypes.
    /// If no grid selections are made, then it is the current linetype by default.
    /// </summary>
    public double ProxyWidth
    {
      get
      {
        var primary = SelectedItems.FirstOrDefault();
        // The first selected item stands for the selection. With no grid selection it falls back
        // to the current item, and with neither the width is 0.
        return primary != null ? primary.Width : CurrentLineTypeItem?.Width ?? 0.0;
      }

      set
      {
        ApplyToSelected(Localization.LocalizeString("Edit Linetype Width", 3376), it => { it.Width = value; });
        WidthVaries = false;
        RaisePropertyChanged(nameof(ProxyWidth));
      }
    }

    /// <summary>
    /// Width unit index of the primary type of the selected linetypes.
    /// If no grid selections are made, then it is the current linetype by default.
    /// </summary>
    public int ProxySelectedWidthUnitIndex
    {
      get
      {
        // Count - 1 is the "(varies)" entry, which is visible only while this flag is set.
        if (WidthUnitsVaries)
          return WidthUnitItems.Count - 1;

        var primary = SelectedItems.FirstOrDefault();
        return primary != null ? primary.SelectedWidthUnitIndex : CurrentLineTypeItem?.SelectedWidthUnitIndex ?? 0;
      }

      set
      {
        // When the values vary, the last entry is the "(Varies)" placeholder; picking it changes nothing.
        if (WidthUnitsVaries && value == WidthUnitItems.Count - 1)
          return;
        // A negative index comes from a cleared drop-down selection and must not be written to the
        // items.
        if (value < 0)
          return;

        ApplyToSelected(Localization.LocalizeString("Edit Linetype Width Units", 3377), it => { it.SelectedWidthUnitIndex = value; });
        // After the edit all targets share one value, so the placeholder is removed from the list.
        WidthUnitsVaries = false;
        RaisePropertyChanged(nameof(ProxySelectedWidthUnitIndex));
      }
    }

    /// <summary>
    /// CapStyle of the primary type of the selected linetypes.
    /// If no grid selections are made, then it is the current linetype by default.
    /// </summary>
    public int ProxySelectedCapStyleIndex
    {
      get
      {
        if (CapStyleVaries)
          return CapStyleItems.Count - 1;

        var primary = SelectedItems.FirstOrDefault();
        return primary != null ? primary.SelectedCapStyleIndex : CurrentLineTypeItem?.SelectedCapStyleIndex ?? 0;
      }

      set
      {
        // See ProxySelectedWidthUnitIndex for the "(Varies)" placeholder rationale.
        if (CapStyleVaries && value == CapStyleItems.Count - 1)
          return;
        if (value < 0)
          return;

        ApplyToSelected(Localization.LocalizeString("Edit Linetype Cap Style", 3378), it => { it.SelectedCapStyleIndex = value; });
        CapStyleVaries = false;
        RaisePropertyChanged(nameof(ProxySelectedCapStyleIndex));
      }
    }

    /// <summary>
    /// JoinStyle of the primary type of the selected linetypes.
    /// If no grid selections are made, then it is the current linetype by default.
    /// </summary>
    public int ProxySelectedJoinStyleIndex
    {
      get
      {
        if (JoinStyleVaries)
          return JoinStyleItems.Count - 1;

        var primary = SelectedItems.FirstOrDefault();
        return primary != null ? primary.SelectedJoinStyleIndex : CurrentLineTypeItem?.SelectedJoinStyleIndex ?? 0;
      }

      set
      {
        // See ProxySelectedWidthUnitIndex for the "(Varies)" placeholder rationale.
        if (JoinStyleVaries && value == JoinStyleItems.Count - 1)
          return;
        if (value < 0)
          return;

        ApplyToSelected(Localization.LocalizeString("Edit Linetype Join Style", 3379), it => { it.SelectedJoinStyleIndex = value; });
        JoinStyleVaries = false;
        RaisePropertyChanged(nameof(ProxySelectedJoinStyleIndex));
      }
    }

    /// <summary>
    /// Whether a taper is enabled for the primary type of the selected linetypes.
    /// Returns false for 'Varies' values.
    /// If no grid selections are made, then it is the current linetype by default.
    /// </summary>
    public bool ProxyTaperEnabled
    {
      get
      {
        // A two-state control cannot show varies, so false is reported. ProxyTaperEnabledNullable
        // reports null for a three-state control.
        if (TaperEnabledVaries)
          return false;

        var primary = SelectedItems.FirstOrDefault();
        return primary != null ? primary.TaperEnabled : CurrentLineTypeItem?.TaperEnabled ?? false;
      }

      set
      {
        ApplyToSelected(Localization.LocalizeString("Edit Linetype Taper", 3380), it => { it.TaperEnabled = value; });
        TaperEnabledVaries = false;
        RaisePropertyChanged(nameof(ProxyTaperEnabled));

        // Notify the Nullable proxy that the Varies flag has been cleared and the new value should be observed.
        RaisePropertyChanged(nameof(ProxyTaperEnabledNullable));
      }
    }

    /// <summary>
    /// Whether a taper is enabled for the primary type of the selected linetypes.
    /// Returns null for 'Varies' semantics.
    /// If no grid selections are made, then it is the current linetype by default.
    /// </summary>
    public bool? ProxyTaperEnabledNullable
    {
      get
      {
        if (TaperEnabledVaries)
          return null;

        return ProxyTaperEnabled;
      }

      set
      {
        // A three-state check box cycling back to its indeterminate state writes null, which must
        // not change the items.
        if (!value.HasValue)
          return;

        ProxyTaperEnabled = value.Value;
      }
    }

    /// <summary>
    /// Taper position of the primary type of the selected linetypes.
    /// If no grid selections are made, then it is the current linetype by default.
    /// </summary>
    public double ProxyTaperPosition
    {
      get
      {
        var primary = SelectedItems.FirstOrDefault();
        return primary != null ? primary.TaperPosition : CurrentLineTypeItem?.TaperPosition ?? 0.0;
      }

      set
      {
        ApplyToSelected(Localization.LocalizeString("Edit Linetype Taper Position", 3381), it => { it.TaperPosition = value; });
        TaperPositionVaries = false;
        RaisePropertyChanged(nameof(ProxyTaperPosition));
      }
    }

    /// <summary>
    /// Taper width of the primary type of the selected linetypes.
    /// If no grid selections are made, then it is the current linetype by default.
    /// </summary>
    public double ProxyTaperWidth
    {
      get
      {
        var primary = SelectedItems.FirstOrDefault();
        return primary != null ? primary.TaperWidth : CurrentLineTypeItem?.TaperWidth ?? 0.0;
      }

      set
      {
        ApplyToSelected(Localization.LocalizeString("Edit Linetype Taper Width", 3382), it => { it.TaperWidth = value; });
        TaperWidthVaries = false;
        RaisePropertyChanged(nameof(ProxyTaperWidth));
      }
    }

    /// <summary>
    /// Taper end width of the primary type of the selected linetypes.
    /// If no grid selections are made, then it is the current linetype by default.
    /// </summary>
    public double ProxyTaperEndWidth
    {
      get
      {
        var primary = SelectedItems.FirstOrDefault();
        return primary != null ? primary.TaperEndWidth : CurrentLineTypeItem?.TaperEndWidth ?? 0.0;
      }

      set
      {
        ApplyToSelected(Localization.LocalizeString("Edit Linetype Taper End Width", 3383), it => { it.TaperEndWidth = value; });
        TaperEndVaries = false;
        RaisePropertyChanged(nameof(ProxyTaperEndWidth));
      }
    }

    /// <summary>
    /// Scaling style of the primary type of the selected linetypes.
    /// If no grid selections are made, then it is the current linetype by default.
    /// </summary>
    public int ProxyScalingStyle
    {
      get
      {
        if (ScalingStyleVaries)
          return ScalingStyleItems.Count - 1;

        var primary = SelectedItems.FirstOrDefault();
        return primary != null ? primary.ScalingStyle : CurrentLineTypeItem?.ScalingStyle ?? 0;
      }

      set
      {
        // See ProxySelectedWidthUnitIndex for the "(Varies)" placeholder rationale.
        if (ScalingStyleVaries && value == ScalingStyleItems.Count - 1)
          return;
        if (value < 0)
          return;

        ApplyToSelected(Localization.LocalizeString("Edit Linetype Scaling Style", 3384), it => { it.ScalingStyle = value; });
        ScalingStyleVaries = false;
        RaisePropertyChanged(nameof(ProxyScalingStyle));
      }
    }

    /// <summary>
    /// Shape spacing of the primary type of the selected linetypes.
    /// If no grid selections are made, then it is the current linetype by default.
    /// </summary>
    public double ProxyShapeSpacing
    {
      get
      {
        var primary = SelectedItems.FirstOrDefault();
        return primary != null ? primary.ShapeSpacing : CurrentLineTypeItem?.ShapeSpacing ?? 0.0;
      }

      set
      {
        ApplyToSelected(Localization.LocalizeString("Edit Linetype Shape Spacing", 3385), it => { it.ShapeSpacing = value; });
        ShapeSpacingVaries = false;
        RaisePropertyChanged(nameof(ProxyShapeSpacing));
      }
    }

    /// <summary>
    /// Shape padding of the primary type of the selected linetypes.
    /// If no grid selections are made, then it is the current linetype by default.
    /// </summary>
    public double ProxyShapeGapPadding
    {
      get
      {
        var primary = SelectedItems.FirstOrDefault();
        return primary != null ? primary.ShapeGapPadding : CurrentLineTypeItem?.ShapeGapPadding ?? 0.0;
      }

      set
      {
        ApplyToSelected(Localization.LocalizeString("Edit Linetype Gap Spacing", 4476), it => { it.ShapeGapPadding = value; });
        ShapeGapPaddingVaries = false;
        RaisePropertyChanged(nameof(ProxyShapeGapPadding));
      }
    }

    /// <summary>Shape horizontal offset of the primary type of the selected linetypes.</summary>
    public double ProxyShapeOffsetU
    {
      get
      {
        var primary = SelectedItems.FirstOrDefault();
        return primary != null ? primary.ShapeOffsetU : CurrentLineTypeItem?.ShapeOffsetU ?? 0.0;
      }

      set
      {
        ApplyToSelected(Localization.LocalizeString("Edit Linetype Shape Offset", 5002), it => { it.ShapeOffsetU = value; });
        ShapeOffsetUVaries = false;
        RaisePropertyChanged(nameof(ProxyShapeOffsetU));
      }
    }

    /// <summary>Shape vertical offset of the primary type of the selected linetypes.</summary>
    public double ProxyShapeOffsetV
    {
      get
      {
        var primary = SelectedItems.FirstOrDefault();
        return primary != null ? primary.ShapeOffsetV : CurrentLineTypeItem?.ShapeOffsetV ?? 0.0;
      }

      set
      {
        ApplyToSelected(Localization.LocalizeString("Edit Linetype Shape Offset", 5016), it => { it.ShapeOffsetV = value; });
        ShapeOffsetVVaries = false;
        RaisePropertyChanged(nameof(ProxyShapeOffsetV));
      }
    }

    /// <summary>
    /// ShapeGapMode of the primary type of the selected linetypes.
    /// If no grid selections are made, then it is the current linetype by default.
    /// </summary>
    public int ProxyShapeGapMode
    {
      get
      {
        if (ShapeGapModeVaries)
          return ShapeGapModeItems.Count - 1;

        var primary = SelectedItems.FirstOrDefault();
        // With no item at all this reports 1, the second gap mode entry, while the other style
        // proxies report 0.
        return primary != null ? primary.ShapeGapMode : CurrentLineTypeItem?.ShapeGapMode ?? 1;
      }

      set
      {
        // See ProxySelectedWidthUnitIndex for the "(Varies)" placeholder rationale.
        if (ShapeGapModeVaries && value == ShapeGapModeItems.Count - 1)
          return;
        if (value < 0)
          return;

        ApplyToSelected(Localization.LocalizeString("Edit Linetype Shape Gap Mode", 3386), it => { it.ShapeGapMode = value; });
        ShapeGapModeVaries = false;
        RaisePropertyChanged(nameof(ProxyShapeGapMode));
        // Changing the gap mode can change which padding applies and whether manual gap controls
        // show, so both are raised too.
        RaisePropertyChanged(nameof(ProxyShapeGapPadding));
        RaisePropertyChanged(nameof(AnySelectedIsManualGap));
      }
    }

    private void RaiseAllProxyPropertyChanged()
    {
      RaisePropertyChanged(nameof(ProxyName));
      RaisePropertyChanged(nameof(ProxyPattern));
      RaisePropertyChanged(nameof(ProxyWidth));
      RaisePropertyChanged(nameof(ProxySelectedWidthUnitIndex));
      RaisePropertyChanged(nameof(ProxySelectedCapStyleIndex));
      RaisePropertyChanged(nameof(ProxySelectedJoinStyleIndex));
      RaisePropertyChanged(nameof(ProxyTaperEnabled));
      RaisePropertyChanged(nameof(ProxyTaperEnabledNullable));
      RaisePropertyChanged(nameof(ProxyTaperPosition));
      RaisePropertyChanged(nameof(ProxyTaperWidth));
      RaisePropertyChanged(nameof(ProxyTaperEndWidth));
      RaisePropertyChanged(nameof(ProxyScalingStyle));
      RaisePropertyChanged(nameof(ProxyShapeSpacing));
      RaisePropertyChanged(nameof(ProxyShapeGapMode));
      RaisePropertyChanged(nameof(ProxyShapeGapPadding));
      RaisePropertyChanged(nameof(AnySelectedHasShapes));
      RaisePropertyChanged(nameof(AllSelectedCanDelete));
      RaisePropertyChanged(nameof(AnySelectedIsManualGap));
      RaisePropertyChanged(nameof(ProxyShapeOffsetU));
      RaisePropertyChanged(nameof(ProxyShapeOffsetV));
    }

    /// <summary>
    /// Compares each selected item against the first to determine which properties differ and
    /// sets the Varies flags accordingly. With one or no selected item all flags are cleared.
    /// </summary>
    public void LinetypesVary()
    {
      var selected_items = SelectedItems.ToList();
      // A single item cannot vary against itself, so all flags are cleared and the drop-downs lose
      // their placeholder.
      if (selected_items.Count <= 1)
      {
        NameVaries = false;
        PatternVaries = false;

        PatternUnitsVaries = false;
        CapStyleVaries = false;
        JoinStyleVaries = false;
        WidthVaries = false;
        WidthUnitsVaries = false;
        TaperEnabledVaries = false;
        TaperPositionVaries = false;
        TaperWidthVaries = false;
        TaperEndVaries = false;
        ScalingStyleVaries = false;
        ShapeSpacingVaries = false;

        ShapeGapPaddingVaries = false;
        ShapeGapModeVaries = false;
        ShapeOffsetUVaries = false;
        ShapeOffsetVVaries = false;
        return;
      }

      var primary = selected_items[0];
      // If the primary item has no linetype, the earlier flags stay as they are.
      if (primary?.LineType == null)
        return;

      bool nameVaries = false;
      bool patternVaries = false;
      bool patternUnitsVaries = false;
      bool capStyleVaries = false;
      bool joinStyleVaries = false;
      bool widthVaries = false;
      bool widthUnitsVaries = false;
      bool taperEnabledVaries = false;
      bool taperPositionVaries = false;
      bool taperWidthVaries = false;
      bool taperEndVaries = false;
      bool scalingStyleVaries = false;
      bool shapeSpacingVaries = false;
      bool shapeGapPaddingVaries = false;
      bool shapeGapModeVaries = false;
      bool shapeOffsetUVaries = false;
      bool shapeOffsetVVaries = false;

      for (int i = 1; i < selected_items.Count; i++)
      {
        var item = selected_items[i];
        if (item == null || item.LineType == null)
          continue;

        // Once a property is known to vary, later items are not compared for it.
        if (!nameVaries)
          nameVaries = !string.Equals(primary.Name, item.Name, StringComparison.Ordinal);
        if (!patternVaries)
          patternVaries = !string.Equals(primary.Pattern, item.Pattern, StringComparison.Ordinal);
        if (!patternUnitsVaries)
          patternUnitsVaries = primary.SelectedPatternUnitIndex != item.SelectedPatternUnitIndex;
        // Cap, join and width-unit values are read from the linetype itself, the other values from
        // the temp item.
        if (!capStyleVaries)
          capStyleVaries = primary.LineType.LineCapStyle != item.LineType.LineCapStyle;
        if (!joinStyleVaries)
          joinStyleVaries = primary.LineType.LineJoinStyle != item.LineType.LineJoinStyle;
        // Numbers are compared with zero tolerance so tiny rounding differences do not show
        // "(varies)".
        if (!widthVaries)
          widthVaries = !RhinoMath.EpsilonEquals(primary.Width, item.Width, RhinoMath.ZeroTolerance);
        if (!widthUnitsVaries)
          widthUnitsVaries = primary.LineType.WidthUnits != item.LineType.WidthUnits;
        if (!taperEnabledVaries)
          taperEnabledVaries = primary.TaperEnabled != item.TaperEnabled;
        if (!taperPositionVaries)
          taperPositionVaries = !RhinoMath.EpsilonEquals(primary.TaperPosition, item.TaperPosition, RhinoMath.ZeroTolerance);
        if (!taperWidthVaries)
          taperWidthVaries = !RhinoMath.EpsilonEquals(primary.TaperWidth, item.TaperWidth, RhinoMath.ZeroTolerance);
        if (!taperEndVaries)
          taperEndVaries = !RhinoMath.EpsilonEquals(primary.TaperEndWidth, item.TaperEndWidth, RhinoMath.ZeroTolerance);
        if (!scalingStyleVaries)
          scalingStyleVaries = primary.ScalingStyle != item.ScalingStyle;
        if (!shapeSpacingVaries)
          shapeSpacingVaries = !RhinoMath.EpsilonEquals(primary.ShapeSpacing, item.ShapeSpacing, RhinoMath.ZeroTolerance);
        if (!shapeGapPaddingVaries)
          shapeGapPaddingVaries = !RhinoMath.EpsilonEquals(primary.ShapeGapPadding, item.ShapeGapPadding, RhinoMath.ZeroTolerance);
        if (!shapeGapModeVaries)
          shapeGapModeVaries = primary.ShapeGapMode != item.ShapeGapMode;
        if (!shapeOffsetUVaries)
          shapeOffsetUVaries = !RhinoMath.EpsilonEquals(primary.ShapeOffsetU, item.ShapeOffsetU, RhinoMath.ZeroTolerance);
        if (!shapeOffsetVVaries)
          shapeOffsetVVaries = !RhinoMath.EpsilonEquals(primary.ShapeOffsetV, item.ShapeOffsetV, RhinoMath.ZeroTolerance);
      }

      // The flags are assigned only after the loop, so each setter and its notification runs once
      // with the final value.
      NameVaries = nameVaries;
      PatternVaries = patternVaries;
      PatternUnitsVaries = patternUnitsVaries;
      CapStyleVaries = capStyleVaries;
      JoinStyleVaries = joinStyleVaries;
      WidthVaries = widthVaries;
      WidthUnitsVaries = widthUnitsVaries;
      TaperEnabledVaries = taperEnabledVaries;
      TaperPositionVaries = taperPositionVaries;
      TaperWidthVaries = taperWidthVaries;
      TaperEndVaries = taperEndVaries;
      ScalingStyleVaries = scalingStyleVaries;
      ShapeSpacingVaries = shapeSpacingVaries;
      ShapeGapPaddingVaries = shapeGapPaddingVaries;
      ShapeGapModeVaries = shapeGapModeVaries;
      ShapeOffsetUVaries = shapeOffsetUVaries;
      ShapeOffsetVVaries = shapeOffsetVVaries;
    }

    /// <summary>
    /// Run <paramref name="apply"/> against every selected editable item inside one undo record and
    /// broadcast LinetypeChanged once afterwards. If nothing editable is selected, the apply is run
    /// against the current line type item as a fallback.
    /// </summary>
    private void ApplyToSelected(string undoLabel, Action<LinetypeTempItem> apply)
    {
      // Only deletable items are edited. Continuous, reference, system and pattern-locked
      // linetypes in a mixed selection stay unchanged.
      var targetItems = SelectedItems
        .Where(it => it != null && it.CanDelete)
        .ToList();

      if (targetItems.Count == 0)
      {
        // The fallback runs outside this method's undo record and without the suppression flags,
        // so the item records and broadcasts the change itself.
        if (CurrentLineTypeItem != null && CurrentLineTypeItem.CanDelete)
          apply(CurrentLineTypeItem);
        return;
      }

      var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerial);
      if (doc == null)
      {
        // No document: still apply to the temp items so the panel reflects the change.
        foreach (var it in targetItems)
          apply(it);
        return;
      }

      // The per-item undo records and broadcasts are suppressed so the batch forms one undo step
      // and one notification. They are reset in finally even if apply throws.
      LinetypeTempItem.SuppressUndoRecord = true;
      LinetypeTempItem.SuppressLinetypeChangedBroadcast = true;
      try
      {
        // Undo recording is switched on so the undo record above is actually kept.
        doc.UndoRecordingEnabled = true;
        using (new RhinoDocUndoRecord(doc, undoLabel))
        {
          foreach (var it in targetItems)
            apply(it);
        }
      }
      finally
      {
        LinetypeTempItem.SuppressUndoRecord = false;
        LinetypeTempItem.SuppressLinetypeChangedBroadcast = false;
      }

      doc.Views.Redraw();

      // Broadcast the change once after the whole batch has been applied.
      LinetypeChanged(this, null);
    }

    /// <summary>
    /// Prompts the user to pick curves and text, applies them as shapes of the selected linetypes
    /// and records the change in its own undo record. An empty selection leaves the state untouched.
    /// </summary>
    public void SelectLinetypeShapes()
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerial);
      if (doc == null)
        return;

      var go = new GetObject();
      go.SetCommandPrompt(Localization.LocalizeString("Select curves and text for linetype", 4478));
      // Objects that are already selected stay selected, and the picked ones stay selected after
      // the prompt.
      go.EnableClearObjectsOnEntry(false);
      go.EnableUnselectObjectsOnExit(false);
      go.EnablePreSelect(true, true);
      go.GeometryFilter = ObjectType.Curve | ObjectType.Annotation | ObjectType.TextDot;
      // At least one object is required, and 0 as the maximum means no upper limit.
      go.GetMultiple(1, 0);

      if (go.CommandResult() != Rhino.Commands.Result.Success)
        return;

      var ids = new List<Guid>();
      for (int i = 0; i < go.ObjectCount; i++)
      {
        var obj_ref = go.Object(i);
        if (obj_ref == null)
          continue;
        var rh_obj = obj_ref.Object();
        if (rh_obj == null)
          continue;
        var g = obj_ref.Geometry();
        // Annotations can be picked, but only curves and text entities are kept as shape sources.
        // Other annotation types are dropped here.
        if (g is Rhino.Geometry.Curve || g is Rhino.Geometry.TextEntity)
          ids.Add(rh_obj.Id);
      }

      // If no usable geometry was picked, the selected linetypes keep their current shapes.
      if (ids.Count == 0)
        return;

      ApplyToSelected(Localization.LocalizeString("Select Linetype Shapes", 3391), it => { it?.ApplyShapeObjectIds(ids); });
      RaisePropertyChanged(nameof(AnySelectedHasShapes));
      doc.Views.Redraw();
    }

    public void ClearLinetypeShapes()
    {
      // The shapes state may change, so the flag bound to the shape controls is raised too.
      ApplyToSelected(Localization.LocalizeString("Clear Linetype Shapes", 3390), it => { it?.ClearLinetypeShapes(); });
      RaisePropertyChanged(nameof(AnySelectedHasShapes));
    }

    /// <summary>
    /// Full document linetype reload. Preserves the previously selected linetype across the reload by
    /// matching on its index.
    /// </summary>
    public void ReloadLinetypes(RhinoDoc doc)
    {
      LinetypesCommandPanel.SetupMode = true;
      // The document serial is stored first, because loading looks the document up again by
      // serial.
      DocumentSerial = doc.RuntimeSerialNumber;

      // Remember which line type item is selected before clearing the collection
      Rhino.DocObjects.Linetype previously_selected = null;
      // The selected linetype is kept as an object, because its row index may change once the
      // collection is rebuilt and sorted.
      if (LineTypeCollection != null && LineTypeCollection.Any())
      {
        var selected_item = LineTypeCollection.ElementAtOrDefault(SelectedGridViewIndex);
        previously_selected = selected_item?.LineType;
      }

      // Clear the collection and rebuild
      LineTypeCollection = new FilterCollection<LinetypeTempItem>();
      // reset = true loads the default linetypes when the document's table is empty.
      LoadLineTypeCollection(true, false);

      // Apply any active sort
      RefreshLinetypesSorting();

      // Rebuild the view
      RaisePropertyChanged(nameof(LineTypeCollection));

      // Restore selection by finding the previously selected item
      if (previously_selected != null)
      {
        // The match is by table index because the reload creates new temp items, so references to
        // the old items no longer match.
        var newItem = LineTypeCollection.FirstOrDefault(c => c.LineType.LinetypeIndex == previously_selected.LinetypeIndex);
        if (newItem != null)
        {
          SelectedGridViewIndex = LineTypeCollection.IndexOf(newItem);
          SelectedRow = SelectedGridViewIndex;
          // Both notifications are raised explicitly so the grid picks up the restored selection
          // even if an index setter reported no change.
          RaisePropertyChanged(nameof(SelectedGridViewIndex));
          RaisePropertyChanged(nameof(SelectedRow));
        }
      }

      // Setup mode is cleared here without try/finally, so an exception during loading leaves it
      // set.
      LinetypesCommandPanel.SetupMode = false;
    }

    /// <summary>
    /// Reload variant used on idle after linetype table events. Rebuilds the collection without
    /// loading default linetypes.
    /// </summary>
    public void ReloadLinetypes(RhinoDoc doc, bool reset)
    {
      LinetypesCommandPanel.SetupMode = true;
      DocumentSerial = doc.RuntimeSerialNumber;

      // Remember which line type item is selected before clearing the collection
      Rhino.DocObjects.Linetype previously_selected = null;
      if (LineTypeCollection != null && LineTypeCollection.Any())
      {
        var selected_item = LineTypeCollection.ElementAtOrDefault(SelectedGridViewIndex);
        previously_selected = selected_item?.LineType;
      }

      // Clear the collection and rebuild
      LineTypeCollection = new FilterCollection<LinetypeTempItem>();
      // reset = false keeps the table as it is. Defaults are never added from an event-driven
      // reload.
      LoadLineTypeCollection(false, false);

      // Apply any active sort
      RefreshLinetypesSorting();

      // Rebuild the view
      RaisePropertyChanged(nameof(LineTypeCollection));

      // Restore selection by finding the previously selected item
      if (previously_selected != null)
      {
        var newItem = LineTypeCollection.FirstOrDefault(c => c.LineType.LinetypeIndex == previously_selected.LinetypeIndex);
        if (newItem != null)
        {
          SelectedGridViewIndex = LineTypeCollection.IndexOf(newItem);
          SelectedRow = SelectedGridViewIndex;
          RaisePropertyChanged(nameof(SelectedGridViewIndex));
          RaisePropertyChanged(nameof(SelectedRow));
        }
      }

      LinetypesCommandPanel.SetupMode = false;
    }

    /// <summary> Re-format the pattern string of every temp item when the unit preference flips (mm vs inches). </summary>
    void ParsePatternStringsInCollection(bool useMm)
    {
      for (int i = 0; i < LineTypeCollection.Count; i++)
        ConvertPatternToCurrentUiInchOrMmFormat(i, useMm);
    }

    void ConvertPatternToCurrentUiInchOrMmFormat(int lineTypeCollectionIndex, bool useMm)
    {
      try
      {
        if (LineTypeCollection == null || !LineTypeCollection.Any())
          return;
        if (lineTypeCollectionIndex >= LineTypeCollection.Count)
          return;

        var tempItem = LineTypeCollection.ElementAtOrDefault(lineTypeCollectionIndex);
        if (tempItem == null)
          return;
        // Reference and system linetypes keep their loaded pattern strings and are not
        // reformatted.
        if (tempItem.LineType.IsReference || tempItem.LineType.IsSystemComponent)
          return;

        tempItem.IsMillimeter = useMm;
        // The item needs a conversion whenever the pattern is shown in inches.
        tempItem.ConvertRequired = !useMm;
        // Only the display string is replaced, so the change in unit does not write to the
        // document.
        tempItem.SetPatternDisplayOnly(tempItem.LineType.PatternString(useMm));
      }
      catch (Exception exc)
      {
        // A failure for one row is reported and the loop over the other rows carries on.
        HostUtils.DebugString("Exception caught during linetype ConvertPatternToCurrentUiInchOrMmFormat");
        HostUtils.ExceptionReport(exc);
      }
    }

    /// <summary>
    /// Callback from the View's grid-header click. Cycles the sort by name, by pattern, or toggles the
    /// usage column ascending/descending based on the column the user clicked.
    /// </summary>
    public void SortLinetypes(GridColumnEventArgs e)
    {
      // Commit in-progress grid cell edit before sorting, since sorting reorders the collection and
      // the grid would otherwise write the edited value back to the item at the wrong, new index.
      CommitGridEdit?.Invoke();

      // Column 0 is name, 1 is pattern and 2 is usage. For name and pattern the stored state is
      // the current one and picks the next: Default leads to ascending, Ascending to descending,
      // Descending to a reset to table order.
      if (e.Column.DisplayIndex == 0)
      {
        // Sorting by one column resets the other column's stored state, so only one sort is
        // remembered.
        RhinoAppSettings.SetInteger("LinetypeByPatternSort", (int)SortState.Default);
        var next = RhinoAppSettings.GetInteger("LinetypeByNameSort", (int)SortState.Default);
        SortLinetypesByName(next == (int)SortState.Default, next == (int)SortState.Descending);
      }
      else if (e.Column.DisplayIndex == 1)
      {
        RhinoAppSettings.SetInteger("LinetypeByNameSort", (int)SortState.Default);
        var next = RhinoAppSettings.GetInteger("LinetypeByPatternSort", (int)SortState.Default);
        SortLinetypesByPattern(next == (int)SortState.Default, next == (int)SortState.Descending);
      }
      else if (e.Column.DisplayIndex == 2)
      {
        // Usage sorting flips the stored direction on every click. The first click, with nothing
        // stored, sorts ascending.
        var usageAsc = RhinoAppSettings.GetBool("LinetypeByUsageAsc", true);
        LineTypeCollection = usageAsc
          ? new FilterCollection<LinetypeTempItem>(LineTypeCollection.OrderBy(c => c.UsageIndex))
          : new FilterCollection<LinetypeTempItem>(LineTypeCollection.OrderByDescending(c => c.UsageIndex));
        RhinoAppSettings.SetBool("LinetypeByUsageAsc", !usageAsc);
      }
    }

    /// <summary>
    /// Reorder <c>LineTypeCollection</c> alphabetically (ascending or descending) or reset to the native order.
    /// The choice is persisted so the sort survives panel reopen.
    /// </summary>
    public void SortLinetypesByName(bool ascending, bool reset)
    {
      // Only one sort can be active, so the pattern sort flag is cleared before sorting by name.
      SortByPattern = false;
      if (reset)
      {
        // Reset rebuilds the list from the document, which puts Continuous first and the rest in
        // name order.
        LoadLineTypeCollection(true, false);
        SortByName = false;
        SortByPattern = false;
        RhinoAppSettings.SetInteger("LinetypeByNameSort", (int)SortState.Default);
        RhinoAppSettings.SetInteger("LinetypeByPatternSort", (int)SortState.Default);
      }
      else
      {
        SortByName = true;
        if (ascending)
        {
          // The sort is applied to the current collection, so it works on whatever the last load
          // or sort produced.
          LineTypeCollection = new FilterCollection<LinetypeTempItem>(LineTypeCollection.OrderBy(c => c.Name));
          RhinoAppSettings.SetInteger("LinetypeByNameSort", (int)SortState.Ascending);
        }
        else
        {
          LineTypeCollection = new FilterCollection<LinetypeTempItem>(LineTypeCollection.OrderByDescending(c => c.Name));
          RhinoAppSettings.SetInteger("LinetypeByNameSort", (int)SortState.Descending);
        }
      }
    }

    /// <summary>
    /// Reorder <c>LineTypeCollection</c> by pattern signature (continuous length, first dash, first gap) ascending or
    /// descending, or reset to the native order. The choice is persisted.
    /// </summary>
    public void SortLinetypesByPattern(bool ascending, bool reset)
    {
      SortByName = false;
      if (reset)
      {
        LoadLineTypeCollection(true, false);
        SortByName = false;
        SortByPattern = false;
        RhinoAppSettings.SetInteger("LinetypeByNameSort", (int)SortState.Default);
        RhinoAppSettings.SetInteger("LinetypeByPatternSort", (int)SortState.Default);
      }
      else
      {
        SortByPattern = true;
        if (ascending)
        {
          // The keys go from solid length to first dash to first gap. For example "5" has keys (5,
          // 0, 0) and "1, 0.5" has keys (0, 1, 0.5), so the dashed pattern sorts before the solid
          // one.
          LineTypeCollection = new FilterCollection<LinetypeTempItem>(LineTypeCollection
            .OrderBy(p => GetContinuousLineLength(p.Pattern.ToLowerInvariant()))
            .ThenBy(p => GetFirstDashLength(p.Pattern.ToLowerInvariant()))
            .ThenBy(p => GetFirstGapLength(p.Pattern.ToLowerInvariant())));
          RhinoAppSettings.SetInteger("LinetypeByPatternSort", (int)SortState.Ascending);
        }
        else
        {
          LineTypeCollection = new FilterCollection<LinetypeTempItem>(LineTypeCollection.OrderByDescending(p => GetContinuousLineLength(p.Pattern.ToLowerInvariant()))
            .ThenByDescending(p => GetFirstDashLength(p.Pattern.ToLowerInvariant()))
            .ThenByDescending(p => GetFirstGapLength(p.Pattern.ToLowerInvariant())));
          RhinoAppSettings.SetInteger("LinetypeByPatternSort", (int)SortState.Descending);
        }
      }
    }

    void RefreshLinetypesSorting()
    {
      // Only the active sort is reapplied after a reload. A stored Default state does nothing, so
      // the table order stays.
      if (SortByName)
      {
        var sortName = RhinoAppSettings.GetInteger("LinetypeByNameSort", (int)SortState.Default);
        if (sortName == (int)SortState.Ascending)
        {
          SortLinetypesByName(true, false);
        }
        else if (sortName == (int)SortState.Descending)
        {
          SortLinetypesByName(false, false);
        }
      }

      if (SortByPattern)
      {
        var sortPatt = RhinoAppSettings.GetInteger("LinetypeByPatternSort", (int)SortState.Default);
        if (sortPatt == (int)SortState.Ascending)
        {
          SortLinetypesByPattern(true, false);
        }
        else if (sortPatt == (int)SortState.Descending)
        {
          SortLinetypesByPattern(false, false);
        }
      }
    }

    /// <summary> Returns the total length if the pattern is a single dash (no "," separator), else 0. </summary>
    double GetContinuousLineLength(string pattern)
    {
      try
      {
        // Solid line has no commas.
        if (!pattern.ToLowerInvariant().Contains(","))
          return double.Parse(pattern.ToLowerInvariant(), CultureInfo.InvariantCulture);

        return 0;
      }
      catch
      {
        return 0;
      }
    }

    /// <summary> Returns the first dash length of a comma separated pattern, or 0 if absent / unparseable. </summary>
    double GetFirstDashLength(string pattern)
    {
      try
      {
        // Continuous linetype has no comma.
        if (!pattern.Contains(","))
          return 0;

        // The split is on ", " exactly, so "1,0.5" without a space stays one entry, fails to parse
        // and gives 0.
        string[] patternSplit = pattern.ToLowerInvariant().Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);

        return patternSplit.Length > 0 ? double.Parse(patternSplit[0], CultureInfo.InvariantCulture) : 0;
      }
      catch
      {
        return 0;
      }
    }

    /// <summary> Returns the second comma separated segment as a double (first gap), or 0 if absent. </summary>
    double GetFirstGapLength(string pattern)
    {
      try
      {
        // Continuous linetype has no comma.
        if (!pattern.Contains(","))
          return 0;

        string[] patternSplit = pattern.ToLowerInvariant().Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);

        // A pattern with only one entry has no gap, so the result is 0.
        return patternSplit.Length > 1 ? double.Parse(patternSplit[1], CultureInfo.InvariantCulture) : 0;
      }
      catch
      {
        return 0;
      }
    }

    /// <summary>
    /// Notify the item-driven properties (Pattern, Cap/Join style, width, taper, ...) that their
    /// underlying values may have changed.
    /// </summary>
    void UpdateControls()
    {
      // These names are raised as strings. Controls bound to those names through the current item
      // refresh when the selection changes.
      RaisePropertyChanged("LineType");
      RaisePropertyChanged("Pattern");
      RaisePropertyChanged("SelectedCapStyleIndex");
      RaisePropertyChanged("SelectedJoinStyleIndex");
      RaisePropertyChanged("SelectedWidthUnitIndex");
      RaisePropertyChanged("Width");
      RaisePropertyChanged("TaperEnabled");
      RaisePropertyChanged("TaperEndWidth");
      RaisePropertyChanged("TaperPosition");
      RaisePropertyChanged("TaperWidth");
      RaisePropertyChanged("Name");
      RaisePropertyChanged("CurrentLinetypeHasShapes");
    }

    // Placeholder shown when the selected linetypes have different values.
    readonly string m_varies_text = Localization.LocalizeString("(varies)", 2118);

    /// <summary>
    /// Rebuild the localized list of width-unit labels (Pixels, Document, Millimeters, Meters, Inches,
    /// Feet) using the document's current length units.
    /// </summary>
    void SetupUnitNames()
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerial);
      if (doc == null)
        return;

      string doc_units = Localization.LocalizeString("Document", 2475);
      m_length_units = doc.ModelUnits;
      string doc_unit_name = doc_units + " (" + m_length_units.DisplayName + ")";
      // The current width unit index is read before UnitList is replaced, because rebuilding the
      // list can reset the bound selection.
      int index = CurrentLineTypeItem.SelectedWidthUnitIndex;
      UnitList = new List<string>
      {
        Localization.LocalizeString("Pixels", 2474),
        doc_unit_name,
        Localization.LocalizeString("Millimeters", 2476),
        Localization.LocalizeString("Meters", 2477),
        Localization.LocalizeString("Inches", 2478),
        Localization.LocalizeString("Feet", 2479)
      };

      // The old index is written back only after a change of document units, so the same unit
      // stays selected under its new label.
      if (index >= 0 && m_units_changed)
        CurrentLineTypeItem.SelectedWidthUnitIndex = index;
    }

    /// <summary>
    /// Rebuild <c>LineTypeCollection</c> from the document linetype table. The Continuous (index -1) linetype
    /// is always added first and is non-deletable; the others follow sorted alphabetically by name.
    /// Default linetypes are loaded into an empty document when <c>reset</c> is true, and deleted default
    /// linetypes are restored when <c>reloadDeleted</c> is true.
    /// </summary>
    public void LoadLineTypeCollection(bool reset, bool reloadDeleted)
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerial);
      if (reset)
      {
        // With reset the existing collection is cleared in place. Otherwise a new instance
        // replaces it.
        LineTypeCollection.Clear();
      }
      else
      {
        LineTypeCollection = new FilterCollection<LinetypeTempItem>();
      }

      // This sets up the default linetypes.
      if ((doc.Linetypes.ActiveCount == 0 && reset) || reloadDeleted)
        doc.Linetypes.LoadDefaultLinetypes(!reloadDeleted);

      // add the Continuous line type as it is not a normal linetype in the table, but needs to stay in the list.
      var ltCont = doc.Linetypes.FindIndex(-1);
      if (ltCont != null)
      {
        bool hasTaper = GetTaperPoints(ltCont, out double m_pos, out double m_mid, out double m_end);
        LineTypeCollection.Add(new LinetypeTempItem
        {
          DocumentRuntimeSerial = doc.RuntimeSerialNumber,
          LineType = ltCont,
          Name = ltCont.Name,
          Pattern = ltCont.PatternString(PatternIsMillimeter),
          IsMillimeter = PatternIsMillimeter,
          ConvertRequired = !PatternIsMillimeter,
          CanDelete = false,
          Width = ltCont.Width,
          TaperPosition = m_pos,
          TaperWidth = m_mid,
          TaperEndWidth = m_end,
          TaperEnabled = hasTaper
        });
      }
      var temp_list = new List<LinetypeTempItem>();
      // Deleted entries stay in the table and are filtered out here.
      foreach (var lt in doc.Linetypes.Where(c => !c.IsDeleted))
      {
        var line_type_item = CreateLineTypeItem(lt);
        temp_list.Add(line_type_item);
      }

      // The table linetypes follow Continuous in name order. This is the native order that a sort
      // reset goes back to.
      foreach (var item in temp_list.OrderBy(c => c.Name))
      {
        LineTypeCollection.Add(item);
      }

      // The first row, normally Continuous, becomes the current item after every load.
      CurrentLineTypeItem = LineTypeCollection.FirstOrDefault();
      SelectedGridViewIndex = 0;
      doc.Dispose();
    }

    bool GetTaperPoints(Rhino.DocObjects.Linetype lt, out double midPointParameter, out double midPointWidth, out double endWidth)
    {
      // These defaults are used when there is no taper: midpoint 0.5, mid width 1.0 and end width
      // equal to the linetype's width.
      midPointParameter = 0.5;
      midPointWidth = 1.0;
      endWidth = lt.Width;

      int index = lt.Index;
      Rhino.DocObjects.Linetype _lt;

      using (var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerial))
      {
        // The linetype is looked up in the document by index. An unset or unknown index finds
        // nothing, and the defaults are returned with false.
        _lt = doc?.Linetypes.FindIndex(index);
      }
      if (_lt == null)
        return false;

      var points = _lt.GetTaperPoints();
      if (points.Length == 0)
        return false;
      // A taper is read only as exactly three points: start, mid and end. X of the mid point is
      // the position, and the Y values are the widths.
      if (points.Length != 3)
        return false;
      midPointParameter = points[1].X;
      midPointWidth = points[1].Y;
      endWidth = points[2].Y;
      return true;
    }

    public LinetypeTempItem CreateLineTypeItem(Linetype lt)
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerial);
      if (doc == null)
        return new LinetypeTempItem();

      int index = lt.Index;
      // The document's table entry replaces the passed object when found. A copy not yet added has
      // no table entry, and the passed object is kept.
      Linetype temp_lt = doc.Linetypes.FindIndex(index);
      if (temp_lt != null)
        lt = temp_lt;

      string temp_pattern = lt.PatternString(PatternIsMillimeter);
      bool isReference = lt.IsReference;
      // Reference, system and pattern-locked linetypes are read-only in the panel. This flag gates
      // editing, deleting and purging for them.
      var canDelete = !isReference && !lt.IsSystemComponent && !lt.IsPatternLocked;
      var line_type_item = new LinetypeTempItem
      {
        DocumentRuntimeSerial = DocumentSerial,
        IsReference = isReference,
        IsMillimeter = PatternIsMillimeter,
        ConvertRequired = !m_pattern_is_millimeter,
        LineType = lt,
        Name = lt.Name,
        Pattern = temp_pattern,
        CanDelete = canDelete,
        WidthUnitSystem = lt.WidthUnits,
        Width = lt.Width
      };

      line_type_item.TaperEnabled = GetTaperPoints(lt, out var m_pos, out var m_start, out var m_end);
      line_type_item.TaperPosition = m_pos;
      line_type_item.TaperWidth = m_start;
      line_type_item.TaperEndWidth = m_end;

      // If no shapes exist the default ShapeSpacing needs to be set for the UI to respond correctly.
      if (!line_type_item.LineType.HasShapes && line_type_item.LineType.ShapeSpacing <= 0)
        line_type_item.LineType.ShapeSpacing = 10.0;

      return line_type_item;
    }

    /// <summary>
    /// Add a new linetype with an unused name and a single-segment pattern of 1 unit
    /// (25.4 when the pattern unit is inches).
    /// </summary>
    public void AddCommand()
    {
      // Setup mode is cleared so the table's Added event is queued and the new row is selected and
      // scrolled to on idle.
      LinetypesCommandPanel.SetupMode = false;
      var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerial);
      if (doc == null)
        return;
      using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Add Linetype", 3372)))
      {
        string next_lt_name = doc.Linetypes.GetUnusedLinetypeName();
        double value = 1.0;
        // Pattern values are given in millimeters, so one inch is 25.4.
        if (SelectedPatternUnitIndex == 1)//Inches
          value = 25.4;

        doc.Linetypes.Add(next_lt_name, new List<double> { value });
      }
      doc.Dispose();
    }

    /// <summary> Duplicate every selected linetype, naming the copies using the "Name 01", "Name 02", ... convention. </summary>
    public void CopyCommand()
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerial) ?? RhinoDoc.ActiveDoc;
      if (doc == null)
        return;

      var sourceLinetypes = SelectedItems
        .Where(it => it != null && it.LineType != null)
        .Select(it => it.LineType)
        .ToList();

      if (sourceLinetypes.Count == 0)
      {
        var fallback = LineTypeCollection.ElementAtOrDefault(SelectedGridViewIndex)?.LineType;
        if (fallback == null)
          return;
        sourceLinetypes.Add(fallback);
      }

      // Names are compared case-insensitively, so "Dash 01" and "dash 01" count as the same name.
      var reservedNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

      // Mute the panel refresh path while copying; the panel is reloaded explicitly below.
      LinetypesCommandPanel.SetupMode = true;
      try
      {
        using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Copy Linetypes", 3388)))
        {
          foreach (var source in sourceLinetypes)
          {
            // Each copy adds its name to the shared set, so two sources with the same base name
            // get different numbers.
            CopyLinetype(doc, source, reservedNames);
          }
        }
      }
      finally
      {
        LinetypesCommandPanel.SetupMode = false;
      }

      ReloadLinetypes(doc);
      doc.Dispose();
    }

    /// <summary>
    /// Duplicate a single linetype into the document, naming the copy "Name ##" where ## is incremented until a non-conflicting
    /// name is found. Names already given to sibling copies of the same Copy command are passed in and extended.
    /// </summary>
    private void CopyLinetype(RhinoDoc document, Linetype source, HashSet<string> reservedNames)
    {
      if (document == null || source == null)
        return;

      // Matches one or more digits, preceded by a space, at the end of the name string.
      var name_increment_regex = new Regex(@" \d+$");
      // A trailing " digits" suffix is dropped before numbering, so copying "Dashed 03" gives
      // "Dashed 01" if that name is free, not "Dashed 03 01".
      string baseName = name_increment_regex.Replace(source.Name, string.Empty);

      // Find the next unused "Name ##" candidate.
      int idx = 1;
      string nextLtName;
      do
      {
        // The number is padded to at least two digits. Index 7 gives "Border 07" and index 100
        // gives "Border 100".
        nextLtName = string.Format("{0} {1:D2}", baseName, idx);
        // A candidate must be free in the panel list, the document table and this command's
        // earlier copies.
        bool collidesWithItem = LineTypeCollection.Any(c => string.Equals(c.Name, nextLtName, StringComparison.InvariantCultureIgnoreCase));
        bool collidesWithDoc  = document.Linetypes.Any(c => string.Equals(c.Name, nextLtName, StringComparison.InvariantCultureIgnoreCase));
        bool collidesWithSibling = reservedNames.Contains(nextLtName);
        if (!collidesWithItem && !collidesWithDoc && !collidesWithSibling)
          break;
        idx++;
      }
      while (true);
      reservedNames.Add(nextLtName);

      var copied = source.DuplicateLinetype();
      // The unset index makes the table add a new entry instead of matching the source.
      copied.Index = RhinoMath.UnsetIntIndex;
      copied.Name = nextLtName;

      var item = CreateLineTypeItem(copied);
      // Cap, join, width and width units are copied onto the new item explicitly.
      item.LineType.LineCapStyle = source.LineCapStyle;
      item.LineType.LineJoinStyle = source.LineJoinStyle;
      item.Width = source.Width;
      item.WidthUnitSystem = item.LineType.WidthUnits = source.WidthUnits;

      // The taper is read from the source. The copy is not in the table yet, so reading it from
      // the copy would always give no taper.
      item.TaperEnabled = GetTaperPoints(source, out var m_pos, out var m_start, out var m_end);
      item.TaperPosition = m_pos;
      item.TaperWidth = m_start;
      item.TaperEndWidth = m_end;
      if (item.TaperEnabled)
        item.LineType.SetTaper(item.Width, new Point2d(item.TaperPosition, item.TaperWidth), item.TaperEndWidth);
      else
        item.LineType.RemoveTaper();

      document.Linetypes.Add(item.LineType);
    }

    /// <summary>
    /// Deletes the selected deletable linetypes (or the current one when nothing deletable is selected)
    /// in one undo record and removes them from the list.
    /// </summary>
    public void DeleteCommand()
    {
      // Setup mode stays on so the delete events are ignored. The list is updated here directly.
      LinetypesCommandPanel.SetupMode = true;
      var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerial);
      if (doc == null)
      {
        LinetypesCommandPanel.SetupMode = false;
        return;
      }

      var deletable = SelectedItems.Where(it => it != null && it.CanDelete).ToList();
      if (deletable.Count == 0 && CurrentLineTypeItem != null && CurrentLineTypeItem.CanDelete)
        deletable.Add(CurrentLineTypeItem);

      if (deletable.Count == 0)
      {
        LinetypesCommandPanel.SetupMode = false;
        // The document is disposed here because this path returns before the disposal at the end
        // of the method.
        doc.Dispose();
        return;
      }

      doc.UndoRecordingEnabled = true;
      using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Delete Linetypes", 3387)))
      {
        foreach (var item in deletable)
        {
          if (item?.LineType == null)
            continue;

          // Each linetype is fetched from the table again, so an entry deleted meanwhile is
          // skipped.
          var lt = doc.Linetypes.FindIndex(item.LineType.Index);
          // A row is removed from the list only if the table delete succeeded, so list and table
          // stay aligned.
          if (lt != null && doc.Linetypes.Delete(lt.Index, true))
            LineTypeCollection.Remove(item);
        }
      }

      // The old row indices are stale after removal, so the selection is cleared, which also
      // recomputes the Varies flags.
      SelectedRowIndices = new List<int>();
      RaisePropertyChanged(nameof(LineTypeCollection));
      LinetypesCommandPanel.SetupMode = false;

      doc.Dispose();
    }

    /// <summary>
    /// Finds the linetypes that are not used by any object, layer or section style, asks the user for
    /// confirmation and deletes them in one undo record.
    /// </summary>
    public void PurgeUnusedLinetypes()
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerial);
      if (doc == null)
        doc = RhinoDoc.ActiveDoc;

      var unusedItems = new List<LinetypeTempItem>();
      foreach (var item in LineTypeCollection)
      {
        // Read-only linetypes are never candidates, whatever their use.
        if (item.LineType.IsSystemComponent || item.LineType.IsReference || item.LineType.IsPatternLocked)
          continue;

        // Skip the Continuous linetype.
        if (item.LineType.Index == -1)
          continue;

        int linetypeIndex = item.LineType.Index;

        // A linetype counts as used if an object, a layer or a section style uses it directly or
        // as the boundary linetype of a section style.
        if (doc.Objects.Any(obj => obj.Attributes.LinetypeIndex == linetypeIndex
            || obj.Attributes.GetCustomSectionStyle()?.GetBoundaryLinetype()?.Index == linetypeIndex))
          continue;
        if (doc.Layers.Any(layer => layer.LinetypeIndex == linetypeIndex
            || layer.GetCustomSectionStyle()?.GetBoundaryLinetype()?.Index == linetypeIndex))
          continue;
        if (doc.SectionStyles.Any(section_style => section_style.GetBoundaryLinetype()?.Index == linetypeIndex))
          continue;

        unusedItems.Add(item);
      }

      string message = Localization.LocalizeString("Purge Linetypes", 3330);
      // With nothing to purge, the user is told so and the document is left unchanged.
      if (!unusedItems.Any())
      {
        Dialogs.ShowMessage(
          Localization.LocalizeString("No unused linetypes to remove.", 3358),
          message,
          ShowMessageButton.OK,
          ShowMessageIcon.Information);
        return;
      }

      // Only an explicit Yes deletes. Closing the dialog cancels.
      if (Dialogs.ShowMessage(
        unusedItems.Count == 1
          ? Localization.LocalizeString("Remove 1 unused linetype?", 3395)
          : string.Format(Localization.LocalizeString("Remove {0} unused linetypes?", 3442), unusedItems.Count),
        message,
        ShowMessageButton.YesNo,
        ShowMessageIcon.Question) != ShowMessageResult.Yes)
      {
        return;
      }

      doc.UndoRecordingEnabled = true;
      using (new RhinoDocUndoRecord(doc, message))
      {
        foreach (var item in unusedItems)
        {
          doc.Linetypes.Delete(item.LineType.Index, true);
          // The rows are removed directly. Without setup mode the table events also queue a reload
          // on idle.
          LineTypeCollection.Remove(item);
        }
      }

      doc.Views.Redraw();
      RaisePropertyChanged(nameof(LineTypeCollection));
      Dialogs.ShowMessage(
        unusedItems.Count == 1
          ? Localization.LocalizeString("Purged 1 unused linetype.", 3846)
          : string.Format(Localization.LocalizeString("Purged {0} unused linetypes.", 3850), unusedItems.Count),
        message,
        ShowMessageButton.OK,
        ShowMessageIcon.Information);
    }

    /// <summary> Open the "Import Linetypes" dialog and add every checked entry to the document. </summary>
    public void ImportButtonCommand()
    {
      var dialog = new LinetypeImportDialog(RhinoDoc.FromRuntimeSerialNumber(DocumentSerial));
      // With nothing to import the dialog is not shown.
      if (!dialog.Linetypes.Any())
        return;

      if (dialog.ShowModal(RhinoEtoApp.MainWindowForOwner) != Rhino.Commands.Result.Success)
        return;

      var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerial);
      if (doc == null)
        return;

      using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Import Linetypes", 3374)))
      {
        bool cancel = false;
        bool apply_all = false;
        foreach (var lt in dialog.Linetypes)
        {
          if (!lt.Checked)
            continue;

          if (!lt.Linetype.IsValid)
            continue;

          // Names are compared case-insensitively, so "dashed" conflicts with "Dashed".
          var existing_linetype = doc.Linetypes.Any(c => string.Equals(c.Name, lt.Name, StringComparison.InvariantCultureIgnoreCase));
          if (existing_linetype)
          {
            var existing = doc.Linetypes.FirstOrDefault(c => string.Equals(c.Name, lt.Name, StringComparison.InvariantCultureIgnoreCase));
            if (existing != null)
            {
              if (cancel)
                continue;

              if (!apply_all)
              {
                // The result codes are: 0 stops the whole import at once, 1 replaces this one, 2
                // replaces this one and all later conflicts, 3 skips this one, and 4 skips this
                // and every later conflict.
                int result = LinetypeImportDialog.ImportLinetypeNameConflictDialog(lt.Linetype, existing);
                // Returning ends the undo record block, so imports already done stay in one
                // undoable step.
                if (result == 0)
                  return;
                else if (result == 2)
                  apply_all = true;

                if (result == 3)
                  continue;
                else if (result == 4)
                  cancel = true;
                else if (result == 1 || result == 2)
                  doc.Linetypes.Modify(lt.Linetype, existing.LinetypeIndex, true);
              }
              else
              {
                // This is the apply-all status for all other remaining matches.
                doc.Linetypes.Modify(lt.Linetype, existing.LinetypeIndex, true);
              }
            }
            // A conflicting linetype is never added as a new entry. It is only modified in place
            // or skipped.
            continue;
          }

          // Add the unique linetypes directly to the document.
          doc.Linetypes.Add(lt.Linetype);
        }
      }
      doc.Views.Redraw();
    }

    /// <summary>
    /// Restores deleted default linetypes inside an undo record, reloads the panel and fires LinetypeChanged.
    /// </summary>
    public void ReloadDeletedDefaultLinetypes()
    {
      // The active document stands in when the serial no longer resolves.
      var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerial) ?? RhinoDoc.ActiveDoc;
      LinetypesCommandPanel.SetupMode = true;
      try
      {
        if (doc != null)
        {
          doc.UndoRecordingEnabled = true;
          // Restoring the defaults happens inside the undo record, so one undo removes all
          // restored linetypes.
          using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Add Default Linetypes", 3394)))
          {
            LineTypeCollection = new FilterCollection<LinetypeTempItem>();
            // reloadDeleted = true brings back deleted default linetypes even when the table is
            // not empty.
            LoadLineTypeCollection(true, true);
          }
        }
        else
        {
          LineTypeCollection = new FilterCollection<LinetypeTempItem>();
          LoadLineTypeCollection(true, true);
        }

        RaisePropertyChanged(nameof(LineTypeCollection));
      }
      finally
      {
        // Setup mode is cleared in finally, so a failed load does not leave the panel ignoring
        // table events.
        LinetypesCommandPanel.SetupMode = false;
      }

      // Listeners are notified explicitly, because the table events from the restore were ignored
      // under setup mode.
      LinetypeChanged(this, null);
    }

    /// <summary>
    /// An empty delegate makes raising the event safe without a null check. The field is static, so
    /// every panel instance shares its subscribers.
    /// </summary>
    public static EventHandler LinetypeChanged = delegate { };
  }
}
