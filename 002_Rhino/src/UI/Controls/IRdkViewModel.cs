namespace Rhino.UI.Controls
{
  /// <summary>
  /// The view model of a render-content user interface, as a section hands it out.
  /// </summary>
  public interface IRdkViewModel
  {
  }
}
