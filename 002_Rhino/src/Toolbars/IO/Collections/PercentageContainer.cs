/*
 * Holds an ordered list of values, each paired with a whole-number percentage share. Every insert
 * or removal rebalances the shares so they sum to 100. TryAdd and TryRemove rebuild each Item
 * instead of editing it, because Item's setters are private. The newly inserted item, or the last
 * remaining position, takes the rounding remainder. Percent stores the clamped share in a
 * BandFillOption-typed field through a byte cast and converts back to float or double for
 * arithmetic.
 */
using System.Collections;
using System.Collections.Generic;
using Rhino.Toolbars.IO.Structures;

#nullable enable
namespace Rhino.Toolbars.IO.Collections;

internal class PercentageContainer<TValue> : IEnumerable<Item<TValue>>
{
	private List<Item<TValue>> Values { get; }
	public int Count => Values.Count;
	
	public PercentageContainer()
	{
		Values = new List<Item<TValue>>();
	}

	public bool TryAdd(TValue value, BandFillOption fill = BandFillOption.DivideEvenly)
		=> TryAdd(value, Values.Count, fill);
	
	public bool TryAdd(TValue value, int index, BandFillOption fill = BandFillOption.DivideEvenly)
	{
		// null or empty
		if (value is null)
			return false;

		if (index > Values.Count)
			return false;

		if (index < 0)
			return false;


		// Even share by integer division: with two items already present, 100 / 3 = 33 goes to
		// both, and the new item gets 100 - 33 * 2 = 34 whatever its index. On an empty container
		// the new item gets 100.
		var firstValue = (Percent) (100 / (Values.Count + 1));

		for (int i = 0; i < Values.Count; i++)
		{
			var item = Values[i];
			var val = item.Value;
			Values[i] = new Item<TValue>(val, firstValue);
		}

		var lastValue = (Percent) (100 - firstValue * Values.Count);

		Values.Insert(index, new Item<TValue>(value, lastValue));
		return true;
	}


	public bool TryRemove(TValue value, int index)
	{
		// null or empty
		if (value is null)
			return false;

		if (index >= Values.Count)
			return false;

		if (index < 0)
			return false;


		// Removal is by index; value is only null-checked.
		Values.RemoveAt(index);

		if (Values.Count == 0)
			return true;

		// With three items left, share is 33 and last is 100 - 33 * 2 = 34, which goes to the
		// final position.
		var share = (Percent) (100 / Values.Count);
		var last = (Percent) (100 - share * (Values.Count - 1));

		for (int i = 0; i < Values.Count; i++)
		{
			var value1 = Values[i].Value;

			if (i == Values.Count - 1)
				share = last;

			Values[i] = new Item<TValue>(value1, share);
		}

		return true;
	}


	public bool TryGet(int index, out TValue? value, out double percentage)
	{
		// On failure the outputs are -1 and default, so callers must check the return value.
		percentage = -1;
		value = default;

		if (index >= Values.Count)
			return false;

		if (index < 0)
			return false;

		var item = Values[index];


		value = item.Value;
		percentage = item.Share;

		return true;
	}
	

	IEnumerator<Item<TValue>> IEnumerable<Item<TValue>>.GetEnumerator()
		=> Values.GetEnumerator();

	IEnumerator IEnumerable.GetEnumerator()
		=> Values.GetEnumerator();

	public override string ToString() => $"%C : {Values.Count}";
}

internal class Item<TItem>
{
	public Item(TItem value, Percent share)
	{
		Value = value;
		Share = share;
	}

	public TItem Value { get; private set; }
	public Percent Share { get; private set; }
}

internal readonly record struct Percent
{
	private BandFillOption Value { get; }

	/// <summary>
	/// Arguments above 100 become Fill and arguments below 0 become None; 0 to 100 are stored as
	/// their byte value.
	/// </summary>
	public Percent(int valueAsPercent)
	{
		Value = valueAsPercent switch
		{
			> 100 => BandFillOption.Fill,
			< 0 => BandFillOption.None,
			_ => (BandFillOption) (byte) valueAsPercent
		};
	}

	public Percent(BandFillOption fillOption)
	{
		int value = (byte) fillOption;

		Value = value switch
		{
			> 100 and 200 => fillOption,
			>100 => BandFillOption.Fill,
			< 0 => BandFillOption.None,
			_ => BandFillOption.DivideEvenly
		};
	}

	public static implicit operator float(Percent p) => (byte) p.Value;
	public static implicit operator double(Percent p) => (byte) p.Value;
	/// <summary>
	/// Converting from float or double truncates toward zero, so 33.9 becomes 33.
	/// </summary>
	public static implicit operator Percent(float f) => new ((int) f);
	public static implicit operator Percent(double d) => new ((int) d);

	public override string ToString() => $"{(int) (byte) Value:0} %";
}
