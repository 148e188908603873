namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// The arrowhead settings that the dimension panel binds to, by name, on its
  /// DimensionV9ViewModel data context.
  /// </summary>
  interface ArrowStylesViewModel
  {
    bool ArrowSizeIsInvalid { get; }
    bool ArrowSizeIsOverridden { get; }
    bool ArrowheadType1IsOverridden { get; }
    bool ArrowheadType2IsOverridden { get; }
    bool ArrowsIsOverridden { get; }
    bool IsForceArrowPositionOverridden { get; }
  }
}
