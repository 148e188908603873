using System;
using System.Collections.Generic;
using Eto.Forms;
using Rhino;
using Rhino.DocObjects;
using Rhino.UI.DialogPanels;

namespace Rhino.UI.DialogPanels
{
	/// <summary>
	/// Provides a collection of LayerItem objects.
	/// </summary>
	internal class LayerItemCollection : TreeGridItemCollection
	{
		#region constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="LayerItemCollection"/> class.
		/// </summary>
		public LayerItemCollection()
		{
		}

		#endregion

		#region methods

		/// <summary>
		/// Adds LayerItem objects to the collection based on specified RhinoDoc object.
		/// </summary>
		/// <param name="doc">RhinoDoc object in which the layers will be added.</param>
		public void AddLayerItems(RhinoDoc doc)
		{
			// The tree is rebuilt from the document on every call, so existing rows are discarded.
			Clear();

			if (null != doc)
			{
				var rootLayers = LayerUtilities.GetRootLayers(doc);
				if (null != rootLayers)
				{
					foreach (var layer in rootLayers)
					{
						var rootItem = new LayerItem(layer) { Parent = null };
						// The subtree is filled in before the root is added, so the root enters
						// the collection complete.
						AddItemHelper(doc, rootItem, layer);
						Add(rootItem);
					}
				}
			}
		}

		/// <summary>
		/// Adds LayerItem object to the collection after sibling item if supplied.
		/// </summary>
		/// <param name="doc">RhinoDoc object in which the layers will be added.</param>
		/// <param name="layer">Layer to add.</param>
		/// <param name="sibling">Layer to insert layer after.</param>
		/// <returns>Row index if successful; RhinoMath.UnsetIntIndex otherwise.</returns>
		public int AddLayerItem(RhinoDoc doc, Layer layer, Layer sibling)
		{
			if (null == doc || null == layer) return RhinoMath.UnsetIntIndex;

			var item = new LayerItem(layer) {Parent = null};
			// The new item brings its child layers from the document along with it.
			AddItemHelper(doc, item, layer);
			if (null == sibling)
			{
				Add(item);
				return FindLayerItemRow(layer.Index);
			}

			var siblingItem = FindLayerItem(sibling.Index);
			if (null == siblingItem)
			{
				Add(item);
				return FindLayerItemRow(layer.Index);
			}

			// A sibling that has a parent means the new item goes into that parent's children,
			// directly after the sibling.
			if (siblingItem.Parent is LayerItem siblingParentItem)
			{
				item.Parent = siblingParentItem;
				var index = siblingParentItem.Children.IndexOf(siblingItem);
				siblingParentItem.Children.Insert(index + 1, item);
				return FindLayerItemRow(layer.Index);
			}
			else
			{
				// A root-level sibling means the new item goes directly after it at the top level.
				var index = IndexOf(siblingItem);
				Insert(index + 1, item);
				return FindLayerItemRow(layer.Index);
			}
		}

		/// <summary>
		/// Removes LayerItem object based on specified layer index.
		/// </summary>
		/// <param name="layerIndex">Index of layer to remove.</param>
		public void RemoveLayerItem(int layerIndex)
		{
			var item = FindLayerItem(layerIndex);
			if (null != item)
			{
				if (item.Parent is LayerItem parentItem)
				{
					parentItem.Children.Remove(item);
				}
				else
				{
					// Root items have no LayerItem parent, so they are removed from this
					// collection itself.
					Remove(item);
				}
			}
		}

