using System;
using System.Collections;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.IO.Collections
{
	/// <summary>
	/// A Guid order preserving dictionary and indexed list
	/// </summary>
	internal class ListDictionary<TNode> : IList<TNode>, IDictionary<Guid, TNode>
		where TNode : IGuid
	{
		/// <summary>
		/// OrderedItems holds the order and Indicies maps each id to its position; every mutation
		/// must keep the two in step.
		/// </summary>
		private List<TNode> OrderedItems { get; }
		private Dictionary<Guid, int> Indicies { get; }

		/// <summary>
		/// Number of items in the container
		/// </summary>
		public int Count => Indicies.Count;

		/// <summary>
		/// Mutable
		/// </summary>
		public bool IsReadOnly => false;


		/// <inheritdoc />
		public ICollection<Guid> Keys => Indicies.Keys;

		/// <inheritdoc />
		public ICollection<TNode> Values => OrderedItems;

		/// <summary>
		/// Exposes the collection as a list.
		/// </summary>
		public IReadOnlyList<TNode> ValuesAsList => OrderedItems;


		/// <inheritdoc />
		public TNode this[Guid key]
		{
			// Throws KeyNotFoundException for an unknown key, unlike TryGetValue.
			get => OrderedItems[Indicies[key]];
			set
			{
				// The key must match the node's id, otherwise lookups by id would point at the
				// wrong node.
				if (key != value.Id)
					throw new KeyNotFoundException("Key MUST equal the Nodes Id");

				if (Indicies.TryGetValue(key, out var pos))
				{
					OrderedItems[pos] = value;
				}
				else
				{
					// An unknown key appends to the end, so the new position is the count before
					// adding.
					Indicies.Add(key, OrderedItems.Count);
					OrderedItems.Add(value);
				}
			}
		}

		/// <inheritdoc />
		public TNode this[int index]
		{
			get => OrderedItems[index];
			set
			{
				// When the id changes the old key is dropped and the new one mapped to this slot;
				// the new id must not already be elsewhere.
				var oldValue = OrderedItems[index];
				if (!oldValue.Id.Equals(value.Id))
				{
					if (Indicies.ContainsKey(value.Id))
						throw new ArgumentException("An item with the same Id already exists", nameof(value));
					Indicies.Remove(oldValue.Id);
					Indicies[value.Id] = index;
				}
				OrderedItems[index] = value;
			}

		}


		/// <summary>
		/// Creates an ordered ListDictionary
		/// </summary>
		public ListDictionary(int capacity = 0)
		{
			OrderedItems = new List<TNode>(capacity);
			Indicies = new Dictionary<Guid, int>(capacity);
		}

		/// <summary>
		/// Tries to Add an item to the container
		/// </summary>
		public bool TryAdd(TNode item)
		{
			// Null and duplicate ids are refused; Add wraps this and discards the result, so
			// callers of Add get no signal of failure.
			if (item == null)
				return false;

			if (Indicies.ContainsKey(item.Id))
				return false;

			Indicies.Add(item.Id, OrderedItems.Count);
			OrderedItems.Add(item);
			return true;
		}

		/// <summary>
		/// Tries to Insert an item at an index of the container
		/// </summary>
		public bool TryInsertAt(int index, TNode item)
		{
			if (item == null)
				return false;

			if (Indicies.ContainsKey(item.Id))
				return false;

			if (index < 0)
				return false;

			// Inserting at Count is allowed and appends.
			if (index > OrderedItems.Count)
				return false;


			OrderedItems.Insert(index, item);
			// Insertion shifts every later position, so the whole index is rebuilt, costing O(n)
			// per insert.
			RebuildKeys();
			return true;
		}

		/// <summary>
		/// Recalculates Key Indices from the backing order list - fast
		/// </summary>
		public void RebuildKeys()
		{
			Indicies.Clear();

			for (int i = 0; i < OrderedItems.Count; i++)
				Indicies.Add(OrderedItems[i].Id, i);
		}

		/// <summary>
		/// Try to remove an item by its id
		/// </summary>
		public bool TryRemove(Guid id)
		{
			if (!Indicies.TryGetValue(id, out int value))
			{
				return false;
			}

			// Removal shifts later items down, which is why keys are rebuilt rather than patched.
			OrderedItems.RemoveAt(value);

			// Removing rebuilds the key indices
			RebuildKeys();

			return true;
		}

		/// <summary>
		/// Returns whether or not an element with this unique ID is contained
		/// </summary>
		public bool ContainsItem(Guid id) => Indicies.ContainsKey(id);

		/// <summary>
		/// Returns the index of the item
		/// </summary>
		public int IndexOf(TNode item) => Indicies.TryGetValue(item.Id, out var u) ? u : -1;


		/// <inheritdoc />
		public void Insert(int index, TNode item) => TryInsertAt(index, item);
		/// <inheritdoc />
		public void RemoveAt(int index)
		{
			OrderedItems.RemoveAt(index);
			RebuildKeys();
		}

		/// <inheritdoc />
		public void Add(TNode item) => TryAdd(item);

		/// <inheritdoc />
		public void Clear()
		{
			// Both stores are cleared together so Count, which reads Indicies, stays consistent
			// with the list.
			Indicies.Clear();
			OrderedItems.Clear();
		}

		/// <inheritdoc />
		public bool Contains(TNode item) => item == null ? false : Indicies.ContainsKey(item.Id);


		/// <inheritdoc />
		public void CopyTo(TNode[] array, int arrayIndex) => OrderedItems.CopyTo(array, arrayIndex);

		/// <inheritdoc />
		public bool Remove(TNode item) => TryRemove(item.Id);

		/// <inheritdoc />
		public IEnumerator<TNode> GetEnumerator() => OrderedItems.GetEnumerator();

		/// <inheritdoc />
		IEnumerator IEnumerable.GetEnumerator() => OrderedItems.GetEnumerator();

		/// <inheritdoc />
		public void Add(Guid key, TNode value) => TryAdd(value);

		/// <inheritdoc />
		public bool ContainsKey(Guid key) => Indicies.ContainsKey(key);

		/// <inheritdoc />
		public bool Remove(Guid key) => TryRemove(key);

		/// <inheritdoc />
		public bool TryGetValue(Guid key, out TNode value)
		{
			value = default;
			if (!Indicies.TryGetValue(key, out var indicie))
				return false;
			value = OrderedItems[indicie];
			return true;
		}

		/// <inheritdoc />
		public void Add(KeyValuePair<Guid, TNode> item) => TryAdd(item.Value);

		/// <inheritdoc />
		public bool Contains(KeyValuePair<Guid, TNode> item) => TryGetValue(item.Key, out var value) && EqualityComparer<TNode>.Default.Equals(value, item.Value);

		/// <inheritdoc />
		public void CopyTo(KeyValuePair<Guid, TNode>[] array, int arrayIndex)
		{
			foreach (var node in OrderedItems)
				array[arrayIndex++] = new KeyValuePair<Guid, TNode>(node.Id, node);
		}

		/// <inheritdoc />
		public bool Remove(KeyValuePair<Guid, TNode> item) => TryRemove(item.Key);

		/// <inheritdoc />
		IEnumerator<KeyValuePair<Guid, TNode>> IEnumerable<KeyValuePair<Guid, TNode>>.GetEnumerator()
		{
			// Pairs follow the dictionary's enumeration order, which is not guaranteed to match
			// list order.
			foreach (var id in Indicies)
				yield return new KeyValuePair<Guid, TNode>(id.Key, OrderedItems[id.Value]);
		}
	}
}
