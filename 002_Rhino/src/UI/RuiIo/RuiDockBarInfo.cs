/*
 * Writes and reads one dock bar's layout as a "dock_bar_info" XML element. Writing emits every
 * property as an attribute, then the base object's content. Parsing reads the attributes back into
 * the same properties. Pixel measures travel with a dpi_scale percentage, so Parse can rescale
 * widths, points and rectangles to the current display scale. Parse handles attributes in document
 * order, so dpi_scale is only used for measures that come after it, as Write emits them.
 */
#pragma warning disable 1591

using System;
using System.Drawing;

using System.Xml;

using Rhino.UI.TabPanels;

namespace Rhino.UI.RuiIo
{
  class RuiDockBarInfo : RuiObject
  {
    /// <summary>
    /// Attribute names used by WriteAttributes; Parse matches the same text as string literals, so
    /// renaming a key means changing both places.
    /// </summary>
    public class Key
    {
      public const string DpiScale = "dpi_scale";
      public const string DockBar = "dock_bar";
      public const string Docking = "docking";
      public const string Horizontal = "horz";
      public const string Visible = "visible";
      public const string Floating = "floating";
      public const string MruFloatStyle = "mru_float_style";
      public const string BarId = "bar_id";
      public const string MruWidth = "mru_width";
      public const string Position = "point_pos";
      public const string MruFloatPos = "float_point";
      public const string MruDockPos = "rect_mru_dock_pos";
      public const string MruDockId = "dock_location_u";
      public const string DockLocation = "dock_location";
      public const string FloatSize = "float_size";
    }

    /// <summary>
    /// Attributes go out before base.Write because XmlWriter rejects attributes once element
    /// content has started.
    /// </summary>
    internal override void Write(XmlWriter writer)
    {
      writer.WriteStartElement("dock_bar_info");
      WriteAttributes(writer);
      base.Write(writer);
      writer.WriteEndElement();
    }
    internal override void WriteAttributes(XmlWriter writer)
    {
      base.WriteAttributes(writer);
      // The scale is stored as a whole percentage, e.g. 1.5 becomes 150, and the cast truncates
      // 1.25 * 100 to 125. Parse reads it into DpiRead to rescale later measures.
      writer.WriteAttributeValue(Key.DpiScale, (int)(TabPanels.TabPanels.RhinoDpiScale * 100));
      writer.WriteAttributeValue(Key.DockBar, DockBar);
      writer.WriteAttributeValue(Key.Docking, Docking);
      writer.WriteAttributeValue(Key.Horizontal, Horz);
      writer.WriteAttributeValue(Key.Visible, Visible);
      writer.WriteAttributeValue(Key.Floating, Floating);
      writer.WriteAttributeValue(Key.MruFloatStyle, MruFloatStyle);
      writer.WriteAttributeValue(Key.BarId, BarId);
      writer.WriteAttributeValue(Key.MruWidth, MruWidth);
      writer.WriteAttributeValue(Key.Position, Position);
      writer.WriteAttributeValue(Key.MruFloatPos, MruFloatPos);
      writer.WriteAttributeValue(Key.MruDockPos, MruDockPos);
      writer.WriteAttributeValue(Key.MruDockId, MruDockId);
      // dock_location is derived from MruDockId, not written from the DockLocation property, so a
      // parsed dock_location only comes back unchanged if MruDockId maps to the same side.
      writer.WriteAttributeValue(Key.DockLocation, DockBarDockLocationToDockLocation(MruDockId).ToString());
      // The floating size is capped to the combined screen area before saving, e.g. 5000x500 on a
      // 3840x1080 layout is written as 3840x500.
      writer.WriteAttributeValue(Key.FloatSize, RuiUtils.ClampToVirtualScreenSize(SizeFloating));
    }

