namespace Rhino.UI.Internal.OptionsPages
{
  /// <summary>
  /// The plug-in manager's filter drop-down entries, in the order PluginManagerPanel adds them, so a
  /// value is also the drop-down index.
  /// </summary>
  enum SelectedFilters
  {
    FilterAll,
    FilterLoaded,
    FilterUnloaded,
    FilterNonCore,
    FilterEnabled,
    FilterDisabled,
    FilterDigitizer,
    FilterImport,
    FilterExport,
    FilterRender,
    FilterUtility,
    FilterDotNet,
    FilterPackageManager
  }
}
