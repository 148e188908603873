/*
 * Displays an ObservableCollection of InternalThumbData in one of three forms: a vertical list of
 * Item rows, a wrapped grid of thumbnails, or an Eto TreeGridView. It turns mouse and keyboard
 * input on those controls into selection, control-click, add, drag and hover events for listeners.
 * CreateUI discards the current controls and rebuilds them from m_collection according to m_mode,
 * m_size_mode and the label and unit flags. Mode, ShowUnit, Collection and the settings methods
 * call it, while the other setters only store values for the next build. Each build that gets past
 * the Sizes.None check creates one Item per element of m_collection in the same order, so
 * m_collection_items[i] stands for m_collection[i], and the index-based update and hit-test
 * methods depend on that pairing. Tree mode also keeps the Ids of expanded nodes in
 * m_expanded_state so that expansion survives rebuilds.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Render.DataSources;
using Rhino.Render;
using Rhino.UI.Controls.ThumbnailUI;
using Rhino.UI;
using Rhino;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System;

namespace Rhino.UI.Controls.Thumbnaillist
{
  #region ThumbnailView
  class ThumbnailView : Panel
  {
    #region event handlers

    public delegate void ItemSelectionHandler(object sender, SelectionEventArgs e);
    public delegate void ControlClickHandler(object sender, ControlClickEventArgs e);
    public delegate void AddButtonClickHandler(object sender, System.EventArgs e);
    public delegate void ItemImageDragHandler(object sender, ItemDragEventArgs e);
    public delegate void MouseHoverHandler(object sender, MouseHoverEventArgs e);
    public delegate void AddItemClickHandler(object sender, System.EventArgs e);

    /// <summary>
    /// OnItemSelection carries the data elements that are selected after a click or a tree
    /// selection change. OnControlClick carries whether the click landed on an item.
    /// OnItemImageDrag reports Down, Drag and Up phases with a position relative to the item.
    /// </summary>
    public event ItemSelectionHandler OnItemSelection;
    public event ControlClickHandler OnControlClick;
    public event AddButtonClickHandler OnAddButtonClick;
    public event ItemImageDragHandler OnItemImageDrag;
    public event MouseHoverHandler OnMouseHoverHandler;
    public event AddItemClickHandler OnAddItemClick;

    #endregion

    #region private members

    /// <summary>
    /// Source data for every rebuild; the view writes Selected and ChildSelected back into these
    /// elements when the user clicks.
    /// </summary>
    ObservableCollection<InternalThumbData> m_collection;
    IRhRdkThumbnailList_Modes m_mode;
    GridLayout m_grid_layout;
    TableLayout m_table_layout;
    /// <summary>
    /// Item controls built in lock-step with m_collection, replaced by a new list on each build, so
    /// references taken from Items before a rebuild no longer match what is shown.
    /// </summary>
    System.Collections.ArrayList m_collection_items;
    bool m_show_labels;
    bool m_show_units;
    bool m_select_key_is_down;
    /// <summary>
    /// The width and height of a preview; layout code treats one cell as this size plus 4 + 2
    /// pixels in each direction.
    /// </summary>
    Size m_thumbnailsize;
    /// <summary>
    /// Grid bookkeeping written at the end of CreateGrid and read by OnSizeChanged and
    /// GetItemCliked to decide on rebuilds and to hit-test columns.
    /// </summary>
    bool m_last_row_full;
    int m_current_items_in_full_row;
    int m_current_items_in_last_row;
    int m_current_item_rows;

    //treeview mode
    TreeGridView m_tree;
    PixelLayout m_pixel_layout;
    /// <summary>
    /// When set, the Mode setter and TreeModeOnly force ModeTreeviewlist whatever value is
    /// requested.
    /// </summary>
    private bool m_tree_mode_only;
    /// <summary>
    /// Message shown when the collection is empty; ResetUI detaches it from the previous table
    /// layout before a new one is made.
    /// </summary>
    Label m_no_item_selected_lb;
    RenderContentKind m_kind;
    AddButtonLayout m_add_button;
    Sizes m_size_mode;
    TreeGridItemCollection m_tree_collection;
    NameEditForm m_name_edit_form;
    /// <summary>
    /// Ids of tree nodes the user has expanded. ItemExpanded adds to it, ItemCollapsed removes from
    /// it, and SetExpandedState reapplies it after each tree build and drops Ids that no longer
    /// exist.
    /// </summary>
    private List<ExpandedItem> m_expanded_state;
    bool m_drop_down_ui;
    Font m_font;

    /// <summary>
    /// Set on mouse-down over the grid or list layout or the bottom table layout when the alternate
    /// button (or Control on Mac) is held; OnBottomLayoutMouseUp turns it into ControlClick(false)
    /// and every mouse-up clears it.
    /// </summary>
    bool m_alternate_layout_button;

    #endregion

    #region public properties and methods

    /// <summary>
    /// Returns the live list of Item controls from the latest build, in the same order as
    /// Collection.
    /// </summary>
    public System.Collections.ArrayList Items
    {
      get
      {
        return m_collection_items;
      }
    }

    /// <summary>
    /// Read only while building, so a change takes effect at the next CreateUI. When true, an
    /// add-button Item becomes the first list or grid row instead of an AddButtonLayout, items lose
    /// their icon, the empty message is not shown, and hit-testing and CalculatedHeigth shift by
    /// one row.
    /// </summary>
    public bool DropDownUI
    {
      get
      {
        return m_drop_down_ui;
      }
      set
      {
        m_drop_down_ui = value;
      }
    }
    /// <summary>
    /// Only stored; when it is Sizes.None, CreateUI stops right after ResetUI and leaves the
    /// previous content in place.
    /// </summary>
    public Rhino.Render.DataSources.Sizes SizeMode 
    {
      get
      {
        return m_size_mode;
      }
       set
      {
        m_size_mode = value;
      }
    }

    /// <summary>
    /// Rebuilds only when the value differs from the current mode. With tree-only set, m_mode stays
    /// ModeTreeviewlist, but the tree is still rebuilt whenever a different mode was requested.
    /// </summary>
    public IRhRdkThumbnailList_Modes Mode
    {
      get { return m_mode; }
      set 
      {
        if (value != m_mode)
        {
          if (m_tree_mode_only)
            m_mode = IRhRdkThumbnailList_Modes.ModeTreeviewlist;
          else
            m_mode = value;
          CreateUI();
        }
      }
    }

    public Rhino.Render.RenderContentKind Kind
    {
      get
      {
        return m_kind;
      }
      set
      {
        m_kind = value;
      }
    }
    /// <summary>
    /// Write-only. It forces tree mode without rebuilding, so it has to be set before a call that
    /// triggers CreateUI for the forced mode to show.
    /// </summary>
    public bool TreeModeOnly
    {
      set
      {
        m_tree_mode_only = value;
        if (m_tree_mode_only)
          m_mode = IRhRdkThumbnailList_Modes.ModeTreeviewlist;
      }
    }
    /// <summary>
    /// Every assignment rebuilds, even when the value is unchanged.
    /// </summary>
    public bool ShowUnit
    {
      get
      {
        return m_show_units;
      }
      set
      {
        m_show_units = value;
        CreateUI();
      }
    }
    /// <summary>
    /// Stored without a rebuild; item sizes, grid columns and list hit-testing pick it up at the
    /// next CreateUI.
    /// </summary>
    public Size ThumbnailSize 
    {
      get
      {
        return m_thumbnailsize;
      }
      set
      {
        if (value != m_thumbnailsize)
        {
          m_thumbnailsize = value;
        }
      } 
     
    }

    /// <summary>
    /// Replacing the collection rebuilds every control from the new elements.
    /// </summary>
    public ObservableCollection<InternalThumbData> Collection
    {
      get
      {
        return m_collection;
      }
      set
      {
        m_collection = value;
        CreateUI();
      }
    }

    /// <summary>
    /// Replaces the data without a rebuild and only repaints. The existing Item controls keep their
    /// old elements, so index-based methods such as SelectItem(int) and UpdateThumbnail pair new
    /// elements with old controls by position.
    /// </summary>
    public ObservableCollection<InternalThumbData> CollectionRefresh
    {
      get
      {
        return m_collection;
      }
      set
      {
        m_collection = value;
        Invalidate();
      }
    }

    #region set selection

    /// <summary>
    /// Applies a selection chosen elsewhere without raising OnItemSelection. In list and grid mode,
    /// every Item is first cleared and then given the flags of the element with the same Id.
    /// Elements with no matching Item are ignored, and when two elements share an Id the later one
    /// wins.
    /// </summary>
    public void SetSelection(ObservableCollection<InternalThumbData> collection)
    {

      if (m_mode == IRhRdkThumbnailList_Modes.ModeGrid || Mode == IRhRdkThumbnailList_Modes.ModeListviewlist)
      {
        foreach (Item item in m_collection_items)
        {
          item.Selected = false;
          item.ChildSelected = false;
        }
        for (int i = 0; i < collection.Count; i++)
        {
          var cc = collection[i];
          foreach (Item item in m_collection_items)
          {
            if (item.InternalThumbData.Id == cc.Id)
            {
              item.Selected = cc.Selected;
              item.ChildSelected = cc.ChildSelected;
            }
          }
        }
      }
      // The tree path turns each selected Id into a visible row index. Computing the index also
      // expands collapsed ancestors, so ReloadData has to run before SelectedRows is assigned for
      // the indices to refer to the rows now shown.
      if (m_mode == IRhRdkThumbnailList_Modes.ModeTreeviewlist)
      {
        m_tree.SelectionChanged -= TreeViewSelectionChanged; // unsubscribe as we don't want this method called when we are selecting
        m_tree.UnselectAll();
        List<int> selected_rows = new List<int>();
        foreach (InternalThumbData item in collection)
        {
          if (item.Selected && GetCustomTreeGridItem(item.Id) != null)
          {
            var index = GetCustomTreeGridItemIndexAndExpandIfNeeded(item.Id);
            selected_rows.Add(index);
          }
        }
        m_tree.ReloadData();
        m_tree.SelectedRows = selected_rows.ToArray();
        m_tree.SelectionChanged += TreeViewSelectionChanged; // resubscribe
      }
    }
    #endregion

    #endregion

    #region events

    /// <summary>
    /// Shared by the AddButtonLayout and the drop-down add Item, both of which report through
    /// PropertyChanged-style arguments.
    /// </summary>
    void AddButtonClicked(object sender, PropertyChangedEventArgs e)
    {
      if (OnAddButtonClick != null)
        OnAddButtonClick(this, new System.EventArgs());
    }
    /// <summary>
    /// bOnItem tells listeners whether the click hit an item (true) or empty space in the view
    /// (false).
    /// </summary>
    void ControlClick(bool bOnItem)
    {
      if (OnControlClick == null)
        return;

      ControlClickEventArgs arg = new ControlClickEventArgs(bOnItem);
      OnControlClick(this, arg);
    }

    /// <summary>
    /// Raises OnItemSelection only when someone is subscribed; the collection passed in is handed
    /// over as it is.
    /// </summary>
    void ItemSelection(ObservableCollection<InternalThumbData> collection)
    {
      if (OnItemSelection == null)
        return;

      SelectionEventArgs selection_arg = new SelectionEventArgs();
      selection_arg.Collection = collection;
      this.OnItemSelection(this, selection_arg);
    }
    #endregion

    #region constructor
    public ThumbnailView()
    {
      SetUpThumbnailView();
    }

    /// <summary>
    /// Stores the kind first so that the empty-collection message built by the first CreateUI names
    /// it.
    /// </summary>
    public ThumbnailView(RenderContentKind kind) //tree mode only
    {
      m_kind = kind;
      SetUpThumbnailView();
    }
    /// <summary>
    /// Chooses the font by platform and sets defaults: list mode with labels and units shown, white
    /// background and an empty collection. It then runs the first build, so the view starts with
    /// only the add button and the empty message.
    /// </summary>
    void SetUpThumbnailView()
    {
      if (Rhino.Runtime.HostUtils.RunningOnWindows)
        m_font = EtoExtensions.ToEto(Fonts.NormalFont);
      else
        m_font = EtoExtensions.ToEto(Fonts.SmallFont);

      m_tree_mode_only    = false;
      m_mode              = IRhRdkThumbnailList_Modes.ModeListviewlist;
      m_show_labels       = true;
      m_show_units        = true;
      m_drop_down_ui      = false;
      BackgroundColor     = Colors.White;

      m_collection        = new ObservableCollection<Rhino.UI.Controls.ThumbnailUI.InternalThumbData>();
      m_expanded_state    = new List<ExpandedItem>();

      this.CreateUI();   //Create initial control layout
      // The OnKeyDown override sets the same flag, so a KeyDown event reaches both.
      this.KeyDown        += OnKeyDown;
    }

    void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      this.CreateUI();
    }
    #endregion

    /// <summary>
    /// Assigns m_mode directly rather than through Mode, so the change check and the tree-only
    /// override of that setter do not apply here. A Modes value other than Grid, TreeView or
    /// ListView leaves the current mode unchanged. All the settings are stored first and then a
    /// single CreateUI applies them together.
    /// </summary>
    public void SetPreviewSettings(ContentSettings cs)
    {
      // set internal members here from cs
      Sizes size = cs.Size;
      Modes mode = cs.Mode;
      bool show_labels = cs.ShowLabels;
      bool show_units = cs.ShowUnits;

      // UPDATE internal members:
      m_size_mode = size;
      ThumbnailSize = cs.ThumbSize;
      if (mode == Modes.Grid)
        m_mode = IRhRdkThumbnailList_Modes.ModeGrid;
      if (mode == Modes.TreeView)
        m_mode = IRhRdkThumbnailList_Modes.ModeTreeviewlist;
      if (mode == Modes.ListView)
        m_mode = IRhRdkThumbnailList_Modes.ModeListviewlist;

      m_show_labels = show_labels;
      m_show_units = show_units;

      // UPDATE the GUI
      CreateUI();
    }

    /// <summary>
    /// Flips the unit flag and rebuilds; calling it twice restores the original state.
    /// </summary>
    public void ShowUnits()
    {
      m_show_units = m_show_units ? false : true;
      CreateUI();
    }

    /// <summary>
    /// Flips the label flag and rebuilds; calling it twice restores the original state.
    /// </summary>
    public void ShowLabels()
    {
      m_show_labels = m_show_labels ? false : true;
      CreateUI();
    }

    /// <summary>
    /// Checks only the elements held directly in m_collection, not their Children, and returns
    /// their Ids in collection order; an empty array means nothing is selected.
    /// </summary>
    public InstanceIdArray GetSelected()
    {
      InstanceIdArray selected = new InstanceIdArray();
      foreach (InternalThumbData item in m_collection)
      {
        if (item.Selected)
          selected.Append(item.Id);
      }
      return selected;
    }

    /// <summary>
    /// Runs at the start of every build. It detaches the old empty message and closes an open name
    /// editor so that the editor does not outlive the Item it was opened on.
    /// </summary>
    void ResetUI()
    {
      //empty the current table layout
      if (m_table_layout != null)
        m_table_layout.Remove(m_no_item_selected_lb);

      //also need to remove name edit form
      if (m_name_edit_form != null)
        m_name_edit_form.Terminate();
    }
    /// <summary>
    /// Rebuilds the whole view. In list and grid mode, a GridLayout goes into the first row of a
    /// new TableLayout and the empty message or a filler goes into the second. Mouse handlers are
    /// then attached to every Item and to both layouts. Tree mode builds its own content in
    /// CreateTreeView.
    /// </summary>
    void CreateUI()
    {
      ResetUI();

      if (m_size_mode == Sizes.None)
        return;

      m_collection_items = new System.Collections.ArrayList();
      m_table_layout = new TableLayout() { Spacing = new Size(0, 10) };
      // The message uses the enum name of m_kind followed by "s".
      m_no_item_selected_lb = new Label { Text = "There are currently no " + m_kind + "s in this model. Click the [+] button to add some.", TextAlignment = TextAlignment.Center, VerticalAlignment = VerticalAlignment.Center, Height = 50 };

      if (DropDownUI == false)
      {
        m_add_button = new AddButtonLayout();
        m_add_button.AddButtonClicked += new PropertyChangedEventHandler(AddButtonClicked);
      }

      if (m_mode == IRhRdkThumbnailList_Modes.ModeListviewlist || m_mode == IRhRdkThumbnailList_Modes.ModeGrid)
      {

        // The GridLayout receives the same m_collection_items list object that is filled below.
        m_grid_layout = new GridLayout(m_collection, m_mode, m_thumbnailsize, m_collection_items);

        #region DropDown
        if (DropDownUI)
        {
          // In drop-down mode the first row is a compact add-button Item with no data, label or
          // image; it reports both add clicks and item clicks.
          Item itembutton = new Item
          {
            Mode = m_mode,
            PreviewSize = m_thumbnailsize,
            SizeMode = m_size_mode,
            InternalThumbData = null,
            Text = "",
            ShowLabel = false,
            ShowUnit = false,
            InUse = false,
            Selected = false,
            Previewimage = null,
            ItemType = ItemType.AddButtonItem //just make it small, no Text Labels or icons
          };
          itembutton.InitializeLayout();
          itembutton.OnAddButtonClicked += AddButtonClicked;

          itembutton.ItemClicked += OnItemClick;

          Eto.Forms.TableRow row_add_button = new Eto.Forms.TableRow(itembutton);
          m_grid_layout.Rows.Add(row_add_button);
        }
        #endregion

        #region ModeListViewList
        // Every element gets an Item so that indices stay paired with m_collection, but only
        // top-level contents get a row. The cast on m_collection_items[i] therefore always returns
        // the Item added just before it.
        if (m_mode == IRhRdkThumbnailList_Modes.ModeListviewlist)
        {
          for (int i = 0; i < m_collection.Count; i++)
          {
            Item item = new Item
            {
              Mode = m_mode,
              PreviewSize = m_thumbnailsize,
              SizeMode = m_size_mode,
              InternalThumbData = m_collection[i],
              Text = m_collection[i].Name,
              ShowLabel = m_show_labels,
              ShowUnit = m_show_units,
              InUse = m_collection[i].InUse,
              Selected = m_collection[i].Selected,
              ChildSelected = m_collection[i].ChildSelected,
              Previewimage = m_collection[i].Image.ToEto(),
              ItemType = DropDownUI ? ItemType.NameLongItem : ItemType.NameLongItemWithIcicon
            };
            item.InitializeLayout();
            m_collection_items.Add(item);

            if (m_collection[i].Content.TopLevel)
            {
              Eto.Forms.TableRow row = new Eto.Forms.TableRow((Item)m_collection_items[i]);
              m_grid_layout.Rows.Add(row);
            }
          }
          // Outside drop-down mode the AddButtonLayout is always the last list row.
          if (DropDownUI == false)
          {
            Eto.Forms.TableRow row_add_button = new Eto.Forms.TableRow(m_add_button);
            m_grid_layout.Rows.Add(row_add_button);
          }
        }
        #endregion

        #region ModeGrid
        if (m_mode == IRhRdkThumbnailList_Modes.ModeGrid)
        {
          // Free parent node determine grid column
          CreateGrid(m_grid_layout);
        }
        #endregion
        // The second row is either the empty message or a null row, which in Eto fills the
        // remaining height and keeps the grid at the top.
        m_table_layout.Rows.Add(m_grid_layout);

        // The empty message appears only with no elements outside drop-down mode.
        if (m_collection.Count == 0 && m_drop_down_ui == false)
          m_table_layout.Rows.Add(m_no_item_selected_lb);
        else
          m_table_layout.Rows.Add(null);
       
        Content = m_table_layout;

        // Handlers are attached after the layout is built, so Items created inside CreateGrid are
        // covered as well.
        for (int i = 0; i < m_collection_items.Count; i++)
        {
          Item item= (Item)m_collection_items[i];
          item.MouseDown += OnItemMouseDown;
          item.MouseDoubleClick += this.OnMouseDoubleClick;
        }

        for (int i = 0; i < m_collection_items.Count; i++)
        {
          ((Item)m_collection_items[i]).ItemClicked += OnItemClick;
        }
      }
      #region ModeTreeViewlist
      if (m_mode == IRhRdkThumbnailList_Modes.ModeTreeviewlist)
      {
        CreateTreeView();
      }
      #endregion

      if (m_grid_layout != null)
      {
        m_grid_layout.MouseUp += OnGridOrListLayoutMouseUp;
        m_grid_layout.MouseDown += OnGridOrListLayoutMouseDown;
      }
      if (m_table_layout != null)
      {
        m_table_layout.MouseUp += OnBottomLayoutMouseUp;
        m_table_layout.MouseDown += OnBottomLayoutMouseDown;
      }
    }
    #region methods

    //select item(s)
    public void SelectItem(Item item)
    {
      // Marks both the control and its data as selected without clearing other items, raising
      // OnItemSelection or repainting; an Item with no data, such as the drop-down add button, is
      // ignored.
      if (item != null && item.InternalThumbData != null)
      {
        item.Selected = true;
        item.InternalThumbData.Selected = true;
      }
    }
    /// <summary>
    /// Indexes m_collection and m_collection_items by the same position and ignores indices outside
    /// 0 to Count - 1.
    /// </summary>
    public void SelectItem(int index)
    {
      if (index > -1 && index < m_collection.Count)
      {
        Item item = (Item)m_collection_items[index];
        InternalThumbData thumb_data = m_collection[index];
        item.Selected = true;
        thumb_data.Selected = true;
      }
    }

    //update thumbnail preview
    public void UpdateInUseMarkers(InternalThumbData data)
    {
      // Finds the element's position with IndexOf, so only elements held directly in m_collection
      // are found. It rebinds that Item to the given data before refreshing its markers.
      int index = m_collection.IndexOf(data);
      if (index > -1)
      {
        Item item = (Item)m_collection_items[index];
        item.InternalThumbData = data;
        item.UpdateMarkers();
      }
    }

    /// <summary>
    /// Rebinds the Item at the data's position and repaints it; data not found at the top level is
    /// ignored.
    /// </summary>
    public void UpdateThumbnail(InternalThumbData data)
    {
      int index = m_collection.IndexOf(data);
      if (index > -1)
      {
        Item item = (Item)m_collection_items[index];
        item.InternalThumbData = data;
        item.Invalidate();
      }
    }
    //update thumbnail preview image
    public void UpdatePreview(InternalThumbData data)
    {
      // Swaps only the preview image inside a suspended layout and repaints that image control,
      // without rebuilding the Item.
      int index = m_collection.IndexOf(data);
      if (index > -1)
      {
        Item item = (Item)m_collection_items[index];
        item.IconImage.SuspendLayout();
        item.IconImage.Image = data.Image.ToEto();
        item.IconImage.ResumeLayout();
        item.IconImage.Invalidate();
      }
    }
    #endregion

    #region TreeView 
    /// <summary>
    /// Builds a one-column tree. Each element still gets an Item so that m_collection_items stays
    /// index-paired, and each element gets a CustomTreeGridItem whose Key holds the Id as text.
    /// Top-level nodes are added to the root collection, and AddChild mirrors each element's
    /// Children below its node.
    /// </summary>
    void CreateTreeView()
    {
      m_pixel_layout            = new PixelLayout { Width = Width };
      // RowHeight 20 is also what GetNodeAt divides by to map a Y position to a row.
      m_tree                    = new TreeGridView { Width = Width, AllowMultipleSelection = true, ShowHeader = false, RowHeight = 20 };
      m_tree.Collapsed          += ItemCollapsed;
      m_tree.Expanded           += ItemExpanded;

      GridColumn column = new GridColumn
      {
        DataCell = new ImageTextCell
        {
          TextBinding   = Binding.Property<CustomTreeGridItem, string>(r => r.Name),
          ImageBinding  = Binding.Property<CustomTreeGridItem, Image>(r => r.Image)
        },
        Editable    = true,
        Sortable    = true,
        AutoSize    = true
      };
      // Columns is reached through the Grid base type.
      Grid grid_ = m_tree;
      grid_.Columns.Add(column);

      m_tree_collection = new TreeGridItemCollection();

      m_tree.Border = Eto.Forms.BorderType.None;

      for (int i = 0; i < m_collection.Count; i++)
      {
        Item item = new Item
        {
          Mode = m_mode,
          PreviewSize = m_thumbnailsize,
          SizeMode = m_size_mode,
          InternalThumbData = m_collection[i],
          Text = m_collection[i].Name,
          ShowLabel = m_show_labels,
          ShowUnit = m_show_units,
          InUse = m_collection[i].InUse,
          Selected = m_collection[i].Selected,
          ChildSelected = m_collection[i].ChildSelected,
          ItemType = DropDownUI ? ItemType.NameLongItem : ItemType.NameLongItemWithIcicon
        };
        item.InitializeLayout();
        m_collection_items.Add(item);


        System.Drawing.Bitmap b;
        // Each node gets a 16 by 16 icon drawn from its content.
        m_collection[i].Content.DynamicIcon(new System.Drawing.Size(16, 16), out b, DynamicIconUsage.BoldUsePrimaryFgColor);

        CustomTreeGridItem item1 = new CustomTreeGridItem() { Image = b.ToEto(), Name = m_collection[i].Name, Key = m_collection[i].Id.ToString() };
        if (m_collection[i].Content.TopLevel)
        {
          m_tree_collection.Add(item1);
        }
        AddChild(item1, m_collection[i]);
      }

      // Expansion is restored before the data store is assigned, so the nodes are already expanded
      // when the tree first shows them.
      SetExpandedState();

      m_tree.DataStore = m_tree_collection;
      m_tree.SelectionChanged += TreeViewSelectionChanged;

      // The tree row appears only when there are elements and takes the spare height; the
      // add-button row follows it in both cases.
      if (m_collection.Count > 0)
      {
        TableRow tr = new TableRow(m_tree);
        tr.ScaleHeight = true;
        m_table_layout.Rows.Add(tr);
      }

      m_table_layout.Rows.Add(m_add_button);

      if (m_collection.Count == 0)
      {
        m_table_layout.Rows.Add(m_no_item_selected_lb);
        Content = m_table_layout;
      }
      else
      {
        Content = m_table_layout;
      }
      m_tree.SelectionChanged -= TreeViewSelectionChanged; // unsubscribe as we don't want this method called when we are selecting
      // Row indices of the selected elements are computed the same way as in SetSelection,
      // expanding ancestors where needed.
      List<int> selected_rows = new List<int>();
      foreach (InternalThumbData item in m_collection)
      {
        if (item.Selected && GetCustomTreeGridItem(item.Id) != null)
        {
          var index = GetCustomTreeGridItemIndexAndExpandIfNeeded(item.Id);
          selected_rows.Add(index);
        }
      }
      m_tree.SelectedRows = selected_rows.ToArray();
      m_tree.SelectionChanged += TreeViewSelectionChanged; // resubscribe

      m_tree.MouseUp += OnMouseUpTree;
      m_tree.ReloadData();
    }

    /// <summary>
    /// Records the Id parsed back from the node key, at most once.
    /// </summary>
    void ItemExpanded(object sender, TreeGridViewItemEventArgs e)
    {
      CustomTreeGridItem item = (CustomTreeGridItem)e.Item;
      if (!ContainsExpandedItem(new System.Guid(item.Key.ToString())))
        m_expanded_state.Add(new ExpandedItem(new System.Guid(item.Key.ToString()), true));
    }

    /// <summary>
    /// Linear search by Id over the remembered expanded nodes.
    /// </summary>
    bool ContainsExpandedItem(Guid uuid)
    {
      foreach (ExpandedItem item in m_expanded_state)
      {
        if (item.Id == uuid)
          return true;
      }
      return false;
    }

    //handle node collapsed

    void ItemCollapsed(object sender, TreeGridViewItemEventArgs e)
    {
     //get item key and check expanded list and remove if needed
      CustomTreeGridItem item = (CustomTreeGridItem)e.Item;
      // Returning right after Remove ends the foreach before the changed list is enumerated again;
      // continuing the loop would throw InvalidOperationException.
      foreach (ExpandedItem itemn in m_expanded_state)
      {
        if (itemn.Id == new Guid(item.Key.ToString()))
        {
          m_expanded_state.Remove(itemn);
          return;
        }
      }
    }

    /// <summary>
    /// Sets Expanded on each remembered node that still exists in the tree and collects the
    /// positions of Ids that no longer do, then invalidates the tree.
    /// </summary>
    public void SetExpandedState()
    {
      List<int> remove_list = new List<int>();
      for (int i = 0; i < m_expanded_state.Count; i++)
      {
        ExpandedItem item = m_expanded_state[i];
        
        CustomTreeGridItem tree_item = GetCustomTreeGridItem(item.Id);
        if (tree_item != null)
        {
          tree_item.Expanded = true;
        }
        else
          remove_list.Add(i);
      }

      // Removes in reverse so earlier positions stay valid: for positions 1 and 3, removing 3
      // first leaves position 1 unchanged, while removing 1 first would shift the old 3 to 2.
      for (int i = remove_list.Count - 1; i >= 0; i--)
      {
        m_expanded_state.RemoveAt(remove_list[i]);
      }

      m_tree.Invalidate();
    }
    /// <summary>
    /// Returns the index of the found item, and expands the node if needed
    /// </summary>
    private int GetCustomTreeGridItemIndexAndExpandIfNeeded(System.Guid uuid)
    {
      // Counts visible rows across the root nodes, where each root is one row plus its visible
      // descendants when it is expanded. For example, with root A expanded over two childless
      // children and root B after it, a search for B adds 2 for A's children and 1 for A, and
      // returns 3. A search for A's second child returns 0 + 2.
      long index_ = 0;
      foreach (CustomTreeGridItem item in m_tree_collection)
      {
        if (new System.Guid(item.Key.ToString()) == uuid)
          return (int)index_;
        int depth = 0;
        if (FindIndexAndExpandIfNeeded(item, uuid, ref depth) != -1)
        {
          if (!item.Expanded)
            item.Expanded = true;
          return (int)index_ + depth;
        }
        if (item.Expanded)
          index_ += depth;
        index_++;
      }
      // A missing Id gives 0, the same as the first row, so callers first confirm the node exists
      // with GetCustomTreeGridItem.
      return 0;
    }

    /// <summary>
    /// Returns the item of the given id, NOTE:: if expanded states are not handles the returned value are incorrect
    /// </summary>
    private CustomTreeGridItem GetCustomTreeGridItem(System.Guid uuid)
    {
      // Depth-first search through every root and all of its descendants, whether or not they are
      // expanded.
      foreach (CustomTreeGridItem item in m_tree_collection)
      {
        if (new System.Guid(item.Key.ToString()) == uuid)
          return item;
        CustomTreeGridItem found_node = Find(item, uuid);
        if (found_node != null)
          return found_node;
      }
      return null;
    }
    /// <summary>
    /// Recursive depth-first search that checks the node itself before its children.
    /// </summary>
    private CustomTreeGridItem Find(CustomTreeGridItem node, System.Guid uuid)
    {
      if (new System.Guid(node.Key.ToString()) == uuid)
        return node;
      if (node.Children == null)
        return null;
      foreach (CustomTreeGridItem child in node.Children)
      {
        CustomTreeGridItem item = Find(child, uuid);
        if (item != null)
          return item;
      }
      return null;
    }
    /// <summary>
    /// The same depth-first search over InternalThumbData children, used to map tree nodes back to
    /// nested data.
    /// </summary>
    private InternalThumbData Find(InternalThumbData node, System.Guid uuid)
    {
      if (node.Id == uuid)
        return node;
      if (node.Children == null)
        return null;
      foreach (InternalThumbData child in node.Children)
      {
        InternalThumbData item = Find(child, uuid);
        if (item != null)
          return item;
      }
      return null;
    }
    /// <summary>
    /// Returns the index of the found item
    /// </summary>
    private int FindIndexAndExpandIfNeeded(CustomTreeGridItem node, System.Guid uuid, ref int index)
    {
      // index accumulates the rows below node that are visible while walking toward the target. A
      // child counts only when its parent is expanded. On a match, each collapsed ancestor is
      // expanded on the way back, and -1 means the subtree does not contain the Id.
      if (new System.Guid(node.Key.ToString()) == uuid)
        return index;
      if (node.Children == null)
        return -1;
      foreach (CustomTreeGridItem child in node.Children)
      {
        if (node.Expanded)
          index++;

        int returnval = FindIndexAndExpandIfNeeded(child, uuid, ref index);
        if (returnval != -1)
        {
          if (!node.Expanded)
            node.Expanded = true;
          return returnval;
        }
      }
      return -1;
    }

    /// <summary>
    /// Looks only at root nodes, not their children, and returns null before any tree has been
    /// built.
    /// </summary>
    private CustomTreeGridItem GetTreeItemById(System.Guid uuid)
    {
      if (m_tree_collection == null)
        return null;

      foreach (CustomTreeGridItem item in m_tree_collection)
      {
        if (new Guid(item.Key.ToString()) == uuid)
          return item;
      }
      return null;
    }
    /// <summary>
    /// Maps each selected tree node back to data. For every selected node, each top-level element
    /// is checked, first by comparing the key string with the element's Id text and otherwise by
    /// searching the element's descendants. The result goes to OnItemSelection.
    /// </summary>
    void TreeViewSelectionChanged(object sender, EventArgs e)
    {
      var sel_items = m_tree.SelectedItems;
      ObservableCollection<InternalThumbData> collection = new ObservableCollection<InternalThumbData>();
      foreach (CustomTreeGridItem treeview_item in sel_items)
      {
        foreach (InternalThumbData node in m_collection)
        {
          if (treeview_item.Key.Equals(node.Id.ToString()))
          {
            collection.Add(node);
          }
          else
          {
            InternalThumbData data = Find(node, new System.Guid(treeview_item.Key.ToString()));

            if(data != null)
              collection.Add(data);

          }
        }
      }
      SelectionEventArgs selection_arg = new SelectionEventArgs();
      selection_arg.Collection = collection;
      OnItemSelection(this, selection_arg);
    }

    /// <summary>
    /// Walks node and all of its descendants, setting Selected only on the one whose Id matches and
    /// clearing it on every other node visited.
    /// </summary>
    private InternalThumbData SetSelected(InternalThumbData node, System.Guid uuid)
    {
      if (node.Id == uuid)
        node.Selected = true;
      else
        node.Selected = false;

      if (node.Children == null)
        return null;
      foreach (InternalThumbData child in node.Children)
      {
        InternalThumbData item = SetSelected(child, uuid);
        if (item != null)
          return item;
      }
      return null;
    }

    /// <summary>
    /// Recursively mirrors data.Children into tree nodes, each with its own 16 by 16 icon and its
    /// Id text as key.
    /// </summary>
    private void AddChild(TreeGridItem parent, InternalThumbData data)
    {
      if (data.Children != null)
      {
        foreach (InternalThumbData itemn in data.Children)
        {
          System.Drawing.Bitmap b;
          itemn.Content.DynamicIcon(new System.Drawing.Size(16, 16), out b, DynamicIconUsage.BoldUsePrimaryFgColor);

          CustomTreeGridItem item1 = new CustomTreeGridItem() { Image = b.ToEto(), Name = itemn.Name, Key = itemn.Id.ToString() };
          parent.Children.Add(item1);
          AddChild(item1, itemn);
        }
      }
    }

    #endregion

    /// <summary>
    /// Dispatches on the property name sent by an Item, and each name matches only one branch.
    /// Name-label clicks open an inline editor, note-image clicks open a note form, image
    /// alternate-button phases become drag events, and alternate-button releases and add-item
    /// clicks are forwarded.
    /// </summary>
    void OnItemClick(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName.CompareTo("NameLabelClick") == 0)
      {
        var pos = Mouse.Position;
        var local_position = m_grid_layout.PointFromScreen(pos);

        Item item = sender as Item;
        if (item == null)
          return;

        // The editor is stored in m_name_edit_form so that the next ResetUI can close it. It is
        // placed at the screen position of the item's name label.
        m_name_edit_form = new NameEditForm(item);
        var h = m_name_edit_form.Height;
        local_position = item.NameLabel.PointToScreen(new PointF(0, 0));
        local_position.Y -= 5;//slight offset so I can see it better
        m_name_edit_form.Location = new Point(local_position);
        m_name_edit_form.Show();
        SelectItem(item);
      }

      if (e.PropertyName.CompareTo("NoteImageClick") == 0)
      {
        var pos = Mouse.Position;
        Point point = new Point();

        var localpos = m_grid_layout.PointFromScreen(pos);
        
        Item item = sender as Item;
        InternalThumbData data = item.InternalThumbData;

        SelectItem(item);
        
        if (data == null)
          return;

        // The note form is centred horizontally on the cursor, with its top edge at the cursor
        // height.
        NoteForm noteform = new NoteForm(data);
        point.X = (int)pos.X - noteform.Width / 2;
        point.Y = (int)pos.Y;
        noteform.Location = point;
        noteform.Show();

      }

      // The three drag phases send the cursor position relative to the dragged Item and are
      // dropped when no one listens to OnItemImageDrag.
      if (e.PropertyName.CompareTo("OnImageAlternateButtonDown") == 0)
      {
        Item item = sender as Item;
        if (item == null)
          return;
        if (OnItemImageDrag == null)
          return;
        var pos = Mouse.Position;
        var local_position = item.PointFromScreen(pos);

        ItemDragEventArgs arg = new ItemDragEventArgs(item, ItemDragType.Down, local_position);

        OnItemImageDrag(this, arg);
      }

      if (e.PropertyName.CompareTo("OnImageAlternateButtonDrag") == 0)
      {
        Item item = sender as Item;
        if (item == null)
          return;
        if (OnItemImageDrag == null)
          return;

        var pos = Mouse.Position;
        var local_position = item.PointFromScreen(pos);

        ItemDragEventArgs arg = new ItemDragEventArgs(item, ItemDragType.Drag, local_position);

        OnItemImageDrag(this, arg);
      }

      if (e.PropertyName.CompareTo("OnImageAlternateButtonUp") == 0)
      {
        Item item = sender as Item;
        if (item == null)
          return;
        if (OnItemImageDrag == null)
          return;
        var pos = Mouse.Position;
        var local_position = item.PointFromScreen(pos);

        ItemDragEventArgs arg = new ItemDragEventArgs(item, ItemDragType.Up, local_position);

        OnItemImageDrag(this, arg);
      }

      // A release of the alternate button on an item counts as a control click on an item.
      if (e.PropertyName.CompareTo("OnItemAlternateButtonUp") == 0)
      {
        ControlClick(true);
      }

      if (e.PropertyName.CompareTo("OnAddItemClicked") == 0)
      {
        OnAddItemClick(this, new System.EventArgs());
      }
    }

    /// <summary>
    /// Searches only the top level of m_collection; nested children are not found.
    /// </summary>
    InternalThumbData GetInternalThumbDataById(Guid uuid)
    {
      foreach (InternalThumbData node in m_collection)
      {
        if (node.Id == uuid)
          return node;
      }
      return null;
    }

    /// <summary>
    /// Resolves a point through GetItemCliked, so it returns null wherever that hit test finds
    /// nothing.
    /// </summary>
    InternalThumbData ThumdDataFromPoint(PointF pointf)
    {
      Item item = GetItemCliked(pointf);
      if (item == null)
        return null;
      return item.InternalThumbData;
    }
    
    /// <summary>
    /// Counts the elements that get their own list row or grid cell.
    /// </summary>
    int GetNumberOfTopLevelContents()
    {
      int top_level_count = 0;

      foreach(InternalThumbData data in m_collection)
      {
        if(data.Content.TopLevel)
          ++top_level_count;
      }
      return top_level_count;
    }
    #region ModeGrid
    /// <summary>
    /// Fits as many cells of thumbnail width + 6 as the panel width allows, with at least one and
    /// exactly one for environment backgrounds. Full rows come first, then any remainder and the
    /// add button. For example, Width 300 with 64-pixel thumbnails gives 70-pixel cells and 4
    /// columns. Ten top-level elements then make 2 full rows and a last row holding elements 8 and
    /// 9, which takes the add button as well when 300 &gt; 140 + add_button_w.
    /// </summary>
    void CreateGrid(GridLayout gl)
    {
      int w = Width;
      int item_w;
      int add_button_w;
      int free_columns;

      item_w = m_thumbnailsize.Width + 4 + 2;
      add_button_w = AddButtonLayout.AddButtonSize + 2;
      free_columns = Width / item_w;

      if (free_columns == 0)
        free_columns = 1;
      if (Kind == RenderContentKind.EnvironmentBackground)
        free_columns = 1;
      if (free_columns == 0)
        return;

      // Number of complete rows; 10 top-level elements in 4 columns gives 2.
      int num = GetNumberOfTopLevelContents() / free_columns; //number of item rows
      int last_index = 0;
      Eto.Forms.TableRow real;
      real = null;

      for (int i = 0; i < num; i++)
      {
        Eto.Forms.TableRow row = new Eto.Forms.TableRow();
        for (int j = 0; j < free_columns; j++)
        {
          Item item = new Item
            {
              Mode = m_mode,
              PreviewSize = m_thumbnailsize,
              SizeMode = m_size_mode,
              InternalThumbData = m_collection[i * free_columns + j],
              Text = m_collection[i * free_columns + j].Name,
              ShowLabel = m_show_labels,
              ShowUnit = m_show_units,
              InUse = m_collection[i * free_columns + j].InUse,
              Selected = m_collection[i * free_columns + j].Selected,
              ChildSelected = m_collection[i * free_columns + j].ChildSelected,
              Previewimage = m_collection[i * free_columns + j].Image.ToEto(),
              ItemType = DropDownUI ? ItemType.NameLongItem : ItemType.NameLongItemWithIcicon
            };
          if (Kind == RenderContentKind.EnvironmentBackground)
            item.ScalableGridItem = true;
          item.InitializeLayout();
          m_collection_items.Add(item);

          // Non-top-level elements still get an Item to keep indices paired, but no cell.
          if (m_collection[i * free_columns + j].Content.TopLevel)
          {
            row.Cells.Add(new Eto.Forms.TableCell((Item)m_collection_items[i * free_columns + j], item.ScalableGridItem));
          }
        }
        gl.Rows.Add(row);
      }

      // When the elements fill the rows exactly, environment backgrounds always put the add button
      // on its own row. Other kinds append it to the last full row if the width leaves room for
      // it, and otherwise start a new row. With no elements, num is 0, so the button always gets
      // its own row.
      if (num * free_columns == m_collection.Count) //Free parent node determine grid column
      {
        if (Kind == RenderContentKind.EnvironmentBackground)
        {
          real = new TableRow();
          real.Cells.Add(m_add_button);
          gl.Rows.Add(real);
        }
        else
        {
          if (this.Width > free_columns * item_w + add_button_w && m_collection.Count != 0)//if width is enough add to the icon grid - on New line if none exits
            gl.Rows[num - 1].Cells.Add(m_add_button);

          else //add it at the end 
          {
            real = new TableRow();
            real.Cells.Add(m_add_button);
            gl.Rows.Add(real);
          }
        }  
        last_index = free_columns;
      }
      // The remaining elements share one partial row, and last_index counts them for the width
      // test that decides whether the add button fits on that row.
      if ((free_columns * num) < m_collection.Count)
      {
        real = new TableRow();
        last_index = 0;

        for (int i = free_columns * num; i < m_collection.Count; i++)
        {
          Item item = new Item
          {
            Mode = m_mode,
            PreviewSize = m_thumbnailsize,
            SizeMode = m_size_mode,
            InternalThumbData = m_collection[i],
            Text = m_collection[i].Name,
            ShowLabel = m_show_labels,
            ShowUnit = m_show_units,
            InUse = m_collection[i].InUse,
            Selected = m_collection[i].Selected,
            ChildSelected = m_collection[i].ChildSelected,
            Previewimage = m_collection[i].Image.ToEto(),
            ItemType = DropDownUI ? ItemType.NameLongItem : ItemType.NameLongItemWithIcicon
          };
          item.InitializeLayout();
          m_collection_items.Add(item);

          if (m_collection[i].Content.TopLevel)
          {
            real.Cells.Add((Item)m_collection_items[i]);
          }
          last_index++;
        }
        if (this.Width > last_index * item_w + add_button_w)
        {
          real.Cells.Add(m_add_button);
          gl.Rows.Add(real);
        }
        else
        {
          gl.Rows.Add(real);
          real = new TableRow();
          real.Cells.Add(m_add_button);
          gl.Rows.Add(real);
        }
      }
      // The trailing null row takes up spare height below the grid.
      gl.Rows.Add(null);

      // The last row counts as full when it holds free_columns cells or when a single row exactly
      // holds all elements; OnSizeChanged then also reserves room for the add button.
      if (last_index == free_columns)
        m_last_row_full = true;
      else if(num == 1 && free_columns == m_collection.Count)  //there can only one row, yet the grid does not need to be full
        m_last_row_full = true;
      else
        m_last_row_full = false;

      m_current_items_in_full_row = free_columns;
      m_current_items_in_last_row = last_index;
      m_current_item_rows = gl.Rows.Count;
    }
    #endregion

    #region event handlers for resizing etc
    /// <summary>
    /// Rebuilds the grid when the width no longer suits the current column count. With 4 columns of
    /// 70 pixels and a partial last row, widths from 280 to 350 keep the layout and others rebuild
    /// it. With a full last row, any width other than exactly 280 + add_button_w rebuilds. In tree
    /// mode the tree width follows the panel.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
      //resize grid
      if (m_mode == IRhRdkThumbnailList_Modes.ModeGrid && Kind != RenderContentKind.EnvironmentBackground)
      {
        int w = Width;
        int item_w;
        int additional_w;
        int free_columns;

        if(m_grid_layout.Rows.Count == 0)
          return;
          item_w = m_thumbnailsize.Width + 4 + 2; 
          free_columns = m_current_items_in_full_row;
          additional_w = AddButtonLayout.AddButtonSize + 2;

          if (m_last_row_full)// we need thumbnail and  add button
          {
            if (Width < free_columns * item_w + additional_w)
              this.CreateUI();
          }
          else
          {
            if (Width < free_columns * item_w)
              this.CreateUI();
          }
          if (m_last_row_full)// we need thumbnail and  add button
          {
            if (Width > free_columns * item_w + additional_w)
              this.CreateUI();
          }
          else
          {
            if (Width > (free_columns + 1) * item_w)
              this.CreateUI();
          }
      }
      if (m_mode == IRhRdkThumbnailList_Modes.ModeTreeviewlist)
      {
        if (m_tree != null)
        {
          if (m_tree.Width != Width)
            m_tree.Width = Width;
        }
      }
      base.OnSizeChanged(e);
    }

    /// <summary>
    /// Handles a press on an Item. A press with the alternate button on an already selected item
    /// changes nothing and raises no event. Otherwise the pressed item is selected. The others are
    /// cleared unless the modifiers are exactly the select key (Control, or Application on Mac), in
    /// which case already selected items stay selected and are reported too. The resulting
    /// collection is raised in m_collection_items order.
    /// </summary>
    void OnItemMouseDown(object sender, MouseEventArgs e)
    {
      System.Collections.ObjectModel.ObservableCollection<InternalThumbData> collection = new System.Collections.ObjectModel.ObservableCollection<InternalThumbData>();
      Item item_selected = (Item)sender;
      if (item_selected != null)
      {
        if (item_selected.Selected && e.Buttons == MouseButtons.Alternate)
          return;
        for (int i = 0; i < m_collection_items.Count; i++)
        {
          var eto_item1 = (Item)m_collection_items[i];

          Item current = (Item)m_collection_items[i];
          InternalThumbData local_thumb_data = current.InternalThumbData;

          if (eto_item1 != null && item_selected.InternalThumbData.Id == eto_item1.InternalThumbData.Id)
          {
            eto_item1.Selected = true;
            local_thumb_data.Selected = true;
            collection.Add(local_thumb_data);
          }
          else
          {
            // The test is exact equality, so holding Shift together with the select key counts as
            // no select key and clears the other items.
            Keys modifiers = Keyboard.Modifiers;
            Keys select_key = Keys.Control;
            if (Rhino.Runtime.HostUtils.RunningOnWindows)
              select_key = Keys.Control;
            if (Rhino.Runtime.HostUtils.RunningOnOSX)
              select_key = Keys.Application;

            if (modifiers != select_key)
            {
              eto_item1.Selected = false;
              eto_item1.ChildSelected = false;
              local_thumb_data.Selected = false;
              local_thumb_data.ChildSelected = false;
            }
            else
            {
              if (local_thumb_data.Selected)
              {
                collection.Add(local_thumb_data);
              }
            }
          }
          eto_item1.Invalidate();
        }
      }
      ItemSelection(collection);
    }

    void OnMouseDoubleClick(object sender, MouseEventArgs e)
    {
    }
    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
    }

    void OnMouseDoubleClickShildSelectSimulate(MouseEventArgs e)
    {
      var pos = Mouse.Position;
      var localpos = m_grid_layout.PointFromScreen(pos);

      Item item = GetItemCliked(localpos);

      if (item != null)
        for (int i = 0; i < m_collection_items.Count; i++)
        {
          var eto_item1 = (Item)m_collection_items[i];
          if (item.InternalThumbData.Id == eto_item1.InternalThumbData.Id)
            eto_item1.ChildSelected = true;
          else
            if (!m_select_key_is_down)
              eto_item1.ChildSelected = false;
          eto_item1.Invalidate();
        }
    }
    /// <summary>
    /// Only a release with exactly Control held matters. The node test uses the full row width, so
    /// any row under the cursor counts as a hit on an item.
    /// </summary>
    void OnMouseUpTree(object sender, EventArgs e)
    {
      MouseEventArgs ee = (MouseEventArgs)e;
      if (Keyboard.Modifiers != Keys.Control)
        return;

      if (GetNodeAt(ee.Location, false) == null)
      {
        ControlClick(false);
        return;
      }
      ControlClick(true);
    }

    /// <summary>
    /// On Mac the press is marked handled before the base class sees it.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (Platform.IsMac)
        e.Handled = true;
      base.OnMouseDown(e);
    }

    /// <summary>
    /// A Control release over the grid or list reports a control click on empty space and resets
    /// the alternate-button flag.
    /// </summary>
    void OnGridOrListLayoutMouseUp(object sender, EventArgs e)
    {
      if (Keyboard.Modifiers == Keys.Control)
        ControlClick(false);

      m_alternate_layout_button = false;
    }
    /// <summary>
    /// On Mac, Control with any button counts as an alternate press, as does the alternate button
    /// itself; on other platforms only the alternate button counts.
    /// </summary>
    void OnGridOrListLayoutMouseDown(object sender, EventArgs e)
    {
      m_alternate_layout_button = false;
      if (Platform.IsMac)
      {
        if (Keyboard.Modifiers == Keys.Control)
          m_alternate_layout_button = true;
        if(Mouse.IsAnyButtonPressed(MouseButtons.Alternate))
        {
          m_alternate_layout_button = true;
          return;
        }
      }
      else
      {
        if (Mouse.IsAnyButtonPressed(MouseButtons.Alternate))
          m_alternate_layout_button = true;
      }
    }
    /// <summary>
    /// Reports a control click on empty space only when a preceding mouse-down set the flag, then
    /// clears it.
    /// </summary>
    void OnBottomLayoutMouseUp(object sender, EventArgs e)
    {
      if (m_alternate_layout_button)
        ControlClick(false);
      m_alternate_layout_button = false;
    }
    void OnBottomLayoutMouseDown(object sender, EventArgs e)
    {
      m_alternate_layout_button = false;
      if (Platform.IsMac)
      {
        if (Keyboard.Modifiers == Keys.Control)
          m_alternate_layout_button = true;
        if (Mouse.IsAnyButtonPressed(MouseButtons.Alternate))
        {
          m_alternate_layout_button = true;
          return;
        }
      }
      else
      {
        if (Mouse.IsAnyButtonPressed(MouseButtons.Alternate))
          m_alternate_layout_button = true;
      }
    }


    /// <summary>
    /// Hides any note hover state when the cursor leaves the view.
    /// </summary>
    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      RemoveMouseHoverItems();
    }

    /// <summary>
    /// In tree mode each move raises a hover event with the node under the cursor (null when the
    /// cursor is not over its name) and the cursor location.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      if (m_mode == IRhRdkThumbnailList_Modes.ModeTreeviewlist)
      {
        MouseHoverEventArgs ea = new MouseHoverEventArgs(GetNodeAt(e.Location), e.Location);
        OnMouseHoverHandler(this, ea);
      }
    }

    /// <summary>
    /// Maps a Y position to a visible row by dividing by RowHeight and then walks the roots,
    /// descending only into expanded ones. By default a hit also needs X within 2 * (16 + 4) + 20
    /// per depth level + the name width in 9 pt text. For example, Y 45 gives row 2; with root A
    /// expanded over a1 and a2, Find returns a2 at depth 1, which needs X below 60 + its text
    /// width.
    /// </summary>
    CustomTreeGridItem GetNodeAt(PointF pointf, bool bOnNameTextClick = true)
    {
      int h = m_tree.RowHeight;
      if (pointf.Y < 0)
        return null;
      if (pointf.Y > m_tree.Height)
        return null;
      if (pointf.X < 20 || pointf.X > m_tree.Width)
        return null;

      int Y_index = (int)pointf.Y / h;
      if (Y_index < 0)
        return null;

      int item_index = 0;
      foreach (CustomTreeGridItem item in m_tree_collection)
      {
        if (item_index == Y_index)
        {
          SizeF size = new SizeF();
          // The name is measured with a throwaway 1 by 1 bitmap graphics context, since no drawing
          // surface is at hand here.
          using (Graphics gfx = new Graphics(new Bitmap(1, 1, PixelFormat.Format32bppRgba)))
          {
            size = gfx.MeasureString(new Font(SystemFont.Default, 9f), item.Name);
          }

          if (bOnNameTextClick)
          {
            if (pointf.X < 2 * (16 + 4) + size.Width)
              return item;
            else
              return null;
          }
          else
            return item;
        }

        // When the row is not inside this expanded root, Find has already advanced item_index past
        // its visible descendants, so the next root is counted at the right row.
        int depth = 0;
        if (item.Expanded)
        {
          CustomTreeGridItem cgitem = Find(item, ref item_index, ref Y_index, ref depth);

          if (cgitem != null)
          {
            SizeF size = new SizeF();
            using (Graphics gfx = new Graphics(new Bitmap(1, 1, PixelFormat.Format32bppRgba)))
            {
              size = gfx.MeasureString(new Font(SystemFont.Default, 9f), cgitem.Name);
            }

            if (pointf.X < 2 * (16 + 4) + 20 * depth + size.Width)
              return cgitem;
            else
              return null;
          }
        }

        item_index++;
      }
      return null;
    }
    /// <summary>
    /// count advances once per visible child, and a match occurs when it reaches index. Children
    /// are visited only below expanded nodes, and depth grows each time a level is entered.
    /// </summary>
    public CustomTreeGridItem Find(CustomTreeGridItem node, ref int count, ref int index, ref int depth)
    {
      depth++;
      foreach (CustomTreeGridItem child in node.Children)
      {
        count++;
        if (count == index)
        {
          return child;
        }

        if (child.Expanded)
        {
          CustomTreeGridItem item = Find(child, ref count, ref index, ref depth);
          if (item != null)
            return item;
        }
      }
      return null;
    }

    /// <summary>
    /// Assumes one list row of thumbnail height + 6 per Item, plus one row for the drop-down add
    /// button. For example, 5 Items of 64-pixel previews in drop-down mode give 70 * 6 = 420.
    /// </summary>
    public int CalculatedHeigth()
    {
      int item_h = m_thumbnailsize.Height + 4 + 2;
      int n = m_collection_items.Count;
      if (DropDownUI)
        n++;

      return item_h * n;
    }

    /// <summary>
    /// m_collection_items is still null when no build has got past the Sizes.None check, so there
    /// is nothing to clear.
    /// </summary>
    void RemoveMouseHoverItems()
    {
      if (m_collection_items == null)
        return;

      for (int i = 0; i < m_collection_items.Count; i++)
      {
        Item item = (Item)m_collection_items[i];

        if (item.ShowNote == true)
        {
          item.ShowNote = false;
          item.HoverBackground = false;
          item.Invalidate();
        }
      }
    }
    /// <summary>
    /// Sets the select-key flag for Control on Windows and for Application elsewhere; OnKeyUp
    /// clears it for the same keys.
    /// </summary>
    void OnKeyDown(object sender, KeyEventArgs e)
    {
      if (!(Rhino.Runtime.HostUtils.RunningOnWindows))
      {
        if (e.Key == Keys.Application)
        {
          m_select_key_is_down = true;
          return;
        }
      }
      else
      {
        if (e.Key == Keys.Control)
        {
          m_select_key_is_down = true;
          return;
        }
      }
    }
    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      if (!(Rhino.Runtime.HostUtils.RunningOnWindows))
      {
        if (e.Key == Keys.Application)
        {
          m_select_key_is_down = true;
          return;
        }
      }
      else
      {
        if (e.Key == Keys.Control)
        {
          m_select_key_is_down = true;
          return;
        }
      }
    }
    protected override void OnKeyUp(KeyEventArgs e)
    {
      base.OnKeyUp(e);
      if (!(Rhino.Runtime.HostUtils.RunningOnWindows))
      {
        if (e.Key == Keys.Application)
        {
          m_select_key_is_down = false;
          return;
        }
      }
      else
      {
        if (e.Key == Keys.Control)
        {
          m_select_key_is_down = false;
          return;
        }
      }
    }

    /// <summary>
    /// In list mode the row is Y / (thumbnail height + 6), minus one for the drop-down add row, and
    /// the result is the nth top-level Item. For example, Y 150 with 64-pixel previews gives row 2,
    /// or row 1 in drop-down mode. In grid mode the row uses the first Item's height, and the
    /// column is X / (thumbnail width + 6), with null beyond the full-row count. Tree mode matches
    /// neither branch, so the result is null.
    /// </summary>
    Item GetItemCliked(PointF point)
    {
      int index = -1;
      bool skip_item_if_not_top_level = true;

      if (Mode == IRhRdkThumbnailList_Modes.ModeTreeviewlist)
        skip_item_if_not_top_level = false;
      if(m_mode == IRhRdkThumbnailList_Modes.ModeListviewlist)
      {
        float p = point.Y;
        int h = m_thumbnailsize.Height + 4 + 2;
          index = (int)p / h;
        if(DropDownUI)
          index--;
          if ((index < 0) || (index >= m_collection.Count))
            return null;

          if (!skip_item_if_not_top_level)
            return (Item)m_collection_items[index];
          else
          {
            int i = 0;
            foreach (Item item in m_collection_items)
            {
              if (item.InternalThumbData.Content.TopLevel)
              {
                if (i == index)
                  return item;
                i++;
              }
            }
          }
      }
      if (m_mode == IRhRdkThumbnailList_Modes.ModeGrid)
      {
        if(m_grid_layout.Rows.Count == 0)
          return null;
        int items_pr_row = m_current_items_in_full_row;
        float p = point.Y;
        int item_h = 0;
        if (m_collection_items.Count > 0)
              item_h = ((Item)m_collection_items[0]).Height;
        else
          return null;

          int row = (int)p / item_h ;

          float x = point.X;
          int item_w = m_thumbnailsize.Width + 4 + 2;
          int column = (int)x / item_w;

          if (column >= m_current_items_in_full_row)
            return null;
          // For example, with 4 items per row and 90-pixel items, the point (150, 100) gives row 1
          // and column 2, so index 6, which is the seventh top-level Item.
          index = row * items_pr_row + column;

          if ((index < 0) || (index >= m_collection.Count))
            return null;

          if (!skip_item_if_not_top_level)
            return (Item)m_collection_items[index];
          else
          {
            int i = 0;
            foreach (Item item in m_collection_items)
            {
              if (item.InternalThumbData.Content.TopLevel)
              {
                if (i == index)
                  return item;
                i++;
              }
            }
          }
      }
      return null;
    }
    #endregion
  }
  #endregion
}
