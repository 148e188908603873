/*
 * Declares a panel loaded from Xeto markup with hot reload, and passes any loading exception to
 * HandleXetoError.
 */
using Eto.Serialization.Xaml;
using XEto;

namespace Rhino.UI.Internal.TabPanels.TabPanelDialogs.Controls;

internal sealed class RuiSquare : Panel, IXEtoControl
{
  public void OnEdit() => this.Edit();

  public RuiSquare()
  {
    try
    {
      this.AddHotReload();
      this.LoadXeto();
    }
    catch (Exception ex)
    {
      this.HandleXetoError(ex);
    }
  }
}
