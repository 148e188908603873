/*
 * Lays out one tab of a tab strip and traces its outline. MakePath decides whether the icon and
 * the text show, then grows the caller's rectangle along the strip's axis to fit padding, icon and
 * text. It records where the icon and text go, then draws the tab outline into three paths: the
 * full outline, its straight pieces alone and its arcs alone. The final rectangle is stored in
 * Bounds and handed back through the ref parameter. The path properties dispose the path they
 * replace, and Dispose releases all three.
 */
using System;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class BaseTabControlItem : IDisposable
  {
    private GraphicsPath _path;
    private GraphicsPath _straightEdges;
    private GraphicsPath _arcs;
    private Icon _image;
    private string _text;
    private string _toolTip;

    /// <summary>
    /// Empty until MakePath runs; MakePath resets it first and sets it to the final tab rectangle
    /// at the end.
    /// </summary>
    public RectangleF Bounds { get; protected set; } = RectangleF.Empty;

    public BaseTabControlItem()
    {
    }

    /// <summary>
    /// Nulling each field after disposing it means a later Dispose, or a later path assignment,
    /// does not dispose the same path twice.
    /// </summary>
    public virtual void Dispose()
    {
      _path?.Dispose();
      _path = null;
      _straightEdges?.Dispose();
      _straightEdges = null;
      _arcs?.Dispose();
      _arcs = null;
    }

    /// <summary>
    /// On entry, rect's location marks where this tab starts. Along the strip's axis its size is
    /// rebuilt from zero; across the axis its existing size is kept and used for centering. On
    /// return, rect holds the tab's bounds, so the caller can place the next tab from it.
    /// </summary>
    public void MakePath(
      TabControlDisplayStyle displayStyle,
      ControlBarDockLocation dockLocation,
      Font font,
      bool roundCornersOnFirstItem,
      int index,
      float textScale,
      ref RectangleF rect)
    {
      // Assigning through the properties disposes the paths left by any earlier call.
      Path = new GraphicsPath();
      StraightEdges = new GraphicsPath();
      Arcs = new GraphicsPath();

      var full = Path;
      var straights = StraightEdges;
      var arcs = Arcs;

      // Each straight segment is added to the continuous outline and also as its own figure in the
      // straight-edge path, so that path holds separate segments that can be drawn on their own.
      void AddLineSeg(float x1, float y1, float x2, float y2)
      {
        full.AddLine(x1, y1, x2, y2);
        straights.StartFigure();
        straights.AddLine(x1, y1, x2, y2);
      }

      // Arcs are split the same way: continuous in the full outline, separate figures in the arc
      // path.
      void AddArcSeg(float x, float y, float z, float ab, float startAngle, float sweepAngle)
      {
        full.AddArc(x, y, z, ab, startAngle, sweepAngle);
        arcs.StartFigure();
        arcs.AddArc(x, y, z, ab, startAngle, sweepAngle);
      }

      Bounds = RectangleF.Empty;

      // Unless the overrides are set, at least one of icon and text always shows. For example, the
      // Text style at scale 1 gives text only, and any style at scale 0.01 or less gives icon
      // only.
      var showBitmap = displayStyle != TabControlDisplayStyle.Text || textScale <= 0.01f;
      // A non-null ShowBitmap or ShowText replaces the computed choice, which can leave neither
      // shown.
      showBitmap = ShowBitmap ?? showBitmap;

      var showText = displayStyle != TabControlDisplayStyle.Bitmap && textScale > 0.01f;

      showText = ShowText ?? showText;

      var sizef = SizeF.Empty;
      var size = OverrideImageSize ?? BaseTabControl.ImageSize;

      var innerRadius = InnerArcRadius;
      var outerRadius = OuterArcRadius;
      // AddArc takes a bounding box, so each corner uses a square of twice the radius.
      var iheight = innerRadius * 2;
      var oheight = outerRadius * 2;

      if (showText)
      {
        var text = Text;

        // An empty label still measures a sample string, so the tab keeps a text-sized extent.
        if (string.IsNullOrEmpty(text))
          text = "Wj";

        sizef = font.TextSize(text);
        TextWidth = sizef.Width * textScale;
      }
      else
      {
        TextWidth = 0;
        TextLocation = PointF.Empty;
      }

      if (!showBitmap)
        ImageRectangle = RectangleF.Empty;

      // For Left and Right docking, tabs stack vertically. The text's measured width is added to
      // rect.Height, and its height is centered across rect.Width.
      if (dockLocation == ControlBarDockLocation.Left || dockLocation == ControlBarDockLocation.Right)
      {
        // Height restarts from the padding, and each element is placed at the current rect.Bottom
        // before it is added. For example, with an 8 padding, a 16 high icon and 40 wide text at
        // scale 1, the height is 8+16+4+40+8 = 76.
        rect.Height = ItemPadding.Width;

        if (showBitmap)
        {
          ImageRectangle = new RectangleF(new PointF(
              rect.Left + ItemPadding.Height + 1,
              rect.Bottom), size);

          rect.Height += size.Height;
        }

        bool isLeft = dockLocation == ControlBarDockLocation.Left;

        if (showText)
        {
          if (showBitmap)
            rect.Height += 4;

          // width1 is the margin that centers the text's height across the tab. The text x is
          // measured from the left edge for Left docking and from the right edge for Right
          // docking.
          var width1 = (rect.Width - sizef.Height) / 2;

          TextLocation = new PointF(
              isLeft ? rect.Left + width1 - 2 : rect.Right - width1 + 1,
              rect.Bottom);

          rect.Height += sizef.Width * textScale;
        }


        rect.Height += ItemPadding.Width;

        // The outline starts at y = -1 on the docked side and runs down to the bottom of the
        // display. Concave corners of the inner radius join the strip edge, and convex corners of
        // the outer radius round the free side.
        var offScreenBottom = Screen.DisplayBounds.Bottom;

        if (isLeft)
        {
          AddLineSeg(rect.Right + 1, -1, rect.Right - 1, -1);
          AddLineSeg(rect.Right - 1, -1, rect.Right - 1, rect.Top - innerRadius);
          AddArcSeg(rect.Right - iheight - 1, rect.Top - iheight, iheight, iheight, 0, 90);
          AddLineSeg(rect.Right - innerRadius - 1, rect.Top, rect.Left + outerRadius, rect.Top);
          AddArcSeg(rect.Left, rect.Top, oheight, oheight, -90, -90);
          AddLineSeg(rect.Left, rect.Top + outerRadius, rect.Left, rect.Bottom - outerRadius);
          AddArcSeg(rect.Left, rect.Bottom - oheight, oheight, oheight, 180, -90);
          AddLineSeg(rect.Left + outerRadius, rect.Bottom, rect.Right - innerRadius - 1, rect.Bottom);
          AddArcSeg(rect.Right - iheight - 1, rect.Bottom, iheight, iheight, 270, 90);
          AddLineSeg(rect.Right - 1, rect.Bottom + innerRadius, rect.Right - 1, offScreenBottom);
          AddLineSeg(rect.Right - 1, offScreenBottom + innerRadius, rect.Right + 1, offScreenBottom);
        }
        else
        {
          var prect = rect.Right;

          AddLineSeg(rect.Left - 1, -1, rect.Left + 1, -1);
          AddLineSeg(rect.Left + 1, -1, rect.Left + 1, rect.Top - innerRadius);
          AddArcSeg(rect.Left + 1, rect.Top - iheight, iheight, iheight, 180, -90);
          AddLineSeg(rect.Left + innerRadius + 1, rect.Top, prect - outerRadius, rect.Top);
          AddArcSeg(prect - oheight, rect.Top, oheight, oheight, -90, 90);
          AddLineSeg(prect, rect.Top + outerRadius, prect, rect.Bottom - outerRadius);
          AddArcSeg(prect - oheight, rect.Bottom - oheight, oheight, oheight, 0, 90);
          AddLineSeg(prect - outerRadius, rect.Bottom, rect.Left + innerRadius + 1, rect.Bottom);
          AddArcSeg(rect.Left + 1, rect.Bottom, iheight, iheight, 270, -90);
          AddLineSeg(rect.Left + 1, rect.Bottom + innerRadius, rect.Left + 1, offScreenBottom);
          AddLineSeg(rect.Left + 1, offScreenBottom, rect.Left - 1, offScreenBottom);
        }

      }
      else if (dockLocation == ControlBarDockLocation.BottomFlipped)
      {
        rect.Width = ItemPadding.Width;

        if (showBitmap)
        {
          ImageRectangle = new RectangleF(new PointF(
              rect.Right,
              rect.Top + ItemPadding.Height), size);

          rect.Width += size.Width;
        }

        if (showText)
        {
          if (showBitmap)
            rect.Width += 4;

          TextLocation = new PointF(rect.Right, rect.Top + (rect.Height - sizef.Height) / 2);
          rect.Width += sizef.Width * textScale;
        }

        rect.Width += ItemPadding.Width;

        var x = rect.Location.X;
        var y = rect.Location.Y;

        AddLineSeg(rect.Left - innerRadius - x, y - 1, rect.Left - innerRadius - x, y);
        AddLineSeg(rect.Left - innerRadius - x, y, rect.Left - innerRadius, y);
        AddArcSeg(rect.Left - iheight, y, iheight, iheight, 270, 90);
        AddLineSeg(rect.Left, y + innerRadius, rect.Left, rect.Bottom - outerRadius);
        AddArcSeg(rect.Left, rect.Bottom - oheight, oheight, oheight, 180, -90);
        AddLineSeg(rect.Left + outerRadius, rect.Bottom, rect.Right - outerRadius, rect.Bottom);

        var right = Screen.DisplayBounds.Right;

        AddArcSeg(rect.Right - oheight, rect.Bottom - oheight, oheight, oheight, 90, -90);
        AddLineSeg(rect.Right, rect.Bottom - outerRadius, rect.Right, y + innerRadius);
        AddArcSeg(rect.Right, y, iheight, iheight, 180, 90);
        AddLineSeg(rect.Right + innerRadius, y, right, y);
        AddLineSeg(right, y, right, y + 1);
      }
      else
      {
        rect.Width = ItemPadding.Width;

        if (showBitmap)
        {
          ImageRectangle = new RectangleF(new PointF(
              rect.Right,
              rect.Top + ItemPadding.Height + 1), size);

          rect.Width += size.Width;
        }

        if (showText)
        {
          if (showBitmap)
            rect.Width += 4;

          TextLocation = new PointF(rect.Right, rect.Top + (rect.Height - sizef.Height) / 2);
          rect.Width += sizef.Width * textScale;
        }

        rect.Width += ItemPadding.Width;

        var bottom = rect.Bottom;
        var x = rect.Location.X;

        AddLineSeg(rect.Left - innerRadius - x, bottom + 1, rect.Left - innerRadius - x, bottom - 1);
        AddLineSeg(rect.Left - innerRadius - x, bottom - 1, rect.Left - innerRadius, bottom - 1);
        AddArcSeg(rect.Left - iheight, bottom - iheight - 1, iheight, iheight, 90, -90);
        AddLineSeg(rect.Left, bottom - innerRadius - 1, rect.Left, rect.Top + outerRadius);
        AddArcSeg(rect.Left, rect.Top, oheight, oheight, 180, 90);

        AddLineSeg(rect.Left + outerRadius, rect.Top, rect.Right - outerRadius, rect.Top);


        var right = Screen.DisplayBounds.Right;

        AddArcSeg(rect.Right - oheight, rect.Top, oheight, oheight, 270, 90);
        AddLineSeg(rect.Right, rect.Top + outerRadius, rect.Right, bottom - innerRadius - 1);
        AddArcSeg(rect.Right, bottom - iheight - 1, iheight, iheight, 180, -90);
        AddLineSeg(rect.Right + innerRadius, bottom - 1, right, bottom - 1);
        AddLineSeg(right, bottom - 1, right, bottom + 1);
      }

      Bounds = rect;
    }

    /// <summary>
    /// These radii are shared by every item and are read only when MakePath runs, so changing them
    /// affects only outlines built afterwards.
    /// </summary>
    private static float _innerArcRadius = 3;
    private static float _outerArcRadius = 5;

    public static float InnerArcRadius
    {
      get
      {
        return _innerArcRadius;
      }
      set
      {
        if (_innerArcRadius != value)
        {
          _innerArcRadius = value;
        }
      }
    }

    public static float OuterArcRadius
    {
      get
      {
        return _outerArcRadius;
      }
      set
      {
        if (_outerArcRadius != value)
        {
          _outerArcRadius = value;
        }
      }
    }

    /// <summary>
    /// Width is added at both ends of the tab along the strip's axis; Height offsets the icon
    /// across it.
    /// </summary>
    public static Size ItemPadding { get; } = new Size(8, 4);

    public bool IsMouseOver { get; set; }

    /// <summary>
    /// Assigning a different path disposes the old one. Reassigning the same instance does nothing,
    /// so it is not disposed while still in use.
    /// </summary>
    public GraphicsPath Path
    {
      get
      {
        return _path;
      }
      set
      {
        if (!ReferenceEquals(_path, value))
        {
          _path?.Dispose();
          _path = value;
        }
      }
    }

    public GraphicsPath StraightEdges
    {
      get
      {
        return _straightEdges;
      }
      set
      {
        if (!ReferenceEquals(_straightEdges, value))
        {
          _straightEdges?.Dispose();
          _straightEdges = value;
        }
      }
    }

    public GraphicsPath Arcs
    {
      get
      {
        return _arcs;
      }
      set
      {
        if (!ReferenceEquals(_arcs, value))
        {
          _arcs?.Dispose();
          _arcs = value;
        }
      }
    }

    /// <summary>
    /// The icon is not disposed by this setter or by Dispose.
    /// </summary>
    public virtual Icon Image
    {
      get
      {
        return _image;
      }
      set
      {
        if (!ReferenceEquals(_image, value))
        {
          _image = value;
        }
      }
    }

    public RectangleF ImageRectangle { get; set; }

    public PointF TextLocation { get; set; }

    public virtual string Text
    {
      // Never returns null; an unset label reads as an empty string.
      get { return _text ?? ""; }
      set
      {
        if (!string.Equals(_text, value, StringComparison.Ordinal))
        {
          _text = value;
        }
      }
    }

    public virtual string ToolTip
    {
      get
      {
        return _toolTip;
      }
      set
      {
        if (!string.Equals(_toolTip, value, StringComparison.Ordinal))
        {
          _toolTip = value;
        }
      }
    }

    public float TextWidth { get; set; }

    /// <summary>
    /// Null lets MakePath decide from the display style and text scale.
    /// </summary>
    public bool? ShowText { get; set; }

    public bool? ShowBitmap { get; set; }

    /// <summary>
    /// When set, replaces BaseTabControl.ImageSize for this item's icon area.
    /// </summary>
    public Size? OverrideImageSize { get; set; }
  }
}