		/// <summary>
		/// Finds the best layer index to select after items with supplied layer indices have been removed from the collection.
		/// </summary>
		/// <param name="deletedIndices">Indices of layers just deleted.</param>
		/// <returns>Index of layer to select after layers just deleted.</returns>
		public int FindLayerIndexToSelectAfterDelete(int[] deletedIndices)
		{
			if (deletedIndices == null || deletedIndices.Length == 0)
				return -1;

			var deleted = new HashSet<int>(deletedIndices);

			// Find first layer that should be deleted
			LayerItem firstToDelete = null;
			foreach(var layerItem in this)
			{
				if (layerItem is LayerItem item)
				{
					// Depth-first, so the first deleted item is the topmost one as shown in the
					// tree.
					firstToDelete = FindFirstDeletedItem(item, deleted);
					if (firstToDelete != null) break;
				}
			}
			if (firstToDelete == null) return -1;

			// Find the collection holding the first deleted item
			var parent = firstToDelete.Parent as LayerItem;
			var collection = parent != null ? parent.Children : this;
			// Find item's sibling index in parent
			var siblingIndex = collection.IndexOf(firstToDelete);

			// First, look in forward direction for sibling
			for (int i = siblingIndex + 1; i < collection.Count; i++)
			{
				var layerItem = collection[i] as LayerItem;
				if (layerItem != null && !deleted.Contains(layerItem.Index))
				{
					return layerItem.Index;
				}
			}
			// Second, look backward for sibling
			for (int i = siblingIndex - 1; i >= 0; i--)
			{
				var layerItem = collection[i] as LayerItem;
				if (layerItem != null && !deleted.Contains(layerItem.Index))
				{
					return layerItem.Index;
				}
			}
			// Last, fall back to the parent layer
			var parentParent = firstToDelete.Parent as LayerItem;
			if (parentParent != null)
			{
				return parentParent.Index;
			}
			return -1;
		}

		private LayerItem FindFirstDeletedItem(LayerItem item, HashSet<int> deleted)
		{
			if (item == null) return null;

			if (deleted.Contains(item.Index))
				return item;

			for (int i = 0; i < item.Count; i++)
			{
				if (item[i] is LayerItem child)
				{
					LayerItem found = FindFirstDeletedItem(child, deleted);
					if (found != null) return found;
				}
			}
			return null;
		}

		/// <summary>
		/// Counts the number of valid LayerItem objects in the collection.
		/// </summary>
		/// <returns>Returns a count of valid LayerItems in the collection.</returns>
		public int LayerItemCount()
		{
			var rc = 0;

			foreach(var item in this)
			{
				if (item is LayerItem rootItem)
				{
					++rc;
					LayerItemCountHelper(rootItem, ref rc);					
				}
			}

			return rc;
		}

		/// <summary>
		/// Finds a LayerItem based on specified layer index.
		/// </summary>
		/// <param name="layerIndex">Index of layer to find.</param>
		/// <returns>Returns found LayerItem object; null otherwise.</returns>
		public LayerItem FindLayerItem(int layerIndex)
		{
			LayerItem found = null;

			foreach (var layerItem in this)
			{
				if (layerItem is LayerItem rootItem)
				{
					if (layerIndex == rootItem.Index)
					{
						found = rootItem;
						break;
					}

					var item = FindItemHelper(rootItem, layerIndex);
					if (null != item)
					{
						found = item;
						break;
					}
				}
			}

			return found;
		}

		/// <summary>
		/// Gets items in the collection and returns a Dictionary object representing those items by their corresponding layer indices.
		/// </summary>
		/// <returns>Dictionary object representing LayerItem objects.</returns>
		public Dictionary<int, LayerItem> GetLayerItemsByIndex()
		{
			var items = new Dictionary<int, LayerItem>();

			foreach(var layerItem in this)
			{
				if (layerItem is LayerItem rootItem)
				{
					GetLayerItemsByIndexHelper(rootItem, items);
				}
			}

			return items;
		}

		/// <summary>
		/// Finds the row for the LayerItem specified by layer index.
		/// </summary>
		/// <param name="layerIndex">RhinoDoc Layer index.</param>
		/// <returns>Collection row corresponding to the layer index if found; -1 otherwise.</returns>
		public int FindLayerItemRow(int layerIndex)
		{
			var row = -1;

			foreach(var layerItem in this)
			{
				if (layerItem is LayerItem rootItem)
				{
					// Rows count only what is visible: a root always counts, and children count
					// only while their parent is expanded.
					++row;
					if (layerIndex == rootItem.Index) return row;

					if (FindItemRowHelper(rootItem, layerIndex, ref row)) return row;
				}
			}

			return -1;
		}
	
