/*
 * Holds where a tab panel's dock bar sits (docked side, most recent docked side, band sizes,
 * docked placement, float point and size, auto-size and visibility) and carries it through XML.
 * Write emits a single "placement" element whose attributes cover only the values that differ from
 * a default-constructed instance. ReadPlacement applies whichever of those attributes are present
 * onto the current values. FromRuiDockBarInfo builds an instance from an RUI dock bar record.
 * Equals and CopyFrom both cover the same ten stored values, so a new property must be added to
 * all four places to survive a round trip.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml;

using Eto.Drawing;

using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  class TabPanelDockBarPlacement : IEquatable<TabPanelDockBarPlacement>
  {
    /// <summary>
    /// Attribute names shared by Write and ReadPlacement, plus the element name; renaming one
    /// breaks reading of stored placements.
    /// </summary>
    internal static class Key
    {
      public const string Root = "placement";
      public const string DockLocation = "dock_location";
      public const string MostRecentDockLocation = "recent_dock_location";
      public const string DockBandSize = "dock_band_size";
      public const string DockBandItemSize = "dock_band_item_size";
      public const string DockedPlacement = "docked_placement";
      public const string FloatPoint = "float_point";
      public const string FloatSize = "float_size";
      public const string AutoSize = "auto_size";
      public const string Visible = "visible";
      public const string DockStyle = "dock_style";
    }

    /// <summary>
    /// Skips any value equal to Default's, so the output stays short. A value left out this way
    /// comes back correct only when it is read into a fresh instance, because ReadPlacement leaves
    /// absent attributes untouched.
    /// </summary>
    internal void Write(XmlWriter writer)
    {
      writer.WriteStartElement(Key.Root);

      if (Default.DockStyle != DockStyle)
        writer.WriteAttributeString(Key.DockStyle, DockStyle.ToString());

      if (Default.DockLocation != DockLocation)
        writer.WriteAttributeString(Key.DockLocation, DockLocation.ToString());
      if (Default.MostRecentDockLocation != MostRecentDockLocation)
        writer.WriteAttributeString(Key.MostRecentDockLocation, MostRecentDockLocation.ToString());

      if (DockBandSize.IsSet() && Default.DockBandSize != DockBandSize)
        writer.WriteAttributeValue(Key.DockBandSize, DockBandSize);

      if (DockBandItemSize.IsSet() && Default.DockBandItemSize != DockBandItemSize)
        writer.WriteAttributeValue(Key.DockBandItemSize, DockBandItemSize);

      // Written as its string form, which ReadPlacement parses back with
      // DockSitePlacement.TryParse.
      if (!DockedPlacement.IsUnset)
      {
        if (!Default.DockedPlacement.Equals(DockedPlacement))
          writer.WriteAttributeValue(Key.DockedPlacement, DockedPlacement.ToString());
      }

      if (FloatPoint.IsSet() && Default.FloatPoint != FloatPoint)
        writer.WriteAttributeValue(Key.FloatPoint, FloatPoint);

      if (FloatSize.IsSet() && Default.FloatSize != FloatSize)
        writer.WriteAttributeValue(Key.FloatSize, FloatSize);

      if (Default.AutoSize != AutoSize)
        writer.WriteAttributeValue(Key.AutoSize, AutoSize);

      if (Default.Visible != Visible)
        writer.WriteAttributeValue(Key.Visible, Visible);

      writer.WriteEndElement(); //placement
    }


    /// <summary>
    /// Expects the reader on the placement element. Walks its attributes, ignores unknown names,
    /// and always returns true.
    /// </summary>
    internal bool ReadPlacement(XmlReader reader)
    {
      var is_auto_size_read = false;

      while (reader.MoveToNextAttribute())
      {
        switch (reader.Name)
        {
          case Key.DockStyle:
            DockStyle = reader.ValueToEnum(DockStyle);
            break;

          case Key.DockBandItemSize:
            DockBandItemSize = reader.ValueToEtoDrawingSizeF(DockBandItemSize);
            break;

          case Key.DockBandSize:
            DockBandSize = reader.ValueToEtoDrawingSize(DockBandSize);
            break;

          case Key.DockedPlacement:
            // A value that fails to parse leaves DockedPlacement as it was, rather than resetting
            // it to Unset.
            if (!DockSitePlacement.TryParse(reader.Value, out var placement))
              break;
            DockedPlacement = placement;
            break;

          case Key.DockLocation:
            DockLocation = reader.ValueToEnum(DockLocation);
            break;

          case Key.FloatPoint:
            FloatPoint = reader.ValueToEtoDrawingPoint(FloatPoint);
            break;

          case Key.FloatSize:
            FloatSize = reader.ValueToEtoDrawingSize(FloatSize);
            break;

          case Key.AutoSize:
            AutoSize = reader.ValueToBool(AutoSize);
            is_auto_size_read = true;
            break;

          case Key.MostRecentDockLocation:
            MostRecentDockLocation = reader.ValueToEnum(MostRecentDockLocation);
            break;

          case Key.Visible:
            Visible = reader.ValueToBool(Visible);
            break;

          default:
            break;
        }
      }
      // With no auto_size and no stored float size, the panel auto-sizes.
      if (!is_auto_size_read && FloatSize == UnsetSize)
        AutoSize = true;

      // Moves off the attribute position to the next node, so the caller continues after this
      // element.
      reader.Read();

      return true;
    }

    #region IEquatble<...> functionality

    /// <summary>
    /// Baseline that Write compares against, so its values decide which attributes are omitted.
    /// Changing it would change both the output and how older output reads back.
    /// </summary>
    static TabPanelDockBarPlacement Default { get; } = new TabPanelDockBarPlacement();

    public bool Equals(TabPanelDockBarPlacement other)
    {
      if ((DockLocation) !=
         other.DockLocation
         || DockStyle != other.DockStyle
          || MostRecentDockLocation != other.MostRecentDockLocation
          || DockBandSize != other.DockBandSize
          || DockBandItemSize != other.DockBandItemSize
          || !DockedPlacement.Equals(other.DockedPlacement)
          || FloatPoint != other.FloatPoint
          || FloatSize != other.FloatSize
          || AutoSize != other.AutoSize
          || Visible != other.Visible)
        return false;
      return true;
    }
    #endregion

    /// <summary>
    /// Copies the same ten values that Equals compares.
    /// </summary>
    public void CopyFrom(TabPanelDockBarPlacement other)
    {
      DockLocation = other.DockLocation;
      DockStyle = other.DockStyle;
      MostRecentDockLocation = other.MostRecentDockLocation;
      DockBandSize = other.DockBandSize;
      DockBandItemSize = other.DockBandItemSize;
      DockedPlacement = other.DockedPlacement;
      FloatPoint = other.FloatPoint;
      FloatSize = other.FloatSize;
      AutoSize = other.AutoSize;
      Visible = other.Visible;
    }

    /// <summary>
    /// MruDockId becomes the docked side only if it is a defined ControlBarDockLocation, otherwise
    /// Right. Only the dimension across the band is kept. For example, Left with a MruDockPos
    /// height of 300 gives a band size of (0, 300), and Top with a width of 250 gives (250, 0). A
    /// non-positive dimension leaves that part at 0.
    /// </summary>
    internal static TabPanelDockBarPlacement FromRuiDockBarInfo(RuiDockBarInfo ruiDockBarInfo)
    {
      var mru_dock_location = ControlBarDockLocation.Right;
      if (Enum.IsDefined(typeof(ControlBarDockLocation), ruiDockBarInfo.MruDockId))
        mru_dock_location = (ControlBarDockLocation)ruiDockBarInfo.MruDockId;

      var band_size = Size.Empty;

      switch (mru_dock_location)
      {
        case ControlBarDockLocation.Top:
        case ControlBarDockLocation.Bottom:
          if (ruiDockBarInfo.MruDockPos.Width > 0)
            band_size.Width = ruiDockBarInfo.MruDockPos.Width;
          break;
        case ControlBarDockLocation.Left:
        case ControlBarDockLocation.Right:
          if (ruiDockBarInfo.MruDockPos.Height > 0)
            band_size.Height = ruiDockBarInfo.MruDockPos.Height;
          break;
        // A defined value that is not one of the four sides, such as Floating, falls back to
        // Right. This keeps the MostRecentDockLocation setter below from throwing.
        default:
          mru_dock_location = ControlBarDockLocation.Right;
          break;
      }

      var placement = new TabPanelDockBarPlacement()
      {
        Visible = ruiDockBarInfo.Visible,
        DockLocation = ruiDockBarInfo.Floating ? ControlBarDockLocation.Floating : mru_dock_location,
        MostRecentDockLocation = mru_dock_location,
        DockBandSize = band_size,
        FloatPoint = ruiDockBarInfo.MruFloatPos.ToEto(),
        FloatSize = ruiDockBarInfo.SizeFloating.ToEto()
      };
      return placement;
    }


    public bool IsFloating => DockLocation == ControlBarDockLocation.Floating;

    public ControlBarDockLocation DockLocation
    {
      get;
      set;
    } = ControlBarDockLocation.Right;

    /// <summary>
    /// Backing field, so the setter can reject Floating. Assigning Floating throws, including when
    /// ReadPlacement reads that value.
    /// </summary>
    ControlBarDockLocation _mostRecentDockLocation = ControlBarDockLocation.Right;

    public ControlBarDockLocation MostRecentDockLocation
    {
      get => _mostRecentDockLocation;
      set
      {
        if (value == ControlBarDockLocation.Floating)
          throw new Exception("Can't set MostRecentDockLocation to Floating");
        _mostRecentDockLocation = value;
      }
    }

    public DockSitePlacement DockedPlacement
    {
      get;
      set;
    } = DockSitePlacement.Unset;

    internal Size DockBandSize
    {
      get;
      set;
    } = UnsetSize;

    internal SizeF DockBandItemSize
    {
      get;
      set;
    } = UnsetSizeF;

    /// <summary>
    /// Sentinel meaning no stored float point. Each access returns a new but equal value, so
    /// compare with == rather than by reference.
    /// </summary>
    public static Point UnsetPoint => new Point(int.MinValue + 1, int.MinValue + 1);

    public static PointF UnsetPointF => new PointF(-1.234321e+38f, -1.234321e+38f);

    public Point FloatPoint
    {
      get;
      set;
    } = UnsetPoint;

    /// <summary>
    /// Also the initial value of DockBandSize and FloatSize. ReadPlacement compares FloatSize
    /// against it to decide on auto-sizing.
    /// </summary>
    public static Size UnsetSize => new Size(-1, -1);
    public static SizeF UnsetSizeF => new SizeF(-1, -1);

    public Size FloatSize
    {
      get;
      set;
    } = UnsetSize;

    /// <summary>
    /// Only assembly code can change the style; it starts as Any.
    /// </summary>
    public ControlBarDockStyle DockStyle
    {
      get;
      internal set;
    } = ControlBarDockStyle.Any;

    /// <summary>
    /// Starts false. ReadPlacement switches it on when no auto_size attribute was read and
    /// FloatSize is still unset.
    /// </summary>
    public bool AutoSize
    {
      get;
      set;
    }

    public bool Visible
    {
      get;
      set;
    }
  }
}
