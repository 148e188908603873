namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

/// <summary>
/// SVG <c>&lt;stop></c> element.
/// <br/>
/// <c>stop</c> is an SVG element used to define the color transitions of a gradient fill.
/// Each <c>stop</c> element specifies a color at a particular position within the gradient's coordinate system.
/// </summary>
internal record struct SvgStop(NumericValue Offset, Eto.Drawing.Color Color)
{
    /// <summary>
    /// Record value equality compares Offset and Color; gradient IsEqual relies on it.
    /// </summary>
    public const string Name = "stop";

    /// <inheritdoc />
    public override string ToString() => $"{Offset} - {Color.ToHex(true)}";
}
