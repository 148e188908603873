/*
 * Wraps an SVG path shape for the editor canvas: it draws the path, reports its bounds, shows drag
 * grips and rewrites the path as grips are dragged or the shape is translated or scaled. A path is
 * edited in one of two modes. When it holds control points, each grip moves one control point and
 * the whole command list is rebuilt from them through CreateFromPoints. Otherwise the commands are
 * made absolute on construction, grips sit on anchors and Bézier controls, and each drag replaces
 * a single command. Drawing turns the commands into an Eto GraphicsPath through
 * AppendCommandToPath, expanding smooth curves, quadratics and elliptical arcs into cubic Béziers,
 * and it can overlay per-command debug marks. Each edit method writes new commands back into the
 * same SPath, reassigns Element and regenerates the grips, so the grips follow the current
 * geometry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

using static Rhino.UI.Internal.TabPanels.SvgEditor.Shapes.SPath;


namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  
  internal class InteractiveSvgPathElement : InteractiveSvgElement, ISvgIsValid
{
    /// <summary>
    /// Distance within which CreateFromPoints treats the last sampled point as landing on the
    /// first, which makes the shape closed.
    /// </summary>
    private const double CloseTolerance = 0.5;

    /// <summary>
    /// Returns the command's end point resolved against the graphics path's current point. Called
    /// before the command is appended, so that is where the previous command ended.
    /// </summary>
    private static SPoint GetFirstPoint(IPathCommand command, GraphicsPath p)
        => command.GetTruePoints(p.CurrentPoint).End;

    public SPath Path => (SPath)Element;
    internal bool IsClosed => Path.IsClosed;

    internal InteractiveSvgPathElement(SPath element) : base(element)
    {
        // Only paths without control points are rewritten, because those are edited command by
        // command and the handle code reads To and End as absolute points. Paths with control
        // points get their commands rebuilt from those points instead.
        if (element.ControlPoints is null || element.ControlPoints.Count == 0)
        {
            var commands = element.Commands;
            if (commands != null && commands.Count > 0)
            {
                var path = element;
                path.Commands = ToAbsoluteCommands(element.Commands);
                Element = path;
            }
        }
        GenerateGrips();
    }

    /// <summary>
    /// Walks the commands while tracking the current point, the start of the subpath and the last
    /// curve control. H and V become LineTo, smooth curves become explicit curves, and every result
    /// is absolute. Example: a relative line (5,0) after a move to (10,10) becomes LineTo (15,10).
    /// </summary>
    private static List<IPathCommand> ToAbsoluteCommands(List<IPathCommand> commands)
    {
        var absolute = new List<IPathCommand>(commands.Count);
        var currentPoint = SPoint.Origin;
        var startPoint = SPoint.Origin;
        var lastControl = SPoint.Empty;

        foreach (var command in commands)
        {
            // Relative coordinates are resolved here against the point reached by the previous
            // command, so the commands must be processed in order.
            var truePoints = command.GetTruePoints(currentPoint);

            switch (command)
            {
                case MoveTo move:
                    absolute.Add(new MoveTo(Positioning.Absolute, truePoints.End));
                    currentPoint = startPoint = truePoints.End;
                    lastControl = SPoint.Empty;
                    break;
                // Horizontal and vertical lines resolve to a full end point, so a plain LineTo
                // carries them.
                case LineTo or HorizontalLineTo or VerticalLineTo:
                    absolute.Add(new LineTo(Positioning.Absolute, truePoints.End));
                    currentPoint = truePoints.End;
                    lastControl = SPoint.Empty;
                    break;
                case CubicBezierCurve:
                    absolute.Add(new CubicBezierCurve(Positioning.Absolute, truePoints.StartControl, truePoints.EndControl, truePoints.End));
                    currentPoint = truePoints.End;
                    lastControl = truePoints.EndControl;
                    break;
                case SmoothCubicBezierCurve:
                {
                    // SVG takes the first control of a smooth cubic as the reflection of the
                    // previous curve's last control through the current point. With no remembered
                    // control, it falls back onto the current point.
                    var control = IsEmpty(lastControl) ? currentPoint : MirrorPoint(currentPoint, lastControl);
                    absolute.Add(new CubicBezierCurve(Positioning.Absolute, control, truePoints.EndControl, truePoints.End));
                    currentPoint = truePoints.End;
                    lastControl = truePoints.EndControl;
                    break;
                }
                case QuadraticBezierCurve:
                    absolute.Add(new QuadraticBezierCurve(Positioning.Absolute, truePoints.MidControl, truePoints.End));
                    currentPoint = truePoints.End;
                    lastControl = truePoints.MidControl;
                    break;
                case SmoothQuadraticBezierCurve:
                {
                    var control = IsEmpty(lastControl) ? currentPoint : MirrorPoint(currentPoint, lastControl);
                    absolute.Add(new QuadraticBezierCurve(Positioning.Absolute, control, truePoints.End));
                    currentPoint = truePoints.End;
                    // The reflected control is stored, not a point read from the command, so a
                    // chain of smooth quadratics keeps reflecting the actual control of the one
                    // before.
                    lastControl = control;
                    break;
                }
                case Arc arc:
                    absolute.Add(new Arc(Positioning.Absolute, arc.XRadius, arc.YRadius, arc.XAxisRotation, arc.LargeArc, arc.Sweep, truePoints.End));
                    currentPoint = truePoints.End;
                    lastControl = SPoint.Empty;
                    break;
                case ClosePath:
                    absolute.Add(new ClosePath(Positioning.Absolute));
                    // After a close, the pen returns to the subpath start, and later relative
                    // commands resolve from there.
                    currentPoint = startPoint;
                    lastControl = SPoint.Empty;
                    break;
                default:
                    absolute.Add(command);
                    lastControl = SPoint.Empty;
                    break;
            }
        }

        return absolute;
    }

    internal override RectangleF GetBoundingBox()
    {
        // Builds a fresh graphics path without a Graphics, so no debug overlay is drawn while
        // measuring.
        return GetGraphicsPath().Bounds;
    }

    /// <summary>
    /// Reflects mirror through start, giving 2·start − mirror. Example: start (10,10) and mirror
    /// (6,8) give a difference of (4,2), so the result is (14,12).
    /// </summary>
    internal static SPoint MirrorPoint(SPoint start, SPoint mirror)
    {
        var xDiff = start.X - mirror.X;
        var yDiff = start.Y - mirror.Y;
        return new SPoint(start.X + xDiff, start.Y + yDiff);
    }

    /// <summary>
    /// A control point counts as absent when either coordinate is NaN.
    /// </summary>
    private static bool IsEmpty(SPoint point)
        => double.IsNaN(point.X) || double.IsNaN(point.Y);

    private static string GetDebugString(IPathCommand command, int count)
    {
        return $"-{count} : {command}";
    }

    private GraphicsPath GetGraphicsPath(Graphics g = null)
    {
        var gPath = new GraphicsPath();
        var path = Path;
        // SVG nonzero maps to winding fill; any other fill rule gets alternate (even-odd) fill.
        gPath.FillMode = path.FillRule == FillRule.NonZero
            ? FillMode.Winding
            : FillMode.Alternate;

        gPath.StartFigure();
        var tempCount = 0;
        // Despite its name, this ref local carries the previous curve's control point from one
        // command to the next, for smooth curves. It is not a position.
        var currentPoint = SPoint.Empty;
        
        path = Path;
        foreach (var c in path.Commands)
        {
            // Overlays are drawn before the command is appended, so the graphics path's current
            // point is still the command's start. Only the first 20 commands are marked.
            if (tempCount < 20)
            {
                RenderDebugInfo(g, gPath, tempCount++);
            }

            AppendCommandToPath(c, gPath, ref currentPoint);
            
            // A new figure after each close keeps the next subpath from being joined onto the
            // closed one.
            if (c is ClosePath)
            {
                gPath.StartFigure();
            }
        }

        return gPath;
    }

    private void RenderDebugInfo(Graphics g, GraphicsPath gPath, int count)
    {
        if (g == null)
        {
            return;
        }

        // Overlays appear only when the Graphics yields a DebugInfo value of true through
        // ControlUtils.TryGetProperty. A missing property or a false value skips them.
        if (!ControlUtils.TryGetProperty<bool>(g, "DebugInfo", out var debugInfo))
        {
            return;
        }

        if (!debugInfo)
        {
            return;
        }
        // count equals the command's index, because GetGraphicsPath calls this once per command,
        // in order, starting at zero.
        GetDebugOverlay(Path.Commands[count])?.Invoke(g, gPath, count);
    }

    internal override void Render(Graphics g, Pen pen, Brush brush, float scale = 1)
    {
        // When debug output is on, this first build already draws the overlays, but beneath the
        // fill and stroke that follow.
        var gPath = GetGraphicsPath(g);

        if (Selected)
        {
            // render path + pad
            float strokeWidth = (float)StrokeWidth + GetRelativeSelectionStroke();
            var cap = GraphicsUtils.GetCap(StrokeLineCap);
            var join = GraphicsUtils.GetJoin(StrokeLineJoin);
            var sPen = SvgStyles.Instance.SvgSelectPen(strokeWidth, cap, join);
            g.DrawPath(sPen, gPath);
        }
        
        // Fill comes before stroke, so the stroke stays fully visible on top of the fill.
        g.FillPath(brush, gPath);
        g.DrawPath(pen, gPath);
        GetGraphicsPath(g);  // Re-run so we get the debug output
    }

    private static void RenderDebugAtPoint(Graphics g, SPoint point, string text)
    {
        // Marks the point with a circle one drawing unit across and a one-unit label beside it.
        // The marks stay that size in canvas units whatever the zoom.
        var textRect = RectangleF.FromCenter((PointF)point, new SizeF(1, 1));
        g.DrawEllipse(SvgStyles.Instance.GetPen(Colors.Black, .2f), textRect);
        g.DrawText(Eto.Drawing.Fonts.Sans(1), Colors.Black, textRect.TopRight, text);
    }
    
    private static void RenderDebugAtBounds(Graphics g, SPath.TruePoints points, string text)
    {
        // The box starts as a unit square at the curve's start and grows by a unit square at each
        // listed point from the second one on. Points equal to SPoint.Empty are skipped.
        var bounds = new RectangleF((float)points.Start.X, (float)points.Start.Y, 1, 1);
       
        var toUnion = new List<SPoint>
        {
            points.MidControl,
            points.StartControl,
            points.EndControl,

            points.End
        };

        for (var i = 1; i < toUnion.Count; ++i)
        {
            var pnt =  toUnion[i];
            if (pnt == SPoint.Empty) continue;
            bounds.Union(new RectangleF((float)pnt.X, (float)pnt.Y, 1, 1));
        }
        g.DrawRectangle(SvgStyles.Instance.GetPen(Color.FromArgb(0, 0, 0, 100), .2f), bounds);
        g.DrawText(Eto.Drawing.Fonts.Sans(1), Colors.Black, bounds.TopRight, text);
    }

    internal override void RenderOverlays(Graphics g, Pen pen, Brush brush, bool multiSelect)
    {
        // Edit overlays show only when this element alone is selected and visible.
        if (!Selected || !Visible || multiSelect)
        {
            return;
        }

        var control = Path.ControlPoints;
        // In control-point mode the dashed polygon through the control points is drawn instead of
        // Bézier handles. The return keeps the handles from being drawn as well.
        if (control != null && control.Count >= 2)
        {
            for (int i = 0; i < control.Count - 1; i++)
            {
                g.DrawLine(SvgStyles.Instance.SvgEditDash, control[i].ToPointF(), control[i + 1].ToPointF());
            }

            // A closed shape also gets the segment from the last control point back to the first.
            if (IsClosed)
            {
                g.DrawLine(SvgStyles.Instance.SvgEditDash, control[control.Count - 1].ToPointF(), control[0].ToPointF());
            }
            return;
        }

        RenderBezierHandles(g);
    }

    /// <summary>
    /// Draws dashed handle lines from each curve end to its control. For a cubic, the start joins
    /// the first control and the end joins the second; for a quadratic, both ends join the single
    /// control. Only the kinds left by ToAbsoluteCommands are handled; any other command leaves the
    /// tracked current point unchanged.
    /// </summary>
    private void RenderBezierHandles(Graphics g)
    {
        var commands = Path.Commands;
        if (commands == null)
        {
            return;
        }

        var currentPoint = SPoint.Origin;
        var startPoint = SPoint.Origin;
        foreach (var command in commands)
        {
            switch (command)
            {
                case MoveTo move:
                    currentPoint = startPoint = move.To;
                    break;
                case LineTo line:
                    currentPoint = line.To;
                    break;
                case CubicBezierCurve bezier:
                    g.DrawLine(SvgStyles.Instance.SvgEditDash, currentPoint.ToPointF(), bezier.StartControl.ToPointF());
                    g.DrawLine(SvgStyles.Instance.SvgEditDash, bezier.End.ToPointF(), bezier.EndControl.ToPointF());
                    currentPoint = bezier.End;
                    break;
                case QuadraticBezierCurve bezier:
                    g.DrawLine(SvgStyles.Instance.SvgEditDash, currentPoint.ToPointF(), bezier.MidControl.ToPointF());
                    g.DrawLine(SvgStyles.Instance.SvgEditDash, bezier.End.ToPointF(), bezier.MidControl.ToPointF());
                    currentPoint = bezier.End;
                    break;
                case Arc arc:
                    currentPoint = arc.End;
                    break;
                case ClosePath:
                    currentPoint = startPoint;
                    break;
            }
        }
    }

    /// <summary>
    /// Replaces one control point with the drag target and rebuilds the whole curve from the full
    /// list. Moving one point can therefore reshape the neighbouring spans too. The from argument
    /// is not used.
    /// </summary>
    private void MoveGrip(int index, PointF from, PointF to)
    {
        var points = Path.ControlPoints;
        if (index < 0 || points == null || index >= points.Count)
        {
            return;
        }

        var updated = new List<SPoint>(points.Count);
        for (var i = 0; i < points.Count; ++i)
        {
            updated.Add(i == index ? new SPoint(to.X, to.Y) : points[i]);
        }

        // A throwaway element is built only for its path. Its commands and control points are
        // copied into the existing SPath, so this element keeps its identity.
        var regenerated = CreateFromPoints(updated, IsClosed).Path;
        var path = Path;
        path.Commands = regenerated.Commands;
        path.ControlPoints = regenerated.ControlPoints;
        Element = path;
        RegenerateGripsPreservingSelection();
    }

    /// <summary>
    /// Edits one command in place. Commands are records, so each with expression yields a changed
    /// copy. Moving an anchor moves only that command's end point; the handles of neighbouring
    /// curves stay where they are.
    /// </summary>
    private void MoveBezierGrip(int index, PointKind kind, PointF to)
    {
        var path = Path;
        var commands = path.Commands;
        if (commands == null || index < 0 || index >= commands.Count)
        {
            return;
        }

        var updated = commands.ToList();
        var point = new SPoint(to.X, to.Y);

        // kind chooses which point of a curve moves, and any kind other than a control moves the
        // end point. Command types without grips are left as they are.
        updated[index] = updated[index] switch
        {
            MoveTo move => move with { To = point },
            LineTo line => line with { To = point },
            CubicBezierCurve bezier => kind switch
            {
                PointKind.StartControl => bezier with { StartControl = point },
                PointKind.EndControl => bezier with { EndControl = point },
                _ => bezier with { End = point },
            },
            QuadraticBezierCurve quad => kind switch
            {
                PointKind.MidControl => quad with { MidControl = point },
                _ => quad with { End = point },
            },
            Arc arc => arc with { End = point },
            _ => updated[index],
        };

        path.Commands = updated;
        Element = path;
        RegenerateGripsPreservingSelection();
    }

    /// <summary>
    /// Carries grip selection over by index, but only when the grip count is unchanged. Edits here
    /// keep the number and kind of points, so index i still names the same point.
    /// </summary>
    private void RegenerateGripsPreservingSelection()
    {
        var oldGrips = Grips;
        Grips = GenerateGrips();
        var newGrips = Grips;
        // If the count differs, the new grips keep the unselected state they were created with.
        if (newGrips.Count == oldGrips.Count)
        {
            for (var i = 0; i < newGrips.Count; ++i)
            {
                newGrips[i].Selected = oldGrips[i].Selected;
            }
        }
    }

    /// <summary>
    /// Every command shifts by the same offset through its own Translate. Control points shift as
    /// well, so a later control-point drag rebuilds the curve from the moved positions. Grips are
    /// rebuilt without keeping their selection.
    /// </summary>
    internal override void Translate(PointF from, PointF to)
    {
        var dx = to.X - from.X;
        var dy = to.Y - from.Y;

        var path = Path;
        var commands = new List<IPathCommand>(Path.Commands.Count);
        foreach (var command in Path.Commands)
        {
            commands.Add(command.Translate(dx, dy));
        }

        var control = Path.ControlPoints;
        if (control != null)
        {
            var translated = new List<SPoint>(control.Count);
            foreach (var point in control)
            {
                translated.Add(new SPoint(point.X + dx, point.Y + dy));
            }
            path.ControlPoints = translated;
        }

        path.Commands = commands;
        Element = path;
        Grips = GenerateGrips();
    }

    /// <summary>
    /// Scales uniformly about origin. Only the widths are compared, so the height of newSize is
    /// ignored and the aspect ratio is kept. Under float division, an old width of zero gives an
    /// infinite or NaN factor.
    /// </summary>
    internal override void Scale(PointF origin, Size oldSize, Size newSize)
    {
        float scale = (float)newSize.Width / (float)oldSize.Width;
        var path = Path;
        var commands = new List<IPathCommand>(Path.Commands.Count);
        foreach (var command in Path.Commands)
        {
            // Each command is moved so that origin sits at zero, scaled, then moved back. Example:
            // origin (10,10), a point at (20,10) and widths 100→200 give a scale of 2, so the
            // point goes to (30,10).
            var scaled = command.Translate(-origin.X, -origin.Y).Scale(scale).Translate(origin.X, origin.Y);
            commands.Add(scaled);
        }
        var control = Path.ControlPoints;
        if (control != null)
        {
            var scaled = new List<SPoint>(control.Count);
            foreach (var point in control)
            {
                // Control points go through the same mapping, so the two representations of the
                // shape stay in step.
                scaled.Add(new SPoint((point.X - origin.X) * scale + origin.X, (point.Y - origin.Y) * scale + origin.Y));
            }
            path.ControlPoints = scaled;
        }

        path.Commands = commands;
        Element = path;
        Grips = GenerateGrips();
    }

    /// <summary>
    /// With control points there is one grip per control point; without them the grips come from
    /// the Bézier commands.
    /// </summary>
    internal override List<InteractiveSvgGrip> GenerateGrips()
    {
        var control = Path.ControlPoints;
        if (control == null || control.Count == 0)
        {
            return GenerateBezierGrips();
        }

        var grips = new List<InteractiveSvgGrip>(control.Count);
        for (var i = 0; i < control.Count; i++)
        {
            var point = control[i];
            // The copy is needed because the lambda would otherwise capture the single loop
            // variable i and see its final value.
            var index = i;
            grips.Add(new InteractiveSvgGrip(new PointF((float)point.X, (float)point.Y), this, (from, to,mods) =>
            {
                MoveGrip(index, from, to);
            }, SvgGripSelectState.UnSelected)); 
        }

        return grips;
    }

    /// <summary>
    /// Grips follow command order. A cubic gives its start control, end control and end anchor; a
    /// quadratic gives its control and end. Close commands and the kinds that ToAbsoluteCommands
    /// removes get no grip.
    /// </summary>
    private List<InteractiveSvgGrip> GenerateBezierGrips()
    {
        var commands = Path.Commands;
        if (commands == null)
        {
            return new List<InteractiveSvgGrip>();
        }

        var grips = new List<InteractiveSvgGrip>();
        for (var i = 0; i < commands.Count; i++)
        {
            var index = i;
            switch (commands[i])
            {
                case MoveTo move:
                    grips.Add(BezierGrip(move.To, index, PointKind.Anchor));
                    break;
                case LineTo line:
                    grips.Add(BezierGrip(line.To, index, PointKind.Anchor));
                    break;
                case CubicBezierCurve bezier:
                    grips.Add(BezierGrip(bezier.StartControl, index, PointKind.StartControl));
                    grips.Add(BezierGrip(bezier.EndControl, index, PointKind.EndControl));
                    grips.Add(BezierGrip(bezier.End, index, PointKind.Anchor));
                    break;
                case QuadraticBezierCurve bezier:
                    grips.Add(BezierGrip(bezier.MidControl, index, PointKind.MidControl));
                    grips.Add(BezierGrip(bezier.End, index, PointKind.Anchor));
                    break;
                case Arc arc:
                    grips.Add(BezierGrip(arc.End, index, PointKind.Anchor));
                    break;
            }
        }

        return grips;
    }

    /// <summary>
    /// The drag handler uses only the target position, so the point jumps to where the pointer is
    /// rather than moving by the drag offset.
    /// </summary>
    private InteractiveSvgGrip BezierGrip(SPoint point, int index, PointKind kind)
        => new(point.ToPointF(), this, (from, to, mods) =>
        {
            MoveBezierGrip(index, kind, to);
        }, SvgGripSelectState.UnSelected);

    /// <summary>
    /// Decides whether sampled points form a closed loop and drops the duplicate closing point.
    /// Example: (0,0),(10,0),(10,10),(0,0) is closed, with three control points. Fewer than three
    /// points are never treated as closed.
    /// </summary>
    public static InteractiveSvgPathElement CreateFromPoints(List<SPoint> points)
    {
        bool closed = points.Count >= 3 &&
                      points[points.Count - 1].Equals(points[0], CloseTolerance);

        var control = closed
            ? points.GetRange(0, points.Count - 1)
            : new List<SPoint>(points);

        return CreateFromPoints(control, closed);
    }

    /// <summary>
    /// The path keeps its own copy of the control points, so later changes to the caller's list do
    /// not reach it. Fewer than two points, or no spans, gives a path holding only control points.
    /// </summary>
    public static InteractiveSvgPathElement CreateFromPoints(List<SPoint> control, bool closed)
    {
        var path = new SPath
        {
            ControlPoints = new List<SPoint>(control)
        };

        if (control.Count < 2)
        {
            return new InteractiveSvgPathElement(path);
        }

        var spans = ControlPointCurve.ToBeziers(control, closed);
        if (spans.Count == 0)
        {
            return new InteractiveSvgPathElement(path);
        }

        // The move goes to the first span's start. Each span then adds only its later points,
        // because a path command starts at the current point.
        var commands = new List<IPathCommand>(spans.Count + 2)
        {
            new MoveTo(Positioning.Absolute, spans[0].Points[0])
        };
        foreach (var span in spans)
        {
            var p = span.Points;
            switch (span.Type)
            {
                case ControlPointCurve.SpanType.Line:
                    commands.Add(new LineTo(Positioning.Absolute, p[1]));
                    break;
                case ControlPointCurve.SpanType.Quadratic:
                    // Raises a quadratic to a cubic by placing each cubic control two thirds of
                    // the way from its end toward the quadratic control. Example: p0 (0,0), p1
                    // (3,3) and p2 (6,0) give controls (2,2) and (4,2).
                    var qp1 = p[0] + (p[1] - p[0]) * (2.0 / 3.0);
                    var qp2 = p[2] + (p[1] - p[2]) * (2.0 / 3.0);
                    commands.Add(new CubicBezierCurve(Positioning.Absolute, qp1, qp2, p[2]));
                    break;
                default:
                    commands.Add(new CubicBezierCurve(Positioning.Absolute, p[1], p[2], p[3]));
                    break;
            }
        }

        if (closed)
        {
            // The close command draws the final edge back to the start, so no closing span is
            // needed.
            commands.Add(new ClosePath());
        }

        path.Commands = commands;
        return new InteractiveSvgPathElement(path);
    }

    /// <summary>
    /// Appends one command to the graphics path, taking the path's current point as the command's
    /// start. It sets previousControl for any smooth curve that follows, and clears it after
    /// anything that is not a curve.
    /// </summary>
    private static void AppendCommandToPath(IPathCommand command, GraphicsPath p, ref SPoint previousControl)
    {
        var points = command.GetTruePoints(p.CurrentPoint);
        var start = points.Start;
        switch (command)
        {
            case MoveTo move:
                p.MoveTo(points.End);
                previousControl = SPoint.Empty;
                break;
            case LineTo or HorizontalLineTo or VerticalLineTo:
                p.LineTo(points.End);
                previousControl = SPoint.Empty;
                break;
            case ClosePath:
                p.CloseFigure();
                previousControl = SPoint.Empty;
                break;
            case CubicBezierCurve bezier:
                p.AddBezier(start, points.StartControl, points.EndControl, points.End);
                previousControl = points.EndControl;
                break;
            case SmoothCubicBezierCurve smooth:
            {
                var control = IsEmpty(previousControl) ? start : MirrorPoint(start, previousControl);
                p.AddBezier(start, control, points.EndControl, points.End);
                previousControl = points.EndControl;
                break;
            }
            case QuadraticBezierCurve quad:
            {
                var mid = points.MidControl;
                // Same two-thirds degree elevation as in CreateFromPoints, because the graphics
                // path is drawn with cubic curves here.
                var c1 = start + (mid - start) * (2.0 / 3.0);
                var c2 = points.End + (mid - points.End) * (2.0 / 3.0);
                p.AddBezier(start, c1, c2, points.End);
                previousControl = mid;
                break;
            }
            case SmoothQuadraticBezierCurve smooth:
            {
                var control = IsEmpty(previousControl) ? start : MirrorPoint(start, previousControl);
                // The reflected control is raised to cubic form like a normal quadratic and stored
                // for the next smooth quadratic.
                var c1 = start + (control - start) * (2.0 / 3.0);
                var c2 = points.End + (control - points.End) * (2.0 / 3.0);
                p.AddBezier(start, c1, c2, points.End);
                previousControl = control;
                break;
            }
            case Arc arc:
                AppendArc(p, start, arc, points.End);
                previousControl = SPoint.Empty;
                break;
        }
    }

    /// <summary>
    /// The graphics path takes no rotated elliptical arc, so the arc is added as cubics of at most
    /// a quarter turn each, from its centre form as the SVG rules give it. Equal end points draw
    /// nothing, a zero radius draws a line, and radii too small to reach the end grow to fit.
    /// </summary>
    private static void AppendArc(GraphicsPath p, SPoint start, Arc arc, SPoint end)
    {
        var rx = Math.Abs(arc.XRadius);
        var ry = Math.Abs(arc.YRadius);
        // Equal end points end the arc before the radius test, so not even a line is drawn.
        if (start == end)
            return;
        if (rx == 0 || ry == 0)
        {
            p.LineTo(end);
            return;
        }
        var phi = arc.XAxisRotation * Math.PI / 180.0;
        var cos = Math.Cos(phi);
        var sin = Math.Sin(phi);
        // These steps transform the half chord into the ellipse's unrotated frame, giving (x1,
        // y1), as in the SVG arc conversion.
        var half = (start - end) / 2;
        var x1 = cos * half.X + sin * half.Y;
        var y1 = -sin * half.X + cos * half.Y;
        // lambda above 1 means the radii cannot span the chord, so both are scaled by √lambda
        // until the end point lies exactly on the ellipse. Example: lambda 4 doubles both radii.
        var lambda = x1 * x1 / (rx * rx) + y1 * y1 / (ry * ry);
        if (lambda > 1)
        {
            rx *= Math.Sqrt(lambda);
            ry *= Math.Sqrt(lambda);
        }
        // The clamp at zero absorbs small negative rounding, which arises mainly after radius
        // scaling, when the exact value is zero and the centre sits at the chord's midpoint.
        var root = Math.Sqrt(Math.Max(0, (rx * rx * ry * ry - rx * rx * y1 * y1 - ry * ry * x1 * x1) / (rx * rx * y1 * y1 + ry * ry * x1 * x1)));
        // The sign picks which of the two possible centres is used, so that the large-arc and
        // sweep flags select the requested arc.
        if (arc.LargeArc == arc.Sweep)
            root = -root;
        var cx1 = root * rx * y1 / ry;
        var cy1 = -root * ry * x1 / rx;
        var center = new SPoint(cos * cx1 - sin * cy1, sin * cx1 + cos * cy1) + (start + end) / 2;
        // theta is the start angle on the unit-circle form of the ellipse, and delta is the angle
        // swept to the end.
        var theta = Math.Atan2((y1 - cy1) / ry, (x1 - cx1) / rx);
        var delta = Math.Atan2((-y1 - cy1) / ry, (-x1 - cx1) / rx) - theta;
        // delta is forced positive for sweep and negative otherwise, adding or removing one full
        // turn, so the arc runs in the direction the sweep flag asks for.
        if (arc.Sweep && delta < 0)
            delta += 2 * Math.PI;
        else if (!arc.Sweep && delta > 0)
            delta -= 2 * Math.PI;

        // At gives the point on the rotated ellipse at angle a, and Tangent gives its derivative,
        // which scales the Bézier handles.
        SPoint At(double a) => center + new SPoint(rx * Math.Cos(a) * cos - ry * Math.Sin(a) * sin, rx * Math.Cos(a) * sin + ry * Math.Sin(a) * cos);
        SPoint Tangent(double a) => new(-rx * Math.Sin(a) * cos - ry * Math.Cos(a) * sin, -rx * Math.Sin(a) * sin + ry * Math.Cos(a) * cos);
        // Each cubic covers at most a quarter turn. The small epsilon stops an exact quarter
        // multiple from gaining an extra segment through rounding. Example: delta π gives 2
        // segments.
        var segments = Math.Max(1, (int)Math.Ceiling(Math.Abs(delta) / (Math.PI / 2) - 1e-9));
        var step = delta / segments;
        // Handle length for each cubic: 4/3 tan(step/4), about 0.552 of the radius for a quarter turn.
        var handle = 4.0 / 3.0 * Math.Tan(step / 4);
        for (var i = 0; i < segments; i++)
        {
            var a0 = theta + i * step;
            var a1 = a0 + step;
            // The last segment ends exactly on the given end point, so trigonometric rounding
            // cannot leave a gap before the next command.
            p.AddBezier(At(a0), At(a0) + Tangent(a0) * handle, At(a1) - Tangent(a1) * handle, i == segments - 1 ? end : At(a1));
        }
    }
    
    /// <summary>
    /// Chooses a debug mark for each command type: points and lines mark their end with a circle,
    /// curves get a box around their points, and anything else draws nothing.
    /// </summary>
    private static Action<Graphics, GraphicsPath, int> GetDebugOverlay(IPathCommand command)
    {
        return command switch
        {
            MoveTo move => (g, p, c) => RenderDebugAtPoint(g, GetFirstPoint(move, p), GetDebugString(move, c)),
            LineTo line => (g, p, c) => RenderDebugAtPoint(g, GetFirstPoint(line, p), GetDebugString(line, c)),
            HorizontalLineTo hLine => (g, p, c) => RenderDebugAtPoint(g, GetFirstPoint(hLine, p), GetDebugString(hLine, c)),
            VerticalLineTo vLine => (g, p, c) => RenderDebugAtPoint(g, GetFirstPoint(vLine, p), GetDebugString(vLine, c)),
            ClosePath => (g, p, c) => {},
            CubicBezierCurve cBezier => (g, p, c) => RenderDebugAtBounds(g, cBezier.GetTruePoints(p.CurrentPoint), GetDebugString(cBezier, c)),
            SmoothCubicBezierCurve cBezier => (g, p, c) => RenderDebugAtBounds(g, cBezier.GetTruePoints(p.CurrentPoint), GetDebugString(cBezier, c)),
            QuadraticBezierCurve qBezier => (g, p, c) => RenderDebugAtBounds(g, qBezier.GetTruePoints(p.CurrentPoint), GetDebugString(qBezier, c)),
            _ => (g, p, c) => {},
        };
    }

    /// <summary>
    /// Valid only with more than one command, so a lone move, which draws nothing, does not count.
    /// </summary>
    public bool IsValid() => Path.Commands.Count > 1;

    public override string ToString()
    {
        return "InteractivePath";
    }

    /// <summary>
    /// Which point of a command a Bézier grip moves. Anchor stands for the command's end point.
    /// </summary>
    private enum PointKind
    {
        Anchor,
        StartControl,
        EndControl,
        MidControl,
    }
}
}
