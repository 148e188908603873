namespace Rhino.UI.Controls.NewContentControlUI
{
  /// <summary>
  /// A new-content control as its native side sees it: the view model it works through.
  /// </summary>
  interface INewContentCtrl
  {
    RdkNewContentCtrlViewModel ViewModel { get; }
  }
}
