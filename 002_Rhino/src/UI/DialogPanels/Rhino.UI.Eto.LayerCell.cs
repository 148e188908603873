/*
 * Paints a layer name in a grid cell, bold for the current layer and vertically centered, using
 * highlight text only when the row is selected and the grid has focus. When the layer has selected
 * objects, a circle filled with the selected object color is drawn after the name and outlined in
 * a color from ShapeOutlineColor. Insets and spacing scale with the main window's logical pixel
 * size.
 */
using Rhino.ApplicationSettings;
using Rhino.Display;
using Eto.Forms;
using Eto.Drawing;

namespace Rhino.UI.DialogPanels
{
  class LayerNameCell : LayerDrawableCell
  {
    readonly LayerTreeGridView m_parent;
    public LayerNameCell(LayerTreeGridView parent)
    {
      m_parent = parent;
    }
    protected override void OnPaint(CellPaintEventArgs args)
    {
      base.OnPaint(args);
      var item = args.Item as LayerItem;
      if (item != null)
      {
        // Falls back to a scale of 1 when there is no main window.
        var scale = RhinoEtoApp.MainWindow?.LogicalPixelSize ?? 1.0f;
        float inset = 1 * scale;
        float spacing = 3 * scale;

        // Get name
        var name = item.Name;
        if (!string.IsNullOrEmpty(name))
        {
          var rect = args.ClipRectangle;

          var nameFont = item.IsCurrentLayer ? SystemFonts.Bold() : SystemFonts.Default();
          var nameSize = args.Graphics.MeasureString(nameFont, name);

          // vertically centers
          if (nameSize.Height < rect.Height)
          {
            float center = (rect.Height - nameSize.Height) / 2;
            // Moves the text down by half the spare height less the inset: a 20 high cell with 14
            // high text moves it down 2 at scale 1.
            rect.Location += new PointF(0, center - inset);
          }

          var brush = new SolidBrush(args.IsSelected && m_parent.HasFocus
            ? SystemColors.HighlightText
            : SystemColors.ControlText);

          args.Graphics.DrawText(nameFont, brush, rect, name, FormattedTextWrapMode.None, FormattedTextAlignment.Left, FormattedTextTrimming.None);

          if (item.HasSelectedObjects)
          {
            var circleRect = args.ClipRectangle;
            // The circle starts two spacings past the end of the name in a box half as wide as the
            // cell is high, then shrunk by the inset on each side; a 20 high cell at scale 1 gives
            // an 8x18 box.
            circleRect.Left = rect.Left + nameSize.Width + spacing * 2;
            circleRect.Width = circleRect.Height / 2;
            circleRect.Inflate(-inset, -inset);

            // The circle's diameter is the shrunk box width, centered in that box, so the 8x18 box
            // gives an 8 wide circle.
            var circle = new RectangleF(new SizeF(circleRect.Width, circleRect.Width))
            {
              Center = circleRect.Center
            };

            var selObjBrush = ApplicationSettings.AppearanceSettings.SelectedObjectColor.ToEto();
            args.Graphics.FillEllipse(selObjBrush, circle);
            // The outline pen is one inset wide, so it grows with the pixel scale.
            var selObjPen = new Pen(new SolidBrush(ShapeOutlineColor(args.IsSelected || item.UsesDefaultMaterial)), inset);

            args.Graphics.DrawEllipse(selObjPen, circle);
          }
        }
      }
    }
  }
}
