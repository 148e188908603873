/*
 * Each leader setting is a property whose getter reads the field from the selected objects through
 * GetCollectionProperty with a comparer, and whose setter writes it through SetCollectionProperty
 * with a reader, a writer lambda and a comparer. Getters use the nullable form of the field type,
 * while setters unwrap to the plain type. WouldAnyBeInvisible reads the wrapped objects directly.
 */
using System;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.Annotations;

namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// Encapsulates an array of leader objects and implements <see cref="IRLeader" /> over them. A
  /// nullable getter returns null when the selected leaders disagree; a null value set leaves every
  /// leader unchanged.
  /// </summary>
  class RLeaderAnnotationObjects : AnnotationObjects, IRLeader
  {
    /// <summary>
    /// Objects and document go to the base class; this class keeps no fields of its own.
    /// </summary>
    public RLeaderAnnotationObjects(AnnotationObjectBase[] leaderObjects, RhinoDoc doc) : base(leaderObjects, doc)
    {
    }

    /// <summary>
    /// The geometry of the first valid selected leader, or null when there is none.
    /// </summary>
    public Leader LeaderGeometry => First?.AnnotationGeometry as Leader;

    public TextHorizontalAlignment? HorizontalAlignment
    {
      // The getter reads through the nullable type so Functions.NullableEquals compares readings
      // across leaders; the setter unwraps to the plain enum and compares with ==.
      get => GetCollectionProperty<Leader, TextHorizontalAlignment?>(l => l.LeaderTextHorizontalAlignment, Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty<Leader, TextHorizontalAlignment>(l => l.LeaderTextHorizontalAlignment, (l, v) => l.LeaderTextHorizontalAlignment = v, value.Value, (a, b) => a == b);
      }
    }

    public TextVerticalAlignment? VerticalAlignment
    {
      get => GetCollectionProperty<Leader, TextVerticalAlignment?>(l => l.LeaderTextVerticalAlignment, Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty<Leader, TextVerticalAlignment>(l => l.LeaderTextVerticalAlignment, (l, v) => l.LeaderTextVerticalAlignment = v, value.Value, (a, b) => a == b);
      }
    }

    public DimensionStyle.ArrowType? ArrowheadType
    {
      get => GetCollectionProperty<Leader, DimensionStyle.ArrowType?>(l => l.LeaderArrowType, Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty<Leader, DimensionStyle.ArrowType>(l => l.LeaderArrowType, (l, v) => l.LeaderArrowType = v, value.Value, (a, b) => a == b);
      }
    }

    /// <summary>
    /// Doubles are written with Functions.EpsilonEquals as the comparer rather than ==;
    /// LeaderLandingLength does the same.
    /// </summary>
    public double? ArrowSize
    {
      get => GetCollectionProperty<Leader, double?>(l => l.LeaderArrowSize, Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty<Leader, double>(l => l.LeaderArrowSize, (l, v) => l.LeaderArrowSize = v, value.Value, Functions.EpsilonEquals);
      }
    }

    /// <summary>
    /// Guid.Empty is a real value here; RLeaderViewModel writes it to clear the block arrow.
    /// </summary>
    public Guid? ArrowBlockId
    {
      get => GetCollectionProperty<Leader, Guid?>(l => l.LeaderArrowBlockId, Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty<Leader, Guid>(l => l.LeaderArrowBlockId, (l, v) => l.LeaderArrowBlockId = v, value.Value, (a, b) => a == b);
      }
    }

    public DimensionStyle.LeaderCurveStyle? CurveStyle
    {
      get => GetCollectionProperty<Leader, DimensionStyle.LeaderCurveStyle?>(l => l.LeaderCurveStyle, Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty<Leader, DimensionStyle.LeaderCurveStyle>(l => l.LeaderCurveStyle, (l, v) => l.LeaderCurveStyle = v, value.Value, (a, b) => a == b);
      }
    }

    public DimensionStyle.LeaderContentAngleStyle? LeaderContentAngleStyle
    {
      get => GetCollectionProperty<Leader, DimensionStyle.LeaderContentAngleStyle?>(l => l.LeaderContentAngleStyle, Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty<Leader, DimensionStyle.LeaderContentAngleStyle>(l => l.LeaderContentAngleStyle, (l, v) => l.LeaderContentAngleStyle = v, value.Value, (a, b) => a == b);
      }
    }

    /// <summary>
    /// True only when every selected leader has a landing.
    /// </summary>
    public bool LeaderHasLanding
    {
      // Non-nullable in both directions, so this getter cannot return null the way the other
      // getters do for a mixed selection.
      get => GetCollectionProperty<Leader, bool>(l => l.LeaderHasLanding, (a, b) => a == b);
      // No HasValue guard: every value set here is passed on to the leaders.
      set => SetCollectionProperty<Leader, bool>(l => l.LeaderHasLanding, (l, v) => l.LeaderHasLanding = v, value, (a, b) => a == b);
    }

    public double? LeaderLandingLength
    {
      get => GetCollectionProperty<Leader, double?>(l => l.LeaderLandingLength, Functions.NullableEquals);
      set
      {
        if (value.HasValue)
          SetCollectionProperty<Leader, double>(l => l.LeaderLandingLength, (l, v) => l.LeaderLandingLength = v, value.Value, Functions.EpsilonEquals);
      }
    }

    /// <summary>
    /// Whether the given overrides would leave any selected leader with nothing visible. Checks
    /// only; no leader is modified.
    /// </summary>
    public bool WouldAnyBeInvisible(DimensionStyle.LeaderCurveStyle? curveOverride, DimensionStyle.ArrowType? arrowOverride)
    {
      // Objects failing BaseObjectIsValid or whose geometry is not a Leader are skipped, Any stops
      // at the first leader RLeaderVisibility.IsInvisible reports with the overrides applied, and
      // null overrides are passed on unchanged.
      return m_annotation_text_objects
        .Where(BaseObjectIsValid)
        .Select(o => o.AnnotationGeometry as Leader)
        .Any(l => l != null && RLeaderVisibility.IsInvisible(l, curveOverride, arrowOverride));
    }
  }
}
