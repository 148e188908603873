using Eto.Drawing;
using System;

namespace Rhino.Toolbars.IO.Legacy;

/// <summary>
/// Describes the legacy docked state of a legacy dockbar.
/// </summary>
internal class LegacyDockBarPlacement
{
    /// <summary>
    /// Gets a new placement with default values.
    /// </summary>
    public static LegacyDockBarPlacement Default => new();

    /// <summary>
    /// The size of icons within this dock bar, in pixels.
    /// </summary>
    public Size  DockBandItemSize  { get; set; } = Size.Empty;

    /// <summary>
    /// The Id of the dock bar this placement refers to.
    /// </summary>
    public Guid   DockBarId         { get; set; } = Guid.Empty;

    /// <summary>
    /// The docked state of this dock bar.
    /// </summary>
    public PointF DockedPlacement  { get; set; } = Point.Empty;

    /// <summary>
    /// The location of the dock site this bar is placed within, or none if not
    /// </summary>
    public LegacyDockSiteLocation DockLocation { get; set; } = LegacyDockSiteLocation.None;

    /// <summary>
    /// The most recent docked placement of this dockbar, as can be serialized
    /// into the XML.
    /// </summary>
    public LegacyDockSiteLocation RecentDockLocation { get; set; } = LegacyDockSiteLocation.None;

    /// <summary>
    /// Kept separately from LegacyDockBar.DockStyle. Nothing here keeps the two in step.
    /// </summary>
    public LegacyDockStyle DockStyle { get; set; } = LegacyDockStyle.None;

    /// <summary>
    /// The Point position of the dockbar when it is floating in the given location.
    /// (0, 0) instead if not.
    /// </summary>
    public Point FloatPoint { get; set; } = new(0, 0);

    /// <summary>
    /// The Size position of the dockbar when it is floating in the given location.
    /// (0, 0) instead if not.
    /// </summary>
    public Size FloatSize { get; set; } = new(0, 0);

    /// <summary>
    /// Size of the dock band itself, distinct from DockBandItemSize, which is per icon.
    /// </summary>
    public Size DockBandSize { get; set; } = new(0, 0);

    /// <summary>
    /// Bars are visible unless the layout says otherwise.
    /// </summary>
    public bool Visible { get; set; } = true;
}
