namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// Indexes of the mask type list (Names.MaskTypes): no mask, the background color, or a custom
  /// mask color.
  /// </summary>
  enum DimensionStyleModelFrameTypeAsListItemIndex
  {
    None = 0,
    Background = 1,
    Custom = 2,
  }
}
