namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// The linear unit and dimension line settings that the dimension panel binds to, by name, on its
  /// DimensionV9ViewModel data context.
  /// </summary>
  interface LinearDimensionStylesViewModel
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
    bool LengthFactorIsInvalid { get; }
    bool LengthFactorIsOverridden { get; }
    bool LengthRoundoffIsInvalid { get; }
    bool LengthRoundoffIsOverridden { get; }
    bool SuppressDimLine1IsOverridden { get; }
    bool SuppressDimLine2IsOverridden { get; }
  }
}
