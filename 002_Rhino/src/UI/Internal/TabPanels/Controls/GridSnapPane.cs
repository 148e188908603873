/*
 * Shows the grid snap setting as a toggle pane and gives a context menu for grid options. Clicking
 * the pane calls Toggle, which flips ModelAidSettings.GridSnap. UpdateUI copies that setting back
 * into Pushed, so changes made elsewhere also show here. The context menu has on and off radio
 * items, two submenus that run Grid and SnapSize script commands for the active viewport or for
 * all viewports, and a settings item. Each menu level refreshes its checks and labels in an
 * Opening handler, so the state is read when the menu is shown and not when it is built.
 */
using Eto.Forms;
using System;
using Rhino.ApplicationSettings;
using Rhino.Resources;

#pragma warning disable 1591

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class GridSnapPane : StatusBarPane
  {
    public GridSnapPane(StatusBar statusBar)
      : base(statusBar, Localization.LocalizeString("Grid Snap", TabPanelUtilities.Assembly, 1874), StatusBarPane.AutoSizeFixedWidth)
    {
      // The Create methods called in this initializer fill in the CheckMenuItem properties
      // declared further down. Their auto-property initializers run before the constructor body,
      // so the items already exist here.
      ContextMenu = new ContextMenu
      {
        Items =
        {
          (GridSnapOnItem = new RadioMenuItem
          {
            Text = Localization.LocalizeString("Grid Snap On", 1939),
            Command = new Command((s, e) => ModelAidSettings.GridSnap = true)
          }),
          (GridSnapOffItem = new RadioMenuItem
          {
            Text = Localization.LocalizeString("Grid Snap Off", 1940),
            Command = new Command((s, e) => ModelAidSettings.GridSnap = false)
          }),
          new SeparatorMenuItem(),

          CreateActiveViewportMenu(),
          CreateAllViewports(),

          new SeparatorMenuItem(),
          new ButtonMenuItem
          {
            Text = Localization.LocalizeString("Settings...", 1941),
            Command = new Command((s, e) => RunScript("! _DocumentPropertiesPage _Grid", Localization.LocalizeString("Grid Settings...", this, 1942)))
          },
        },
      };
      ContextMenu.Opening += OnContextMenuOpening;
    }

    public override string ResourceIdString => ResourceIds.StatusBarGridSnapSvg;

    /// <summary>
    /// The radio pair mirrors the current setting, so exactly one of the two is checked when the
    /// menu opens.
    /// </summary>
    void OnContextMenuOpening(object sender, EventArgs e)
    {
      GridSnapOnItem.Checked = ModelAidSettings.GridSnap;
      GridSnapOffItem.Checked = !ModelAidSettings.GridSnap;
    }

    RadioMenuItem GridSnapOnItem { get; }
    RadioMenuItem GridSnapOffItem { get; }

    /// <summary>
    /// Sets text and commands on the four active-viewport items and wraps them in a submenu. Each
    /// command runs a script through RunScript together with a localized label.
    /// </summary>
    SubMenuItem CreateActiveViewportMenu()
    {
      ShowGridLines.Text = Localization.LocalizeString("Show Grid Lines", this, 1943);
      ShowGridLines.Command = new Command((s, e) => RunScript("_NoEcho '_Grid _ApplyTo=_ActiveViewport _ShowGrid _Enter", ShowGridLines.Text));
      ShowGridAxes.Text = Localization.LocalizeString("Show Grid Axes", this, 1944);
      ShowGridAxes.Command = new Command((s, e) => RunScript("_NoEcho '_Grid _ApplyTo=_ActiveViewport _ShowGridAxes _Enter", ShowGridAxes.Text));
      ShowWorldAxes.Text = Localization.LocalizeString("Show World Axes Icon", this, 1945);
      ShowWorldAxes.Command = new Command((s, e) => RunScript("_NoEcho '_Grid _ApplyTo=_ActiveViewport _ShowWorldAxes _Enter", ShowWorldAxes.Text));
      SnapSize.Command = new Command((s, e) => RunScript("'_SnapSize _ApplyTo=_ActiveViewport", Localization.LocalizeString("Set Snap Size", this, 1946)));

      var item = new SubMenuItem
      {
        Text = Localization.LocalizeString("Active Viewport", this, 1947),
        Items =
        {
          ShowGridLines,
          ShowGridAxes,
          ShowWorldAxes,
          SnapSize
        }
      };
      item.Opening += OnActiveViewportMenuOpening;
      return item;
    }

    /// <summary>
    /// Reads the visibility flags and snap spacing of the active viewport. With no document, view
    /// or viewport, the items keep their last state.
    /// </summary>
    void OnActiveViewportMenuOpening(object sender, EventArgs e)
    {
      var vp = Document?.Views.ActiveView?.ActiveViewport;
      if (vp == null)
        return;
      ShowGridLines.Checked = vp.ConstructionGridVisible;
      ShowGridAxes.Checked = vp.ConstructionAxesVisible;
      ShowWorldAxes.Checked = vp.WorldAxesVisible;
      // A missing construction plane shows a spacing of 0; a spacing of 1 gives "Set Snap Size
      // <1>".
      SnapSize.Text = string.Format(Localization.LocalizeString("Set Snap Size <{0}>", this, 1948), vp.GetConstructionPlane()?.SnapSpacing ?? 0.0);
    }

    CheckMenuItem ShowGridLines { get; } = new CheckMenuItem();
    CheckMenuItem ShowGridAxes { get; } = new CheckMenuItem();
    CheckMenuItem ShowWorldAxes { get; } = new CheckMenuItem();
    CheckMenuItem SnapSize { get; } = new CheckMenuItem();

    /// <summary>
    /// Builds the all-viewports submenu in the same way; its scripts pass _ApplyTo=_AllViewports.
    /// </summary>
    SubMenuItem CreateAllViewports()
    {
      ShowAllGridLines.Text = Localization.LocalizeString("Show Grid Lines", this, 1949);
      ShowAllGridLines.Command = new Command((s, e) => RunScript("_NoEcho '_Grid _ApplyTo=_AllViewports _ShowGrid _Enter", ShowGridLines.Text));
      ShowAllGridAxes.Text = Localization.LocalizeString("Show Grid Axes", this, 1950);
      ShowAllGridAxes.Command = new Command((s, e) => RunScript("_NoEcho '_Grid _ApplyTo=_AllViewports _ShowGridAxes _Enter", ShowGridAxes.Text));
      ShowAllWorldAxes.Text = Localization.LocalizeString("Show World Axes Icon", this, 1951);
      ShowAllWorldAxes.Command = new Command((s, e) => RunScript("_NoEcho '_Grid _ApplyTo=_AllViewports _ShowWorldAxes _Enter", ShowWorldAxes.Text));
      AllSnapSize.Command = new Command((s, e) => RunScript("'_SnapSize _ApplyTo=_AllViewports", Localization.LocalizeString("Set Snap Size", this, 1952)));

      var item = new SubMenuItem
      {
        Text = Localization.LocalizeString("All Viewports", this, 1953),
        Items =
        {
          ShowAllGridLines,
          ShowAllGridAxes,
          ShowAllWorldAxes,
          AllSnapSize
        }
      };
      item.Opening += OnAllViewportsMenuOpening;
      return item;
    }

    /// <summary>
    /// The checks and snap size shown here are read from the active viewport, in the same way as
    /// the active-viewport submenu.
    /// </summary>
    void OnAllViewportsMenuOpening(object sender, EventArgs e)
    {
      var vp = Document?.Views.ActiveView?.ActiveViewport;
      if (vp == null)
        return;
      ShowAllGridLines.Checked = vp.ConstructionGridVisible;
      ShowAllGridAxes.Checked = vp.ConstructionAxesVisible;
      ShowAllWorldAxes.Checked = vp.WorldAxesVisible;
      AllSnapSize.Text = string.Format(Localization.LocalizeString("Set Snap Size <{0}>", this, 1954), vp.GetConstructionPlane()?.SnapSpacing ?? 0.0);
    }

    CheckMenuItem ShowAllGridLines { get; } = new CheckMenuItem();
    CheckMenuItem ShowAllGridAxes { get; } = new CheckMenuItem();
    CheckMenuItem ShowAllWorldAxes { get; } = new CheckMenuItem();
    CheckMenuItem AllSnapSize { get; } = new CheckMenuItem();

    /// <summary>
    /// Writes the flipped setting and sets Pushed straight away, so the pane does not wait for the
    /// next UpdateUI.
    /// </summary>
    protected override void Toggle()
    {
      var gridSnap = !ModelAidSettings.GridSnap;
      ModelAidSettings.GridSnap = gridSnap;
      Pushed = gridSnap;
    }

    public override void UpdateUI()
    {
      Pushed = ModelAidSettings.GridSnap;
    }
  }
}
#pragma warning restore 1591
