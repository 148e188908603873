namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

/// <summary>
/// No paint at all: cells show it empty and do not paint it. All instances compare equal.
/// </summary>
internal record struct NoFill : ISFill;
