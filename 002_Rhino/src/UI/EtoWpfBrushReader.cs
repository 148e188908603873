/*
 * Extracts the colour stops, end points and wrap mode of an Eto linear gradient brush by
 * reflecting over the WPF brush behind it. TryRead unwraps the control object with FindWpfBrush.
 * It then checks mapping mode, opacity, spread method, points, transform and stops in that order,
 * stopping at the first that cannot be read. The brush transform is applied to the start and end
 * points through the private Xform, and property lookups go through a PropertyInfo cache keyed by
 * type and name.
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
  /// Reads an Eto <c>LinearGradientBrush</c> drawn on WPF, either directly or through a wrapper
  /// object that carries the brush.
  /// </summary>
  /// <remarks>
  /// <para>
  /// The control object of Eto's WPF gradient brush is a <c>System.Windows.Media.LinearGradientBrush</c>.
  /// This inspects it by reflection rather than referencing WPF.
  /// </para>
  /// </remarks>
  internal static class EtoWpfBrushReader
  {
    /// <summary>
    /// When this returns false the out values carry no meaning. wrap may already hold the parsed
    /// spread method, but stops is set only by the last check, so it stays null unless the call
    /// succeeds.
    /// </summary>
    public static bool TryRead(LinearGradientBrush brush, out ColorStop[]? stops, out PointF startPoint, out PointF endPoint, out GradientWrapMode wrap)
    {
      stops = null;
      startPoint = default;
      endPoint = default;
      wrap = default;

      if (brush is null)
      {
        return false;
      }

      object? controlObject;
      try
      {
        controlObject = brush.ControlObject;
      }
      catch (Exception)
      {
        return false;
      }

      // A null control object needs no separate check, because FindWpfBrush returns null for it.
      var wpfBrush = FindWpfBrush(controlObject);
      if (wpfBrush is null)
      {
        return false;
      }

      // Absolute mapping only, so the start and end points are in shape space.
      if (!string.Equals(Get(wpfBrush, "MappingMode")?.ToString(), "Absolute", StringComparison.Ordinal))
      {
        return false;
      }

      // Only fully opaque brushes are read.
      if (!TryDouble(wpfBrush, "Opacity", out var opacity) || Math.Abs(opacity - 1) > 1e-9)
      {
        return false;
      }

      if (!TryWrap(Get(wpfBrush, "SpreadMethod"), out wrap))
      {
        return false;
      }

      if (!TryPoint(Get(wpfBrush, "StartPoint"), out var start) || !TryPoint(Get(wpfBrush, "EndPoint"), out var end))
      {
        return false;
      }

      if (!TryGetTransform(Get(wpfBrush, "Transform"), out var transform))
      {
        return false;
      }

      if (!TryStops(Get(wpfBrush, "GradientStops"), out stops))
      {
        return false;
      }

      // Only the two end points go through the transform. The stops keep their offsets as read.
      startPoint = transform.Map(start);
      endPoint = transform.Map(end);
      return true;
    }

    static object? FindWpfBrush(object? control)
    {
      if (control is null)
      {
        return null;
      }
      if (IsWpfLinearGradientBrush(control))
      {
        return control;
      }
      // A wrapper whose Brush property carries the brush.
      var inner = Get(control, "Brush");
      return IsWpfLinearGradientBrush(inner) ? inner : null;
    }

    static bool IsWpfLinearGradientBrush(object? value)
    {
      return value is not null && string.Equals(value.GetType().FullName, "System.Windows.Media.LinearGradientBrush", StringComparison.Ordinal);
    }

    /// <summary>
    /// Matches the SpreadMethod value by its name text. An unknown name rejects the brush instead
    /// of defaulting to Pad.
    /// </summary>
    static bool TryWrap(object? spreadMethod, out GradientWrapMode wrap)
    {
      wrap = GradientWrapMode.Pad;
      if (spreadMethod is null)
      {
        return false;
      }
      switch (spreadMethod.ToString())
      {
        case "Pad":
          wrap = GradientWrapMode.Pad;
          return true;
        case "Reflect":
          wrap = GradientWrapMode.Reflect;
          return true;
        case "Repeat":
          wrap = GradientWrapMode.Repeat;
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Stops keep the order in which WPF enumerates them, and their offsets are neither sorted nor
    /// clamped. Fewer than two stops rejects the brush.
    /// </summary>
    static bool TryStops(object? gradientStops, out ColorStop[]? stops)
    {
      stops = null;
      if (gradientStops is not IEnumerable enumerable)
      {
        return false;
      }
      var list = new List<ColorStop>();
      foreach (var stop in enumerable)
      {
        if (!TryDouble(stop, "Offset", out var offset))
        {
          return false;
        }
        var color = Get(stop, "Color");
        // Each channel must be a boxed byte, so a colour whose channels have any other type fails
        // the whole read.
        if (!TryByte(color, "A", out var a) || !TryByte(color, "R", out var r) || !TryByte(color, "G", out var g) || !TryByte(color, "B", out var b))
        {
          return false;
        }
        list.Add(new ColorStop(System.Drawing.Color.FromArgb(a, r, g, b), offset));
      }
      if (list.Count < 2)
      {
        return false;
      }
      stops = list.ToArray();
      return true;
    }

    static bool TryGetTransform(object? transform, out Xform xform)
    {
      xform = Xform.Identity;
      // A missing Transform counts as identity rather than failure. A transform whose Value matrix
      // cannot be read rejects the brush.
      if (transform is null)
      {
        return true;
      }
      var value = Get(transform, "Value");
      if (value is null)
      {
        return false;
      }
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
      // The lookup is cached per runtime type and name, and a miss is stored as null, so the
      // reflection search runs once per pair.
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
      // Only an exact boxed double passes. A float or int with the same value is rejected, since
      // no conversion is attempted.
      if (Get(instance, name) is not double d)
      {
        return false;
      }
      value = d;
      return true;
    }

    static bool TryByte(object instance, string name, out int value)
    {
      value = 0;
      if (Get(instance, name) is not byte b)
      {
        return false;
      }
      value = b;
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

    /// <summary>
    /// An affine 2D transform applied to row vectors. With m11 = 2, m22 = 1, dx = 10 and the rest
    /// zero, point (3,4) maps to (3*2 + 4*0 + 10, 3*0 + 4*1 + 0) = (16,4).
    /// </summary>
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

      public PointF Map(RawPoint p)
      {
        // The double results are narrowed to float for PointF.
        return new PointF((float)(p.X * _m11 + p.Y * _m21 + _dx), (float)(p.X * _m12 + p.Y * _m22 + _dy));
      }
    }
  }
}
