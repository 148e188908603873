/*
 * Turns a sequence of toolbar buttons into a context menu that runs either each button's
 * left-click or right-click macro. Each non-null item becomes a separator, a clickable entry, or,
 * when the button links to another toolbar, a submenu. A submenu's entries are converted the same
 * way the first time it opens. Clicking an entry hides open cascade panels and tooltips, records
 * the button as recently used and hands its macro script to Menu.RunToolbarScript.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Menu = Rhino.UI.Internal.TabPanels.SecretMethods;

namespace Rhino.UI.Internal.TabPanelForms;

internal class ToolbarContextMenu : ContextMenu
{
	private bool RightClick { get; }
	private FlexiContainer Host { get; }

	private ToolbarContextMenu(FlexiContainer host, IEnumerable<ToolbarItem> items, bool rightClick)
	{
		Host = host;
		RightClick = rightClick;
		InitLayout(items);
		IncludeSystemItems = ContextMenuSystemItems.None;
		// If the chosen click side yields only separators, or nothing at all, the menu is rebuilt
		// from the other side's macros. So a right-click menu over buttons that have only left
		// macros still lists them.
		if (!base.Items.Any(i => i is not SeparatorMenuItem))
		{
			RightClick = !RightClick;
			base.Items.Clear();
			InitLayout(items);
		}
		this.SetShortcuts();
	}

	public static ToolbarContextMenu CreateLeftClickMenu(FlexiContainer host, IEnumerable<ToolbarItem> items)
	{
		return new ToolbarContextMenu(host, items, false);
	}

	public static ToolbarContextMenu CreateRightClickMenu(FlexiContainer host, IEnumerable<ToolbarItem> items)
	{
		return new ToolbarContextMenu(host, items, true);
	}

	private void InitLayout(IEnumerable<ToolbarItem> items)
	{
		foreach (var item in items)
		{
			if (item == null) continue;
			if (Convert(item) is Some<MenuItem> some) base.Items.Add(some.Value);
		}
	}

	private bool HasNoItem(ToolbarItem item)
	{
		return RightClick ? string.IsNullOrEmpty(item?.Right?.Script) : string.IsNullOrEmpty(item?.Left?.Script);
	}

	private Option<MenuItem> Convert(ToolbarItem item)
	{
		if (item.Style == ButtonStyle.Separator) return new SeparatorMenuItem();
		if (HasNoItem(item)) return Option.None;

		// Right-click prefers the right macro unless it is null or equal to ToolbarMacro.Empty,
		// and otherwise falls back to the left one. Entries whose macro gives no menu text are
		// dropped below.
		var toolbarMacro = RightClick && item.Right is { } right && right != ToolbarMacro.Empty ? right : item.Left;
		string header = toolbarMacro?.GetMenuText() ?? string.Empty;
		if (string.IsNullOrEmpty(header)) return Option.None;

		// A linked button becomes a submenu only if some cached RUI file contains the target
		// toolbar and at least one of that toolbar's buttons has a script for this click side.
		// Otherwise the button is left out of the menu entirely.
		if (item.Link.Id != Guid.Empty)
		{
			foreach (var member in RuiCache.GlobalInstance.Files)
			{
				if (!member.TryGetChild(item.Link.Id, out NewToolBar toolbar)) continue;
				if (toolbar.Items.All(i => HasNoItem(i))) continue;

				SubMenuItem subMenu = new SubMenuItem
				{
					Text = header,
					ToolTip = toolbarMacro.GetTooltip(),
					Image = item?.Icon.GetIcon(16, HostUtils.RunningInDarkMode),
					DataContext = toolbarMacro
				};

				subMenu.Opening += (_, __) =>
				{
					// The submenu is filled only on its first opening. Runs of separators collapse
					// to one, and an empty result shows a single "No Items" entry.
					if (subMenu.Items.Count > 0) return;
					foreach (var subItem in toolbar.Items)
					{
						if (subItem == null) continue;
						if (Convert(subItem) is not Some<MenuItem> some) continue;
						
						if (some.Value is SeparatorMenuItem && subMenu.Items.LastOrDefault() is SeparatorMenuItem)
							continue;
						
						subMenu.Items.Add(some.Value);
					}

					if (subMenu.Items.Count <= 0)
						subMenu.Items.Add(new ButtonMenuItem { Text = Localization.LocalizeString("No Items", 4531) });
					else
						subMenu.SetShortcuts();
				};
				return subMenu;
			}

			return Option.None;
		}

		return new ButtonMenuItem(new Command(RunScript)
		{
			CommandParameter = item,
			ToolTip = toolbarMacro.GetTooltip(),
			MenuText = header,
			Image = item?.Icon.GetIcon(16, HostUtils.RunningInDarkMode),
			DataContext = toolbarMacro
		})
		{
			Text = header,
			CommandParameter = item,
			DataContext = toolbarMacro
		};
	}

	private void RunScript(object sender, EventArgs e)
	{
		CascadePanel.Hide();
		ToolTipForm.HideAll();

		if (sender is not Command command) return;
		if (command.CommandParameter is not ToolbarItem item) return;
		item.AddToMRU();
		item.HandleFloatToTop(Host);
		// Picks the macro by click side alone. A missing macro or an empty script ends the call
		// after the MRU and float-to-top updates have already happened.
		ToolbarMacro toolbarMacro = RightClick ? item.Right : item.Left;
		if (toolbarMacro == null) return;
		if (string.IsNullOrEmpty(toolbarMacro.Script)) return;

		RhinoApp.SetFocusToMainWindow(Host.Instance.Doc);
		// The placeholder is replaced with the quoted path of the macro's RUI file.
		string script = toolbarMacro.Script;
		if (toolbarMacro.TryGetParent(out RuiFile rui))
			script = script.Replace("%RUIFILE%", "\"" + rui.FilePath + "\"");
		Menu.RunToolbarScript(script, toolbarMacro.GetTooltip());
	}
}
