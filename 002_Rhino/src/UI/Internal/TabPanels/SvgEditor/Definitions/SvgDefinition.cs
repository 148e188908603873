/*
 * Holds the optional identifier carried by an SVG definition.
 */
namespace Rhino.UI.Internal.TabPanels.SvgEditor.Definitions;

internal record struct SvgDefinition(string? Id);
