/*
 * Replays a WPF PathGeometry held behind an Eto graphics path into a Display2dPath, reading it
 * only by reflection. TryRead checks the geometry type, reads its transform once and hands each
 * figure to ReadFigure. ReadFigure moves to the figure start and passes every segment to
 * ReadSegment along with a running current point. ReadSegment dispatches on the segment's type
 * name, routing poly segments through ReadPolySegment and arcs through ReadArcSegment, which
 * solves the ellipse centre and emits cubic Beziers. All geometry is computed in untransformed
 * coordinates, and each emitted point is mapped through Xform only at the last step.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using Eto.Drawing;
using Rhino.Display;
using Rhino.Geometry;

namespace Rhino.UI
{
  /// <summary>
  /// Reads an <see cref="IGraphicsPath"/> drawn from a WPF <c>PathGeometry</c> - the platform Eto
  /// WPF backend hands out - by walking its figures and segments.
  /// </summary>
  /// <remarks>
  /// <para>
  /// Unlike the macOS path, which is already in shape space, a geometry carries its transform, so
  /// every point is mapped through it before being handed to the local path.
  /// </para>
  /// <para>
  /// WPF describes an arc by its endpoints and radii rather than by a centre, so each arc is
  /// rebuilt as a run of cubic segments.
  /// </para>
  /// </remarks>
  internal static class EtoWpfGraphicsPathReader
  {
    public static bool TryRead(IGraphicsPath path, Display2dPath output)
    {
      if (path is null || output is null)
      {
        return false;
      }

      object? geometry;
      try
      {
        geometry = path.ControlObject;
      }
      catch (Exception)
      {
        return false;
      }
      // The type is compared by exact full name, so a type derived from PathGeometry is rejected.
      if (geometry is null || geometry.GetType().FullName != "System.Windows.Media.PathGeometry")
      {
        return false;
      }

      var figures = Get(geometry, "Figures") as IEnumerable;
      if (figures is null)
      {
        return false;
      }
      // A null Transform means identity; only an unreadable matrix rejects the path.
      if (!TryGetTransform(Get(geometry, "Transform"), out var xform))
      {
        return false;
      }

      // A geometry with no figures returns false, because nothing was drawn.
      var drewSomething = false;
      foreach (var figure in figures)
      {
        if (!ReadFigure(figure, xform, output))
        {
          return false;
        }
        drewSomething = true;
      }
      return drewSomething;
    }

    /// <summary>
    /// current tracks the untransformed end of the last segment. Arc reconstruction needs its start
    /// point in geometry space, before Xform is applied.
    /// </summary>
    static bool ReadFigure(object figure, Xform xform, Display2dPath output)
    {
      if (figure is null || !TryPoint(Get(figure, "StartPoint"), out var start))
      {
        return false;
      }
      output.MoveTo(xform.Map(start));
      var current = start;

      // A figure whose Segments cannot be read as a sequence still emits its start move and counts
      // as read.
      if (Get(figure, "Segments") is IEnumerable segments)
      {
        foreach (var segment in segments)
        {
          // IsStroked is acted on only when it reads as a bool, so a segment without that property
          // is drawn.
          if (Get(segment, "IsStroked") is bool stroked && !stroked)
          {
            // Unstroked segments cannot be expressed by the local path, so the path is rejected.
            return false;
          }
          if (!ReadSegment(segment, xform, output, ref current))
          {
            return false;
          }
        }
      }

      // IsClosed closes the figure only when it reads as a true bool; any other value leaves the
      // figure open.
      if (Get(figure, "IsClosed") is bool closed && closed)
      {
        output.CloseFigure();
      }
      return true;
    }

    static bool ReadSegment(object segment, Xform xform, Display2dPath output, ref RawPoint current)
    {
      if (segment is null)
      {
        return false;
      }

      // Dispatch uses the short type name. Any unknown segment type rejects the path.
      switch (segment.GetType().Name)
      {
        case "LineSegment":
          if (!TryPoint(Get(segment, "Point"), out var line))
          {
            return false;
          }
          output.LineTo(xform.Map(line));
          // current keeps the raw point, not the mapped one, so a following arc starts from
          // geometry coordinates.
          current = line;
          return true;

        case "PolyLineSegment":
          return ReadPolySegment(Get(segment, "Points"), 1, xform, output, ref current);

        case "BezierSegment":
          if (!TryPoint(Get(segment, "Point1"), out var bc1) || !TryPoint(Get(segment, "Point2"), out var bc2) || !TryPoint(Get(segment, "Point3"), out var bend))
          {
            return false;
          }
          output.CubicBezierTo(xform.Map(bc1), xform.Map(bc2), xform.Map(bend));
          current = bend;
          return true;

        case "PolyBezierSegment":
          return ReadPolySegment(Get(segment, "Points"), 3, xform, output, ref current);

        case "QuadraticBezierSegment":
          if (!TryPoint(Get(segment, "Point1"), out var qcontrol) || !TryPoint(Get(segment, "Point2"), out var qend))
          {
            return false;
          }
          output.QuadraticBezierTo(xform.Map(qcontrol), xform.Map(qend));
          current = qend;
          return true;

        case "PolyQuadraticBezierSegment":
          return ReadPolySegment(Get(segment, "Points"), 2, xform, output, ref current);

        case "ArcSegment":
          return ReadArcSegment(segment, xform, output, ref current);

        default:
          return false;
      }
    }

    /// <summary>
    /// stride is the number of points per emitted segment: 1 for lines, 2 for quadratic curves and
    /// 3 for cubic curves. All points are gathered and validated before anything is emitted. Six
    /// points with stride 3 give two cubics, while five points with stride 2, or an empty list, are
    /// rejected with no output.
    /// </summary>
    static bool ReadPolySegment(object? points, int stride, Xform xform, Display2dPath output, ref RawPoint current)
    {
      if (points is not IEnumerable enumerable)
      {
        return false;
      }
      var list = new List<RawPoint>();
      foreach (var point in enumerable)
      {
        if (!TryPoint(point, out var p))
        {
          return false;
        }
        list.Add(p);
      }
      if (list.Count < stride || list.Count % stride != 0)
      {
        return false;
      }
      for (var i = 0; i < list.Count; i += stride)
      {
        switch (stride)
        {
          case 1:
            output.LineTo(xform.Map(list[i]));
            break;
          case 2:
            output.QuadraticBezierTo(xform.Map(list[i]), xform.Map(list[i + 1]));
            break;
          default:
            output.CubicBezierTo(xform.Map(list[i]), xform.Map(list[i + 1]), xform.Map(list[i + 2]));
            break;
        }
      }
      // The last point of the last group becomes the new current point.
      current = list[list.Count - 1];
      return true;
    }

    // Rebuilds a WPF arc - described by its endpoint and radii - from the start point, by computing
    // the ellipse centre and then approximating the sweep with cubic segments.
    static bool ReadArcSegment(object segment, Xform xform, Display2dPath output, ref RawPoint current)
    {
      if (!TryPoint(Get(segment, "Point"), out var end))
      {
        return false;
      }
      var size = Get(segment, "Size");
      // The radii come from Size.Width and Size.Height, and RotationAngle is in degrees. An
      // IsLargeArc that is not a bool rejects the arc.
      if (!TryDouble(size, "Width", out var rx) || !TryDouble(size, "Height", out var ry) || !TryDouble(segment, "RotationAngle", out var phi) || Get(segment, "IsLargeArc") is not bool largeArc)
      {
        return false;
      }
      var sweepDirection = Get(segment, "SweepDirection");
      if (sweepDirection is null)
      {
        return false;
      }
      // Any SweepDirection text other than Clockwise is treated as counterclockwise.
      var clockwise = string.Equals(sweepDirection.ToString(), "Clockwise", StringComparison.Ordinal);

      if (Math.Abs(end.X - current.X) < 1e-12 && Math.Abs(end.Y - current.Y) < 1e-12)
      {
        // A degenerate arc draws nothing.
        return true;
      }

      rx = Math.Abs(rx);
      ry = Math.Abs(ry);
      // A zero radius cannot bend the segment, so the arc falls back to a straight line to its
      // end.
      if (rx < 1e-12 || ry < 1e-12)
      {
        output.LineTo(xform.Map(end));
        current = end;
        return true;
      }

      var rad = phi * Math.PI / 180.0;
      var cos = Math.Cos(rad);
      var sin = Math.Sin(rad);

      // Correct the radii if they are too small to span the endpoints.
      var dx2 = (current.X - end.X) * 0.5;
      var dy2 = (current.Y - end.Y) * 0.5;
      // x1p and y1p are the half-chord rotated into the ellipse's own axes.
      var x1p = cos * dx2 + sin * dy2;
      var y1p = -sin * dx2 + cos * dy2;
      // A lambda above 1 means the endpoints lie farther apart than the ellipse can span, and
      // scaling both radii by its square root makes them just fit. Example: from (0,0) to (10,0)
      // with radii 2 and no rotation, x1p = -5, y1p = 0 and lambda = 25/4 = 6.25, so both radii
      // become 5.
      var lambda = x1p * x1p / (rx * rx) + y1p * y1p / (ry * ry);
      if (lambda > 1)
      {
        var factor = Math.Sqrt(lambda);
        rx *= factor;
        ry *= factor;
      }

      var rxSq = rx * rx;
      var rySq = ry * ry;
      var denom = rxSq * y1p * y1p + rySq * x1p * x1p;
      // A vanishing denominator means the rotated half-chord is effectively zero. The centre
      // cannot be solved then, so the path is rejected.
      if (denom < 1e-12)
      {
        return false;
      }
      // The radicand is clamped at zero so that rounding after the radius correction cannot
      // produce NaN. In the example it is exactly zero, so the centre is the chord midpoint (5,0).
      var sign = Math.Sqrt(Math.Max(0, (rxSq * rySq - rxSq * y1p * y1p - rySq * x1p * x1p) / denom));
      // Of the two possible centres, this chooses the one that gives the requested arc size and
      // direction.
      if (largeArc == clockwise)
      {
        sign = -sign;
      }
      var cxp = sign * rx * y1p / ry;
      var cyp = -sign * ry * x1p / rx;

      var cx = cos * cxp - sin * cyp + (current.X + end.X) * 0.5;
      var cy = sin * cxp + cos * cyp + (current.Y + end.Y) * 0.5;

      // These are parametric angles on the unit circle after dividing out the radii. Continuing
      // the example, startAngle = atan2(0, -1) = pi and the end angle is 0, so the sweep is -pi
      // before adjustment.
      var startAngle = Math.Atan2((y1p - cyp) / ry, (x1p - cxp) / rx);
      var sweep = Math.Atan2((-y1p - cyp) / ry, (-x1p - cxp) / rx) - startAngle;
      // Clockwise arcs get a positive sweep and counterclockwise arcs a negative one. In the
      // example, a clockwise arc becomes +pi.
      if (clockwise && sweep < 0)
      {
        sweep += 2 * Math.PI;
      }
      else if (!clockwise && sweep > 0)
      {
        sweep -= 2 * Math.PI;
      }

      // At most a quarter turn per cubic segment.
      var segments = (int)Math.Ceiling(Math.Abs(sweep) / (Math.PI / 2) - 1e-9);
      // The small epsilon keeps an exact quarter turn at one segment instead of rounding it up to
      // two, and the clamp covers a sweep near zero. The example sweep of pi gives two segments.
      if (segments < 1)
      {
        segments = 1;
      }
      var step = sweep / segments;
      // alpha sets the Bezier handle length relative to the angle derivative for one step. For a
      // quarter turn it is 4/3 * tan(pi/8), about 0.5523.
      var alpha = 4.0 / 3.0 * Math.Tan(step / 4);
      var angle = startAngle;
      for (var s = 0; s < segments; s++)
      {
        var next = angle + step;
        // angle advances by exactly step, so each piece starts where the previous one ended. The
        // first piece starts on the ellipse at the current point, where the output already stands.
        var p0 = EllipsePoint(cx, cy, rx, ry, cos, sin, angle);
        var p3 = EllipsePoint(cx, cy, rx, ry, cos, sin, next);
        var d0 = EllipseTangent(rx, ry, cos, sin, angle);
        var d1 = EllipseTangent(rx, ry, cos, sin, next);
        output.CubicBezierTo(
          xform.Map(new RawPoint(p0.X + alpha * d0.X, p0.Y + alpha * d0.Y)),
          xform.Map(new RawPoint(p3.X - alpha * d1.X, p3.Y - alpha * d1.Y)),
          xform.Map(p3));
        angle = next;
      }
      // current is set to the exact end point rather than the last computed p3, so rounding in the
      // ellipse math does not carry into the next segment.
      current = end;
      return true;
    }

    /// <summary>
    /// Maps a parametric angle to a point on the ellipse rotated by phi about its centre.
    /// </summary>
    static RawPoint EllipsePoint(double cx, double cy, double rx, double ry, double cosPhi, double sinPhi, double angle)
    {
      var x = rx * Math.Cos(angle);
      var y = ry * Math.Sin(angle);
      return new RawPoint(cx + cosPhi * x - sinPhi * y, cy + sinPhi * x + cosPhi * y);
    }

    /// <summary>
    /// The derivative of EllipsePoint with respect to the angle, with no centre term; it gives the
    /// direction of the Bezier handles.
    /// </summary>
    static RawPoint EllipseTangent(double rx, double ry, double cosPhi, double sinPhi, double angle)
    {
      var x = -rx * Math.Sin(angle);
      var y = ry * Math.Cos(angle);
      return new RawPoint(cosPhi * x - sinPhi * y, sinPhi * x + cosPhi * y);
    }

    static bool TryGetTransform(object? transform, out Xform xform)
    {
      xform = Xform.Identity;
      if (transform is null)
      {
        return true;
      }
      var value = Get(transform, "Value");
      if (value is null)
      {
        return false;
      }
      // All six matrix entries must be exact boxed doubles; any other type rejects the whole path.
      if (!TryDouble(value, "M11", out var m11) || !TryDouble(value, "M12", out var m12) || !TryDouble(value, "M21", out var m21) || !TryDouble(value, "M22", out var m22) || !TryDouble(value, "OffsetX", out var dx) || !TryDouble(value, "OffsetY", out var dy))
      {
        return false;
      }
      xform = new Xform(m11, m12, m21, m22, dx, dy);
      return true;
    }

    static object? Get(object instance, string name)
    {
      if (instance is null)
      {
        return null;
      }
      // PropertyInfo lookups, with misses stored as null, are cached per runtime type and name
      // across all calls and threads.
      var property = _properties.GetOrAdd((instance.GetType(), name), static key => key.Item1.GetProperty(key.Item2, BindingFlags.Public | BindingFlags.Instance)!);
      if (property is null)
      {
        return null;
      }
      try
      {
        return property.GetValue(instance);
      }
      catch (Exception)
      {
        return null;
      }
    }

    static bool TryDouble(object instance, string name, out double value)
    {
      value = 0;
      if (Get(instance, name) is not double d)
      {
        return false;
      }
      value = d;
      return true;
    }

    static bool TryPoint(object point, out RawPoint result)
    {
      result = default;
      if (!TryDouble(point, "X", out var x) || !TryDouble(point, "Y", out var y))
      {
        return false;
      }
      result = new RawPoint(x, y);
      return true;
    }

    static readonly ConcurrentDictionary<(Type Type, string Name), PropertyInfo> _properties = new();

    readonly struct RawPoint
    {
      public readonly double X;
      public readonly double Y;

      public RawPoint(double x, double y)
      {
        X = x;
        Y = y;
      }
    }

    // [ m11 m12 0 ; m21 m22 0 ; dx dy 1 ], applied to row vectors.
    readonly struct Xform
    {
      public static readonly Xform Identity = new(1, 0, 0, 1, 0, 0);

      readonly double _m11;
      readonly double _m12;
      readonly double _m21;
      readonly double _m22;
      readonly double _dx;
      readonly double _dy;

      public Xform(double m11, double m12, double m21, double m22, double dx, double dy)
      {
        _m11 = m11;
        _m12 = m12;
        _m21 = m21;
        _m22 = m22;
        _dx = dx;
        _dy = dy;
      }

      /// <summary>
      /// Example: with m11 = m22 = 0, m12 = 1, m21 = -1 and no offset, (3,4) maps to (3*0 + 4*(-1),
      /// 3*1 + 4*0) = (-4,3), a quarter rotation.
      /// </summary>
      public Point2d Map(RawPoint p)
      {
        return new Point2d(p.X * _m11 + p.Y * _m21 + _dx, p.X * _m12 + p.Y * _m22 + _dy);
      }
    }
  }
}