    /// <summary>
    /// Only the four listed ids map to distinct sides; any other value, including zero, falls back
    /// to left.
    /// </summary>
    public static DockLocation DockBarDockLocationToDockLocation(System.UInt32 location)
    {
      switch (location)
      {
        case 59420: return DockLocation.left;
        case 59421: return DockLocation.right;
        case 59419: return DockLocation.top;
        case 59422: return DockLocation.bottom;
        default:
          return DockLocation.left;
      }
    }
    /// <summary>
    /// Each property's current value is passed as the fallback to the conversion helpers, so a
    /// missing or unreadable attribute leaves it unchanged. Unknown names are skipped and the
    /// result is always true.
    /// </summary>
    internal override bool Parse(XmlReader reader)
    {
      while (reader.MoveToNextAttribute())
      {
        switch (reader.Name)
        {
          case "dpi_scale":
            DpiRead = reader.ValueToInt(DpiRead);
            break;
          case "dock_bar":
            DockBar = reader.ValueToBool(DockBar);
            break;
          case "docking":
            Docking = reader.ValueToBool(Docking);
            break;
          case "horz":
            Horz = reader.ValueToBool(Horz);
            break;
          case "visible":
            Visible = reader.ValueToBool(Visible);
            break;
          case "floating":
            Floating = reader.ValueToBool(Floating);
            break;
          case "mru_float_style":
            MruFloatStyle = reader.ValueToUInt(MruFloatStyle);
            break;
          case "bar_id":
            BarId = reader.ValueToUInt(BarId);
            break;
          case "mru_width":
            // Example: a width of 300 saved at dpi_scale 200 and read where RhinoDpiScale is 1
            // gets factor 1 / (200 / 100) = 0.5 and becomes 150.
            MruWidth = RuiUtils.ScaleValue(reader.ValueToUInt(MruWidth), RuiUtils.DpiScaleForReading(DpiRead));
            break;
          case "point_pos":
            Position = RuiUtils.ScaleValue(reader.ValueToSystemDrawingPoint(Position), RuiUtils.DpiScaleForReading(DpiRead));
            break;
          case "float_point":
            MruFloatPos = RuiUtils.ScaleValue(reader.ValueToSystemDrawingPoint(MruFloatPos), RuiUtils.DpiScaleForReading(DpiRead));
            break;
          case "rect_mru_dock_pos":
            MruDockPos = RuiUtils.ScaleValue(reader.ValueToSystemDrawingRectangle(MruDockPos), RuiUtils.DpiScaleForReading(DpiRead));
            break;
          case "float_size":
            // float_size is not rescaled by DPI. On Windows an oversized value is replaced and any
            // other value is capped to the screen area.
            SizeFloating = reader.ValueToSystemDrawingSize(SizeFloating);
            if (Rhino.Runtime.HostUtils.RunningOnWindows)
              SizeFloating = RuiUtils.ValidateMruFloatingSize(SizeFloating);
            break;
          case "dock_location_u":
            MruDockId = reader.ValueToUInt(MruDockId);
            break;
          case "dock_location":
            DockLocation = reader.ValueToEnum(DockLocation);
            break;
        }
      }
      return true;
    }

    /// <summary>
    /// Stays 0 until a dpi_scale attribute is read; DpiScaleForReading treats anything below 100,
    /// including 0, as 100.
    /// </summary>
    public int DpiRead { get; set; }

    public UInt32 BarId { get; set; }
    public bool Visible { get; set; }

    public bool Floating { get; set; }
    public bool Horz { get; set; }
    public bool DockBar { get; set; }
    public System.Drawing.Point Position { get; set; }
    public UInt32 MruWidth { get; set; }
    public Size SizeFloating { get; set; } = Size.Empty;

    public bool Docking { get; set; }

    public UInt32 MruDockId { get; set; }
    public Rectangle MruDockPos { get; set; }
    public UInt32 MruFloatStyle { get; set; }
    public System.Drawing.Point MruFloatPos { get; set; }

    /// <summary>
    /// Right is the default only until a dock_location attribute is parsed.
    /// </summary>
    public DockLocation DockLocation { get; set; } = DockLocation.right;
  }
}

#pragma warning restore 1591