		/// <summary>
		/// Inserts LayerItem object based on it's layerIndex for correct sorting by index.
		/// </summary>
		/// <param name="layer">Layer to insert.</param>
		/// <param name="sibling">Layer to insert layer after.</param>
		/// <returns>Row index if successful; -1 otherwise</returns>
		public int InsertLayerItem(Layer layer, Layer sibling)
		{
			if (null == layer) return -1;

			var item = new LayerItem(layer);
			if (null == sibling)
			{
				Add(item);
				// LayerItemCount counts only visible rows, so after Add the last visible row is
				// the new root item.
				return (LayerItemCount() - 1);
			}

			LayerItem parent = null;
			var siblingIndex = 0;
			for(var i = 0; i < Count; i++)
			{
				var rootItem = this[i] as LayerItem;
				if (sibling.Index == rootItem.Index)
				{
					siblingIndex = i;
					break;
				}

				parent = InsertItemHelper(rootItem, sibling.Index, false, ref siblingIndex);
				if (null != parent) break;
			}

			if (null == parent)
			{
				// A sibling in the last position is followed by Add, because Insert at Count + 1
				// would be out of range.
				if ((siblingIndex >= 0) && (siblingIndex < (Count - 1)))
				{
					Insert(siblingIndex + 1, item);
				}
				else
				{
					Add(item);
				}
			}
			else
			{
				if ((siblingIndex >= 0) && (siblingIndex < (parent.Count - 1)))
				{
					parent.Children.Insert(siblingIndex + 1, item);					
				}
				else
				{
					parent.Children.Add(item);
				}
			}

			return FindLayerItemRow(item.Index);
		}

		/// <summary>
		/// InsertLayer item as a sub-layer of the parent layer.
		/// </summary>
		/// <param name="layer">Layer to insert.</param>
		/// <param name="parent">Parent layer.</param>
		/// <returns>Row index if successful; -1 otherwise</returns>
		public int InsertSubLayerItem(Layer layer, Layer parent)
		{
			if (null == layer) return -1;

			var item = new LayerItem(layer);
			if (null == parent)
			{
				Add(item);
				return (Count - 1);
			}

			LayerItem sublayerParent = null;
			var subLayerParentIndex = 0;
			for (var i = 0; i < Count; i++)
			{
				var rootItem = this[i] as LayerItem;
				if (parent.Index == rootItem.Index)
				{
					sublayerParent = rootItem;
					subLayerParentIndex = i;
					break;
				}

				sublayerParent = InsertItemHelper(rootItem, parent.Index, true, ref subLayerParentIndex);
				if (null != sublayerParent) break;
			}

			if (null == sublayerParent)
			{
				if ((subLayerParentIndex >= 0) && (subLayerParentIndex < (Count - 1)))
				{
					Insert(subLayerParentIndex + 1, item);
				}
				else
				{
					Add(item);
				}
			}
			else
			{
				// Expanded first, because row lookup skips collapsed children and would not reach
				// the new item.
				sublayerParent.Expanded = true;
				// A new sublayer becomes the first child of its parent.
				sublayerParent.Children.Insert(0, item);
			}

			return FindLayerItemRow(item.Index);
		}
		
		/// <summary>
		/// Drags and drops specified child row into either an available parent layer or as a child of an available child layer.
		/// </summary>
		/// <param name="layerItems">LayerItem objects to drag.</param>
		/// <param name="info">Drop information in the event args.</param>
		/// <param name="parentLayerId">Parent layer id of the inserted row.</param>
		/// <returns>The number of items inserted.</returns>
		public int DragLayerItems(IEnumerable<LayerItem> layerItems, TreeGridViewDragInfo info, out Guid parentLayerId)
		{
			parentLayerId = Guid.Empty;

			// A drop needs either a target row or a target parent; with neither, nothing moves.
			if ((null == info) || ((null == info.Item) && (null == info.Parent))) return 0;

			// Dropping onto a row makes the dragged items its children.
			if ((info.Position == GridDragPosition.Over) &&
				(null != info.Item) &&
				(info.Item is LayerItem overItem))
			{
				return DragLayerItemsOver(layerItems, overItem, out parentLayerId);
			}

			// Dropping after the end of a parent's children with no row under the cursor is
			// treated the same as dropping onto that parent.
			if ((info.Position == GridDragPosition.After) &&
				(null != info.Parent) &&
				(null == info.Item) &&
				(info.Parent is LayerItem parentOverItem))
			{
				return DragLayerItemsOver(layerItems, parentOverItem, out parentLayerId);
			}

			// Any other drop inserts beside the target row, among its siblings.
			if ((null != info.Item) && (info.Item is LayerItem item))
			{
				var before = info.Position == GridDragPosition.Before;
				return DragLayerItemsInsert(layerItems, item, info.ChildIndex, before, out parentLayerId);
			}

			return 0;
		}

