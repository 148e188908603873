namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
    /// <summary>
    /// A toolbar or panel referenced from a dock bar tab, known by its id.
    /// </summary>
    internal interface ILegacyReference : IGuid
    {
    }
}
