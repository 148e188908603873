/*
 * Shows one color as a 24-pixel-high strip painted over a light grey checker pattern, so any
 * transparency in the color stays visible. A swatch can be tied to a row and column of the view
 * model's color list, and it can open a color dialog to pick a new color.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  class ColorSwatch : Drawable
  {
    public int Row { get; } = -1;
    public int Column { get; } = -1;

    public ColorSwatch(int row = -1, int column = -1)
    {
      Row = row;
      Column = column;
      Height = 24;
    }

    private Color _color = Colors.Black;
    public Color Color
    {
      get => _color;
      set
      {
        if (_color == value)
          return;
        _color = value;
        if(Loaded && Width > 0 && Height > 0 )
          Invalidate();
      }
    }
    
    /// <summary>
    /// Null while either index is negative, which is the default when the constructor gets no row
    /// or column.
    /// </summary>
    public Color? ColorListColor { get => Row < 0 || Column < 0 ? null : SSE_SvgViewModel.GetColor(Row, Column); }
    
    protected override void OnPaint(PaintEventArgs e)
    {
      if (Width < 1 || Height < 1)
      {
        base.OnPaint(e);
        return;
      }

      var r = e.Graphics;
      r.Clear(Colors.White);
      var h = Height * 0.5f;
      var foreColor = Colors.LightGrey;
      // Example: Height 24 gives h 12, and Width 100 gives 8 tiles of 12.5 wide, repeating every
      // 25. Top squares start at 0, 25, 50 and 75, and bottom squares start at 12.5, 37.5 and so
      // on.
      var tiles = (int)(Width / h);
      var lengthWEnd = (float)Width / tiles;
      var totalLength = lengthWEnd + lengthWEnd;
      for (var x = 0.0f; x < Width; x += totalLength)
        r.FillRectangle(foreColor, RectangleF.FromSides(x, 0, x + lengthWEnd, h));
      for (var x = lengthWEnd; x < Width; x += totalLength)
        r.FillRectangle(foreColor, RectangleF.FromSides(x, h, x + lengthWEnd, Height));

      // The color is painted last and over the whole area, so a translucent color lets the checker
      // show through.
      r.FillRectangle(_color, RectangleF.FromSides(0, 0, Width, Height));
    }

    /// <summary>
    /// Returns false and leaves color untouched unless the dialog ends with OK. The dialog is owned
    /// by the main window when the swatch has no parent window.
    /// </summary>
    public bool GetColor(ref Color color)
    {
      var dlg = new ColorDialog
      {
        Color = color,
        AllowAlpha = true
      };
      var result = dlg.ShowDialog(ParentWindow ?? RhinoEtoApp.MainWindow);
      if(result != DialogResult.Ok)
        return false;

      color = dlg.Color;
      return true;
    }

  }
}
