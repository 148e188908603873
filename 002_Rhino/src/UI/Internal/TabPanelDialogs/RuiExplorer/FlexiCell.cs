/*
 * Renders each grid row of toolbar nodes as a panel holding a live toolbar preview, plus a
 * visibility toggle when the cell's node type is a toolbar or toolbar group. OnCreateCell supplies
 * an empty padded panel. OnConfigureCell then fills it with either a "nothing found" message or a
 * group container, and reuses that content across rows by checking its ID. The container's
 * FlexiContainer is pointed at the row's node and sized from its own settings. Toggle clicks
 * compare the button state with the document's visibility and show or hide the node through the
 * tear-off layout.
 */
#pragma warning disable 1591

using System;

using Eto.Drawing;
using Eto.Forms;

using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
  internal class FlexiCell<TNode> : CustomCell where TNode : IToolbarNode
  {
    private static IToolbarSettings TS => Rhino.UI.Internal.TabPanels.ToolbarSettings.Instance;
    private UIInstance Instance => this.Model.Parent.Instance;
    private TearOffLayout Layout => this.Model.Parent.Layout;

    private Icon ShowIcon { get; } = GetIcon(ResourceIds.Svg_ShowSvg, false);
    private Icon DarkShowIcon { get; } = GetIcon(ResourceIds.Svg_ShowSvg, false);
    private Icon VisibilityIcon { get; } = GetIcon(ResourceIds.VisibilitySvg, false);
    private Icon DarkVisibilityIcon { get; } = GetIcon(ResourceIds.VisibilitySvg, false);

    private IExplorerModel Model { get; }
    private InteractivityOptions Options { get; }
    private GridView Parent { get; }

    #region Constructor
    public FlexiCell(GridView parent, IExplorerModel model, InteractivityOptions options = null)
    {
      this.Parent = parent;
      this.Model = model;

      // A null options argument falls back to InteractivityOptions.Nothing, and drag-delete
      // warnings are switched off on whichever object results.
      this.Options = options ?? InteractivityOptions.Nothing;
      this.Options.WarnBeforeDragDelete = false;
    }
    #endregion

    protected override Control OnCreateCell(CellEventArgs args)
    {
      return new Panel { Padding = new Padding(8, 0) };
    }

    /// <summary>
    /// Runs when a toggle button receives a new row item. It reads that node's visibility for the
    /// current document and sets the icon and Checked to match; items that are neither a toolbar
    /// nor a group leave Checked false.
    /// </summary>
    private void DataContextChanged(object sender, System.EventArgs e)
    {
      if (sender is not ImageToggleButton button)
        return;

      var visibility = false;
      if (button.DataContext is NewToolBar toolbar)
      {
        visibility = OldCodeExtensions.ToolbarIsVisible(Instance.DocumentSerialNumber, toolbar);
        button.Image = GetImage(toolbar);
      }
      else if (button.DataContext is NewToolbarGroup group)
      {
        visibility = OldCodeExtensions.ToolbarGroupIsVisible(Instance.DocumentSerialNumber, group);
        button.Image = GetImage(group);
      }

      button.Checked = visibility;
    }

    private void ToggleVisibility(object sender, System.EventArgs e)
    {
      if (sender is not ImageToggleButton button)
        return;

      if (button.Checked is null)
        return;

      if (button.DataContext is not IToolbarNode toolbarNode)
        return;

      var currentVisible = toolbarNode switch
      {
        NewToolBar toolbar => OldCodeExtensions.ToolbarIsVisible(Instance.DocumentSerialNumber, toolbar),
        NewToolbarGroup group => OldCodeExtensions.ToolbarGroupIsVisible(Instance.DocumentSerialNumber, group),
        _ => false
      };

      // Only a real change of state reaches Layout, so Checked true on an already visible toolbar
      // does nothing.
      if (button.Checked == currentVisible)
        return;

      // Checked differs from currentVisible here, so a visible node is hidden and a hidden one is
      // shown.
      if (currentVisible)
        Layout.Hide(toolbarNode);
      else
        Layout.Show(toolbarNode);

      button.Image = GetImage(toolbarNode);
    }

    private static Icon GetIcon(string resourceId, bool dark)
    {
      return ImageResources.CreateEtoIcon(resourceId, typeof(FlexiCell<TNode>).Assembly, 24, 24, dark)!;
    }

    private Image GetImage(object item)
    {
      var visible = false;
      if (item is NewToolBar toolbar)
        visible = OldCodeExtensions.ToolbarIsVisible(Instance.DocumentSerialNumber, toolbar);
      else if (item is NewToolbarGroup group)
        visible = OldCodeExtensions.ToolbarGroupIsVisible(Instance.DocumentSerialNumber, group);

      // Visible nodes get the show icon and hidden ones the visibility icon, with the dark pair
      // chosen while the host runs in dark mode; unknown items count as hidden.
      return visible ? (Rhino.Runtime.HostUtils.RunningInDarkMode ? this.DarkShowIcon : this.ShowIcon) : (Rhino.Runtime.HostUtils.RunningInDarkMode ? this.DarkVisibilityIcon : this.VisibilityIcon);
    }

    /// <summary>
    /// Builds the empty-result placeholder, whose ID "nothing" is how OnConfigureCell recognises it
    /// later. The filter hint is added only while a search string is set.
    /// </summary>
    private TableLayout GetNothingContainer()
    {
      var label = new Label
      {
        Text = Localization.LocalizeString("Nothing found", 4808),
        TextAlignment = TextAlignment.Center,
        Enabled = false
      };

      label.Text += "\n";

      if (!string.IsNullOrEmpty(Model.SearchString))
        label.Text += Localization.LocalizeString("Try changing your filter", 4774);

      return new TableLayout(label) { ID = "nothing" };
    }

    private DynamicLayout GetGroupContainer(IToolbarNode node)
    {
      // Each container gets its own new settings object with small fixed sizes, so these values
      // affect only this preview.
      IToolbarSettings settings = ToolbarSettings.UseNewWindowLayouts ? new ToolbarSettings(true) : new OldToolbarSettings(true);
      settings.Tabs.HideSingleTabWhenDocked = false;
      settings.Buttons.ButtonSize = 24;
      settings.Buttons.ButtonPadding = 3;
      settings.Tabs.TabIconSize = 16;
      settings.Tabs.TabRadius = 8;

      var flexi = new FlexiContainer(this.Instance)
      {
        PermanentForceRecalc = true,
        Options = this.Options,
        Settings = settings
      };

      var holder = new BetterGroupBox
      {
        ID = "flexi-group",
        Padding = new Padding(4, 4),
        InternalContent = flexi
      };

      // The ID "something" marks a group container so OnConfigureCell can tell it from the
      // placeholder.
      var layout = new DynamicLayout { ID = "something" };
      layout.BeginHorizontal();

      // Only toolbar and toolbar-group cells get the visibility toggle, placed left of the
      // preview.
      if (typeof(TNode) == typeof(NewToolBar) || typeof(TNode) == typeof(NewToolbarGroup))
      {
        var toggleButton = new ImageToggleButton
        {
          Image = GetImage(node)
        };

        toggleButton.CheckedChanged += ToggleVisibility;

        var groupBox = new BetterGroupBox
        {
          Padding = new Padding(4, 4),
          InternalContent = toggleButton,
          Text = " "
        };

        groupBox.Group.BorderColor = Colors.Transparent;

        layout.Add(new Panel { ID = "toggle-panel", Padding = (Padding)0, Content = groupBox }, false, true);

        toggleButton.DataContextChanged += DataContextChanged;
      }

      layout.Add(holder, true, false);
      layout.EndHorizontal();

      return layout;
    }

    protected override void OnConfigureCell(CellEventArgs args, Control control)
    {
      if (control is not Panel panel)
        return;

      // A placeholder is already showing for an empty row, so nothing is rebuilt.
      if (panel.Content?.ID == "nothing" && args.Item is NonExistantNode or null)
        return;

      // An empty row in a fresh cell, or in one holding a group container, swaps in the
      // placeholder.
      if ((panel.Content == null || panel.Content.ID == "something") && args.Item is NonExistantNode or null)
      {
        panel.Content = GetNothingContainer();
        return;
      }

      if (args.Item is not IToolbarNode node)
        return;

      // A fresh cell or one showing the placeholder gets a new group container; an existing
      // container is reused and only rebound below.
      if (panel.Content == null || panel.Content.ID == "nothing")
        panel.Content = GetGroupContainer(node);

      if (panel.FindChild<BetterGroupBox>("flexi-group") is not
        { } holder)
        return;

      if (panel.FindChild<FlexiContainer>() is not { } flexi)
        return;

      // SetChild's result decides whether a repaint is queued at the end.
      bool shouldRefresh = flexi.SetChild(node);

      // The panel's DataContext flows down to the toggle button, whose DataContextChanged handler
      // then refreshes its icon and state.
      panel.DataContext = args.Item;
      holder.Text = node.Name.GetText();

      // A toolbar uses TotalButtonSize, and a container adds TabHeight on top for its tab strip;
      // other data contexts give 0 and leave sizes untouched.
      var height = flexi.DataContext switch
      {
        ToolbarViewModel =>
          flexi.Settings.Buttons.TotalButtonSize,
        ContainerViewModel =>
          flexi.Settings.Buttons.TotalButtonSize + flexi.Settings.Tabs.TabHeight,
        _ => 0
      };

      if (height > 0)
      {
        flexi.Height = height;

        // The group box is made taller than the preview by its horizontal padding less 2: a height
        // of 30 and padding of 8 give 38 minus 2, so 36. It is assigned only when it changes.
        var padding = height + holder.Group.Padding.Horizontal - 2;
        if (holder.Group.Height != padding)
          holder.Group.Height = padding;
      }

      // For containers, the side panels are pushed down by the tab height so they line up with the
      // buttons below the tabs.
      if (flexi.DataContext is ContainerViewModel)
      {
        if (panel.FindChild<Panel>("toggle-panel") is { } visPanel)
          visPanel.Padding = new Padding(0, flexi.Settings.Tabs.TabHeight, 0, 0);
        if (panel.FindChild<Panel>("actions-panel") is { } actPanel)
          actPanel.Padding = new Padding(0, flexi.Settings.Tabs.TabHeight, 0, 0);
      }

      if (shouldRefresh)
      {
        // The invalidate is posted asynchronously, so it runs after the current configure pass
        // finishes.
        Application.Instance.AsyncInvoke(() =>
        {
          flexi.Invalidate(true, true);
        });
      }
    }
  }
}
