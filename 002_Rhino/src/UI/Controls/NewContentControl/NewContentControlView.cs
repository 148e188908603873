/*
 * Shows render content as a single clickable preview item that opens a drop-down list of contents,
 * and turns item clicks, right-clicks and image drags into its own events. CreateUI rebuilds the
 * whole layout from m_collection whenever a display property changes, fills m_collection_items
 * with the new Item controls and wires their mouse and ItemClicked handlers. Item actions arrive
 * in OnItemClick as property-name strings and are raised again as drag, edit or control-click
 * events. The drop-down is built anew on each opening, and dragging an image in it rotates that
 * content's preview appearance and regenerates a quick preview through the view model.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Rhino.ApplicationSettings;
using Rhino.UI;
using Rhino.UI.Controls.NewContentControlUI;
using Rhino.UI.Controls.Thumbnaillist;
using Rhino.UI.Controls.ThumbnailUI;
using Eto.Drawing;
using Eto.Forms;
using Label = Eto.Forms.Label;
using Color = System.Drawing.Color;
using Point = Eto.Drawing.Point;
using Rhino.Render;
using Rhino.Render.DataSources;
using MouseEventArgs = Eto.Forms.MouseEventArgs;

namespace Rhino.UI.Controls.NewContentControl
{
   internal class NewContentControlView : Panel
   {
      /// <summary>
      /// Source data; index 0 drives the single item CreateUI shows, and selection and id lookups
      /// scan it in order.
      /// </summary>
      private ObservableCollection<InternalThumbData> m_collection = new ObservableCollection<InternalThumbData>();
      private GridLayout m_grid_layout;
      private Eto.Forms.TableLayout m_table_layout;
      /// <summary>
      /// Item controls made by the last CreateUI, in creation order; SelectItem and UpdatePreview
      /// treat its positions as matching m_collection positions.
      /// </summary>
      private ArrayList m_collection_items;
      private bool m_show_labels = true;
      private bool m_show_units = true;
      /// <summary>
      /// Whether Control is held; while true, double-click and hover keep the marks on other items
      /// instead of clearing them.
      /// </summary>
      private bool m_control_is_down = false;
      private Size m_thumbnailsize;
      /// <summary>
      /// When set, Mode can only become Tree.
      /// </summary>
      private bool m_tree_mode_only = false;
      private Label m_varies_lb;
      private IRhRdkThumbnailList_Modes m_mode = IRhRdkThumbnailList_Modes.Icon;
      private RenderContentKind m_kind;
      private Rhino.Render.DataSources.Sizes m_size_mode;
      private NewContentControlDropDownList m_drop_down_list;
      private INewContentControlViewModel m_ncc;
      /// <summary>
      /// Pointer position at the previous drag event, so each Drag step rotates by the movement
      /// since the last one.
      /// </summary>
      private PointF m_ptMouse;
      /// <summary>
      /// Set on a Down and consumed by the first following Drag, so the view model's preview
      /// request is reset once per drag.
      /// </summary>
      private bool m_reset_preview_request = false;
      /// <summary>
      /// Decides the display only when the collection is empty; IsVaries overwrites it when the
      /// collection has one or more entries.
      /// </summary>
      private bool m_varies = false;
      private bool m_show_edit_button = false;

      public event ControlClickHandler OnControlClick;
      public delegate void ControlClickHandler(object sender, ControlClickEventArgs e);

      public event AddItemClickHandler OnAddItemClick;
      public delegate void AddItemClickHandler(object sender, System.EventArgs e);

      public event ItemImageDragHandler OnItemImageDrag;
      public delegate void ItemImageDragHandler(object sender, ItemDragEventArgs e);

      /// <summary>
      /// Raised for a drop-down selection, after the list has been closed.
      /// </summary>
      public event ItemSelectionHandler OnItemSelection;
      public delegate void ItemSelectionHandler(object sender, SelectionEventArgs e);

      public event ItemEditHandler OnItemEdit;
      public delegate void ItemEditHandler(object sender, ItemEditArgs e);

      public bool ShowEditButton
      {
         get
         {
            return m_show_edit_button;
         }
         set
         {
            m_show_edit_button = value;
            // Setters that change what the items show rebuild the whole layout at once; SizeMode,
            // Kind and ThumbnailSize only store the value for the next rebuild.
            CreateUI();
         }
      }

      public bool Varies
      {
         get
         {
            return m_varies;
         }
         set
         {
            m_varies = value;
            CreateUI();
         }
      }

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

      public IRhRdkThumbnailList_Modes Mode
      {
         get
         {
            return m_mode;
         }
         set
         {
            // Nothing is rebuilt when the value is unchanged; in tree-mode-only state any new
            // value becomes Tree, e.g. setting Icon still stores Tree and still rebuilds.
            if (value != m_mode)
            {
               if (m_tree_mode_only)
               {
                  m_mode = IRhRdkThumbnailList_Modes.Tree;
               }
               else
               {
                  m_mode = value;
               }
               CreateUI();
            }
         }
      }

      public RenderContentKind Kind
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

      public bool TreeModeOnly
      {
         set
         {
            // Only the mode field is forced; the layout is not rebuilt until CreateUI runs again.
            m_tree_mode_only = value;
            if (m_tree_mode_only)
            {
               m_mode = IRhRdkThumbnailList_Modes.Tree;
            }
         }
      }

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

      public INewContentControlViewModel ViewModel
      {
         set
         {
            m_ncc = value;
         }
      }

      private void AddItemClicked(object sender, PropertyChangedEventArgs e)
      {
         OnAddItemClick(this, new System.EventArgs());
      }

      private void ControlClick(bool bOnItem)
      {
         // Nothing is raised without a handler; bOnItem tells handlers whether the click hit an
         // item.
         if (OnControlClick == null)
            return;
         ControlClickEventArgs args = new ControlClickEventArgs(bOnItem);
         OnControlClick(this, args);
      }

      public NewContentControlView()
      {
         KeyDown += OnKeyDown;
      }

      /// <summary>
      /// Chains to the parameterless constructor so the key handler is attached before the view
      /// model is stored.
      /// </summary>
      public NewContentControlView(INewContentControlViewModel ncc) :this()
      {
         m_ncc = ncc;
      }

      private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         CreateUI();
      }

      public void SetPreviewSettings(ContentSettings cs)
      {
         Sizes size = cs.Size;
         Modes mode = cs.Mode;
         bool show_labels = cs.ShowLabels;
         bool show_units = cs.ShowUnits;
         // Fields are written directly, so unlike the rebuilding setters nothing is redrawn here;
         // CreateUI must run for the settings to show.
         m_size_mode = size;
         ThumbnailSize = cs.ThumbSize;
         m_mode = IRhRdkThumbnailList_Modes.Icon;
         m_show_labels = show_labels;
         m_show_units = show_units;
      }

      public void ShowUnits()
      {
         // Flips the flag and rebuilds, e.g. true becomes false.
         m_show_units = m_show_units ? false : true;
         CreateUI();
      }

      public void ShowLabels()
      {
         m_show_labels = m_show_labels ? false : true;
         CreateUI();
      }

      public InstanceIdArray GetSelected()
      {
         InstanceIdArray ids = new InstanceIdArray();
         // Ids are appended in collection order; an empty array comes back when nothing is
         // selected.
         foreach (InternalThumbData internalThumbData in m_collection)
         {
            if (internalThumbData.Selected == true)
               ids.Append(internalThumbData.Id);
         }
         return ids;
      }

      public void CloseDropDown()
      {
         // Does nothing without a list or while it is already closing, so repeated calls do not
         // close twice.
         if (m_drop_down_list != null)
         {
            if (!m_drop_down_list.IsClosing)
               m_drop_down_list.Close();
         }
      }

      private void ResetUI()
      {
         
      }

      /// <summary>
      /// Discards the previous layout and builds a new one, so earlier Item controls stop being
      /// shown; handlers are attached only to the new items.
      /// </summary>
      public void CreateUI()
      {
         ResetUI();
         // A new list object each time; GridLayout receives this same object and so sees the item
         // added below.
         m_collection_items = new ArrayList();
         m_table_layout = new Eto.Forms.TableLayout();
         m_table_layout.Spacing =new Size(0, 0);
         m_varies_lb = new Eto.Forms.Label { Text = "Varies", TextAlignment = TextAlignment.Center, VerticalAlignment = VerticalAlignment.Top };
         m_grid_layout = new GridLayout(m_collection, m_mode, m_thumbnailsize, m_collection_items);

         Item item1;
         // Three cases: more than one entry shows a varies placeholder, exactly one shows its
         // content, none shows an Add content placeholder; with zero entries the Varies property
         // decides between the last two.
         if (!IsVaries())
         {
            if (m_collection.Count > 0)
            {
               item1 = new Item()
               {
                  Mode = IRhRdkThumbnailList_Modes.Icon,
                  PreviewSize = m_thumbnailsize,
                  SizeMode = Rhino.Render.DataSources.Sizes.Large,
                  InternalThumbData = m_collection[0],
                  Text = m_collection[0].Name,
                  ShowLabel = false,
                  ShowUnit = false,
                  InUse = m_collection[0].InUse,
                  Selected = m_collection[0].Selected,
                  Previewimage = m_collection[0].Image.ToEto(),
                  ShowEditButton = m_show_edit_button,
                  ItemType = ItemType.SingleContent
               };
               item1.InitializeLayout();
               m_collection_items.Add(item1);
               // Content that is not top level still gets an Item in m_collection_items, but no
               // row, so nothing is displayed for it.
               if(m_collection[0].Content.TopLevel)
               {
                  m_grid_layout.Rows.Add(new Eto.Forms.TableRow((Item)m_collection_items[0]));
               }
               
            }
            else
            {
               item1 = new Item()
               {
                   Mode = IRhRdkThumbnailList_Modes.Icon,
                   PreviewSize = m_thumbnailsize,
                   SizeMode = Rhino.Render.DataSources.Sizes.Large,
                   InternalThumbData = null,
                   Text = "Add content",
                   ShowLabel = false,
                   ShowUnit = false,
                   InUse = false,
                   Selected = false,
                   Previewimage = null,
                   ItemType = ItemType.NoContentItem,
                   Kind = m_kind
                  };
               item1.InitializeLayout();
               m_collection_items.Add(item1);
               m_grid_layout.Rows.Add(new Eto.Forms.TableRow((Item)m_collection_items[0]));
            }
         }
         else
         {
            item1 = new Item()
            {
                Mode = IRhRdkThumbnailList_Modes.Icon,
                PreviewSize = m_thumbnailsize,
                SizeMode = Rhino.Render.DataSources.Sizes.Large,
                InternalThumbData = null,
                Text = "varies",
                ShowLabel = false,
                ShowUnit = false,
                InUse = false,
                Selected = false,
                Previewimage = null,
                ItemType = ItemType.VariesItem,
                Kind = m_kind
            };
            item1.InitializeLayout();
            m_collection_items.Add(item1);
            m_grid_layout.Rows.Add(new Eto.Forms.TableRow((Item)m_collection_items[0]));
         }

         // The grid becomes one row of the outer table.
         m_table_layout.Rows.Add((Eto.Forms.TableRow) m_grid_layout);
         //add dummy row at the end
         m_table_layout.Rows.Add((Eto.Forms.TableRow)null);
         base.Content = m_table_layout;

         if (m_collection_items.Count > 0)
         {
            // Handlers go on the freshly created items only; old items are dropped together with
            // their subscriptions.
            for (int index = 0; index < m_collection_items.Count; index++)
            {
               Eto.Forms.Control ctrl = (Item)m_collection_items[index];
               ctrl.MouseUp += OnItemMouseUp;
               ctrl.MouseDoubleClick += OnMouseDoubleClick;
            }

            for (int index = 0; index < m_collection_items.Count; index++)
            {
               ((Item)m_collection_items[index]).ItemClicked += OnItemClick;
            }
         }
      }

      bool IsVaries()
      {
         // Sets m_varies from the entry count: 2 or more gives true, exactly 1 gives false, 0
         // keeps the last value set through Varies.
         int count = 0;
         for (int i = 0; i < m_collection.Count; i++)
            count++;

         if (count > 1)
            m_varies = true;
         if (count == 1)
            m_varies = false;

         return m_varies;
      }

      public void SelectItem(Item item)
      {
         // Items without thumb data, such as the placeholders, are left alone; both the control
         // and its data are marked so GetSelected sees the selection.
         if (item != null && item.InternalThumbData != null)
         {
            item.Selected = true;
            item.InternalThumbData.Selected = true;
         }
      }

      public void SelectItem(int index)
      {
         if (index > -1 && index < m_collection.Count && index < m_collection_items.Count)
         {
            // Assumes items line up one-to-one with the collection; after CreateUI there is at
            // most one item, so indices without an item are ignored.
            Item item = (Item)m_collection_items[index];
            InternalThumbData data = m_collection[index];

            item.Selected = true;
            data.Selected = true;
         }
      }

      public void UpdatePreview(InternalThumbData data)
      {
         // Collection position is used as item position, so only entries that have a matching Item
         // are refreshed; placeholders are skipped by the SingleContent check.
         int index = m_collection.IndexOf(data);
         if (index > -1 && index < m_collection_items.Count)
         {
            Item item = (Item)m_collection_items[index];
            if (item.ItemType == ItemType.SingleContent)
            {
               item.IconImage.Image = data.Image.ToEto();
               item.IconImage.Invalidate();
            }
         }
      }

      public void UpdateDropDownPreview(InternalThumbData thumb_data)
      {
         if (m_drop_down_list != null)
         {
            m_drop_down_list.UpdateDropDownPreview(thumb_data);
         }
      }

      private void AddChild(Eto.Forms.TreeGridItem parent, InternalThumbData data)
      {
         // Walks the child tree depth first, adding one node per child under parent with a 16 by
         // 16 tree icon, the child's name and its id as Key; entries with null Children end the
         // recursion.
         if (data.Children != null)
         {
            foreach (InternalThumbData ch in data.Children)
            {
               System.Drawing.Bitmap bitmap;
               ch.Content.DynamicIcon(new System.Drawing.Size(16, 16), out bitmap, DynamicIconUsage.TreeControl);
               CustomTreeGridItem treenode = new CustomTreeGridItem { Image = bitmap.ToEto(), Name = ch.Name, Key = ch.Id.ToString() };
               parent.Children.Add(treenode);
               AddChild(treenode, ch);
            }
         }
      }

      private void ShowDropDownList()
      {
         // Screen point of the control's bottom-left corner, moved down one pixel so the list
         // opens just below it.
         PointF screenLocation = PointToScreen(new PointF(0, Height));
         screenLocation.Y = screenLocation.Y + 1;

         // A fresh list is built for every opening, so it reflects the current view model.
         CreateDropDownList();

         m_drop_down_list.Point = screenLocation;
         m_drop_down_list.Location = new Point(screenLocation);
         m_drop_down_list.Show();
      }

      public void ReCreateDropDownList()
      {
         // Queued on the UI thread and run later, so the list is replaced outside the current
         // call.
         Application.Instance.AsyncInvoke(() =>
         {
            CreateDropDownList();
         
         });
      }

      void CreateDropDownList()
      {
         if (m_drop_down_list != null)
         {
            // Detaches from the old list before replacing it so its events no longer reach this
            // view.
            m_drop_down_list.ThumbDropDownList.OnItemImageDrag -= DropDownItemImageDrag;
            m_drop_down_list.OnAddItem -= AddItemClick;
            m_drop_down_list.OnItemSelection -= OnDropDownItemSelection;
         }

         m_drop_down_list = new NewContentControlDropDownList(m_ncc);
         // Starts as wide as this control and 20 high; OnSizeChanged keeps the width in step.
         m_drop_down_list.Size = new Size(Width, 20);
         m_drop_down_list.Owner = ParentWindow;
         
         m_drop_down_list.ThumbDropDownList.OnItemImageDrag += DropDownItemImageDrag;
         m_drop_down_list.OnAddItem += AddItemClick;
         m_drop_down_list.OnItemSelection += OnDropDownItemSelection;
      }

      private void AddItemClick(object sender, System.EventArgs e)
      {
         if (OnAddItemClick == null)
            return;
         OnAddItemClick(this, new System.EventArgs());
      }

      private void OnDropDownItemSelection(object sender, SelectionEventArgs e)
      {
         // Selections are ignored without a view model; otherwise the list closes before
         // OnItemSelection is raised.
         if (m_ncc == null)
            return;

         CloseDropDown();

         OnItemSelection(this, e);
      }

      private void DropDownItemImageDrag(object sender, ItemDragEventArgs e)
      {
         if (e.Type == ItemDragType.Down)
         {
            // Down only records the start point and arms the one-time reset.
            m_ptMouse = e.Point;
            m_reset_preview_request = true;
            
         }

         if (e.Type == ItemDragType.Drag)
         {
            RenderContent rc = e.Item.InternalThumbData.Content;
            PreviewAppearance appearance = e.Item.InternalThumbData.PreviewAppearance;
         
            if (m_reset_preview_request)
            {
               m_reset_preview_request = false;
               m_ncc.ResetDropDownPreviewRequest(e.Item.InternalThumbData);
            }
            
            // Horizontal pointer movement drives X rotation and vertical drives Y, scaled by 0.05
            // per pixel, e.g. moving 20 pixels right adds 1.0 before ClampAngle wraps it.
            double new_value = appearance.RotationX() + ((e.Point.X - m_ptMouse.X) * 0.05);
            appearance.SetRotationX(ClampAngle(new_value));

            new_value = appearance.RotationY() + ((e.Point.Y - m_ptMouse.Y) * 0.05);
            appearance.SetRotationY(ClampAngle(new_value));
            
            // serial is passed by reference; the new image is applied only when the call leaves it
            // at 1.
            uint serial = 0;
            Bitmap bitmap = m_ncc.GenerateQuickContentPreview(rc, true, appearance, default(SceneServerDataUsage), 1, ref serial, m_ncc.DropDownThumbWidth, m_ncc.DropDownThumbHeigth).ToEto();
            if (serial == 1)
            {
               e.Item.IconImage.Image = bitmap;
               e.Item.Invalidate();
            }
            
            // Stores the current point so the next Drag measures from here.
            m_ptMouse = e.Point;
         }

         if (e.Type == ItemDragType.Up)
         {
            RenderContent content = e.Item.InternalThumbData.Content;
            PreviewAppearance appearance = e.Item.InternalThumbData.PreviewAppearance;
            // Without an appearance nothing is saved or re-rendered.
            if (appearance == null)
               return;

            // The final orientation is saved first, then the drop-down preview is rebuilt from it.
            m_ncc.SaveMetaData(appearance);
            m_ncc.CreateDropDownPreviewImage(e.Item.InternalThumbData);
         }
      }

      private double ClampAngle(double dAngle)
      {
         // Wraps into 0 to 2π (full is about 6.283): e.g. -0.5 becomes 5.783 and 7.0 becomes
         // 0.717; exactly 2π stays as it is.
         double full = 360.0 / 180 * Math.PI;
         while (dAngle < 0.0)
            dAngle = dAngle + full;
         while (dAngle > full)
            dAngle = dAngle - full;
         return dAngle;
      }

      private void OnItemClick(object sender, PropertyChangedEventArgs e)
      {
         // Item controls report actions through PropertyName strings; each recognised name maps to
         // one action and unknown names are ignored.
         if (e.PropertyName.CompareTo("NameLabelClick") == 0)
         {
            ShowDropDownList();
         }

         if (e.PropertyName.CompareTo("NoteImageClick") == 0)
         {
            ShowDropDownList();
         }

         if (e.PropertyName.CompareTo("OnImageAlternateButtonDown") == 0)
         {
            Item item = (Item)sender;
            if (item == null)
               return;
            if (OnItemImageDrag == null)
               return;

            // The drag position comes from the current mouse position converted into the item's
            // own coordinates, not from the event.
            PointF mouse = Mouse.Position;
            PointF pt = item.PointFromScreen(mouse);
            ItemDragEventArgs ev = new ItemDragEventArgs(item, ItemDragType.Down, pt);
            OnItemImageDrag(this, ev);
         }

         if (e.PropertyName.CompareTo("OnImageAlternateButtonDrag") == 0)
         {
            Item item = (Item)sender;
            if (item == null)
               return;
            if (OnItemImageDrag == null)
               return;

            PointF mouse = Mouse.Position;
            PointF pt = item.PointFromScreen(mouse);
            ItemDragEventArgs ev = new ItemDragEventArgs(item, ItemDragType.Drag, pt);
            OnItemImageDrag(this, ev);
         }

         if (e.PropertyName.CompareTo("OnImageAlternateButtonUp") == 0)
         {
            Item item = (Item)sender;
            if (item == null)
               return;
            if (OnItemImageDrag == null)
               return;

            PointF mouse = Mouse.Position;
            PointF pt = item.PointFromScreen(mouse);
            ItemDragEventArgs ev = new ItemDragEventArgs(item, ItemDragType.Up, pt);
            OnItemImageDrag(this, ev);
         }

         if (e.PropertyName.CompareTo("OnItemAlternateButtonUp") == 0)
         {
            // A right-button release on an item raises a control click with bOnItem true.
            ControlClick(true);
         }

         if(e.PropertyName.CompareTo("OnItemEditButtonup")==0)
         {
            Item item = (Item)sender;
            if (item == null)
               return;
            if (OnItemEdit == null)
               return;

            ItemEditArgs ev = new ItemEditArgs(item);
            OnItemEdit(this, ev);
         }
      }

      InternalThumbData GetInternalThumbDataById(Guid uuid)
      {
         // Returns the first entry with a matching id, or null when none matches.
         foreach (InternalThumbData data in m_collection)
         {
            if (data.Id == uuid)
               return data;
         }
         return null;
      }

      /**
       * Returns the Thumbnailthumb_data for the specified point..
       * returns null if no texture is found 
       */
      InternalThumbData ThumdDataFromPoint(PointF pointf)
      {
         Item item = GetItemCliked(pointf);
         if (item == null)
            return null;

         return item.InternalThumbData;
      }

      int GetNumberOfTopLevelContents()
      {
         int counter = 0;
         // Counts entries whose content is top level; each entry's Content is dereferenced, so it
         // must not be null.
         foreach (InternalThumbData data in m_collection)
         {
            if (data.Content.TopLevel)
               counter++;
         }
         return counter;
      }

      protected override void OnSizeChanged(System.EventArgs e)
      {
         // Keeps an open drop-down as wide as this control.
         if(m_drop_down_list!=null)
            m_drop_down_list.Width = Width;
      }

      private void OnItemMouseUp(object sender, MouseEventArgs e)
      {
         // A primary-button release on an item opens the drop-down.
         if (e.Buttons == MouseButtons.Primary)
         {
            ShowDropDownList();
         }
      }

      private void OnMouseDoubleClick(object sender, MouseEventArgs e)
      {
         PointF mouse = Mouse.Position;
         // The mouse is hit-tested in grid-layout coordinates; the item whose id matches gets
         // ChildSelected and the others lose it unless Control is held, so Control adds to the
         // marking.
         PointF pt = m_grid_layout.PointFromScreen(mouse);
         Item item = GetItemCliked(pt);

         if (item != null)
         {
            for (int i = 0; i < m_collection_items.Count; i++)
            {
               Item citem = (Item)m_collection_items[i];
               if (item.InternalThumbData.Id == citem.InternalThumbData.Id)
               {
                  citem.ChildSelected = true;
               }
               else if (!m_control_is_down)
               {
                  citem.ChildSelected = false;
               }

               citem.Invalidate();
            }
         }
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
         if (e.Buttons == MouseButtons.Alternate)
         {

            // Right-clicks on empty space in Icon or List mode, and every right-click in Tree
            // mode, raise a control click with bOnItem false; a hit on an item raises nothing
            // here.
            if (m_mode == IRhRdkThumbnailList_Modes.Icon || m_mode == IRhRdkThumbnailList_Modes.List)
            {
               PointF mouse = Mouse.Position;
               PointF pt = m_grid_layout.PointFromScreen(mouse);
               Item item = GetItemCliked(pt);

               if (item == null)
               {
                  ControlClick(false);
               }
            }

            if (m_mode == IRhRdkThumbnailList_Modes.Tree)
            {
               ControlClick(false);
            }
         }
         base.OnMouseUp(e);
      }

      protected override void OnMouseLeave(MouseEventArgs e)
      {
         base.OnMouseLeave(e);
      }

      protected override void OnMouseMove(MouseEventArgs e)
      {
         base.OnMouseMove(e);
      }

      void OnMouseHoverDisplayItems(PointF location)
      {
         // Highlights the hovered item by id the same way double-click marks items; when nothing
         // is under the point, notes and their highlights are cleared.
         Item item = GetItemCliked(location);
         if (item != null)
         {
            for (int i = 0; i < m_collection_items.Count; i++)
            {
               Item citem = (Item)m_collection_items[i];
               if (item.InternalThumbData.Id == citem.InternalThumbData.Id)
               {
                  citem.HoverBackground = true;
               }
               else if (!m_control_is_down)
               {
                  citem.HoverBackground = false;
               }
               citem.Invalidate();
            }
         }
         else
         {
            RemoveMouseHoverItems();
         }
      }

      private void RemoveMouseHoverItems()
      {
         for (int i = 0; i < m_collection_items.Count; i++)
         {
            Item citem = (Item)m_collection_items[i];
            // Only items showing a note are reset and repainted; others keep their hover
            // background.
            if (citem.ShowNote)
            {
               citem.ShowNote = false;
               citem.HoverBackground = false;
               citem.Invalidate();
            }
         }
      }

      private void OnKeyDown(object sender, KeyEventArgs e)
      {
         m_control_is_down = true;
      }
      protected override void OnKeyDown(KeyEventArgs e)
      {
         base.OnKeyDown(e);
         // Only the Control key changes the flag; its key up clears it again.
         if (e.Key == Keys.Control)
         {
            m_control_is_down = true;
         }
      }

      protected override void OnKeyUp(KeyEventArgs e)
      {
         base.OnKeyUp(e);
         if (e.Key == Keys.Control)
         {
            m_control_is_down = false;
         }
      }

      private Item GetItemCliked(PointF point)
      {
         int index = -1;
         bool tree_mode_only = true;
         

         if (m_mode == IRhRdkThumbnailList_Modes.Icon)
         {
            float height = ((point.Y)); //offset with the header size
            // Icon mode only: each row is taken as the thumbnail height plus 6 pixels, so with
            // height 64 a point at y 150 gives index 150 / 70 = 2; other modes return null.
            int item_size = m_thumbnailsize.Height + 4 + 2;
            index = ((int)height) / item_size;
            // Indices at or past the collection size return null.
            if (index < 0 || index >= m_collection.Count)
               return null;

            if (!tree_mode_only)
            {
               return (Item)m_collection_items[index];
            }

            // The index counts top-level items only: it returns the index-th item whose content is
            // top level, e.g. index 1 with items [top, child, top] gives the third item; null when
            // fewer exist.
            int counter = 0;
            foreach (Item item in m_collection_items)
            {
               if (item.InternalThumbData != null && item.InternalThumbData.Content.TopLevel)
               {
                  if (counter == index)
                     return item;
                  counter++;
               }
            }
         }
         return null;
      }
   }
}
