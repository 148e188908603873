/*
 * Holds a Xeto-loaded navigation panel for an RuiExplorerViewModel. Its four click handlers set
 * the model's Current to the Overview, Rui, ToolBar or Icon container. After the panel loads,
 * keyboard focus moves to its search box.
 */
using Eto.Serialization.Xaml;
using XEto;

namespace Rhino.UI.Internal.TabPanels.TabPanelDialogs.Controls;

internal sealed class Navigation : Panel, IXEtoControl
{
  /// <summary>
  /// Returns null when DataContext is not an RuiExplorerViewModel.
  /// </summary>
  private RuiExplorerViewModel Model => DataContext as RuiExplorerViewModel;

  public void OnEdit() => this.Edit();
    
  public Navigation()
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

  /// <summary>
  /// Search must be assigned before the panel loads, because OnLoad calls Focus on it.
  /// </summary>
  public SearchBox Search { get; set; }

  /// <summary>
  /// Each handler ignores its arguments and only switches the model's current container.
  /// </summary>
  public void MakeOverviewCurrent(object _, EventArgs __) => Model.Current = RuiExplorerViewModel.CurrentContainer.Overview;
  public void MakeRuiCurrent(object _, EventArgs __) => Model.Current = RuiExplorerViewModel.CurrentContainer.Rui;
  public void MakeToolbarCurrent(object _, EventArgs __) => Model.Current = RuiExplorerViewModel.CurrentContainer.ToolBar;
  public void MakeIconCurrent(object _, EventArgs __) => Model.Current = RuiExplorerViewModel.CurrentContainer.Icon;

  protected override void OnLoad(EventArgs e)
  {
    base.OnLoad(e);
    // Focus is requested after base.OnLoad, so the base load handling has run first.
    Search.Focus();
  }
}
