/*
 * Draws one line of text, picking the longest of three strings that fits: the normal text if it is
 * narrower than the client width, else the small text, else the tiny text, and the normal text
 * again if the chosen one is null. Setting NormalText resizes the control to fit that text, and
 * setting any text, the color or Enabled triggers a repaint. All measuring goes through one static
 * Graphics drawn on a 1x1 bitmap, so text can be measured outside a paint event. The font and text
 * color are picked in the constructor for macOS or Windows.
 */
using Eto.Forms;
using Eto.Drawing;
using Rhino.ApplicationSettings;
using Rhino.Runtime;
using Rhino.UI.Runtime;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Draws a label using either normal size or small size depending on the size of the parent window.
  /// </summary>
  internal class DynamicLabel : Drawable
  {
    #region members

    /// <summary>
    /// Choices from widest to narrowest; DrawControl picks among them on each paint.
    /// </summary>
    private string m_normal_text;
    private string m_small_text;
    private string m_tiny_text;

    private Font m_font;
    private Color m_text_color;

    /// <summary>
    /// Backing stores for the static measuring surface built in the static members region.
    /// </summary>
    private static Bitmap s_bitmap_text;
    private static Graphics s_graphics;
    #endregion

    #region properties

    public Color TextColor
    {
      get
      {
        return m_text_color;
      }
      set
      {
        m_text_color = value;
        Invalidate();
      }
    }

    public string NormalText
    {
      get => m_normal_text;
      set
      {
        m_normal_text = value;
        var font = Font;
        // The width is the measured width, truncated, plus 4, and the height is fixed at 20; text
        // measuring 57.6 wide gives a 61x20 control.
        Size = new Size((int)(MeasureString(m_normal_text, font).Width) + 4, 20);
        Invalidate();
      }
    }

    public Font Font => m_font;

    public string SmallText
    {
      set { m_small_text = value; Invalidate(); }
    }

    public string TinyText
    {
      set { m_tiny_text = value; Invalidate(); }
    }

    public override bool Enabled
    {
      set
      {
        // Skips the repaint when the value does not change.
        if (base.Enabled == value)
          return;
        base.Enabled = value;
        Invalidate();
      }
    }

    #endregion

    /// <summary>
    /// Constructor sets the dimensions and decides which font to use.
    /// </summary>
    public DynamicLabel() : base()
    {
      Size = new Size(20, 20);

      var font = SystemFonts.Default();
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
      {
        // On macOS the system font is shrunk to 85 percent, so a 13 point default becomes 11.05
        // points.
        m_font = new Font(font.Family, font.Size * 0.85f, font.FontStyle, font.FontDecoration);
        TextColor = SystemColors.ControlText;
      }

      if (Rhino.Runtime.HostUtils.RunningOnWindows)
      {
        m_font = font;
        TextColor = AppearanceSettings.GetPaintColor(PaintColor.PanelControl).ToEto();
      }
    }

    #region drawing

    /// <summary>
    /// draws the control using the longest text that fits within the control width
    /// </summary>
    /// <param name="e"></param>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      DrawControl(e.Graphics);
    }

    internal void DrawControl(Graphics g)
    {
      string s = "";

      var font = Font;

      // The text rectangle starts at the origin with the control's full size and is only moved
      // down below.
      RectangleF r = new RectangleF(Size);

      {
        // The comparison is strict, so text exactly as wide as the client area counts as not
        // fitting and the next shorter string is tried.
        if ((int)MeasureString(m_normal_text, font).Width < ClientSize.Width)
        {
          s = m_normal_text;
        }
        else if ((int)MeasureString(m_small_text, font).Width < ClientSize.Width)
        {
          s = m_small_text;
        }
        else
        {
          s = m_tiny_text;
        }
      }

      // A null choice, such as an unset tiny text, falls back to the normal text, and nothing is
      // drawn when that is null too.
      if (s == null)
      {
        if (m_normal_text == null)
          return;

        s = m_normal_text;
      }

      // vertically center
      int tempHeight = ((int)MeasureString(s, font).Height);
      // Moves the text down by half the spare height using integer division: a client height of 20
      // and text height of 15 gives an offset of 2.
      if (tempHeight < ClientSize.Height)
        r.Offset(0, ((ClientSize.Height - tempHeight) / 2));

      var brush = new SolidBrush(TextColor);
      // Character wrapping with ellipsis trimming keeps even the tiny text inside the rectangle
      // when it still does not fit.
      g.DrawText(font, brush, r, s, FormattedTextWrapMode.Character, FormattedTextAlignment.Left, FormattedTextTrimming.CharacterEllipsis);
    }

    #endregion

    #region string methods

    public static SizeF MeasureString(string s, Font font)
    {
      return Graphics.MeasureString(font, s);
    }

    #endregion

    #region Static Members
    private static Bitmap BitMapText = (s_bitmap_text ?? (s_bitmap_text = new Bitmap(1, 1, PixelFormat.Format32bppRgba)));

    /// <summary>
    /// Static initializers run in declaration order, so the bitmap exists before this Graphics
    /// wraps it; it is only a surface for measuring.
    /// </summary>
    private static Graphics Graphics = (s_graphics ?? (s_graphics = new Graphics(BitMapText)));
    #endregion // static members
  }
}
