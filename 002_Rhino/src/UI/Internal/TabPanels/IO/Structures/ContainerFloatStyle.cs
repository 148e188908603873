namespace Rhino.UI.Internal.TabPanels.IO.Structures;

/// <summary>
/// The float style a container last had, carried over from the legacy "mru_float_style".
/// </summary>
internal enum ContainerFloatStyle : uint
{
    None = 0,
}
