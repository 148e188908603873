/*
 * Presents a Leader held by the Annotation base as a view model, passing its text alignment,
 * arrowhead, curve, content-angle and landing settings straight through to that one geometry
 * object. The setters skip null and write only when the new value differs from the current one.
 * The visibility check is handed to RLeaderVisibility with the caller's pending overrides.
 */
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.UI.ViewModels
{
  internal class RLeaderAnnotation : Annotation, IRLeader
  {
    public RLeaderAnnotation(Leader leader, DimensionStyle dimstyle, RhinoDoc doc)
    : base(leader, dimstyle, doc)
    {
    }

    /// <summary>
    /// The base class stores the geometry in m_annotation_text, and the as-cast yields null when
    /// that object is not a Leader, so each property below depends on it being one.
    /// </summary>
    public Leader LeaderGeometry
    {
      get
      {
        return m_annotation_text as Leader;
      }
    }

    public TextHorizontalAlignment? HorizontalAlignment
    {
      get
      {
        return LeaderGeometry.LeaderTextHorizontalAlignment;
      }
      set
      {
        // A null value leaves the alignment unchanged; a value equal to the current one is also
        // not written, so the leader is only assigned on a real change.
        if (value != null && value != LeaderGeometry.LeaderTextHorizontalAlignment)
          LeaderGeometry.LeaderTextHorizontalAlignment = value.Value;
      }
    }

    public TextVerticalAlignment? VerticalAlignment
    {
      get
      {
        return LeaderGeometry.LeaderTextVerticalAlignment;
      }
      set
      {
        if (value != null && value != LeaderGeometry.LeaderTextVerticalAlignment)
          LeaderGeometry.LeaderTextVerticalAlignment = value.Value;
      }
    }

    public DimensionStyle.ArrowType? ArrowheadType
    {
      get
      {
        return LeaderGeometry.LeaderArrowType;
      }
      set
      {
        if (value != null && value != LeaderGeometry.LeaderArrowType)
          LeaderGeometry.LeaderArrowType = value.Value;
      }
    }

    public double? ArrowSize
    {
      get
      {
        return LeaderGeometry.LeaderArrowSize;
      }
      set
      {
        // Doubles are compared within a small fixed tolerance rather than exactly, so a value that
        // differs only by rounding from the stored size is not written back.
        if (value != null && !RhinoMath.EpsilonEquals(value.Value, LeaderGeometry.LeaderArrowSize, 2.3283064365386963e-10))
          LeaderGeometry.LeaderArrowSize = value.Value;
      }
    }

    public System.Guid? ArrowBlockId
    {
      get
      {
        return LeaderGeometry.LeaderArrowBlockId;
      }
      set
      {
        if (value != null && value != LeaderGeometry.LeaderArrowBlockId)
          LeaderGeometry.LeaderArrowBlockId = value.Value;
      }
    }

    public DimensionStyle.LeaderCurveStyle? CurveStyle
    {
      get
      {
        return LeaderGeometry.LeaderCurveStyle;
      }
      set
      {
        if (value != null && value != LeaderGeometry.LeaderCurveStyle)
          LeaderGeometry.LeaderCurveStyle = value.Value;
      }
    }

    public DimensionStyle.LeaderContentAngleStyle? LeaderContentAngleStyle
    {
      get
      {
        return LeaderGeometry.LeaderContentAngleStyle;
      }
      set
      {
        if (value != null && value != LeaderGeometry.LeaderContentAngleStyle)
          LeaderGeometry.LeaderContentAngleStyle = value.Value;
      }
    }

    public bool LeaderHasLanding
    {
      get
      {
        return LeaderGeometry.LeaderHasLanding;
      }
      set
      {
        // Unlike the other settings this one is not nullable, so every assignment is compared
        // against the current flag and written only on a change.
        if (LeaderGeometry.LeaderHasLanding != value)
          LeaderGeometry.LeaderHasLanding = value;
      }
    }

    public double? LeaderLandingLength
    {
      get
      {
        return LeaderGeometry.LeaderLandingLength;
      }
      set
      {
        // Uses the same tolerance comparison as ArrowSize, so near-equal landing lengths leave the
        // leader untouched.
        if (value != null && !RhinoMath.EpsilonEquals(value.Value, LeaderGeometry.LeaderLandingLength, 2.3283064365386963e-10))
          LeaderGeometry.LeaderLandingLength = value.Value;
      }
    }

    /// <summary>
    /// Whether applying the given overrides to this leader would leave it
    /// with nothing visible (curve style and arrow type both None after
    /// overrides, and no text). The caller supplies the override values it
    /// intends to apply; this does not modify the leader.
    /// </summary>
    public bool WouldAnyBeInvisible(
      DimensionStyle.LeaderCurveStyle? curveOverride,
      DimensionStyle.ArrowType? arrowOverride)
    {
      // The overrides are passed through unchanged; a null override means the leader's own setting
      // is used in the check.
      return RLeaderVisibility.IsInvisible(LeaderGeometry, curveOverride, arrowOverride);
    }
  }
}
