namespace Rhino.UI.Internal.TabPanels.IO.Structures;

/// <summary>
/// Specifies the icon display mode for a tree node.
/// </summary>
enum IconMode
{
    /// <summary>
    /// Use light colored icons
    /// </summary>
    Light,

    /// <summary>
    /// Use automatic coloring
    /// </summary>
    Auto,

    /// <summary>
    /// Use custom coloring
    /// </summary>
    Custom,
}
