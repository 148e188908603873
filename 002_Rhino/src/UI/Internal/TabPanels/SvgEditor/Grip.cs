/*
 * Describes a handle on an interactive SVG element that records its starting point, its current
 * location and its selection state, plus an optional delegate for how moving it modifies the host.
 */
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  /// <summary>
  /// Grips can modify elements, but by only modifying one 
  /// or several properties at a time.
  /// </summary>
  class Grip
  {
    internal static float GripSize = 0.8f;

    internal bool Selected { get; set; }
    internal PointF CurrentLocation { get; set; }

    internal PointF Origin { get; }
    internal InteractiveSvgElement Host { get; }
    internal ModifyViaGrip Modify { get; }

    internal Grip(PointF origin, InteractiveSvgElement host, ModifyViaGrip modify = null, bool selected = false)
    {
      Origin = origin;
      CurrentLocation = origin;
      Host = host;
      Modify = modify;
      Selected = selected;
    }

    /// <summary>
    /// The copy's Origin is this grip's current location rather than its original origin, and its
    /// selection state carries over.
    /// </summary>
    internal Grip Copy(InteractiveSvgElement newHost)
    {
      return new Grip(
        CurrentLocation,
        newHost,
        Modify,
        false
      )
      {
        Selected = Selected,
      };
    }
    internal RectangleF GetGripBounds()
    {
      var p = CurrentLocation;
      var h = GripSize;

      // The result is a square of side GripSize centered on the current location; with the default
      // 0.8, a grip at (10, 10) spans 9.6 to 10.4 on each axis.
      return new RectangleF((float)(p.X - h/2), (float)(p.Y - h/2), h, h);
    }
  }
}
