namespace Rhino.UI.Controls.ThumbnailUI
{
  /// <summary>
  /// A thumbnail a new-content control keeps for its contents.
  /// </summary>
  class Thumbnail
  {
  }
}