		private int DragLayerItemsInsert(IEnumerable<LayerItem> layerItems, LayerItem insertItem, int insertIndex, bool before, out Guid parentLayerId)
		{
			parentLayerId = Guid.Empty;

			if (null == insertItem) return 0;
			var rc = 0;
			try
			{
				var destinationCollection = (TreeGridItemCollection)this;

				LayerItem destinationParent = null;
				if ((null != insertItem.Parent) &&
					(insertItem.Parent is LayerItem layerItem))
				{
					destinationParent = layerItem;
					destinationCollection = destinationParent.Children;
					parentLayerId = destinationParent.Id;
					// The destination parent is expanded so the dropped items show as visible
					// rows.
					destinationParent.Expanded = true;
				}

				foreach (var item in layerItems)
				{
					// A null entry ends the drop, and the items processed so far stay moved.
					if (null == item) break;

					// Remove item
					var sourceCollection = (TreeGridItemCollection)this;
					if (null != item.Parent)
					{
						if (item.Parent is LayerItem sourceParent)
						{
							sourceCollection = sourceParent.Children;
						}
					}
					if (destinationCollection == sourceCollection)
					{
						var index = sourceCollection.IndexOf(item);

						// For the first item, dropping After targets the slot past the drop row.
						// If the item sits above that slot, taking it out shifts the target up by
						// one. Example: item at 1, drop After row 4 gives 5, and removing row 1
						// brings it back to 4.
						if (rc > 0)
						{
							// Later items that sit below the target move the slot down by one, so
							// each lands right after the item moved before it.
							if (index > insertIndex) insertIndex++;
						}
						else
						{
							if (!before) insertIndex++;

							if (index < insertIndex) insertIndex--;
						}

						// Move is required when source collection 
						// is the same as the destination.
						if (LayerUtilities.MoveTreeGridItem(destinationCollection, index, insertIndex))
						{
							// Move that causes the order to change forces the box to invalidate
							// but loses mouse capture in the host after EndDrag is called, so
							// recalibrate the index to actually insert at the right place.
							insertIndex = sourceCollection.IndexOf(item);
							rc++;
						}
					}
					else
					{
						sourceCollection.Remove(item);
						// Removing the item may have shrunk the collection, so the index is
						// clamped to 0..Count before inserting.
						insertIndex = RhinoMath.Clamp(insertIndex, 0, destinationCollection.Count);

						if (!before)
						{
							destinationCollection.Insert(insertIndex + 1, item);
						}
						else
						{
							destinationCollection.Insert(insertIndex, item);
						}

						// Parent must follow the new collection, or later removes and row lookups
						// search the old parent's children.
						item.Parent = destinationParent;

						// Moves the slot past the item just placed, so a multi-item drop keeps the
						// dragged order.
						insertIndex++;
						rc++;
					}
				}

			}
			catch { }

			return rc;
		}

		private int DragLayerItemsOver(IEnumerable<LayerItem> layerItems, LayerItem overItem, out Guid parentLayerId)
		{
			parentLayerId = Guid.Empty;

			var destinationCollection = (TreeGridItemCollection)this;
			LayerItem destinationParent = null;
			if ((null != overItem) && (null != overItem))
			{
				destinationParent = overItem;
				destinationCollection = destinationParent.Children;
				parentLayerId = destinationParent.Id;
				// The target is expanded so the moved children are visible as rows.
				destinationParent.Expanded = true;
			}

			var rc = 0;
			var insertIndex = 0;
			foreach (var item in layerItems)
			{
				if (null == item) break;

				// Remove item
				var sourceCollection = (TreeGridItemCollection)this;
				if (null != item.Parent)
				{
					if (item.Parent is LayerItem sourceParent)
					{
						sourceCollection = sourceParent.Children;
					}
				}

				sourceCollection.Remove(item);
				insertIndex = RhinoMath.Clamp(insertIndex, 0, destinationCollection.Count);
				// Items go in from the top of the target's children, in drag order, because the
				// index advances after each insert.
				destinationCollection.Insert(insertIndex++, item);
				item.Parent = destinationParent;

				rc++;
			}

			return rc;
		}

