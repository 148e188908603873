namespace Rhino.UI.Controls.NewContentControlUI
{
  /// <summary>
  /// Marks a control as a new-content control of the render development kit.
  /// </summary>
  interface IRhRdkNewContentCtrl
  {
  }
}
