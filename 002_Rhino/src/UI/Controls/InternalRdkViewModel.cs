namespace Rhino.UI.Controls
{
  /// <summary>
  /// A controller used as the view model of a render-content user interface (a section, page or
  /// panel): its data sources are given to it by the host.
  /// </summary>
  class InternalRdkViewModel : GenericController, IRdkViewModel
  {
  }
}
