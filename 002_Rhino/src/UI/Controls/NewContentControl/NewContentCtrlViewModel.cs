/*
 * Backs a new-content control. It mirrors either one current-environment slot (background,
 * reflection or skylighting) or the document's content selection into an observable thumbnail
 * collection. It also keeps a drop-down tree of every top-level display content and renders
 * preview bitmaps for both. Data comes from data-source providers through the reader and writer
 * getters, which call GetData, and edits go back through Commit. OnDataChanged dispatches provider
 * changes to the rebuild and preview methods; most of those detach the listeners first and
 * reattach them at the end, so their own edits to thumbs don't loop back into selection handling.
 * ContentHash entries pair each previewed thumb with its render hash and job signature, so
 * finished renders can be matched back to thumbs.
 */
using Rhino.Display;
using Rhino.UI.Controls.DataSource;
using Rhino.UI.Controls.NewContentControlUI;
using Rhino.UI.Controls.ThumbnailUI;
using Rhino.Render;
using Rhino.Render.DataSources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Rhino.UI.Controls.NewContentControl
{
  [Guid("1A786909-783E-40D3-8CEB-D01BDAE342A2")]
  class NewContentCtrlViewModel : GenericController, INewContentControlViewModel
  {
    string m_type;
    /// <summary>
    /// Read in OnDataChanged to ignore preview updates for contents of another kind; the first
    /// constructor passes its kind to native code only and leaves this at None unless Kind is set.
    /// </summary>
    Rhino.Render.RenderContentKind m_kind = Rhino.Render.RenderContentKind.None;

    /// <summary>
    /// Cleared and refilled by DisplayData and RefreshSelectedInUI; each top-level entry may carry
    /// a Children tree built by AddChild.
    /// </summary>
    ObservableCollection<InternalThumbData> m_collection = new ObservableCollection<InternalThumbData>();
    /// <summary>
    /// Updated in place rather than cleared: thumbs found by Id are reused, new ones are inserted
    /// at m_counter, and stale ones are removed by RemoveDeletedDropDownContents.
    /// </summary>
    ObservableCollection<InternalThumbData> m_dropdown_content_collection = new ObservableCollection<InternalThumbData>();
    /// <summary>
    /// Flat list of the top-level contents met in the latest DisplayDropDownContents pass; it
    /// decides which drop-down thumbs are stale and supplies the RenderContent for each drop-down
    /// preview.
    /// </summary>
    List<RenderContent> m_dropdown_render_content_collection = new List<RenderContent>();
    /// <summary>
    /// One entry per drop-down thumb that has had a preview made, matched by Id.
    /// </summary>
    List<ContentHash> m_dropdown_content_hash_collection = new List<ContentHash>();
    /// <summary>
    /// Only stored by the Selected setter; SetSelected does nothing with it.
    /// </summary>
    List<Guid> m_selected;
    /// <summary>
    /// Count of top-level contents placed in m_collection by the last rebuild; zero skips preview
    /// creation.
    /// </summary>
    int m_nmbofselected = 0;
    Sizes m_size = Rhino.Render.DataSources.Sizes.Small;
    Modes m_mode = Rhino.Render.DataSources.Modes.Contained;
    Shapes m_shape = Rhino.Render.DataSources.Shapes.Sphere;
    bool m_show_units = false;
    bool m_show_labels = false;

    /// <summary>
    /// Drop-down sizes are computed in GetDropDownPreviewSettings; GenerateQuickContentPreview
    /// falls back to them when it is given a width or heigth of 0.
    /// </summary>
    int m_dropdown_thumb_heigth = 0;
    int m_dropdown_thumb_width = 0;
    /// <summary>
    /// A main width or heigth of 0 makes CreatePreviewImagesAll return without rendering.
    /// </summary>
    int m_thumb_width = 0;
    int m_thumb_heigth = 0;
    /// <summary>
    /// Preview tracking for m_collection[0]. Null means the next CreatePreviewImagesAll builds a
    /// fresh entry with a new job signature, which is why the rebuild methods null it before
    /// forcing a preview.
    /// </summary>
    ContentHash m_content_hash;
    InternalThumbData m_dropdown_preview_thumb_data = null;
    /// <summary>
    /// Insert position while DisplayDropDownContents walks the display contents; reset to 0 each
    /// pass and advanced once per top-level content.
    /// </summary>
    int m_counter = 0;
    /// <summary>
    /// Fixed by the constructor; kBackground, kReflection and kSkylighting mirror an environment
    /// slot, kAny mirrors the selection, and any other value takes neither branch in DisplayData or
    /// GetSelection.
    /// </summary>
    Usage m_usage = Usage.kAny;
    InternalThumbData m_preview_thumb_data = null;

    /// <summary>
    /// Makes RegisterControlEvents and UnRegisterControlEvents idempotent, so handlers are attached
    /// at most once however often either is called.
    /// </summary>
    bool m_viewmodel_hook = false;

    /// <summary>
    /// PropertyChanged serves the main thumb and DropDownChanged the drop-down; OnDataChanged
    /// checks which has subscribers before rebuilding that part.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
    public event PropertyChangedEventHandler DropDownChanged;

    public Rhino.Render.RenderContentKind Kind
    {
      get { return m_kind; }
      set { m_kind = value; }
    }

    /// <summary>
    /// The size setters here only store the value, raising no event and starting no render; a new
    /// size takes effect at the next preview pass.
    /// </summary>
    public int ThumbWidth
    {
        get
        {
            return m_thumb_width;
        }
        set
        {
            if(m_thumb_width!=value)
            {
                m_thumb_width = value;
            }
        }
    }

    public int ThumbHeigth
    {
        get
        {
            return m_thumb_heigth;
        }
        set
        {
            if (m_thumb_heigth != value)
            {
                m_thumb_heigth = value;
            }
        }
    }

    public int DropDownThumbWidth
    {
        get
        {
            return m_dropdown_thumb_width;
        }
        set
        {
            if (m_dropdown_thumb_width != value)
            {
                m_dropdown_thumb_width = value;
            }
        }
    }

    public int DropDownThumbHeigth
    {
        get
        {
            return m_dropdown_thumb_heigth;
        }
        set
        {
            if (m_dropdown_thumb_heigth != value)
            {
                m_dropdown_thumb_heigth = value;
            }
        }
    }

    /// <summary>
    /// Size and Mode are also overwritten from the preview-settings provider by
    /// GetDropDownPreviewSettings.
    /// </summary>
    public Rhino.Render.DataSources.Sizes Size
    {
      get
      {
        return m_size;
      }
      set
      {
        if (m_size != value)
        {
          m_size = value;
        }
      }
    }

    public Rhino.Render.DataSources.Modes Mode
    {
      get
      {
        return m_mode;
      }
      set
      {
        if (m_mode != value)
        {
          m_mode = value;
        }
      }
    }

    public bool ShowUnits
    {
      get
      {
        return m_show_units;
      }
      set
      {
        if (m_show_units != value)
        {
          m_show_units = value;
        }
      }
    }

    public bool ShowLabels
    {
      get
      {
        return m_show_labels;
      }
      set
      {
        if (m_show_labels != value)
        {
          m_show_labels = value;
        }
      }
    }

    /// <summary>
    /// Together with Size, sets the drop-down thumb dimensions the next time
    /// GetDropDownPreviewSettings runs.
    /// </summary>
    public Rhino.Render.DataSources.Shapes Shape
    {
      get
      {
        return m_shape;
      }
      set
      {
        m_shape = value;
      }
    }

    /// <summary>
    /// Write-only; the list is kept and passed to SetSelected.
    /// </summary>
    public List<System.Guid> Selected
    {
      set
      {
        m_selected = value;
        SetSelected(m_selected);
      }
    }
    public System.Collections.ObjectModel.ObservableCollection<Rhino.UI.Controls.ThumbnailUI.InternalThumbData> Collection
    {
      get
      {
        return m_collection;
      }
    }

    public System.Collections.ObjectModel.ObservableCollection<Rhino.UI.Controls.ThumbnailUI.InternalThumbData> DropDownCollection
    {
      get
      {
        return m_dropdown_content_collection;
      }
    }

    public int NmbOfSelected
    {
      get
      {
        return m_nmbofselected;
      }
    }

    /// <summary>
    /// The setter raises PropertyChanged even when the same thumb is assigned again, so a thumb
    /// that gets a fresh image is still announced.
    /// </summary>
    public InternalThumbData PreviewInternalThumbData
    {
        get
        {
            return m_preview_thumb_data;
        }
        set
        {
            m_preview_thumb_data = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Like PreviewInternalThumbData, but announced through DropDownChanged.
    /// </summary>
    public InternalThumbData DropDownPreviewInternalThumbData
    {
        get
        {
            return m_dropdown_preview_thumb_data;
        }
        set
        {
            m_dropdown_preview_thumb_data = value;
            OnDropDownChanged();
        }
    }

    /// <summary>
    /// Registers the document's data sources for the given kind in native code. m_usage stays kAny,
    /// so this control mirrors the content selection.
    /// </summary>
    public NewContentCtrlViewModel(RenderContentKind kind, RhinoDoc doc)
    {
        m_shape = Rhino.Render.DataSources.Shapes.Sphere;
        m_mode = Rhino.Render.DataSources.Modes.Contained;
        m_usage = Usage.kAny;
        m_size = Rhino.Render.DataSources.Sizes.Small;
        UnsafeNativeMethods.IRhRdkNewContentCtrl_AddDataSources(doc.RuntimeSerialNumber, base.CppPointer, (uint)kind);
    }

    /// <summary>
    /// kAny previews use a sphere and environment slots use a cross. The native data source is tied
    /// to the section and the render-settings back end.
    /// </summary>
    public NewContentCtrlViewModel(Rhino.UI.Controls.EtoCollapsibleSection section, Usage usage, Rhino.Render.DataSources.RdkRenderSettingsBackEnd BackEnd)
    {
      if (usage == Usage.kAny)
      {
        m_shape = Rhino.Render.DataSources.Shapes.Sphere;
      }
      else
      {
        m_shape = Rhino.Render.DataSources.Shapes.Cross;
      }
      m_mode = Rhino.Render.DataSources.Modes.Contained;
      m_usage = usage;
      m_size = Rhino.Render.DataSources.Sizes.Small;
      UnsafeNativeMethods.RdkEnvironmentNCCDatasource((int)m_usage,
                                                          1,
                                                          section.CppPointer,
                                                            base.CppPointer,
                                                            BackEnd.CppPointer);
    }

    /// <summary>
    /// Same shape and usage setup as the section constructor, but the native data source is
    /// attached through the supplied controller pointer.
    /// </summary>
    public NewContentCtrlViewModel(IntPtr controller, Usage usage)
    {
      if (usage == Usage.kAny)
      {
        m_shape = Rhino.Render.DataSources.Shapes.Sphere;
      }
      else
      {
        m_shape = Rhino.Render.DataSources.Shapes.Cross;
      }
      m_mode = Rhino.Render.DataSources.Modes.Contained;
      m_usage = usage;
      m_size = Rhino.Render.DataSources.Sizes.Small;

      
      UnsafeNativeMethods.RdkNCCDatasource((int)m_usage,
                                              1,
                                                   controller,
                                                   base.CppPointer);
    }

    /// <summary>
    /// The reader getters pass false,false or false,true to GetData and the writers pass true,true;
    /// the as cast yields null if the provider gives back another type.
    /// </summary>
    public ICurrentEnvironment CurrentEnvironmentReader
    {
      get
      {
        return GetData(Rhino.UI.Controls.DataSource.ProviderIds.CurrentEnvironment, false, false) as ICurrentEnvironment;
      }
    }
    public ICurrentEnvironment CurrentEnvironmentWriter
    {
      get
      {
        return GetData(Rhino.UI.Controls.DataSource.ProviderIds.CurrentEnvironment, true, true) as ICurrentEnvironment;
      }
    }

    public RenderContentCollection RenderContentCollectionSelectionReader
    {
      get
      {
        return GetData(Rhino.UI.Controls.DataSource.ProviderIds.ContentSelection, false, false) as RenderContentCollection;
      }
    }
    public RenderContentCollection RenderContentCollectionSelectionWriter
    {
      get
      {
        return GetData(Rhino.UI.Controls.DataSource.ProviderIds.ContentSelection, true, true) as RenderContentCollection;
      }
    }

    public RdkContentLookup RenderContentLookupReader
    {
      get
      {
        return GetData(Rhino.UI.Controls.DataSource.ProviderIds.ContentLookup, false, false) as RdkContentLookup;
      }
    }

    public RdkContentLookup RenderContentLookupWriter
    {
      get
      {
        return GetData(Rhino.UI.Controls.DataSource.ProviderIds.ContentLookup, true, true) as RdkContentLookup;
      }
    }

    public PreviewSettings PreviewSettingsReader
    {
      get
      {
        return GetData(Rhino.UI.Controls.DataSource.ProviderIds.PreviewSettings, false, true) as PreviewSettings;
      }
    }

    public LinearWorkflow RenderContentLinearWorkflowReader
    {
      get
      {
          return GetData(Rhino.UI.Controls.DataSource.ProviderIds.LinearWorkflow, false, true) as LinearWorkflow;
      }
    }

    public ContentPreviewRendered ContentPreviewRenderedReader
    {
      get
      {
        return GetData(Rhino.UI.Controls.DataSource.ProviderIds.ContentPreviewRendered, false, true) as ContentPreviewRendered;
      }
    }

    public RenderContentCollection RenderContentCollectionReader
    {
      get
      {
        return GetData(Rhino.UI.Controls.DataSource.ProviderIds.ContentDisplayCollection, false, false) as RenderContentCollection;
      }
    }

    public PreviewSettings PreviewSettingsWriter
    {
      get
      {
        return GetData(Rhino.UI.Controls.DataSource.ProviderIds.PreviewSettings, true, true) as PreviewSettings;
      }
    }

    public NewContentControlAssignBy NewContentControlAssignByWriter
    {
      get
      {
        return GetData(Rhino.UI.Controls.DataSource.ProviderIds.NewContentControlAssignBy, true, true) as NewContentControlAssignBy;
      }
    }

    public RdkEdit RdkEditWriter
    {
      get
      {
        return GetData(Rhino.UI.Controls.DataSource.ProviderIds.RdkEdit, true, true) as RdkEdit;
      }
    }

    /// <summary>
    /// Raises PropertyChanged only when the value actually changes.
    /// </summary>
    public string Type
    {
      get { return m_type; }

      set
      {
        if (value != m_type)
        {
          m_type = value;
          OnPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Nothing reaches OnDataChanged until this has run; UnHookListeners reverses it.
    /// </summary>
    public void HookListeners()
    {
      RegisterControlEvents();
    }

    public void UnHookListeners()
    {
      UnRegisterControlEvents();
    }

    /// <summary>
    /// Each change id is tested in its own if, and one notification carries a single DataType.
    /// Environment and selection changes rebuild the main collection. A ContentUpdatePreview only
    /// refreshes previews for contents whose kind equals Kind, so a texture update is ignored by a
    /// material control. A PreviewSettings change re-renders only the parts that have subscribers.
    /// </summary>
    private void OnDataChanged(object sender, EventInfoArgs args)
    {

      ProviderIds change_id = args.DataType;

      if (change_id == Rhino.UI.Controls.DataSource.ProviderIds.CurrentEnvironment)
      {
        DisplayData();
      }

      if (change_id == Rhino.UI.Controls.DataSource.ProviderIds.ContentSelection)
      {
        DisplayData();
      }

      if (change_id == Rhino.UI.Controls.DataSource.ProviderIds.ContentUpdatePreview)
      {
        var info = new Rhino.Render.DataSources.ContentUpdatePreviewEventInfo(args.EventInfoPtr);
        var content = info.Content();

        if(Kind == GetKindFromContent(content))
          {
            CreatePreviewImageForNewContentControlAndDropDown(content);
          }
      }

      if (change_id == Rhino.UI.Controls.DataSource.ProviderIds.ContentPreviewRendered)
      {
        HandleContentPreviewRender();
      }

      if (change_id == Rhino.UI.Controls.DataSource.ProviderIds.PreviewSettings)
      {
        if (DropDownChanged!=null)
        {
          GetDropDownPreviewSettings();
          // Forced, because new preview settings change the image even when the content's render
          // hash is unchanged.
          CreateDropDownPreviewImagesAll(true);
        }
        if (PropertyChanged!=null)
        {
          CreatePreviewImagesAll(true);
        }
      }
    }

    /// <summary>
    /// Tested in order texture, material, environment; any other content maps to None.
    /// </summary>
    Rhino.Render.RenderContentKind GetKindFromContent(Rhino.Render.RenderContent content)
      {

      if(content is Rhino.Render.RenderTexture)
        {
        return Rhino.Render.RenderContentKind.Texture;
        }
      if (content is Rhino.Render.RenderMaterial)
      {
        return Rhino.Render.RenderContentKind.Material;
      }
      if (content is Rhino.Render.RenderEnvironment)
      {
        return Rhino.Render.RenderContentKind.Environment;
      }
      return Rhino.Render.RenderContentKind.None;
    }

    /// <summary>
    /// Existing items in both collections get their PropertyChanged handler here. Thumbs added
    /// while detached are picked up because every rebuild ends by calling this.
    /// </summary>
    private void RegisterControlEvents()
    {
      if (!m_viewmodel_hook)
      {
        base.DataChanged += OnDataChanged;
        m_collection.CollectionChanged += OnCollectionChanged;
        foreach (InternalThumbData item in m_collection)
        {
          item.PropertyChanged += InternalThumbDataElementViewModelPropertyChanged;
        }
        m_dropdown_content_collection.CollectionChanged += OnDropDownCollectionChanged;
        foreach (InternalThumbData item in m_dropdown_content_collection)
        {
          item.PropertyChanged += DropDownInternalThumbDataElementViewModelPropertyChanged;
        }
        m_viewmodel_hook = true;
      }
    }

    /// <summary>
    /// Detaches the same handlers as RegisterControlEvents, so the rebuild methods can clear,
    /// insert and set Selected without those edits being read as user selection.
    /// </summary>
    private void UnRegisterControlEvents()
    {
      if (m_viewmodel_hook)
      {
        base.DataChanged -= OnDataChanged;
        m_collection.CollectionChanged -= OnCollectionChanged;
        m_dropdown_content_collection.CollectionChanged -= OnDropDownCollectionChanged;
        foreach (InternalThumbData item in m_collection)
        {
          item.PropertyChanged -= InternalThumbDataElementViewModelPropertyChanged;
        }
        foreach (InternalThumbData item in m_dropdown_content_collection)
        {
          item.PropertyChanged -= DropDownInternalThumbDataElementViewModelPropertyChanged;
        }
        m_viewmodel_hook = false;
      }
    }

    /// <summary>
    /// Removed thumbs lose their handler. Each added thumb triggers a full DisplayData, which
    /// reattaches handlers to every item. Other actions, such as the reset raised by Clear, are
    /// ignored.
    /// </summary>
    void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (e.Action == NotifyCollectionChangedAction.Remove)
      {
        foreach (InternalThumbData item in e.OldItems)
        {
          item.PropertyChanged -= InternalThumbDataElementViewModelPropertyChanged;
        }
      }
      else if (e.Action == NotifyCollectionChangedAction.Add)
      {
        foreach (InternalThumbData item in e.NewItems)
        {
          DisplayData();
        }
      }


    }
    void OnDropDownCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (e.Action == NotifyCollectionChangedAction.Remove)
      {
        foreach (InternalThumbData item in e.OldItems)
        {
          item.PropertyChanged -= DropDownInternalThumbDataElementViewModelPropertyChanged;
        }
      }
      else if (e.Action == NotifyCollectionChangedAction.Add)
      {
        foreach (InternalThumbData item in e.NewItems)
        {
          DisplayData();
        }
      }


    }
    /// <summary>
    /// The content is looked up before the property name is checked. Only a change to "Selected"
    /// that leaves the thumb selected pushes that single content through SelectContents, and
    /// deselecting does nothing.
    /// </summary>
    public void InternalThumbDataElementViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      var content_db = RenderContentLookupWriter;
      var d = sender as InternalThumbData;
      string caption = d.Name;
      Guid int_id = d.Id;
      RenderContent content = content_db.LookUpContent(int_id);
      if (e.PropertyName.CompareTo("Selected") == 0)
      {
        if (d.Selected == true)
        {
          RenderContentCollection collection = new RenderContentCollection();
          collection.Append(content);
          SelectContents(collection);
        }
      }
    }
    /// <summary>
    /// Picks the undo caption by usage, for example "Background content changed" for kBackground
    /// and "Content changed" for kAny, then runs the same selection logic as the main handler
    /// inside that undo record.
    /// </summary>
    public void DropDownInternalThumbDataElementViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      string StringEnIndependent;
      string StringIndepEnvForRefl;
      string StringIndepEnvForBg;
      string StringOther;

      StringEnIndependent = "Skylight content changed";
      StringIndepEnvForRefl = "Reflection content changed";
      StringIndepEnvForBg = "Background content changed";
      StringOther = "Content changed";

      Usage env = m_usage;
      string undotext_env;
      if (env == Usage.kSkylighting)
      {
        undotext_env = StringEnIndependent;
      }
      else if (env == Usage.kBackground)
      {
        undotext_env = StringIndepEnvForBg;
      }
      else if (env == Usage.kReflection)
      {
        undotext_env = StringIndepEnvForRefl;
      }
      else
      {
        undotext_env = StringOther;
      }
      string undotext = Localization.LocalizeString(undotext_env, 259);


      using (NewUndoHelper(undotext))
      {

        var content_db = RenderContentLookupWriter;
        var d = sender as Rhino.UI.Controls.ThumbnailUI.InternalThumbData;
        string caption = d.Name;
        Guid int_id = d.Id;
        RenderContent content = content_db.LookUpContent(int_id);
        if (e.PropertyName.CompareTo("Selected") == 0)
        {
          if (d.Selected == true)
          {
            RenderContentCollection collection = new RenderContentCollection();
            collection.Append(content);
            SelectContents(collection);
          }
        }
      }
    }
    /// <summary>
    /// Writes the assign mode and commits only when the provider is available.
    /// </summary>
    public void SetAssignBy(AssignBys assign)
    {
      var asignby = NewContentControlAssignByWriter;
      if (asignby != null)
      {
        asignby.Set(assign);
        base.Commit(Rhino.UI.Controls.DataSource.ProviderIds.NewContentControlAssignBy);
      }
    }

    /// <summary>
    /// Environment usages return a one-item collection holding that slot's environment. kAny copies
    /// the current selection through an iterator that DeleteThis releases afterwards. Any other
    /// usage returns null.
    /// </summary>
    public RenderContentCollection GetSelection()
    {
      var col = new RenderContentCollection();

      if (m_usage == Usage.kBackground || m_usage == Usage.kReflection || m_usage == Usage.kSkylighting)
      {
        var cur_env = CurrentEnvironmentReader;
        RenderEnvironment env = null;
        if (m_usage == Usage.kSkylighting)
        {
          env = cur_env.ForLighting;
        }
        if (m_usage == Usage.kBackground)
        {
          env = cur_env.ForBackground;
        }
        if (m_usage == Usage.kReflection)
        {
          env = cur_env.ForReflectionAndRefraction;
        }
        col.Append(env);
        return col;
      }
      else if (m_usage == Usage.kAny)
      {
        var selected_contents = RenderContentCollectionSelectionReader;
        RenderContentCollection selection = selected_contents;
        ContentCollectionIterator iter = selection.Iterator();
        RenderContent content = iter.First();
        while (content != null)
        {
          col.Append(content);
          content = iter.Next();
        }
        iter.DeleteThis();
        return col;
      }
      return null;
    }

    /// <summary>
    /// Sets the assign mode to Assign_Querry first. Environment usages put item 0 into their slot
    /// under a "Current Environment changed" undo record and commit. For kAny, the new selection is
    /// written only when it differs from the current one.
    /// </summary>
    public void SelectContents(RenderContentCollection ui_selected_contents)
    {
      var asignby = NewContentControlAssignByWriter;
      if (asignby != null)
      {
        asignby.Set(Rhino.Render.DataSources.AssignBys.Assign_Querry);
        base.Commit(Rhino.UI.Controls.DataSource.ProviderIds.NewContentControlAssignBy);
      }

      if (m_usage == Usage.kSkylighting || m_usage == Usage.kReflection || m_usage == Usage.kBackground)
      {
        using (NewUndoHelper("Current Environment changed"))
        {
          var cu_en = CurrentEnvironmentWriter;
          if (m_usage == Usage.kBackground)
          {
            cu_en.ForBackground = ui_selected_contents.ContentAt(0) as RenderEnvironment;
          }
          if (m_usage == Usage.kReflection)
          {
            cu_en.ForReflectionAndRefraction = ui_selected_contents.ContentAt(0) as RenderEnvironment;
          }
          if (m_usage == Usage.kSkylighting)
          {
            cu_en.ForLighting = ui_selected_contents.ContentAt(0) as RenderEnvironment;
          }
          Commit(Rhino.UI.Controls.DataSource.ProviderIds.CurrentEnvironment);
        }
      }

      if (m_usage == Usage.kAny)
      {
        //check if the selection needs to be replaced first.
        bool selection_ok = true;
        // Compared position by position: a UI selection [A] against a current [A] matches and
        // returns; [A] against [A,B] fails on count, and the same contents in another order also
        // count as different.
        RenderContentCollection selected_contents = GetSelection();
        if (ui_selected_contents.Count() != selected_contents.Count())
        {
          selection_ok = false;
        }
        else
        {
          for (int i = 0; i < ui_selected_contents.Count(); i++)
          {
            RenderContent ui_selected_content = ui_selected_contents.ContentAt(i);
            for (int j = 0; j < ui_selected_contents.Count(); j++)
            {
              if (selected_contents.ContentAt(i).Id != ui_selected_content.Id)
              {
                selection_ok = false;
                break;
              }
            }
            if (selection_ok == false)
            {
              break;
            }

          }
        }
        if (selection_ok == true)
        {
          return;
        }

        RenderContentCollection col = new RenderContentCollection();
        for (int i = 0; i < ui_selected_contents.Count(); i++)
        {
          RenderContent ui_selected_content = ui_selected_contents.ContentAt(i);
          col.Append(ui_selected_content);
        }
        // The main thumbs are rebuilt from the new contents before the selection provider is
        // replaced and committed.
        RefreshSelectedInUI(col);
        var selected_contents1 = RenderContentCollectionSelectionWriter;
        selected_contents1.Clear();
        selected_contents1.Add(col);
        base.Commit(Rhino.UI.Controls.DataSource.ProviderIds.ContentSelection);
      }
    }

    /// <summary>
    /// Sends a one-item collection to the edit provider inside a localized "Content edit" undo
    /// record.
    /// </summary>
    public void OnContentEdit(RenderContent content)
    {
      using (NewUndoHelper(Localization.LocalizeString("Content edit", 259)))
      {
        var ed = RdkEditWriter;
        RenderContentCollection c = new RenderContentCollection();
        c.Append(content);
        ed.Execute(c);
      }
    }

    public void SetSelected(List<Guid> list)
    {
    }

    /// <summary>
    /// Pulls mode, size and the units and labels flags from the preview settings, then derives the
    /// drop-down thumb size from the new size and the current shape. Listeners are detached
    /// throughout; on an exception it returns early, and finally still reattaches them.
    /// </summary>
    public void GetDropDownPreviewSettings()
    {
      
      UnRegisterControlEvents();
      try
      {
        var preview_settings = PreviewSettingsReader;
        m_mode = preview_settings.Mode();
        m_size = preview_settings.Size();
        m_dropdown_thumb_width = InternalThumbData.GetPreviewWidth(m_size, m_shape);
        m_dropdown_thumb_heigth = InternalThumbData.GetPreviewHeigth(m_size, m_shape);
        m_show_units = preview_settings.ShowUnits();
        m_show_labels = preview_settings.ShowLabels();
        OnDropDownChanged("DropDownPreviewSettings");
      }
      catch
      {
        return;
      }
      finally
      {
        RegisterControlEvents();
      }
    }
    /// <summary>
    /// Matches the job signature of a finished render against the tracked entries. The main thumb
    /// takes the bitmap only if m_collection[0] still has the tracked Id and the bitmap isn't null.
    /// For the drop-down, the first matching entry whose thumb still exists gets the image, and the
    /// loop stops there.
    /// </summary>
    void HandleContentPreviewRender()
    {
      UnRegisterControlEvents();

      var content_preview_rendered = ContentPreviewRenderedReader;
      PreviewJobSignature pjs = content_preview_rendered.JobSignature();
      if (m_content_hash != null && m_collection.Count > 0 && m_content_hash.PJS != null)
      {
        if (pjs.Comapre(m_content_hash.PJS))
        {
          InternalThumbData current_thumb = m_collection[0];
          if (current_thumb.Id == m_content_hash.Id)
          {
            Bitmap preview = content_preview_rendered.Dib();
            if (preview != null)
            {
              current_thumb.Image = preview;
              PreviewInternalThumbData = current_thumb;
            }
          }
        }
      }

      foreach (var item in m_dropdown_content_hash_collection)
      {
        if (item.PJS != null)
        {
          if (pjs.Comapre(item.PJS))
          {
            InternalThumbData dropdowncurrent_thumb = GetDropDownInternalThumbDataFromCollcetion(item.Id);
            if (dropdowncurrent_thumb != null)
            {
              System.Drawing.Bitmap preview = content_preview_rendered.Dib();
              dropdowncurrent_thumb.Image = preview;
              DropDownPreviewInternalThumbData = dropdowncurrent_thumb;
              break;
            }
          }
        }
      }
      RegisterControlEvents();
    }
    /// <summary>
    /// Depth-first over each top-level drop-down thumb in collection order, returning the first
    /// thumb with that Id at any depth.
    /// </summary>
    InternalThumbData GetDropDownInternalThumbDataFromCollcetion(Guid uuid)
    {
      foreach (var item in m_dropdown_content_collection)
      {
        var result = Find(item, uuid);
        if (result != null)
        {
          return result;
        }
      }
      return null;
    }
    /// <summary>
    /// Pre-order recursion: the node is checked before its children, and a null Children ends that
    /// branch.
    /// </summary>
    InternalThumbData Find(InternalThumbData node, Guid uuid)
    {
      if (node.Id == uuid)
      {
        return node;
      }
      if (node.Children == null)
      {
        return null;
      }
      foreach (var item in node.Children)
      {
        InternalThumbData temp = Find(item, uuid);
        if (temp != null)
        {
          return temp;
        }
      }
      return null;
    }

    public void SelectInternalThumbData(Guid id)
    {
    }

    int FindThumbByIndex(Guid id)
    {
      return -1;
    }
    /// <summary>
    /// Returns early when DropDownChanged has no subscriber; finally still reattaches the
    /// listeners. Only top-level display contents become drop-down entries, and their children hang
    /// below them. Stale thumbs are pruned before previews are made, and only new or changed
    /// contents are re-rendered, since force is false.
    /// </summary>
    public void DisplayDropDownContents()
    {
      UnRegisterControlEvents();

      try
      {
        if (DropDownChanged == null)
          return;

        m_dropdown_render_content_collection.Clear();
        m_counter = 0;
        RenderContentCollection display_contents = RenderContentCollectionReader;
        ContentCollectionIterator iter = display_contents.Iterator();
        RenderContent content = iter.First();
        while (content != null)
        {
          if (content.TopLevel)
          {
            AddDropDownContent(content);
          }

          content = iter.Next();
        }
        iter.DeleteThis();
        RemoveDeletedDropDownContents();
        CreateDropDownPreviewImagesAll();
        OnDropDownChanged("DropDownCollection");
      }
      catch
      {
        return;
      }
      finally
      {
        RegisterControlEvents();
      }
    }
    /// <summary>
    /// Clears and refills the main thumbs from the environment slot or the selection. The preview
    /// entry is reset so the preview is rebuilt for whatever now sits at index 0, and "Collection"
    /// is announced even when nothing was added.
    /// </summary>
    public void DisplayData()
    {
      UnRegisterControlEvents();

      try
      {
        m_collection.Clear();
        int num = 0;
        if (m_usage == Usage.kBackground || m_usage == Usage.kReflection || m_usage == Usage.kSkylighting)
        {
          num = AddEnvironment();
        }
        if (m_usage == Usage.kAny)
        {
          num = AddAny();
        }
        m_nmbofselected = num;

        if (m_nmbofselected > 0)
        {
          m_content_hash = null;
          CreatePreviewImagesAll(true);
        }
        OnPropertyChanged("Collection");

      }
      catch
      {
        return;
      }
      finally
      {
        RegisterControlEvents();
      }
    }
    /// <summary>
    /// Same flow as DisplayData, but built from the given collection. It adds top-level thumbs
    /// only, because it calls AddContentData rather than AddContent, so no child tree is built.
    /// </summary>
    public void RefreshSelectedInUI(RenderContentCollection collection)
    {

      UnRegisterControlEvents();

      try
      {
        m_collection.Clear();
        m_nmbofselected = collection.Count();
        for (int i = 0; i < collection.Count(); i++)
        {
          RenderContent content = collection.ContentAt(i);
          AddContentData(content);
        }
        if (m_nmbofselected > 0)
        {
          m_content_hash = null;
          CreatePreviewImagesAll(true);
        }
        OnPropertyChanged("Collection");

      }
      catch
      {
        return;
      }
      finally
      {
        RegisterControlEvents();
      }
    }

    /// <summary>
    /// Counts every content in the selection and adds each with its child tree; the count becomes
    /// m_nmbofselected.
    /// </summary>
    int AddAny()
    {
      int num = 0;
      var selected_contents = RenderContentCollectionSelectionReader;
      RenderContentCollection selection = selected_contents;
      ContentCollectionIterator iter = selection.Iterator();
      RenderContent content = iter.First();
      while (content != null)
      {
        num++;
        AddContent(content);
        content = iter.Next();
      }
      iter.DeleteThis();
      return num;
    }

    /// <summary>
    /// Returns 1 when the slot for m_usage holds an environment and 0 otherwise.
    /// </summary>
    int AddEnvironment()
    {
      int num = 0;
      var cur_env = CurrentEnvironmentReader;
      RenderEnvironment env = null;
      if (m_usage == Usage.kSkylighting)
      {
        env = cur_env.ForLighting;
      }
      if (m_usage == Usage.kBackground)
      {
        env = cur_env.ForBackground;
      }
      if (m_usage == Usage.kReflection)
      {
        env = cur_env.ForReflectionAndRefraction;
      }
      if (env != null)
      {
        num++;
        AddContent(env);
      }
      return num;
    }

    /// <summary>
    /// The scene is built from the appearance's geometry, background and lighting, and the rotation
    /// is applied only if a scene server was created. Success comes back through rValue, and the
    /// callers accept the bitmap only when it equals 1.
    /// </summary>
    public Bitmap GenerateQuickContentPreview(RenderContent c, bool bSuppressLocalMapping, PreviewAppearance pa, SceneServerDataUsage usage, int reason, ref uint rValue, int width = 0, int heigth = 0)
    {
      if (width == 0)
      {
        width = DropDownThumbWidth;
      }
      if (heigth == 0)
      {
        heigth = DropDownThumbHeigth;
      }
      SceneServerData sd = new SceneServerData(pa.Geometry(), pa.Background(), pa.Lighting(), usage);
      PreviewSceneServer ss = c.NewPreviewSceneServer(sd);
      if (ss != null)
      {
        ss.ApplyRotation(pa.RotationX(), pa.RotationY(), pa.RotationType());
      }
      return InternalUtilities.GenerateQuickContentPreview(c, width, heigth, ss, bSuppressLocalMapping, reason, ref rValue);
    }

    /// <summary>
    /// The appearance is turned into metadata and committed to the preview settings with listeners
    /// detached, so a PreviewSettings notification raised during the commit doesn't run
    /// OnDataChanged here.
    /// </summary>
    public void SaveMetaData(PreviewAppearance pa)
    {
      UnRegisterControlEvents();
      var preview_settings = PreviewSettingsWriter;
      pa.ToMetaData();
      PreviewSettingsWriter.AddMetaData(pa.MetaData);
      Commit(Rhino.UI.Controls.DataSource.ProviderIds.PreviewSettings);
      RegisterControlEvents();
    }

    /// <summary>
    /// Renders only m_collection[0], and does nothing when the main size is zero or the collection
    /// is empty. With no tracked entry, it builds one, caches a PreviewAppearance on the thumb,
    /// applies saved metadata, tries a full preview and falls back to a quick one. With an entry,
    /// it re-renders only when forced or when the render hash changed, and without the quick
    /// fallback.
    /// </summary>
    public void CreatePreviewImagesAll(bool force = false)
    {
      if (ThumbWidth == 0 || ThumbHeigth == 0 || m_collection.Count == 0)
        return;
      ContentHash ch = m_content_hash;
      if (ch == null)
      {
        ch = new ContentHash();
        InternalThumbData data = m_collection[0];
        RenderContent rc = data.Content;
        ch.Hash = rc.RenderHash;
        ch.Id = m_collection[0].Id;

        PreviewJobSignature pjs = null;
        MetaData md = PreviewSettingsReader.MetaDataForContent(rc);

        PreviewAppearance pa;
        if (data.PreviewAppearance != null)
        {
          pa = data.PreviewAppearance;
        }
        else
        {
          pa = new PreviewAppearance(rc.CppPointer);
          data.PreviewAppearance = pa;
        }
        pa.FromMetaData(md);

        if (ch.PJS == null)
        {
          pjs = new PreviewJobSignature();
        }
        else
        {
          pjs = ch.PJS;
        }
        uint rValue = 0;
        var bmp = GenerateRendercontentPreview(rc, ThumbWidth, ThumbHeigth, true, pjs, pa, ref rValue);
        // An rValue of 1 means the full preview succeeded; any other value sends this first-time
        // path to the quick preview.
        if (rValue == 1)//good
        {
          data.Image = bmp;
        }
        else
        {
          bmp = GenerateQuickContentPreview(rc, true, pa, SceneServerDataUsage.Preview, 99, ref rValue, ThumbWidth, ThumbHeigth);
          if (rValue == 1)
          {
            data.Image = bmp;
          }
        }

        // The job signature is stored even when rendering fails, so HandleContentPreviewRender can
        // still match a render that finishes later.
        ch.PJS = pjs;
        ch.Bitmap = bmp;
        m_content_hash = ch;
      }
      else
      {
        InternalThumbData data = m_collection[0];
        RenderContent oldrc = data.Content;
        // Example: with force false and an unchanged RenderHash nothing is rendered, so an
        // unchanged content costs nothing on repeated DisplayData-free refreshes.
        if (force == true || ch.Hash != oldrc.RenderHash)
        {
          ch.Hash = oldrc.RenderHash;
          PreviewJobSignature pjs = null;
          MetaData md = PreviewSettingsReader.MetaDataForContent(oldrc);

          PreviewAppearance pa;
          if (data.PreviewAppearance != null)
          {
            pa = data.PreviewAppearance;
          }
          else
          {
            pa = new PreviewAppearance(oldrc.CppPointer);
            data.PreviewAppearance = pa;
          }
          pa.FromMetaData(md);

          if (ch.PJS == null)
          {
            pjs = new PreviewJobSignature();
          }
          else
          {
            pjs = ch.PJS;
          }
          uint rValue = 0;
          var bmp = GenerateRendercontentPreview(oldrc, ThumbWidth, ThumbHeigth, true, pjs, pa, ref rValue);
          if (rValue == 1)
          {
            data.Image = bmp;
          }
          ch.PJS = pjs;
          ch.Bitmap = bmp;
        }
      }
    }

    /// <summary>
    /// A reused thumb's children are cleared and rebuilt from the content's current child chain, so
    /// removed or reordered children don't linger.
    /// </summary>
    void AddDropDownContent(RenderContent content)
    {
      InternalThumbData data = AddDropdDownContentData(content);
      if (data.Children != null)
      {
        data.Children.Clear();
      }
      RenderContent child = content.FirstChild;
      AddChild(data, child);
    }

    /// <summary>
    /// exists starts true and is set false only for a new thumb. A new thumb is inserted at
    /// m_counter; for example, the third top-level content of a pass lands at index 2, while reused
    /// thumbs keep their place. Every content is recorded in the flat list.
    /// </summary>
    InternalThumbData AddDropdDownContentData(RenderContent content)
    {
      bool exists = true;
      var data = GetDropDownContentData(content, ref exists);
      if (exists == false)
      {
        m_dropdown_content_collection.Insert(m_counter, data);
      }
      m_dropdown_render_content_collection.Add(content);
      m_counter++;
      return data;
    }

    /// <summary>
    /// Selection is judged by Id: environment usages compare against that slot's environment, and
    /// kAny compares only against the first item of the selection. Name, Id, Selected, Content and
    /// the in-use marker are rewritten on reused thumbs too, while listeners are detached.
    /// </summary>
    InternalThumbData GetDropDownContentData(RenderContent content, ref bool exists)
    {
      InternalThumbData data;
      bool selected = false;
      string str = "";

      str = content.Name;

      if (m_usage == Usage.kBackground || m_usage == Usage.kReflection || m_usage == Usage.kSkylighting)
      {
        var cur_env = CurrentEnvironmentReader;
        if (m_usage == Usage.kSkylighting && cur_env.ForLighting!=null && (cur_env.ForLighting as RenderContent).Id == content.Id)
        {
            selected = true;
        }
        if (m_usage == Usage.kBackground && cur_env.ForBackground != null && (cur_env.ForBackground as RenderContent).Id == content.Id)
        {
          selected = true;
        }
        if (m_usage == Usage.kReflection && cur_env.ForReflectionAndRefraction != null && (cur_env.ForReflectionAndRefraction as RenderContent).Id == content.Id)
        {
          selected = true;
        }
      }
      if (m_usage == Usage.kAny)
      {
        var selected_contents = RenderContentCollectionSelectionReader;
        RenderContentCollection selection = selected_contents;
        ContentCollectionIterator iter = selection.Iterator();
        RenderContent current = iter.First();
        if (current!= null && current.Id == content.Id)
        {
          selected = true;
        }
        iter.DeleteThis();
      }

      data = GetDropDownInternalThumbDataFromCollcetion(content.Id);
      if (data == null)
      {
        exists = false;
        data = new InternalThumbData();
      }

      data.Name = str;
      data.Id = content.Id;
      data.Selected = selected;
      data.Content = content;
      List<Color4f> uses_colors = new List<Color4f>();
      bool inUse = false;
      GetInUseMarkerState(content, ref uses_colors, ref inUse);
      data.InUse = inUse;
      data.InUseColor = uses_colors;
      return data;
    }

    void GetInUseMarkerState(RenderContent c, ref List<Color4f> colors, ref bool bInUse)
    {
      InternalUtilities.GetInUseMarkerState(c, ref colors, ref bInUse);
    }

    /// <summary>
    /// Same depth-first lookup as GetDropDownInternalThumbDataFromCollcetion.
    /// </summary>
    InternalThumbData GetDropDownDataFromCollcetion(Guid uuid)
    {
      foreach (var item in m_dropdown_content_collection)
      {
        var result = Find(item, uuid);
        if (result != null)
        {
          return result;
        }
      }
      return null;
    }

    /// <summary>
    /// Linear search of the flat list, which holds top-level contents only, so a child's Id returns
    /// null.
    /// </summary>
    RenderContent GetDropDownRenderContentCollection(Guid uuid)
    {
      foreach (var item in m_dropdown_render_content_collection)
      {
        if (item.Id == uuid)
        {
          return item;
        }
      }
      return null;
    }

    /// <summary>
    /// Stale thumbs are collected first and removed afterwards, because removing from an
    /// ObservableCollection while enumerating it throws. Only top-level thumbs are checked against
    /// the flat list.
    /// </summary>
    void RemoveDeletedDropDownContents()
    {
      List<InternalThumbData> not_present_anymore = new List<InternalThumbData>();
      foreach (InternalThumbData dd_content in m_dropdown_content_collection)
      {
        if (GetDropDownRenderContentCollection(dd_content.Id) == null)
        {
          not_present_anymore.Add(dd_content);
        }
      }
      foreach (var item in not_present_anymore)
      {
        foreach (var dd_content in m_dropdown_content_collection)
        {
          // Breaking right after a successful removal ends the enumeration before the changed
          // collection is read again.
          if (RemoveDropDownThumb(dd_content, item.Id) == true)
            break;
        }
      }
    }

    /// <summary>
    /// A matching top-level thumb (Parent null) is removed from the collection, and a deeper one
    /// from its parent's Children; returns whether anything was removed.
    /// </summary>
    bool RemoveDropDownThumb(InternalThumbData node, Guid uuid)
    {
      if (node.Id == uuid)
      {
        // It's a top element so remove it directly from the collection.
        if (node.Parent == null)
        {
          m_dropdown_content_collection.Remove(node);
          return true;
        }

        // If it is a deeper element remove it from his parents children collection
        node.Parent.Children.Remove(node);
        return true;
      }
      if (node.Children == null)
      {
        return false;
      }
      foreach (InternalThumbData data in node.Children)
      {
        if (RemoveDropDownThumb(data, uuid) == true)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Clearing the job signature makes the next preview for this thumb start with a new one.
    /// </summary>
    public void ResetDropDownPreviewRequest(InternalThumbData thumb_data)
    {
      ContentHash ch = GetDropDownContentHashFromCollection(thumb_data.Id);
      ch.PJS = null;
    }
    /// <summary>
    /// Clears the main entry's job signature so the next main preview starts a new one.
    /// </summary>
    public void ResetPreviewRequest(InternalThumbData thumb_data)
    {
      m_content_hash.PJS = null;
    }

    ContentHash GetDropDownContentHashFromCollection(Guid uuid)
    {
      foreach (var item in m_dropdown_content_hash_collection)
      {
        if (item.Id == uuid)
        {
          return item;
        }
      }
      return null;
    }

    /// <summary>
    /// Works on top-level drop-down thumbs, taking each RenderContent from the flat list by Id. A
    /// thumb without an entry gets one, with a full preview and a quick fallback. A thumb with an
    /// entry is re-rendered only when forced or when its render hash changed, with no fallback.
    /// Entries whose Id no longer appears anywhere in the tree are then dropped.
    /// </summary>
    void CreateDropDownPreviewImagesAll(bool force = false)
    {
      foreach (InternalThumbData thumb_data in m_dropdown_content_collection)
      {
        ContentHash ch = GetDropDownContentHashFromCollection(thumb_data.Id);
        if (ch == null)
        {
          ch = new ContentHash();
          RenderContent rc = GetDropDownRenderContentCollection(thumb_data.Id);
          ch.Hash = rc.RenderHash;
          ch.Id = thumb_data.Id;

          PreviewJobSignature pjs = null;
          MetaData md = PreviewSettingsReader.MetaDataForContent(rc);

          PreviewAppearance pa;
          if (thumb_data.PreviewAppearance != null)
          {
            pa = thumb_data.PreviewAppearance;
          }
          else
          {
            pa = new PreviewAppearance(rc.CppPointer);
            thumb_data.PreviewAppearance = pa;
          }
          pa.FromMetaData(md);

          if (ch.PJS == null)
          {
            pjs = new PreviewJobSignature();
          }
          else
          {
            pjs = ch.PJS;
          }
          uint rValue = 0;
          var bmp = GenerateRendercontentPreview(rc, DropDownThumbWidth, DropDownThumbHeigth, true, pjs, pa, ref rValue);
          if (rValue == 1)//good
          {
            thumb_data.Image = bmp;
          }
          else
          {
            bmp = GenerateQuickContentPreview(rc, true, pa, SceneServerDataUsage.Preview, 99, ref rValue, DropDownThumbWidth, DropDownThumbHeigth);
            if (rValue == 1)
            {
              thumb_data.Image = bmp;
            }
          }

          ch.PJS = pjs;
          ch.Bitmap = bmp;
          m_dropdown_content_hash_collection.Add(ch);
        }
        else
        {
          RenderContent content = GetDropDownRenderContentCollection(thumb_data.Id);
          if (force == true || ch.Hash != content.RenderHash)
          {
            ch.Hash = content.RenderHash;
            PreviewJobSignature pjs = null;
            MetaData md = PreviewSettingsReader.MetaDataForContent(content);

            PreviewAppearance pa;
            if (thumb_data.PreviewAppearance != null)
            {
              pa = thumb_data.PreviewAppearance;
            }
            else
            {
              pa = new PreviewAppearance(content.CppPointer);
              thumb_data.PreviewAppearance = pa;
            }
            pa.FromMetaData(md);

            if (ch.PJS == null)
            {
              pjs = new PreviewJobSignature();
            }
            else
            {
              pjs = ch.PJS;
            }
            uint rValue = 0;
            var bmp = GenerateRendercontentPreview(content, DropDownThumbWidth, DropDownThumbHeigth, true, pjs, pa, ref rValue);
            if (rValue == 1)
            {
              thumb_data.Image = bmp;
            }
            ch.PJS = pjs;
            ch.Bitmap = bmp;
          }
        }


      }

      // Collected first and removed afterwards, since the hash list can't change while it is being
      // enumerated.
      List<ContentHash> nolonger_exists = new List<ContentHash>();
      foreach (var item in m_dropdown_content_hash_collection)
      {
        if (GetDropDownInternalThumbDataFromCollcetion(item.Id) == null)
        {
          nolonger_exists.Add(item);
        }
      }
      foreach (var item in nolonger_exists)
      {
        m_dropdown_content_hash_collection.Remove(item);
      }
    }

    InternalThumbData AddContentData(RenderContent content)
    {
      var data = CreateInternalThumbData(content);
      m_collection.Add(data);
      return data;
    }

    /// <summary>
    /// New thumbs start unselected, with no image, children, parent or PreviewAppearance.
    /// </summary>
    InternalThumbData CreateInternalThumbData(RenderContent content)
      {
      bool selected = false;
      string str = "";

      str = content.Name;
      return new InternalThumbData()
      {
        Name = str,
        Id = content.Id,
        Selected = selected,
        Content = content
      };
    }

    /// <summary>
    /// A hash entry is added for thumb_data.Id when none exists yet. When the thumb
    /// is also the one shown in the main collection, the main preview is regenerated too.
    /// </summary>
    public void CreateDropDownPreviewImage(InternalThumbData thumb_data)
    {
      // The lookup matches top-level and nested entries alike, because the Id is the thumb's own.
      ContentHash ch = GetDropDownContentHashFromCollection(thumb_data.Id);
      if (ch == null)
      {
        ch = new ContentHash();
        ch.Id = thumb_data.Id;
        m_dropdown_content_hash_collection.Add(ch);
      }
      RenderContent rc = thumb_data.Content;
      PreviewJobSignature pjs = null;
      MetaData md = PreviewSettingsReader.MetaDataForContent(rc);

      PreviewAppearance pa;
      if (thumb_data.PreviewAppearance != null)
      {
        pa = thumb_data.PreviewAppearance;
      }
      else
      {
        // Unlike CreateDropDownPreviewImagesAll, an appearance made here isn't cached on the
        // thumb, so a later call builds it again.
        pa = new PreviewAppearance(rc.CppPointer);
      }
      pa.FromMetaData(md);

      if (ch.PJS == null)
      {
        pjs = new PreviewJobSignature();
      }
      else
      {
        pjs = ch.PJS;
      }
      uint rValue = 0;
      var bmp = GenerateRendercontentPreview(rc, DropDownThumbWidth, DropDownThumbHeigth, true, pjs, pa, ref rValue);
      if (rValue == 1)//good
      {
        thumb_data.Image = bmp;
      }
      else
      {
        bmp = GenerateQuickContentPreview(rc, true, pa, SceneServerDataUsage.Preview, 99, ref rValue, DropDownThumbWidth, DropDownThumbHeigth);
        if (rValue == 1)
        {
          thumb_data.Image = bmp;
        }
      }

      // The bitmap isn't kept in the entry; the job signature is what HandleContentPreviewRender
      // matches later.
      ch.Id = rc.Id;
      ch.PJS = pjs;
      ch.Bitmap = null;
      if (bmp != null)
      {
        DropDownPreviewInternalThumbData = thumb_data;
      }

      if (m_collection.Count > 0)
      {
        if (thumb_data.Id == m_collection[0].Id)
        {
          CreatePreviewImage(m_collection[0]);
        }
      }
    }

    /// <summary>
    /// Listeners are detached so that setting images and preview properties doesn't reach the
    /// selection handlers.
    /// </summary>
    void CreatePreviewImageForNewContentControlAndDropDown(RenderContent content)
    {
      UnRegisterControlEvents();

      InternalThumbData data = GetDropDownInternalThumbDataFromCollcetion(content.Id);
      if (data != null)
      {
        CreateDropDownPreviewImage(data);
      }

      RegisterControlEvents();
    }

    /// <summary>
    /// Searches the main tree, children included, and renders the match with listeners detached.
    /// </summary>
    void CreatePreviewImage(RenderContent content)
    {
      UnRegisterControlEvents();

      InternalThumbData data = GetInternalThumbDataFromCollcetion(content.Id);
      if (data != null)
      {
        CreatePreviewImage(data);
      }

      RegisterControlEvents();
    }

    /// <summary>
    /// Depth-first over m_collection, in the same way as the drop-down lookup.
    /// </summary>
    InternalThumbData GetInternalThumbDataFromCollcetion(Guid uuid)
    {
      foreach (var item in m_collection)
      {
        var result = Find(item, uuid);
        if (result != null)
        {
          return result;
        }
      }
      return null;
    }

    /// <summary>
    /// Replaces m_content_hash on every call, so the job signature is always new. The entry's Id is
    /// what HandleContentPreviewRender compares with m_collection[0].
    /// </summary>
    public void CreatePreviewImage(InternalThumbData thumb_data)
    {
      m_content_hash = new ContentHash();
      ContentHash ch = m_content_hash;
      RenderContent rc = thumb_data.Content;
      PreviewJobSignature pjs = null;
      MetaData md = PreviewSettingsReader.MetaDataForContent(rc);

      PreviewAppearance pa;
      if (thumb_data.PreviewAppearance != null)
      {
        pa = thumb_data.PreviewAppearance;
      }
      else
      {
        pa = new PreviewAppearance(rc.CppPointer);
      }
      pa.FromMetaData(md);

      if (ch.PJS == null)
      {
        pjs = new PreviewJobSignature();
      }
      else
      {
        pjs = ch.PJS;
      }
      uint rValue = 0;
      var bmp = GenerateRendercontentPreview(rc, ThumbWidth, ThumbHeigth, true, pjs, pa, ref rValue);
      if (rValue == 1)//good
      {
        thumb_data.Image = bmp;
      }
      else
      {
        bmp = GenerateQuickContentPreview(rc, true, pa, SceneServerDataUsage.Preview, 99, ref rValue, ThumbWidth, ThumbHeigth);
        if (rValue == 1)
        {
          thumb_data.Image = bmp;
        }
      }

      ch.Id = rc.Id;
      ch.PJS = pjs;
      ch.Bitmap = null;
      if (bmp != null)
      {
        PreviewInternalThumbData = thumb_data;
      }
    }

    /// <summary>
    /// Adds the document's linear workflow from its provider before delegating to the shared
    /// preview helper.
    /// </summary>
    Bitmap GenerateRendercontentPreview(RenderContent c, int width, int heigth, bool bSuppressLocalMapping, PreviewJobSignature pjs, PreviewAppearance pa, ref uint rValue)
    {
      return InternalUtilities.GenerateRendercontentPreview(RenderContentLinearWorkflowReader, c, width, heigth, bSuppressLocalMapping, pjs, pa, ref rValue);
    }
    /// <summary>
    /// Adds the content as a top-level main thumb and builds its child tree beneath it.
    /// </summary>
    void AddContent(RenderContent content)
    {
      InternalThumbData parent = AddContentData(content);
      RenderContent child = content.FirstChild;
      AddChild(parent, child);
    }

    /// <summary>
    /// Walks the sibling chain from child and recurses into each one's first child, linking Parent
    /// both ways. The Children list is created only when a first child exists, so leaf thumbs keep
    /// a null Children, which Find and RemoveDropDownThumb test for.
    /// </summary>
    void AddChild(InternalThumbData parent, RenderContent child)
    {
      RenderContent begin_child;
      List<InternalThumbData> list = new List<InternalThumbData>();
      for (; child != null; child = child.NextSibling)
      {
        InternalThumbData data = CreateInternalThumbData(child);
        if (parent.Children == null)
        {
          parent.Children = list;
        }
        parent.Children.Add(data);
        data.Parent = parent;
        begin_child = child.FirstChild;
        AddChild(data, begin_child);
      }

    }

    /// <summary>
    /// CallerMemberName supplies the calling property's name, such as "Type"; the rebuild methods
    /// pass names like "Collection" explicitly.
    /// </summary>
    void OnPropertyChanged([CallerMemberName] string memberName = null)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(memberName));
    }

    /// <summary>
    /// Same pattern as OnPropertyChanged, raised on DropDownChanged only when it has subscribers.
    /// </summary>
    void OnDropDownChanged([CallerMemberName] string memberName = null)
    {
      if (DropDownChanged != null)
        DropDownChanged(this, new PropertyChangedEventArgs(memberName));
    }

  } 
}
