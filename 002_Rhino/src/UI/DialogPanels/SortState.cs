namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// Sort order of a linetype list column, stored as an integer in the application settings
  /// ("LinetypeByNameSort", "LinetypeByPatternSort").
  /// </summary>
  internal enum SortState
  {
    Default = 0,
    Ascending = 1,
    Descending = 2
  }
}
