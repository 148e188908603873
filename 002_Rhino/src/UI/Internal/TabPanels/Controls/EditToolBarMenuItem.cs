/*
 * Draws one row for a toolbar item: its icon, a text label, and a cross that appears only while
 * the pointer is over the row. Entering and leaving the row set IsHot and the background color.
 * IsHot also decides whether the cross rectangle exists. Moving the pointer over the cross sets
 * IsCloseHot, which fills the cross with red. Releasing the mouse inside the row raises either
 * Clicked or CloseClicked, depending on whether the pointer is on the cross.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using System.Linq;
using PointF = Eto.Drawing.PointF;

namespace Rhino.UI.Internal.TabPanels.Controls
{
 internal class EditToolBarMenuItem: Drawable
 {
  public EditToolBarMenuItem(ToolBarControlItem controlItem)
  {
   Controller = controlItem;
   // The icon sits at (1,1), so the extra 2 pixels leave a 1-pixel margin above and below it.
   Height = Drawing.TabIconSize.Height + 2;
   Width = 200;

   IconRect = RectangleF.FromSides(1, 1, Drawing.TabIconSize.Width, Drawing.TabIconSize.Height);
   BackgroundColor = TabPanelColors.BackgroundColor;

   // The left macro wins; the right macro is used only when there is no left macro. With neither,
   // the tooltip is null.
   MacroController macro = controlItem.LeftMacro ?? controlItem.RightMacro;
   ToolTip = macro?.ToolTip;
   
   // The label falls back from the macro text to the button text and then to the controller text;
   // the first non-blank one is used.
   Text = macro?.TextString;
   if (String.IsNullOrWhiteSpace(Text))
    Text = controlItem.ButtonTextString;
   if (String.IsNullOrWhiteSpace(Text))
    Text = controlItem.Controller.TextString;
   if (!String.IsNullOrWhiteSpace(Text))
   {
    float textHeight = EtoFonts.NormalFont.TextHeight(Text);
    // Centers the text vertically: for a height of 26 and a text height of 14, Y = 6. X starts 2
    // pixels right of the icon.
    TextLocation = new PointF(IconRect.Right + 2, (Height - textHeight) * 0.5f);
   }
  }
  public ToolBarControlItem Controller { get; }
  
  public string Text { get; }
  private RectangleF IconRect { get; } = RectangleF.Empty;
  private Image Icon => Controller?.Icon;
  private PointF TextLocation { get;  }
  
  private bool IsHot
  {
   get;
   set;
  }
  private bool _isCloseHot;
  private bool IsCloseHot
  {
   get => _isCloseHot;
   set
   {
    if (_isCloseHot != value)
    {
     _isCloseHot = value;
     // Repaints only when the value changes and the control is loaded.
     if (Loaded)
      Invalidate();
    }
   }
  }
  private RectangleF CloseRectangle
  {
   get
   {
    // While not hovered the rectangle is empty, so no cross is painted and Contains fails, which
    // sends every click to Clicked.
    if (!IsHot)
     return RectangleF.Empty;

    PointF center = RectangleF.FromSides(0, 0, Width - 1, Height - 1).Center;
    // The cross is a square 2 pixels smaller than the icon, centered vertically, ending 2 pixels
    // from the right edge. For a 24x24 icon and a width of 200: size 22, center X = 200 - 11 - 2 =
    // 187, spanning 176 to 198.
    SizeF s = IconRect.Size - 2;
    center.X = Width - s.Width * 0.5f - 2;
    return RectangleF.FromCenter(center, s);
   }
  }

  private void SetColor(bool isHot)
  {
   Color backgroundColor = isHot ? TabPanelColors.HotBackgroundColor : TabPanelColors.BackgroundColor;
   // Skips the repaint when neither the hover state nor the color actually changes.
   if (IsHot != isHot || BackgroundColor != backgroundColor)
   {
    IsHot = isHot;
    BackgroundColor = backgroundColor;
    Invalidate();
   }
  }

  protected override void OnPaint(PaintEventArgs e)
  {
   base.OnPaint(e);

   if (Icon != null)
    e.Graphics.DrawImage(Icon, IconRect);

   if (!String.IsNullOrWhiteSpace(Text))
    e.Graphics.DrawText(EtoFonts.NormalFont, TabPanelColors.TextColor(true), TextLocation, Text);

   var closeRect = CloseRectangle;
   if (!closeRect.IsEmpty)
   {
    if (_isCloseHot)
    {
     e.Graphics.DrawEllipse(Pens.Firebrick, closeRect);
     e.Graphics.FillEllipse(Brushes.Firebrick, closeRect);
    }

    PointF center = closeRect.Center;
    // Each arm reaches a quarter of the width from the center, so the cross covers half the
    // rectangle.
    float l = closeRect.Width * 0.25f;
    var pen = _isCloseHot ? Colors.White : TabPanelColors.TextColor(true);
    e.Graphics.DrawLine(pen, center.X - l, center.Y - l, center.X + l, center.Y + l);
    e.Graphics.DrawLine(pen, center.X + l, center.Y - l, center.X - l, center.Y + l);
   }

  }

  protected override void OnMouseEnter(MouseEventArgs e)
  {
   base.OnMouseEnter(e);
   e.Handled = true;

   SetColor(true);
  }

  protected override void OnMouseLeave(MouseEventArgs e)
  {
   base.OnMouseLeave(e);
   e.Handled = true;

   SetColor(false);
  }

  protected override void OnMouseDown(MouseEventArgs e)
  {
   base.OnMouseDown(e);
   e.Handled = true;
  }

  protected override void OnMouseUp(MouseEventArgs e)
  {
   base.OnMouseUp(e);
   e.Handled = true;
   // A release outside the row's bounds raises no event.
   if (RectangleF.FromSides(0, 0, Width, Height).Contains(e.Location))
   {
    bool close = CloseRectangle.Contains(e.Location);
    OnClicked(e, close);
   }
  }
  protected override void OnMouseMove(MouseEventArgs e)
  {
   base.OnMouseMove(e);

   IsCloseHot = CloseRectangle.Contains(e.Location);
  }
  protected void OnClicked(EventArgs e, bool close)
  {
   if (close && CloseClicked != null) CloseClicked(this, e);
   if (!close && Clicked != null) Clicked(this, e);
  }
  public event EventHandler Clicked;
  public event EventHandler CloseClicked;
 }
}
