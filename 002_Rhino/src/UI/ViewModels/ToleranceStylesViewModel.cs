/*
 * Declares getters only, so the panel can read these settings but cannot set them through this
 * interface. Each setting pairs with an IsOverridden flag, and the three numeric values, height
 * scale and lower and upper value, each also pair with an IsInvalid flag.
 */
using System.Collections.Generic;

namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// The tolerance settings of a dimension that the dimension panel binds to, by name, on its
  /// DimensionV9ViewModel data context.
  /// </summary>
  interface ToleranceStylesViewModel
  {
    List<string> AltToleranceLinearResolutions { get; }
    string AltToleranceResolution { get; }
    bool AltToleranceResolutionIsOverridden { get; }
    bool IsToleranceDefined { get; }
    bool IsToleranceDefinedAndIsNotSymmetrical { get; }
    bool ToleranceFormatIsOverridden { get; }
    /// <summary>
    /// Unlike the resolution lists, the format names have no matching selected-value getter here,
    /// only the ToleranceFormatIsOverridden flag.
    /// </summary>
    List<string> ToleranceFormatNames { get; }
    double ToleranceHeightScale { get; }
    bool ToleranceHeightScaleIsInvalid { get; }
    bool ToleranceHeightScaleIsOverridden { get; }
    bool ToleranceIsOverridden { get; }
    List<string> ToleranceLinearResolutions { get; }
    double ToleranceLowerValue { get; }
    bool ToleranceLowerValueIsInvalid { get; }
    bool ToleranceLowerValueIsOverridden { get; }
    string ToleranceResolution { get; }
    bool ToleranceResolutionIsOverridden { get; }
    double ToleranceUpperValue { get; }
    bool ToleranceUpperValueIsInvalid { get; }
    bool ToleranceUpperValueIsOverridden { get; }
  }
}
