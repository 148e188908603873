/*
 * Extracts a two-color linear gradient from an Eto brush whose platform object is a nested type of
 * a LinearGradientBrushHandler. Members are read by name through
 * EtoMacGraphicsPathReader.GetMember and TryNumber. TryRead checks that type first, then reads the
 * points, the wrap mode and the two colors, returning false if any member is missing or has the
 * wrong type. TryColor and ToByte turn 0–1 component values into 8-bit channels.
 */
using System;
using System.Drawing;
using System.Reflection;
using Eto.Drawing;
using Rhino.Display;

namespace Rhino.UI
{
  internal static class EtoMacBrushReader
  {
    public static bool TryRead(LinearGradientBrush brush, out ColorStop[] stops, out Eto.Drawing.PointF startPoint, out Eto.Drawing.PointF endPoint, out GradientWrapMode wrap)
    {
      // The out values are cleared first, so every false return leaves them at their defaults.
      stops = null;
      startPoint = default;
      endPoint = default;
      wrap = default;
      if (brush == null)
        return false;

      object controlObject;
      // A ControlObject getter that throws is treated as an unreadable brush instead of letting
      // the exception escape.
      try { controlObject = brush.ControlObject; } catch (Exception) { return false; }
      if (controlObject == null)
        return false;
      if (!IsMacBrushObject(controlObject.GetType()))
        return false;

      if (!(EtoMacGraphicsPathReader.GetMember(controlObject, "StartPoint") is Eto.Drawing.PointF start))
        return false;
      if (!(EtoMacGraphicsPathReader.GetMember(controlObject, "EndPoint") is Eto.Drawing.PointF end))
        return false;
      if (!(EtoMacGraphicsPathReader.GetMember(controlObject, "Wrap") is GradientWrapMode gradientWrap))
        return false;

      if (!TryColor(EtoMacGraphicsPathReader.GetMember(controlObject, "StartColor"), out var startColor))
        return false;
      if (!TryColor(EtoMacGraphicsPathReader.GetMember(controlObject, "EndColor"), out var endColor))
        return false;

      // The transform is optional; when it is present, both points are mapped through it, so the
      // returned points already include the brush transform.
      if (EtoMacGraphicsPathReader.GetMember(controlObject, "Transform") is IMatrix transform)
      {
        start = transform.TransformPoint(start);
        end = transform.TransformPoint(end);
      }

      // Only a start and an end color are available, so the gradient becomes exactly two stops at
      // offsets 0 and 1.
      stops = new[]
      {
        new ColorStop(startColor, 0.0),
        new ColorStop(endColor, 1.0),
      };
      startPoint = start;
      endPoint = end;
      wrap = gradientWrap;
      return true;
    }

    private static bool IsMacBrushObject(Type type) => type?.DeclaringType is Type declaring && string.Equals(declaring.Name, "LinearGradientBrushHandler", StringComparison.Ordinal);

    private static bool TryColor(object cgColor, out System.Drawing.Color color)
    {
      color = System.Drawing.Color.Empty;
      if (cgColor == null)
        return false;
      var components = EtoMacGraphicsPathReader.GetMember(cgColor, "Components") as Array;
      if (components == null)
        return false;

      if (!EtoMacGraphicsPathReader.TryNumber(EtoMacGraphicsPathReader.GetMember(cgColor, "Alpha"), out var alpha))
        return false;
      double red, green, blue;
      // Three or more components are read as red, green and blue, ignoring any extras; a single
      // component is a gray level copied to all three; two or zero components fail.
      if (components.Length >= 3)
      {
        if (!EtoMacGraphicsPathReader.TryNumber(components.GetValue(0), out red) || !EtoMacGraphicsPathReader.TryNumber(components.GetValue(1), out green) || !EtoMacGraphicsPathReader.TryNumber(components.GetValue(2), out blue))
          return false;
      }
      else if (components.Length == 1)
      {
        if (!EtoMacGraphicsPathReader.TryNumber(components.GetValue(0), out var white))
          return false;
        red = green = blue = white;
      }
      else
        return false;

      color = System.Drawing.Color.FromArgb(ToByte(alpha), ToByte(red), ToByte(green), ToByte(blue));
      return true;
    }

    /// <summary>
    /// Clamps to 0–255: 0.5 gives Math.Round(127.5) = 128, 1.2 gives 255, and -0.1 gives 0.
    /// </summary>
    private static int ToByte(double channel) => channel > 1.0 ? 255 : channel > 0.0 ? (int)Math.Round(channel * 255.0) : 0;
  }
}
