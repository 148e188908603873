/*
 * Overflow button beside a tab row. It shows a '>' when the sibling container with ID "tabs" has
 * hidden children. A click opens a check menu of the hidden tabs, and picking one sets its
 * container's SelectedId to that tab. It is 10 long along the row and one tab height across.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal;

namespace Rhino.UI.Internal.TabPanels.Flex;
class HiddenTabs : InteractiveFlexControl
{
  /// <summary>
  /// For Left or Right tab sides, the width is TabHeight and the height is 10. Every other side
  /// swaps the two.
  /// </summary>
  public HiddenTabs(TabRow parent, FlexiContainer flexi) : base(parent, flexi) => this.Sizing = parent.TabSide switch
  {
    FlexExtensions.TabRenderSide.Left or FlexExtensions.TabRenderSide.Right => new FSize(FDimension.Fixed(Settings.Tabs.TabHeight), FDimension.Fixed(10)),
    _ => new FSize(FDimension.Fixed(10), FDimension.Fixed(Settings.Tabs.TabHeight))
  };
  protected override void OnPaint(PaintEventArgs e)
  {
    if (this.Parent is null) return;

    var tabsContainer = this.Parent.Children.OfType<GenericContainer>().FirstOrDefault(gc => gc.ID == "tabs");
    if (tabsContainer is null) return;

    // Look for hidden tabs
    var hasHiddenTabs = tabsContainer.Children.Any(c => c.Visible == false);
    if (hasHiddenTabs == false) return;

    var bounds = new RectangleF(0, 0, this.Sizing.WidthValue, this.Sizing.HeightValue);
    if (this.MouseIsOver)
    {
      var hover = Settings.Style.HoverBackground;
      hover.Ab = 120;
      e.Graphics.FillRectangle(hover, bounds);
    }

    e.Graphics.DrawCenteredText(bounds, ">", Settings.Style.Text, 8, true, true, FormattedTextWrapMode.None);
  }
  public override bool OnClick(MouseEventArgs e)
  {
    if (!TryGetHiddenTabs(out var toolbarOrPanels)) return false;
    
    List<CheckMenuItem> items = new();
    if (toolbarOrPanels.Count == 0) return false;

    foreach (var toolbarOrPanel in toolbarOrPanels)
    {
      var name = toolbarOrPanel.Name.GetText();
      // Each entry carries its tab as the command parameter. It starts checked when that tab is
      // already its container's selected one.
      var command = new CheckCommand(SetSelectedTab)
      {
        CommandParameter = toolbarOrPanel,
        DataContext = toolbarOrPanel,
        Checked = toolbarOrPanel.Parent is ContainerData container && container.SelectedId == toolbarOrPanel.Id
      };
      items.Add(new CheckMenuItem(command) { Text = name });
    }
    var menu = new ContextMenu(items);
    
    menu.SetShortcuts();
    menu.Show();

    return false;
  }

  private void SetSelectedTab(object? sender, EventArgs e)
  {
    // Each guard ignores an entry whose command, tab or parent container is not of the expected
    // type.
    if (sender is not Command command) return;
    if (command.CommandParameter is not IToolbarOrPanel toolbarOrPanel) return;
    if (toolbarOrPanel.Parent is not ContainerData container) return;
    container.SelectedId = toolbarOrPanel.Id;
  }

  private bool TryGetHiddenTabs(out List<IToolbarOrPanel> toolbarOrPanels)
  {
    toolbarOrPanels = new();

    if (this.Parent is null) return false;
    if (this.Parent.Children is null) return false;

    // Grab the tab icons rather than the data, so that only tabs that are actually hidden are included
    foreach (var tabsContainer in Parent.Children.OfType<GenericContainer>().Where(gc => gc.ID == "tabs"))
    foreach (var child in tabsContainer.Children)
    {
      // Only invisible TabIcons with a non-null ContentOfTab are gathered, taken from every
      // sibling container whose ID is "tabs".
      if (child is TabIcon { Visible: false, ContentOfTab: { } icon })
        toolbarOrPanels.Add(icon);
    }

    return toolbarOrPanels.Count > 0;
  }

  protected override bool CreateChildren() => false;
}
