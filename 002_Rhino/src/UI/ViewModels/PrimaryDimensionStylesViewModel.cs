/*
 * Every member has the same name and type as a member of DimensionStylesViewModel, so one class
 * property implements both interfaces. Only the unit display subset is kept, and
 * AltZeroSuppressionOption appears here without its IsOverridden flag.
 */
using System.Collections.Generic;
using Rhino.UI.Annotations;

namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// The primary (and alternate) unit display of a dimension that the dimension panel binds to, by name, on its
  /// DimensionV9ViewModel data context.
  /// </summary>
  interface PrimaryDimensionStylesViewModel
  {
    IList<DimensionLengthDisplayInfo> AltDimensionLengthDisplayInfos { get; }
    bool AltDimensionLengthDisplayIsOverridden { get; }
    List<string> AltLinearResolutions { get; }
    bool AltUnitsDisplay { get; }
    bool AltUnitsDisplayAndAltDimensionLengthDisplayCanBeZeroSuppressed { get; }
    bool AltUnitsDisplayIsOverridden { get; }
    string AltZeroSuppressionOption { get; }
    List<string> AltZeroSuppressionOptions { get; }
    bool AlternateBelowLine { get; }
    bool DimensionAlternateResolutionIsOverridden { get; }
    bool DimensionPrimaryResolutionIsOverridden { get; }
    bool LengthUnitsIsOverridden { get; }
    string Prefix { get; }
    bool PrefixIsOverridden { get; }
    bool PrimaryDimensionStyleDisplayCanBeZeroSuppressed { get; }
    List<string> PrimaryLinearResolutions { get; }
    string Suffix { get; }
    bool SuffixIsOverridden { get; }
    string ZeroSuppressionOption { get; }
    bool ZeroSuppressionOptionIsOverridden { get; }
    List<string> ZeroSuppressionOptions { get; }
  }
}
