/*
 * Leader view model exposing the leader geometry plus alignment, arrowhead, curve style and
 * landing settings.
 */
using Rhino.DocObjects;
using Rhino.Geometry;
using System;
using System.Runtime.CompilerServices;
using static Rhino.DocObjects.DimensionStyle;

namespace Rhino.UI.ViewModels;

interface IRLeader : IAnnotation
{
  Leader LeaderGeometry { get; }

  TextHorizontalAlignment? HorizontalAlignment { get; set; }
  TextVerticalAlignment? VerticalAlignment { get; set; }

  ArrowType? ArrowheadType { get; set; }
  double? ArrowSize { get; set; }
  Guid? ArrowBlockId { get; set; }

  LeaderCurveStyle? CurveStyle { get; set; }
  LeaderContentAngleStyle? LeaderContentAngleStyle { get; set; }
  bool LeaderHasLanding { get; set; }
  double? LeaderLandingLength { get; set; }

  /// <summary>
  /// Both overrides default to null, so callers may pass either, both or neither.
  /// </summary>
  bool WouldAnyBeInvisible(
    LeaderCurveStyle? curveOverride = null,
    ArrowType? arrowOverride = null
    );
}