		#endregion

		#region Searchbox methods

		/// <summary>
		/// Searches for a LayerItem that starts with the specified string.
		/// </summary>
		/// <returns>The visible layer tree row that starts with the searched string.</returns>
		public int SearchLayerItemRow(string str)
		{
			var rc = -1; // Initialize returned Item index to invalid
			var rowIndex = -1; // Initialize row index
			if (!string.IsNullOrEmpty(str))
			{
				foreach (var layerItem in this)
				{
					if (layerItem is LayerItem rootItem)
					{
						++rowIndex;
						// The match is a case-insensitive prefix of the display name. The result
						// is the visible row of the first match in display order.
						if (rootItem.DisplayName.StartsWith(str, StringComparison.OrdinalIgnoreCase))
						{
							rc = rowIndex;
							break;
						}
						if (SearchLayerItemRowHelper(rootItem, str, ref rowIndex))
						{
							rc = rowIndex;
							break;
						}
					}
				}
			}

			return rc;
		}

		/// <summary>
		/// Gets all the indices of the layers in the tree in the visible order as seem in the panel.
		/// </summary>
		/// <returns>An array of integers.</returns>
		public int[] GetSortedLayerIndices()
		{
			var layerIndices = new List<int>();
			foreach (var layerItem in this)
			{
				if (layerItem is LayerItem rootItem)
				{
					// Preorder: each parent comes before its children, whether expanded or not.
					layerIndices.Add(rootItem.Index);
					GetSortedLayerIndicesHelper(rootItem, layerIndices);
				}
			}
			return layerIndices.ToArray();
		}

		private void GetSortedLayerIndicesHelper(LayerItem layerItem, List<int> layerIndices)
		{
			if (layerItem == null && layerItem.Count == 0) return;
			if (layerItem.Children != null)
			{
				foreach (var item in layerItem.Children)
				{
					if (item is LayerItem layer)
					{
						layerIndices.Add(layer.Index);
						GetSortedLayerIndicesHelper(layer, layerIndices);
					}
				}
			}
		}

		/// <summary>
		/// Helper function for recursive search traversals.
		/// </summary>
		/// <returns>True if the item is found; false otherwise.</returns>
		private bool SearchLayerItemRowHelper(LayerItem item, string str, ref int rowIndex)
		{
			var rc = false;

			// Collapsed branches are skipped so that rowIndex stays aligned with the visible rows.
			if ((null == item) || (0 == item.Count) || (!item.Expanded)) return rc;
			foreach (var child in item.Children)
			{
				if (child is LayerItem ci)
				{
					rowIndex++;
					if (ci.DisplayName.StartsWith(str, StringComparison.OrdinalIgnoreCase))
					{
						rc = true;
						break;
					}
					if (SearchLayerItemRowHelper(ci, str, ref rowIndex))
					{
						rc = true;
						break;
					}
				}
			}

			return rc;
		}

		/// <summary>
		/// Counts the number of visible rows that need to be displayed.
		/// </summary>
		/// <returns>Returns number of visible rows that need to be displayed.</returns>
		public int VisibleLayerItemCount()
		{
			var rc = 0;

			foreach (var item in this)
			{
				if (item is LayerItem rootItem)
				{
					rc += 1 + VisibleLayerItemCountHelper(rootItem);
				}
			}

			return rc;
		}

		/// <summary>
		/// Helper function for recursive count traversals of visible counts.
		/// </summary>
		/// <param name="item">Item to traverse.</param>
		private static int VisibleLayerItemCountHelper(LayerItem item)
		{
			// A collapsed item adds no rows for its descendants.
			if ((null == item) || (0 == item.Count) || (!item.Expanded)) return 0;

			var rc = 0;
			foreach (var child in item.Children)
			{
				if (child is LayerItem ci)
				{
					rc += 1 + VisibleLayerItemCountHelper(ci);
				}
			}

			return rc;
		}
		#endregion

