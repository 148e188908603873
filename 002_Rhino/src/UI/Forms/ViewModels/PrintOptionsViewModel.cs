using System.Collections.Generic;
using System.Globalization;
using Rhino.UI.DialogPanels;

namespace Rhino.UI.Forms.ViewModels
{
  /// <summary>
  /// View model of the print dialog. This part holds what the layout panels use: the layouts
  /// selected in the Layouts panel, which the print dialog reads, and the names shown for the custom
  /// sheet sizes.
  /// </summary>
  partial class PrintOptionsViewModel
  {
    /// <summary>Layouts selected in the Layouts panel when it starts a print; null or empty when none.</summary>
    internal static List<SelectionState> LayoutsPanelSelections { get; set; }

    /// <summary>"width x height units", for example "100 x 200 millimeters".</summary>
    public static string FormatUserPresetDimensions(double width, double height, UnitSystem units)
    {
      return string.Format(CultureInfo.CurrentCulture, "{0:0.###} x {1:0.###} {2}", width, height, Localization.UnitSystemName(units, false, false, true));
    }

    /// <summary>The sheet's name followed by its size in parentheses.</summary>
    public static string FormatUserPresetDisplayName(string description, double width, double height, UnitSystem units)
    {
      return string.Format(CultureInfo.CurrentCulture, "{0} ({1})", description, FormatUserPresetDimensions(width, height, units));
    }
  }
}
