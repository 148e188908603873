/*
 * Holds a radial SVG gradient as a centre and radius plus units, a transform and an ordered stop
 * list. Stops are added through ISFillHelper, and equality looks only at the stops, ignoring
 * geometry, units and transform.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

#nullable enable

internal record struct RadialGradientFill(NumericValue Cx, NumericValue Cy, NumericValue Radius) : ISvgGradient
{
    /// <inheritdoc />
    public string Name => "radialGradient";

    /// <inheritdoc />
    public int UniqueId { get; set; } = SvgElementIds.NewId();

    /// <inheritdoc />
    public string Id { get; set; } = string.Empty;

    /// <inheritdoc />
    public SvgGradientUnits Units { get; set; } = SvgGradientUnits.ObjectBoundingBox;

    private List<SvgStop>? Stops { get; set; } = new();

    /// <inheritdoc />
    public SvgMatrix Transforms { get; set; } = new();

    /// <inheritdoc />
    public void AddStop(SvgStop stop)
    {
        // Stops is null on a default struct, since initializers do not run, so it is created
        // before the first add.
        Stops ??= new();
        var tmpList = ISFillHelper.AddStop(Stops, stop);
        // The list is refilled in place rather than replaced, keeping the reference shared by
        // copies of this struct.
        Stops.Clear();
        Stops.AddRange(tmpList);
    }

    /// <inheritdoc />
    public bool IsEqual(ISFill? fill)
    {
        if(fill is RadialGradientFill rgf)
        {
        }
        else
        {
            return false;
        }

        // Either list being null gives false, so two default structs are not equal.
        if(Stops is null)
        {
            return false;
        }

        if(rgf.Stops is null)
        {
            return false;
        }

        if(Stops.Count != rgf.Stops.Count)
        {
            return false;
        }

        // Order matters: stops are matched index by index with SvgStop record equality.
        for(var i = 0; i < Stops.Count; i++)
        {
            var stopA = Stops[i];
            var stopB = rgf.Stops[i];
            if(!stopA.Equals(stopB))
            {
                return false;
            }
        }

        return true;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public List<SvgStop> GetStops()
    {
        // Callers get the stored list itself, and changes to it change this gradient.
        return Stops ?? new List<SvgStop>();
    }

    public override string ToString() => $"{nameof(RadialGradientFill)} with {Stops!.Count} Stops";
}