		#region helpers

		private void AddItemHelper(RhinoDoc doc, LayerItem parentItem, Layer layer)
		{
			if ((null != doc) && (null != parentItem) && (null != layer))
			{
				var childLayers = LayerUtilities.GetImmediateChildLayers(doc, layer);
				if (null != childLayers)
				{
					foreach (var childLayer in childLayers)
					{
						var childItem = new LayerItem(childLayer) { Parent = parentItem };
						AddItemHelper(doc, childItem, childLayer);
						parentItem.Children.Add(childItem);
					}
				}
			}
		}

		private void LayerItemCountHelper(LayerItem parentItem, ref int rc)
		{
			if (null != parentItem)
			{
				var children = parentItem.Children;
				// Children of collapsed items are excluded, so this counts visible rows rather
				// than every layer.
				if ((null != children) && (0 != children.Count) &&
					(parentItem.IsExpanded))
				{
					foreach(var item in parentItem.Children)
					{
						if (item is LayerItem layerItem)
						{
							rc++;
							LayerItemCountHelper(layerItem, ref rc);
						}
					}
				}
			}
		}

		private LayerItem FindItemHelper(LayerItem item, int layerIndex)
		{
			LayerItem found = null;

			// Unlike the row lookups, this search also goes into collapsed items.
			if ((null == item) || (0 == item.Count)) return found;

			foreach(var child in item.Children)
			{
				if (child is LayerItem layerItem)
				{
					if (layerIndex == layerItem.Index)
					{
						found = layerItem;
						break;
					}

					var childItem = FindItemHelper(layerItem, layerIndex);
					if (null != childItem)
					{
						found = childItem;
						break;
					}
				}
			}

			return found;
		}

		private void GetLayerItemsByIndexHelper(LayerItem item, Dictionary<int, LayerItem> items)
		{
			// If a layer index appears twice, the first item found in tree order is kept.
			if (!items.ContainsKey(item.Index))
			{
				items.Add(item.Index, item);
			}

			if (0 == item.Count) return;

			foreach (var child in item.Children)
			{
				if (child is LayerItem layerItem)
				{
					GetLayerItemsByIndexHelper(layerItem, items);
				}
			}
		}

		private bool FindItemRowHelper(LayerItem item, int layerIndex, ref int row)
		{
			var rc = false;

			// The children of a collapsed item are not rows, so they are neither counted nor
			// searched.
			if ((null == item) || (0 == item.Count) || (!item.Expanded))
				return rc;

			foreach(var child in item.Children)
			{
				if (child is LayerItem ci)
				{
					row++;
					if (layerIndex == ci.Index) 
					{
						rc = true;
						break; 
					}

					if (FindItemRowHelper(ci, layerIndex, ref row)) 
					{
						rc = true;
						break;
					}
				}
			}
			
			return rc;
		}

		/// <summary>
		/// Returns the parent of the child whose index matches, or that child itself when subLayer
		/// is true. itemIndex is set to the child's position among its siblings. Every child is
		/// expected to be a LayerItem, since the cast result is used directly.
		/// </summary>
		private LayerItem InsertItemHelper(LayerItem item, int layerIndex, bool subLayer, ref int itemIndex)
		{
			LayerItem rc = null;

			if (null == item) return rc;

			for (var i = 0; i < item.Count; i++)
			{
				var childItem = item[i] as LayerItem;
				if (layerIndex == childItem.Index)
				{
					rc = subLayer ? childItem : item;
					itemIndex = i;
					break;
				}

				rc = InsertItemHelper(childItem, layerIndex, subLayer, ref itemIndex);
				if (null != rc) break;
			}

			return rc;
		}

		private LayerItem[] GetRootLayerItems()
		{
			var layerItems = new List<LayerItem>();

			foreach(var item in this)
			{
				if (item is LayerItem rootItem)
				{
					layerItems.Add(rootItem);
				}
			}

			return layerItems.ToArray();
		}
		#endregion
	}
}
