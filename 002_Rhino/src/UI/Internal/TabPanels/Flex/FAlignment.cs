namespace Rhino.UI.Internal.TabPanels.Flex
{
    /// <summary>
    ///     Stores the alignment of a <see cref="FlexControl"/>
    /// </summary>
    internal readonly record struct FAlignment(AlignmentStyle X, AlignmentStyle Y) { }
}
