/*
 * Combo box for choosing what the current toolbar or toolbar item links to, listing every toolbar
 * and toolbar group from each RUI file in the global cache. The nested view model rebuilds its
 * Items when the explorer model's Current changes or the language changes, then selects the entry
 * that matches the node's stored link. Choosing an entry writes the item and file ids back onto
 * the current node. The constructor ties the combo's data store and selected index to the view
 * model with two-way bindings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Eto.Drawing;
using Eto.Forms;
using ToolbarNodeExtensions = Rhino.UI.Internal.TabPanels.IO.Helpers.ToolbarNodeExtensions;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

internal sealed class LinkedItemDropDown : ComboBox
{
	private class LinkedViewModel : SimpleViewModel
	{
		private class DropDownItemComparer : IComparer<DropDownItem>
		{
			/// <summary>
			/// Orders entries alphabetically by display text using a culture-sensitive comparison.
			/// A null entry sorts ahead of anything.
			/// </summary>
			public int Compare(DropDownItem x, DropDownItem y)
			{
				if (x == null)
				{
					return -1;
				}
				if (y == null)
				{
					return 1;
				}
				return x.Text.CompareTo(y.Text);
			}
		}

		private IExplorerModel ParentModel { get; }

		private bool IsItem { get; }

		/// <summary>
		/// True while UpdateItems rebuilds the list. Index writes that the binding echoes back
		/// during the rebuild are ignored, so they are not written onto the node.
		/// </summary>
		private bool PreventIndexUpdate { get; set; }

		public ObservableCollection<DropDownItem> Items { get; private set; } = new ObservableCollection<DropDownItem>();

		public int SelectedIndex
		{
			get
			{
				if (Items.Count <= 0)
				{
					return -1;
				}
				return PrivateSelectedIndex;
			}
			// An out-of-range index falls back to 0, the first entry, not to the nearest one. With
			// 5 items, 7 and -2 both select index 0. Each accepted set writes the link onto the
			// current node before raising the change.
			set
			{
				if (PreventIndexUpdate)
				{
					return;
				}
				if (value < 0)
				{
					PrivateSelectedIndex = 0;
				}
				else if (value >= Items.Count)
				{
					PrivateSelectedIndex = 0;
				}
				else
				{
					PrivateSelectedIndex = value;
				}
				UpdateCurrentLink();
				RaisePropertyChanged("SelectedIndex");
			}
		}

		private int PrivateSelectedIndex { get; set; } = -1;


		/// <summary>
		/// A false isItem lets the first entry be the default main toolbar. A true isItem always
		/// makes it the empty "No linked item" entry.
		/// </summary>
		public LinkedViewModel(IExplorerModel parentModel, bool isItem)
		{
			IsItem = isItem;
			ParentModel = parentModel;
			parentModel.PropertyChanged += UpdateItems;
			parentModel.Parent.CurrentLanguageChanged += UpdateItems;
		}

		private void UpdateCurrentLink()
		{
			if (Items.Count < 1)
			{
				return;
			}
			// Index 0 is the inserted first entry. Selecting it writes either the default main
			// toolbar's ids or Guid.Empty.
			DropDownItem dropDownItem = Items[SelectedIndex];
			if (ParentModel.Current is NewToolBar newToolBar)
			{
				newToolBar.SideBarItemId = dropDownItem.ItemId;
				newToolBar.SideBarFileId = dropDownItem.FileId;
			}
			else if (ParentModel.Current is ToolbarItem toolbarItem)
			{
				toolbarItem.Link = new ToolBarLink
				{
					Id = dropDownItem.ItemId,
					SourceFileId = dropDownItem.FileId,
					Style = LinkStyle.Normal
				};
			}
		}

		private void UpdateItems(object a, PropertyChangedEventArgs e)
		{
			// Only a change of Current triggers a rebuild.
			if (!(e.PropertyName != "Current"))
			{
				UpdateItems();
			}
		}

		private void UpdateItems(object a, Locale __)
		{
			UpdateItems();
		}

		private void UpdateItems()
		{
			PreventIndexUpdate = true;
			List<DropDownItem> list = new List<DropDownItem>();
			ToolbarNodeExtensions.TryGetParent(ParentModel.Current, out RuiFile file);
			foreach (RuiFile file2 in RuiCache.GlobalInstance.Files)
			{
				// otherRuiName stays null for entries from the node's own file, and for every
				// entry when that file isn't found. This means only entries from other files get
				// the alias suffix.
				string otherRuiName = ((file != null && !(file.Id == file2.Id)) ? file2.Alias : null);
				foreach (NewToolBar toolbar in file2.Toolbars)
				{
					if (toolbar != ParentModel.Current)
					{
						list.Add(new DropDownItem(file2, toolbar, otherRuiName));
					}
				}
				foreach (NewToolbarGroup group in file2.Groups)
				{
					if (group != ParentModel.Current)
					{
						list.Add(new DropDownItem(file2, group, otherRuiName));
					}
				}
			}
			list.Sort(new DropDownItemComparer());
			// This entry is inserted after sorting so it stays at index 0. It is a "Default" entry
			// for the default file's main toolbar when editing a toolbar and that toolbar exists,
			// otherwise an empty-id "No linked item" entry.
			if (!IsItem && RuiCache.GlobalInstance.TryGetDefaultRuiFile(out var file3) && file3.TryGet(RuiFile.MainToolBarId, out NewToolBar toolbar2))
			{
				list.Insert(0, new DropDownItem(file3.Id, toolbar2.Id, Localization.LocalizeString("Default", 5506)));
			}
			else
			{
				list.Insert(0, new DropDownItem(Guid.Empty, Guid.Empty, Localization.LocalizeString("No linked item", 4771)));
			}
			Items = new ObservableCollection<DropDownItem>(list);
			// The index is set through the backing property, so recomputing the selection writes
			// no link onto the node.
			PrivateSelectedIndex = GetIndex();
			RaisePropertyChanged("Items");
			RaisePropertyChanged("SelectedIndex");
			PreventIndexUpdate = false;
		}

		/// <summary>
		/// A match needs both the item id and the file id. Otherwise, and also for an empty id or
		/// any node type other than a toolbar or toolbar item, the result is 0, the first entry.
		/// </summary>
		private int GetIndex()
		{
			IToolbarNode current = ParentModel.Current;
			if (current == null)
			{
				return 0;
			}
			Guid guid = ((current is NewToolBar newToolBar) ? newToolBar.SideBarItemId : ((current is ToolbarItem toolbarItem) ? toolbarItem.Link.Id : Guid.Empty));
			if (guid == Guid.Empty)
			{
				return 0;
			}
			Guid guid2 = ((current is NewToolBar newToolBar2) ? newToolBar2.SideBarFileId : ((current is ToolbarItem toolbarItem2) ? toolbarItem2.Link.SourceFileId : Guid.Empty));
			if (guid2 == Guid.Empty)
			{
				return 0;
			}
			for (int i = 0; i < Items.Count; i++)
			{
				DropDownItem dropDownItem = Items[i];
				if (!(dropDownItem.ItemId != guid) && !(dropDownItem.FileId != guid2))
				{
					return i;
				}
			}
			return 0;
		}
	}

	private record DropDownItem : IImageListItem, IListItem
	{
		private readonly Guid itemId;

		private readonly Guid fileId;

		private string text;

		private readonly Image image;

		public Guid ItemId => itemId;

		public Guid FileId => fileId;

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
			}
		}

		public Image Image => image;

		public string Key => string.Format("{0}{1}", FileId, ItemId);

		public DropDownItem(Guid fileId, Guid itemId, string text)
		{
			this.fileId = fileId;
			this.itemId = itemId;
			Text = text;
		}

		public DropDownItem(RuiFile file, IToolbarNode node, string otherRuiName = null)
		{
			fileId = file.Id;
			itemId = node.Id;
			Text = node.Name.GetText() ?? "";
			string text = Text;
			// Groups get " Group" unless the name already ends in "group" in any case, and entries
			// from another file get " (alias.rui)". For example, group "Layout" from alias "Extra"
			// shows "Layout Group (Extra.rui)", while toolbar "Std" from "Extra" shows "Std
			// (Extra.rui)".
			string text2 = ((node is NewToolbarGroup) ? ((otherRuiName != null) ? (Text.EndsWith("group", StringComparison.OrdinalIgnoreCase) ? (" (" + otherRuiName + ".rui)") : (" Group (" + otherRuiName + ".rui)")) : (Text.EndsWith("group", StringComparison.OrdinalIgnoreCase) ? string.Empty : " Group")) : ((node == null || otherRuiName == null) ? string.Empty : (" (" + otherRuiName + ".rui)")));
			Text = text + text2;
		}

		public override string ToString()
		{
			return Text;
		}
	}

	private LinkedViewModel Model => base.DataContext as LinkedViewModel;

	public LinkedItemDropDown(IExplorerModel parentModel, bool isItem)
	{
		base.AutoComplete = true;
		base.DataContext = new LinkedViewModel(parentModel, isItem);
		this.BindDataContext((LinkedItemDropDown cb) => cb.DataStore, (LinkedViewModel vm) => vm.Items, DualBindingMode.TwoWay, null, null);
		DualBinding<int> selectedIndexBinding = this.BindDataContext((LinkedItemDropDown cb) => cb.SelectedIndex, (LinkedViewModel vm) => vm.SelectedIndex, DualBindingMode.TwoWay);
		// The selected-index binding is also handed to UndoExtensions.WrapFocusWithUndo.
		UndoExtensions.WrapFocusWithUndo(this, selectedIndexBinding);
		base.ItemTextBinding = Binding.Property((DropDownItem ddi) => ddi.Text);
		base.ItemImageBinding = Binding.Property((DropDownItem ddi) => ddi.Image);
	}
}
