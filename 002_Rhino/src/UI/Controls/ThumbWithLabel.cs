using Eto.Drawing;
using Eto.Forms;
using System;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Panel that stacks a Thumb above a CustomLabel caption. The caption colors follow the selection
  /// state, and mouse events are raised again through OnThumbEvent.
  /// </summary>
  class ThumbWithLabel : Panel
  {
    public enum HitTestResult
    {
      None,
      Image,
      Label
    }

    private Thumb m_thumb;
    private CustomLabel m_label;
    private object m_data;
    private bool m_enable_tool_tip;
    private TableLayout m_layout;
    private Size m_size_thumb;
    private Eto.Drawing.Size m_real_size_before_layout_calculation;

    //Used for tracking the location of individual thumbs in the struct
    //Set by the container that is using it so it must be public
    public int RowIndex;
    public int ColumnIndex;

    /// <summary>
    /// Marker color for label colors, an unset color means that the default will be used
    /// </summary>
    public static Eto.Drawing.Color UnsetColor { get { return Eto.Drawing.Color.FromArgb(1,2,3,4); } }

    /// <summary>
    /// Thumb size  setter/getter property
    /// </summary>
    public Size ThumbSize
    {
      get { return m_size_thumb; }
      set
      {
        m_size_thumb = value;
        m_label.ThumbSize = value;
        m_thumb.ThumbSize = value;
      }
    }

    /// <summary>
    /// Real size setter/getter
    /// Used to specify the actual size of the control and is called within the owning panel's routines.
    /// </summary>
    public Size RealSize
    {
      get { return m_real_size_before_layout_calculation; }
      set { m_real_size_before_layout_calculation = value;  }
    }

    public delegate void ThumbEventHandler(object sender, ThumbEventArgs e);

    public event ThumbEventHandler OnThumbEvent;

    public bool Selected
    {
      set
      {
        // Only a real change has any effect, so setting the same value never moves focus or
        // repaints. InternalSelected reapplies the colors even when the value is unchanged.
        if (m_thumb.Selected != value)
        {
          m_thumb.Selected = value;

          if (value == true)
          {
            m_label.BackgroundColor = SelectColor(SelectedLabelBackgroundColor, SystemColors.Highlight);
            m_label.TextColor = SelectColor(SelectedLabelTextColor, SystemColors.HighlightText);
          }
          else
          {
            m_label.BackgroundColor = SelectColor(LabelBackgroundColor, SystemColors.ControlBackground);
            m_label.TextColor = SelectColor(LabelTextColor, SystemColors.ControlText);
          }

          // Focus moves to the caption on every change, including when the thumb is deselected.
          m_thumb.TitleControl.Focus();
          this.Invalidate();
        }
      }

      get { return m_thumb.Selected; }
    }

    internal Eto.Drawing.Color LabelTextColor
    {
      get
      {
        return _labelTextColor;
      }
      set
      {
        if (value == _labelTextColor)
        {
          return;
        }

        _labelTextColor = value;
        InternalSelected = InternalSelected; // force update of colors according to selected state
      }
    }

    internal Eto.Drawing.Color LabelBackgroundColor
    {
      get
      {
        return _labelBackgroundColor;
      }
      set
      {
        if (value == _labelBackgroundColor)
        {
          return;
        }

        _labelBackgroundColor = value;
        InternalSelected = InternalSelected; // force update of colors according to selected state
      }
    }

    internal Eto.Drawing.Color SelectedLabelTextColor
    {
      get
      {
        return _selectedLabelTextColor;
      }
      set
      {
        if (value == _selectedLabelTextColor)
        {
          return;
        }

        _selectedLabelTextColor = value;
        InternalSelected = InternalSelected; // force update of colors according to selected state
      }
    }

    internal Eto.Drawing.Color SelectedLabelBackgroundColor
    {
      get
      {
        return _selectedLabelBackgroundColor;
      }
      set
      {
        if (value == _selectedLabelBackgroundColor)
        {
          return;
        }

        _selectedLabelBackgroundColor = value;
        InternalSelected = InternalSelected; // force update of colors according to selected state
      }
    }

    /// <summary>
    /// Returns a unless it equals the UnsetColor marker, in which case b is used. A real color with
    /// the same ARGB values as the marker is treated as unset.
    /// </summary>
    private Eto.Drawing.Color SelectColor(Eto.Drawing.Color a, Eto.Drawing.Color b)
    {
      if (a != UnsetColor)
      {
        return a;
      }

      return b;
    }

    public bool EnableToolTip
    {
      set
      {
        m_enable_tool_tip = value;
        if (m_enable_tool_tip)
        {
          // The tooltip copies the caption text at this moment. A later Title change does not
          // update it until EnableToolTip is set again.
          this.ToolTip = m_label.Text;
        }
        else
        {
          this.ToolTip = string.Empty;
        }
      }
    }

    /// <summary>
    /// Id setter/getter property
    /// </summary>
    public Guid Id
    {
      get;
      set;
    }

    /// <summary>
    /// Label setter/getter property
    /// </summary>
    [Obsolete("Use TitleControl instead")]
    public Label Label => null;

    /// <summary>
    /// The title control
    /// </summary>
    public Control TitleControl
    {
      get
      {
        return m_label;
      }
    }

    /// <summary>
    /// Layout getter property
    /// </summary>
    public TableLayout Layout
    {
      get
      {
        return m_layout;
      }
    }

    /// <summary>
    /// Data setter/getter
    /// </summary>
    public object Data
    {
      set
      {
        m_data = value;
      }
      get
      {
        return m_data;
      }
    }

    /// <summary>
    /// Title setter/getter property
    /// </summary>
    public string Title
    {
      set
      {
        m_label.Text = value;
      }

      get
      {
        return m_label.Text;
      }
    }

    /// <summary>
    /// Bitmap image of thumb setter/getter property
    /// </summary>
    public Eto.Drawing.Bitmap Image
    {
      set
      {
        m_thumb.Image = value;
      }

      get
      {
        return m_thumb.Image;
      }
    }

    public WrapMode WrapLabel
    {
      set
      {
        m_label.WrapMode = value;
      }
    }

    /// <summary>
    /// All four colors start unset, so the system highlight and control colors apply until a caller
    /// assigns one.
    /// </summary>
    Eto.Drawing.Color _labelTextColor = UnsetColor;
    Eto.Drawing.Color _labelBackgroundColor = UnsetColor;
    Eto.Drawing.Color _selectedLabelTextColor = UnsetColor;
    Eto.Drawing.Color _selectedLabelBackgroundColor = UnsetColor;

    public ThumbWithLabel(Eto.Drawing.Bitmap image, string text)
    {
      // Guid.Empty marks a thumb that has no id assigned yet.
      Id = Guid.Empty;

      m_thumb = new Thumb();
      m_thumb.Image = image;

      m_label = new CustomLabel() { TextAlignment = TextAlignment.Center, Text = text, WrapMode = WrapMode.Character, Image = image, ParentControl = this };
      // The Selected setter moves focus through this link, so it must be set before selection
      // changes.
      m_thumb.TitleControl = m_label;

      // The constructor already builds the layout. Calling InitializeLayout again builds a new
      // table and replaces Content.
      InitializeLayout();
    }

    /// <summary>
    /// Always call this on initializtion if you intent to display a caption
    /// </summary>
    public void InitializeLayout()
    {
      m_layout = new TableLayout();
      TableRow row1 = new TableRow();
      // The thumb row keeps its height, and the caption row takes whatever height is left for
      // wrapped text.
      row1.ScaleHeight = false;

      row1.Cells.Add(m_thumb);

      TableRow row2 = new TableRow();
      row2.ScaleHeight = true;
      row2.Cells.Add(m_label);

      m_layout.Rows.Add(row1);
      m_layout.Rows.Add(row2);
      Content = m_layout;
    }

    /// <summary>
    /// Size setter/getter property
    /// This decorator function is directly receiving the size of the maximum control size, which means all controls are having the same size in a struct.
    /// The label can have a dynamical size to display more text, which will result in a different overall size, for this case we calculate what the final control size will be.
    /// </summary>
    public override Eto.Drawing.Size Size
    { set
      {
        Size size = value;
        m_thumb.Size = size;

        // Measures the whole caption as a single line in the label font to decide how many rows it
        // needs.
        SizeF measured = m_label.Font.MeasureString(m_label.Text);

        if (size.Width > measured.Width)
        {
          // The text fits on one line, so one text row is added and the caption is centered.
          size.Height += (int)measured.Height + 2; //+2 is the easiest way to fix a problem with the bounding box of text
          m_label.TextAlignment = TextAlignment.Center;
        }
        else
        {
          // size.Width must be positive, because a zero width reaches this integer division. For
          // example, width 100 and text measuring 250x15 gives 250/100 = 2, plus 1 = 3 rows, so
          // the height grows by 45 + 3.
          int noRows = (int)measured.Width / size.Width;
          noRows++;
          // Any count of 4 or more becomes 4, so the caption never grows past four rows.
          if (noRows > 3) noRows = 4;
          size.Height += (int)(measured.Height * noRows) + noRows;
          m_label.TextAlignment = TextAlignment.Left;
        }

        // RealSize keeps the enlarged size so the owning panel can read the final height.
        RealSize = size;
        base.Size = size;
      }
    }

    public HitTestResult HitTest(Eto.Drawing.Point pt)
    {
      // The label is tested first, so a point inside both bounds counts as Label.
      if (m_label.Bounds.Contains(pt))
      {
        return HitTestResult.Label;
      }
      else if (m_thumb.Bounds.Contains(pt))
      {
        return HitTestResult.Image;
      }

      return HitTestResult.None;
    }

    /// <summary>
    /// Repaints the thumb so it redraws when this control gains or loses focus.
    /// </summary>
    protected override void OnGotFocus(EventArgs e)
    {
      m_thumb.Invalidate();
      base.OnGotFocus(e);
    }

    protected override void OnLostFocus(EventArgs e)
    {
      m_thumb.Invalidate();
      base.OnLostFocus(e);
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      // The base handler runs before subscribers are notified. The same order applies to the other
      // mouse overrides.
      base.OnMouseDoubleClick(e);
      OnThumbEventOccured(ThumbClickType.MouseDoubleClick, e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      OnThumbEventOccured(ThumbClickType.MouseDown, e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      OnThumbEventOccured(ThumbClickType.MouseUp, e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      OnThumbEventOccured(ThumbClickType.MouseMove, e);
    }

    private void OnThumbEventOccured(ThumbClickType thumb_event_value, MouseEventArgs mea)
    {
      // With no subscribers, no event arguments are created.
      if (OnThumbEvent == null)
        return;

      ThumbEventArgs e = new ThumbEventArgs();
      e.ClickTypeValue = thumb_event_value;
      e.MouseEventValues = mea;
      OnThumbEvent(this, e);
    }

    /// <summary>
    /// Unlike Selected, this always reapplies the colors and invalidates, and it never moves focus.
    /// The color setters rely on this to refresh.
    /// </summary>
    internal bool InternalSelected
    {
      set
      {
        if (value == true)
        {
          m_label.BackgroundColor = SelectColor(SelectedLabelBackgroundColor, SystemColors.Highlight);
          m_label.TextColor = SelectColor(SelectedLabelTextColor, SystemColors.HighlightText);
        }
        else
        {
          m_label.BackgroundColor = SelectColor(LabelBackgroundColor, SystemColors.ControlBackground);
          m_label.TextColor = SelectColor(LabelTextColor, SystemColors.ControlText);
        }

        if (m_thumb.Selected != value)
        {
          m_thumb.Selected = value;
        }

        this.Invalidate();
      }

      get
      {
        return m_thumb.Selected;
      }
    }
  }
}
