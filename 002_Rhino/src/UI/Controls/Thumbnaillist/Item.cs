/*
 * Shows one entry of a thumbnail list as an Eto panel, in either list or grid mode, with an icon
 * image, a name label, unit text, a note icon, an optional edit button and four borders that draw
 * selection. The full constructor stores its settings in fields and then calls InitializeLayout,
 * which builds nested TableLayouts whose shape depends on the mode and on ItemType (content items,
 * an add button, or a "no content" / "varies" placeholder). The property setters afterwards push
 * changes into the child controls that already exist, and they check for null because some
 * children are only built for certain modes and item types. Mouse events from the image, name,
 * note icon, edit button and add button all end up in ItemClicked, whose PropertyName is a string
 * that names the action.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using System.ComponentModel;
using Rhino.Render.DataSources;
using Rhino.Render;
using System.Runtime.CompilerServices;

namespace Rhino.UI.Controls.Thumbnaillist
{
  class Item : Panel
  {
    /// <summary>
    /// Only InitializeLayout reads this, so it must be set before that method runs. The full
    /// constructor calls InitializeLayout directly, so an item built that way is laid out with this
    /// still false.
    /// </summary>
    public bool ScalableGridItem
    {
      get { return m_scalable_grid_item; }
      set
      {
        if (value != m_scalable_grid_item) m_scalable_grid_item = value;
      }
    }

    /// <summary>
    /// Both heights come from the border controls, which are only created in InitializeLayout, so
    /// reading them before that throws a NullReferenceException.
    /// </summary>
    public int TopBorderHeigth
    {
      get { return m_border_top.Height; }
    }

    public int BottomBorderHeigth
    {
      get { return m_border_bottom.Height; }
    }

    /// <summary>
    /// Only read when the "(click to assign ...)" placeholder text is built, where its name is
    /// lowercased. The full constructor never sets it, so it keeps its default unless it is
    /// assigned before InitializeLayout.
    /// </summary>
    public Rhino.Render.RenderContentKind Kind
    {
      get { return m_kind; }
      set
      {
        if (value != m_kind) m_kind = value;
      }
    }

    /// <summary>
    /// Chooses which layout InitializeLayout builds and which mouse handlers it hooks. Changing it
    /// later stores the value but does not rebuild anything.
    /// </summary>
    public ItemType ItemType
    {
      get { return m_item_type; }
      set
      {
        if (value != m_item_type) m_item_type = value;
      }
    }

    public bool ShowEditButton
    {
      get { return m_show_edit_button; }
      set
      {
        if (value != m_show_edit_button) m_show_edit_button = value;
      }
    }

    /// <summary>
    /// Null for AddButtonItem, NoContentItem and VariesItem, because only the other item types
    /// create an image.
    /// </summary>
    public IconImage IconImage
    {
      get { return m_image; }
    }
    
    public Rhino.UI.Controls.ThumbnailUI.InternalThumbData InternalThumbData
    {
      get
      {
        return m_thumb_data;
      }

      set
      {
        if (value != m_thumb_data) m_thumb_data = value;
      }
    }

    /// <summary>
    /// The tooltip is only replaced when it is already non-null. InitializeLayout sets it to the
    /// name for content item types.
    /// </summary>
    public string Text
    {
      get { return m_name; }
      set
      {
        if (value != m_name)
        {
          m_name = value;
          if(m_name_text != null) m_name_text.Text = value;
          if(ToolTip != null) ToolTip = value;
        }
      }
    }

    /// <summary>
    /// Forwards the flag to the image when one exists. The list-mode corners are refreshed
    /// separately, by UpdateMarkers.
    /// </summary>
    public bool InUse
    {
      get { return m_in_use; }
      set
      {
        if (value != m_in_use)
        {
          m_in_use = value;
          if (m_image != null)
            m_image.InUse = value;
        }
      }
    }

    public Label NameLabel
    {
      get { return m_name_text; }
    }

    /// <summary>
    /// The unit label's visibility always follows this value. The image only draws units in grid
    /// mode; the list-mode corners received the flag only when they were constructed.
    /// </summary>
    public bool ShowUnit
    {
      get { return m_show_unit; }
      set
      {
        if (value != m_show_unit)
        {
          m_show_unit = value;
          if (m_unit_text != null) m_unit_text.Visible = value;

          if (ThumbnailUI.IRhRdkThumbnailList_Modes.THUMBNAIL_GRID == m_mode)
            if (m_image != null) m_image.DrawUnits = value;
        }
      }
    }

    /// <summary>
    /// Only toggles the label's visibility. In grid mode the name row is added to the layout only
    /// if this was true when InitializeLayout ran.
    /// </summary>
    public bool ShowLabel
    {
      get { return m_show_label; }
      set
      {
        if (value != m_show_label)
        {
          m_show_label = value;
          if (m_name_text != null) m_name_text.Visible = value;
        }
      }
    }

    /// <summary>
    /// InitializeLayout writes the placeholder "1 unit" into the label and the image without
    /// touching m_unit, so this returns null until it is assigned.
    /// </summary>
    public string Unit
    {
      get { return m_unit; }
      set
      {
        if (value != m_unit)
        {
          m_unit = value;
          if (m_unit_text != null) m_unit_text.Text = value;
          if (m_image != null) m_image.UnitText = value;
        }
      }
    }

    /// <summary>
    /// Routes through SetSelected so that all four borders repaint with the new state.
    /// </summary>
    public bool Selected
    {
      get { return m_selected; }
      set
      {
        if (value != m_selected) SetSelected(value);
      }
    }

    /// <summary>
    /// Each existing border gets the flag and is invalidated before the field is stored. Borders
    /// built later copy m_child_selected in InitializeLayout.
    /// </summary>
    public bool ChildSelected
    {
      get { return m_child_selected; }
      set
      {
        if (value != m_child_selected)
        {
          if (m_border_top != null)
          {
            m_border_top.ChildSelected = value;
            m_border_top.Invalidate();
          }

          if (m_border_bottom != null)
          {
            m_border_bottom.ChildSelected = value;
            m_border_bottom.Invalidate();
          }

          if (m_border_right != null)
          {
            m_border_right.ChildSelected = value;
            m_border_right.Invalidate();
          }

          if (m_border_left != null)
          {
            m_border_left.ChildSelected = value;
            m_border_left.Invalidate();
          }

          m_child_selected = value;
        }
      }
    }

    /// <summary>
    /// Reports false, and ignores writes, when no note icon was built, which is the case for the
    /// add, no-content and varies item types.
    /// </summary>
    public bool ShowNote
    {
      get
      {
        if (m_note_image == null) return false;
        return m_note_image.Visible;
      }
      set
      {
        if (m_note_image == null)
          return;

        if (value != m_note_image.Visible)
        {
          if (ShowNote && !ShowLabel)
            m_image.DrawNote = true;
          else
            m_image.DrawNote = false;

          // The visibility change is wrapped in SuspendLayout/ResumeLayout so the surrounding
          // tables lay out once afterwards; the icon is then repainted.
          SuspendLayout();
          m_note_image.Visible = value;
          ResumeLayout();
          m_note_image.Invalidate();
        }
      }
    }

    /// <summary>
    /// Driven by mouse enter and leave. List mode tints the name area and the right-hand table,
    /// while grid mode tints only the name label, with AliceBlue on hover and White otherwise.
    /// </summary>
    public bool HoverBackground
    {
      get
      {
        return m_hover_background;
      }

      set
      {
        if (value != m_hover_background)
        {
          m_hover_background = value;

          SuspendLayout();
          if (ThumbnailUI.IRhRdkThumbnailList_Modes.THUMBNAIL_LIST == m_mode)
          {
            // These early returns resume layout before leaving when a part is missing.
            if (m_name_layout == null) { ResumeLayout(); return; }
            if (m_table == null) { ResumeLayout(); return; }
            if (m_hover_background)
            {
              m_name_layout.BackgroundColor = Eto.Drawing.Colors.AliceBlue;
              m_table.BackgroundColor = Eto.Drawing.Colors.AliceBlue;
            }
            else
            {
              m_name_layout.BackgroundColor = Eto.Drawing.Colors.White;
              m_table.BackgroundColor = Eto.Drawing.Colors.White;
            }
          }

          if (ThumbnailUI.IRhRdkThumbnailList_Modes.THUMBNAIL_GRID == m_mode)
          {
            if (m_name_text == null) { ResumeLayout(); return; }
            if (m_hover_background)
            {
              m_name_text.BackgroundColor = Eto.Drawing.Colors.AliceBlue;
            }
            else
            {
              m_name_text.BackgroundColor = Eto.Drawing.Colors.White;
            }
          }
          ResumeLayout();
        }
      }
    }

    /// <summary>
    /// Write-only setters that only store the value. They take effect only the next time
    /// InitializeLayout runs.
    /// </summary>
    public ThumbnailUI.IRhRdkThumbnailList_Modes Mode
    {
      set
      {
        m_mode = value;
      }
    }

    public Sizes SizeMode
    {
      set
      {
        m_size_mode = value;
      }
    }

    public Bitmap Previewimage 
    {
      set
      {
        m_bit_map = value;
      }
    }

    /// <summary>
    /// Sets the image size and the size given to the borders and list corners, and it also sets
    /// heights (and, in grid, widths) through GetImageSize.
    /// </summary>
    public Size PreviewSize 
    {
      set
      {
        m_size = value;
      }
    }

    /// <summary>
    /// PropertyName carries the action, for example "NoteImageClick", "NameLabelClick" or
    /// "OnItemAlternateButtonUp".
    /// </summary>
    public event PropertyChangedEventHandler ItemClicked;

    /// <summary>
    /// Builds no layout. Content item types read m_thumb_data in InitializeLayout, so
    /// InternalThumbData (and PreviewSize) must be set before it is called.
    /// </summary>
    public Item()
    {
      m_control_click = true;
      ItemType = ItemType.Normal;
    }

    /// <summary>
    /// Stores every setting first, because InitializeLayout reads them all, and then builds the
    /// layout at once. m_control_click starts true so that alternate-button releases are reported.
    /// </summary>
    public Item(ThumbnailUI.IRhRdkThumbnailList_Modes m, Size s, Sizes size_mode, ThumbnailUI.InternalThumbData thumb_data, string name, bool showLabel, bool showUnit, bool inUse, bool bSelected, System.Drawing.Bitmap bitmap = null, ItemType item_type = ItemType.Normal, bool bShowEditButton = false)
    {
      m_thumb_data = thumb_data;
      m_mode = m;
      m_size = s;
      m_size_mode = size_mode;
      m_name = name;
      m_in_use = inUse;
      m_show_label = showLabel;
      m_show_unit = showUnit;

      m_bit_map = bitmap.ToEto();

      m_control_click = true;
      m_selected = bSelected;
      m_show_edit_button = bShowEditButton;

      // Must be assigned before InitializeLayout, because every branch in that method depends on
      // it.
      ItemType = item_type;

      InitializeLayout();
    }

    /// <summary>
    /// The result is always main = [top border] / [sl] / [bottom border], where sl = [left border |
    /// content | right border]. The content is m_image_text_layout for content items,
    /// m_add_button_table for the add button, or m_no_content_layout for the placeholders.
    /// </summary>
    public void InitializeLayout()
    {
      main = new TableLayout();
      main.Padding = 0;
      main.Spacing = new Size(0, 0);

      sl = new TableLayout();

      m_image_text_layout = new TableLayout();

      // Every item type other than the add, no-content and varies types gets the image, the name
      // and unit labels and the note icon.
      if (m_item_type != ItemType.AddButtonItem && m_item_type != ItemType.NoContentItem && m_item_type != ItemType.VariesItem)
      {
        m_image = new IconImage(m_mode);
        SetImageSize();
        m_image.InUseColor = m_thumb_data.InUseColor;
        // A placeholder unit string, which the Unit setter replaces later.
        m_image.UnitText = "1 unit";
        m_image.InUse = m_in_use;
        if (ThumbnailUI.IRhRdkThumbnailList_Modes.THUMBNAIL_GRID == m_mode)
        {
          m_image.DrawUnits = m_show_unit;          
        }
        m_name_text = new Label { Text = m_name, Wrap = WrapMode.None };
        m_unit_text = new Label();
        m_unit_text.Text = "1 unit";
        m_unit_text.TextAlignment = TextAlignment.Right;
        m_unit_text.VerticalAlignment = VerticalAlignment.Bottom;
        m_note_image = new ImageView();
        m_note_image.BackgroundColor = Colors.White;

        // The note icon's pixel size depends on the size mode: Scalable gives 8, Fixed gives 12,
        // and Specified or any other mode gives 15.
        int image_dim = 15;
        if (m_size_mode == Sizes.Scalable) image_dim = 8;
        if (m_size_mode == Sizes.Fixed ) image_dim = 12;
        if (m_size_mode == Sizes.Specified) image_dim = 15;
        m_note_image.Image = new Bitmap(Eto.Drawing.Bitmap.FromResource("Rhino.UI.Resources.content_tags.ico"), image_dim, image_dim, ImageInterpolation.Default);
        m_note_image.Visible = false;

        ImageView test = new ImageView();
        test.BackgroundColor = Colors.White;
        test.Image = new Bitmap(Eto.Drawing.Bitmap.FromResource("Rhino.UI.Resources.underline@2x.png"), 25, 25, ImageInterpolation.Default);
      }

      // The list row is laid out as image | name area (stretching) | right table. The right table
      // stacks the top corner, a middle row and the bottom corner.
      if (ThumbnailUI.IRhRdkThumbnailList_Modes.THUMBNAIL_LIST == m_mode && m_item_type != ItemType.AddButtonItem && m_item_type != ItemType.NoContentItem && m_item_type != ItemType.VariesItem)
      {
        m_table = new TableLayout();
        m_table.Spacing = new Size(8, 0);

        m_list_right_top_corner = new Corner(CornerType.TopRight, m_size, m_show_unit, m_unit_text.Text, m_in_use, m_thumb_data.InUseColor);

        TableRow t1 = new TableRow { ScaleHeight = false, Cells =
        {
            new TableCell (m_list_right_top_corner,false)
        }};

        ImageView t2 = m_note_image;

        TableCell t3;
        // The middle cell holds a drop-down arrow for SingleContent, the note icon for other
        // types, and no cell at all for DropDownItem.
        if (ItemType == ItemType.SingleContent)
        {
          t3 = new TableCell(new DropDownListArrow(), false);
        }
        else
        {
          t3 = new TableCell(t2, false);
        }
        if (ItemType == ItemType.DropDownItem) t3 = null;

        // The 16x16 pencil icon takes the left cell of the middle row; without it, that cell is an
        // empty stretching one.
        if (m_show_edit_button)
        {
          m_edit_btn = new ImageView();
          m_edit_btn.Image = new Bitmap(Eto.Drawing.Bitmap.FromResource("Rhino.UI.Resources.pencil.ico"), 16, 16, ImageInterpolation.Default);
        }
        else
        {
          m_edit_btn = null;
        }

        TableRow t4 = new TableRow();
        if (m_show_edit_button)
        {
          t4 = new TableRow(new TableCell[] { new TableCell(m_edit_btn, false), t3, new TableCell(null, true) }); ;
        }
        else
        {
          t4 = new TableRow(new TableCell[] { new TableCell(null, true), t3, new TableCell(null, true) }); ;
        }

        // Only this middle row scales in height, so the two corners keep their own heights at the
        // top and bottom.
        TableRow t5 = new TableRow { 
          ScaleHeight = true, Cells = { new TableLayout { Spacing = new Size(10, 0), Rows = { t4 } } } };

        m_list_right_bottom_corner = new Corner(CornerType.BottomRight, m_size, m_show_unit, m_unit_text.Text, m_in_use, m_thumb_data.InUseColor);

        TableRow t6 = new TableRow { ScaleHeight = false, Cells = { new TableCell(m_list_right_bottom_corner, false) } };

        m_table.Rows.Add(t1);
        m_table.Rows.Add(t5);
        m_table.Rows.Add(t6);

        // The null rows above and below the name center it vertically. The 15-wide empty labels on
        // each side pad it horizontally.
        m_name_layout = new TableLayout();
        TableLayout namelayout_inner = new TableLayout();
        namelayout_inner.Rows.Add(null);
        namelayout_inner.Rows.Add(new TableRow { Cells = { new TableCell(m_name_text, true) } });
        namelayout_inner.Rows.Add(null);

        m_name_layout.Rows.Add( new TableRow(new TableCell( new Label { Width = 15 }, false),
          new TableCell(namelayout_inner, true),new TableCell(new Label { Width = 15 }, false)));
        
        m_image_text_layout.Rows.Add(new TableRow(m_image, new TableCell(m_name_layout, true),
           new TableCell(m_table, false)));
        // Matches the image height, so the name area fills the row beside the image.
        m_name_layout.Height = GetImageSize().Height;
      }

      // Grid mode puts the image in the first row. Unless the size mode is Scalable, a second row
      // holds the name (width fixed to the image width when ScalableGridItem is false) and the
      // note icon.
      if(ThumbnailUI.IRhRdkThumbnailList_Modes.THUMBNAIL_GRID==m_mode)
      {
        TableRow r = new TableRow();
        r.Cells.Add(m_image);
        if (ScalableGridItem) r.ScaleHeight = true;
        m_image_text_layout.Rows.Add(r);

       
        if (m_size_mode != Sizes.Scalable)
        {
          Size image_size = GetImageSize();

          if (!ScalableGridItem)
            m_name_text.Width = image_size.Width;

          m_name_text.Wrap = WrapMode.None;

          TableLayout tbl = new TableLayout();
          tbl.Spacing = new Size(0, 0);
          TableRow name_row = new TableRow
          {
            ScaleHeight = false,
            Cells =
              {
                new TableCell(m_name_text, true), new TableCell(m_note_image, false)
              }
          };
          if (ShowLabel)
            tbl.Rows.Add(name_row);

          m_image_text_layout.Rows.Add(tbl);
          if (!ScalableGridItem)
            tbl.Width = GetImageSize().Width;
        }
        m_name_text.TextAlignment = TextAlignment.Center;
        m_name_text.VerticalAlignment = VerticalAlignment.Center;
      }

      // Clicks on the AddButtonLayout are passed on through AddButtonClicked to
      // OnAddButtonClicked, with this item as the sender.
      if (ThumbnailUI.IRhRdkThumbnailList_Modes.THUMBNAIL_LIST == m_mode && m_item_type == ItemType.AddButtonItem)
      {
          m_add_button = new AddButtonLayout();
          m_add_button.AddButtonClicked += new PropertyChangedEventHandler(AddButtonClicked);
          m_add_button_table = new TableLayout();

          m_add_button_table.Rows.Add(new TableRow(new TableCell(m_add_button)));
      }

      // The placeholder row is [empty | centered text | drop-down arrow | empty], with null rows
      // above and below to center it vertically. Its height is set to the preview height.
      if(ThumbnailUI.IRhRdkThumbnailList_Modes.THUMBNAIL_LIST == m_mode)
        if (m_item_type == ItemType.NoContentItem || m_item_type == ItemType.VariesItem)
        {
          string label_text = "";
          if (m_item_type == ItemType.NoContentItem)
             label_text ="(click to assign "+m_kind.ToString().ToLower()+")";
          if (m_item_type == ItemType.VariesItem)
            label_text = "(Varies)";

          Label l1 = new Label { Text = label_text,
          VerticalAlignment=VerticalAlignment.Center, TextAlignment =TextAlignment.Center};

          m_no_content_layout = new TableLayout { Spacing = new Size(10, 0) };
          m_no_content_layout.Rows.Add(null);
          m_no_content_layout.Rows.Add(new TableRow(new TableCell(null, false), 
                new TableCell(l1, true), new TableCell(new DropDownListArrow(), false), new TableCell(null, false)));
          m_no_content_layout.Rows.Add(null);
          m_no_content_layout.Height = GetImageSize().Height;
        }

      // Borders are built for every mode and item type, and all of them share the preview size.
      m_border_top = new Border(BorderType.Top, m_size);
      m_border_bottom = new Border(BorderType.Bottom, m_size);
      m_border_left = new Border(BorderType.Left, m_size);
      m_border_right = new Border(BorderType.Right, m_size);

      m_border_top.ChildSelected = m_child_selected;
      m_border_bottom.ChildSelected = m_child_selected;
      m_border_right.ChildSelected = m_child_selected;
      m_border_left.ChildSelected = m_child_selected;

      if (m_mode == ThumbnailUI.IRhRdkThumbnailList_Modes.THUMBNAIL_LIST)
      {
        if (m_item_type != ItemType.AddButtonItem && m_item_type != ItemType.NoContentItem && m_item_type != ItemType.VariesItem)
        {
          sl.Rows.Add(new TableRow(new TableCell(m_border_left, false), new TableCell(m_image_text_layout, true), new TableCell(m_border_right, false)));

          main.Rows.Add(new TableRow(m_border_top));
          main.Rows.Add(new TableRow(sl));
          main.Rows.Add(new TableRow(m_border_bottom));
        }

        if (m_item_type == ItemType.AddButtonItem)
        {
          sl.Rows.Add(new TableRow(new TableCell(m_border_left, false), new TableCell(m_add_button_table, true), new TableCell(m_border_right, false)));

          main.Rows.Add(new TableRow(m_border_top));
          main.Rows.Add(new TableRow(sl));
          main.Rows.Add(new TableRow(m_border_bottom));
        }

        if (m_item_type == ItemType.NoContentItem || m_item_type == ItemType.VariesItem)
        {
          sl.Rows.Add(new TableRow(new TableCell(m_border_left, false), new TableCell(m_no_content_layout, true), new TableCell(m_border_right, false)));

          main.Rows.Add(new TableRow(m_border_top));
          main.Rows.Add(new TableRow(sl));
          main.Rows.Add(new TableRow(m_border_bottom));
        }
      }

      // Without scaling, the trailing null cells in the border rows take up the extra width, so
      // the top and bottom borders keep their own width. With ScalableGridItem, the content cell
      // and the middle row stretch instead.
      if (m_mode == ThumbnailUI.IRhRdkThumbnailList_Modes.THUMBNAIL_GRID)
      {
        if(!ScalableGridItem)
        {
          sl.Rows.Add(new TableRow(m_border_left, m_image_text_layout, m_border_right));
          main.Rows.Add(new TableRow(new TableCell(m_border_top,false), null));
          main.Rows.Add(new TableRow(sl));
          main.Rows.Add(new TableRow(new TableCell(m_border_bottom,false),null));
        }
        else
        {
          sl.Rows.Add(new TableRow(new TableCell(m_border_left, false), new TableCell(m_image_text_layout, true), new TableCell(m_border_right, false)));
          main.Rows.Add(new TableRow(m_border_top));
          TableRow main_row = new TableRow();
          main_row.ScaleHeight = true;
          main_row.Cells.Add(sl);
          main.Rows.Add(main_row);
          main.Rows.Add(new TableRow(m_border_bottom));
        }
      }

      // White backgrounds here match the White that HoverBackground restores when the pointer
      // leaves.
      if (m_no_content_layout != null) m_no_content_layout.BackgroundColor = Colors.White;
      if (m_add_button_table != null) m_add_button_table.BackgroundColor = Colors.White;
      if (m_image_text_layout != null) m_image_text_layout.BackgroundColor = Colors.White;

      Content = main;

      // Setting the tooltip here is what lets the Text setter update it later. SetSelected then
      // pushes the initial selection to the borders that were just built.
      if (m_item_type != ItemType.AddButtonItem && m_item_type != ItemType.NoContentItem && m_item_type != ItemType.VariesItem)
      {
        this.ToolTip = m_name;

        m_image.NoteImageClicked += NoteImageGridClick;
        if (ItemType == ItemType.Normal)
        {
          m_note_image.MouseUp += NoteImageClick;
          m_name_text.MouseUp += NameLabelClick;
        }
        SetSelected(m_selected);       
      }

      // Right-button releases and double clicks on the image, name area and right table all go
      // through the private handlers, so each of them reports as the item itself.
      if (m_item_type != ItemType.AddButtonItem && m_item_type != ItemType.NoContentItem && m_item_type != ItemType.VariesItem)
      {
        m_image.MouseUp += OnMouseUp;
        m_image.MouseDoubleClick += OnMouseDoubleClick;
        if (m_name_layout != null)
        {
          m_name_layout.MouseUp += OnMouseUp;
          m_name_layout.MouseDoubleClick += OnMouseDoubleClick;
        }
        if (m_table != null)
        {
          m_table.MouseUp += OnMouseUp;
          m_table.MouseDoubleClick += OnMouseDoubleClick;
        }
        if (m_edit_btn != null)
        {
          m_edit_btn.MouseUp += new EventHandler<MouseEventArgs>(OnEditButtonUp);
        }
      }
    }

    /// <summary>
    /// Copies InUse and InUseColor from the thumb data into the image and, in list mode, into both
    /// right-hand corners, then repaints them. Call it after the thumb data has changed.
    /// </summary>
    public void UpdateMarkers()
    {
      if (m_item_type != ItemType.NoContentItem && m_item_type != ItemType.VariesItem)
      {
        this.IconImage.InUse = m_thumb_data.InUse;
        this.IconImage.InUseColor = m_thumb_data.InUseColor;

        if (ThumbnailUI.IRhRdkThumbnailList_Modes.THUMBNAIL_GRID == m_mode)
        {
          IconImage.Invalidate();
        }
        if (ThumbnailUI.IRhRdkThumbnailList_Modes.THUMBNAIL_LIST == m_mode)
        {
          m_list_right_top_corner.InUse = m_thumb_data.InUse;
          m_list_right_top_corner.InUseColors = m_thumb_data.InUseColor;

          m_list_right_bottom_corner.InUse = m_thumb_data.InUse;
          m_list_right_bottom_corner.InUseColors = m_thumb_data.InUseColor;

          m_list_right_top_corner.Invalidate();
          m_list_right_bottom_corner.Invalidate();

          IconImage.Invalidate();
        }
      }
    }

    void AddButtonClicked(object sender, PropertyChangedEventArgs e)
    {
      OnAddButtonClicked(this, e);
    }

    public event PropertyChangedEventHandler OnAddButtonClicked;

    /// <summary>
    /// Stores the state first and then updates each border that exists, so calling this before the
    /// borders are created is harmless.
    /// </summary>
    void SetSelected(bool bSelected)
    {
      m_selected = bSelected;
      if (m_border_top != null)
      {
        m_border_top.Selected = bSelected;
        m_border_top.Invalidate();
      }

      if (m_border_bottom != null)
      {
        m_border_bottom.Selected = bSelected;
        m_border_bottom.Invalidate();
      }

      if (m_border_right != null)
      {
        m_border_right.Selected = bSelected;
        m_border_right.Invalidate();
      }

      if (m_border_left != null)
      {
        m_border_left.Selected = bSelected;
        m_border_left.Invalidate();
      }
    }

    /// <summary>
    /// Turns the image's named notifications into ItemClicked events. Between the "Drag" and "Up"
    /// notifications m_control_click is false, which makes the private OnMouseUp skip its
    /// alternate-button report.
    /// </summary>
    void NoteImageGridClick(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName.CompareTo("OnImageAlternateButtonDown") == 0)
      {
        OnItemClicked("OnImageAlternateButtonDown");
      }
      if (e.PropertyName.CompareTo("OnImageAlternateButtonDrag") == 0)
      {
        m_control_click = false;
        OnItemClicked("OnImageAlternateButtonDrag");
      }
      if (e.PropertyName.CompareTo("OnImageAlternateButtonUp") == 0)
      {
        m_control_click = true;
        OnItemClicked("OnImageAlternateButtonUp");
      }
      if (e.PropertyName.CompareTo("NoteImageClick") == 0)
      {
        OnItemClicked("NoteImageClick");
      }
    }

    void NoteImageClick(object sender,MouseEventArgs e)
    {
      OnItemClicked("NoteImageClick");
    }

    /// <summary>
    /// m_was_selected is captured in OnMouseDown, so a primary click on an item that was not
    /// already selected when pressed is not reported.
    /// </summary>
    void NameLabelClick(object sender, MouseEventArgs e)
    {
      if (e.Buttons == MouseButtons.Primary && m_was_selected)
      {
        OnItemClicked("NameLabelClick");
      }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
    }

    /// <summary>
    /// Records whether the item was selected at press time, for NameLabelClick to read on release.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (Selected)
        m_was_selected = true;
      else
        m_was_selected = false;

      base.OnMouseDown(e);
    }

    /// <summary>
    /// Neither enter nor leave calls the base handler. Each only toggles the note icon and the
    /// hover tint.
    /// </summary>
    protected override void OnMouseEnter(MouseEventArgs e)
    {
      ShowNote = true;
      HoverBackground = true;
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      ShowNote = false;
      HoverBackground = false;
    }

    /// <summary>
    /// Reports "OnAddItemClicked" only for AddButtonItem; the other two conditions always hold once
    /// the first one does.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (m_item_type == ItemType.AddButtonItem && m_item_type != ItemType.NoContentItem && m_item_type != ItemType.VariesItem)
      {
        OnItemClicked("OnAddItemClicked");
      }
    }

    /// <summary>
    /// Marks the event handled before reporting "OnItemEditButtonup".
    /// </summary>
    void OnEditButtonUp(object sender,MouseEventArgs e)
    {
      e.Handled = true;
      OnItemClicked("OnItemEditButtonup");
    }
    
    /// <summary>
    /// Reports only alternate-button releases, and only while m_control_click is true, meaning no
    /// alternate-button drag is in progress.
    /// </summary>
    void OnMouseUp(object sender, MouseEventArgs e)
    {
      if (m_control_click && e.Buttons == MouseButtons.Alternate)
      {
        e.Handled = true;
        OnItemClicked("OnItemAlternateButtonUp");
      }
    }
    
    /// <summary>
    /// Passes child double clicks to the panel's own OnMouseDoubleClick, so they are raised as the
    /// item's MouseDoubleClick event.
    /// </summary>
    void OnMouseDoubleClick(object sender,MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
    }

    /// <summary>
    /// Returns the preview size unchanged. It is used for the name-area and placeholder heights and
    /// for the grid widths.
    /// </summary>
    Size GetImageSize()
    {
      return m_size;
    }

    /// <summary>
    /// Without a preview, the image is a new 32-bit RGBA bitmap of the preview size. With one, the
    /// bitmap keeps its own size (null width and height), while the control is still sized to the
    /// preview, e.g. 64x64.
    /// </summary>
    void SetImageSize()
    {
      int image_height = m_size.Height;
      int image_width = m_size.Width;

      if(m_bit_map == null)
        m_image.Image = new Bitmap(image_width,image_height,PixelFormat.Format32bppRgba);
      else 
        m_image.Image = new Bitmap(m_bit_map, null, null, ImageInterpolation.Default);

      m_image.Size = new Size(image_width, image_height);
    }

    /// <summary>
    /// CallerMemberName would fill in the caller's name, but every call here passes an explicit
    /// action string.
    /// </summary>
    void OnItemClicked([CallerMemberName]string memberName = null)
    {
      if (ItemClicked != null)
      {
        ItemClicked(this, new PropertyChangedEventArgs(memberName));
      }
    }

    IconImage m_image;
    Label m_name_text;
    ThumbnailUI.IRhRdkThumbnailList_Modes m_mode;
    Size m_size;
    string m_name;
    Rhino.UI.Controls.Thumbnaillist.Border m_border_top;
    Rhino.UI.Controls.Thumbnaillist.Border m_border_bottom;
    Rhino.UI.Controls.Thumbnaillist.Border m_border_right;
    Rhino.UI.Controls.Thumbnaillist.Border m_border_left;
    /// <summary>
    /// main is the outer border frame; sl is the middle row, holding the left border, the content
    /// and the right border.
    /// </summary>
    TableLayout main;
    TableLayout sl;
    TableLayout m_image_text_layout;
    Label m_unit_text;
    ImageView m_note_image;
    TableLayout m_name_layout;
    TableLayout m_table;
    TableLayout m_add_button_table;
    bool m_selected;
    bool m_child_selected;
    bool m_show_label;
    bool m_show_unit;
    bool m_hover_background;
    bool m_in_use;
    string m_unit;
    Bitmap m_bit_map;
    ThumbnailUI.InternalThumbData m_thumb_data;
    /// <summary>
    /// Cleared during an alternate-button drag on the image and set again when that button is
    /// released.
    /// </summary>
    bool m_control_click;
    Rhino.Render.DataSources.Sizes m_size_mode;
    ItemType m_item_type;
    AddButtonLayout m_add_button;
    TableLayout m_no_content_layout;
    RenderContentKind m_kind;
    /// <summary>
    /// Selection state at the last mouse-down, read by NameLabelClick.
    /// </summary>
    bool m_was_selected;

    Corner m_list_right_top_corner;
    Corner m_list_right_bottom_corner;

    bool m_scalable_grid_item;

    bool m_show_edit_button;
    ImageView m_edit_btn;
  }
}
