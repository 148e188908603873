/*
 * Holds the shared state of an editable SVG shape: stroke and fill colors for light and dark mode,
 * stroke width, line cap and join, a selection made of a flag plus optional grip ids, and a
 * pending dynamic transform used to preview moves. Subclasses draw through the view model, pick
 * colors with ComputedStrokeColor and ComputedFillColor, and write SVG text with ComposeStroke,
 * ComposeFill and the FormatAttributeString helpers. While the view model builds the selection
 * buffer, visible strokes, fills and grips are painted in a color tied to the element's serial
 * number and grip id, so a pixel lookup can find what was hit. A subclass previews a move by
 * drawing with _dynamicTransform and commits it with CloneWithAppliedTransform.
 */
using System;
using System.Linq;
using Rhino.Geometry;
using Eto.Drawing;
using System.Globalization;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{ 
  /// <summary>
  /// Abstract base class for a basic SVG element.
  /// SvgElements' serial numbers are used as part of a selection buffer scheme.
  /// Each element is rendered into the selection buffer with a color based on its serial number.
  /// </summary>
  abstract class SvgElement
  {
    /// <summary>
    /// Counter shared by all elements. Every constructor, the copy constructor included, takes the
    /// next value, so a clone never shares its source's serial number.
    /// </summary>
    static uint _nextSerialNumber = 1;
    readonly uint _serialNumber;
    protected bool _hasDynamicTransform = false;
    bool _selected;
    // nullable array
    // NULL - element is not selected
    // empty array - element is selected at root level
    // non-empty - individual grips are sleected, listed in the array
    byte[] _selectedGrips;
    Eto.Drawing.Color _strokeColor;
    float _strokeWidth;
    Eto.Drawing.Color _fillColor;
    Eto.Drawing.Color _strokeColorDark;
    Eto.Drawing.Color _fillColorDark;
    PenLineCap _lineCap;
    PenLineJoin _lineJoin;
    protected Transform _dynamicTransform;

    protected SvgElement(Eto.Drawing.Color stroke, float strokeWidth, Eto.Drawing.Color fill, Eto.Drawing.Color strokeDark, Eto.Drawing.Color fillDark)
    {
      _serialNumber = _nextSerialNumber++;
      _strokeColor = stroke;
      _strokeWidth = strokeWidth;
      _fillColor = fill;
      _strokeColorDark = strokeDark;
      _fillColorDark = fillDark;
      _dynamicTransform = Transform.Identity;
    }

    /// <summary>
    /// Copies appearance and selection but takes a fresh serial number. The grip array is shared
    /// with the source by reference. The dynamic transform is reset to identity unless requested. A
    /// clone from CloneWithAppliedTransform already has the transform baked into its points, so it
    /// is not moved a second time.
    /// </summary>
    protected SvgElement(SvgElement other, bool copyDynamicTransform=false)
    {
      _serialNumber = _nextSerialNumber++;
      _selected = other._selected;
      _selectedGrips = other._selectedGrips;
      _strokeColor = other._strokeColor;
      _strokeWidth = other._strokeWidth;
      _fillColor = other._fillColor;
      _strokeColorDark = other._strokeColorDark;
      _fillColorDark = other._fillColorDark;
      _lineCap = other._lineCap;
      _lineJoin = other._lineJoin;
      if (copyDynamicTransform)
      {
        _hasDynamicTransform = other._hasDynamicTransform;
        _dynamicTransform = other._dynamicTransform;
      } 
      else
      {
        _hasDynamicTransform = false;
        _dynamicTransform = Transform.Identity;
      }
    }

    /// <summary>
    /// Copies only the attributes whose flags are set in which, and returns true if any of them
    /// differed. Once changed is true, the || skips later comparisons, but every flagged value is
    /// still assigned. Example: with StrokeColor|FillColor set, equal stroke colors and different
    /// fill colors, the result is true.
    /// </summary>
    public bool UpdateAttributes(SvgElementAttributeFlags which, SSE_SvgViewModel8 vm)
    {
      var changed = false;

      if((which & SvgElementAttributeFlags.StrokeColor) == SvgElementAttributeFlags.StrokeColor)
      {
        changed = changed || _strokeColor != vm.StrokeColor;
        _strokeColor = vm.StrokeColor;
      }

      if ((which & SvgElementAttributeFlags.StrokeWidth) == SvgElementAttributeFlags.StrokeWidth)
      {
        changed = changed || _strokeWidth != vm.StrokeWidth;
        _strokeWidth = vm.StrokeWidth;
      }

      if ((which & SvgElementAttributeFlags.StrokeColorDark) == SvgElementAttributeFlags.StrokeColorDark)
      {
        changed = changed || _strokeColorDark != vm.StrokeColorDark;
        _strokeColorDark = vm.StrokeColorDark;
      }

      if ((which & SvgElementAttributeFlags.FillColor) == SvgElementAttributeFlags.FillColor)
      {
        changed = changed || _fillColor != vm.FillColor;
        _fillColor = vm.FillColor;
      }

      if ((which & SvgElementAttributeFlags.FillColorDark) == SvgElementAttributeFlags.FillColorDark)
      {
        changed = changed || _fillColorDark != vm.FillColorDark;
        _fillColorDark = vm.FillColorDark;
      }

      if((which & SvgElementAttributeFlags.LineCap) == SvgElementAttributeFlags.LineCap)
      {
        changed = changed || _lineCap != vm.LineCapValue;
        _lineCap = vm.LineCapValue;
      }

      if ((which & SvgElementAttributeFlags.LineJoin) == SvgElementAttributeFlags.LineJoin)
      {
        changed = changed || _lineJoin != vm.LineJoinValue;
        _lineJoin = vm.LineJoinValue;
      }

      return changed;
    }

    public uint SerialNumber => _serialNumber;

    public abstract string ComposeSvgString(SSE_SvgViewModel8 vm);

    public abstract SvgElement CloneWithAppliedTransform();

    public abstract bool IsValid { get; }

    /// <summary>
    /// Draw the object into the given graphics.
    /// </summary>
    public abstract void Draw(Graphics g, SSE_SvgViewModel8 vm);

    public virtual void DrawGrips(Graphics g, SSE_SvgViewModel8 vm)
    { }

    /// <summary>
    /// A null or empty array selects the whole element. An empty array is stored as null, so
    /// _selected with a null array means top-level selection, and a non-empty array means only
    /// those grips.
    /// </summary>
    public void Select(byte[] grips)
    {
      _selected = true;
      if (grips != null && grips.Length == 0)
        grips = null;
      _selectedGrips = grips;
    }

    public void Unselect()
    {
      _selected = false;
      _selectedGrips = null;
    }


    public bool IsTopLevelObjectSelected => _selected && _selectedGrips == null;

    /// <summary>
    /// True for both whole-element and grip selections.
    /// </summary>
    public bool IsSelectedOrHasSelectedGrips => _selected;

    /// <summary>
    /// Scans the selected grip ids in order. The result is false when the whole element is
    /// selected, because the array is then null, so callers test IsTopLevelObjectSelected as well.
    /// </summary>
    public bool IsGripSelected(byte gripId)
    {
      if (_selected && _selectedGrips != null)
      {
        foreach (var id in _selectedGrips)
        {
          if (id == gripId)
            return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Marks a preview only for a non-identity transform, so passing Transform.Identity ends the
    /// preview.
    /// </summary>
    public void SetDynamicTransform(Transform transform)
    {
      _dynamicTransform = transform;
      _hasDynamicTransform = !_dynamicTransform.IsIdentity;
    }

    public bool HasDynamicTransform => _hasDynamicTransform;

    public float StrokeWidth
    {
      get => _strokeWidth;
      set => _strokeWidth = value;
    }

    public void SetStrokeColor(Eto.Drawing.Color c, bool dark)
    {
      if (dark)
        _strokeColorDark = c;
      else
        _strokeColor = c;
    }

    public Eto.Drawing.Color StrokeColor(bool dark)
    {
      if (dark)
        return _strokeColorDark;
      return _strokeColor;
    }

    /// <summary>
    /// Picks the dark or light stroke from the view model's mode, or light when vm is null. While
    /// the selection buffer is built, any color with nonzero alpha is replaced by the buffer color.
    /// A fully transparent color stays transparent and so adds no hit area.
    /// </summary>
    protected Eto.Drawing.Color ComputedStrokeColor(SSE_SvgViewModel8 vm)
    {
      var c = (vm != null && vm.DarkMode) ? _strokeColorDark : _strokeColor;
      if(vm!= null && vm.CreatingSelectionBuffer)
      {
        if (c.Ab > 0)
          return vm.SelectionBufferColor();
      }
      return c;
    }

    public void SetFillColor(Eto.Drawing.Color c, bool dark)
    {
      if (dark)
        _fillColorDark = c;
      else
        _fillColor = c;
    }

    protected Eto.Drawing.Color ComputedFillColor(SSE_SvgViewModel8 vm)
    {
      var c = (vm != null && vm.DarkMode) ? _fillColorDark : _fillColor;
      if (vm != null && vm.CreatingSelectionBuffer)
      {
        if (c.Ab > 0)
          return vm.SelectionBufferColor();
      }
      return c;
    }

    public void SetLineCap(PenLineCap cap)
    {
      _lineCap = cap;
    }

    public void SetLineJoin(PenLineJoin join)
    {   
      _lineJoin = join;
    }

    /// <summary>
    /// Builds the stroke attributes, including a custom stroke-dark attribute. Opacity is written
    /// only when the alpha byte is under 255, as the 0–1 float alpha: Ab 128 gives A of about 0.502
    /// and stroke-opacity="0.502". Width is left out within 0.01 of 1, cap when Butt and join when
    /// Miter. Any cap other than Round is written as square, and any join other than Round as
    /// bevel.
    /// </summary>
    protected string ComposeStroke()
    {
      string s = FormatAttributeString("stroke", _strokeColor);
      s += FormatAttributeString("  stroke-dark", _strokeColorDark);
      if (_strokeColor.Ab < 255)
      {
        s += FormatAttributeString(" stroke-opacity", _strokeColor.A);
      }
      if (Math.Abs(_strokeWidth - 1) >= 0.01)
      {
        s += FormatAttributeString(" stroke-width", _strokeWidth);
      }
      if (_lineCap != PenLineCap.Butt)
      {
        var cap = "square";
        if (_lineCap == PenLineCap.Round)
          cap = "round";
        s += FormatAttributeString("  stroke-linecap", cap);
      }

      if (_lineJoin != PenLineJoin.Miter)
      {
        var join = "bevel";
        if (_lineJoin == PenLineJoin.Round)
          join = "round";
        s += FormatAttributeString("  stroke-linejoin", join);
      }

      return s;
    }

    /// <summary>
    /// Open shapes and fully transparent fills get fill="none". Otherwise the output holds fill,
    /// the custom fill-dark attribute and, below full alpha, fill-opacity.
    /// </summary>
    protected string ComposeFill(bool closedObject)
    {
      if(!closedObject || _fillColor.Ab == 0)
      {
        return "fill=\"none\"";
      } else
      {
        string s = FormatAttributeString("fill", _fillColor);
        s += FormatAttributeString("  fill-dark", _fillColorDark);
        if (_fillColor.Ab < 255)
        {
          s += FormatAttributeString(" fill-opacity", _fillColor.A);
        }
        return s;
      }
    }

    public void SortPoints(PointF point1, PointF point2, out float minX, out float minY, out float maxX, out float maxY)
    {
      minX = Math.Min(point1.X, point2.X);
      minY = Math.Min(point1.Y, point2.Y);
      maxX = Math.Max(point1.X, point2.X);
      maxY = Math.Max(point1.Y, point2.Y);
    }

    public static string FormatAttributeString(string key, string value) => key + "=\"" + value + "\"";

    public static string FormatAttributeString(string key, int value) => $"{key}=\"{value}\"";

    public static string FormatAttributeString(string key, Eto.Drawing.Color value) => key + "=\"" + value.ToHex() + "\"";

    public static string FormatAttributeString(string key, double value)
    {
      return key + "=\"" + SvgElement.Format(value) + "\"";
    }

    /// <summary>
    /// The G format makes decimalPlaces a count of significant digits, not places after the point:
    /// 12.3456 gives "12.3". Invariant culture keeps the period as the separator.
    /// </summary>
    public static string Format(double value, int decimalPlaces=3)
    {
      string format = $"G{decimalPlaces}";
      return value.ToString(format, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Fills and outlines a grip ellipse with a 2.5 pixel pen, which is disposed after use.
    /// </summary>
    private static void DrawGripHelper(Graphics g, RectangleF rectangle, Eto.Drawing.Color fill, Eto.Drawing.Color stroke)
    {
      g.FillEllipse(fill, rectangle);
      using (var pen = new Pen(stroke, 2.5f))
      {
        g.DrawEllipse(pen, rectangle);
      }
    }

    /// <summary>
    /// Draws a wire connecting two points, used for dynamic manipulations of grips such as dragging,
    /// </summary>
    public void DrawGripWire(Graphics g, Point2d point1, Point2d point2, Eto.Drawing.Color strokeColor, SSE_SvgViewModel8 vm)
    {
      // Wires are left out of the selection buffer, so they cannot be picked.
      if (vm.CreatingSelectionBuffer)
        return;
      var xfPoint1 = vm.WorldToScreen(point1);
      var xfPoint2 = vm.WorldToScreen(point2);
      using (var pen = new Pen(strokeColor, 2.0f))
      {
        pen.DashStyle = DashStyles.Dash; 
        g.DrawLine(pen, (float)xfPoint1.X, (float)xfPoint1.Y, (float)xfPoint2.X, (float)xfPoint2.Y);
      }
    }

    /// <summary>
    /// Draws a 7 by 7 pixel grip centered on the screen position of point. In the selection buffer,
    /// fill and outline both use the color built from parent's serial number and localGripId, so a
    /// hit leads back to one grip of one element. Otherwise a selected grip is yellow, and an
    /// unselected one is white with the given outline.
    /// </summary>
    protected void DrawGrip(Graphics g, Point2d point, Eto.Drawing.Color strokeColor, SSE_SvgViewModel8 vm, SvgElement parent, byte localGripId)
    {
      var screenPoint = vm.WorldToScreen(point);

      // To the various calculations below, a translation of (-3.5, -3.5) has been applied
      // to the screenpoints so the grip is centered around the point in screen space.
      var screenRect = new RectangleF((float)(screenPoint.X - 3.5), (float)(screenPoint.Y - 3.5), 7, 7);

      if(vm.CreatingSelectionBuffer)
      {
        var col = SSE_SvgViewModel8.ColorFromSerialNumber(parent.SerialNumber, localGripId);
        DrawGripHelper(g, screenRect, col, col);
      } else
      {
        bool isSelected = false;
        if(_selected && _selectedGrips != null)
        {
          foreach (var gripId in _selectedGrips)
          {
            if(gripId == localGripId)
            {
              isSelected = true;
              break;
            }
          }
        }
        if (isSelected)
        {
          DrawGripHelper(g, screenRect, SelectionColor, SelectionColor);
        }
        else
        {
          DrawGripHelper(g, screenRect, Eto.Drawing.Colors.White, strokeColor);
        }        
      }
    }

    public static Eto.Drawing.Color GripColor => Eto.Drawing.Colors.Blue;

    public static Eto.Drawing.Color SelectionColor => Eto.Drawing.Colors.Yellow;

    /// <summary>
    /// Keeps the color and halves its alpha for the ghost drawn at the old position during a
    /// preview: alpha 1 becomes 0.5.
    /// </summary>
    public static Eto.Drawing.Color DynamicGhostColor(Eto.Drawing.Color c)
    {
      var result = new Eto.Drawing.Color(c, c.A * 0.5f);
      return result;
    }

    /// <summary>
    /// Returns a new pen carrying the element's cap and join; the caller owns it and must dispose
    /// it.
    /// </summary>
    protected Pen BuildStrokePen(Eto.Drawing.Color c, float width)
    {
      var pen = new Pen(c, width);
      pen.LineCap = _lineCap;
      pen.LineJoin = _lineJoin;
      return pen;
    }
  }
}
