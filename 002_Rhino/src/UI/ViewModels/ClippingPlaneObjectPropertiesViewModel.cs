/*
 * Backs the properties panel for clipping plane objects. It reads the attributes and clipping
 * plane geometry of the current planes and folds them into bindable values: name, label style,
 * section style source, depth, dimension style, clip participation and a tree of views the planes
 * clip. A "(varies)" placeholder appears wherever the planes disagree. Loading always goes through
 * UpdateHostData, then GetInitialProperties, with m_setup raised so that property setters do not
 * write back. A user edit goes from a setter to HostModify, then ModifyObjects inside an undo
 * record, then UpdateHostData to reload. Static members carry state to the section style dialog
 * and the object pick, which are started through scripted commands.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.UI.DialogPanels;
using Rhino.UI.Forms;
using Rhino.UI.ObjectProperties;
using Rhino.Runtime;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Rhino.Resources;
namespace Rhino.UI.ViewModels
{
  internal class ClippingPlaneObjectPropertiesViewModel : ViewModel
  {
    /// <summary>
    /// Shorthand for the shared Eto icon cache, which is looked up by resource id and pixel size;
    /// GetViews and SetActiveDetailView draw their 16x16 tree icons from it.
    /// </summary>
    static Rhino.Resources.ResourceCache<Eto.Drawing.Icon, Eto.Drawing.Size> Icons => Rhino.Resources.Assets.Rhino.Eto.Icons;
    /// <summary>
    /// Set by AddObjects to the ids of the planes being edited while a pick runs, and reset to null
    /// once it finishes; it is static so it can be read outside this instance during the pick.
    /// </summary>
    public static List<Guid> SelectedClippingPlaneIds { get; set; }

    // When opening the style dialog, there is no way of settings its settings, so these values save the previous settings to be remembered.
    public static SectionStyle DefaultSectionStyle;
    /// <summary>
    /// The non-reference planes that a custom section style will be applied to, stored just before
    /// the style dialog command runs.
    /// </summary>
    public static List<RhinoObject> DefaultRhinoObjects;
    public static Result DialogResult;
    /// <summary>
    /// Read right after the dialog command returns; this class never creates it, so a null value
    /// means there is nothing to apply.
    /// </summary>
    public static SectionStyleCommandDialog StyleDialog;

    /// <summary>
    /// Placeholder shown when the selected planes disagree. Every "varies" check in this class
    /// compares text against this string.
    /// </summary>
    public readonly string m_varies = Localization.LocalizeString("(varies)", 2186);
    private readonly string m_by_layer = Localization.LocalizeString("By Layer", 2187);
    private readonly string m_participate_custom = Localization.LocalizeString("Custom...", 2189);
    private FilterCollection<ObjectPropertySourceItem> m_section_source_items;
    /// <summary>
    /// The item list most recently built by GetSectionItems, kept so RefreshSectionSourceItems can
    /// tell whether the bound collection needs replacing.
    /// </summary>
    private List<ObjectPropertySourceItem> m_section_source_backing;
    private ObjectPropertySourceItem m_section_source_item;
    private int m_section_source_selected_index;
    private bool m_section_style_varies;
    private string m_depth_label;
    /// <summary>
    /// True while values are being loaded from the objects; HostModify, ModifyObjects and several
    /// setters return early while it is set, so loading never writes back to the document.
    /// </summary>
    private bool m_setup;
    private double m_depth;
    /// <summary>
    /// Null stands for "indeterminate", used when the selected planes disagree on whether depth is
    /// enabled.
    /// </summary>
    private bool? m_depth_enabled;
    private bool m_depth_varies;
    private bool m_depth_control_enabled;
    private string m_name_attribute;
    private int m_name_label_style_selected_index;
    private bool m_name_label_style_varies;
    private FilterCollection<string> m_name_label_style_list;
    private int m_clipping_clipping_participation_selected_index;
    private FilterCollection<ObjectPropertySourceItem> m_clip_participation_list;
    private bool m_clipping_participation_varies;
    /// <summary>
    /// Objects to write into the participation list: the picked ids from AddObjects, or a plane's
    /// own ids copied temporarily inside ModifyObjects.
    /// </summary>
    private List<Guid> m_selected_clipping_participation_list = new List<Guid>();
    /// <summary>
    /// Layer indexes to write into the participation list; RefreshButtonCounts also rebuilds it
    /// from the planes' current layer lists.
    /// </summary>
    private List<int> m_selected_layer_participation_list = new List<int>();
    private bool m_select_objects_enabled;
    private double m_depth_increment = 1;
    private int m_layer_count;
    private int m_object_count;
    private RhinoDoc m_document;
    /// <summary>
    /// Set false by GetInitialProperties when every selected plane is a reference object, which
    /// also disables the depth and selection controls through their getters.
    /// </summary>
    private bool m_panel_enabled = true;
    private string m_layers_button_text;
    private int m_dim_style_selected_index;

    public List<ClippingPlaneObject> ClippingPlaneObjects { get; set; } = new List<ClippingPlaneObject>();

    public FilterCollection<ClippingPlaneTreeGridItem> FilteredTreeGridSelections { get; set; } = new FilterCollection<ClippingPlaneTreeGridItem>();

    public TreeGridItemCollection TreeGridItemCollection { get; set; } = new TreeGridItemCollection();

    public IEnumerable<string> DimStyleNameList { get; set; } = new List<string>();

    /// <summary>
    /// Used for the stand-alone Properties window. The order of calls matters: the section source
    /// items must exist before SetClippingPlaneSectionProperties searches them, and each list must
    /// be built before its filter is applied.
    /// </summary>
    public ClippingPlaneObjectPropertiesViewModel(RhinoDoc doc, IEnumerable<ClippingPlaneObject> clippingPlaneObjects)
    {
      Document = doc;
      ClippingPlaneObjects = clippingPlaneObjects.ToList();
      TreeGridItemCollection = new TreeGridItemCollection();

      RefreshSectionSourceItems();
      NameLabelStyleList = GetNameLabelStyles();
      ApplyNameLabelStyleVariesFilter();
      ClipParticipationList = GetParticipationItems();
      ApplyClippingParticipationVariesFilter();

      GetViews();
      SetClippingPlaneSectionProperties();

      GetInitialProperties();

    }

    /// <summary>
    /// Used when the panel is hosted on an object properties page; no document or objects are known
    /// until Shown triggers UpdateHostData. Hidden drops the dimension style table subscription
    /// that UpdateHostData may add.
    /// </summary>
    public ClippingPlaneObjectPropertiesViewModel(ObjectPropertiesPageHost host)
    {
      Host = host;
      host.Shown += (sender, e) =>
      {
        UpdateHostData();
      };

      host.Hidden += (sender, e) =>
      {
        RhinoDoc.DimensionStyleTableEvent -= RhinoDoc_DimensionStyleTableEvent;
      };

      RefreshSectionSourceItems();
      NameLabelStyleList = GetNameLabelStyles();
      ApplyNameLabelStyleVariesFilter();
      ClipParticipationList = GetParticipationItems();
      ApplyClippingParticipationVariesFilter();
    }

    private ObjectPropertiesPageHost Host {get;}

    /// <summary>
    /// Reloads the whole panel. With no Host, it refreshes the stored planes from the document;
    /// with a Host, it takes the document and planes from the host's selection. A further call
    /// while m_setup is true returns at once, which stops a setter's HostModify from re-entering a
    /// load.
    /// </summary>
    public void UpdateHostData()
    {
      if (m_setup)
      {
        return;
      }

      if (Host == null)
      {
        if (Document == null)
        {
          return;
        }

        // Each stored plane is looked up again by Id, so stale object instances are replaced by
        // the document's current ones; ids that are no longer found, or no longer refer to
        // clipping planes, drop out.
        m_setup = true;
        List<ClippingPlaneObject> clippingPlaneObjects = new List<ClippingPlaneObject>();
        // This is the case of the stand-alone Properties window
        foreach (var clippingPlaneObject in ClippingPlaneObjects)
        {
          var obj = Document?.Objects.FindId(clippingPlaneObject.Id);

          if (obj is ClippingPlaneObject newClippingPlaneObject)
          {
            clippingPlaneObjects.Add(newClippingPlaneObject);
          }
        }

        ClippingPlaneObjects = clippingPlaneObjects;
        GetViews();
        RefreshSectionSourceItems();
        SetClippingPlaneSectionProperties();
        GetInitialProperties();
        if (HostUtils.RunningOnOSX)
        {
          // Removing before adding keeps exactly one subscription, however often this method runs.
          RhinoDoc.DimensionStyleTableEvent -= RhinoDoc_DimensionStyleTableEvent;
          RhinoDoc.DimensionStyleTableEvent += RhinoDoc_DimensionStyleTableEvent;
        }

        Document?.Views.Redraw();
        m_setup = false;

        return;
      }

      m_setup = true;
      // The document comes from the first selected object, so it becomes null when the host has
      // nothing selected, and most of the loaders below then return early.
      Document = Host.SelectedObjects.FirstOrDefault()?.Document;
      ClippingPlaneObjects = Host.SelectedObjects.OfType<ClippingPlaneObject>().ToList();
      TreeGridItemCollection = new TreeGridItemCollection();

      GetViews();
      RefreshSectionSourceItems();
      SetClippingPlaneSectionProperties();
      GetInitialProperties();
      if (HostUtils.RunningOnOSX)
      {
        RhinoDoc.DimensionStyleTableEvent -= RhinoDoc_DimensionStyleTableEvent;
        RhinoDoc.DimensionStyleTableEvent += RhinoDoc_DimensionStyleTableEvent;
      }

      m_setup = false;
    }


    /// <summary>
    /// Defers the reload to the next idle pass rather than reading the table while the event is
    /// being raised.
    /// </summary>
    private void RhinoDoc_DimensionStyleTableEvent(object sender, DimStyleTableEventArgs e)
    {
      // On Rhino for Mac, The Style Selection box will not update to the correct index due to an old bug with
      // certain controls on Mac not updating correctly in interaction.
      RhinoApp.Idle += RhinoApp_Idle;
    }

    /// <summary>
    /// Unsubscribes itself after one call, so each table event causes exactly one reload.
    /// </summary>
    private void RhinoApp_Idle(object sender, EventArgs e)
    {
      GetInitialProperties();
      RhinoApp.Idle -= RhinoApp_Idle;
    }

    /// <summary>
    /// Events that do not involve clipping planes are ignored. While ClosedSectionDropDown has
    /// PauseMacMessages set around the style dialog command, updates are skipped as well.
    /// </summary>
    public void OnUpdate(ObjectPropertiesPageEventArgs e)
    {
      // The selection or opening of clipping plane properties
      if (!e.IncludesObjectsType(ObjectType.ClipPlane))
      {
        return;
      }

      // We only want this update to run once on mac, so it gets paused when there's some event which we want to avoid some heavier calculations, e.g. changing text fields
      if (PauseMacMessages)
      {
        return;
      }

      UpdateHostData();
    }

    public bool IsObjectPickingActive { get; set; }

    public RhinoDoc Document
    {
      get => m_document;
      set => SetProperty(value, ref m_document);
    }



    /// <summary>
    /// A value is written only when it actually changed, is not the placeholder, a document exists
    /// and no load is running; assigning "(varies)" during a load only updates the display.
    /// </summary>
    public string NameAttribute
    {
      get => m_name_attribute;
      set
      {
        if (!SetProperty(value, ref m_name_attribute))
        {
          return;
        }

        if (value == m_varies)
        {
          return;
        }

        if (Document == null)
        {
          return;
        }
        if (m_setup)
        {
          return;
        }

        HostModify();
      }
    }

    /// <summary>
    /// -1 is assigned only as the first half of the reset in NameLabelStyleVaries, so it is
    /// ignored; any other change is written through HostModify, which itself returns while loading.
    /// </summary>
    public int NameLabelStyleSelectedIndex
    {
      get => m_name_label_style_selected_index;
      set
      {
        if (!SetProperty(value, ref m_name_label_style_selected_index))
        {
          return;
        }

        if (value == -1)
        {
          return;
        }

        HostModify();
      }
    }

    /// <summary>
    /// Changing the flag refilters the list. Setting it true then assigns -1 and then 0, so a
    /// change is raised even if the index was already 0, and with the placeholder shown first,
    /// index 0 selects "(varies)".
    /// </summary>
    public bool NameLabelStyleVaries
    {
      get => m_name_label_style_varies;
      set
      {
        if (SetProperty(value, ref m_name_label_style_varies))
        {
          ApplyNameLabelStyleVariesFilter();
        }

        if (!value)
        {
          return;
        }

        NameLabelStyleSelectedIndex = -1;
        NameLabelStyleSelectedIndex = 0;
      }
    }

    public FilterCollection<string> NameLabelStyleList
    {
      get => m_name_label_style_list;
      set => SetProperty(value, ref m_name_label_style_list);
    }

    /// <summary>
    /// The order (placeholder, None, Dot, Text) is relied on by ModifyObjects and
    /// GetInitialProperties. With the placeholder hidden, None is index 0; with it shown, None is
    /// index 1.
    /// </summary>
    private FilterCollection<string> GetNameLabelStyles()
    {
      return new FilterCollection<string>()
      {
        m_varies,
        Localization.LocalizeString("None", 2175),
        Localization.LocalizeString("Dot", 2176),
        Localization.LocalizeString("Text", 2455)
      };
    }

    private void ApplyNameLabelStyleVariesFilter()
    {
      if (NameLabelStyleList == null)
      {
        return;
      }

      // When varying, every non-empty entry stays visible, including the placeholder; otherwise
      // only the placeholder is hidden.
      NameLabelStyleList.Filter = filter =>
      {
        return NameLabelStyleVaries ? filter != string.Empty : filter != m_varies;
      };
    }

    public double Depth
    {
      get => m_depth;
      set
      {
        if (!SetProperty(value, ref m_depth))
        {
          return;
        }

        if (m_setup)
        {
          return;
        }

        HostModify();
      }
    }

    public string DepthLabel
    {
      get => m_depth_label;
      set => SetProperty(value, ref m_depth_label);
    }

    /// <summary>
    /// Backs a three-state check box. The setter syncs DepthControlEnabled, where null becomes
    /// false through Convert.ToBoolean, and then writes the change unless a load is running.
    /// </summary>
    public bool? DepthEnabled
    {
      get => m_depth_enabled;
      set
      {
        if (!SetProperty(value, ref m_depth_enabled))
        {
          return;
        }

        if (m_setup)
        {
          return;
        }

        DepthControlEnabled = Convert.ToBoolean(value);
        HostModify();
      }
    }

    /// <summary>
    /// Also requires PanelEnabled, so reference-only selections keep the depth box disabled
    /// whatever the stored flag says.
    /// </summary>
    public bool DepthControlEnabled
    {
      get => m_depth_control_enabled && PanelEnabled;
      set => SetProperty(value, ref m_depth_control_enabled);
    }

    public bool DepthVaries
    {
      get => m_depth_varies;
      set => SetProperty(value, ref m_depth_varies);
    }

    /// <summary>
    /// Only records the choice; nothing is written to the planes until ClosedSectionDropDown runs.
    /// Negative values, such as the -1 reset, leave SectionSourceItem unchanged.
    /// </summary>
    public int SectionSourceSelectedIndex
    {
      get => m_section_source_selected_index;
      set
      {
        SetProperty(value, ref m_section_source_selected_index);

        if (value >= 0)
        {
          SectionSourceItem = SectionSourceItems[value];
        }
      }
    }

    public ObjectPropertySourceItem SectionSourceItem
    {
      get => m_section_source_item;
      set => SetProperty(value, ref m_section_source_item);
    }

    /// <summary>
    /// Works like NameLabelStyleVaries: the -1 then 0 reset selects the placeholder item whenever
    /// the flag is set true.
    /// </summary>
    public bool SectionStyleVaries
    {
      get => m_section_style_varies;
      set
      {
        if (SetProperty(value, ref m_section_style_varies))
        {
          ApplySectionStyleVariesFilter();
        }

        if (!value)
        {
          return;
        }

        SectionSourceSelectedIndex = -1;
        SectionSourceSelectedIndex = 0;
      }
    }

    public FilterCollection<ObjectPropertySourceItem> SectionSourceItems
    {
      get => m_section_source_items;
      set => SetProperty(value, ref m_section_source_items);
    }

    /// <summary>
    /// Builds the list in this order: placeholder, By Layer, then each document section style that
    /// is not deleted and has a name, sorted by name and carrying its table index, then "Custom..."
    /// last. Only the By Layer item uses the layer source.
    /// </summary>
    private List<ObjectPropertySourceItem> GetSectionItems()
    {
      List<ObjectPropertySourceItem> sectionList = new List<ObjectPropertySourceItem>()
      {
        new ObjectPropertySourceItem(){Text = m_varies},
        new ObjectPropertySourceItem(){Text = m_by_layer, ObjectSectionAttributesSource = ObjectSectionAttributesSource.FromLayer}
      };

      if (Document != null)
      {
        foreach (SectionStyle sectionStyle in Document.SectionStyles.Where(c => !c.IsDeleted && c.Name != null).OrderBy(c => c.Name))
        {
          sectionList.Add(new ObjectPropertySourceItem()
          {
            Text = sectionStyle.Name,
            ObjectSectionAttributesSource = ObjectSectionAttributesSource.FromObject,
            Index = sectionStyle.Index,
          });
        }
      }

      ObjectPropertySourceItem participateCustomItem = new ObjectPropertySourceItem()
      {
        Text = m_participate_custom,
        ObjectSectionAttributesSource = ObjectSectionAttributesSource.FromObject,
      };

      sectionList.Add(participateCustomItem);

      return sectionList;
    }

    /// <summary>
    /// Keeping the existing collection when nothing changed avoids rebinding the drop-down and
    /// losing its selection on every reload.
    /// </summary>
    private void RefreshSectionSourceItems()
    {
      var newItems = GetSectionItems();

      if (m_section_source_backing != null && SectionSourceItemsMatch(newItems, m_section_source_backing))
      {
        return;
      }

      m_section_source_backing = newItems;
      SectionSourceItems = new FilterCollection<ObjectPropertySourceItem>(newItems);
      ApplySectionStyleVariesFilter();
    }

    private void ApplySectionStyleVariesFilter()
    {
      if (SectionSourceItems == null)
      {
        return;
      }

      SectionSourceItems.Filter = filter =>
      {
        return m_section_style_varies ? filter.Text != string.Empty : filter.Text != m_varies;
      };
    }

    /// <summary>
    /// Compares item by item, position by position, so the same styles in a different order count
    /// as a change.
    /// </summary>
    private static bool SectionSourceItemsMatch(
      IReadOnlyList<ObjectPropertySourceItem> a,
      IReadOnlyList<ObjectPropertySourceItem> b)
    {
      if (a.Count != b.Count)
      {
        return false;
      }

      for (int i = 0; i < a.Count; i++)
      {
        if (a[i].Text != b[i].Text
          || a[i].Index != b[i].Index
          || a[i].ObjectSectionAttributesSource != b[i].ObjectSectionAttributesSource)
        {
          return false;
        }
      }

      return true;
    }

    public bool PauseMacMessages { get; set; }
    /// <summary>
    /// Applies the chosen section source to every non-reference plane when the drop-down closes.
    /// "Custom..." opens the style dialog, a document style sets its index and drops any custom
    /// style, and By Layer changes only the source. The placeholder, or an empty set of planes,
    /// changes nothing.
    /// </summary>
    public void ClosedSectionDropDown()
    {
      if (SectionSourceItem == null)
      {
        return;
      }

      if (Document == null)
      {
        return;
      }

      if(!ClippingPlaneObjects.Any())
      {
        return;
      }

      if (SectionSourceItem.Text == m_varies)
      {
        return;
      }

      if (SectionSourceItem.Text == m_participate_custom)
      {
        // Open the section style dialog for the selected objects
        var firstPlane = ClippingPlaneObjects.FirstOrDefault(c => !c.IsReference);
        if (firstPlane == null)
        {
          return;
        }
        // The dialog starts from the first editable plane's custom style, or from a new default
        // style if it has none.
        SectionStyle sectionStyle = firstPlane.Attributes.GetCustomSectionStyle() ?? new SectionStyle();

        DefaultRhinoObjects = ClippingPlaneObjects.Where(c => !c.IsReference).Cast<RhinoObject>().ToList();
        DefaultSectionStyle = sectionStyle;
        // The dialog is shown by running a command, so panel updates are paused around the call,
        // and the outcome is read back from the static StyleDialog.
        PauseMacMessages = true;
        RhinoApp.RunScript("_TestShowSectionStyleDialog", false);
        PauseMacMessages = false;
        var styleDialog = StyleDialog;
        if (styleDialog == null)
        {
          return;
        }
        // On any result other than success, each object named in OriginalSettings gets its saved
        // attributes back, keyed by object id, but with the source set to the one just chosen.
        if (styleDialog.Result != Result.Success)
        {
          foreach (var kv in styleDialog.OriginalSettings)
          {
            var oa = kv.Value;
            oa.SectionAttributesSource = SectionSourceItem.ObjectSectionAttributesSource;
            Document.Objects.ModifyAttributes(kv.Key, oa, true);
          }
          Document.Views.Redraw();
          return;
        }

        using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Section Style", 3400)))
        {
          sectionStyle = styleDialog.SectionStyle;
          foreach (var sectionPlane in ClippingPlaneObjects.Where(c => !c.IsReference))
          {
            var oa = sectionPlane.Attributes.Duplicate();
            oa.SectionAttributesSource = SectionSourceItem.ObjectSectionAttributesSource;
            // A custom style is stored with the style index set to -1. Otherwise the custom style
            // is removed and the document index is used; Convert.ToInt16 throws OverflowException
            // for a value outside the Int16 range.
            if (styleDialog.UseDocumentStyleIndex == false)
            {
              oa.SectionStyleIndex = -1;
              oa.SetCustomSectionStyle(sectionStyle);
            }
            else
            {
              oa.RemoveCustomSectionStyle();
              oa.SectionStyleIndex = Convert.ToInt16(styleDialog.DocumentStyleIndex);
            }
            Document.Objects.ModifyAttributes(sectionPlane.Id, oa, true);
          }
        }
        Document.Views.Redraw();
      }
      else if (SectionSourceItem.ObjectSectionAttributesSource == ObjectSectionAttributesSource.FromObject)
      {
        // Setting section style from the document
        using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Section Style", 3401)))
        {
          foreach (var sectionPlane in ClippingPlaneObjects.Where(c => !c.IsReference))
          {
            var oa = sectionPlane.Attributes.Duplicate();
            oa.SectionAttributesSource = SectionSourceItem.ObjectSectionAttributesSource;
            oa.RemoveCustomSectionStyle();

            oa.SectionStyleIndex = SectionSourceItem.Index;
            Document.Objects.ModifyAttributes(sectionPlane.Id, oa, true);
          }
        }
        Document.Views.Redraw();
      }
      else
      {
        using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Section Style", 3401)))
        {
          foreach (var sectionPlane in ClippingPlaneObjects.Where(c => !c.IsReference))
          {
            var oa = sectionPlane.Attributes.Duplicate();
            oa.SectionAttributesSource = SectionSourceItem.ObjectSectionAttributesSource;
            Document.Objects.ModifyAttributes(sectionPlane.Id, oa, true);
          }
        }
        Document.Views.Redraw();
      }
    }

    /// <summary>
    /// Shows "(varies)" only when the planes differ in SectionAttributesSource; the style index is
    /// read from the first plane alone. The item chosen matches both source and index where
    /// possible. If no item carries the plane's SectionStyleIndex, the first item with the same
    /// source is used, for example By Layer for layer-sourced planes.
    /// </summary>
    private void SetClippingPlaneSectionProperties()
    {
      if (ClippingPlaneObjects == null || !ClippingPlaneObjects.Any())
      {
        SectionStyleVaries = false;
        return;
      }

      var sectionPlanes = PropertyPlanes();

      if (sectionPlanes.Select(c => c.Attributes.SectionAttributesSource).Distinct().ToList().Count > 1)
      {
        SectionStyleVaries = true;
        return;
      }

      SectionStyleVaries = false;
      var rhinoObject = sectionPlanes.FirstOrDefault();
      if (rhinoObject == null)
      {
        return;
      }
      var source = rhinoObject.Attributes.SectionAttributesSource;

      var firstWithSource = SectionSourceItems.FirstOrDefault(c => c.ObjectSectionAttributesSource == source);

      if (firstWithSource == null)
      {
        return;
      }

      var bestMatchingSource = SectionSourceItems.FirstOrDefault(
        c =>
          c.ObjectSectionAttributesSource == source
          && c.Index == rhinoObject.Attributes.SectionStyleIndex) ?? firstWithSource;

      SectionSourceItem = bestMatchingSource;

      var index = SectionSourceItems.IndexOf(bestMatchingSource);
      if (index >= 0)
      {
        SectionSourceSelectedIndex = index;
      }
    }

    /// <summary>
    /// Writes the new choice, then updates dependent state: All (0) disables object picking, while
    /// Include (1) and Exclude (2) enable it, unless the value varies.
    /// </summary>
    public int ClippingParticipationSelectedIndex
    {
      get => m_clipping_clipping_participation_selected_index;
      set
      {
        if (!SetProperty(value, ref m_clipping_clipping_participation_selected_index))
        {
          return;
        }

        HostModify();

        RaisePropertyChanged(nameof(ClippingParticipationVaries));

        if (!ClippingParticipationVaries)
        {
          SelectObjectsEnabled = value != 0;
        }

        RaisePropertyChanged(nameof(ObjectCount));
        RaisePropertyChanged(nameof(LayerCount));
      }
    }

    /// <summary>
    /// A true value disables picking and, through Application.Instance.Invoke, selects the last
    /// visible entry, which is the "(varies)" item.
    /// </summary>
    public bool ClippingParticipationVaries
    {
      get => m_clipping_participation_varies;
      set
      {
        if (SetProperty(value, ref m_clipping_participation_varies))
        {
          ApplyClippingParticipationVariesFilter();
        }

        if (ClippingParticipationVaries)
        {
          SelectObjectsEnabled = false;
        }

        RaisePropertyChanged(nameof(SelectObjectsEnabled));

        if (!value)
        {
          return;
        }

        Application.Instance.Invoke(() => ClippingParticipationSelectedIndex = ClipParticipationList.Count - 1);
      }
    }

    public FilterCollection<ObjectPropertySourceItem> ClipParticipationList
    {
      get => m_clip_participation_list;
      set => SetProperty(value, ref m_clip_participation_list);
    }

    /// <summary>
    /// Positions matter: ModifyObjects and GetInitialProperties treat 0 as All, 1 as Include, 2 as
    /// Exclude and 3 as the placeholder.
    /// </summary>
    private FilterCollection<ObjectPropertySourceItem> GetParticipationItems()
    {
      return
        new FilterCollection<ObjectPropertySourceItem>
        {
          new ObjectPropertySourceItem(){Text = Localization.LocalizeString("All", 1002)},
          new ObjectPropertySourceItem(){Text = Localization.LocalizeString("Include Selected", 1003)},
          new ObjectPropertySourceItem(){Text = Localization.LocalizeString("Exclude Selected", 1004)},
          new ObjectPropertySourceItem(){Text = m_varies}
        };
    }

    private void ApplyClippingParticipationVariesFilter()
    {
      if (ClipParticipationList == null)
      {
        return;
      }

      ClipParticipationList.Filter = filter =>
      {
        return m_clipping_participation_varies ? filter.Text != string.Empty : filter.Text != m_varies;
      };
    }

    /// <summary>
    /// When true, ModifyObjects writes m_selected_clipping_participation_list to every plane
    /// instead of keeping each plane's own object list.
    /// </summary>
    private bool UseSelectedObjects { get; set; }

    /// <summary>
    /// The layer-list counterpart of UseSelectedObjects.
    /// </summary>
    private bool UseSelectedLayers { get; set; }

    /// <summary>
    /// Lets the user edit the object participation list by picking. The objects already in any
    /// editable plane's list, and still in the document, are preselected first. The prompt is
    /// repeated while its result came from preselection, with options set so those objects stay
    /// selected and more can be added. The final picks are then written straight through
    /// ModifyObjects with UseSelectedObjects set.
    /// </summary>
    public void AddObjects()
    {
      try
      {
        if (Document == null)
        {
          return;
        }

        if (ClippingPlaneObjects == null)
        {
          return;
        }

        IsObjectPickingActive = true;

        // This gets persisted through, and used for filtering selectable objects
        SelectedClippingPlaneIds = ClippingPlaneObjects.Select(c => c.Id).ToList();

        //We need to deselect all objects to correctly setup our display. After processing, we need to reselect our objects
        Document.Objects.UnselectAll(false);
        Document.Views.Redraw();
        var objectIds = new List<Guid>();

        foreach (var sectionPlane in PropertyPlanes())
        {
          // Ids from every editable plane are combined here, so an object listed by two planes
          // appears twice; selecting it twice does no harm.
          sectionPlane.ClippingPlaneGeometry.GetClipParticipation(out var clipIds, out var clipLayers, out var invert);
          if (clipIds != null)
          {
            var clipIdList = clipIds.ToList();
            objectIds.AddRange(clipIdList);
          }
        }

        foreach (var id in objectIds.Where(id => Document.Objects.Find(id) != null))
        {
          Document.Objects.Select(id, true, true, true, true, true, true);
        }

        Document.Views.Redraw();

        var go = new GetObject
        {
          GroupSelect = true,
          SubObjectSelect = false
        };

        go.SetCommandPrompt(Localization.LocalizeString("Select objects for custom clipping", 1115));
        // Clipping planes cannot be picked: the filter starts from all object types and clears the
        // ClipPlane bit.
        go.GeometryFilter = ObjectType.AnyObject & ~ObjectType.ClipPlane;
        while (true)
        {
          // Asks for at least one object, and 0 as the maximum leaves the count open-ended. A
          // result other than Object with nothing preselected clears the stored list and ends the
          // pick.
          var result = go.GetMultiple(1, 0);
          if (result != GetResult.Object
              && !objectIds.Any())
          {
            m_selected_clipping_participation_list.Clear();
            return;
          }

          Document.Views.Redraw();
          if (go.ObjectsWerePreselected)
          {
            go.EnableClearObjectsOnEntry(false);
            go.EnablePreSelect(false, true);
            go.EnableUnselectObjectsOnExit(false);
            go.AlreadySelectedObjectSelect = true;
            go.DeselectAllBeforePostSelect = false;
          }
          else
          {
            break;
          }
        }

        UseSelectedObjects = true;
        m_selected_clipping_participation_list = go.Objects().Select(c => c.ObjectId).ToList();

        // Called directly rather than through HostModify, so no host page wrapping and no reload
        // happen here; RefreshButtonCounts below updates the counts instead.
        ModifyObjects();

        // Deselecting now, and re-running our test command which adjusts the viewports to remove the selection highlight.
        Document.Objects.UnselectAll(false);
        RhinoApp.RunScript("_TestReselectClippingPlanes", false);
        Document.Views.Redraw();

        SelectedClippingPlaneIds = null;
        IsObjectPickingActive = false;
        UseSelectedObjects = false;

        RefreshButtonCounts();
      }
      catch (Exception exception)
      {
        HostUtils.DebugString("Exception caught during clipping plane properties AddObject");
        HostUtils.ExceptionReport(exception);
      }
    }

    /// <summary>
    /// Opens the layer picker seeded with the current layer list. Cancelling leaves everything
    /// unchanged. Otherwise the picked layers are written to every plane through HostModify with
    /// UseSelectedLayers set.
    /// </summary>
    public void AddLayers()
    {
      if (Document == null)
      {
        return;
      }
      var layerDisplay = new SelectLayerDialog(Document.RuntimeSerialNumber, Localization.LocalizeString("Select Layers", 3077), m_selected_layer_participation_list, true, true, false, false);


      if (layerDisplay.ShowModal(RhinoEtoApp.MainWindow) != Result.Success)
      {
        UseSelectedLayers = false;
        return;
      }

      UseSelectedLayers = true;
      // When the multi-selection array is empty, the dialog's single LayerIndex is used instead.
      if (layerDisplay.LayerIndicies.Any())
      {
        m_selected_layer_participation_list = Array.ConvertAll(layerDisplay.LayerIndicies, c => (int)c).ToList();
      }
      else
      {
        m_selected_layer_participation_list = new List<int>() { layerDisplay.LayerIndex };
      }

      HostModify();
      m_selected_clipping_participation_list.Clear();
      UseSelectedLayers = false;
    }


    public bool SelectObjectsEnabled
    {
      get => m_select_objects_enabled && PanelEnabled;
      set => SetProperty(value, ref m_select_objects_enabled);
    }

    /// <summary>
    /// Raises changes for every property whose getter combines its own value with PanelEnabled.
    /// </summary>
    public bool PanelEnabled
    {
      get => m_panel_enabled;
      set
      {
        if (!SetProperty(value, ref m_panel_enabled))
        {
          return;
        }

        RaisePropertyChanged(nameof(DepthControlEnabled));
        RaisePropertyChanged(nameof(SelectObjectsEnabled));
        RaisePropertyChanged(nameof(DeleteObjectsButton));
        RaisePropertyChanged(nameof(DeleteLayersButton));
      }
    }

    /// <summary>
    /// Shows the count from the last RefreshButtonCounts, e.g. "Objects (3)"; changes are raised
    /// there.
    /// </summary>
    public string ObjectsButtonText
    {
      get
      {
        string baseString = Localization.LocalizeString("Objects", 999);
        return $"{baseString} ({m_object_count})";
      }
    }

    public int ObjectCount { get => m_object_count; }
    public int LayerCount { get => m_layer_count; }

    public string LayersButtonText
    {
      get => m_layers_button_text;
      set => SetProperty(value, ref m_layers_button_text);
    }

    /// <summary>
    /// The hot icon shows only when picking is enabled and there is something to clear; otherwise
    /// the gray icon is shown.
    /// </summary>
    public Image DeleteObjectsButton
    {
      get
      {
        if (SelectObjectsEnabled && m_selected_clipping_participation_list.Any())
        {
          return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_namedItemDeleteHotSvg, new Size(16, 16));
        }

        return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_namedItemDeleteGraySvg, new Size(16, 16));
      }
    }
    public Image DeleteLayersButton
    {
      get
      {
        if (SelectObjectsEnabled && m_selected_layer_participation_list.Any())
        return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_namedItemDeleteHotSvg, new Size(16, 16));

        return Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_namedItemDeleteGraySvg, new Size(16, 16));
      }
    }

    /// <summary>
    /// Returns a step of one unit in the last written decimal place, capped at five places. For
    /// example, 2.25 formats as "2.25", has 2 decimals and gives 0.01, while 3 has no dot and gives
    /// 1. A value that formats in exponent form without a dot, such as 1E-07, also gives 1.
    /// </summary>
    public double SetIncrement(double num)
    {
      string numstr = num.ToString(CultureInfo.InvariantCulture);
      int dotidx =numstr.IndexOf('.');
      if (dotidx == -1)
      {
        return 1;
      }
      else
      {
        int decimalcount = numstr.Length - dotidx - 1;
        decimalcount = Math.Min(decimalcount, 5);
        return Math.Pow(10, -decimalcount);
      }
    }

    public double DepthIncrement
    {
      get => m_depth_increment;
      set => SetProperty(value, ref m_depth_increment);
    }

    /// <summary>
    /// A plain auto property with no change notification; GetInitialProperties sets it before
    /// touching the list and index.
    /// </summary>
    public bool DimStyleVaries { get; set; }

    /// <summary>
    /// Index 0 while varying is the placeholder and negative values mean no selection, so neither
    /// is written; any other change goes through HostModify.
    /// </summary>
    public int DimStyleSelectedIndex
    {
      get => m_dim_style_selected_index;

      set
      {
        if (!SetProperty(value, ref m_dim_style_selected_index))
        {
          return;
        }

        if (DimStyleVaries && value == 0)
        {
          return;
        }

        if (value < 0)
        {
          return;
        }

        HostModify();
      }
    }

    /// <summary>
    /// The list passed in holds every editable plane's viewport ids, combined. The view is checked
    /// when its id appears once per plane, unchecked when it never appears, and indeterminate
    /// (null) otherwise. For example, with 3 planes and 2 matches, IsSelected is null. Setup stays
    /// true while the fields are filled and is cleared just before returning.
    /// </summary>
    private ClippingPlaneTreeGridItem CreateTreeViewItemData(string viewName, Guid viewId, List<Guid> clippingPlaneViewGuids)
    {
      var viewData = new ClippingPlaneTreeGridItem
      {
        Setup = true,
        ViewName = viewName,
        ViewId = viewId,
        DocumentSerialNumber = Document.RuntimeSerialNumber,
        Host = Host
      };

      var sectionPlanes = PropertyPlanes();

      var findViewMatches = clippingPlaneViewGuids.FindAll(c => c.Equals(viewId));
      if (findViewMatches.Count == sectionPlanes.Count)
      {
        viewData.IsSelected = true;
      }
      else if (!findViewMatches.Any())
      {
        viewData.IsSelected = false;
      }
      else
      {
        viewData.IsSelected = null;
      }

      viewData.ClippingPlaneObjectIds = sectionPlanes.Select(c => c.Id).ToList();
      // The row can be edited only if at least one plane is not a reference object.
      viewData.IsEnabled = sectionPlanes.Any(c => !c.IsReference);
      viewData.Setup = false;
      return viewData;
    }

    /// <summary>
    /// Runs the Flip command on whatever is selected, then reloads to pick up the new state.
    /// </summary>
    public void FlipDirectionClick()
    {
      RhinoApp.RunScript("_-Flip", false);
      UpdateHostData();
    }

    /// <summary>
    /// Clears the stored list and sets the flag so ModifyObjects writes the empty list to every
    /// plane, rather than keeping each plane's own list.
    /// </summary>
    public void DeleteClippedObjectList()
    {
      m_selected_clipping_participation_list.Clear();
      UseSelectedObjects = true;
      HostModify();
      UseSelectedObjects = false;
      RefreshButtonCounts();
    }

    public void DeleteClippedLayersList()
    {
      m_selected_layer_participation_list.Clear();
      UseSelectedLayers = true;
      HostModify();
      UseSelectedLayers = false;
      RefreshButtonCounts();
    }

    /// <summary>
    /// Resets the planes' view settings through a scripted command, then rebuilds the tree from the
    /// result.
    /// </summary>
    public void ResetViews()
    {
      RhinoApp.RunScript("_-TestClippingPlaneResetAttributes _Views=_Reset _EnterEnd", false);
      UpdateHostData();
    }

    /// <summary>
    /// With a host, the change goes through the host's ModifyPage wrapper.
    /// </summary>
    public void Match()
    {
      if (Host != null)
      {
        Host?.ModifyPage(_ =>
        {
          MatchClippingPlane();
        });
      }
      else
      {
        MatchClippingPlane();
      }
    }

    /// <summary>
    /// Copies the settings of one picked clipping plane onto every editable selected plane:
    /// participation lists and their enabled flag, depth, the clipped viewports and the attributes.
    /// Cancelling the pick just reselects the edited planes.
    /// </summary>
    private void MatchClippingPlane()
    {
      if (Document == null)
      {
        return;
      }

      var editedObjects = ClippingPlaneObjects;

      // Match Mode
      var go = new GetObject();
      go.EnablePreSelect(false, true);
      go.SetCommandPrompt(Localization.LocalizeString("Select clipping plane to match", 3078));
      go.GeometryFilter = ObjectType.ClipPlane;
      go.Get();
      if (go.Result() != GetResult.Object)
      {
        foreach (var plane in editedObjects)
        {
          Document.Objects.Select(plane.Id, true);
        }
        Document.Views.Redraw();
        return;
      }

      var editBasePlane = go.Object(0).Object() as ClippingPlaneObject;
      if (editBasePlane == null)
      {
        return;
      }

      // The duplicate gets the source plane's custom section style set explicitly as well. Every
      // target receives this same attribute set, the source's name included.
      var modAttr = editBasePlane.Attributes.Duplicate();
      var modSectionstyle = editBasePlane.Attributes.GetCustomSectionStyle();
      modAttr.SetCustomSectionStyle(modSectionstyle);
      // Deselects the plane that was picked as the source.
      Document.Objects.Select(go.Object(0).ObjectId, false);

      using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Match Clipping Plane Properties", 3402)))
      {
        foreach (var clippingPlaneObject in editedObjects.Where(c => !c.IsReference))
        {
          clippingPlaneObject.ClippingPlaneGeometry.ParticipationListsEnabled = editBasePlane.ClippingPlaneGeometry.ParticipationListsEnabled;

          editBasePlane.ClippingPlaneGeometry.GetClipParticipation(out var objectIds, out var layerIndexes, out var invertParticipation);
          clippingPlaneObject.ClippingPlaneGeometry.SetClipParticipation(objectIds, layerIndexes, invertParticipation);
          clippingPlaneObject.ClippingPlaneGeometry.PlaneDepthEnabled = editBasePlane.ClippingPlaneGeometry.PlaneDepthEnabled;
          clippingPlaneObject.ClippingPlaneGeometry.PlaneDepth = editBasePlane.ClippingPlaneGeometry.PlaneDepth;

          // Replaces the target's viewport set: every existing id is removed first, then the
          // source's ids are added.
          foreach (var viewId in clippingPlaneObject.ClippingPlaneGeometry.ViewportIds())
          {
            clippingPlaneObject.ClippingPlaneGeometry.RemoveClipViewportId(viewId);
          }

          foreach (var viewId in editBasePlane.ClippingPlaneGeometry.ViewportIds())
          {
            clippingPlaneObject.ClippingPlaneGeometry.AddClipViewportId(viewId);
          }

          // The reference is taken before CommitChanges and is then used both to replace the
          // geometry and to apply the copied attributes.
          var objRef = new ObjRef(clippingPlaneObject);
          clippingPlaneObject.CommitChanges();
          Document.Objects.Replace(objRef, clippingPlaneObject);
          Document.Objects.ModifyAttributes(objRef.ObjectId, modAttr, true);
        }
      }
      foreach (var plane in editedObjects)
      {
        Document.Objects.Select(plane.Id, true);
      }
      Document.Views.Redraw();
      UpdateHostData();
    }

    /// <summary>
    /// Prefers planes that can be edited. If every plane is a reference, all of them are returned
    /// so their values can still be displayed read-only.
    /// </summary>
    private List<ClippingPlaneObject> PropertyPlanes()
    {
      var editableObjects = ClippingPlaneObjects.Where(c => !c.IsReference).ToList();
      if (editableObjects.Count > 0)
      {
        return editableObjects;
      }
      else
      {
        return ClippingPlaneObjects;
      }
    }

    /// <summary>
    /// Compares each property plane with the first one to decide what varies, then pushes the
    /// results into the bindable properties while m_setup is true. Some backing fields are written
    /// directly, with changes raised by hand, so their setters' side effects are skipped.
    /// </summary>
    private void GetInitialProperties()
    {
      if (Document == null)
      {
        return;
      }

      var editedObjects = PropertyPlanes();

      var basePlane = editedObjects.FirstOrDefault();
      if (basePlane == null)
      {
        return;
      }

      m_setup = true;

      PanelEnabled = ClippingPlaneObjects.Any(c => !c.IsReference);
      m_depth = basePlane.ClippingPlaneGeometry.PlaneDepth;
      m_depth_enabled = basePlane.ClippingPlaneGeometry.PlaneDepthEnabled;

      var namevaries = false;
      var depthnumvaries = false;
      var labelvaries = false;
      var dimvaries = false;
      var clipidvaries = false;
      var hasobjectids = false;
      var partvaries = false;
      var haslayers = false;

      // Starts with the first plane's flag and turns true once any plane has participation lists
      // enabled. From then on, each later plane's invert flag is compared with the first plane's.
      var participationValue = basePlane.ClippingPlaneGeometry.ParticipationListsEnabled;
      bool? depthEnabled = basePlane.ClippingPlaneGeometry.PlaneDepthEnabled;

      basePlane.ClippingPlaneGeometry.GetClipParticipation(out var ids, out var layers, out var invert);
      if (ids.Any())
      {
        hasobjectids = true;
      }

      if (layers.Any())
      {
        haslayers = true;
      }

      foreach (var plane in editedObjects)
      {
        if (!namevaries && basePlane.Attributes.Name != plane.Attributes.Name)
        {
          namevaries = true;
        }
        if (!labelvaries && basePlane.Attributes.ClippingPlaneLabelStyle != plane.Attributes.ClippingPlaneLabelStyle)
        {
          labelvaries = true;
        }

        if (!dimvaries && basePlane.ClippingPlaneGeometry.DimensionStyleId != plane.ClippingPlaneGeometry.DimensionStyleId)
        {
          dimvaries = true;
        }

        // Becomes null at the first plane whose enabled flag differs and stays null after that.
        if (depthEnabled != null && (plane.ClippingPlaneGeometry.PlaneDepthEnabled != basePlane.ClippingPlaneGeometry.PlaneDepthEnabled))
        {
          depthEnabled = null;
        }

        // Depths within RhinoMath.SqrtEpsilon of the first plane's depth count as equal.
        if (!depthnumvaries && Math.Abs(plane.ClippingPlaneGeometry.PlaneDepth - basePlane.ClippingPlaneGeometry.PlaneDepth) > RhinoMath.SqrtEpsilon)
        {
          depthnumvaries = true;
        }

        if (!partvaries)
        {
          if (plane.ClippingPlaneGeometry.ParticipationListsEnabled != basePlane.ClippingPlaneGeometry.ParticipationListsEnabled)
          {
            partvaries = true;
          }

          if (!participationValue)
          {
            participationValue = plane.ClippingPlaneGeometry.ParticipationListsEnabled;
          }
        }

        if (participationValue && !clipidvaries)
        {
          plane.ClippingPlaneGeometry.GetClipParticipation(out var objectIds, out var layerIndexes, out var invertParticipation);

          // Only the invert flag is compared here; differing object or layer lists on their own do
          // not make participation vary.
          if (invertParticipation != invert)
          {
            clipidvaries = true;
          }

          if (!hasobjectids)
          {
            hasobjectids = objectIds.Any();
          }

          if (!haslayers)
          {
            haslayers = layerIndexes.Any();
          }
        }
      }

      string depthstr = Localization.LocalizeString("Depth", 3000);
      string unitname = Document?.GetUnitSystemName(true, false, false, true);

      DepthLabel = depthstr + " (" + unitname + ")";

      NameAttribute = namevaries ? m_varies : basePlane.Attributes.Name;

      NameLabelStyleVaries = labelvaries;
      if (!labelvaries)
      {
        // When not varying, the placeholder is hidden, so None, Dot and Text map to 0, 1 and 2; an
        // unlisted style keeps the previous index.
        m_name_label_style_selected_index = basePlane.Attributes.ClippingPlaneLabelStyle switch
        {
          SectionLabelStyle.None => 0,
          SectionLabelStyle.Dot => 1,
          SectionLabelStyle.Text => 2,
          _ => m_name_label_style_selected_index
        };

        RaisePropertyChanged(nameof(NameLabelStyleSelectedIndex));
      }


      // Dimstyle
      var dimMissing = false;
      // Names of document dimension styles that are neither deleted nor references; when the
      // planes differ, the placeholder is inserted at position 0.
      var dimensionStyleList = Document.DimStyles.Where(c => !c.IsDeleted && !c.IsReference).Select(c => c.Name).ToList();
      DimStyleVaries = dimvaries;
      if (DimStyleVaries)
      {
        dimensionStyleList.Insert(0, m_varies);
      }

      // The list is reassigned only when its contents change, which saves rebinding the drop-down
      // on every reload.
      if (!dimensionStyleList.SequenceEqual(DimStyleNameList))
      {
        DimStyleNameList = dimensionStyleList;
        RaisePropertyChanged(nameof(DimStyleNameList));
      }

      if (DimStyleVaries)
      {
        DimStyleSelectedIndex = 0;
      }
      else if (basePlane.ClippingPlaneGeometry.DimensionStyleId != Guid.Empty)
      {
        var match = Document.DimStyles.FindId(basePlane.ClippingPlaneGeometry.DimensionStyleId);
        if (match != null)
        {
          var index = dimensionStyleList.IndexOf(match.Name);
          // IndexOf returns -1 for a missing name, and ElementAtOrDefault(-1) yields null, so the
          // current index is kept.
          if (dimensionStyleList.ElementAtOrDefault(index) != null)
          {
            m_dim_style_selected_index = index;
            RaisePropertyChanged(nameof(DimStyleSelectedIndex));
          }
        }
        else
        {
          // The plane refers to a dimension style id the table no longer has; this is handled
          // after loading ends.
          dimMissing = true;
        }
      }


      // Depth
      var enabled = depthEnabled.GetValueOrDefault();
      // Depth varies when the enabled flag is mixed, or when it is on and the values differ. For
      // example, planes all disabled with depths 5 and 8 do not vary, because the depth is not in
      // use.
      var varies = depthEnabled == null || (enabled && depthnumvaries);
      DepthVaries = varies;
      // m_depth_enabled was already set from the first plane, so this may not count as a change;
      // the explicit notifications below make the controls update either way.
      DepthEnabled = depthEnabled;
      DepthControlEnabled = enabled;

      RaisePropertyChanged(nameof(DepthVaries));
      if (enabled && !depthnumvaries)
      {
        RaisePropertyChanged(nameof(Depth));
      }
      RaisePropertyChanged(nameof(DepthEnabled));
      RaisePropertyChanged(nameof(DepthControlEnabled));


      // Participations
      ClippingParticipationVaries = clipidvaries || partvaries;
      if (!ClippingParticipationVaries)
      {
        if (!basePlane.ClippingPlaneGeometry.ParticipationListsEnabled)
        {
          ClippingParticipationSelectedIndex = 0;
        }
        else if (invert)
        {
          ClippingParticipationSelectedIndex = 2;
        }
        else
        {
          ClippingParticipationSelectedIndex = 1;
        }
      }

      RefreshButtonCounts();
      m_setup = false;

      // Runs after m_setup is cleared, so selecting the document's current dimension style is
      // written through HostModify to planes whose style was missing.
      if (dimMissing)
      {
        var updateDim = Document.DimStyles.FindIndex(Document.DimStyles.CurrentIndex);
        var updateDimPosition = updateDim != null ? dimensionStyleList.IndexOf(updateDim.Name) : -1;
        if (updateDimPosition >= 0)
        {
          DimStyleSelectedIndex = updateDimPosition;
        }
      }
    }

    public void SetActivePageView(uint serialNumber)
    {
      var rhinoView = RhinoView.FromRuntimeSerialNumber(serialNumber);
      if (rhinoView != null && Document != null)
      {
        Document.Views.ActiveView = rhinoView;
      }
    }

    public void SetActiveModelView(Guid viewId)
    {
      if (Document == null)
      {
        return;
      }
      var rhinoView = Document.Views.Find(viewId);
      if (rhinoView == null)
      {
        return;
      }
      Document.Views.ActiveView = rhinoView;
    }

    /// <summary>
    /// Toggles whether the clicked layout detail is active. It then gives the clicked row the
    /// second icon and its siblings the first, however the toggle went, and reselects the planes.
    /// </summary>
    public void SetActiveDetailView(ClippingPlaneTreeGridItem item)
    {
      if (!item.IsDetail)
      {
        return;
      }

      // Common Icons
      var size = new Size(16, 16);
      var tabIcon = Icons.TryGet(ResourceIds.Tabs_TabNamedCPlanesSvg, size);
      var tabIconActive = Icons.TryGet(ResourceIds.Svg_Layouts16x16Svg, size);

      if (Document == null)
      {
        return;
      }

      if (item.Parent is not ClippingPlaneTreeGridItem treeGridItem)
      {
        return;
      }

      var view = Document.Views.GetPageViews().FirstOrDefault(c => c.RuntimeSerialNumber == item.LayoutSerialNumber);
      var detailView = view?.GetDetailViews().FirstOrDefault(c => c.Id == item.ViewId);
      if (detailView == null)
      {
        return;
      }

      detailView.IsActive = !detailView.IsActive;

      if (treeGridItem is not ClippingPlaneTreeGridItem parentItem)
      {
        return;
      }

      foreach (var child in parentItem.Children.OfType<ClippingPlaneTreeGridItem>())
      {
        child.Image = child.ViewId == item.ViewId ? tabIconActive : tabIcon;
      }

      RaisePropertyChanged(nameof(TreeGridItemCollection));

      foreach (var clippingPlaneObject in ClippingPlaneObjects)
      {
        Document.Objects.Select(clippingPlaneObject.Id, true);
      }

      Document.Views.Redraw();
    }

    /// <summary>
    /// Rebuilds the two-root tree. "Model Space" holds one row per non-page view. "Layout Space"
    /// holds one row per page, with that page's details as children, perspective details first and
    /// then by title. Each row's check state comes from CreateTreeViewItemData.
    /// </summary>
    public void GetViews()
    {
      if (Document == null)
      {
        return;
      }

      FilteredTreeGridSelections.Clear();

      // Common Icons
      var size = new Size(16, 16);
      var modelSpaceIcon = Icons.TryGet(ResourceIds.Tabs_TabNamedCPlanesSvg, size);
      var layoutSpaceIcon = Icons.TryGet(ResourceIds.Svg_Layouts16x16Svg, size);
      var layoutSpaceIconActive = Icons.TryGet(ResourceIds.UsertextFull16x16SvgUsertextFull16x16Svg, size);

      var allActiveViews = new List<Guid>();
      foreach (var plane in PropertyPlanes())
      {
        var viewportIds = plane.ClippingPlaneGeometry.ViewportIds();
        if (viewportIds.Any())
        {
          allActiveViews.AddRange(viewportIds);
        }
      }

      // parent tree item
      // "Model Space"
      ClippingPlaneTreeGridItem viewDataParentMs = new ClippingPlaneTreeGridItem()
      {
        IsParent = true,
        ViewName = Localization.LocalizeString("Model Space", 461),
        Image = modelSpaceIcon
      };

      // "Layout Space"
      ClippingPlaneTreeGridItem viewDataParentPs = new ClippingPlaneTreeGridItem()
      {
        IsParent = true,
        ViewName = Localization.LocalizeString("Layout Space", 2393),
        Image = layoutSpaceIcon
      };

      foreach (var view in Document.Views)
      {
        var layout = view as RhinoPageView;
        if (layout != null)
        {
          // Comparing active viewport ids is true only for the page that is currently the active
          // view, which opens up by default.
          bool expanded = Document.Views.ActiveView.ActiveViewportID == view.ActiveViewportID;

          var treeGridItem = new ClippingPlaneTreeGridItem()
          {
            ViewId = layout.ActiveViewportID,
            IsLayoutView = true,
            LayoutSerialNumber = layout.RuntimeSerialNumber,
            ViewName = layout.PageName,
            IsParent = true,
            Image = layoutSpaceIcon,
            Expanded = expanded
          };

          foreach (var detailView in layout.GetDetailViews().OrderBy(c => c.Viewport.IsParallelProjection).ThenBy(c => c.DescriptiveTitle))
          {
            // The shared helper fills the check state, and most of the fields it set are then
            // overwritten with the detail's own id, title and icons.
            var viewData = CreateTreeViewItemData(layout.ActiveViewport.Name, detailView.Id, allActiveViews);
            viewData.IsLayoutView = true;
            viewData.DetailIsActive = detailView.IsActive;
            viewData.ActiveImage = layoutSpaceIconActive;
            viewData.ViewId = detailView.Id;
            viewData.ViewName = detailView.DescriptiveTitle;
            viewData.Image = detailView.IsActive ? layoutSpaceIconActive : modelSpaceIcon;
            viewData.ParentViewId = layout.MainViewport.Id;
            viewData.DocumentSerialNumber = Document.RuntimeSerialNumber;
            viewData.IsDetail = true;
            viewData.LayoutSerialNumber = layout.RuntimeSerialNumber;

            treeGridItem.Children.Add(viewData);
          }

          if (!expanded)
          {
            // A page with no check state from being active still opens when any detail is checked
            // or indeterminate, since both differ from false.
            if (treeGridItem.Children.OfType<ClippingPlaneTreeGridItem>().Any(c => c.IsSelected != (bool?)false))
            {
              treeGridItem.Expanded = true;
            }
          }

          treeGridItem.ParentViewId = view.ActiveViewportID;
          treeGridItem.DocumentSerialNumber = Document.RuntimeSerialNumber;
          viewDataParentPs.Children.Add(treeGridItem);
        }
        else
        {
          var viewData = CreateTreeViewItemData(view.ActiveViewport.Name, view.ActiveViewportID, allActiveViews);
          viewData.ParentViewId = view.ActiveViewportID;
          viewData.Image = modelSpaceIcon;
          viewData.DocumentSerialNumber = Document.RuntimeSerialNumber;
          viewData.IsModelSpaceView = true;
          viewDataParentMs.Children.Add(viewData);
        }
      }

      if (viewDataParentMs.Children.OfType<ClippingPlaneTreeGridItem>().Any(c => c.IsSelected != (bool?)false))
      {
        viewDataParentMs.Expanded = true;
      }

      if (viewDataParentPs.Children.OfType<ClippingPlaneTreeGridItem>().Any(c => c.Children.OfType<ClippingPlaneTreeGridItem>().Any(d => d.IsSelected != (bool?)false)))
      {
        viewDataParentPs.Expanded = true;
      }

      // If the parents aren't expanded, something went wrong, just expand one of them
      if (!viewDataParentMs.Expanded && !viewDataParentPs.Expanded)
      {
        if (Document.Views.ActiveView is RhinoPageView)
        {
          viewDataParentPs.Expanded = true;
        }
        else
        {
          viewDataParentMs.Expanded = true;
        }
      }

      FilteredTreeGridSelections.Add(viewDataParentMs);
      FilteredTreeGridSelections.Add(viewDataParentPs);
      // The bound collection is refilled in place, and a property change is raised so the grid
      // reloads it.
      TreeGridItemCollection.Clear();
      TreeGridItemCollection.AddRange(FilteredTreeGridSelections);
      RaisePropertyChanged(nameof(TreeGridItemCollection));
    }

    /// <summary>
    /// Counts are derived from the union of every editable plane's lists. Objects are counted once
    /// each, and only if they still exist. For example, two planes listing A, plus one listing a
    /// deleted B, give 1. Layers count only if the index is in the layer table, and the stored
    /// layer list is replaced with that result.
    /// </summary>
    public void RefreshButtonCounts()
    {
      if (Document == null)
      {
        return;
      }

      // Object Count
      var objectList = new List<Guid>();
      var layers = new List<int>();
      foreach (var plane in PropertyPlanes())
      {
        plane.ClippingPlaneGeometry.GetClipParticipation(out var newObjectIds, out var layerIndices, out _);
        if (newObjectIds != null)
        {
          // The sequence is turned into an array once, so it is not enumerated again by Any and
          // AddRange.
          var ids = newObjectIds as Guid[] ?? newObjectIds.ToArray();
          if (ids.Any())
          {
            objectList.AddRange(ids);
          }
        }

        if (layerIndices != null)
        {
          var indexes = layerIndices as int[] ?? layerIndices.ToArray();
          if (indexes.Any())
          {
            layers.AddRange(indexes);
          }
        }
      }

      var mainObjectList = objectList.Where(obj => Document.Objects.Find(obj) != null).Distinct().ToList();
      m_selected_layer_participation_list = Document.Layers.Where(layer => layers.Contains(layer.Index)).Select(layer => layer.Index).Distinct().ToList();

      m_object_count = mainObjectList.Count;
      m_layer_count = m_selected_layer_participation_list.Count;

      LayersButtonText = $"{Localization.LocalizeString("Layers", 2165)} ({m_layer_count})";

      RaisePropertyChanged(nameof(LayerCount));
      RaisePropertyChanged(nameof(LayersButtonText));

      RaisePropertyChanged(nameof(ObjectCount));
      RaisePropertyChanged(nameof(ObjectsButtonText));
    }

    /// <summary>
    /// Writes the current panel values, then reloads so placeholders and counts match what was
    /// stored. With a host, the write runs inside the page's ModifyPage wrapper.
    /// </summary>
    private void HostModify()
    {
      if (m_setup)
      {
        return;
      }

      if (Host == null)
      {
        ModifyObjects();
      }
      else
      {
        Host.ModifyPage(_ =>
        {
          ModifyObjects();
        });
      }

      UpdateHostData();
    }

    /// <summary>
    /// Writes the panel values to every selected plane that is still a clipping plane in the
    /// document and is not a reference. A value is skipped when it shows the placeholder, varies,
    /// or already matches within tolerance. The whole batch is recorded as one undo step.
    /// </summary>
    private void ModifyObjects()
    {
      if (m_setup)
      {
        return;
      }
      var obeditDoc = Document;
      if (obeditDoc == null)
      {
        return;
      }

      obeditDoc.UndoRecordingEnabled = true;
      using (new RhinoDocUndoRecord(Document, Localization.LocalizeString("Object properties change", 2166)))
      {
        foreach (var clippingPlane in ClippingPlaneObjects)
        {
          if (obeditDoc.Objects.FindId(clippingPlane.Id) is not ClippingPlaneObject sectionPlane)
          {
            continue;
          }

          if (sectionPlane.IsReference)
          {
            continue;
          }

          var attr = sectionPlane.Attributes.Duplicate();

          // Name
          if (NameAttribute != m_varies)
          {
            // The name is trimmed before it is stored; a null name stays null.
            attr.Name = m_name_attribute?.Trim();
          }

          // Label Style
          if (NameLabelStyleList[NameLabelStyleSelectedIndex] != m_varies)
          {
            // With the placeholder shown, the visible index is one higher than the style number.
            // For example, Dot is index 2 and becomes 1 here.
            int selectedLabelStyleIndex = NameLabelStyleSelectedIndex;
            if (NameLabelStyleVaries)
            {
              selectedLabelStyleIndex--;
            }
            attr.ClippingPlaneLabelStyle =
              selectedLabelStyleIndex switch
              {
                0 => SectionLabelStyle.None,
                1 => SectionLabelStyle.Dot,
                2 => SectionLabelStyle.Text,
                _ => SectionLabelStyle.None
              };
          }

          // Attributes are stored at this point; the geometry changes below are committed and
          // replaced at the end of each pass.
          obeditDoc.Objects.ModifyAttributes(sectionPlane, attr, true);
          if (ClipParticipationList[ClippingParticipationSelectedIndex].Text != m_varies)
          {
            if (ClippingParticipationVaries)
            {
              ClippingParticipationVaries = false;
            }
            var invert = ClippingParticipationSelectedIndex == 2;

            if (ClippingParticipationSelectedIndex == 0)
            {
              // ALL is the same case as None
              sectionPlane.ClippingPlaneGeometry.ParticipationListsEnabled = false;
            }
            else
            {
              sectionPlane.ClippingPlaneGeometry.ParticipationListsEnabled = true;
            }

            // Unless a flag says to use the stored list, each plane's own objects and layers are
            // read and written back, so only the enabled or invert state changes. The copies are
            // cleared afterwards so they never carry over to the next plane.
            if (sectionPlane.ClippingPlaneGeometry.ParticipationListsEnabled)
            {
              if (!UseSelectedLayers)
              {
                sectionPlane.ClippingPlaneGeometry.GetClipParticipation(out _, out var layers, out _);
                m_selected_layer_participation_list = layers.ToList();
              }

              if (!UseSelectedObjects)
              {
                sectionPlane.ClippingPlaneGeometry.GetClipParticipation(out var objectIds, out _, out _);
                m_selected_clipping_participation_list = objectIds.ToList();
              }

              sectionPlane.ClippingPlaneGeometry.SetClipParticipation(m_selected_clipping_participation_list, m_selected_layer_participation_list, invert);

              if (!UseSelectedLayers)
              {
                m_selected_layer_participation_list.Clear();
              }

              if (!UseSelectedObjects)
              {
                m_selected_clipping_participation_list.Clear();
              }
            }
          }


          // A null (mixed) depth state leaves every plane's own enabled flag unchanged.
          if (DepthEnabled != null && sectionPlane.ClippingPlaneGeometry.PlaneDepthEnabled != DepthControlEnabled)
          {
            sectionPlane.ClippingPlaneGeometry.PlaneDepthEnabled = DepthControlEnabled;
          }

          if (!DepthVaries && !RhinoMath.EpsilonEquals(sectionPlane.ClippingPlaneGeometry.PlaneDepth, Depth, RhinoMath.SqrtEpsilon))
          {
            sectionPlane.ClippingPlaneGeometry.PlaneDepth = Depth;
          }

          // Dimension Style
          if (!DimStyleVaries)
          {
            // The selected name is looked up in the document, and nothing is set when no style
            // with that name is found.
            string selection = DimStyleNameList.ElementAtOrDefault(DimStyleSelectedIndex);
            var dimensionStyle = Document.DimStyles.FindName(selection);
            if (dimensionStyle != null)
            {
              sectionPlane.ClippingPlaneGeometry.DimensionStyleId = dimensionStyle.Id;
            }
          }


          // The reference is taken before CommitChanges, and Replace then stores the edited
          // geometry for this plane.
          var objRef = new ObjRef(sectionPlane);
          sectionPlane.CommitChanges();
          obeditDoc.Objects.Replace(objRef, sectionPlane);
        }
      }
      Document.Views.Redraw();
    }
  }
}
