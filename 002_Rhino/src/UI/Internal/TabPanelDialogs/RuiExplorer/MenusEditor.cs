/*
 * Explorer page that shows the toolbars of the current node in a grid. The grid's data store is
 * bound to the view model's Current node and converted through GetToolbars. A change of the search
 * string re-raises Current, so the conversion runs again with the new filter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

using Rhino.UI.Internal.Extensions;
using Eto.Drawing;
using Eto.Forms;
using Eto;
using RICommand = Rhino.UI.Internal.TabPanels.ToolbarCommand;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

[HotReload("InitializeComponent")]
internal sealed class MenusEditor : Panel, IExplorerPage
{
	public string Name => Localization.LocalizeString("Toolbars", 4772);

	private static IToolbarSettings TS => ToolbarSettings.Instance;

	private FlexiGridView<RhinoMenu> Collection { get; set; }

	public Control GetSearchHighlightControl()
	{
		return null;
	}

	public IExplorerModel Context => base.DataContext as IExplorerModel;

	public AllToolbarsViewModel Model => base.DataContext as AllToolbarsViewModel;

	public MenusEditor(RuiExplorerViewModel model)
	{
		base.DataContext = new AllToolbarsViewModel(model);
		InitializeComponent();
	}

	public IEnumerable<RICommand> GetContextMenuItems()
	{
		// The context menu offers cut, copy and paste commands built from the parent explorer
		// instance.
		return RICommand.CutCopyPaste(Model.Parent.Instance);
	}

	private void EditSelectedToolbar(object a, EventArgs args)
	{
		NewToolBar newToolBar = (Collection?.SelectedItem as NewToolBar);
	}

	public void InitializeComponent()
	{
		Collection = new FlexiGridView<RhinoMenu>(Model, () => new List<RICommand>(), null)
		{
			RowHeight = 110
		};
		Collection.CellClick += SelectCell;
		Collection.CellDoubleClick += EditSelectedToolbar;
		Collection.BindDataContext((FlexiGridView<RhinoMenu> c) => c.DataStore, Binding.Property<AllToolbarsViewModel, IToolbarNode>((AllToolbarsViewModel vm) => vm.Current).Convert((IToolbarNode cf) => GetToolbars(cf), null));
		Model.PropertyChanged += UpdateSearch;
		base.Content = Collection;
	}

	/// <summary>
	/// A single click selects the clicked row.
	/// </summary>
	private void SelectCell(object a, GridCellMouseEventArgs e)
	{
		Collection?.SelectRow(e.Row);
	}

	private void UpdateSearch(object a, PropertyChangedEventArgs e)
	{
		if (!(e.PropertyName != "SearchString"))
		{
			Model.RaisePropertyChanged("Current");
		}
	}

	/// <summary>
	/// Only a toolbar group or an RUI file yields toolbars; any other node gives none. Duplicates
	/// are dropped using NodeComparer, then a toolbar is kept only if the view model's search
	/// accepts it. An empty result becomes one NonExistantNode entry so the grid still has a row,
	/// for example when the search matches nothing.
	/// </summary>
	private IEnumerable<object> GetToolbars(IToolbarNode node)
	{
		IEnumerable<NewToolBar> enumerable = Enumerable.Empty<NewToolBar>();
		if (node is NewToolbarGroup newToolbarGroup)
		{
			enumerable = newToolbarGroup.Toolbars;
		}
		else if (node is RuiFile ruiFile)
		{
			enumerable = ruiFile.Toolbars;
		}
		enumerable = from t in enumerable.ToHashSet(new NodeComparer<NewToolBar>())
			where Model.IncludeInSearch(t)
			select t;
		if (!enumerable.Any())
		{
			return new ObservableCollection<object>(new NonExistantNode[1] { new NonExistantNode() });
		}
		return new ObservableCollection<object>(enumerable);
	}
}
