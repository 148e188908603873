namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

/// <summary>
/// An attribute no reader handles, kept by name and value in source order so it is written back.
/// </summary>
internal record struct UnknownAttribute(string Name, string Value);
