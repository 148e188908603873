/*
 * Holds which of the four explorer levels is shown, plus one sub-model per level, all built once
 * from the same UI instance. The enum order is a depth order: each Visible flag is true for the
 * current level and every level above it, while each Show flag is true only at its exact level.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.TabPanelDialogs;

internal sealed class RuiExplorerViewModel : SimpleViewModel
{
    private CurrentContainer privateCurrent = CurrentContainer.Overview;
    public CurrentContainer Current
    {
        get => privateCurrent;
        set => SetProperty(ref privateCurrent, value);
    }

    /// <summary>
    /// The order of these values matters, because the Visible flags compare with &gt;=.
    /// </summary>
    public enum CurrentContainer : int
    {
        Overview,
        Rui,
        ToolBar,
        Icon
    }

    public OverviewViewModel OverviewModel { get; }
    public RuiViewModel RuiModel { get; }
    public ToolBarViewModel ToolBarModel { get; }
    public IconViewModel IconModel { get; }

    /// <summary>
    /// With Current set to ToolBar, Overview, Rui and ToolBar are visible but Icon is not, and only
    /// ShowToolbarContainer is true.
    /// </summary>
    public bool OverviewVisible => Current >= CurrentContainer.Overview;
    public bool RuiVisible => Current >= CurrentContainer.Rui;
    public bool ToolBarVisible => Current >= CurrentContainer.ToolBar;
    public bool IconVisible => Current >= CurrentContainer.Icon;

    public bool ShowOverview => Current == CurrentContainer.Overview;
    public bool ShowRuiContainer => Current == CurrentContainer.Rui;
    public bool ShowToolbarContainer => Current == CurrentContainer.ToolBar;
    public bool ShowIconContainer => Current == CurrentContainer.Icon;

    private UIInstance Instance { get; }

    public string SearchString { get; set; } = string.Empty;

    public RuiExplorerViewModel(UIInstance instance)
    {
        Instance = instance;
        OverviewModel = new OverviewViewModel(instance);
        RuiModel = new RuiViewModel(instance);
        ToolBarModel = new ToolBarViewModel(instance);
        IconModel = new IconViewModel(instance);
    }
}
