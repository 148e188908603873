namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// The alternate linear unit settings that the dimension panel binds to, by name, on its
  /// DimensionV9ViewModel data context.
  /// </summary>
  interface AltLinearDimensionStylesViewModel
  {
    bool AltLengthFactorIsInvalid { get; }
    bool AltLengthFactorIsOverridden { get; }
    bool AltLengthRoundoffIsInvalid { get; }
    bool AltLengthRoundoffIsOverridden { get; }
    bool AltLengthUnitsIsOverridden { get; }
    string AltPrefix { get; }
    bool AltPrefixIsOverridden { get; }
    string AltSuffix { get; }
    bool AltSuffixIsOverridden { get; }
    bool AltZeroSuppressionOptionIsOverridden { get; }
  }
}
