/*
 * Shows toolbar items from AllItems in a FlexiContainer that allows dragging but no tooltips,
 * selection or actions. RecalculateContents removes every item from the NewToolBar and re-adds
 * those whose name or id contains the view model's SearchString, ignoring case, then forces a
 * relayout. It runs on SearchString changes, on show, on size changes once loaded, and
 * asynchronously after DataContext changes, but only after the first size change has set HasShown.
 */
using System.Collections.ObjectModel;
using Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace ExtendedXeto;

/// <summary>
/// Panel resolves to ExtendedXeto.Panel, the class in this namespace, not to Eto's Panel.
/// </summary>
class MacroListLayout : Panel
{
	public ObservableCollection<ToolbarItem> AllItems { get; set; }

	public NewToolBar ToolBar { get; set; } = new NewToolBar() { ItemDisplayStyle = ToolbarDisplayStyle.BitmapAndText };

	/// <summary>
	/// Yields null when the DataContext is not a ToolBarExplorerViewModel.
	/// </summary>
	ToolBarExplorerViewModel Model => this.DataContext as ToolBarExplorerViewModel;

	public FlexiContainer Flexi { get; }

	public MacroListLayout(ToolBarExplorerViewModel model)
	{
		this.Flexi = new FlexiContainer(model.Parent.Instance)
		{
			Child = new ToolbarTabContents(this.ToolBar, null),
			DataContext = DataNodeViewModel.NodeToModel(ToolBar, null),
			Options = new InteractivityOptions()
			{
				AllowToolTips = false,
				AllowSelectItems = false,
				AllowActions = false,
				AllowDrag = true,
			}
		};
		
		this.Content = new Scrollable()
		{
			Content = this.Flexi,
			ExpandContentHeight = true,
			ExpandContentWidth = true,
			Border = BorderType.None,
		};
		
		this.DataContext = model;
		this.MinimumSize = new Size(50, 50);
		// Subscribes to the model passed in here only; a DataContext assigned later gets no
		// PropertyChanged handler.
		model.PropertyChanged += this.UpdateSearch;
	}
	
	void UpdateSearch(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		if (!String.Equals(e.PropertyName, nameof(Model.SearchString))) return;
		RecalculateContents();
	}
	
	bool HasShown { get; set; }= false;
	
	protected override void OnSizeChanged(EventArgs e)
	{
		base.OnSizeChanged(e);
		
		if (!Loaded)
		{
			return;
		}
		
		// take us out of the loop
		HasShown = true;
		
		this.RecalculateContents();
	}
	
	protected override void OnShown(EventArgs e)
	{
		base.OnShown(e);
		this.RecalculateContents();
	}

	protected override void OnDataContextChanged(EventArgs e)
	{
		base.OnDataContextChanged(e);
		
		if (!Loaded)
		{
			return;
		}
		
		Application.Instance.AsyncInvoke(() =>
		{
			this.RecalculateContents();
		});
	}

	void RecalculateContents()
	{
		if (!this.Visible)
		{
			return;
		}

		if (!this.Enabled)
		{
			return;
		}
		
		if (!Loaded)
		{
			return;
		}
		
		if (!HasShown)
		{
			return;
		}
		
		if (AllItems == null)
		{
			return;
		}

		if (AllItems.Count == 0)
		{
			return;
		}

		// Removing everything first means items that no longer match disappear and re-added items
		// follow AllItems order.
		foreach (var toRemove in AllItems)
		{
			this.ToolBar.TryRemove(toRemove);
		}

		foreach (var item in AllItems)
		{
			var passFilter = this.FilterMacros(item);
			if (!passFilter)
			{
				continue;
			}

			this.ToolBar.TryAdd(item);
		}

		this.Flexi.Invalidate(invalidateChildren: true, forceLayout: true);
	}

	bool FilterMacros(ToolbarItem item)
	{
		// Null items pass the filter and are handed to TryAdd.
		if (item == null)
			return true;
		
		// Lowercasing both sides makes a search for "Line" match a name such as "Polyline".
		var searchString = this.Model.SearchString?.ToLowerInvariant();

		if (String.IsNullOrEmpty(searchString))
		{
			return true;
		}

		var name = item.Name.GetText().ToLowerInvariant();
        var idd = item.Id.ToString().ToLowerInvariant();

		if (name.Contains(searchString)) return true;
        if (idd.Contains(searchString)) return true;
        return false;
	}
}
