/*
 * Builds the editor dialog's menus, top-docked toolbar and web-view drop handling, and keeps the
 * splitter position in workspace settings across openings. Each OpenAt overload first gets the
 * instance's dialog through GetUniqueDialog, then selects a page or tree item. The tree-item
 * overloads find a top-level item by container name, descend with Find, and then scroll the
 * selection into view. Closing removes the per-document editing session.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using static Rhino.UI.Internal.TabPanelDialogs.RuiExplorer.IExplorerPage;
using static Rhino.UI.Internal.TabPanelDialogs.RuiExplorer.PageTreeItem;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

[Eto.HotReload(nameof(InitializeComponent))]
sealed partial class RuiExplorerDialog : ToolbarDialog
{
	/// <summary>
	/// Per-document editing session; OnClosing removes it from the dialog's document.
	/// </summary>
	private static readonly DocumentProperty<RuiEditingSession> Session = new ();

	/// <summary>
	/// Delegate bindings let controls read and set CurrentPage (and CurrentPageItem below) on
	/// whichever dialog they are bound to.
	/// </summary>
	public static IndirectBinding<IExplorerPage> CurrentPageBinding() => Binding.Delegate((RuiExplorerDialog x) => x.CurrentPage, (x, v) => x.CurrentPage = v);

	public static IndirectBinding<PageTreeItem> CurrentPageItemBinding() => Binding.Delegate((RuiExplorerDialog x) => x.CurrentPageItem, (x, v) => x.CurrentPageItem = v);

	/// <summary>
	/// Only the first dropped toolbar item is passed to Add; an empty drop does nothing.
	/// </summary>
	public void InitializeComponent()
	{
		var fileMenu = new MenuItem() { Text = T("File") };
		fileMenu.Items.Add(new MenuCmd(Cmd.NewPage));
		fileMenu.Items.Add(Cmd.OpenRui);
		fileMenu.Items.Add(Cmd.SaveCurrentPage);
		fileMenu.Items.Add(Cmd.SaveAll);
		fileMenu.Items.Add(Cmd.SaveAllAndClose);
		fileMenu.Items.Add(Cmd.CloseAndRevertAll);
		fileMenu.Items.Add(Cmd.RevertCurrentPage);

		var newItem = new MenuItem() { Text = T("New") };
		newItem.Items.Add(new MenuCmd(Cmd.NewButton));
		newItem.Items.Add(new MenuCmd(Cmd.NewSeperator));

		var viewMenu = new MenuItem { Text = T("View") };
		viewMenu.Items.Add(new ViewLabelMenu());
		viewMenu.Items.Add(new ViewIconMenu());

		Menu = new MenuBar()
		{
			Items =
			{
				fileMenu,
				newItem,
				viewMenu,
			},
		};

		ToolBar = new ToolBarController(Document, Context)
		{ 
			DockLocation = ControlBarDockLocation.Top
		};

		WebView.AddDropAction(DropAction);

		void DropAction(IEnumerable<ToolbarItem> a, DragEventArgs b)
		{
			if (a.FirstOrDefault() is { } button)
			{
				Add.Execute(button);
			}
		}
	}


	protected override void OnShown(EventArgs e)
	{
		// Set before base.OnShown, so every showing starts at 1000 by 800 regardless of the
		// previous size.
		ClientSize = new Size(1000, 800);

		base.OnShown(e);
		// Restored after base.OnShown; falls back to the middle (0.5) when no position has been
		// saved.
		SplitterPosition = WorkspaceSettings.RuiExplorer_SplitterPosition ?? 0.5f;
	}

	protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
	{
		// Saved and the session removed before base.OnClosing raises Closing, so both happen even
		// if a handler then cancels.
		WorkspaceSettings.RuiExplorer_SplitterPosition = SplitterPosition;
		Session.RemoveValue(Document);
		base.OnClosing(e);
	}

	public static RuiExplorerDialog OpenAt(UIInstance instance)
	{
		instance.TrySetActiveDocument();

		// The factory ignores its argument and builds the dialog from the captured instance.
		var dialog = instance.GetUniqueDialog((_) => new RuiExplorerDialog(instance));
		return dialog;
	}

	public static RuiExplorerDialog OpenAt(UIInstance instance, RuiFile ruiFile)
	{
		var dialog = OpenAt(instance);
		// Matches only exported pages by exact, case-sensitive path equality; with no match
		// CurrentPage becomes null.
		dialog.CurrentPage = dialog.ParentViewModel.Pages.FirstOrDefault(x => x is ExportedPage { FilePath: var p } && p == ruiFile.FilePath);

		return dialog;
	}

	public static RuiExplorerDialog OpenAt(UIInstance instance, ContainerData container)
	{
		var dialog = OpenAt(instance);
		// The first top-level item whose Text equals the container name wins; if none matches, ?.
		// yields null and the selection is cleared.
		dialog.CurrentPageItem = dialog.ParentViewModel.TreeViewItems.FirstOrDefault(x => x.Text == container.Name)?.Find(container);
		dialog.CenterOnSelectedPageTreeItem();

		return dialog;
	}

	public static RuiExplorerDialog OpenAt(UIInstance instance, NewToolBar toolbar)
	{
		var dialog = OpenAt(instance);
		// Same lookup, reaching the container through the toolbar.
		dialog.CurrentPageItem = dialog.ParentViewModel.TreeViewItems.FirstOrDefault(x => x.Text == toolbar.Container.Name)?.Find(toolbar);
		dialog.CenterOnSelectedPageTreeItem();

		return dialog;
	}

	public static RuiExplorerDialog OpenAt(UIInstance instance, ToolbarItem item)
	{
		var dialog = OpenAt(instance);
		// Item lookup goes item, toolbar, container to find the top-level entry.
		dialog.CurrentPageItem = dialog.ParentViewModel.TreeViewItems.FirstOrDefault(x => x.Text == item.Toolbar.Container.Name)?.Find(item);
		dialog.CenterOnSelectedPageTreeItem();

		return dialog;
	}

	public static RuiExplorerDialog OpenAt(UIInstance instance, ToolbarIcon icon)
	{
		var dialog = OpenAt(instance);
		dialog.CurrentPageItem = dialog.ParentViewModel.TreeViewItems.FirstOrDefault(x => x.Text == icon.Container.Name)?.Find(icon);
		dialog.CenterOnSelectedPageTreeItem();

		return dialog;
	}

	public void CloseOnly(object a, EventArgs __)
	{
		Close();
	}

	public void CloseAndRevert(object a, EventArgs __)
	{
		Close();
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		base.OnKeyDown(e);
	}
}
