namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Status bar pane constants used to identify each pane type.
  /// </summary>
  enum StatusBarPaneType : uint
  {
    /// <summary>
    /// Identifier for the message area pane, which displays menu and prompt messages.
    /// </summary>
    Message = 0,
    /// <summary>
    /// Identifier for the point mode display pane, which shows world, control point, or cplane coordinates.
    /// </summary>
    PointMode = 0x0000E713,
    /// <summary>
    /// Identifier for the x-coordinate value display pane.
    /// </summary>
    XCoordinate = 0x0000E708,
    /// <summary>
    /// Pane identifiers are not in declaration order; Upgrade is 0xE714 and sits between other
    /// panes numerically.
    /// </summary>
    YCoordinate = 0x0000E709,
    ZCoordinate = 0x0000E70A,
    Distance = 0x0000E70D,
    Layer = 0x0000E70E,
    GridSnap = 0x0000E70F,
    Ortho = 0x0000E710,
    Planar = 0x0000E711,
    OSnap = 0x0000E712,
    SmartTrack = 0x0000E717,
    Gumball = 0x0000E716,
    RecordHistory = 0x0000E715,
    SelectionFilter = 0x0000E718,
    Upgrade = 0x0000E714,

    /// <summary>
    /// These three use decimal values above the hexadecimal pane range (0xE708 to 0xE718), so they
    /// cannot collide with it.
    /// </summary>
    Info = 60000,
    AutoCplane = 60001,
    MissingAssets = 60002,
  }
}
