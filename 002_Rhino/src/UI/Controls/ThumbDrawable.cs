using System;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// One entry of a ThumbView: the title, image and data the owner gives it, its selection and
  /// visibility, and where ThumbGridDrawable placed it (row, column, position). ThumbDraw is the
  /// drawable currently showing it.
  /// </summary>
  class Thumb
  {
    public string Title { get; set; }
    public object Data { get; set; }
    public Bitmap Image { get; set; }
    public bool Selected { get; set; }
    public bool Hidden { get; set; }
    /// <summary>
    /// Set once the image was asked for, so a missing image is requested only once.
    /// </summary>
    public bool ImageRequested { get; set; }
    public int RowIndex { get; set; }
    public int ColumnIndex { get; set; }
    public ThumbDrawable ThumbDraw { get; set; }
  }

  /// <summary>
  /// Draws one Thumb inside ThumbGridDrawable: in grid mode the image above its title rows, in
  /// list mode the image at the left with the title beside it. Rect is set by the grid's layout;
  /// IsHot marks items inside the last painted area.
  /// </summary>
  class ThumbDrawable
  {
    static int g_next_id;

    /// <summary>
    /// Height of one title line.
    /// </summary>
    const int LineHeight = 16;

    /// <summary>
    /// Gap between the image and the title, and around the selection frame.
    /// </summary>
    const int Margin = 2;

    public ThumbDrawable()
    {
      ID = ++g_next_id;
    }

    public int ID { get; }
    public Thumb Thumb { get; set; }
    public ThumbGridDrawable ThumbGridDrawable { get; set; }
    public ThumbView.ViewMode Mode { get; set; }
    public string Title { get; set; }
    public Bitmap Image { get; set; }
    public bool DisplayImage { get; set; } = true;
    public bool Selected { get; set; }
    public bool Hidden { get; set; }
    public bool ShowBorders { get; set; }
    public bool ThumbViewFocus { get; set; }
    public bool IsHot { get; set; }
    public bool IsDirty { get; set; } = true;
    public int ThumbWidth { get; set; }
    public int ThumbHeigth { get; set; }
    public int TitleRowAmount { get; set; } = 1;
    public Rectangle Rect { get; set; }
    public int Row { get; set; }
    public int Column { get; set; }
    public int IndexInRow { get; set; }
    public int Position { get; set; }

    /// <summary>
    /// Scroll position minus the item's top, recorded while painting so a relayout can keep the
    /// first visible item in place.
    /// </summary>
    public int IntersectOfset { get; set; }

    /// <summary>
    /// Label height of a single title line in grid mode.
    /// </summary>
    public static int OneNameLabelHeigthInGridMode() => LineHeight + Margin;

    /// <summary>
    /// Height of the title rows under the image in grid mode.
    /// </summary>
    public int NameLabelHeight => Math.Max(1, TitleRowAmount) * LineHeight + Margin;

    /// <summary>
    /// Where the title is drawn, in grid coordinates: under the image in grid mode, right of the
    /// image in list mode.
    /// </summary>
    public Rectangle NameRect
    {
      get
      {
        if (Mode == ThumbView.ViewMode.List)
        {
          var image_width = DisplayImage ? ThumbHeigth : 0;
          return new Rectangle(Rect.X + image_width + Margin, Rect.Y, Math.Max(0, Rect.Width - image_width - Margin), Rect.Height);
        }
        return new Rectangle(Rect.X, Rect.Y + ThumbHeigth, Rect.Width, Math.Max(0, Rect.Height - ThumbHeigth));
      }
    }

    Rectangle ImageRect
    {
      get
      {
        if (Mode == ThumbView.ViewMode.List)
          return new Rectangle(Rect.X, Rect.Y, ThumbHeigth, ThumbHeigth);
        return new Rectangle(Rect.X, Rect.Y, ThumbWidth, ThumbHeigth);
      }
    }

    /// <summary>
    /// Paints the item: a highlight behind a selected item (dimmer when the view has no focus),
    /// the image scaled into its area, an optional border and the title.
    /// </summary>
    public void DrawControl(Graphics g)
    {
      if (Hidden || Rect.IsEmpty)
        return;

      if (Selected)
      {
        var highlight = ThumbViewFocus ? SystemColors.Highlight : new Color(SystemColors.Highlight, 0.5f);
        g.FillRectangle(highlight, Rect);
      }

      if (DisplayImage && Image != null)
      {
        var image_rect = ImageRect;
        image_rect.Inflate(-Margin, -Margin);
        g.DrawImage(Image, image_rect);
      }

      if (ShowBorders)
        g.DrawRectangle(SystemColors.ControlText, ImageRect);

      if (!string.IsNullOrEmpty(Title) && NameRect.Height > 0)
      {
        var font = SystemFonts.Default();
        var color = Selected && ThumbViewFocus ? SystemColors.HighlightText : SystemColors.ControlText;
        var name_rect = NameRect;
        var size = g.MeasureString(font, Title);
        var x = Mode == ThumbView.ViewMode.Grid ? name_rect.X + Math.Max(0, (name_rect.Width - size.Width) / 2) : name_rect.X;
        var y = Mode == ThumbView.ViewMode.Grid ? name_rect.Y : name_rect.Y + Math.Max(0, (name_rect.Height - size.Height) / 2);
        g.DrawText(font, color, x, y, Title);
      }
    }
  }

  /// <summary>
  /// Borderless editor placed over an item's title. Enter with text closes it and keeps the typed
  /// name; Escape closes it keeping the old name. The grid reads Name and Thumb when it closes.
  /// </summary>
  class NameEditForm : Form
  {
    readonly ThumbDrawable m_thumb;
    readonly TextBox m_text_box;
    string m_name;

    public NameEditForm(ThumbDrawable twl)
    {
      m_thumb = twl;
      m_name = twl.Title;

      WindowStyle = WindowStyle.None;
      ShowInTaskbar = false;
      Maximizable = false;
      Resizable = false;

      var name_rect = twl.NameRect;
      Width = Math.Max(40, name_rect.Width);
      Height = ThumbDrawable.OneNameLabelHeigthInGridMode() + 5;

      m_text_box = new TextBox { Text = m_name, TextAlignment = TextAlignment.Left };
      m_text_box.KeyUp += OnTextKeyUp;
      Content = new TableLayout { Rows = { new TableRow(m_text_box) } };
    }

    public new string Name => m_name;

    public Thumb Thumb => m_thumb.Thumb;

    void OnTextKeyUp(object sender, KeyEventArgs e)
    {
      if (e.Key == Keys.Enter && m_text_box.Text.Length > 0)
      {
        m_name = m_text_box.Text;
        Close();
      }
      else if (e.Key == Keys.Escape)
      {
        Close();
      }
    }
  }
}
