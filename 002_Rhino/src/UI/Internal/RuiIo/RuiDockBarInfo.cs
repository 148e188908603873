/*
 * Carries the saved docking and floating state of a RUI dock bar, and turns the stored numeric
 * dock side codes into DockLocation.
 */
using System.Drawing;
using Rhino.DocObjects;
using Rhino.PlugIns;

namespace Rhino.UI.Internal.RuiIo
{
  internal class RuiDockBarInfo: RuiObject
  {
    /// <summary>
    /// The four codes are consecutive, running from 59419 for top to 59422 for bottom.
    /// </summary>
    private const uint DockBarTop = 59419;
    private const uint DockBarLeft = 59420;
    private const uint DockBarRight = 59421;
    private const uint DockBarBottom = 59422;

    /// <summary>
    /// Only the four constant codes are recognized, and any other value, zero included, maps to
    /// Left, even though a new instance defaults DockLocation to Right.
    /// </summary>
    public static DockLocation DockBarDockLocationToDockLocation(uint location)
    {
      switch (location)
      {
        case DockBarLeft:
          return DockLocation.Left;
        case DockBarRight:
          return DockLocation.Right;
        case DockBarTop:
          return DockLocation.Top;
        case DockBarBottom:
          return DockLocation.Bottom;
        default:
          return DockLocation.Left;
      }
    }

    public int DpiRead { get; set; }

    public DockLocation DockLocation { get; set; } = DockLocation.Right;
    public uint BarId { get; set; }

    public Size SizeFloating { get; set; } = Size.Empty;
    public bool Visible { get; set; }
    public bool Floating { get; set; }
    public bool Horz { get; set; }
    public bool DockBar { get; set; }
    public Point Position { get; set; }
    public uint MruWidth { get; set; }
    public bool Docking { get; set; }
    public uint MruDockId { get; set; }
    public Rectangle MruDockPos { get; set; }
    public uint MruFloatStyle { get; set; }
    public Point MruFloatPos { get; set; }
  }
}
