/*
 * Reference to a legacy resource that carries a Guid and, optionally, the resolved value. HasValue
 * follows the Value setter and is true only after a non-null value is assigned. A value
 * implementing ILegacyGuid supplies its own Id in place of the one passed in.
 */
using System;
using System.Collections.Generic;

#nullable enable
namespace Rhino.Toolbars.IO.Legacy;

internal partial class LegacyRefResource<TValue> : IEquatable<LegacyRefResource<TValue>>
{
	public bool HasValue => InternalHasValue;
	

	private TValue? InternalValue {get;set;} = default;
	public TValue? Value 
	{
		get => InternalValue;
		set
		{
			InternalValue = value;
			InternalHasValue = value is not null;
		}
	}

	
	public Dictionary<string,string> Tags {get;} = new ();
	
	public Guid Id {get;} = Guid.Empty;
	private bool InternalHasValue {get;set;} = false;



	public LegacyRefResource() {}

	public LegacyRefResource(Guid id)
	{
		Id = id;
	}

	/// <summary>
	/// Builds a new empty reference on each access.
	/// </summary>
	public static LegacyRefResource<TValue> None => new(Guid.Empty);

	public LegacyRefResource(TValue? value, Guid id = default)
	{
		Value = value;

		if (value is ILegacyGuid legacyValue)
		{
			Id = legacyValue.Id;
		}
		else
		{
			Id = id;
		}
	}



	public bool TryGetValue(out TValue? v)
	{
		v = default;

		if (!HasValue)
			return false;

		if (Value is null)
			return false;

		v = Value;

		return true;
	}

	/// <summary>
	/// Lets a bare Guid stand for an unresolved reference.
	/// </summary>
	public static implicit operator LegacyRefResource<TValue>(Guid id) => new (id);

	/// <summary>
	/// Prefers the value's text, then the Id, then the word Empty.
	/// </summary>
	public override string ToString()
	{
		if (HasValue && Value is not null)
		{
			return Value?.ToString() ?? string.Empty;
		}

		if (Id != Guid.Empty)
			return Id.ToString();

		return "Empty";
	}

	/// <summary>
	/// Empty means there is no value and the Guid is empty.
	/// </summary>
	internal bool IsEmpty()
	{
		return !HasValue && Id == Guid.Empty;
	}
}
