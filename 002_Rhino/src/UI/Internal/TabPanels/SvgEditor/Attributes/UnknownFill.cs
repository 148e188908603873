namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

/// <summary>
/// Keeps a paint value that was not recognised, as its original text, so it is written back
/// unchanged.
/// </summary>
internal record struct UnknownFill(string Value) : ISFill;
