namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

/// <summary>
/// A paint for fill or stroke: a colour, a gradient reference, no paint, or text that was not
/// recognised and is kept to be written back.
/// </summary>
interface ISFill
{
}
