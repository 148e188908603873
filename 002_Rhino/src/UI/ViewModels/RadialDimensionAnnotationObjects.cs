/*
 * Exposes radial-dimension settings for a group of annotation objects, which the constructor
 * passes with the document to the base class. Each getter hands a selector lambda and a comparison
 * function to the base GetCollectionProperty. Each setter ignores null and otherwise hands the
 * base a reader, a writer, the unwrapped value and a comparison. The text properties override base
 * members, while the leader properties read and write the Leader-prefixed members of
 * RadialDimension.
 */
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.Annotations;
using System;

namespace Rhino.UI.ViewModels
{
  class RadialDimensionAnnotationObjects : DimensionAnnotationObjects, IRadialDimension
  {
    /// <summary>
    /// Keeps no state of its own, so every property depends on what the base class holds after
    /// receiving the array and the document.
    /// </summary>
    public RadialDimensionAnnotationObjects(AnnotationObjectBase[] radialDimensionObjects, RhinoDoc doc) : base(radialDimensionObjects, doc)
    {
    }

    public override TextOrientation? TextOrientation
    {
      get
      {
        Func<RadialDimension, TextOrientation?> c = d => d.TextOrientation;
        return GetCollectionProperty(c, Functions.NullableEquals);
      }
      set
      {
        // A null assignment changes nothing; only a concrete value is unwrapped with .Value and
        // passed on, together with a plain == comparison of enum values.
        if (value is not null)
        {
          SetCollectionProperty((RadialDimension d) => d.TextOrientation, (d, v) => d.TextOrientation = v, value.Value, (a1, a2) => a1 == a2);
        }
      }
    }
    public override DimensionStyle.TextLocation? TextLocation
    {
      get
      {
        Func<RadialDimension, DimensionStyle.TextLocation?> c = d => d.TextLocation;
        return GetCollectionProperty(c, Functions.NullableEquals);
      }
      set
      {
        if (value is not null)
        {
          SetCollectionProperty((RadialDimension d) => d.TextLocation, (d, v) => d.TextLocation = v, value.Value, (a1, a2) => a1 == a2);
        }
      }
    }

    public override DimensionStyle.LeaderContentAngleStyle? TextAngleType
    {
      get
      {
        Func<RadialDimension, DimensionStyle.LeaderContentAngleStyle?> c = d => d.TextAngleType;
        return GetCollectionProperty(c, Functions.NullableEquals);
      }
      set
      {
        if (value is not null)
        {
          SetCollectionProperty((RadialDimension d) => d.TextAngleType, (d, v) => d.TextAngleType = v, value.Value, (a1, a2) => a1 == a2);
        }
      }
    }

    /// <summary>
    /// Backed by LeaderTextHorizontalAlignment, not by a general text-alignment member.
    /// </summary>
    public TextHorizontalAlignment? HorizontalAlignment
    {
      get
      {
        Func<RadialDimension, TextHorizontalAlignment?> c = rd => rd.LeaderTextHorizontalAlignment;
        return GetCollectionProperty(c, Functions.NullableEquals);
      }
      set
      {
        if (value is not null)
        {
          SetCollectionProperty((RadialDimension rd) => rd.LeaderTextHorizontalAlignment, (rd, v) => rd.LeaderTextHorizontalAlignment = v, value.Value, (a1, a2) => a1 == a2);
        }
      }
    }
    public DimensionStyle.ArrowType? ArrowheadType
    {
      get
      {
        Func<RadialDimension, DimensionStyle.ArrowType?> c = rd => rd.LeaderArrowType;
        return GetCollectionProperty(c, Functions.NullableEquals);
      }
      set
      {
        if (value is not null)
        {
          SetCollectionProperty((RadialDimension rd) => rd.LeaderArrowType, (rd, v) => rd.LeaderArrowType = v, value.Value, (a1, a2) => a1 == a2);
        }
      }
    }
    public double? ArrowSize
    {
      get
      {
        Func<RadialDimension, double?> c = rd => rd.LeaderArrowSize;
        // Sizes are doubles, so values are compared with Functions.EpsilonEquals rather than exact
        // equality.
        return GetCollectionProperty(c, Functions.EpsilonEquals);
      }
      set
      {
        if (value is not null)
        {
          // Unlike the other setters, this one calls SetCollectionPropertyNoCommit and uses the
          // same epsilon comparison as the getter.
          SetCollectionPropertyNoCommit((RadialDimension rd) => rd.LeaderArrowSize, (rd, v) => rd.LeaderArrowSize = v, value.Value, Functions.EpsilonEquals);
        }
      }
    }
    public Guid? ArrowBlockId
    {
      get
      {
        Func<RadialDimension, Guid?> c = rd => rd.LeaderArrowBlockId;
        return GetCollectionProperty(c, Functions.NullableEquals);
      }
      set
      {
        if (value is not null)
        {
          // Guid is a struct, so == compares the identifier values, not references.
          SetCollectionProperty((RadialDimension rd) => rd.LeaderArrowBlockId, (rd, v) => rd.LeaderArrowBlockId = v, value.Value, (a, b) => a == b);
        }
      }
    }
    public DimensionStyle.LeaderCurveStyle? CurveStyle
    {
      get
      {
        Func<RadialDimension, DimensionStyle.LeaderCurveStyle?> c = l => l.LeaderCurveStyle;
        return GetCollectionProperty(c, Functions.NullableEquals);
      }
      set
      {
        // The early return behaves the same as the null check that wraps the other setters.
        if (value is null) return;

        SetCollectionProperty((RadialDimension l) => l.LeaderCurveStyle, (l, v) => l.LeaderCurveStyle = v, value.Value, (a1, a2) => a1 == a2);
      }
    }

  }
}
