using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

/// <summary>
/// Define a ramp of colors to use on a gradient.
/// </summary>
internal record struct Stop(NumericValue Offset, Color Color)
{
    /// <summary>
    /// Element name used for a gradient colour stop.
    /// </summary>
    public const string Name = "stop";

    /// <summary>
    /// Shows the offset and hex colour for display, for example "0.5 - " followed by the hex.
    /// </summary>
    public override string ToString() => $"{Offset} - {Color.ToHex()}";
}
