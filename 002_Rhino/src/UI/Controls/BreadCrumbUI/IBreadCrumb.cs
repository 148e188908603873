namespace Rhino.UI.Controls.BreadCrumbUI
{
  /// <summary>
  /// A bread crumb control as its native side sees it: a window with a native implementation and
  /// the view model it works through.
  /// </summary>
  interface IBreadCrumb : IWindow, IHasCppImplementation
  {
    RdkBreadCrumbViewModel ViewModel { get; }
  }
}
