/*
 * Builds the explorer's top navigation bar: a breadcrumb strip, a filter box and a locale
 * drop-down, all driven by the RuiExplorerViewModel held in DataContext. The filter box and
 * drop-down follow the view model's current page through Eto bindings. The crumbs are rebuilt by
 * UpdateBreadCrumbs, which walks the page tree from the root along available, preferably active,
 * children. That rebuild is wired to model, root and language events in OnLoad, once the panel
 * sits inside a RuiExplorerDialog. Pressing Down in the filter box moves focus into the current
 * page's grid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Container = Eto.Forms.Container;
using System.Linq;
using Eto;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
	[HotReload(nameof(InitializeComponent))]
	internal sealed class Navigation : Panel
	{
		RuiExplorerViewModel Model => DataContext as RuiExplorerViewModel;
		public Navigation(RuiExplorerViewModel model)
		{
			// DataContext must be set first, because Model reads it and InitializeComponent passes
			// Model to the BreadcrumbStrip.
			DataContext = model;
			InitializeComponent();
			InitializeBindings();
		}

		DropDown FlagDropDown { get; set; }
		BreadcrumbStrip Strip { get; set; }

		public void InitializeComponent()
		{
			var layout = new DynamicLayout { Spacing = new Size(4, 4), Padding = 0 };
			layout.BeginHorizontal(true);
			NavFilter = new SearchBox { PlaceholderText = "Filter".Localize() };
			NavFilter.Width = 200;
			NavFilter.ID = "nav-search";
			NavFilter.KeyDown += OnKeyDown;
			FlagDropDown = new DropDown();
			FlagDropDown.ID = "flag";
			FlagDropDown.DataStore = new ObservableCollection<object>(LocaleExtensions.GetLocales().Cast<object>());
			FlagDropDown.ItemTextBinding = Binding.Property((Locale l) => l.GetFlag());
			FlagDropDown.BindDataContext(fdd => fdd.Visible, Binding.Property((RuiExplorerViewModel vm) =>
					vm.CurrentPageItem).Convert(c =>
					// Need to hide here in case the Instance has no RuiInfo for the
					// instance locale. This is equal to where the instance provided the
					// overview (About) as the current page in the RuiExplorerModel
					c != null && c.Id != "overview"));
			FlagDropDown.SelectedValueChanged += Inval;

			Strip = new BreadcrumbStrip(Model);
			layout.Add(Strip, xscale: true, yscale: false);
			layout.AddColumn(NavFilter);
			layout.Add(FlagDropDown, false, false);
			layout.EndHorizontal();
			Content = layout;
		}

		/// <summary>
		/// Redraws the whole parent window, children included, when the locale changes.
		/// </summary>
		void Inval(object _, EventArgs __) => ParentWindow?.Invalidate(true);
		void UpdateBreadCrumbs()
		{
			// Model and Root events can still arrive after disposal, so the rebuild stops early.
			if (IsDisposed) return;

			if (Model?.Root == null) {
				Strip.SetCrumbs(Array.Empty<CrumbData>());
				return;
			}
			var items = new List<CrumbData>();
			PageTreeItem item = Model.Root;
			int index = 0;
			for (; ; ) {
				// The style check must take the previous index. Therefore the++ as last
				var style = (CrumbStyle)(index++ == 0 ? 0
					: IsInactive(item) ? CrumbStyle.Unselectable
					: CrumbStyle.Selectable);

				// The previous item should not be selectable and selected
				// This way, when the previous is pressed, the Nav model can set the current
				// page properly
				if ((style != CrumbStyle.Selected && !item.Available) || string.IsNullOrEmpty(item.Name)) break;

				items.Add(new CrumbData(item, style, item.Name));
				// A child with an active page below it wins. Otherwise the first available child
				// is used, so the path can reach a leaf even when nothing is active.
				var child = item.Children.FirstOrDefault(c => c.Available && ActiveDescendant(c))
					?? item.Children.FirstOrDefault(c => c.Available);
				if (child == null) break;
				item = child;
			}

			// item is now the last item the walk reached. A ghost crumb is added only when the
			// UI-selected RuiFile child is missing from the tree by both Id and node type.
			if (TryGetNodeFromItem(item, out var selected) && !TreeContainsSelectedAlready(Model.Root, selected) && !TreeContainsItemOfSameTypeAlready(Model.Root, selected)) {
				// The ghost reuses the page of the item it hangs under, and its Id gets a "-ghost"
				// suffix.
				var fake = new PageTreeItem(new Lazy<IExplorerPage>(() => item.Page)) {
					Parent = item,
					Id = item.Id + "-ghost",
					Name = selected.Name.GetText()
				};
				items.Add(new CrumbData(fake, CrumbStyle.Ghost, fake.Name));
			}

			Strip.SetCrumbs(items);
		}

		bool TreeContainsItemOfSameTypeAlready(PageTreeItem item, IToolbarNode selected)
		{
			// NonExistantNode entries are skipped, so they never count as a match.
			if (item.Data is not NonExistantNode && item.Data.GetType() == selected.GetType()) return true;
			foreach (PageTreeItem child in item.Children) {
				if (TreeContainsItemOfSameTypeAlready(child, selected)) return true;
			}
			return false;
		}

		bool TreeContainsSelectedAlready(PageTreeItem item, IToolbarNode selected)
		{
			if (item.Data is not NonExistantNode && item.Data.Id == selected.Id) return true;
			foreach (PageTreeItem child in item.Children) {
				if (TreeContainsSelectedAlready(child, selected)) return true;
			}
			return false;
		}

		bool IsInactive(PageTreeItem item)
		{
			if (item.Active) return false;
			// Checks the item and then each first available child down the chain. It is active as
			// soon as any of them is active.
			PageTreeItem? curr = item;
			while (curr != null) {
				if (curr.Active) return false;
				curr = curr.Children.FirstOrDefault(c => c.Available);
			}
			return true;
		}

		bool TryGetNodeFromItem(PageTreeItem item, out IToolbarNode node)
		{
			// node always leaves this method non-null, holding a NonExistantNode whenever no real
			// node is found.
			node = new NonExistantNode();
			if (item == null) return false;
			var selectedId = Model.Instance?.UIState?.Info.Selected.Id ?? Guid.Empty;
			if (selectedId == Guid.Empty) return false;
			var selectedItemType = Model.Instance?.UIState?.Info.Selected.ItemType;
			if (selectedItemType != typeof(RuiFile)) {
				return false;
			}
			if (item.Data is RuiFile) {
				if (!item.Data.TryGetChild(selectedId, out node)) return false;
				return node != null;
			}
			// Climbs through Parent until an item holding a RuiFile is found. It returns false
			// once the root's null parent is reached.
			return TryGetNodeFromItem(item.Parent, out node);
		}

		public static void UpdateBreadCrumbs(Control control)
		{
			// Does nothing for controls that are not inside a RuiExplorerDialog, or when that
			// dialog has no Navigation.
			if (control.ParentWindow is not RuiExplorerDialog explorer) return;
			var nav = explorer.FindChild<Navigation>();
			if (nav == null) return;
			nav.UpdateBreadCrumbs();
		}

		static bool ActiveDescendant(PageTreeItem item)
		{
			// Depth-first search that counts the item itself as well as every descendant.
			if (item.Active) return true;
			foreach (var child in item.Children) {
				if (ActiveDescendant(child)) return true;
			}
			return false;
		}
		void InitializeBindings()
		{
			NavFilter.BindDataContext(
			n => n.Text, // Bind Filter to QueryString (SearchString)
			Model.CurrentPageBinding()
			.Child((IExplorerPage p) => p.Context)
			.Child((IExplorerModel c) => c.SearchString));

			NavFilter.BindDataContext(
			n => n.PlaceholderText,
			Binding.Property((RuiExplorerViewModel vm) => vm.CurrentPageItem).Convert(c => BuildSearchPlaceholder(c)));

			NavFilter.BindDataContext(
			n => n.Visible,
			Binding.Property((RuiExplorerViewModel vm) => vm.CurrentPageItem).Convert(c => PageSupportsSearch(c)));
		}

		static bool PageSupportsSearch(PageTreeItem? item)
		{
			// With no current page the filter box stays visible. Only the two toolbar-icon pages
			// hide it.
			if (item == null) return true;
			return item.Id switch {
				"all-toolbars-icon" or "group-toolbar-icon" => false,
				_ => true,
			};
		}

		static string BuildSearchPlaceholder(PageTreeItem? item)
		{
			var filterText = "Filter".Localize();
			if (item == null) return AddShortcut(filterText);

			var specificFilter = "Filter {0}".Localize();
			if (item.Id is "toolbar" or "group-toolbar") {
				return AddShortcut(string.Format(specificFilter, "all buttons".Localize()));
			}

			// Falls back to the node's own name when the tree item has none. Names over 14
			// characters are cut to 12 plus "...", so "Standard Toolbars" becomes "Standard
			// Too...".
			var name = string.IsNullOrEmpty(item.Name) ? item.Data.Name.GetText() : item.Name;
			if (name.Length > 14)
				name = name.Substring(0, 12) + "...";

			return AddShortcut(string.Format(specificFilter, name));
		}

		static string AddShortcut(string searchString)
		{
			// Ctrl+F on Windows and Application+F elsewhere, formatted with "+" between the keys.
			var modifer = Current.OS == OS.Windows ? Keys.Control : Keys.Application;
			Keys shortcut = modifer | Keys.F;
			return searchString + " " + shortcut.ToShortcutString("+");
		}

		SearchBox NavFilter { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (ParentWindow is not RuiExplorerDialog) return;
			// need to wait until the explorer window/control is ready - when there
			// is actually a currentpage loaded into the explorer
			FlagDropDown.SelectedValue = LocaleText.CurrentLocale;
			FlagDropDown.SelectedValueChanged += SetLanguage;
			Model.Root.PropertyChanged += (_, __) => UpdateBreadCrumbs();
			Model.PropertyChanged += (_, __) => UpdateBreadCrumbs();
			Model.CurrentLanguageChanged += (_, __) => UpdateBreadCrumbs();
			UpdateBreadCrumbs();
		}

		void SetLanguage(object _, EventArgs e)
		{
			if (FlagDropDown.SelectedValue is not Locale selected) return;
			if (LocaleText.CurrentLocale == selected) return;
			LocaleText.CurrentLocale = selected;
			// Raising this event also rebuilds the crumbs, through the handler attached in OnLoad.
			Model.RaiseCurrentLanguageChanged(selected);
		}

		void OnKeyDown(object? sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Down) {
				// Down is marked handled even when the current page has no grid.
				e.Handled = true;
				if (TryGetGrid(out var gridView)) {
					if (NoSelectableItem(gridView)) return;
					// Keeps an existing selection, otherwise picks row 0, or gives up when the
					// grid is empty.
					var row = gridView.SelectedRow < 0
						? gridView.DataStore.Any() ? 0 : -1
						: gridView.SelectedRow;
					if (row < 0) return;
					gridView.Focus();
					gridView.SelectRow(row);
				}
			}
			base.OnKeyDown(e);
		}

		static bool NoSelectableItem(GridView gridView)
		{
			if (gridView.DataStore == null) return true;
			// A grid whose only row is null or a NonExistantNode has nothing to select.
			if (gridView.DataStore.Count() != 1) return false;
			var first = gridView.DataStore.FirstOrDefault();
			if (first == null || first is NonExistantNode) return true;
			return false;
		}

		bool TryGetGrid(out GridView? grid)
		{
			grid = null;

			// Accepts a page that is a GridView itself or a container with a GridView somewhere
			// inside it.
			if (Model.CurrentPage is not Control ctrl) return false;
			if (ctrl is GridView gridView) {
				grid = gridView;
			} else if (ctrl is Container container) {
				grid = container.FindChild<GridView>();
			}
			return grid != null;
		}
	}
}
