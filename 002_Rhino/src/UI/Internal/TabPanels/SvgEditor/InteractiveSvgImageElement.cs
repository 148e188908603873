using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  /// <summary>
  /// Wraps an <see cref="SvgImage"/> for use in the interactive editor.
  /// </summary>
  internal class InteractiveSvgImageElement : InteractiveSvgElement
  {
    /// <summary>
    /// Underlying SVG image element.
    /// </summary>
    private SvgImage Image => (SvgImage)Element;

    /// <summary>
    /// Line cap is ignored for image elements.
    /// </summary>
    public override StrokeLineCap StrokeLineCap { get => Element.StrokeLineCap; set { } }

    /// <summary>
    /// Line join is ignored for image elements.
    /// </summary>
    public override StrokeLineJoin StrokeLineJoin { get => Element.StrokeLineJoin; set { } }

    /// <summary>
    /// Wraps an existing <see cref="SvgImage"/>.
    /// </summary>
    internal InteractiveSvgImageElement(SvgImage element) : base(element)
    {
    }

    /// <summary>
    /// Returns the bounding box of the image in canvas coordinates.
    /// </summary>
    internal override RectangleF GetBoundingBox()
    {
      return new RectangleF((float)Image.X, (float)Image.Y, (float)Image.Width, (float)Image.Height);
    }

    /// <summary>
    /// Renders the image bitmap, or fills its rectangle when given a non-transparent solid brush.
    /// </summary>
    internal override void Render(Graphics g, Pen pen, Brush brush, float scale = 1)
    {
      // With no bitmap, nothing is drawn, not even the solid fill below.
      if (Image.Bitmap == null)
      {
        return;
      }

      // A solid brush with any non-zero alpha replaces the bitmap with a plain filled rectangle of
      // the image's bounds.
      if (brush is SolidBrush solidBrush && solidBrush.Color.Ab > 0)
      {
        g.FillRectangle(brush, (float)Image.X, (float)Image.Y, (float)Image.Width, (float)Image.Height);
        return;
      }

      // Save and restore must stay paired so the 1/scale transform does not leak into later
      // drawing.
      g.SaveTransform();
      g.ScaleTransform(1.0f / scale);
      // Coordinates are multiplied by scale to cancel the 1/scale transform, so the on-canvas
      // position is unchanged. For example, with scale 2, X=10 is drawn at 20 under a 0.5
      // transform, which lands at 10.
      g.DrawImage(Image.Bitmap, (float)Image.X * scale, (float)Image.Y * scale, (float)Image.Width * scale, (float)Image.Height * scale);
      g.RestoreTransform();
    }

    /// <summary>
    /// Renders the selection marquee around the image when selected.
    /// </summary>
    internal override void RenderOverlays(Graphics g, Pen pen, Brush brush, bool multiSelect)
    {
      if (!Selected)
      {
        return;
      }

      g.DrawRectangle(SvgStyles.Instance.SvgEditDash, new RectangleF((float)Image.X, (float)Image.Y, (float)Image.Width, (float)Image.Height));
    }

    /// <summary>
    /// Translates the image by the delta between the two points.
    /// </summary>
    internal override void Translate(PointF from, PointF to)
    {
      float dx = to.X - from.X;
      float dy = to.Y - from.Y;
      // Element is reassigned after the change so the wrapper picks up the moved image.
      SvgImage image = Image;
      image.X += dx;
      image.Y += dy;
      Element = image;
    }

    /// <summary>
    /// Scales the image relative to the given origin.
    /// </summary>
    internal override void Scale(PointF origin, Size oldSize, Size newSize)
    {
      // Only the width ratio is used, and it is applied to both axes, so the aspect ratio is kept.
      // For example, old width 100 and new width 150 give 1.5, and an image at X=20 with origin
      // X=0 moves to X=30 with width times 1.5.
      double scale = (double)newSize.Width / oldSize.Width;

      double potentialWidth = Image.Width * scale;
      double potentialHeight = Image.Height * scale;

      double x = origin.X + (Image.X - origin.X) * scale;
      double y = origin.Y + (Image.Y - origin.Y) * scale;

      // A copy of the image with the geometry set here replaces the element, so its unique id,
      // which the document tree finds it by, and its other attributes carry over.
      var newImage = Image with
      {
        X = x,
        Y = y,
        Width = potentialWidth,
        Height = potentialHeight
      };

      Element = newImage;
      // Grips are rebuilt because the corners and centre have moved.
      Grips = GenerateGrips();
    }

    /// <summary>
    /// Generates corner and centre grips.
    /// </summary>
    internal override List<InteractiveSvgGrip> GenerateGrips()
    {
      // The grip order is top-left, centre, bottom-right. The centre grip has no action, so
      // dragging it does not resize.
      var grips = new List<InteractiveSvgGrip>();

      grips.Add(
        new InteractiveSvgGrip(
          origin: new PointF((float)Image.X, (float)Image.Y),
          host: this,
          modify: TopLeftScale,
          selected: SvgGripSelectState.UnSelected
       )
      );

      grips.Add(
        new InteractiveSvgGrip(
          origin: new PointF((float)(Image.X + Image.Width / 2), (float)(Image.Y + Image.Height / 2)),
          host: this,
          modify: null,
          selected: SvgGripSelectState.UnSelected
        )
      );

      grips.Add(
        new InteractiveSvgGrip(
          origin: new PointF((float)(Image.X + Image.Width), (float)(Image.Y + Image.Height)),
          host: this,
          modify: BottomRightScale,
          selected: SvgGripSelectState.UnSelected
        )
      );

      return grips;
    }

    /// <summary>
    /// Attempts to compute a relative scale preserving the bitmap aspect ratio.
    /// </summary>
    /// <param name="bitmapSize">Original bitmap size.</param>
    /// <param name="canvasSize">Effective canvas size along the shortest axis.</param>
    /// <param name="relativeScale">Output scale applied equally to width and height.</param>
    internal static bool TryGetRelativeScale(Size bitmapSize, float canvasSize, out SizeF relativeScale)
    {
      relativeScale = new SizeF(0f, 0f);
      // Any zero input returns false and leaves the output as 0×0.
      if (bitmapSize.Width == 0 || bitmapSize.Height == 0 || canvasSize == 0)
      {
        return false;
      }

      // The smaller ratio makes the longer bitmap side fit canvasSize. For example, a 200×100
      // bitmap with canvas 50 gives 0.25, so the result is 50×25.
      var ratio = System.Math.Min(canvasSize / bitmapSize.Width, canvasSize / bitmapSize.Height);

      relativeScale = new SizeF(bitmapSize.Width * ratio, bitmapSize.Height * ratio);
      return true;
    }

    /// <summary>
    /// Grip action that scales from the bottom-right corner.
    /// </summary>
    private void BottomRightScale(PointF from, PointF to, Keys modifiers = Keys.None)
    {
      var dX = to.X - from.X;
      var dY = to.Y - from.Y;

      if (dX == 0 && dY == 0)
      {
        return;
      }

      var image = Image;

      // Sizes are truncated to whole units. For example, 100.7 + 0.5 becomes 101.
      var newWidth = (int)(image.Width + dX);
      var newHeight = (int)(image.Height + dY);
      // A drag that would shrink either side below 1 is ignored entirely.
      if (newWidth < 1 || newHeight < 1)
      {
        return;
      }

      // This matches only Shift alone. Shift combined with another modifier takes the free-resize
      // path.
      if (modifiers == Keys.Shift)
      {
        image.Width = newWidth;
        image.Height = Image.Height / Image.Width * newWidth;
      }
      else
      {
        image.Width = newWidth;
        image.Height = newHeight;
      }
      Element = image;
    }

    /// <summary>
    /// Grip action that scales from the top-left corner.
    /// </summary>
    private void TopLeftScale(PointF from, PointF to, Keys modifiers = Keys.None)
    {
      var dX = to.X - from.X;
      var dY = to.Y - from.Y;

      if (dX == 0 && dY == 0)
      {
        return;
      }

      var image = Image;

      // The top-left grip moves against the size, so dragging right or down shrinks the image.
      var newWidth = (int)(image.Width - dX);
      var newHeight = (int)(image.Height - dY);

      if (modifiers == Keys.Shift)
      {
        // The aspect ratio is taken from the current size before it is overwritten below.
        newHeight = (int)(Image.Height / Image.Width * newWidth);
      }

      if (newWidth < 1 || newHeight < 1)
      {
        return;
      }

      // Shifting the origin by the size change keeps the bottom-right corner fixed. For example,
      // width 100 with dX=10 gives width 90 and X+10.
      image.X += image.Width - newWidth;
      image.Y += image.Height - newHeight;

      image.Width = newWidth;
      image.Height = newHeight;
      Element = image;
    }

    /// <inheritdoc />
    public override string ToString() => "InteractiveImage";
  }
}
