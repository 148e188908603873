namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// The dimension and extension line settings that the dimension panel binds to, by name, on its
  /// DimensionV9ViewModel data context.
  /// </summary>
  interface ExtensionStylesViewModel
  {
    bool DimensionLineExtensionIsInvalid { get; }
    bool DimensionLineExtensionIsOverridden { get; }
    bool DimensionLinesIsOverridden { get; }
    bool ExtensionLineExtensionIsInvalid { get; }
    bool ExtensionLineExtensionIsOverridden { get; }
    bool ExtensionLineOffsetIsInvalid { get; }
    bool ExtensionLineOffsetIsOverridden { get; }
    bool FixedLengthExtensionIsInvalid { get; }
    bool FixedLengthExtensionIsOverridden { get; }
    bool SuppressExtension1IsOverridden { get; }
    bool SuppressExtension2IsOverridden { get; }
  }
}
