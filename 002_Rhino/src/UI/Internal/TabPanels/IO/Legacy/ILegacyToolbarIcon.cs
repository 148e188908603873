namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
    /// <summary>
    /// An icon read from a legacy file: a bitmap strip entry or an SVG icon.
    /// </summary>
    internal interface ILegacyToolbarIcon : ILegacyToolbarElement
    {
    }
}
