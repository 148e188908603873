/*
 * Refers to a legacy resource by Guid and can also carry the resolved value. Setting a value
 * copies its Id into the reference, so the two stay aligned. Equality checks the three Guids
 * before comparing values, and hashing uses only the Guids.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy;

internal class LegacyRefResource<TValue> : IEquatable<LegacyRefResource<TValue>>
    where TValue : IGuid
{
    public Guid Id { get; private set; }
    public Guid SourceGuid { get; set; }
    public Guid SourceFileGuid { get; set; }
    public bool Modified { get; set; }
    public bool HasValue => Value != null;

    private TValue InternalValue { get; set; }

    public TValue Value
    {
        get => InternalValue;
        set
        {
            InternalValue = value;

            // A null value leaves Id and SourceGuid as they were, so the reference still names its
            // target after the value is cleared.
            if (value is null)
                return;

            Id = value.Id;
            if (value is ILegacyToolbarElement landmineNode)
                SourceGuid = landmineNode.SourceGuid;
        }
    }

    public LegacyRefResource()
    {
    }

    public LegacyRefResource(Guid id)
    {
        Id = id;
    }

    /// <summary>
    /// Each access builds a new instance with an empty Id, so callers never share one None object.
    /// </summary>
    public static LegacyRefResource<TValue> None => new(Guid.Empty);

    public LegacyRefResource(TValue value)
    {
        Value = value;
    }

    internal LegacyRefResource<TValue> ReturnCopy()
    {
        // Value is assigned last, so its setter may overwrite the copied Id and SourceGuid with
        // the value's own.
        return new LegacyRefResource<TValue>
        {
            Id = Id,
            SourceFileGuid = SourceFileGuid,
            SourceGuid = SourceGuid,
            Modified = Modified,
            Value = Value
        };
        
    }

    /// <summary>
    /// Lets a bare Guid stand where a reference is expected, producing one that has an Id but no
    /// value.
    /// </summary>
    public static implicit operator LegacyRefResource<TValue>(Guid id)
    {
        return new LegacyRefResource<TValue>(id);
    }

    public override string ToString()
    {
        // Prefers the value's text, then the Id, and falls back to "Empty" when neither is set.
        if (HasValue && Value != null)
            return Value?.ToString() ?? string.Empty;
        
        if (Id != Guid.Empty)
            return Id.ToString();
        
        return "Empty";
    }

    public override bool Equals(object? obj)
    {
        return obj is LegacyRefResource<TValue> other && Equals(other);
    }

    public bool Equals(LegacyRefResource<TValue>? other)
    {
        if (ReferenceEquals(this, other))
            return true;

        if (other == null)
            return false;
            
        if (other.Id != Id)
            return false;
            
        if (other.SourceGuid != SourceGuid)
            return false;

        if (other.SourceFileGuid != SourceFileGuid)
            return false;
            
        if (other.Value == null && Value != null)
            return false;

        // Two references with matching Guids and no values count as equal.
        if (other.Value == null && Value == null)
            return true;

        // Will never be null because of above checks
        if (other.Value?.Equals(Value) ?? false)
            return true;

        return false;
    }

    /// <summary>
    /// Value is left out, so references whose Guids match hash alike whatever they hold, which
    /// keeps hashing in line with Equals.
    /// </summary>
    public override int GetHashCode()
    {
        return (Id, SourceGuid, SourceFileGuid).GetHashCode();
    }

    /// <summary>
    /// Empty means no value and an empty Id; SourceGuid and SourceFileGuid are not checked.
    /// </summary>
    internal bool IsEmpty()
    {
        return !HasValue && Id == Guid.Empty;
    }
}
