/*
 * Provides extension helpers for the tab panel UI. They keep control backgrounds matched to the
 * panel colors, measure text, scale points and sizes by screen DPI, and convert between Eto and
 * System.Drawing geometry. They also read and write values on NamedParametersEventArgs, write and
 * parse XML attributes, pull windows back onto a screen, and draw Windows icons from a frame that
 * suits the DPI. Most args helpers come in pairs: a setter stores a fixed string key such as
 * "documentSerialNumber" or "dockBarId", and the matching getter reads that key back with a
 * fallback. The XML writers skip empty, zero or excluded values, and the XML readers return a
 * caller-supplied default when fewer than two numbers parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Eto.Drawing;
using Eto.Forms;

using Rhino.Runtime;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  static class ExtensionMethods
  {
    /// <summary>
    /// Does nothing on a disposed control. Otherwise it assigns the frame or normal panel
    /// background color, and only when the current color differs.
    /// </summary>
    internal static void ApplyRhinoColorChanges(this Control control, bool useFrameColor)
    {
      if (control.IsDisposed)
        return;
      var rhinoColor = useFrameColor ? TabPanelColors.FrameBackgroundColor : TabPanelColors.BackgroundColor;
      if (control.BackgroundColor != rhinoColor)
      {
        // Only set when out of sync with the Rhino color. Eto has detected that setting
        // the background color can be harmful for processing time since the background
        // color must be processed even for `Colors.Transparent`.
        control.BackgroundColor = rhinoColor;
      }
    }

    /// <summary>
    /// A handy extension method that returns the size of a text string if it would be
    /// rendered with this font.
    /// </summary>
    /// <param name="font">Font for which to measure the text string.</param>
    /// <param name="text">Text string to measure on this font.</param>
    /// <returns>Size of the text string if it was rendered with this font.</returns>
    public static SizeF TextSize(this Font font, string text)
    {
      // A null font or a null or empty string returns SizeF.Empty without measuring anything.
      if (font is null || string.IsNullOrEmpty(text))
        return SizeF.Empty;

      // If the font is disposed while still referenced, measuring throws ObjectDisposedException.
      // The exception is logged and an empty size is returned instead of propagating.
      try
      {
        return font.MeasureString(text);
      }
      catch (ObjectDisposedException e)
      {
        TabPanelUtilities.DumpException(e);
        return SizeF.Empty;
      }
    }

    /// <summary>
    /// A handy extension method that returns the height of a text string if it would be
    /// rendered with this font.
    /// </summary>
    /// <param name="font">Font for which to measure the text string.</param>
    /// <param name="text">Text string to measure on this font.</param>
    /// <returns>Height of the text string if it was rendered with this font.</returns>
    public static float TextHeight(this Font font, string text)
    {
      if (font is null || string.IsNullOrEmpty(text))
        return 0f;
      // If measuring fails, the first catch only logs, so control falls through to the LineHeight
      // fallback below.
      try
      {

        var textSize = font.MeasureString(text);

        return textSize.Height;
      }
      catch (ObjectDisposedException e)
      {
        TabPanelUtilities.DumpException(e);
      }
      // This is the second fallback: use the font's line height. If that also throws because the
      // font is disposed, the result is 0.
      try
      {
        return font.LineHeight;
      }
      catch (ObjectDisposedException e)
      {
        TabPanelUtilities.DumpException(e);
        return 0f;
      }
    }

    /// <summary>
    /// Multiplies by the LogicalPixelSize of the screen that holds the point, using 1 when no
    /// screen is found. On macOS the point is returned unchanged. Example: (100, 50) on a screen
    /// with factor 1.5 becomes (150, 75).
    /// </summary>
    public static PointF DpiScale(this PointF screenPoint)
    {
      if (HostUtils.RunningOnOSX)
        return screenPoint;

      var screen = Screen.FromPoint(screenPoint);
      var dpiFactor = screen?.LogicalPixelSize ?? 1f;
      screenPoint.X *= dpiFactor;
      screenPoint.Y *= dpiFactor;
      return screenPoint;
    }

    /// <summary>
    /// The factor comes from the screen at screenPoint, not from anything stored in the size
    /// itself. On macOS the size is returned unchanged.
    /// </summary>
    public static SizeF DpiScale(this SizeF size, PointF screenPoint)
    {
      if (HostUtils.RunningOnOSX)
        return size;

      var screen = Screen.FromPoint(screenPoint);
      var dpiFactor = screen?.LogicalPixelSize ?? 1f;
      size.Width *= dpiFactor;
      size.Height *= dpiFactor;
      return size;
    }

    /// <summary>
    /// Uses the app-wide Drawing.RhinoDpiScale rather than a per-screen factor, and truncates the
    /// result. Example: 10x10 at 1.25 gives 12.5, so the result is 12x12.
    /// </summary>
    public static Size DpiScale(this Size size)
    {
      if (HostUtils.RunningOnOSX)
        return size;

      var dpiFactor = Drawing.RhinoDpiScale;
      return new Size((int)(size.Width * dpiFactor), (int)(size.Height * dpiFactor));
    }

    /// <summary>
    /// The int casts truncate toward zero, so (2.7, -1.5) becomes (2, -1). The same applies to the
    /// other float-to-int conversions below.
    /// </summary>
    public static System.Drawing.Point ToSystemDrawing(this PointF point)
    {
      return new System.Drawing.Point((int)point.X, (int)point.Y);
    }

    public static System.Drawing.Point ToSystemDrawing(this Point point)
    {
      return new System.Drawing.Point(point.X, point.Y);
    }

    public static System.Drawing.Size ToSystemDrawing(this SizeF size)
    {
      return new System.Drawing.Size((int)size.Width, (int)size.Height);
    }

    public static System.Drawing.Size ToSystemDrawing(this Size size)
    {
      return new System.Drawing.Size(size.Width, size.Height);
    }

    public static Point ToEto(this System.Drawing.Point point)
    {
      return new Point(point.X, point.Y);
    }

    public static Size ToEto(this System.Drawing.Size size)
    {
      return new Size(size.Width, size.Height);
    }

    public static Point ToEtoPoint(this PointF point)
    {
      return new Point((int)point.X, (int)point.Y);
    }

    public static Size ToEtoSize(this SizeF size)
    {
      return new Size((int)size.Width, (int)size.Height);
    }

    /// <summary>
    /// Reads "factoryId" and looks it up in PanelSystem first. TabPanels is tried only when
    /// PanelSystem has nothing, so at most one out value is non-null. Returns false when the key is
    /// missing, the Guid is empty, or neither registry knows the id.
    /// </summary>
    public static bool FactoryId(this NamedParametersEventArgs args, out Guid factoryId,
      out PanelDefinition managed, out TabPanelDefinition unmanged)
    {
      managed = null;
      unmanged = null;

      if (args.TryGetGuid("factoryId", out factoryId) && !factoryId.IsEmpty())
      {
        managed = PanelSystem.Definition(factoryId);
        unmanged = managed == null ? TabPanels.Definition(factoryId) : null;
      }

      return unmanged != null || managed != null;
    }

    public static bool TryGetDocumentRuntimeSerialNumber(this NamedParametersEventArgs args,
      out uint documentRuntimeSerialNumber)
    {
      return args.TryGetUnsignedInt("documentSerialNumber", out documentRuntimeSerialNumber);
    }

    /// <summary>
    /// The success flag is discarded, so callers get whatever value the lookup left in the out
    /// parameter.
    /// </summary>
    public static uint DocumentRuntimeSerialNumber(this NamedParametersEventArgs args)
    {
      args.TryGetDocumentRuntimeSerialNumber(out uint documentRuntimeSerialNumber);
      return documentRuntimeSerialNumber;
    }

    /// <summary>
    /// Returns null when no document serial number is stored. Otherwise it returns the result of
    /// RhinoDoc.FromRuntimeSerialNumber.
    /// </summary>
    public static RhinoDoc Document(this NamedParametersEventArgs args)
    {
      if (args.TryGetDocumentRuntimeSerialNumber(out uint documentSerialNumber))
        return RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber);
      return null;
    }

    public static void SetWindowRuntimeSerialNumber(this NamedParametersEventArgs args,
      uint runtimeSerialNumber)
    {
      args.Set("windowRuntimeSerialNumber", runtimeSerialNumber);
    }

    public static bool TryGetWindowRuntimeSerialNumber(this NamedParametersEventArgs args,
      out uint runtimeSerialNumber)
    {
      return args.TryGetUnsignedInt("windowRuntimeSerialNumber", out runtimeSerialNumber);
    }

    /// <summary>
    /// Returns 0 when "windowRuntimeSerialNumber" is missing.
    /// </summary>
    public static uint WindowRuntimeSerialNumber(this NamedParametersEventArgs args)
    {
      if (args.TryGetWindowRuntimeSerialNumber(out uint serialNumber))
        return serialNumber;

      return 0;
    }

    public static void SetDocument(this NamedParametersEventArgs args, uint documentSerialNumber)
    {
      args.Set("documentSerialNumber", documentSerialNumber);
    }

    /// <summary>
    /// Falls back to the active document's serial number, and to 0 when both documents are null.
    /// </summary>
    public static void SetDocument(this NamedParametersEventArgs args, RhinoDoc doc)
    {
      args.SetDocument(doc?.RuntimeSerialNumber ?? RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0);
    }

    /// <summary>
    /// Returns whatever TryGetGuid produced, without checking whether the key was present.
    /// </summary>
    public static Guid DockBarId(this NamedParametersEventArgs args)
    {
      args.TryGetGuid("dockBarId", out var guid);
      return guid;
    }

    /// <summary>
    /// Whether the lookup runs depends on the boolean key "hasDockBarId" being true, not on whether
    /// "dockBarId" exists.
    /// </summary>
    public static TabPanelDockBar DockBar(this NamedParametersEventArgs args)
    {
      return args.HasDockBarId()
        ? TabPanelDockBars.FromDockBarId(args.DockBarId())
        : null;
    }

    public static void SetDockBarId(this NamedParametersEventArgs args, Guid dockBarId)
    {
      args.Set("dockBarId", dockBarId);
    }

    public static void Handled(this NamedParametersEventArgs args, bool handled)
    {
      args.Set("handled", handled);
    }

    /// <summary>
    /// A missing "hasDockBarId" key and a stored false both give false.
    /// </summary>
    public static bool HasDockBarId(this NamedParametersEventArgs args)
    {
      return args.TryGetBool("hasDockBarId", out bool b) && b;
    }

    /// <summary>
    /// Stores the red, green and blue channel values as doubles under "r", "g" and "b". Alpha is
    /// not stored.
    /// </summary>
    public static void SetColor(this NamedParametersEventArgs args, Color color)
    {
      args.Set("r", (double)color.R);
      args.Set("g", (double)color.G);
      args.Set("b", (double)color.B);
    }

    /// <summary>
    /// Keeps only the Guid from each tuple, in the original order, and drops the strings. The cast
    /// selects the Set overload for IEnumerable&lt;Guid&gt;.
    /// </summary>
    public static void SetGuidList(this NamedParametersEventArgs args,
      string key, IEnumerable<Tuple<string, Guid>> list)
    {
      var guidList = new List<Guid>();
      foreach (var tuple in list)
      {
        guidList.Add(tuple.Item2);
      }
      args.Set(key, (IEnumerable<Guid>)guidList);
    }

    /// <summary>
    /// Sizes are stored as a two-integer point, with Width in X and Height in Y, matching
    /// SetEtoSize. A missing key gives Size.Empty and false.
    /// </summary>
    public static bool GetEtoSize(this NamedParametersEventArgs args, string key, out Size value)
    {
      if (args.TryGetPoint2i(key, out System.Drawing.Point point))
      {
        value = new Size(point.X, point.Y);
        return true;
      }
      value = Size.Empty;
      return false;
    }

    public static void SetEtoSize(this NamedParametersEventArgs args, string key, Size size)
    {
      args.Set(key, new System.Drawing.Point(size.Width, size.Height));
    }

    /// <summary>
    /// A point counts as set only when it is neither the placement sentinel nor zero. The three
    /// overloads below follow the same rule for their types.
    /// </summary>
    public static bool IsSet(this Point point)
    {
      return !point.IsUnset() && !point.IsZero;
    }

    /// <summary>
    /// Compares against the unset sentinel defined by TabPanelDockBarPlacement. The overloads for
    /// PointF, Size and SizeF use their own matching sentinels.
    /// </summary>
    public static bool IsUnset(this Point point)
    {
      return point == TabPanelDockBarPlacement.UnsetPoint;
    }

    public static bool IsSet(this PointF point)
    {
      return !point.IsUnset() && !point.IsZero;
    }

    public static bool IsUnset(this PointF point)
    {
      return point == TabPanelDockBarPlacement.UnsetPointF;
    }

    public static bool IsSet(this Size size)
    {
      return !size.IsUnset() && !size.IsZero;
    }

    public static bool IsUnset(this Size size)
    {
      return size == TabPanelDockBarPlacement.UnsetSize;
    }

    public static bool IsSet(this SizeF size)
    {
      return !size.IsUnset() && !size.IsZero;
    }

    public static bool IsUnset(this SizeF size)
    {
      return size == TabPanelDockBarPlacement.UnsetSizeF;
    }

    /// <summary>
    /// An empty Guid writes no attribute at all. Other Guids are written in lowercase.
    /// </summary>
    public static void WriteAttributeValue(this XmlWriter writer, string name, Guid value)
    {
      if (value.IsEmpty())
        return;

      writer.WriteAttributeString(name, value.ToString().ToLower());
    }

    public static void WriteAttributeValue(this XmlWriter writer, string name,
      Guid value, bool ignoreIfRhinoId)
    {
      if (value.IsEmpty())
        return;

      // Skips the attribute when the native call reports the Guid as a Rhino id, which it signals
      // with a nonzero result.
      if (ignoreIfRhinoId && UnsafeNativeMethods.CRhinoApp_IsRhinoUUID(value) != 0)
        return;

      writer.WriteAttributeString(name, value.ToString().ToLower());
    }

    /// <summary>
    /// A zero point writes nothing. Coordinates are written with the invariant culture as "x,y", so
    /// (10, -3) becomes "10,-3" in any locale.
    /// </summary>
    public static void WriteAttributeValue(this XmlWriter writer, string name, Point value)
    {
      if (value.IsZero)
        return;

      writer.WriteAttributeString(name, value.X.ToString(CultureInfo.InvariantCulture) + "," +
        value.Y.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Invariant formatting keeps the decimal point fixed: (1.5, 2) becomes "1.5,2" even where the
    /// locale uses a decimal comma, which would break the comma separator.
    /// </summary>
    public static void WriteAttributeValue(this XmlWriter writer, string name, PointF value)
    {
      if (value.IsZero)
        return;

      writer.WriteAttributeString(name, value.X.ToString(CultureInfo.InvariantCulture) + "," +
        value.Y.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Sizes that Eto reports as empty write no attribute.
    /// </summary>
    public static void WriteAttributeValue(this XmlWriter writer, string name, Size value)
    {
      if (value.IsEmpty)
        return;

      writer.WriteAttributeString(name, value.Width.ToString(CultureInfo.InvariantCulture) + "," +
        value.Height.ToString(CultureInfo.InvariantCulture));
    }

    public static void WriteAttributeValue(this XmlWriter writer, string name, SizeF value)
    {
      if (value.IsEmpty)
        return;

      writer.WriteAttributeString(name, value.Width.ToString(CultureInfo.InvariantCulture) + "," +
        value.Height.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// The enum is written by its ToString name. For a combined flags value this is a
    /// comma-separated list of names.
    /// </summary>
    public static void WriteAttributeValue(this XmlWriter writer, string name, Enum value)
    {
      writer.WriteAttributeString(name, value.ToString());
    }

    /// <summary>
    /// Skips writing when the value equals the given value. This leaves out a value the reader will
    /// assume when the attribute is missing.
    /// </summary>
    public static void WriteAttributeValue(this XmlWriter writer, string name, Enum value, Enum ignoreIfThisValue)
    {
      if (value.Equals(ignoreIfThisValue))
        return;

      writer.WriteAttributeString(name, value.ToString());
    }

    /// <summary>
    /// If fewer than two integers parse from the current value, the default is returned. Any values
    /// after the first two are ignored.
    /// </summary>
    public static Size ValueToEtoDrawingSize(this XmlReader reader, Size defaultValue)
    {
      var values = reader.ValueToIntArray();
      if (values.Length < 2)
        return defaultValue;
      return new Size(values[0], values[1]);
    }

    public static Point ValueToEtoDrawingPoint(this XmlReader reader, Point defaultValue)
    {
      var values = reader.ValueToIntArray();
      if (values.Length < 2)
        return defaultValue;
      return new Point(values[0], values[1]);
    }

    public static SizeF ValueToEtoDrawingSizeF(this XmlReader reader, SizeF defaultValue)
    {
      var values = reader.ValueToFloatArray();
      if (values.Length < 2)
        return defaultValue;
      return new SizeF(values[0], values[1]);
    }

    /// <summary>
    /// SetNamedItem replaces any existing attribute of the same name rather than adding a
    /// duplicate.
    /// </summary>
    public static void SetAttributeValue(this XmlElement element, string key, string value)
    {
      var attribute = element.OwnerDocument.CreateAttribute(key);
      attribute.Value = value;
      element.Attributes.SetNamedItem(attribute);
    }

    public static void SetAttributeValue(this XmlElement element, string key, Color value)
    {
      var attribute = element.OwnerDocument.CreateAttribute(key);
      // Stores the color as hex with the leading '#' removed.
      attribute.Value = value.ToHex(ColorStyles.None).TrimStart('#');
      element.Attributes.SetNamedItem(attribute);
    }

    public static void SetAttributeValue(this XmlElement element, string key, int value)
    {
      var attribute = element.OwnerDocument.CreateAttribute(key);
      attribute.Value = $"{value}";
      element.Attributes.SetNamedItem(attribute);
    }

    /// <summary>
    /// Moves the window, and may shrink its height, so that it fits inside a screen's working area.
    /// Any exception is swallowed, so the call never throws.
    /// </summary>
    public static void ForceOnScreen(this Window window)
    {
      try
      {
        // Prefers the screen under the window's location, then the window's own screen, then the
        // primary screen.
        var screen = Screen.FromPoint(window.Location) ?? window.Screen ?? Screen.PrimaryScreen;
        if (screen != null)
        {
          var boundingRect = screen.WorkingArea;
          var size = window.Size;
          // A window that has not been laid out yet may report a zero size. In that case the
          // preferred size is used so the bounds checks below have real dimensions.
          if (size.Width < 1 || size.Height < 1)
          {
            var preferredSize = window.GetPreferredSize();
            size.Width = (int)preferredSize.Width;
            size.Height = (int)preferredSize.Height;
          }

          // Caps the height at 95% of the working area and applies that to the window. Example: in
          // a 1000-high area, a 1200-high window becomes 950.
          if (size.Height > boundingRect.Height * 0.95)
            size.Height = window.Height = (int)(boundingRect.Height * 0.95);

          float x = window.Location.X;
          if (x < boundingRect.Left)
            x = boundingRect.Left;

          float y = window.Location.Y;
          if (y < boundingRect.Top)
            y = boundingRect.Top;

          // Pulls the window left when its right edge overflows. Example: with Right 1920 and
          // width 500, x 1600 becomes 1420. Math.Max keeps the left edge visible when the window
          // is wider than the area.
          if (size.Width > 0 && x + size.Width > boundingRect.Right)
            x = Math.Max(boundingRect.Left, boundingRect.Right - size.Width);

          if (size.Height > 0 && y + size.Height > boundingRect.Bottom)
            y = Math.Max(boundingRect.Top, boundingRect.Bottom - size.Height);

          // Assigns Location only when the truncated position actually changed.
          if ((int)x != window.Location.X || (int)y != window.Location.Y)
            window.Location = new Point((int)x, (int)y);
        }
      }
      catch (Exception)
      { }
    }

    public static bool IsEmpty(this Guid guid)
    {
      return Guid.Empty.Equals(guid);
    }

    public static bool IsNull(this IntPtr pointer)
    {
      return IntPtr.Zero.Equals(pointer);
    }

    /// <summary>
    /// Builds the target rectangle from the location and the image's own logical size.
    /// </summary>
    public static void DrawPixelPerfectImage(this Graphics graphics, float? logicalPixelSize,
      Image image, PointF location)
    {
      graphics.DrawPixelPerfectImage(logicalPixelSize, image, new RectangleF(location, image.Size));
    }

    public static void DrawPixelPerfectImage(this Graphics graphics, float? logicalPixelSize,
      Image image, RectangleF rect)
    {
      // Only Windows icons get frame selection. All other images, and all images on other
      // platforms, are drawn as they are.
      if (HostUtils.RunningOnWindows && image is Icon icon)
      {
        var dpi = logicalPixelSize ?? 1f;
        var frame = icon.GetFrame(dpi);
        // The expected pixel size is the logical size times the DPI. Example: 16x16 at 1.5 needs a
        // 24x24 frame.
        if (frame.PixelSize != rect.Size * dpi)
        {
          // The icon frame chosen (for the current DPI) is not the right size, search for the best size.
          var pixelDpiRect = new RectangleF(rect.Location, (SizeF)frame.PixelSize / dpi);
          // The frame's own logical size replaces the rectangle only when both sides are within
          // one unit of it. Example: a 16.5-wide target at 1.5 needs 24.75 pixels, and a 24-pixel
          // frame gives 16, which is close enough.
          if (Math.Abs(pixelDpiRect.Width - rect.Width) < 1 && Math.Abs(pixelDpiRect.Height - rect.Height) < 1)
          {
            // The icon frame is close to the right size, draw it as is.
            rect = pixelDpiRect;
          }
        }

        // Ensure the image is rendered consistently for mixed DPI environments.
        rect.Location = (PointF)Point.Truncate(rect.Location * dpi) / dpi;

        // Draws the bitmap of the chosen frame rather than the Icon, so the frame picked above is
        // the one rendered.
        graphics.DrawImage(frame.Bitmap, rect);
      }
      else
        graphics.DrawImage(image, rect);
    }
  }

  /// <summary>
  /// Immutable event data holding three serial numbers: the window controller's, the old document's
  /// and the new document's.
  /// </summary>
  sealed class MacDocumentChangedArgs : EventArgs
  {
    public MacDocumentChangedArgs(uint windowControlerSerialNumber, uint oldSerialNumber, uint newSerialNumber)
    {
      WindowControllerSerialNumber = windowControlerSerialNumber;
      OldSerialNumber = oldSerialNumber;
      NewSerialNumber = newSerialNumber;
    }

    public uint WindowControllerSerialNumber { get; }
    public uint OldSerialNumber { get; }
    public uint NewSerialNumber { get; }
  }
}
