/*
 * Declares only getters, so a panel bound through this type reads values and flags but gets no
 * setter from it. Most settings pair a value with an IsOverridden flag, numeric settings such as
 * LengthFactor add an IsInvalid flag, and list members supply the choices for their string values,
 * for example ZeroSuppressionOptions for ZeroSuppressionOption. The alternate-unit members share
 * their names and types with AltLinearDimensionStylesViewModel, so one class property can
 * implement both interfaces.
 */
using System.Collections.Generic;
using Rhino.UI.Annotations;

namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// The dimension text, dimension line and unit settings that the dimension panel binds to, by name, on its
  /// DimensionV9ViewModel data context.
  /// </summary>
  interface DimensionStylesViewModel
  {
    /// <summary>
    /// Typed as IList here, while the resolution and option lists are declared as List.
    /// </summary>
    IList<DimensionLengthDisplayInfo> AltDimensionLengthDisplayInfos { get; }
    bool AltDimensionLengthDisplayIsOverridden { get; }
    bool AltLengthFactorIsInvalid { get; }
    bool AltLengthFactorIsOverridden { get; }
    bool AltLengthRoundoffIsInvalid { get; }
    bool AltLengthRoundoffIsOverridden { get; }
    bool AltLengthUnitsIsOverridden { get; }
    List<string> AltLinearResolutions { get; }
    string AltPrefix { get; }
    bool AltPrefixIsOverridden { get; }
    string AltSuffix { get; }
    bool AltSuffixIsOverridden { get; }
    bool AltUnitsDisplay { get; }
    bool AltUnitsDisplayAndAltDimensionLengthDisplayCanBeZeroSuppressed { get; }
    bool AltUnitsDisplayIsOverridden { get; }
    string AltZeroSuppressionOption { get; }
    bool AltZeroSuppressionOptionIsOverridden { get; }
    List<string> AltZeroSuppressionOptions { get; }
    bool AlternateBelowLine { get; }
    bool DimensionAlternateResolutionIsOverridden { get; }
    bool DimensionPrimaryResolutionIsOverridden { get; }
    bool DimensionTextIsOverridden { get; }
    bool HorizontalToViewIsOverridden { get; }
    /// <summary>
    /// LengthFactor and LengthRoundoff have only their flags here; no value member is declared for
    /// them.
    /// </summary>
    bool LengthFactorIsInvalid { get; }
    bool LengthFactorIsOverridden { get; }
    bool LengthRoundoffIsInvalid { get; }
    bool LengthRoundoffIsOverridden { get; }
    bool LengthUnitsIsOverridden { get; }
    string Prefix { get; }
    bool PrefixIsOverridden { get; }
    bool PrimaryDimensionStyleDisplayCanBeZeroSuppressed { get; }
    List<string> PrimaryLinearResolutions { get; }
    string Suffix { get; }
    bool SuffixIsOverridden { get; }
    /// <summary>
    /// SuppressExtension1 and SuppressExtension2 have values here, but their IsOverridden flags are
    /// declared on ExtensionStylesViewModel.
    /// </summary>
    bool SuppressDimLine1 { get; }
    bool SuppressDimLine1IsOverridden { get; }
    bool SuppressDimLine2 { get; }
    bool SuppressDimLine2IsOverridden { get; }
    bool SuppressExtension1 { get; }
    bool SuppressExtension2 { get; }
    string ZeroSuppressionOption { get; }
    bool ZeroSuppressionOptionIsOverridden { get; }
    List<string> ZeroSuppressionOptions { get; }
  }
}
