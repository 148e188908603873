namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// The center mark settings that the dimension panel binds to, by name, on its
  /// DimensionV9ViewModel data context.
  /// </summary>
  interface CentermarkStylesViewModel
  {
    bool CentermarkSizeIsInvalid { get; }
    bool CentermarkSizeIsOverridden { get; }
    bool CentermarkStyleIsOverridden { get; }
  }
}
