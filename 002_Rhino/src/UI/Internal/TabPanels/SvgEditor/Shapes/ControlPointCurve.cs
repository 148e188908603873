/*
 * Converts B-spline control points into drawable Bezier spans. Closed lists become a periodic
 * uniform cubic with one span per point. Open lists become a clamped uniform spline of degree up
 * to 3, which is split by knot insertion into spans that share their end points.
 */
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Shapes
{
  internal static class ControlPointCurve
  {
    internal enum SpanType
    {
      Line,
      Quadratic,
      Cubic
    }

    internal record struct Span(SpanType Type, SPoint[] Points);

    internal static List<Span> ToBeziers(List<SPoint> control, bool closed)
    {
      var spans = new List<Span>();
      int controlCount = control.Count;
      if (controlCount < 2)
      {
        return spans;
      }

      if (closed)
      {
        for (int index = 0; index < controlCount; index++)
        {
          // Indexes wrap around, so the span from point1 to point2 also draws on the points on
          // either side.
          SPoint point0 = control[(index - 1 + controlCount) % controlCount];
          SPoint point1 = control[index];
          SPoint point2 = control[(index + 1) % controlCount];
          SPoint point3 = control[(index + 2) % controlCount];

          // c1 and c4 are the span's on-curve ends; c2 and c3 lie a third and two thirds of the
          // way from point1 to point2.
          SPoint c1 = (point0 + (point1 * 4d) + point2) / 6d;
          SPoint c2 = ((point1 * 2d) + point2) / 3d;
          SPoint c3 = (point1 + (point2 * 2d)) / 3d;
          SPoint c4 = (point1 + (point2 * 4d) + point3) / 6d;

          spans.Add(new Span(SpanType.Cubic, new[] { c1, c2, c3, c4 }));
        }

        return spans;
      }

      // Two points give a line, and three or four points already form a single Bezier.
      var degree = Math.Min(3, controlCount - 1);
      if (degree == 1)
      {
        spans.Add(new Span(SpanType.Line, new[] { control[0], control[1] }));
        return spans;
      }

      if (controlCount == degree + 1)
      {
        spans.Add(new Span(degree == 2 ? SpanType.Quadratic : SpanType.Cubic, control.ToArray()));
        return spans;
      }

      // For 5 points at degree 3 the knots are 0,0,0,0,0.5,1,1,1,1. Inserting 0.5 twice more gives
      // 7 points, which make two cubics starting at indexes 0 and 3.
      int internalKnots = controlCount - degree - 1;
      var knots = new List<double>();
      for (int index = 0; index <= degree; index++)
      {
        knots.Add(0.0);
      }

      for (int knot = 1; knot <= internalKnots; knot++)
      {
        knots.Add((double)knot / (controlCount - degree));
      }

      for (int index = 0; index <= degree; index++)
      {
        knots.Add(1.0);
      }

      var knotted = new List<SPoint>(control);
      for (int knot = 1; knot <= internalKnots; knot++)
      {
        double u = (double)knot / (controlCount - degree);
        // Exact equality works because every copy of u comes from the same expression.
        while (CountKnot(knots, u) < degree)
        {
          InsertKnot(knotted, knots, degree, u);
        }
      }

      for (int start = 0; start + degree < knotted.Count; start += degree)
      {
        var points = new SPoint[degree + 1];
        for (int index = 0; index <= degree; index++)
        {
          points[index] = knotted[start + index];
        }

        spans.Add(new Span(degree == 2 ? SpanType.Quadratic : SpanType.Cubic, points));
      }

      return spans;
    }

    private static int CountKnot(List<double> knots, double u)
    {
      int count = 0;
      foreach (double value in knots)
      {
        if (value == u)
        {
          count++;
        }
      }

      return count;
    }

    /// <summary>
    /// Boehm insertion: the points before the knot interval holding u are kept, the next p points
    /// are replaced by weighted blends, and the rest are kept, adding one point. A zero-width
    /// interval gives weight 0.
    /// </summary>
    private static void InsertKnot(List<SPoint> cps, List<double> knots, int p, double u)
    {
      int span = 0;
      for (int index = 0; index < knots.Count - 1; index++)
      {
        if (knots[index] <= u && u < knots[index + 1])
        {
          span = index;
          break;
        }
      }

      var result = new List<SPoint>(cps.Count + 1);
      for (int index = 0; index <= span - p; index++)
      {
        result.Add(cps[index]);
      }

      for (int index = span - p + 1; index <= span; index++)
      {
        double denominator = knots[index + p] - knots[index];
        double alpha = denominator == 0 ? 0 : (u - knots[index]) / denominator;
        result.Add((cps[index - 1] * (1.0 - alpha)) + (cps[index] * alpha));
      }

      for (int index = span; index < cps.Count; index++)
      {
        result.Add(cps[index]);
      }

      cps.Clear();
      cps.AddRange(result);
      knots.Insert(span + 1, u);
    } 
  }
}
