namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
    /// <summary>
    /// The "mru_float_style" number of a legacy dock bar, kept as read.
    /// </summary>
    internal enum LegacyMruFloatStyle : uint
    {
        None = 0,
    }
}
