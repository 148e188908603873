namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// Indexes of the text-object grouping radio list (None, By String, By Character, Both), in the
  /// list's order.
  /// </summary>
  static class TextObjectGroupingRadioIndexChoice
  {
    public const int NONE = 0;
    public const int WHOLE = 1;
    public const int INDIVIDUAL = 2;
    public const int WHOLE_AND_INDIVIDUAL = 3;
  }
}
