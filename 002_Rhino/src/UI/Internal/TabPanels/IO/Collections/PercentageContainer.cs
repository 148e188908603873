using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.IO.Collections
{
	/// <summary>
	/// A Container that should total 100 percent once added itmes have calculated
	/// </summary>
	internal class PercentageContainer<TValue> : IEnumerable<Item<TValue>>
		where TValue : IToolbarNode
	{

		private List<Item<TValue>> Values { get; }

		public int Count => Values.Count;

		public PercentageContainer()
		{
			Values = new List<Item<TValue>>();
		}

		/// <summary>
		/// Adds an Item and recalculates the % of the container
		/// </summary>
		public bool TryAdd(TValue value, BandFillOption fill = BandFillOption.DivideEvenly) => TryAdd(value, Values.Count, fill);


		/// <summary>
		/// Tries to Insert an item at a container index. This method re-weights and recaclculates the container.
		/// </summary>
		/// <param name="value">The Item to Contain</param>
		/// <param name="index">The Index</param>
		/// <param name="fill"></param>
		public bool TryAdd(TValue value, int index, BandFillOption fill = BandFillOption.DivideEvenly)
		{
			if (value is null)
				return false;

			if (index > Values.Count)
				return false;

			if (index < 0)
				return false;

			// Integer division happens before the float cast, so shares are whole numbers; with 2
			// existing items, 100 / 3 gives 33 each.
			var share = (Percent)(float)(100 / (Values.Count + 1));
			// The remainder goes to the new item: 100 - 33 * 2 = 34, so the total stays exactly
			// 100 whatever index it is inserted at.
			var lastTabShare = (Percent)(100f - (float)share * Values.Count);

			for (int i = 0; i < Values.Count; i++)
			{
				var target = Values[i].Value;
				Values[i] = new Item<TValue>(target, share);
			}

			Values.Insert(index, new Item<TValue>(value, lastTabShare));
			return true;
		}

		/// <summary>
		/// Removes the first occurence of a predicate
		/// </summary>
		public bool TryRemove(Guid id)
		{
			for (int i = 0; i < Values.Count; i++)
			{
				var item = Values[i];
				if (item.Value is null)
					continue;

				if (item.Value.Id != id)
					continue;


				// The loop bounds already keep i in range, so these two checks never return.
				if (i >= Values.Count)
					return false;

				if (i < 0)
					return false;

				Values.RemoveAt(i);
				if (Values.Count <= 0)
					return true;

				// After removal with 3 left, each gets 100 / 3 = 33 and the last gets 100 - 33 * 2
				// = 34.
				var newShare = (Percent)(float)(100 / Values.Count);
				var lastTabShare = (Percent)(100f - (float)newShare * (Values.Count - 1));
				for (int j = 0; j < Values.Count; j++)
				{
					var target = Values[j].Value;
					if (j == (Values.Count - 1))
						newShare = lastTabShare;
					Values[j] = new Item<TValue>(target, newShare);
				}
				return true;
			}
			return false;
		}


		/// <summary>
		/// Removes an item and updates %
		/// </summary>
		public bool TryRemove(int index)
		{
			if (index >= Values.Count)
				return false;

			if (index < 0)
				return false;

			Values.RemoveAt(index);

			// Removing the last item leaves nothing to re-weight.
			if (Values.Count <= 0)
				return true;

			// Same split as removal by id: whole shares, with the remainder given to the last item
			// so the total is 100.
			var newShare = (Percent)(float)(100 / Values.Count);
			var lastTabShare = (Percent)(100f - (float)newShare * (Values.Count - 1));

			for (int j = 0; j < Values.Count; j++)
			{
				var target = Values[j].Value;
				if (j == (Values.Count - 1))
					newShare = lastTabShare;
				Values[j] = new Item<TValue>(target, newShare);
			}

			return true;
		}

		/// <summary>
		/// Gets Item at Index, and index percentage in the view
		/// </summary>
		public bool TryGet(int index, out TValue value, out double percentage)
		{
			// On failure the outputs are -1 and default, so callers must check the return value
			// before using them.
			percentage = -1;
			value = default;

			if (index >= Values.Count)
				return false;

			if (index < 0)
				return false;

			var v = Values[index];
			value = v.Value;
			percentage = (double)v.Share;

			return true;
		}

		/// <inheritdoc />
		IEnumerator<Item<TValue>> IEnumerable<Item<TValue>>.GetEnumerator() => Values.GetEnumerator();

		/// <inheritdoc />
		IEnumerator IEnumerable.GetEnumerator() => Values.GetEnumerator();


		/// <summary>
		/// All the current values are of this element % increasing to 100
		/// </summary>
		public IReadOnlyList<Percent> Shares => Values.Select(v => v.Share).ToList();

		/// <inheritdoc />
		public override string ToString() => $"%C : {Values.Count}";

	}

	/// <summary>
	/// A Percentage Item wrapper
	/// </summary>
	internal class Item<TItem>
	{
		public TItem Value { get; private set; }
		public Percent Share { get; private set; }

		public Item(TItem value, Percent share)
		{
			Value = value;
			Share = share;
		}
	}

}
