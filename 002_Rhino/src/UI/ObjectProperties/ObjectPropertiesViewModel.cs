/*
 * Backs the object properties panel: it reads the attributes of the selected Rhino objects into
 * bindable properties and writes user edits from those properties back into the document.
 * UpdateSelections or OnUpdatePage stores the selection (expanding selected block sub-objects),
 * refreshes option lists and calls IterateObjects. IterateObjects asks native code which
 * attributes differ across the selection, then calls the Set...Properties helpers to fill each
 * control or mark it as varying. While SetupUi is true, setters only update state. Once it is
 * false, a user edit reaches ModifySelectObjectAttributes and ModifyObjects, which duplicate each
 * object's attributes, apply the properties that don't show "(varies)" and record one undo step.
 * Option lists are FilterCollections whose filters hide the "(varies)" entry unless values differ,
 * and the linetype list is rebuilt when the document's linetype table changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.UI.DialogPanels;
using Rhino.UI.Forms.Internal;
using Rhino.UI.Internal;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Forms;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// Setters raise change notifications through the ViewModel base, and most of them end by calling
  /// ModifySelectObjectAttributes, so assigning a property outside setup mode changes the selected
  /// objects.
  /// </summary>
  class ObjectPropertiesViewModel : ViewModel
  {
    /// <summary>
    /// Null when built with the serial-number constructor; ModifySelectObjectAttributes then calls
    /// ModifyObjects directly instead of routing the write through the host.
    /// </summary>
    readonly ObjectPropertiesPageHost m_host;
    bool m_enable_iso_curve_density_controls;
    bool m_display_color_varies;
    bool m_plot_color_varies;
    bool m_linetype_varies;
    bool m_iso_curve_varies;
    /// <summary>
    /// True while values are being loaded from the selection; ModifySelectObjectAttributes returns
    /// at once and several setters skip side effects, so loading never writes back to objects.
    /// UpdateSelections, OnUpdatePage and IterateObjects set and clear it.
    /// </summary>
    public bool SetupUi;
    bool m_plot_weight_varies;
    bool m_layer_varies;
    /// <summary>
    /// Null means the selected objects disagree and is shown as an indeterminate state;
    /// ModifyObjects leaves the matching attribute untouched while it is null.
    /// </summary>
    bool? m_has_custom_mesh;
    bool? m_casts_shadows;
    bool? m_receives_shadows;
    bool? m_show_surface_iso_curve;
    int m_display_color_selected_index;
    int m_plot_color_selected_index;
    int m_iso_curve_density;
    int m_linetype_index;
    int m_layer_index;
    /// <summary>
    /// Runtime serial of the document whose selection is shown; every document lookup in this class
    /// goes through it.
    /// </summary>
    uint m_document_serial_number;
    /// <summary>
    /// Index:Text pairs of the linetype list last bound; compared with a freshly built list so an
    /// unchanged list is not rebound.
    /// </summary>
    string[] m_linetype_items_signature;
    /// <summary>
    /// Document the linetype list was last built for; a different current serial forces a rebuild
    /// even when the list is not dirty.
    /// </summary>
    uint m_linetype_items_document_serial_number;
    /// <summary>
    /// Starts true so the first call to RebuildLineTypeItemsIfChanged always builds the list.
    /// </summary>
    bool m_linetype_items_dirty = true;
    int m_plot_weight_selected_index;
    double m_plot_weight;
    #region Properties
    /// <summary>
    /// Built by GetDisplayColors(false) as (varies), Unset Color, By Layer, By Parent, By Material,
    /// Custom...; filters hide entries per mode, and Custom... stays last so code can address it as
    /// Count - 1.
    /// </summary>
    public FilterCollection<ObjectPropertySourceItem> DisplayColorItems { get; set; }
    /// <summary>
    /// Built by GetDisplayOverrideOptions as (varies), By View, each display mode that allows
    /// object assignment, then Multiple Viewports... last.
    /// </summary>
    public FilterCollection<ObjectPropertySourceItem> DisplayOverrideSourceItems { get; set; }
    /// <summary>
    /// Built by GetDisplayColors(true) as (varies), By Display, By Layer, By Parent, Custom...,
    /// with Custom... last.
    /// </summary>
    public FilterCollection<ObjectPropertySourceItem> PlotColorItems { get; set; }

    /// <summary>
    /// Holds the "(varies)" text when URLs differ; UrlIsValid and ModifyObjects compare against
    /// that text.
    /// </summary>
    string m_url;
    string m_object_type;
    string m_object_name;
    ObjectPlotWeightSource m_plot_weight_source;

    // Display property items
    Color m_display_color = Colors.White;
    /// <summary>
    /// Current display color entry; its Text and ObjectColorSource decide what ModifyObjects writes
    /// for display color.
    /// </summary>
    ObjectPropertySourceItem m_object_property_source_item;

    ObjectPropertySourceItem m_plot_color_item;

    Color m_print_color = Colors.White;
    double m_linetype_scale;
    bool m_linetype_scale_varies;
    string m_print_width_text;

    FilterCollection<ObjectPropertySourceItem> m_section_items;
    bool m_section_varies;
    int m_section_selected_index;
    /// <summary>
    /// Set when a display color entry is chosen outside setup; ModifyObjects writes color only
    /// while it is true and clears it afterwards, so other edits neither reset colors nor prompt
    /// about face colors.
    /// </summary>
    bool m_display_color_dirty;
    /// <summary>
    /// Section style returned by the section style dialog, applied as a custom style when
    /// m_is_document_section_style is false.
    /// </summary>
    SectionStyle m_section_style;
    int m_section_style_index;
    bool m_is_document_section_style;
    /// <summary>
    /// Tells the next ModifyObjects to apply the dialog's style, either by document index
    /// m_section_style_index or as m_section_style; cleared at the end of that call.
    /// </summary>
    bool m_update_section_style;
    ObjectPropertySourceItem m_section_source_item;

    ObjectPropertySourceItem m_linetype_item;
    FilterCollection<ObjectPropertySourceItem> m_line_type_items;
    bool m_display_override_varies;
    bool m_display_override_enabled = true;
    int m_display_override_selected_index;
    ObjectPropertySourceItem m_display_override_source_item;
    /// <summary>
    /// Answer to the reset-face-colors prompt; kept across objects in one ModifyObjects pass so the
    /// question is asked once, and reset to None by OnUpdatePage.
    /// </summary>
    ShowMessageResult m_message_result;

    public FilterCollection<ObjectPropertySourceItem> SectionItems
    {
      get => m_section_items;
      set => SetProperty(value, ref m_section_items);
    }

    public FilterCollection<ObjectPropertySourceItem> LineTypeItems
    {
      get => m_line_type_items;
      set => SetProperty(value, ref m_line_type_items);
    }

    bool m_is_per_face_color;
    bool m_is_custom_color;
    bool m_enable_iso_curve_density;
    /// <summary>
    /// Holds one instance definition name per selected block sub-object; ModifyObjects uses its
    /// first entry and its count for the toast message.
    /// </summary>
    List<string> BlockChildren { get; set; } = []; // always initialize for XAML bindings

    // Cache strings of shared items
    readonly string m_varies = Localization.LocalizeString("(varies)", 2146);
    readonly string m_by_display = Localization.LocalizeString("By Display", 2147);
    readonly string m_by_layer = Localization.LocalizeString("By Layer", 2148);
    readonly string m_by_parent = Localization.LocalizeString("By Parent", 2149);
    readonly string m_by_material = Localization.LocalizeString("By Material", 2273);
    readonly string m_by_clipping_plane = Localization.LocalizeString("By Clipping Plane", 2150);
    readonly string m_participate_with_all = Localization.LocalizeString("All", 2151);
    readonly string m_participate_with_none = Localization.LocalizeString("None", 2152);
    readonly string m_participate_custom = Localization.LocalizeString("Custom...", 2153);
    readonly string m_no_color = Localization.LocalizeString("Unset Color", 2539);
    readonly string m_custom = Localization.LocalizeString("Custom...", 2162);
    readonly string m_by_view = Localization.LocalizeString("By View", 2163);
    readonly string m_multiple_views = Localization.LocalizeString("Multiple Viewports...", 2164);

    #endregion

    #region AttributeEvents

    /// <summary>
    /// Raised before each user-driven write to the selected objects, whether the write then runs
    /// directly or through the host.
    /// </summary>
    internal static event EventHandler BeforeModifyObjects;

    bool m_panel_enabled;

    bool m_enable_custom_mesh_controls;

    /// <summary>
    /// Turned off when the selection holds only block geometry that cannot be edited; see
    /// SortSelectedObjectsSubObjects and IterateObjects.
    /// </summary>
    public bool PanelEnabled
    {
      get => m_panel_enabled;
      set => SetProperty(value, ref m_panel_enabled);
    }

    public string ObjectShortDescription
    {
      get => m_object_type;
      set => SetProperty(value, ref m_object_type);
    }

    public string ObjectName
    {
      get => m_object_name;
      set
      {
        // SetProperty returns false for an unchanged value, so assigning the same name does not
        // trigger a write.
        if (!SetProperty(value, ref m_object_name))
          return;
        ModifySelectObjectAttributes();
      }
    }

    public int LayerIndex
    {
      get => m_layer_index;
      set
      {
        // Unlike most setters, the write below runs even when the index is unchanged; outside
        // setup that rewrites the layer of every selected object. The display color index is
        // notified as well.
        SetProperty(value, ref m_layer_index);
        RaisePropertyChanged(nameof(DisplayColorSelectedIndex));
        ModifySelectObjectAttributes();
      }
    }

    public bool LayerVaries
    {
      get => m_layer_varies;
      set => SetProperty(value, ref m_layer_varies);
    }

    public bool RefreshLayers { get; set; }

    public Color DisplayColor
    {
      get=> m_display_color;
      set
      {
        if (!SetProperty(value, ref m_display_color))
          return;
        // Also notifies DisplayColorItem so bindings on the selected entry refresh with the new
        // color.
        RaisePropertyChanged(nameof(DisplayColorItem));
      }
    }

    public bool DisplayColorVaries
    {
      get => m_display_color_varies;
      set
      {
        SetProperty(value, ref m_display_color_varies);
        // The filter keeps (varies) only while colors differ and keeps Unset Color only for
        // per-face editing; per-face editing also hides By Layer, By Parent and By Material.
        // Example: one Brep, no face picked, colors equal shows By Layer, By Parent, By Material,
        // Custom....
        DisplayColorItems.Filter = filter => m_is_per_face_color
          ? m_display_color_varies
            ? filter.Text != m_by_layer && filter.Text != m_by_parent && filter.Text != m_by_material
            : filter.Text != m_varies && filter.Text != m_by_layer && filter.Text != m_by_parent && filter.Text != m_by_material
          : m_display_color_varies
            ? filter.Text != m_no_color
            : filter.Text != m_varies && filter.Text != m_no_color;
        DisplayColorItems.Refresh();
        if (!value) return;
        // Setting -1 first guarantees the next assignment is a change, so index 0, which is
        // (varies) after filtering, is selected and notified even if 0 was already stored.
        DisplayColorSelectedIndex = -1;
        DisplayColorSelectedIndex = 0;
      }
    }

    public bool IsCustomColor
    {
      get => m_is_custom_color;
      set => SetProperty(value, ref m_is_custom_color);
    }

    public bool IsPerFaceColor
    {
      get => m_is_per_face_color;
      set
      {
        SetProperty(value, ref m_is_per_face_color);
        // Re-applies the filter and refreshes it so the visible entries follow the new per-face
        // state.
        DisplayColorItems.Filter = filter => m_is_per_face_color
          ? m_display_color_varies
            ? filter.Text != m_by_layer && filter.Text != m_by_parent && filter.Text != m_by_material
            : filter.Text != m_varies && filter.Text != m_by_layer && filter.Text != m_by_parent && filter.Text != m_by_material
          : m_display_color_varies ? filter.Text != string.Empty : filter.Text != m_varies && filter.Text != m_no_color;
        DisplayColorItems.Refresh();

        if (DisplayColorItem is null)
          return;

        if (!IsPerFaceColor)
          return;

        // The filtered list changed, so the current entry's position is recomputed; this is done
        // only for per-face editing.
        DisplayColorSelectedIndex = DisplayColorItems.IndexOf(DisplayColorItem);
      }
    }

    public int DisplayColorSelectedIndex
    {
      get => m_display_color_selected_index;
      set
      {
        SetProperty(value, ref m_display_color_selected_index);
        if (value == -1) return; // never set -1 (exception for WPF)

        // value indexes the filtered list, so the same number can mean different entries depending
        // on DisplayColorVaries and IsPerFaceColor.
        DisplayColorItem = DisplayColorItems[value];
        IsCustomColor = DisplayColorItem.Text == m_custom;
        // Choosing a real color while (varies) is listed leaves varies mode; choosing (varies)
        // itself stays in it.
        if (!DisplayColorVaries || DisplayColorItem.Text == m_varies) return;

        // Trigger change in UI
        DisplayColorVaries = false;
        // Leaving varies mode removes (varies) from the front of the list, so every entry moves up
        // by one; decrementing keeps the stored index on the chosen entry. Example: By Layer at 1
        // in [(varies), By Layer, ...] becomes 0 in [By Layer, ...].
        m_display_color_selected_index--;
        RaisePropertyChanged(nameof(DisplayColorSelectedIndex));
      }
    }

    public ObjectPropertySourceItem DisplayColorItem
    {
      get => m_object_property_source_item;
      set
      {
        // Copies the entry's color into DisplayColor, marks the color as user-chosen outside
        // setup, and requests a write; a null entry stops before any of that.
        SetProperty(value, ref m_object_property_source_item);
        if (value is null)
          return;

        if (DisplayColor != value.Color)
          DisplayColor = value.Color;

        if (!SetupUi)
          m_display_color_dirty = true;

        ModifySelectObjectAttributes();
      }
    }

    /// <summary>
    /// Show color picker when User clicks on custom color
    /// </summary>
    /// <returns>True if dialog was successful, ie User changed custum color</returns>
    public bool ChangeCustomDisplayColor()
    {
      if (DisplayColorItem is null)
        return false;

      if (DisplayColorItems is null)
        return false;

      var current_color = new Color(DisplayColorItem.Color.R, DisplayColorItem.Color.G, DisplayColorItem.Color.B, DisplayColorItem.Color.A);
      if (current_color.A == 0f)
        current_color.A = 0.25f; // so eye dropper works correctly
      var dialog = new ColorDialog {Color = current_color};
      // Per-face colors are written without alpha, so transparency is offered only for
      // object-level colors.
      dialog.AllowAlpha = !IsPerFaceColor;
      var dialog_result = dialog.ShowDialog(RhinoEtoApp.MainWindow);
      if (dialog_result != DialogResult.Ok) 
        return false;

      var c = dialog.Color;
      // A fully transparent pick is raised to 0.25 alpha, the same as the starting color.
      if (c.A == 0f)
        c.A = 0.25f;

      // Per-face colors are then forced opaque.
      if (IsPerFaceColor)
        c.A = 1f;

      // Order matters: leaving varies mode first settles the filtered list, so Count - 1 is
      // Custom... when it is recolored and selected; selecting it sets DisplayColorItem and
      // triggers the write.
      DisplayColorVaries = false;
      DisplayColor = c;
      DisplayColorItems[DisplayColorItems.Count - 1].Color = c;
      DisplayColorSelectedIndex = DisplayColorItems.Count - 1;

      return true;
    }

    public Color PrintColor
    {
      get=> m_print_color;
      set
      {
        if (!SetProperty(value, ref m_print_color))
          return;
        // Also notifies PlotColorItem so bindings on the selected plot entry refresh.
        RaisePropertyChanged(nameof(PlotColorItem));
      }
    }

    public bool PlotColorVaries
    {
      get=> m_plot_color_varies;
      set
      {
        SetProperty(value, ref m_plot_color_varies);
        // Hides (varies) unless plot colors differ across the selection.
        PlotColorItems.Filter = filter => m_plot_color_varies ? filter.Text != string.Empty : filter.Text != m_varies;
        PlotColorItems.Refresh();

        // Delay call to UI, otherwise Windows platform is giving issues
        Application.Instance.AsyncInvoke(() => RaisePropertyChanged(nameof(PlotColorItems)));

        if (!value) return;
        // Same -1 then 0 step as DisplayColorVaries, forcing (varies) to be selected and notified;
        // the notification is also queued to the UI loop.
        PlotColorSelectedIndex = -1;
        PlotColorSelectedIndex = 0;
        Application.Instance.AsyncInvoke(() => RaisePropertyChanged(nameof(PlotColorSelectedIndex)));

      }
    }

    public int PlotColorSelectedIndex
    {
      get => m_plot_color_selected_index;
      set
      {
        SetProperty(value, ref m_plot_color_selected_index);
        if (value == -1) return; // never set -1 (exception for WPF)

        // Selecting an entry copies its color into PrintColor and requests a write through
        // PlotColorItem.
        PlotColorItem = PlotColorItems[m_plot_color_selected_index];
        if (!PlotColorVaries || PlotColorItem.Text == m_varies) return;

        // Same index shift as DisplayColorSelectedIndex: leaving varies mode drops (varies) from
        // the front, so the stored index moves down by one; the notification is queued to the UI
        // loop.
        PlotColorVaries = false;
        m_plot_color_selected_index--;
        Application.Instance.AsyncInvoke(() => RaisePropertyChanged(nameof(PlotColorSelectedIndex)));

      }
    }

    public ObjectPropertySourceItem PlotColorItem
    {
      get => m_plot_color_item;
      set
      {
        SetProperty(value, ref m_plot_color_item);
        if (PrintColor != value.Color)
        {
          PrintColor = value.Color;
        }
        // Every assignment requests a write, even when the color already matched; outside setup
        // that rewrites plot color source and color on all selected objects.
        ModifySelectObjectAttributes();
      }
    }

    public void ShowPlotColorPickerDialog()
    {
      var dialog = new ColorDialog {Color = PlotColorItem.Color};
      dialog.AllowAlpha = true;

      var dialog_result = dialog.ShowDialog(RhinoEtoApp.MainWindow);
      if (dialog_result != DialogResult.Ok) return;

      // On OK it leaves varies mode, stores the color in the last entry, Custom..., and selects
      // it, which writes the color to the objects.
      var c = dialog.Color;
      PlotColorVaries = false;
      PrintColor = c;
      PlotColorItems[PlotColorItems.Count - 1].Color = c;
      PlotColorSelectedIndex = PlotColorItems.Count - 1;
    }

    public int PlotWeightSelectedIndex
    {
      get => m_plot_weight_selected_index;
      set
      {
        // Writes only for a changed, non-negative index; a negative index only clears the combo's
        // selection.
        if (!SetProperty(value, ref m_plot_weight_selected_index))
          return;
        if (value < 0)
          return;
        ModifySelectObjectAttributes();
      }
    }

    public int LinetypeIndex
    {
      get => m_linetype_index;
      set
      {
        SetProperty(value, ref m_linetype_index);
        if (value == -1) return; // never set -1 (exception for WPF)


        // value indexes the filtered list. Selecting the last entry, Custom..., does not write;
        // ShowLinetypeDialog then runs the SetCustomLinetype command for it.
        LinetypeItem = LineTypeItems[value];
        if (value != LineTypeItems.Count - 1)
          ModifySelectObjectAttributes();
      }
    }

    public bool LinetypeVaries
    {
      get => m_linetype_varies;
      set
      {
        if (!SetProperty(value, ref m_linetype_varies))
          return;

        // Re-filters before selecting index 0, so index 0 is (varies) when value is true.
        ApplyLinetypeVariesFilter();

        if (value)
          LinetypeIndex = 0;
      }
    }

    void ApplyLinetypeVariesFilter()
    {
      // Copies the flag into a local so the filter closure keeps this call's value instead of
      // reading the field later; callers re-run this whenever the flag or the list changes.
      var linetype_varies = m_linetype_varies;
      LineTypeItems.Filter = filter => linetype_varies ? filter.Text != string.Empty : filter.Text != m_varies;
      LineTypeItems.Refresh();
    }

    public ObjectPropertySourceItem LinetypeItem
    {
      get => m_linetype_item;
      set => SetProperty(value, ref m_linetype_item);
    }

    public double LinetypeScale
    {
      get => m_linetype_scale;
      set
      {
        if (!SetProperty(value, ref m_linetype_scale))
          return;
        // A changed scale requests a write; ModifyObjects skips the scale while
        // LinetypeScaleVaries is true.
        ModifySelectObjectAttributes();
      }
    }

    public bool LinetypeScaleVaries
    {
      get => m_linetype_scale_varies;
      set => SetProperty(value, ref m_linetype_scale_varies);
    }

    public bool PlotWeightVaries
    {
      get=> m_plot_weight_varies;
      set => SetProperty(value, ref m_plot_weight_varies);
    }

    public ObjectPlotWeightSource PlotWeightSource
    {
      get=> m_plot_weight_source;
      set => SetProperty(value, ref m_plot_weight_source);
    }

    public string PrintWidthText
    {
      get => m_print_width_text;
      set
      {
        // Only continue when the text changed
        if (!SetProperty(value, ref m_print_width_text))
          return;

        // (varies) is display text only, never a width to apply.
        if (value == m_varies)
          return;

        // Ignore empty text
        if (string.IsNullOrEmpty(value))
          return;

        // See if the number can be parsed, otherwise it is a special case
        if (!double.TryParse(value.Split(' ')[0], System.Globalization.NumberStyles.AllowDecimalPoint,
               System.Globalization.CultureInfo.InvariantCulture, out var val) && PlotWeightSource != ObjectPlotWeightSource.PlotWeightFromObject)
        {
          // Unparsable text with a source other than From Object writes the current attributes
          // without changing the width; with From Object it continues with val at 0, so the
          // special strings below can replace it.
          ModifySelectObjectAttributes();
          return;
        }

        // Only the first space-separated token is parsed, with invariant culture and decimal point
        // only, so "0.35 mm" gives 0.35. Tiny positive values are clamped, so 0.00005 becomes
        // 0.0001, while -1 and 0 are kept as markers.
        if (val != -1 && val != 0 && val < 0.0001)
          val = 0.0001;
        // The No Print, Hairline and Default strings map to -1, 0.0001 and 0, overriding any
        // parsed number.
        if (value == Internal.PlotWidth.NoPrintString)
          val = -1;
        if (value == Internal.PlotWidth.HairlineString)
          val = 0.0001;
        if (value == Internal.PlotWidth.DefaultString)
          val = 0;

        // Typing a width switches the source to From Object before the write.
        PlotWeightVaries = false;

        // Update plot width properties
        PlotWeightSource = ObjectPlotWeightSource.PlotWeightFromObject;
        PlotWeight = val;
        ModifySelectObjectAttributes();
      }
    }

    public double PlotWeight
    {
      // Only stores the value; PrintWidthText and ModifyObjects decide when it is written.
      get => m_plot_weight;
      set
      {
        SetProperty(value, ref m_plot_weight);
      }
    }

    public bool DisplayOverrideVaries
    {
      get => m_display_override_varies;
      set
      {
        SetProperty(value, ref m_display_override_varies);
        // Hides (varies) unless overrides differ; the collection change is notified so the combo
        // rebinds.
        DisplayOverrideSourceItems.Filter = filter => m_display_override_varies ? filter.Text != string.Empty : filter.Text != m_varies;
        DisplayOverrideSourceItems.Refresh();
        RaisePropertyChanged(nameof(DisplayOverrideSourceItems));

        if (!value) return;
        // -1 then 0 forces (varies) to be selected and notified.
        DisplayOverrideSelectedIndex = -1;
        DisplayOverrideSelectedIndex = 0;
      }
    }

    public int DisplayOverrideSelectedIndex
    {
      get => m_display_override_selected_index;
      set
      {
        SetProperty(value, ref m_display_override_selected_index);
        // Negative indexes clear the selection without writing.
        if (value < 0) return;

        DisplayOverrideSourceItem = DisplayOverrideSourceItems[value];
        // Multiple Viewports... is not applied here; ShowDisplayOverrideDialog edits per-viewport
        // overrides instead.
        if (DisplayOverrideSourceItem.Text != m_multiple_views)
          ModifySelectObjectAttributes();
      }
    }

    public void ShowDisplayOverrideDialog()
    {
      // Runs only when the last entry, Multiple Viewports..., is selected.
      if (DisplayOverrideSelectedIndex != DisplayOverrideSourceItems.Count - 1)
        return;

      using (var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber))
      {
        // Undo recording is turned on so the dialog's edits and any rollback land in one undo
        // step.
        doc.UndoRecordingEnabled = true;
        using (new RhinoDocUndoRecord(DocumentSerialNumber, Localization.LocalizeString("Override Display Mode", 3382)))
        {
          var dialogResult = new DisplayModeOverrideDialog(SelectedObjects.Select(c => c.Id).ToList(), DocumentSerialNumber).ShowSemiModal(doc, RhinoEtoApp.MainWindow);
          // On success the dialog has applied its changes, and IterateObjects reloads the panel
          // from them.
          if (dialogResult == Result.Success)
          {
            IterateObjects();
            return;
          }

          // Otherwise the overrides captured when the dialog opened are written back per object
          // and viewport key: an empty Guid means that viewport had no override, so it is removed,
          // and any other id restores that display mode.
          foreach (var item in DisplayModeOverrideDialog.StartupCollection)
          {
            var ro = doc.Objects.Find(item.Key);
            if (ro is null) continue;
            if (ro.IsReference) continue; // reference objects cannot be changed
            var attributes = ro.Attributes.Duplicate();
            var assignments = item.Value;
            foreach (var key in assignments.Keys)
            {
              assignments.TryGetValue(key, out var display_mode);

              if (display_mode == Guid.Empty)
                attributes.RemoveDisplayModeOverride(key);

              else
                attributes.SetDisplayModeOverride(DisplayModeDescription.GetDisplayMode(display_mode), key);

              // ModifyAttributes runs once per viewport entry, each time with the attributes
              // accumulated so far.
              doc.Objects.ModifyAttributes(ro.Id, attributes, true);
            }
          }
        }

        doc.Views.Redraw();
        IterateObjects();
      }
    }

    public bool DisplayOverrideEnabled
    {
      get => m_display_override_enabled;
      set => SetProperty(value, ref m_display_override_enabled);
    }

    public ObjectPropertySourceItem DisplayOverrideSourceItem
    {
      get => m_display_override_source_item;
      set => SetProperty(value, ref m_display_override_source_item);
    }

    public void ShowSectionStylePickerDialog()
    {
      // Only edit when there is a Custom Section Style
      var num = SectionItems.Count - 1 - SectionSelectedIndex;
      // num is 0 only when the last entry, Custom..., is selected; e.g. 9 entries with index 8
      // gives 9 - 1 - 8 = 0.
      if (num > 0)
        return;

      // The dialog starts from the first selected object's custom style, or from a new style when
      // there is none.
      var section_style = SelectedObjects.FirstOrDefault()?.Attributes.GetCustomSectionStyle() ?? new SectionStyle();
      var dialog = new SectionStyleCommandDialog(DocumentSerialNumber, section_style, SelectedObjects.ToList(), SectionStyleDialogMode.Objects);
      var response = dialog.ShowModal(RhinoEtoApp.MainWindow);
      if (response != Result.Success)
      {
        // A cancelled dialog reloads the panel so the combo returns to the objects' real section
        // source.
        IterateObjects();
        return;
      }
      m_section_style = dialog.SectionStyle;
      // A style neither flagged as a document style nor carrying a document index is kept as
      // custom with index -1; otherwise the document style index is kept.
      if (!(dialog.UseDocumentStyleIndex ?? false) && dialog.DocumentStyleIndex < 0)
      {
        m_is_document_section_style = false;
        m_section_style_index = -1;
      }
      else
      {
        m_is_document_section_style = true;
        m_section_style_index = Convert.ToInt16(dialog.DocumentStyleIndex);
      }
      m_update_section_style = true;

      // Update UI state to custom
      if (m_is_document_section_style)
      {
        // The list is rebuilt from the document's section styles before searching for the entry
        // with the chosen index, which is then selected.
        SectionItems = GetSectionItems();
        var doc_style_item = SectionItems.FirstOrDefault(c => c.ObjectSectionAttributesSource == ObjectSectionAttributesSource.FromObject && c.Index == m_section_style_index);
        if (doc_style_item != null)
        {
          var style_index = SectionItems.IndexOf(doc_style_item);
          if (SectionItems.ElementAtOrDefault(style_index) != null) SectionSelectedIndex = style_index;
        }
      }
      else
      {
        // Custom styles select the last entry, Custom..., through SectionSourceItem, since
        // SectionSelectedIndex never applies the last entry.
        SectionSourceItem = SectionItems.LastOrDefault();
      }

      // Writes the chosen style; m_update_section_style makes ModifyObjects apply m_section_style
      // or m_section_style_index.
      ModifySelectObjectAttributes();
    }

    public string Url
    {
      get => m_url;
      set
      {
        if (!SetProperty(value, ref m_url))
          return;

        // UrlIsValid depends on Url, so it is notified with it.
        RaisePropertyChanged(nameof(UrlIsValid));
        ModifySelectObjectAttributes();
      }
    }

    /// <summary>
    /// False while the field shows (varies), which keeps SetUrlClick from seeding the dialog with
    /// that text.
    /// </summary>
    public bool UrlIsValid => Url != m_varies;

    public void UrlClick()
    {
      try
      {
        var proc_start_info = new System.Diagnostics.ProcessStartInfo();
        // On macOS the URL is passed to /usr/bin/open; file URLs are turned into a local path and
        // opened with -R, which reveals the file in Finder instead of opening it.
        if (HostUtils.RunningOnOSX)
        {
          proc_start_info.FileName = "/usr/bin/open";
          if (Url.StartsWith("file://"))
          {
            var localpath = new Uri(Url).LocalPath;
            proc_start_info.Arguments = "-R \"" + localpath + "\"";
          }
          else
          {
            proc_start_info.Arguments = Url;
          }
        }
        else
        {
          // Elsewhere the URL is handed to the shell, which opens it with the registered handler.
          proc_start_info.FileName = Url;
          proc_start_info.UseShellExecute = true;
        }
        // Any failure while building or launching the process, such as a malformed URL, is
        // ignored.
        System.Diagnostics.Process.Start(proc_start_info);
      }
      catch { }
    }

    public void SetUrlClick()
    {
      var dlg = new HyperlinkDialog(UrlIsValid ? Url : null);
      var rc = dlg.ShowModal(RhinoEtoApp.MainWindow);
      if (rc != Result.Success)
        return;

      // Assigning Url writes it to the selected objects; the extra notification refreshes bindings
      // even when the text was unchanged.
      Url = dlg.URL;
      RaisePropertyChanged(nameof(Url));
    }

    public bool EnableCustomMeshControls
    {
      get => m_enable_custom_mesh_controls;
      set => SetProperty(value, ref m_enable_custom_mesh_controls);
    }

    public bool? HasCustomMesh
    {
      get => m_has_custom_mesh;
      set
      {
        // Ignores unchanged values, null and setup-time assignments; a real change calls
        // ModifyObjects directly, so it bypasses BeforeModifyObjects and the host.
        if (!SetProperty(value, ref m_has_custom_mesh))
          return;
        if (!HasCustomMesh.HasValue)
          return;
        if (SetupUi)
          return;
        ModifyObjects();
      }
    }

    public void AdjustCustomMesh()
    {
      // Passes the selected object ids to native code for the custom mesh settings, then redraws
      // the document if it is found.
      using (var ids = new Rhino.Runtime.InteropWrappers.SimpleArrayGuid(SelectedObjects.Select(c => c.Id)))
      {
        var ptr_ids = ids.ConstPointer();
        UnsafeNativeMethods.RHC_RhObjectPropertiesCustomMesh(DocumentSerialNumber, ptr_ids);
      }
      RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber)?.Views.Redraw();
    }

    public bool? CastsShadows
    {
      get => m_casts_shadows;
      set
      {
        if (!SetProperty(value, ref m_casts_shadows))
          return;
        ModifySelectObjectAttributes();
      }
    }

    public bool? ReceivesShadows
    {
      get => m_receives_shadows;
      set
      {
        if (!SetProperty(value, ref m_receives_shadows))
          return;
        ModifySelectObjectAttributes();
      }
    }

    public bool EnableIsoCurveDensityControls
    {
      get => m_enable_iso_curve_density_controls;
      set
      {
        SetProperty(value, ref m_enable_iso_curve_density_controls);
        // Turning the controls off also turns off the density field and notifies it.
        if (!value)
        {
          EnableIsoCurveDensity = false;
          RaisePropertyChanged(nameof(EnableIsoCurveDensity));
        }
      }
    }

    public bool EnableIsoCurveDensity
    {
      get => m_enable_iso_curve_density;
      set => SetProperty(value, ref m_enable_iso_curve_density);
    }

    public int IsoCurveDensity
    {
      get => m_iso_curve_density;
      set
      {
        if (!SetProperty(value, ref m_iso_curve_density))
          return;
        ModifySelectObjectAttributes();
      }
    }

    public bool? ShowSurfaceIsoCurve
    {
      get => m_show_surface_iso_curve;
      set
      {
        // Set to false if False, True, and Null are not recongized.
        if (!value.HasValue && !SetupUi)
          value = false;

        // EnableIsoCurveDensity follows the check box on every assignment, even an unchanged one.
        var set = SetProperty(value, ref m_show_surface_iso_curve);
        EnableIsoCurveDensity = value ?? false;
        RaisePropertyChanged(nameof(EnableIsoCurveDensity));

        if (!set) return;
        if (SetupUi) return;

        // Hiding isocurves stores the density as a negative, so a density of 0 is raised to 1
        // first and ModifyObjects writes -1 rather than 0. The field is set directly so the
        // IsoCurveDensity setter doesn't start its own write.
        if (value == false && !IsoCurveVaries && IsoCurveDensity == 0)
        {
          m_iso_curve_density = 1;
          RaisePropertyChanged(nameof(IsoCurveDensity));
        }

        ModifySelectObjectAttributes();
      }
    }

    public bool IsoCurveVaries
    {
      get => m_iso_curve_varies;
      set => SetProperty(value, ref m_iso_curve_varies);
    }
    #endregion

    public void Match()
    {
      // Runs MatchProperties with echo, then returns focus to the main window.
      RhinoApp.RunScript("_MatchProperties", true);
      RhinoApp.SetFocusToMainWindow();
    }

    public void Details()
    {
      // Runs What without echo and returns focus to the main window.
      RhinoApp.RunScript("_What", false);
      RhinoApp.SetFocusToMainWindow();
    }

    /// <summary>
    /// Objects the panel edits: the document selection, or selected block sub-objects from
    /// SortSelectedObjectsSubObjects; IterateObjects may drop reference objects from it.
    /// </summary>
    public RhinoObject[] SelectedObjects { get; set; } // cache
    public ObjectPropertiesPageHost Host => m_host;

    public uint DocumentSerialNumber
    {
      get => m_document_serial_number;
      set
      {
        if (!SetProperty(value, ref m_document_serial_number))
          return;

        // Changing documents re-attaches the linetype watchers, which unhook themselves when their
        // document closes.
        WatchLinetypeTable();
      }
    }

    public ObjectPropertiesViewModel(uint documentSerialNumber)
    {
      // The serial is set before CreateOptionLists, since the section and linetype lists read that
      // document.
      DocumentSerialNumber = documentSerialNumber;
      CreateOptionLists();
      // WatchLinetypeTable unhooks before hooking, so calling it again after the setter still
      // leaves one subscription.
      WatchLinetypeTable();
    }

    public ObjectPropertiesViewModel(ObjectPropertiesPageHost host)
    {
      // The serial stays unset here until UpdateSelections or OnUpdatePage supplies one; those
      // calls also rebuild the linetype and display override lists.
      m_host = host;
      CreateOptionLists();
      WatchLinetypeTable();
    }

    void WatchLinetypeTable()
    {
      // Each handler is removed before it is added so repeated calls never register twice. The
      // events are static, so this instance stays reachable until OnCloseDocumentDetachWatchers
      // unhooks them.
      RhinoDoc.LinetypeTableEvent -= OnLinetypeTableEventInvalidate;
      RhinoDoc.LinetypeTableEvent += OnLinetypeTableEventInvalidate;
      RhinoDoc.CloseDocument -= OnCloseDocumentDetachWatchers;
      RhinoDoc.CloseDocument += OnCloseDocumentDetachWatchers;
    }

    void CreateOptionLists()
    {
      // Display and plot colors share GetDisplayColors; the flag picks the plot variant with By
      // Display and diamond swatches.
      DisplayColorItems = GetDisplayColors(false);
      PlotColorItems = GetDisplayColors(true);
      SectionItems = GetSectionItems();
      RebuildLineTypeItems();
      DisplayOverrideSourceItems = GetDisplayOverrideOptions();
    }

    void OnLinetypeTableEventInvalidate(object sender, LinetypeTableEventArgs e)
    {
      // Changing the current linetype does not alter the list.
      if (e.EventType == LinetypeTableEventType.Current)
        return;

      var serial = e.Document?.RuntimeSerialNumber;
      // Events from other documents are ignored.
      if (serial != DocumentSerialNumber)
        return;

      // Marks the list dirty so the idle rebuild cannot skip it.
      InvalidateLineTypeItems();

      // Defer to idle so the linetype list is rebuilt once the table changes are done
      RhinoApp.Idle -= RefreshLineTypeItemsOnIdle;
      RhinoApp.Idle += RefreshLineTypeItemsOnIdle;
    }

    void RefreshLineTypeItemsOnIdle(object sender, EventArgs e)
    {
      // Unhooks itself so the rebuild runs once per burst of table events; the panel is reloaded
      // only when the visible list changed.
      RhinoApp.Idle -= RefreshLineTypeItemsOnIdle;
      if (RebuildLineTypeItemsIfChanged())
        IterateObjects();
    }

    void OnCloseDocumentDetachWatchers(object sender, DocumentEventArgs e)
    {
      // Closings of other documents are ignored; for this document all three handlers are removed.
      if (e.DocumentSerialNumber != DocumentSerialNumber)
        return;

      RhinoApp.Idle -= RefreshLineTypeItemsOnIdle;
      RhinoDoc.LinetypeTableEvent -= OnLinetypeTableEventInvalidate;
      RhinoDoc.CloseDocument -= OnCloseDocumentDetachWatchers;
    }

    /// <summary>
    /// Detect whether selection has changed and refresh the UI.
    /// </summary>
    public void UpdateSelections(uint documentSerialNumber, RhinoObject[] selectedObjects)
    {
      // Setup mode suppresses writes while the selection loads. Order matters: serial, selection,
      // then lists, then IterateObjects, which reads all of them.
      SetupUi = true;
      if (DocumentSerialNumber != documentSerialNumber)
      {
        DocumentSerialNumber = documentSerialNumber;
        RaisePropertyChanged(nameof(DocumentSerialNumber));
      }
      SortSelectedObjectsSubObjects(selectedObjects);
      // Unlike OnUpdatePage, the linetype list is always regenerated and compared here.
      RebuildLineTypeItems();
      DisplayOverrideSourceItems = GetDisplayOverrideOptions();
      IterateObjects();
      SetupUi = false;
    }

    /// <summary>
    /// Detect whether selection has changed and refresh the UI.
    /// This is called by the ObjectPropertiesPage object.
    /// </summary>
    /// <param name="e"></param>
    public void OnUpdatePage(ObjectPropertiesPageEventArgs e)
    {
      SetupUi = true;
      if (DocumentSerialNumber != e.DocRuntimeSerialNumber)
      {
        DocumentSerialNumber = e.DocRuntimeSerialNumber;
        RaisePropertyChanged(nameof(DocumentSerialNumber));
      }
      SortSelectedObjectsSubObjects(e.Objects);
      RefreshLineTypeItemsIfNeeded();
      // Display override options are rebuilt on every update from the current set of display
      // modes.
      DisplayOverrideSourceItems = GetDisplayOverrideOptions();
      IterateObjects();
      // Clears the cached reset-face-colors answer so the next color change asks again.
      m_message_result = ShowMessageResult.None;
      SetupUi = false;
    }

    /// <summary>
    /// Expose selected sub-objects of block instances
    /// </summary>
    /// <param name="selectedObjects"></param>
    void SortSelectedObjectsSubObjects(RhinoObject[] selectedObjects)
    {
      // Any exception during expansion falls back to the plain selection.
      try
      {
        // Starts enabled; cleared below when no editable object is added.
        PanelEnabled = true;
        // A new list per call, so names from a previous selection don't linger.
        BlockChildren = [];
        var objects_selected = false;
        var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber);
        // Expansion runs only when at least one block instance is selected.
        if (doc != null && doc.Objects.SelectedObjectsExist(ObjectType.InstanceReference, true))
        {
          var objects = new List<RhinoObject>();
          foreach (var ro in selectedObjects)
          {
            if (ro.ObjectType == ObjectType.InstanceReference)
            {
              if (ro is InstanceObject block)
              {
                var componentIndices = ro.GetSelectedSubObjects();
                // An instance with no selected sub-objects is edited as a whole.
                if (componentIndices is null || componentIndices.Length < 1)
                {
                  objects.Add(ro);
                  objects_selected = true;
                  continue;
                }
                foreach (var it in componentIndices)
                {
                  var subComponent = block.SubObjectFromComponentIndex(it);
                  if (subComponent is null)
                    continue;
                  // A reference sub-object can't be edited, so its instance is added instead, once
                  // per instance.
                  if (subComponent.IsReference)
                  {
                    if (objects.All(c => c.Id != ro.Id))
                      objects.Add(ro);
                    continue;
                  }
                  objects.Add(subComponent);
                  // One name per sub-object, so the count of BlockChildren equals the number of
                  // sub-objects taken.
                  BlockChildren.Add(block.InstanceDefinition.Name);
                  objects_selected = true;
                }
              }
            }
            else
            {
              objects.Add(ro);
              objects_selected = true;
            }
          }
          // The panel stays enabled only if something other than a reference fallback instance was
          // added.
          PanelEnabled = objects_selected;
          SelectedObjects = objects.ToArray();
        }
        else { SelectedObjects = selectedObjects; }
      }
      catch { SelectedObjects = selectedObjects; }
    }

    void ModifySelectObjectAttributes()
    {
      // Setup-time assignments never reach the document.
      if (SetupUi)
        return;

      BeforeModifyObjects?.Invoke(this, EventArgs.Empty);

      if (Host == null)
      {
        // Without a host, exceptions are reported instead of being thrown back into the binding
        // that set the property.
        try { ModifyObjects(); }
        catch (Exception ex) { HostUtils.ExceptionReport(ex); }
      }
      else
      {
        // With a host, the write is passed to the host's ModifyPage.
        Host?.ModifyPage(_ => { ModifyObjects(); });
      }
    }

    void ResetObjectFaceColors(RhinoObject ro)
    {
      // Clears every face's color on a Brep or SubD and commits it; other object types, or
      // geometry of another class, are left as they are.
      if (ro.ObjectType == ObjectType.Brep)
      {
        if (!(ro.Geometry is Brep b))
          return;

        foreach (var bf in b.Faces)
          bf.PerFaceColor = System.Drawing.Color.Empty;

        ro.CommitChanges();
      }
      if (ro.ObjectType == ObjectType.SubD)
      {
        if (!(ro.Geometry is SubD s))
          return;

        foreach (var sf in s.Faces)
          sf.PerFaceColor = System.Drawing.Color.Empty;

        ro.CommitChanges();
      }
    }

    void ModifyObjects()
    {
      // One undo record wraps the edits to every selected object.
      using (var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber))
      {
        if (doc is null)
        {
          return;
        }
        doc.UndoRecordingEnabled = true;
        using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Object properties change", 2166)))
        {
          // found becomes true at the first Brep or SubD with colored faces and stays true, so
          // later objects in this pass go to the prompt without being checked.
          var found = false;
          // Objects moved onto a locked or hidden layer; they are deselected after the loop.
          var locked_or_hidden_layers_ids = new List<Guid>();
          foreach (var ro in SelectedObjects)
          {
            if (ro is null)
              continue;

            // Check that object still exists
            if (doc.Objects.Find(ro.RuntimeSerialNumber) is null)
              continue;

            if (ro.IsReference) continue; // reference objects cannot be changed

            // Changes go to a copy of the attributes, committed once by ModifyAttributes at the
            // end of the loop body.
            var attributes = ro.Attributes.Duplicate();

            // Name
            if (ObjectName != m_varies)
              // Trim any white space from ends.
              attributes.Name = ObjectName?.Trim();

            // Color Source
            if (DisplayColorItem != null)
            {
              // Color is written only after the user picked it; (varies) and setup-time selection
              // leave it alone.
              if (DisplayColorItem.Text != m_varies && m_display_color_dirty)
              { 
                ComponentIndex[] sub_object_indexes = null;

                // Only selected Brep or SubD faces count as sub-objects here.
                var tmp = ro.GetSelectedSubObjects();
                if (tmp != null)
                  sub_object_indexes = tmp.AsParallel().Where(c =>
                    c.ComponentIndexType == ComponentIndexType.BrepFace ||
                    c.ComponentIndexType == ComponentIndexType.SubdFace).ToArray();

                // Face colors are set when the object reports selected sub-objects and is not a
                // mesh; otherwise the object-level color attribute is set.
                if (sub_object_indexes != null && ro.ObjectType != ObjectType.Mesh)
                {
                  // Need to extract the mesh from the extrusion and set the extrusion
                  // to null once the colors of the mesh's faces are set back the extrusion
                  Brep extrusionBrep = null;
                  if (ro.ObjectType == ObjectType.Extrusion)
                  {
                    if (!(ro.Geometry is Extrusion obj))
                      continue;
                    // Extrusion faces are colored on a Brep copy, which later replaces the
                    // extrusion in the document; an invalid conversion skips the object.
                    extrusionBrep = obj.ToBrep();
                    if (!extrusionBrep.IsValid) continue;
                  }

                  var object_to_commit = false;

                  foreach (var o in sub_object_indexes)
                  {
                    if (ro.ObjectType == ObjectType.Brep)
                    {
                      if (!(ro.Geometry is Brep brep))
                        continue;
                      // Unset Color clears the face color, a From Object entry sets an opaque RGB
                      // color with alpha dropped, and any other source also clears it.
                      if (DisplayColorItem.Text == m_no_color)
                      {
                        brep.Faces[o.Index].PerFaceColor = System.Drawing.Color.Empty;
                        object_to_commit = true;
                      }
                      else if (DisplayColorItem.ObjectColorSource == ObjectColorSource.ColorFromObject)
                      {
                        var c = DisplayColorItem.Color.ToSystemDrawing();
                        var new_c = System.Drawing.Color.FromArgb(c.R, c.G, c.B);
                        brep.Faces[o.Index].PerFaceColor = new_c;
                        object_to_commit = true;
                      }
                      else
                      {
                        brep.Faces[o.Index].PerFaceColor = System.Drawing.Color.Empty;
                        object_to_commit = true;
                      }
                    }
                    if (ro.ObjectType == ObjectType.Extrusion)
                    {
                      // Face indexes outside the converted Brep are skipped.
                      if (o.Index < 0 || o.Index >= extrusionBrep.Faces.Count)
                        continue;

                      if (DisplayColorItem.Text == m_no_color)
                        extrusionBrep.Faces[o.Index].PerFaceColor = System.Drawing.Color.Empty;

                      else if (DisplayColorItem.ObjectColorSource == ObjectColorSource.ColorFromObject)
                      {
                        var c = DisplayColorItem.Color.ToSystemDrawing();
                        var new_c = System.Drawing.Color.FromArgb(c.R, c.G, c.B);
                        extrusionBrep.Faces[o.Index].PerFaceColor = new_c;
                      }

                      else
                        extrusionBrep.Faces[o.Index].PerFaceColor = System.Drawing.Color.Empty;
                    }
                    if (ro.ObjectType == ObjectType.SubD)
                    {
                      if (!(ro.Geometry is SubD subd))
                        continue;

                      if (DisplayColorItem.Text == m_no_color)
                      {
                        // SubD faces are looked up through Faces.Find with the component index.
                        subd.Faces.Find(o.Index).PerFaceColor = System.Drawing.Color.Empty;
                        object_to_commit = true;
                      }
                      else if (DisplayColorItem.ObjectColorSource == ObjectColorSource.ColorFromObject)
                      {
                        var c = DisplayColorItem.Color.ToSystemDrawing();
                        var new_c = System.Drawing.Color.FromArgb(c.R, c.G, c.B);
                        subd.Faces.Find(o.Index).PerFaceColor = new_c;
                        object_to_commit = true;
                      }
                      else
                      {
                        subd.Faces.Find(o.Index).PerFaceColor = System.Drawing.Color.Empty;
                        object_to_commit = true;
                      }
                    }
                  }

                  // Commits the edited Brep or SubD geometry once, after all faces are done.
                  if (object_to_commit)
                    ro.CommitChanges();

                  if (ro.ObjectType == ObjectType.Extrusion)
                    doc.Objects.Replace(ro.Id, extrusionBrep);
                }
                else
                {
                  // Checks whether any Brep or SubD face carries its own color before setting an
                  // object-level color.
                  if (!found)
                  {
                    switch (ro.ObjectType)
                    {
                      case ObjectType.Brep:
                        if (!(ro.Geometry is Brep brep))
                          break;
                        found = brep.Faces.Any(c => c.PerFaceColor != System.Drawing.Color.Empty);
                        break;
                      case ObjectType.SubD:
                        if (!(ro.Geometry is SubD subd))
                          break;
                        found = subd.Faces.Any(c => c.PerFaceColor != System.Drawing.Color.Empty);
                        break;
                    }
                  }
                  if (found)
                  {
                    var str = Localization.LocalizeString("Reset all custom face colors?", 2523);
                    // Confirm dialog
                    if(m_message_result == ShowMessageResult.None)
                      m_message_result = Dialogs.ShowMessage(str, Localization.LocalizeString("Display color", 2524), ShowMessageButton.YesNo, ShowMessageIcon.Question);
                    // Yes clears face colors on this object; No keeps them but the object-level
                    // source is still set.
                    if (m_message_result == ShowMessageResult.Yes)
                    {
                      ResetObjectFaceColors(ro);
                    }
                  }

                  attributes.ColorSource = DisplayColorItem.ObjectColorSource;
                  // Only set ObjectColor if we're not setting back to the object color
                  if (DisplayColorItem.ObjectColorSource == ObjectColorSource.ColorFromObject)
                    attributes.ObjectColor = DisplayColorItem.Color.ToSystemDrawing();
                }
              }
            }

            // Layer
            if (!LayerVaries)
            {
              // The shared layer is applied to each object when layers don't vary.
              attributes.LayerIndex = LayerIndex;

              // A target layer that is locked or hidden queues the object for deselection.
              var current_layer = doc.Layers.FindIndex(LayerIndex);
              if ((current_layer != null && current_layer.IsLocked) || !current_layer.IsVisible)
                locked_or_hidden_layers_ids.Add(ro.Id);
            }

            // Linetype
            if (LinetypeItem.Text != m_varies)
            {
              // Set source
              attributes.LinetypeSource = LinetypeItem.ObjectLinetypeSource;
              // Custom... keeps the object's custom linetype and only sets the source.
              if (LinetypeItem.Text != m_custom)
              {
                // Remove custom linetype from attributes if they didn't select the custom one again
                attributes.RemoveCustomLinetype();
                // Set index of attribute
                attributes.LinetypeIndex = LinetypeItem.Index;
              }
            }

            // Scale is written only when it doesn't vary across the selection.
            if (!LinetypeScaleVaries)
              attributes.LinetypePatternScale = LinetypeScale;

            // Print Color
            if (PlotColorItem != null && PlotColorItem.Text != m_varies)
            {
              // Plot color source and color are both copied from the entry.
              attributes.PlotColorSource = PlotColorItem.ObjectPlotColorSource;
              attributes.PlotColor = PlotColorItem.Color.ToSystemDrawing();
            }

            // Print width
            if (PrintWidthText != m_varies)
            {
              // Only From Object keeps a width; other sources get 0.
              attributes.PlotWeightSource = PlotWeightSource;
              if (PlotWeightSource != ObjectPlotWeightSource.PlotWeightFromObject)
                attributes.PlotWeight = 0;  // invalid value --> tell Rhino to ignore
              else
                attributes.PlotWeight = PlotWeight;
            }

            // Iso curves
            if (EnableIsoCurveDensityControls)
            {
              if (ShowSurfaceIsoCurve.HasValue)
              {
                // When densities differ each object keeps its own magnitude and only the show/hide
                // sign changes. Example: density 3 shown gives 3, hidden gives -3; density 0
                // hidden gives -1.
                var iso_curve_density = IsoCurveVaries ? Math.Abs(attributes.WireDensity) : IsoCurveDensity;
                var show_surface_iso_curve = ShowSurfaceIsoCurve ?? false;
                // Value setter needs to be between -1 and -n, otherwise it does not work on V6 (Its an odd bug)
                attributes.WireDensity = show_surface_iso_curve ? iso_curve_density : -Math.Max(iso_curve_density, 1);
              }
            }

            // Null check states leave the shadow flags unchanged.
            if (CastsShadows.HasValue)
              attributes.CastsShadows = CastsShadows ?? false;

            if (ReceivesShadows.HasValue)
              attributes.ReceivesShadows = ReceivesShadows ?? false;

            if (SectionSourceItem != null && SectionSourceItem.Text != m_varies)
            {
              // Objects other than clipping planes take any entry's source and style index.
              if (ro.ObjectType != ObjectType.ClipPlane)
              {
                // Source Section
                attributes.SectionAttributesSource = SectionSourceItem.ObjectSectionAttributesSource;
                attributes.SectionStyleIndex = SectionSourceItem.Index;
              }
              // Allow clipping planes to be set to By Layer or a section style
              else
              {
                switch (SectionSourceItem.ObjectSectionAttributesSource)
                {
                  case ObjectSectionAttributesSource.FromLayer:
                  case ObjectSectionAttributesSource.FromObject:
                    attributes.SectionAttributesSource = SectionSourceItem.ObjectSectionAttributesSource;
                    attributes.SectionStyleIndex = SectionSourceItem.Index;
                    break;
                }
              }
              // Reset custom flag if source isn't custom
              if (attributes.SectionStyleIndex != -1)
                attributes.RemoveCustomSectionStyle();

              // Update document or custom flag and index
              if (m_update_section_style && SectionSourceItem.ObjectSectionAttributesSource == ObjectSectionAttributesSource.FromObject)
              {
                // A style picked in the section style dialog overrides the entry's index: document
                // styles by their index, custom styles with index -1.
                if (m_is_document_section_style)
                {
                  attributes.RemoveCustomSectionStyle();
                  attributes.SectionStyleIndex = m_section_style_index;
                }
                else
                {
                  attributes.SetCustomSectionStyle(m_section_style);
                  attributes.SectionStyleIndex = -1;
                }
              }
            }

            // Display Override Mode
            if (DisplayOverrideSourceItem != null)
            {
              // By View removes the override for each view's active viewport.
              if (DisplayOverrideSourceItem.Text == m_by_view)
              {
                // Remove all display mode overrides and replace hide in detail overrides.
                foreach (var view in doc.Views)
                {
                  if (attributes.HasDisplayModeOverride(view.ActiveViewportID))
                    attributes.RemoveDisplayModeOverride(view.ActiveViewportID);
                }
                // An override under the empty id is cleared together with all overrides, then the
                // hide-in-detail overrides read beforehand are restored.
                if (attributes.HasDisplayModeOverride(Guid.Empty))
                {
                  var ids = attributes.GetHideInDetailOverrides();
                  attributes.RemoveDisplayModeOverride();
                  foreach (var id in ids)
                    attributes.AddHideInDetailOverride(id);
                }
              }
              else if (DisplayOverrideSourceItem.Text != m_multiple_views && DisplayOverrideSourceItem.Text != m_by_view)
              {
                // Other entries are display mode names; the matching mode is assigned to the
                // active viewport only, and an unmatched name changes nothing.
                var id = doc.Views.ActiveView.ActiveViewportID;
                var mode = DisplayModeDescription.GetDisplayModes().FirstOrDefault(c => c.LocalName == DisplayOverrideSourceItem.Text);
                if (mode != null)
                  attributes.SetDisplayModeOverride(mode, id);
              }
            }

            // URL
            if (Url != m_varies)
              attributes.Url = Url;

            // Custom Mesh
            if (HasCustomMesh.HasValue && ro.IsMeshable(MeshType.Any))
            {
              var hasCustomMesh = HasCustomMesh ?? false;
              // Documents can have un-initialzed custom meshing parameters, so make sure it's there while value is true
              if (hasCustomMesh && attributes.CustomMeshingParameters is null)
              {
                attributes.CustomMeshingParameters = doc.GetCurrentMeshingParameters();
              }
              // Only objects that can be meshed get the custom meshing flag.
              attributes.EnableCustomMeshingParameters = hasCustomMesh;
            }

            // Commits all collected attribute changes for this object, with the quiet flag set.
            doc.Objects.ModifyAttributes(ro, attributes, true);

            // Let the user know that all block instances were updated
            if(BlockChildren.Any())
            {
              // After each object's write, a toast says the definition's instances were updated,
              // counting instance plus reference uses of the first block, or 1 when the definition
              // isn't found.
              var block_name = BlockChildren.FirstOrDefault();
              if (block_name != null)
              {
                var int_count = 1;
                var block = doc.InstanceDefinitions.Find(block_name);
                if (block != null)
                {
                  block.UseCount(out var instances, out var references);
                  int_count = instances + references;
                }
                var message = BlockChildren.Count == 1
                  ? string.Format(Localization.LocalizeString("{0} instances of Block definition \"{1}\" updated", 2274), int_count, BlockChildren.FirstOrDefault())
                  : string.Format(Localization.LocalizeString("{0} instances in {0} Block definitions updated", 2275), int_count, BlockChildren.Count);
                var d = RhinoEtoApp.MainWindow?.LogicalPixelSize ?? 0.03937007874015748;
                // The toast font size is 14 scaled by the window's logical pixel size.
                var font_pix_size = Convert.ToInt16(14 * d);
                doc.Views.ActiveView.ShowToast(message, font_pix_size);
              }
            }
          }

          // Something hid stuff
          if (locked_or_hidden_layers_ids.Count > 0)
          {
            // Redraw is paused while objects on locked or hidden layers are deselected and the
            // panel reloads from what stays selected.
            doc.Views.RedrawEnabled = false;
            doc.Objects.Select(locked_or_hidden_layers_ids, false);
            UpdateSelections(doc.RuntimeSerialNumber, doc.Objects.GetSelectedObjects(true, false).ToArray());
            doc.Views.RedrawEnabled = true;
          }
        }
        // Both one-shot flags are cleared even when no object was changed.
        m_update_section_style = false;
        m_display_color_dirty = false;
        doc.Views.Redraw();
      }
    }

    /// <summary>
    /// Iterate currently selected objects and examine their attributes
    /// Update UI to represent values
    /// Only update where the values differ
    /// </summary>
    public void IterateObjects()
    {
      // With nothing selected the panel is left as it was.
      if (SelectedObjects == null || !SelectedObjects.Any())
        return;

      var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber);
      if (doc is null)
      {
        return;
      }
      

      // If setup was already on, as from UpdateSelections or OnUpdatePage, the caller clears it;
      // otherwise this method turns it on and off itself, so assignments below never write back.
      var setup_state = true;
      if (!SetupUi)
      {
        SetupUi = true;
        setup_state = false;
      }

      // determine state variables
      var objects_with_groups = false;
      var objects_without_groups = false;
      var enable_custom_mesh_controls = false;
      var hasGrouped = false;
      var hasUnGrouped = false;
      // Native code compares the document's selected objects, returns a flag per differing
      // attribute and fills the ref outputs.
      var res = UnsafeNativeMethods.CRhinoDoc_SelectedObjectVariesFlags(DocumentSerialNumber, ref hasGrouped, ref hasUnGrouped, ref objects_with_groups, ref objects_without_groups, ref enable_custom_mesh_controls);

      if (PanelEnabled)
      {
        // From the native outputs: only hasUnGrouped disables the panel, only hasGrouped enables
        // it, and both enable it while dropping reference objects from SelectedObjects.
        if (!hasGrouped && hasUnGrouped)
          PanelEnabled = false; // in all or none case
        else if (hasGrouped && !hasUnGrouped) //group and block children
          PanelEnabled = true;
        else if (hasGrouped && hasUnGrouped)
        {
          PanelEnabled = true;
          var objects = SelectedObjects.Where(c => !c.IsReference).ToArray();
          SelectedObjects = objects;
        }
      }

      var first_object = SelectedObjects.FirstOrDefault();
      if (first_object is null)
      {
        // Restores setup state on this early exit as well.
        if (!setup_state)
          SetupUi = false;
        return;
      }

      first_object.ShortDescriptionWithClosedStatus(false, false, out var closed_status);

      EnableCustomMeshControls = enable_custom_mesh_controls;

      // Starts as the empty color, so a missing face selection compares as empty in
      // SetDisplayColorProperties.
      Color? first_sub_object_per_face_color = System.Drawing.Color.Empty.ToEto();
      var first_linetype = first_object.Attributes.GetCustomLinetype();
      var first_object_color = first_object.Attributes.ObjectColor.ToEto();
      var first_object_print_color = first_object.Attributes.PlotColor.ToEto();
      var firstObjectUrl = first_object.Attributes.Url;

      // Block instances without their own URL show the definition's URL.
      if (first_object.ObjectType == ObjectType.InstanceReference && string.IsNullOrEmpty(first_object.Attributes.Url))
      {
        if (first_object is InstanceObject instanceObject)
        {
          firstObjectUrl = instanceObject?.InstanceDefinition?.Url;
        }
      }
      ComponentIndex? first_sub_object = null;
      // Extrusions never contribute a selected face here.
      if (first_object.ObjectType != ObjectType.Extrusion)
      {
        first_sub_object = first_object.GetSelectedSubObjects()?.AsParallel()?.FirstOrDefault(c => c.ComponentIndexType == ComponentIndexType.BrepFace || c.ComponentIndexType == ComponentIndexType.SubdFace);
      }

      if (first_sub_object.HasValue)
      {
        if (first_sub_object.Value.ComponentIndexType != ComponentIndexType.InvalidType)
        {
          if (first_sub_object.Value.ComponentIndexType == ComponentIndexType.BrepFace)
          {
            if (first_object.Geometry is Brep b)
            {
              // Reads the color of the first selected Brep face or SubD face.
              var c = b.Faces[first_sub_object.Value.Index].PerFaceColor;
              first_sub_object_per_face_color = c.ToEto();
            }
          }
          if (first_object.ObjectType == ObjectType.SubD)
          {
            if (first_object.Geometry is SubD s)
            {
              var c = s.Faces.Find(first_sub_object.Value.Index).PerFaceColor;
              first_sub_object_per_face_color = c.ToEto();
            }
          }
        }
      }

      // see if custom mesh parameters is enabled
      var first_object_has_custom_meshes = first_object.Attributes.EnableCustomMeshingParameters;

      // The display mode override is compared for the active viewport only.
      var view = doc.Views.ActiveView.ActiveViewportID;
      var firstHasDisplayModeId = first_object.Attributes.HasDisplayModeOverride(view);

      // Each flag marks one control as varying.
      var display_color_varies = res.HasFlag(UnsafeNativeMethods.SelectedObjectVariesFlags.CP_DISPLAY_COLOR);
      var printColorVaries = res.HasFlag(UnsafeNativeMethods.SelectedObjectVariesFlags.CP_PRINT_COLOR);
      var layerVaries = res.HasFlag(UnsafeNativeMethods.SelectedObjectVariesFlags.CP_LAYER);
      var linetypeVaries = res.HasFlag(UnsafeNativeMethods.SelectedObjectVariesFlags.CP_LINETYPE);
      var shortDescriptionVaries = res.HasFlag(UnsafeNativeMethods.SelectedObjectVariesFlags.CP_SHORT_DESCRIPTION);
      var closedStatusVaries = res.HasFlag(UnsafeNativeMethods.SelectedObjectVariesFlags.CP_CLOSED_STATUS);
      var nameVaries = res.HasFlag(UnsafeNativeMethods.SelectedObjectVariesFlags.CP_OBJECT_NAME);
      var plotWeightVaries = res.HasFlag(UnsafeNativeMethods.SelectedObjectVariesFlags.CP_PLOT_WIDTH);
      var urlVaries = res.HasFlag(UnsafeNativeMethods.SelectedObjectVariesFlags.CP_URL);
      var customMeshes = res.HasFlag(UnsafeNativeMethods.SelectedObjectVariesFlags.CP_CUSTOM_MESH_PARAMETERS);
      var castVaries = res.HasFlag(UnsafeNativeMethods.SelectedObjectVariesFlags.CP_CAST_SHADOWS);
      var receiveVaries = res.HasFlag(UnsafeNativeMethods.SelectedObjectVariesFlags.CP_RECEIVE_SHADOWS);
      var isoCurveVaries = res.HasFlag(UnsafeNativeMethods.SelectedObjectVariesFlags.CP_ISO_CURVE_DENSITY);
      var linetypeScaleVaries = res.HasFlag(UnsafeNativeMethods.SelectedObjectVariesFlags.CP_LINETYPE_DISPLAY_SCALE);
      var sectionVaries = res.HasFlag(UnsafeNativeMethods.SelectedObjectVariesFlags.CP_HATCH_PATTERNS);
      var displayModeOverrideId = res.HasFlag(UnsafeNativeMethods.SelectedObjectVariesFlags.CP_DISPLAY_OVERRIDE_MODE);


      // Update Object Properties

      // Object Type
      SetObjectTypeProperties(first_object, shortDescriptionVaries, closedStatusVaries, objects_with_groups, objects_without_groups);

      // ObjectName
      SetObjectNameProperties(first_object.Name, nameVaries);
      
      // Layer
      SetObjectLayerProperties(first_object.Attributes.LayerIndex, layerVaries);

      // Diplay Color
      SetDisplayColorProperties(display_color_varies, first_object.Attributes.ColorSource, first_object_color,
        first_sub_object_per_face_color, first_sub_object, ref first_object);

      // Print Color
      SetPrintColorProperties(printColorVaries, first_object.Attributes.PlotColorSource, first_object_print_color);

      // Linetype
      SetLineTypeProperties(linetypeVaries, ref first_object);

      SetLinetypeScaleProperties(linetypeScaleVaries, first_object.Attributes.LinetypePatternScale);

      // Plot Weight
      SetPlotWeightProperties( plotWeightVaries, ref first_object);

      SetSectionProperties( first_object, sectionVaries);

      // Url
      SetUrlProperties(urlVaries, firstObjectUrl);

      // Custom Mesh
      SetCustomMeshProperties(customMeshes, first_object_has_custom_meshes);

      SetCastAndReceiveShadowsProperties(castVaries, receiveVaries, ref first_object);

      SetIsoCurveDensityProperties(isoCurveVaries, ref first_object);

      SetDisplayModeOverride(displayModeOverrideId, firstHasDisplayModeId, ref first_object);

      // The override combo is usable only while the panel is enabled.
      DisplayOverrideEnabled = PanelEnabled;

      RaisePropertyChanged(nameof(EnableCustomMeshControls));

      if (!setup_state)
        SetupUi = false;
    }

    /// <summary>
    /// Compares each selected object with the first one in a managed loop instead of asking native
    /// code, then fills the controls through the same Set...Properties helpers as IterateObjects.
    /// </summary>
    void IterateObjectsOld()
    {
      var setup_state = true;
      if (!SetupUi)
      {
        SetupUi = true;
        setup_state = false;
      }

      if (SelectedObjects == null || !SelectedObjects.Any())
        return;

      // Splits the selection into editable objects and references; a mixed selection keeps only
      // the editable ones.
      var include_groups = SelectedObjects.Where(c => !c.IsReference).ToArray();
      var block_children = SelectedObjects.Where(c => c.IsReference).ToArray();

      if (PanelEnabled)
      {
        var children = include_groups.Any();
        if (!children && block_children.Any())
          PanelEnabled = false; // in all or none case
        else if (children && !block_children.Any()) //group and block children
          PanelEnabled = true;
        else if (children && block_children.Any())
        {
          PanelEnabled = true;
          SelectedObjects = include_groups.ToArray();
        }
      }
      block_children = null;
      include_groups = null;

      var objects_with_groups = false;
      var objects_without_groups = false;
      var first_object = SelectedObjects.FirstOrDefault();
      if (first_object is null)
        return;

      var short_description = first_object.ShortDescriptionWithClosedStatus(false, false, out var closed_status);
      // Group flags start from the first object and accumulate over the loop.
      objects_with_groups = first_object.GroupCount > 0;
      objects_without_groups = first_object.GroupCount == 0;

      // Make sure customer mesh controls are enabled.
      if (first_object.IsMeshable(MeshType.Any))
        EnableCustomMeshControls = true;

      Color? first_sub_object_per_face_color = System.Drawing.Color.Empty.ToEto();
      var first_linetype = first_object.Attributes.GetCustomLinetype();
      var first_object_color = first_object.Attributes.ObjectColor.ToEto();
      var first_object_print_color = first_object.Attributes.PlotColor.ToEto();
      var firstObjectUrl = first_object.Attributes.Url;

      if (first_object.ObjectType == ObjectType.InstanceReference && string.IsNullOrEmpty(first_object.Attributes.Url))
      {
        if (first_object is InstanceObject instanceObject)
        {
          firstObjectUrl = instanceObject?.InstanceDefinition?.Url;
        }
      }
      ComponentIndex? first_sub_object = null;
      if (first_object.ObjectType != ObjectType.Extrusion)
      {
        first_sub_object = first_object.GetSelectedSubObjects()?.AsParallel()?.FirstOrDefault(c => c.ComponentIndexType == ComponentIndexType.BrepFace || c.ComponentIndexType == ComponentIndexType.SubdFace);
      }

      if (first_sub_object.HasValue)
      {
        if (first_sub_object.Value.ComponentIndexType != ComponentIndexType.InvalidType)
        {
          if (first_sub_object.Value.ComponentIndexType == ComponentIndexType.BrepFace)
          {
            if (first_object.Geometry is Brep b)
            {
              var c = b.Faces[first_sub_object.Value.Index].PerFaceColor;
              first_sub_object_per_face_color = c.ToEto();
            }
          }
          if (first_object.ObjectType == ObjectType.SubD)
          {
            if (first_object.Geometry is SubD s)
            {
              var c = s.Faces.Find(first_sub_object.Value.Index).PerFaceColor;
              first_sub_object_per_face_color = c.ToEto();
            }
          }
        }
      }

      // see if custom mesh parameters is enabled
      var first_object_has_custom_meshes = first_object.GetRenderMeshParameters(false) is object;

      // find displaymode override
      var viewport_id = Guid.Empty;
      // Only the active viewport id is needed, so the document is disposed right after.
      using (var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber))
      {
        if (doc is not null)
        {
          viewport_id = doc.Views.ActiveView.ActiveViewportID;
        }
      }
      var firstHasDisplayModeId = first_object.Attributes.HasDisplayModeOverride(viewport_id);

      var display_color_varies = false;
      var printColorVaries = false;
      var layerVaries = false;
      var linetypeVaries = false;
      var shortDescriptionVaries = false;
      var closedStatusVaries = false;
      var nameVaries = false;
      var plotWeightVaries = false;
      var urlVaries = false;
      var customMeshes = false;
      var castVaries = false;
      var receiveVaries = false;
      var isoCurveVaries = false;
      var displayModeOverrideId = false;
      var linetypeScaleVaries = false;
      var sectionVaries = false;


      var sw = new System.Diagnostics.Stopwatch();
      sw.Reset();
      sw.Start();
      // Each item is compared with the first; once a flag is set, that attribute is not checked
      // again.
      for (var i = 0; i < SelectedObjects.Length; i++)
      {
        var item = SelectedObjects[i];
        // The first object is skipped unless it has a selected face, in which case its own faces
        // are compared too.
        if (item.Id == first_object.Id && !first_sub_object.HasValue)
          continue;

        // Short description
        if (!shortDescriptionVaries || !closedStatusVaries)
        {
          var description = item.ShortDescriptionWithClosedStatus(false, false, out var currentClosedStatus);
          if (!shortDescriptionVaries && description != short_description)
            shortDescriptionVaries = true;
          if (!closedStatusVaries && closed_status != currentClosedStatus)
            closedStatusVaries = true;
        }

        // Grouped or ungrouped
        objects_with_groups = objects_with_groups || item.GroupCount > 0;
        objects_without_groups = objects_without_groups || item.GroupCount == 0;

        // Name
        if (!nameVaries && first_object.Attributes.Name != item.Attributes.Name)
          nameVaries = true;

        // Layer
        if (!layerVaries && first_object.Attributes.LayerIndex != item.Attributes.LayerIndex)
          layerVaries = true;

        if (!display_color_varies && !display_color_varies)
        {
          // Selected faces are compared by color with the first selected face; any mismatch, or
          // faces on an item when the first object had none, makes display color vary.
          ComponentIndex[] sub_object_indexes = null;
          if (item.ObjectType != ObjectType.Extrusion)
          {
            var col = item.GetSelectedSubObjects();
            sub_object_indexes = col?.AsParallel()?.Where(c => c.ComponentIndexType == ComponentIndexType.BrepFace || c.ComponentIndexType == ComponentIndexType.SubdFace).ToArray();
          }

          if (sub_object_indexes != null)
          {
            if (!first_sub_object.HasValue)
              display_color_varies = true;

            foreach (var o in sub_object_indexes)
            {
              if (item.ObjectType == ObjectType.Brep)
              {
                if (!(item.Geometry is Brep b))
                  continue;
                var item_color = b.Faces[o.Index].PerFaceColor.ToEto();
                if (item_color != first_sub_object_per_face_color)
                {
                  display_color_varies = true;
                  break;
                }
              }
              if (item.ObjectType == ObjectType.SubD)
              {
                if (!(item.Geometry is SubD s))
                  continue;
                // Conditions might exist where attributes have colors that were not set
                if (SelectedObjects.Length != 1 || sub_object_indexes.Length != 1)
                {
                  var item_color = s.Faces.Find(o.Index).PerFaceColor.ToEto();
                  if (item_color != first_sub_object_per_face_color)
                  {
                    display_color_varies = true;
                    break;
                  }
                }
              }
            }
          }
          else // complicated check for object types
          {
            // Extrusions are tricky because they have an attribute set but use
            // per-face colors, so we just ignore them
            if (item.ObjectType != ObjectType.Extrusion)
            {
              // Without faces, an item differs on color source when the first has no face color,
              // or on object color when the first has one.
              if (item.Attributes.ColorSource != first_object.Attributes.ColorSource &&
                  first_sub_object_per_face_color == System.Drawing.Color.Empty.ToEto())
                display_color_varies = true;
              if (!display_color_varies && item.Attributes.ObjectColor.ToEto() != first_object_color &&
                  first_sub_object_per_face_color != System.Drawing.Color.Empty.ToEto())
                display_color_varies = true;
            }
            // A face selection on the first object against an item without selected faces always
            // varies.
            if (first_sub_object.HasValue && first_object.ObjectType != ObjectType.Extrusion)
              display_color_varies = true;
          }
        }

        // Print Color
        if (!printColorVaries && item.Attributes.PlotColorSource != first_object.Attributes.PlotColorSource)
          printColorVaries = true;

        if (!plotWeightVaries)
        {
          // Plot weight varies on a different source, or on the same From Object source with
          // different widths.
          if (first_object.Attributes.PlotWeightSource != item.Attributes.PlotWeightSource)
            plotWeightVaries = true;
          else if (first_object.Attributes.PlotWeightSource == ObjectPlotWeightSource.PlotWeightFromObject &&
                   Math.Abs(first_object.Attributes.PlotWeight - item.Attributes.PlotWeight) > 0)
            plotWeightVaries = true;
        }

        // Linetype Index
        if (!linetypeVaries)
        {
          // Custom linetype?
          var item_linetype = item.Attributes.GetCustomLinetype();
          // Two custom linetypes differ by name; otherwise linetype indexes are compared.
          if (item_linetype != null && first_linetype != null && item_linetype.Name != first_linetype.Name)
            linetypeVaries = true;
          // By something else
          if (item_linetype == null || first_linetype == null)
            if (item.Attributes.LinetypeIndex != first_object.Attributes.LinetypeIndex)
              linetypeVaries = true;
        }

        // Linetype Pattern Scale
        if (!linetypeScaleVaries && Math.Abs(item.Attributes.LinetypePatternScale - first_object.Attributes.LinetypePatternScale) > 0)
          linetypeScaleVaries = true;

        // Section Style
        if (!sectionVaries && first_object.Attributes.SectionAttributesSource != item.Attributes.SectionAttributesSource)
          sectionVaries = true;

        // Url
        if (!urlVaries && firstObjectUrl != item.Attributes.Url)
        {
          // An instance whose URL differs is compared through its definition's URL instead.
          if (item.ObjectType == ObjectType.InstanceReference)
          {
            if (item is InstanceObject instanceObject)
            {
              var instanceDef = instanceObject?.InstanceDefinition?.Url;
              if (firstObjectUrl != instanceDef)
                urlVaries = true;
            }
          }
          else
          {
            urlVaries = true;
          }
        }

        // Custom Mesh Properties
        if (!EnableCustomMeshControls && item.IsMeshable(MeshType.Any))
          EnableCustomMeshControls = true;

        if (!customMeshes && first_object.IsMeshable(MeshType.Any) && item.Attributes.EnableCustomMeshingParameters != first_object_has_custom_meshes)
          customMeshes = true;

        // Cast/Receive Shadows
        if (!castVaries && first_object.Attributes.CastsShadows != item.Attributes.CastsShadows)
          castVaries = true;

        if (!receiveVaries && first_object.Attributes.ReceivesShadows != item.Attributes.ReceivesShadows)
          receiveVaries = true;

        // IsoCurve Density
        if (!isoCurveVaries && (item.ObjectType == ObjectType.Brep || item.ObjectType == ObjectType.Extrusion))
        {
          if (first_object.Attributes.WireDensity != item.Attributes.WireDensity)
            isoCurveVaries = true;
        }

        // Display Mode Override
        if (!displayModeOverrideId)
        {
          // Overrides differ when only one object has one for the active viewport, or both have
          // different mode ids.
          var hasDisplayModeId = item.Attributes.HasDisplayModeOverride(viewport_id);
          if (hasDisplayModeId != firstHasDisplayModeId)
            displayModeOverrideId = true;
          else if (hasDisplayModeId)
          {
            var currentDisplayModeOverrideId = item.Attributes.GetDisplayModeOverride(viewport_id);
            var firstDisplayModeOverrideId = first_object.Attributes.GetDisplayModeOverride(viewport_id);
            if (currentDisplayModeOverrideId != firstDisplayModeOverrideId)
              displayModeOverrideId = true;
          }
        }
      }
      sw.Stop();

      // Update Object Properties

      // Object Type
      SetObjectTypeProperties(first_object, shortDescriptionVaries, closedStatusVaries, objects_with_groups, objects_without_groups);

      // ObjectName
      SetObjectNameProperties(first_object.Name, nameVaries);

      // Layer
      SetObjectLayerProperties(first_object.Attributes.LayerIndex, layerVaries);

      // Diplay Color
      SetDisplayColorProperties(display_color_varies, first_object.Attributes.ColorSource, first_object_color, first_sub_object_per_face_color, first_sub_object, ref first_object);

      // Print Color
      SetPrintColorProperties(printColorVaries, first_object.Attributes.PlotColorSource, first_object_print_color);

      // Linetype
      SetLineTypeProperties(linetypeVaries, ref first_object);

      SetLinetypeScaleProperties(linetypeScaleVaries, first_object.Attributes.LinetypePatternScale);

      // Plot Weight
      SetPlotWeightProperties(plotWeightVaries, ref first_object);

      // Section Style
      SetSectionProperties( first_object, sectionVaries);

      // Url
      SetUrlProperties(urlVaries, firstObjectUrl);

      // Custom Mesh
      SetCustomMeshProperties(customMeshes, first_object_has_custom_meshes);

      SetCastAndReceiveShadowsProperties(castVaries, receiveVaries, ref first_object);

      SetIsoCurveDensityProperties(isoCurveVaries, ref first_object);

      SetDisplayModeOverride(displayModeOverrideId, firstHasDisplayModeId, ref first_object);

      DisplayOverrideEnabled = PanelEnabled;

      RaisePropertyChanged(nameof(EnableCustomMeshControls));

      if (!setup_state)
        SetupUi = false;
    }

    void SetSectionProperties(RhinoObject first_object, bool varies)
    {
      SectionVaries = varies;
      if (varies)
        return;
      // Selects the entry matching both the first object's section source and style index; with no
      // match the index is left unchanged. The setter's write is suppressed during setup.
      SectionSourceItem = SectionItems.FirstOrDefault(c =>
        c.ObjectSectionAttributesSource == first_object.Attributes.SectionAttributesSource &&
        c.Index == first_object.Attributes.SectionStyleIndex);
      if (SectionSourceItem != null)
      {
        var index = SectionItems.IndexOf(SectionSourceItem);
        SectionSelectedIndex = index;
      }

      // sets the custom section style if Custom is an option
      m_section_style = first_object.Attributes.GetCustomSectionStyle() ?? new SectionStyle();
    }

    void SetObjectTypeProperties(RhinoObject first_object, bool short_description_varies, bool closed_status_varies, bool objects_with_groups, bool objects_without_groups)
    {
      var participate_with_colon = Localization.LocalizeString(", grouped", 2904);
      var varies = Localization.LocalizeString("varies", 2905);

      if (short_description_varies)
        ObjectShortDescription = varies;
      else
      {
        // Several objects show the count, then the shared description through the "{0} {1}"
        // format; instances of one block definition also get its quoted name in front.
        if (SelectedObjects.Length > 1)
        {
          var s = first_object.ShortDescriptionWithClosedStatus(!closed_status_varies, true, out var status);
          if (SelectedObjects.All(c => c.ObjectType == ObjectType.InstanceReference) && first_object.ObjectType == ObjectType.InstanceReference && !first_object.IsCustom)
          {
            if (first_object is InstanceObject block && SelectedObjects.OfType<InstanceObject>().All(c => c.InstanceDefinition.Id == block.InstanceDefinition.Id))
              s = "\"" + block.InstanceDefinition.Name + "\" : " + s;
          }
          ObjectShortDescription = string.Format(Localization.LocalizeString("{0} {1}", 5456), SelectedObjects.Length, s);
        }
        else
        {
          var desc = first_object.ShortDescriptionWithClosedStatus(true, false, out var status);
          if (first_object.ObjectType == ObjectType.InstanceReference && !first_object.IsCustom)
          {
            if (first_object is InstanceObject block)
            {
              // A single block with the panel disabled is labelled as block geometry instead of
              // its description.
              if (!PanelEnabled)
                desc = "\"" + block.InstanceDefinition.Name + "\" : " + Localization.LocalizeString("block geometry", 3082);
              else
                desc = "\"" + block.InstanceDefinition.Name + "\" : " + desc;
            }
          }
          ObjectShortDescription = desc;
        }
      }

      // ", grouped" is appended only when every selected object belongs to a group; mixed
      // selections get nothing.
      var group = objects_with_groups && objects_without_groups;
      if (objects_with_groups && !group)
        ObjectShortDescription += participate_with_colon;
    }

    void SetObjectNameProperties(string name, bool varies)
    {
      // Assigned during setup, so the ObjectName setter's write is suppressed.
      ObjectName = varies ? Localization.LocalizeString("(varies)", 2167) : name;
    }

    void SetObjectLayerProperties(int layerindex, bool varies)
    {
      // The first object's layer is still shown when layers vary; ModifyObjects skips the layer
      // while LayerVaries is true.
      LayerVaries = varies;
      LayerIndex = layerindex;
    }

    void SetDisplayColorProperties(bool display_color_varies, ObjectColorSource first_object_color_source, Color first_object_color, Color? first_sub_object_color, ComponentIndex? first_sub_object, ref RhinoObject first_object)
    {
      // Face editing applies when the first object has a selected face and isn't a mesh; this
      // re-filters the list before DisplayColorVaries does.
      IsPerFaceColor = first_sub_object.HasValue && first_object.ObjectType != ObjectType.Mesh;
      DisplayColorVaries = display_color_varies;
      if (DisplayColorVaries)
        return;
      if (IsPerFaceColor)
      {
        // A non-empty face color selects Custom... and stores the color in it; an empty one
        // selects Unset Color.
        if (first_sub_object_color.HasValue && first_sub_object_color != System.Drawing.Color.Empty.ToEto())
        {
          if (!first_sub_object_color.Value.ToSystemDrawing().IsEmpty)
          {
            // custom color
            first_object_color = first_sub_object_color.Value;
            DisplayColor = first_object_color;
            DisplayColorItem = DisplayColorItems.FirstOrDefault(c => c.Text == m_custom);
            if (DisplayColorItem != null)
              DisplayColorItem.Color = first_object_color;
          }
        }
        else
        {
          DisplayColorItem = DisplayColorItems.FirstOrDefault(c => c.Text == m_no_color);
          
          if (DisplayColorItem != null && first_sub_object_color.HasValue)
            DisplayColorItem.Color = first_sub_object_color.Value;
        }
        DisplayColorSelectedIndex = DisplayColorItems.IndexOf(DisplayColorItem);
      }
      else
      {
        // Non-object sources with no face color select the entry with the same source and give it
        // the object color for its swatch.
        if (first_object_color_source != ObjectColorSource.ColorFromObject &&
            first_sub_object_color == System.Drawing.Color.Empty.ToEto())
        {
          if (first_sub_object_color == System.Drawing.Color.Empty.ToEto())
            IsPerFaceColor = false;
          DisplayColorItem = DisplayColorItems.FirstOrDefault(c => c.ObjectColorSource == first_object_color_source);
          if (DisplayColorItem != null)
            DisplayColorItem.Color = first_object.Attributes.ObjectColor.ToEto();
          DisplayColorSelectedIndex = DisplayColorItems.IndexOf(DisplayColorItem);
          return;
        }
        // Otherwise the first entry whose source equals the object's source gets the object color
        // and is selected.
        DisplayColorItem = DisplayColorItems.FirstOrDefault(c => c.ObjectColorSource == first_object_color_source);
        if (DisplayColorItem != null)
        {
          DisplayColorItem.Color = first_object_color;
          DisplayColorSelectedIndex = DisplayColorItems.IndexOf(DisplayColorItem);
        }
      }
    }

    void SetPrintColorProperties(bool varies, ObjectPlotColorSource firstObjectColorSource, Color firstObjectPrintColor)
    {
      PlotColorVaries = varies;
      if (PlotColorVaries)
        return;

      // Sources other than From Object select the matching entry and return, skipping the
      // PrintColor update at the end.
      if (firstObjectColorSource != ObjectPlotColorSource.PlotColorFromObject)
      {
        PlotColorItem =
          PlotColorItems.FirstOrDefault(c => c.ObjectPlotColorSource == firstObjectColorSource);
        if (PlotColorItem != null)
          PlotColorItem.Color = firstObjectPrintColor;
        PlotColorSelectedIndex = PlotColorItems.IndexOf(PlotColorItem);
        return;
      }
      else
      {
        // From Object prefers a non-custom entry with that exact color and source; otherwise
        // Custom... takes the color.
        var item_with_color_source_custom = PlotColorItems.FirstOrDefault(c => c.Color == firstObjectPrintColor && c.ObjectPlotColorSource == ObjectPlotColorSource.PlotColorFromObject);
        if (item_with_color_source_custom is not null && item_with_color_source_custom.Text != m_custom)
        {
          PlotColorSelectedIndex = PlotColorItems.IndexOf(item_with_color_source_custom);
        }
        else
        {
          var item = PlotColorItems.FirstOrDefault(c => c.Text == m_custom);
          if (item is null)
            return;
          item.Color = firstObjectPrintColor;
          var index = PlotColorItems.IndexOf(item);
          PlotColorItems[index].Color = firstObjectPrintColor;
          PlotColorItems.Refresh();
          // On Windows -1 is set first so re-selecting the same index still raises a change.
          if (HostUtils.RunningOnWindows) PlotColorSelectedIndex = -1;
          PlotColorSelectedIndex = index;
        }
      }

      // Update Print Color Control
      PrintColor = varies ? default : firstObjectPrintColor;
    }

    void SetLineTypeProperties(bool varies, ref RhinoObject firstRhinoObject)
    {
      // Assigning LinetypeVaries re-filters the list, so the indexes below refer to the filtered
      // list.
      LinetypeVaries = varies;
      if (varies)
      {
        RaisePropertyChanged(nameof(LinetypeIndex));
        return;
      }

      if (firstRhinoObject.Attributes.LinetypeSource == ObjectLinetypeSource.LinetypeFromLayer)
      {
        LinetypeItem = LineTypeItems.FirstOrDefault(c => c.ObjectLinetypeSource == ObjectLinetypeSource.LinetypeFromLayer);
        // With (varies) hidden, By Layer sits at 0 and By Parent at 1.
        LinetypeIndex = 0;
        RaisePropertyChanged(nameof(LinetypeIndex));
        return;
      }

      if (firstRhinoObject.Attributes.LinetypeSource == ObjectLinetypeSource.LinetypeFromParent)
      {
        LinetypeItem = LineTypeItems.FirstOrDefault(c => c.ObjectLinetypeSource == ObjectLinetypeSource.LinetypeFromParent);
        LinetypeIndex = 1; // Keep in sync with GetLinetypeItems() order: By Layer, By Parent, then linetypes
        RaisePropertyChanged(nameof(LinetypeIndex));
        return;
      }

      // Select custom linetype
      var linetype = firstRhinoObject.Attributes.GetCustomLinetype();
      if (linetype != null)
      {
        // Custom linetypes select the last entry, Custom..., which the LinetypeIndex setter does
        // not write back.
        LinetypeItem = LineTypeItems.LastOrDefault();
        LinetypeIndex = LineTypeItems.Count - 1;
        RaisePropertyChanged(nameof(LinetypeIndex));
        return;
      }

      // Find closest index
      var lt_index = firstRhinoObject.Attributes.LinetypeIndex;
      LinetypeItem = LineTypeItems.FirstOrDefault(c => c.ObjectLinetypeSource == ObjectLinetypeSource.LinetypeFromObject && c.Index == lt_index);
      // A linetype index with no matching entry falls back to index 0.
      LinetypeIndex = LinetypeItem != null ? LineTypeItems.IndexOf(LinetypeItem) : 0;

      RaisePropertyChanged(nameof(LinetypeIndex));

      // This prevents an issue where the Linetype is set to another option occasionally, this will refresh the value
      Application.Instance.AsyncInvoke(() =>
      {
        RaisePropertyChanged(nameof(LinetypeIndex));
      });
    }

    void SetLinetypeScaleProperties(bool varies, double firstObjectScale)
    {
      // Both values are set and notified; ModifyObjects writes the scale only when
      // LinetypeScaleVaries is false.
      LinetypeScaleVaries = varies;
      LinetypeScale = firstObjectScale;
      RaisePropertyChanged(nameof(LinetypeScaleVaries));
      RaisePropertyChanged(nameof(LinetypeScale));
    }

    void SetPlotWeightProperties(bool varies, ref RhinoObject firstRhinoObject)
    {
      // Source and width are copied from the first object; PrintWidthText is not set here.
      PlotWeightSource = firstRhinoObject.Attributes.PlotWeightSource;
      PlotWeight = firstRhinoObject.Attributes.PlotWeight;
      PlotWeightVaries = varies;
      RaisePropertyChanged(nameof(PlotWeightVaries));
    }

    #region FilterCollectionsUpdate

    public bool SectionVaries
    {
      get => m_section_varies;
      set
      {
        SetProperty(value, ref m_section_varies);
        // When every selected object is a clipping plane and sections agree, By Parent, By
        // Clipping Plane and (varies) are hidden; otherwise (varies) is hidden unless sections
        // differ.
        SectionItems.Filter = filter =>
        {
          if (SelectedObjects != null)
          {
            // clipping planes cannot use By Parent or By Clipping Plane
            if (SelectedObjects.All(c => c.ObjectType == ObjectType.ClipPlane) && m_section_varies is false)
              return filter.Text != m_by_parent && filter.Text != m_by_clipping_plane && filter.Text != m_varies;
          }

          if (m_section_varies is false)
            return filter.Text != m_varies;

          return filter.Text != string.Empty;
        };
        // After refreshing, a varying selection selects index 0, which is (varies).
        SectionItems.Refresh();

        // Reset index
        if(value)
          SectionSelectedIndex = 0;
      }
    }

    public int SectionSelectedIndex
    {
      get => m_section_selected_index;
      set
      {
        SetProperty(value, ref m_section_selected_index);
        if (value < 0 || !SectionItems.Any())
          return;

        // The last entry, Custom..., is not applied from the index; ShowSectionStylePickerDialog
        // handles it.
        if (value != SectionItems.Count - 1)
          SectionSourceItem = SectionItems[value];
      }
    }

    public ObjectPropertySourceItem SectionSourceItem
    {
      get => m_section_source_item;
      set
      {
        SetProperty(value, ref m_section_source_item);
        // Every assignment requests a write, which is suppressed during setup.
        ModifySelectObjectAttributes();
      }
    }

    public void ShowLinetypeDialog()
    {
      //to show custom dialog else dont
      if (LinetypeIndex != LineTypeItems.Count - 1)
        return;
      RhinoApp.RunScript("_SetCustomLinetype", true);
    }

    #endregion

    void SetUrlProperties(bool varies, string url)
    {
      // URL text is assigned during setup, so the setter's write is suppressed; UrlIsValid is
      // notified in both branches.
      if (varies)
      {
        Url = Localization.LocalizeString("(varies)", 2168);
        RaisePropertyChanged(nameof(Url));
        RaisePropertyChanged(nameof(UrlIsValid));
        return;
      }
      Url = url;
      RaisePropertyChanged(nameof(Url));
      RaisePropertyChanged(nameof(UrlIsValid));
    }

    void SetCustomMeshProperties(bool varies, bool first_object_has_custom_meshes)
    {
      // Null marks a mixed selection and leaves custom meshing unchanged in ModifyObjects.
      if (varies)
      {
        HasCustomMesh = null;
        RaisePropertyChanged(nameof(HasCustomMesh));
        return;
      }
      HasCustomMesh = first_object_has_custom_meshes;
      RaisePropertyChanged(nameof(HasCustomMesh));
    }

    void SetCastAndReceiveShadowsProperties(bool castVaries, bool receiveVaries, ref RhinoObject firstRhinoObject)
    {
      // Each flag is null when objects disagree, otherwise the first object's value.
      if (castVaries)
      {
        CastsShadows = null;
      }
      else
      {
        CastsShadows = firstRhinoObject.Attributes.CastsShadows;
      }

      if (receiveVaries)
      {
        ReceivesShadows = null;
      }
      else
      {
        ReceivesShadows = firstRhinoObject.Attributes.ReceivesShadows;
      }

      RaisePropertyChanged(nameof(CastsShadows));
      RaisePropertyChanged(nameof(ReceivesShadows));
    }

    void SetIsoCurveDensityProperties(bool isoCurveVaries, ref RhinoObject firstRhinoObject)
    {
      // Check if control should hide or show
      EnableIsoCurveDensityControls = SelectedObjects.AsParallel().Any(c => c.ObjectType == ObjectType.Brep || c.ObjectType == ObjectType.Extrusion);

      // Controls are enabled only if a Brep or Extrusion is selected.
      RaisePropertyChanged(nameof(EnableIsoCurveDensityControls));


      IsoCurveVaries = isoCurveVaries;
      RaiseInvalidPropertyValue(nameof(IsoCurveVaries));

      // With no Brep or Extrusion selected, density and check box are reset to 0 and unchecked.
      if (EnableIsoCurveDensityControls is false)
      {
        IsoCurveDensity = 0;
        ShowSurfaceIsoCurve = false;
        RaisePropertyChanged(nameof(IsoCurveDensity));
        RaisePropertyChanged(nameof(ShowSurfaceIsoCurve));

      }
      else
      {
        if (IsoCurveVaries)
        {
          // List of densities
          var items = SelectedObjects.AsParallel().Where(c=>c.ObjectType == ObjectType.Brep || c.ObjectType == ObjectType.Extrusion).Select(m => m.Attributes.WireDensity).Distinct().ToList();

          if (items.Count > 1)
          {
            if (items.Any(c => c < 0) && items.Any(c => c >= 0))
            {
              ShowSurfaceIsoCurve = null;
            }
            else if (items.All(c => c < 0))
            {
              ShowSurfaceIsoCurve = false;
            }
            else
            {
              ShowSurfaceIsoCurve = true;
            }
          }
          else
          {
            //if <0 show False, otherwise show True
            if (items.All(c => c < 0))
              ShowSurfaceIsoCurve = false;
            else
              ShowSurfaceIsoCurve = true;
          }
          RaiseInvalidPropertyValue(nameof(ShowSurfaceIsoCurve));
        }
        else
        {
          // A single value splits into sign and magnitude: -2 means hidden with density 2, 3 means
          // shown with density 3.
          var iso = firstRhinoObject.Attributes.WireDensity;
          ShowSurfaceIsoCurve = iso >= 0;
          IsoCurveDensity = Math.Abs(iso);
          RaisePropertyChanged(nameof(IsoCurveDensity));
          RaisePropertyChanged(nameof(ShowSurfaceIsoCurve));
        }
      }
    }

    void SetDisplayModeOverride(bool varies, bool hasDisplayOverride, ref RhinoObject firstObject)
    {
      DisplayOverrideVaries = varies;
      if (varies)
        return;

      if (hasDisplayOverride)
      {
        var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber);
        if (doc != null)
        {
          // The first object's override for the active viewport is matched by display mode id,
          // then by its localized name against the combo entries; with no match the selection is
          // left unchanged.
          var modes = DisplayModeDescription.GetDisplayModes().Where(c => c.AllowObjectAssignment).ToList();
          var mode = firstObject.Attributes.GetDisplayModeOverride(doc.Views.ActiveView.ActiveViewportID);
          if (mode != Guid.Empty)
          {
            var local_name = modes.FirstOrDefault(c => c.Id == mode)?.LocalName;
            if (!string.IsNullOrEmpty(local_name))
            {
              // Search for controls old display mode override
              var item = DisplayOverrideSourceItems.FirstOrDefault(c => c.Text == local_name);
              if (item != null)
              {
                DisplayOverrideSelectedIndex = DisplayOverrideSourceItems.IndexOf(item);
              }
            }
          }
        }
      }
      else
      {
        // No override selects index 0, which is By View once (varies) is filtered out.
        DisplayOverrideSelectedIndex = 0;
      }
    }

    FilterCollection<ObjectPropertySourceItem> GetDisplayOverrideOptions()
    {
      // Use ToList to create a copy so the stored display mode collection is not modified
      var display_modes = DisplayModeDescription.GetDisplayModes().Where(c=>c.AllowObjectAssignment).Select(c=>c.LocalName).ToList();
      var items = new FilterCollection<ObjectPropertySourceItem>
      {
        new ObjectPropertySourceItem {Text = m_varies},
        new ObjectPropertySourceItem {Text = m_by_view}
      };
      foreach (var str in display_modes)
      {
        items.Add(new ObjectPropertySourceItem {Text = str});
      }
      items.Add(new ObjectPropertySourceItem {Text = m_multiple_views});
      return items;
    }

    FilterCollection<ObjectPropertySourceItem> GetDisplayColors(bool showDiamond)
    {
      // Custom... starts with the current DisplayColor.
      var items = new FilterCollection<ObjectPropertySourceItem>
      {
        new ObjectPropertySourceItem { UseDiamondSwatch = showDiamond, Text = m_varies, Color = Colors.White},
        new ObjectPropertySourceItem { UseDiamondSwatch = showDiamond, Text = m_by_layer, Color = Colors.White, ObjectColorSource = ObjectColorSource.ColorFromLayer, ObjectPlotColorSource = ObjectPlotColorSource.PlotColorFromLayer },
        new ObjectPropertySourceItem { UseDiamondSwatch = showDiamond, Text = m_by_parent, Color = Colors.White, ObjectColorSource = ObjectColorSource.ColorFromParent, ObjectPlotColorSource = ObjectPlotColorSource.PlotColorFromParent },
        new ObjectPropertySourceItem { UseDiamondSwatch = showDiamond, Text = m_custom, Color = DisplayColor },
      };
      // The plot variant inserts By Display at 1 and uses diamond swatches; the display variant
      // inserts By Material at 3 and Unset Color at 1, giving [(varies), Unset Color, By Layer, By
      // Parent, By Material, Custom...].
      if (showDiamond)
      {
        items.Insert(1, new ObjectPropertySourceItem { UseDiamondSwatch = true, Text = m_by_display, Color = Colors.White, ObjectPlotColorSource = ObjectPlotColorSource.PlotColorFromDisplay });
      }
      else
      {
        var materialByObject = new ObjectPropertySourceItem
        {
          UseDiamondSwatch = showDiamond,
          Text = m_by_material,
          Color = Colors.White,
          ObjectColorSource = ObjectColorSource.ColorFromMaterial,
          ObjectPlotColorSource = ObjectPlotColorSource.PlotColorFromDisplay
        };
        items.Insert(3, materialByObject);
        var perFaceColor = new ObjectPropertySourceItem
        {
          UseDiamondSwatch = showDiamond,
          Text = m_no_color,
          Color = Colors.White
        };
        items.Insert(1, perFaceColor);
      }
      return items;
    }

    public FilterCollection<ObjectPropertySourceItem> GetSectionItems()
    {
      var items = new FilterCollection<ObjectPropertySourceItem>
      {
        new ObjectPropertySourceItem { Text = m_varies },
        new ObjectPropertySourceItem { Text = m_by_layer, ObjectSectionAttributesSource = ObjectSectionAttributesSource.FromLayer},
        new ObjectPropertySourceItem { Text = m_by_parent, ObjectSectionAttributesSource = ObjectSectionAttributesSource.FromParent},
        new ObjectPropertySourceItem { Text = m_by_clipping_plane, ObjectSectionAttributesSource = ObjectSectionAttributesSource.FromSectioner}
      };
      var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber);
      if (doc != null)
      {
        // Section styles that aren't deleted and have a name are added in name order, each as From
        // Object with its style index.
        var styles = doc.SectionStyles.Where(c=> c.IsDeleted == false && c.Name != null).OrderBy(c => c.Name);
        foreach (var style in styles)
        {
          var sectionItem = new ObjectPropertySourceItem
          {
            Text = style.Name,
            ObjectSectionAttributesSource = ObjectSectionAttributesSource.FromObject,
            Index = style.Index
          };
          items.Add(sectionItem);
        }
      }
      // Custom... is From Object with no style index set, and always comes last.
      var customItem = new ObjectPropertySourceItem
      {
        Text = m_participate_custom,
        ObjectSectionAttributesSource = ObjectSectionAttributesSource.FromObject
      };
      items.Add(customItem);
      return items;
    }

    public FilterCollection<ObjectPropertySourceItem> GetLineTypeItems()
    {
      var items = new FilterCollection<ObjectPropertySourceItem>();
      var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber);
      if (doc is null)
        return items;

      // An empty linetype table is filled with the defaults before listing.
      if (doc.Linetypes.Count == 0)
        doc.Linetypes.LoadDefaultLinetypes(true);

      items.Add(new ObjectPropertySourceItem { Text = Localization.LocalizeString("(varies)", 2169) });
      items.Add(new ObjectPropertySourceItem
      {
        Text = Localization.LocalizeString("By Layer", 2170),
        ObjectLinetypeSource = ObjectLinetypeSource.LinetypeFromLayer
      });
      items.Add(new ObjectPropertySourceItem
      {
        Text = Localization.LocalizeString("By Parent", 2171),
        ObjectLinetypeSource = ObjectLinetypeSource.LinetypeFromParent
      });
      // Continuous follows By Parent, then every non-deleted, non-reference linetype sorted by
      // name, then Custom... last.
      var continuous = doc.Linetypes.FindName(doc.Linetypes.ContinuousLinetypeName);
      if (continuous != null)
      {
        items.Add(new ObjectPropertySourceItem { Text = continuous.Name, Index = continuous.Index });
      }


      var temp = new List<ObjectPropertySourceItem>();
      foreach (var linetype in doc.Linetypes.Where(c => !c.IsDeleted && !c.IsReference))
        temp.Add(new ObjectPropertySourceItem { Text = linetype.Name, Index = linetype.Index });

      var added_linetypes = temp.OrderBy(c => c.Text);
      items.AddRange(added_linetypes);

      items.Add(new ObjectPropertySourceItem { Text = m_custom });
      return items;
    }

    public void InvalidateLineTypeItems()
    {
      // Only marks the list; the rebuild happens on the next RebuildLineTypeItemsIfChanged.
      m_linetype_items_dirty = true;
    }

    /// <summary>
    /// Force rebuild and bind, even when linetype-table dirty/signature logic would
    /// skip because the incoming names match the current combo.
    /// </summary>
    public void RebuildLineTypeItems()
    {
      // Clears the dirty/serial shortcut so the list is regenerated; it is still rebound only when
      // its signature differs.
      InvalidateLineTypeItems();
      RefreshLineTypeItemsIfNeeded();
    }

    public void RefreshLineTypeItemsIfNeeded()
    {
      // Drops the result; RefreshLineTypeItemsOnIdle uses it to decide whether to reload the
      // panel.
      RebuildLineTypeItemsIfChanged();
    }

    bool RebuildLineTypeItemsIfChanged()
    {
      // Skips the work when nothing invalidated the list and it was built for this document.
      if (!m_linetype_items_dirty && m_linetype_items_document_serial_number == DocumentSerialNumber)
        return false;

      m_linetype_items_document_serial_number = DocumentSerialNumber;
      m_linetype_items_dirty = false;

      var items = GetLineTypeItems();
      var signature = LineTypeItemsSignature(items);
      // A list with the same index and name sequence keeps the bound collection, so the combo's
      // selection is not reset.
      if (m_line_type_items is not null && m_linetype_items_signature is not null && signature.SequenceEqual(m_linetype_items_signature, StringComparer.Ordinal))
        return false;

      m_linetype_items_signature = signature;
      LineTypeItems = items;
      // New items carry no filter yet, so the varies filter is applied again.
      ApplyLinetypeVariesFilter();
      return true;
    }

    static string[] LineTypeItemsSignature(IEnumerable<ObjectPropertySourceItem> items)
    {
      // Example: a linetype named Dashed at index 3 contributes "3:Dashed"; ordinal comparison
      // makes renames and reorders count as changes.
      return items.Select(c => $"{c.Index}:{c.Text}").ToArray();
    }
  }
}
