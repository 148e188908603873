/*
 * Models an SVG path element as a struct that holds an ordered list of path commands alongside the
 * shared fill, stroke and transform attributes. Each command type parses its own piece of path
 * text through regexes and the shared HandleImplicit loop. Each command can scale, translate,
 * write itself back as path syntax, and resolve into absolute TruePoints. Text that does not parse
 * becomes UnknownCommand entries rather than exceptions. Resolving a whole path needs each
 * command's GetTruePoints fed the end point of the command before it, so command order matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Helpers;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

internal partial struct SPath : ISvgElement, IEquatable<SPath>
{
    /// <summary>
    /// Builds a pattern for one x,y pair whose group names are the tag plus x or y, so tag "sc"
    /// gives groups scx and scy and an empty tag gives x and y. The two numbers may be split by
    /// whitespace, a comma or both. Each number takes an optional leading minus, digits and an
    /// optional decimal point, so "-1.5, 2" and ".5 3" both match.
    /// </summary>
    private static string PointCapture(string tag) => $"(?<{tag}x>-?[\\d]*\\.?[\\d]+)\\s*,?\\s*(?<{tag}y>-?[\\d]*\\.?[\\d]+)";
    /// <summary>
    /// The plain pair with groups x and y, which MoveTo and LineTo read.
    /// </summary>
    private static string PointPattern { get; } = PointCapture(string.Empty);
    /// <summary>
    /// A bare number with no named groups; HorizontalLineTo and VerticalLineTo read the whole match
    /// text.
    /// </summary>
    private const string DoublePattern = @"-?[\d]*\.?[\d]+";
    /// <summary>
    /// Matches any single letter; HandleImplicit deletes every match before it scans for operands.
    /// </summary>
    private const string CommandKeyPattern = "[a-zA-Z]";

    /// <summary>
    /// Three pairs in the order a cubic command writes them: start control (scx/scy), end control
    /// (ecx/ecy), then end point (x/y).
    /// </summary>
    private static string CubicPattern { get; } = $"{PointCapture("sc")}[, ]*{PointCapture("ec")}[, ]*{PointCapture("")}";
    /// <summary>
    /// One control pair named scx/scy, which SmoothCubicBezierCurve stores as its end control,
    /// followed by the end point.
    /// </summary>
    private static string CubicSmoothPattern { get; } = $"[ ]?{PointCapture("sc")}[, ]?{PointCapture("")}";
    /// <summary>
    /// Control pair as cx/cy, then end point as x/y.
    /// </summary>
    private static string QuadraticPattern { get; } = $@"[ ]?{PointCapture("c")}[, ]*{PointCapture("")}";
    private static string QuadraticSmoothPattern { get; } = $"[ ]?{PointCapture("")}";
    /// <summary>
    /// Radii as rx/ry, rotation as r, the two flags as a single 0 or 1 in laf and sf, then the end
    /// point as x/y. For example, " 10 20 0 1 0 50,60" gives rx 10, ry 20, r 0, laf 1, sf 0, x 50,
    /// y 60.
    /// </summary>
    private static string ArcPattern { get; } = $@"[ ]?{PointCapture("r")}[, ]*(?<r>-?[\d]*\.?[\d]+)[, ]*(?<laf>0|1)[, ]*(?<sf>0|1)[, ]*{PointCapture("")}";

    /// <summary>
    /// Used with the invariant culture, so '.' is the decimal point and a leading sign and
    /// surrounding whitespace are accepted.
    /// </summary>
    private static NumberStyles NumberStyle { get; } = NumberStyles.Number;

    /// <summary>
    /// A command's geometry resolved to absolute coordinates in five fixed slots. Slots the command
    /// does not use hold SPoint.Empty, or default for UnknownCommand.
    /// </summary>
    public record struct TruePoints(SPoint Start, SPoint StartControl, SPoint MidControl, SPoint EndControl, SPoint End) : IEnumerable<SPoint>
    {
        /// <summary>
        /// Builds a new list on each access; enumeration yields all five slots, placeholders
        /// included, in the order Start, StartControl, MidControl, EndControl, End.
        /// </summary>
        public IReadOnlyList<SPoint> Points => new List<SPoint> { Start, StartControl, MidControl, EndControl, End };
        public IEnumerator GetEnumerator() => Points.GetEnumerator();

        /// <summary>
        /// The generic enumerator walks the same five-slot list as the non-generic one.
        /// </summary>
        IEnumerator<SPoint> IEnumerable<SPoint>.GetEnumerator() => Points.GetEnumerator();
    }

    /// <summary>
    /// Wraps the whole raw text in one UnknownCommand; this is the fallback result of a failed
    /// parse.
    /// </summary>
    private static List<IPathCommand> Unknowns(string data) => [Unknown(data)];
    private static IPathCommand Unknown(string data) => new UnknownCommand(data);

    /// <summary>
    /// An upper-case first character gives Absolute; anything else gives Relative, so the text must
    /// begin with the command letter itself. " L 1,2", with a leading space, comes out Relative.
    /// Null or empty text gives Unknown.
    /// </summary>
    private static Positioning GetPositioning(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            return Positioning.Unknown;
        }

        return char.IsUpper(data.FirstOrDefault()) ? Positioning.Absolute : Positioning.Relative;
    }

    /// <summary>
    /// Reads the named group and parses it with the invariant culture. A group that took no part in
    /// the match has an empty value, which fails both attempts. On false, value is 0. Any exception
    /// is caught and reported as false.
    /// </summary>
    internal static bool TryGetValue(GroupCollection groups, string key, out double value)
    {
        value = default;

        try
        {
            var group = groups[key]; if (group is null) { return false; }

            if (!double.TryParse(group?.Value, NumberStyle, CultureInfo.InvariantCulture, out value))
            {
                // Retry with every minus removed, so a value that fails only because of its minus
                // signs comes back unsigned.
                return double.TryParse(group?.Value.Replace("-", string.Empty) ?? string.Empty, NumberStyle, CultureInfo.InvariantCulture, out value);
            }

            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Shared loop behind every multi-operand TryParse. Every non-overlapping match, left to right,
    /// becomes one command, so repeated operand sets after one letter repeat the command: "L 10,20
    /// 30,40" gives two LineTo. Text between matches is skipped. The parser lambdas capture their
    /// caller's original text, letter included, for positioning and for Unknown.
    /// </summary>
    private static bool HandleImplicit(string data, out List<IPathCommand> commands, string pattern, Func<Match, IPathCommand> parser)
    {
        // Preset so the null or empty case below hands back a single UnknownCommand.
        commands = Unknowns(data);

        if (string.IsNullOrEmpty(data))
        {
            return false;
        }

        // Only this local copy loses its letters; the callers' lambdas still see the letter and
        // use it for GetPositioning.
        data = Regex.Replace(data, CommandKeyPattern, string.Empty);

        // From here on, a text with no matches leaves commands as an empty list rather than an
        // Unknown entry.
        commands = [];

        foreach (Match match in Regex.Matches(data, pattern).Cast<Match>())
        {
            var command = parser(match);
            commands.Add(command);
        }

        // True only if at least one command was produced and none of them is an UnknownCommand;
        // any partial failure fails the whole parse.
        return !commands.Any(c => c is UnknownCommand) && commands.Count > 0;
    }


    public string Name => "path";

    /// <summary>
    /// Set from SvgElementIds.NewId() by the parameterless constructor. default(SPath) skips
    /// constructors, so it has id 0, and its reference-typed properties, Commands included, are
    /// null.
    /// </summary>
    public int UniqueId { readonly get; set; }
    public FillRule FillRule { readonly get; set; } = FillRule.NonZero;
    public string Id { readonly get; set; } = string.Empty;
    public ISFill Fill { readonly get; set; } = SvgDefaults.Fill;
    public ISFill FillDark { readonly get; set; } = SvgDefaults.FillDark;
    public ISFill Stroke { readonly get; set; } = SvgDefaults.Stroke;
    public ISFill StrokeDark { readonly get; set; } = SvgDefaults.StrokeDark;
    public StrokeLineCap StrokeLineCap { readonly get; set; } = SvgDefaults.StrokeLineCap;
    public StrokeLineJoin StrokeLineJoin { readonly get; set; } = SvgDefaults.StrokeLineJoin;
    public NumericValue StrokeWidth { readonly get; set; } = SvgDefaults.StrokeWidth;
    public List<UnknownAttribute> UnknownAttributes { readonly get; set; } = [];


    /// <summary>
    /// In document order. Each relative command's offsets apply to the end point of the command
    /// before it.
    /// </summary>
    internal List<IPathCommand> Commands { readonly get; set; } = [];
    /// <summary>
    /// Starts as null; nothing in this struct assigns it.
    /// </summary>
    internal List<SPoint>? ControlPoints { readonly get; set; } = null;

    public List<ISvgTransform> Transforms { readonly get; set; } = [];

    /// <summary>
    /// Only the last command counts; a ClosePath followed by further commands does not. Null
    /// Commands gives false.
    /// </summary>
    public readonly bool IsClosed => this.Commands?.LastOrDefault() is ClosePath;

    /// <summary>
    /// Chains to this(), so this constructor also draws a fresh UniqueId and gets the property
    /// defaults; the array is copied into a new list.
    /// </summary>
    internal SPath(params IPathCommand[] commands) : this()
        => this.Commands = commands.ToList();

    public SPath()
    {
        UniqueId = SvgElementIds.NewId();
    }

    /// <summary>
    /// Compares the shared attributes through ISvgHelpers.Equals first, and compares command lists
    /// with ArrayHelper.Compare only if those match.
    /// </summary>
    public readonly bool Equals(SPath other)
    {
        if (!ISvgHelpers.Equals(this, other)) { return false; }

        if (!ArrayHelper.Compare(Commands, other.Commands)) { return false; }

        return true;
    }

    public override bool Equals(object? obj) => obj is SPath other && Equals(other);


    public override int GetHashCode()
    {
        // Order-sensitive fold seeded with 17: each step is hash * 31 + command hash, unchecked so
        // overflow wraps. For command hashes 1 then 2: 17*31+1 = 528, then 528*31+2 = 16370.
        var commands = this.Commands.Aggregate(17, (hash, p) => unchecked(hash * 31 + p.GetHashCode()));
        // Combines the attribute hash and the command hash through a value tuple.
        return (ISvgHelpers.GetHashCode(this), commands).GetHashCode();
    }

    public override string ToString()
    {
        // For example, "Path c:3" for three commands; a null list counts as 0.
        return $"Path c:{this.Commands?.Count ?? 0}";
    }
}

//
// SPath - Commands
//
internal partial struct SPath
{
    /// <summary>
    /// Contract for one path segment: Key is its letter, TryParse turns text into one or more
    /// commands, Scale and Translate return new commands, and GetTruePoints needs the current
    /// point.
    /// </summary>
    internal interface IPathCommand
    {
        string Key { get; }
        Positioning Position { get; set; }

        /// <summary>
        /// The result depends only on the text, not on the receiver's fields, so any instance, even
        /// a default one, can parse.
        /// </summary>
        bool TryParse(string data, out List<IPathCommand> commands);

        IPathCommand Scale(double factor);
        IPathCommand Translate(float xTranslation, float yTranslation);
        TruePoints GetTruePoints(SPoint startPoint);

        string ToSvgString();
    }

    /// <summary>
    /// Holds path text that no command could parse, so the text is kept in the command list.
    /// </summary>
    internal record struct UnknownCommand(string Data) : IPathCommand
    {
        public readonly string Key => "U";
        public Positioning Position { readonly get; set; } = Positioning.Unknown;

        /// <summary>
        /// Fails only for null. Any other string, empty included, is wrapped and accepted.
        /// </summary>
        public readonly bool TryParse(string data, out List<IPathCommand> commands)
        {
            commands = Unknowns(data); if (data is null) { return false; }

            commands = Unknowns(data);

            return true;
        }

        /// <summary>
        /// All five slots are default; the current point is not passed through.
        /// </summary>
        public readonly TruePoints GetTruePoints(SPoint startPoint) => default;

        /// <summary>
        /// Scale and Translate ignore their arguments and return a copy of the same text.
        /// </summary>
        public readonly IPathCommand Scale(double factor) => new UnknownCommand(this.Data);
        public readonly IPathCommand Translate(float xTranslation, float yTranslation) => new UnknownCommand(this.Data);

        public override string ToString() => ToSvgString();
        /// <summary>
        /// Writes the raw text after a "? : " marker.
        /// </summary>
        public readonly string ToSvgString() => $"? : {this.Data}";
    }

    internal record struct MoveTo(Positioning Position, SPoint To) : IPathCommand
    {
        public readonly string Key => "M";
        public readonly bool TryParse(string data, out List<IPathCommand> commands)
        {
            // Each x,y pair becomes its own MoveTo, and all of them take the positioning of the
            // leading letter: "m 1,2 3,4" gives two relative MoveTo.
            return HandleImplicit(data, out commands, PointPattern, new(match =>
            {
                // Groups.Count counts the pattern's groups, whether or not they matched; missing
                // values are caught by TryGetValue.
                if (match.Groups.Count >= 2)
                {
                    if (TryGetValue(match.Groups, "x", out var x))
                    {
                        if (TryGetValue(match.Groups, "y", out var y))
                        {
                            return new MoveTo(GetPositioning(data), new(x, y));
                        }
                        return Unknown(data);
                    }
                    return Unknown(data);
                }
                return Unknown(data);
            }));
        }

        public readonly IPathCommand Scale(double scale) => new MoveTo(this.Position, new(this.To.X * scale, this.To.Y * scale));
        /// <summary>
        /// Unlike the other coordinate commands, this one shifts its point even when Relative.
        /// </summary>
        public readonly IPathCommand Translate(float xTranslation, float yTranslation) => new MoveTo(this.Position, new(this.To.X + xTranslation, this.To.Y + yTranslation));
        /// <summary>
        /// A relative target is an offset from the current point: m 5,-2 from (10,10) ends at
        /// (15,8). Start holds the current point and the control slots stay Empty.
        /// </summary>
        public readonly TruePoints GetTruePoints(SPoint relativePoint)
        {
            var to = this.To;

            if (this.Position == Positioning.Relative)
            {
                to += relativePoint;
            }

            return new(relativePoint, SPoint.Empty, SPoint.Empty, SPoint.Empty, to);
        }

        public override string ToString() => ToSvgString();
        /// <summary>
        /// Absolute writes "M", and Relative or Unknown writes "m". Coordinates use two decimals in
        /// the invariant culture: Absolute (3, 4.5) gives "M 3.00,4.50".
        /// </summary>
        public string ToSvgString() => FormattableString.Invariant($"{(Position == Positioning.Absolute ? Key : Key.ToLowerInvariant())} {To.X:0.00},{To.Y:0.00}");
    }

    internal record struct LineTo(Positioning Position, SPoint To) : IPathCommand
    {
        public readonly string Key => "L";
        public readonly bool TryParse(string data, out List<IPathCommand> commands)
        {
            return HandleImplicit(data, out commands, PointPattern, new(match =>
            {
                if (match.Groups.Count >= 2)
                {
                    if (TryGetValue(match.Groups, "x", out var x))
                    {
                        if (TryGetValue(match.Groups, "y", out var y))
                        {
                            return new LineTo(GetPositioning(data), new(x, y));
                        }
                        return Unknown(data);
                    }
                    return Unknown(data);
                }
                return Unknown(data);
            }));
        }

        public readonly IPathCommand Scale(double scale) => new LineTo(this.Position, new(this.To.X * scale, this.To.Y * scale));
        /// <summary>
        /// A relative command is returned unchanged, since its offsets move with the point before
        /// it; only absolute targets are shifted.
        /// </summary>
        public readonly IPathCommand Translate(float xTranslation, float yTranslation) => this.Position == Positioning.Relative ? this : new LineTo(this.Position, new(this.To.X + xTranslation, this.To.Y + yTranslation));
        public readonly TruePoints GetTruePoints(SPoint relativePoint)
        {
            var to = this.To;

            if (this.Position == Positioning.Relative)
            {
                to += relativePoint;
            }

            // Same layout as MoveTo: Start is the current point and End is the resolved target.
            return new(relativePoint, SPoint.Empty, SPoint.Empty, SPoint.Empty, to);
        }

        public override string ToString() => ToSvgString();
        public string ToSvgString() => FormattableString.Invariant($"{(Position == Positioning.Absolute ? Key : Key.ToLowerInvariant())} {To.X:0.00},{To.Y:0.00}");
    }

    internal record struct HorizontalLineTo(Positioning Position, double X) : IPathCommand
    {
        public readonly string Key => "H";
        public readonly bool TryParse(string data, out List<IPathCommand> commands)
        {
            // DoublePattern has no groups, so Captures[0] is the whole number; "H 10 20" gives two
            // HorizontalLineTo.
            return HandleImplicit(data, out commands, DoublePattern, new(match =>
            {
                if (match.Groups.Count >= 1)
                {
                    if (double.TryParse(match.Captures[0].Value, NumberStyle, CultureInfo.InvariantCulture, out var x))
                    {
                        return new HorizontalLineTo(GetPositioning(data), x);
                    }
                    return Unknown(data);
                }
                return Unknown(data);
            }));
        }

        public readonly IPathCommand Scale(double scale) => new HorizontalLineTo(this.Position, this.X * scale);
        /// <summary>
        /// Only X shifts; yTranslation is unused, because the segment takes its Y from the current
        /// point.
        /// </summary>
        public readonly IPathCommand Translate(float xTranslation, float yTranslation) => this.Position == Positioning.Relative ? this : new HorizontalLineTo(this.Position, this.X + xTranslation);
        public readonly TruePoints GetTruePoints(SPoint relativePoint)
        {
            // Y always comes from the current point, and relative mode adds the current X: h 5 at
            // (10,3) ends at (15,3).
            var point = new SPoint(this.X, relativePoint.Y);
            if (this.Position == Positioning.Relative) { point.X += relativePoint.X; }
            return new(relativePoint, SPoint.Empty, SPoint.Empty, SPoint.Empty, point);
        }

        public override string ToString() => ToSvgString();
        public string ToSvgString() => FormattableString.Invariant($"{(Position == Positioning.Absolute ? Key : Key.ToLowerInvariant())} {X:0.00}");
    }

    internal record struct VerticalLineTo(Positioning Position, double Y) : IPathCommand
    {
        public readonly string Key => "V";
        public readonly bool TryParse(string data, out List<IPathCommand> commands)
        {
            return HandleImplicit(data, out commands, DoublePattern, new(match =>
            {
                if (match.Groups.Count >= 1)
                {
                    if (double.TryParse(match.Captures[0].Value, NumberStyle, CultureInfo.InvariantCulture, out var y))
                    {
                        return new VerticalLineTo(GetPositioning(data), y);
                    }
                    return Unknown(data);
                }
                return Unknown(data);
            }));
        }

        public readonly IPathCommand Scale(double scale) => new VerticalLineTo(this.Position, this.Y * scale);
        /// <summary>
        /// Only Y shifts; xTranslation is unused, because the segment takes its X from the current
        /// point.
        /// </summary>
        public readonly IPathCommand Translate(float xTranslation, float yTranslation) => this.Position == Positioning.Relative ? this : new VerticalLineTo(this.Position, this.Y + yTranslation);
        public readonly TruePoints GetTruePoints(SPoint relativePoint)
        {
            // X always comes from the current point, and relative mode adds the current Y: v -2 at
            // (4,6) ends at (4,4).
            var point = new SPoint(relativePoint.X, this.Y);
            if (this.Position == Positioning.Relative) { point.Y += relativePoint.Y; }
            return new(relativePoint, SPoint.Empty, SPoint.Empty, SPoint.Empty, point);
        }

        public override string ToString() => ToSvgString();
        public string ToSvgString() => FormattableString.Invariant($"{(Position == Positioning.Absolute ? Key : Key.ToLowerInvariant())} {Y:0.00}");
    }

    internal record struct ClosePath(Positioning Position) : IPathCommand
    {
        public readonly string Key => "Z";
        public readonly bool TryParse(string data, out List<IPathCommand> commands)
        {
            commands = Unknowns(data);

            // All whitespace is removed before the comparison, so " Z " is accepted but "Z Z"
            // becomes "ZZ" and fails.
            string expression = Regex.Replace(data, @"\s+", string.Empty);

            // The text must be exactly the letter, in either case. "z" gives Relative and "Z"
            // gives Absolute. Unlike the other commands, there are no implicit repeats.
            if (!expression.Equals(this.Key, StringComparison.OrdinalIgnoreCase)) { return false; }

            commands = [new ClosePath(GetPositioning(expression))];

            return true;
        }

        public readonly IPathCommand Scale(double scale) => new ClosePath(this.Position);
        public readonly IPathCommand Translate(float xTranslation, float yTranslation) => new ClosePath(this.Position);
        /// <summary>
        /// Start is Empty and End is the given point, so the current point passes through
        /// unchanged.
        /// </summary>
        public readonly TruePoints GetTruePoints(SPoint relativePoint) => new(SPoint.Empty, SPoint.Empty, SPoint.Empty, SPoint.Empty, relativePoint);

        public override string ToString() => ToSvgString();
        public readonly string ToSvgString() => FormattableString.Invariant($"{(Position == Positioning.Absolute ? Key : Key.ToLowerInvariant())}");
    }

    internal record struct CubicBezierCurve(Positioning Position, SPoint StartControl, SPoint EndControl, SPoint End) : IPathCommand
    {
        public readonly string Key => "C";
        public readonly bool TryParse(string data, out List<IPathCommand> commands)
        {
            // Each run of three pairs becomes one curve, so "C 1,1 2,2 3,3 4,4 5,5 6,6" gives two
            // curves.
            return HandleImplicit(data, out commands, CubicPattern, new(match => {
                if (match.Groups.Count >= 6)
                {
                    if (TryGetValue(match.Groups, "scx", out var sc_x))
                    {
                        if (TryGetValue(match.Groups, "scy", out var sc_y))
                        {
                            if (TryGetValue(match.Groups, "ecx", out var ec_x))
                            {
                                if (TryGetValue(match.Groups, "ecy", out var ec_y))
                                {
                                    if (TryGetValue(match.Groups, "x", out var x))
                                    {
                                        if (TryGetValue(match.Groups, "y", out var y))
                                        {
                                            return new CubicBezierCurve(GetPositioning(data), new(sc_x, sc_y), new(ec_x, ec_y), new(x, y));
                                        }
                                        return Unknown(data);
                                    }
                                    return Unknown(data);                                }
                                return Unknown(data);                            }
                            return Unknown(data);                        }
                        return Unknown(data);                    }
                    return Unknown(data);
                }
                return Unknown(data);
            }));
        }

        /// <summary>
        /// Every coordinate is multiplied about the origin, in both relative and absolute mode.
        /// </summary>
        public readonly IPathCommand Scale(double scale) => new CubicBezierCurve(this.Position, new(this.StartControl.X * scale, this.StartControl.Y * scale), new(this.EndControl.X * scale, this.EndControl.Y * scale), new(this.End.X * scale, this.End.Y * scale));
        public readonly IPathCommand Translate(float xTranslation, float yTranslation) => this.Position == Positioning.Relative ? this : new CubicBezierCurve(this.Position, new(this.StartControl.X + xTranslation, this.StartControl.Y + yTranslation), new(this.EndControl.X + xTranslation, this.EndControl.Y + yTranslation), new(this.End.X + xTranslation, this.End.Y + yTranslation));
        public readonly TruePoints GetTruePoints(SPoint relativePoint)
        {
            var startControl = this.StartControl;
            var endControl = this.EndControl;
            var end = this.End;

            if (this.Position == Positioning.Relative)
            {
                // In relative mode all three points are offsets from the same current point, not
                // from each other.
                startControl += relativePoint;
                endControl += relativePoint;
                end += relativePoint;
            }

            // Cubic curves fill both outer control slots; MidControl stays Empty.
            return new(relativePoint, startControl, SPoint.Empty, endControl, end);
        }

        public override string ToString() => ToSvgString();
        public readonly string ToSvgString() => FormattableString.Invariant($"{(Position == Positioning.Absolute ? Key : Key.ToLowerInvariant())} {StartControl.X:0.00},{StartControl.Y:0.00} {EndControl.X:0.00},{EndControl.Y:0.00} {End.X:0.00},{End.Y:0.00}");
    }

    internal record struct SmoothCubicBezierCurve(Positioning Position, SPoint EndControl, SPoint End) : IPathCommand
    {
        public readonly string Key => "S";
        public readonly bool TryParse(string data, out List<IPathCommand> commands)
        {
            // The first pair of the match is read from scx/scy but stored as EndControl.
            return HandleImplicit(data, out commands, CubicSmoothPattern, new(match => {
                if (match.Groups.Count >= 4)
                {
                    if (TryGetValue(match.Groups, "scx", out var sc_x))
                    {
                        if (TryGetValue(match.Groups, "scy", out var sc_y))
                        {
                            if (TryGetValue(match.Groups, "x", out var x))
                            {
                                if (TryGetValue(match.Groups, "y", out var y))
                                {
                                    return new SmoothCubicBezierCurve(GetPositioning(data), new(sc_x, sc_y), new(x, y));
                                }
                                return Unknown(data);
                            }
                            return Unknown(data);                        }
                        return Unknown(data);                    }
                    return Unknown(data);
                }

                return Unknown(data);
            }));
        }

        public readonly IPathCommand Scale(double scale) => new SmoothCubicBezierCurve(this.Position, new(this.EndControl.X * scale, this.EndControl.Y * scale), new(this.End.X * scale, this.End.Y * scale));
        public readonly IPathCommand Translate(float xTranslation, float yTranslation) => this.Position == Positioning.Relative ? this : new SmoothCubicBezierCurve(this.Position, new(this.EndControl.X + xTranslation, this.EndControl.Y + yTranslation), new(this.End.X + xTranslation, this.End.Y + yTranslation));
        public readonly TruePoints GetTruePoints(SPoint relativePoint)
        {
            var endControl = this.EndControl;
            var end = this.End;

            if (this.Position == Positioning.Relative)
            {
                endControl += relativePoint;
                end += relativePoint;
            }

            // The StartControl slot stays Empty; the reflected control point is not computed here.
            return new(relativePoint, SPoint.Empty, SPoint.Empty, endControl, end);
        }

        public override string ToString() => ToSvgString();
        public readonly string ToSvgString() => FormattableString.Invariant($"{(Position == Positioning.Absolute ? Key : Key.ToLowerInvariant())} {EndControl.X:0.00},{EndControl.Y:0.00} {End.X:0.00},{End.Y:0.00}");
    }

    internal record struct QuadraticBezierCurve(Positioning Position, SPoint MidControl, SPoint End) : IPathCommand
    {
        public readonly string Key => "Q";
        public readonly bool TryParse(string data, out List<IPathCommand> commands)
        {
            return HandleImplicit(data, out commands, QuadraticPattern, new(match => {
                if (match.Groups.Count >= 4)
                {
                    if (TryGetValue(match.Groups, "cx", out var c_x))
                    {
                        if (TryGetValue(match.Groups, "cy", out var c_y))
                        {
                            if (TryGetValue(match.Groups, "x", out var x))
                            {
                                if (TryGetValue(match.Groups, "y", out var y))
                                {
                                    return new QuadraticBezierCurve(GetPositioning(data), new(c_x, c_y), new(x, y));
                                }
                                return Unknown(data);
                            }
                            return Unknown(data);                        }
                        return Unknown(data);                    }
                    return Unknown(data);
                }
                return Unknown(data);
            }));
        }

        public readonly IPathCommand Scale(double scale) => new QuadraticBezierCurve(this.Position, new(this.MidControl.X * scale, this.MidControl.Y * scale), new(this.End.X * scale, this.End.Y * scale));
        public readonly IPathCommand Translate(float xTranslation, float yTranslation) => this.Position == Positioning.Relative ? this : new QuadraticBezierCurve(this.Position, new(this.MidControl.X + xTranslation, this.MidControl.Y + yTranslation), new(this.End.X + xTranslation, this.End.Y + yTranslation));
        public readonly TruePoints GetTruePoints(SPoint relativePoint)
        {
            var midControl = this.MidControl;
            var end = this.End;

            if (this.Position == Positioning.Relative)
            {
                midControl += relativePoint;
                end += relativePoint;
            }

            // Only this quadratic command fills the MidControl slot; both outer control slots stay
            // Empty.
            return new(relativePoint, SPoint.Empty, midControl, SPoint.Empty, end);
        }

        public override string ToString() => ToSvgString();
        public readonly string ToSvgString() => FormattableString.Invariant($"{(Position == Positioning.Absolute ? Key : Key.ToLowerInvariant())} {MidControl.X:0.00},{MidControl.Y:0.00} {End.X:0.00},{End.Y:0.00}");
    }

    internal record struct SmoothQuadraticBezierCurve(Positioning Position, SPoint End) : IPathCommand
    {
        public readonly string Key => "T";
        public readonly bool TryParse(string data, out List<IPathCommand> commands)
        {
            return HandleImplicit(data, out commands, QuadraticSmoothPattern, new(match => {
                if (match.Groups.Count >= 2)
                {
                    if (TryGetValue(match.Groups, "x", out var x))
                    {
                        if (TryGetValue(match.Groups, "y", out var y))
                        {
                            return new SmoothQuadraticBezierCurve(GetPositioning(data), new(x, y));
                        }
                        return Unknown(data);
                    }
                    return Unknown(data);
                }
                return Unknown(data);
            }));
        }

        public readonly IPathCommand Scale(double scale) => new SmoothQuadraticBezierCurve(this.Position, new(this.End.X * scale, this.End.Y * scale));
        public readonly IPathCommand Translate(float xTranslation, float yTranslation) => this.Position == Positioning.Relative ? this : new SmoothQuadraticBezierCurve(this.Position, new(this.End.X + xTranslation, this.End.Y + yTranslation));
        public readonly TruePoints GetTruePoints(SPoint relativePoint)
        {
            var endControl = this.End;

            if (this.Position == Positioning.Relative)
            {
                endControl += relativePoint;
            }

            // Only the end point is filled; the implied control point is not computed here.
            return new(relativePoint, SPoint.Empty, SPoint.Empty, SPoint.Empty, endControl);
        }

        public override string ToString() => ToSvgString();
        public readonly string ToSvgString() => FormattableString.Invariant($"{(Position == Positioning.Absolute ? Key : Key.ToLowerInvariant())} {End.X:0.00},{End.Y:0.00}");
    }

    internal record struct Arc(Positioning Position, double XRadius, double YRadius, double XAxisRotation, bool LargeArc, bool Sweep, SPoint End) : IPathCommand
    {
        public readonly string Key => "A";
        public readonly bool TryParse(string data, out List<IPathCommand> commands)
        {
            return HandleImplicit(data, out commands, ArcPattern, new(match => {
                // Counts group 0 plus rx, ry, r, laf, sf, x and y: 8 in all.
                if (match.Groups.Count >= 8)
                {
                    if (TryGetValue(match.Groups, "rx", out var rx))
                    {
                        if (TryGetValue(match.Groups, "ry", out var ry))
                        {
                            if (TryGetValue(match.Groups, "r", out var ra))
                            {
                                if (TryGetValue(match.Groups, "laf", out var laf))
                                {
                                    if (TryGetValue(match.Groups, "sf", out var sf))
                                    {
                                        if (TryGetValue(match.Groups, "x", out var x))
                                        {
                                            if (TryGetValue(match.Groups, "y", out var y))
                                            {
                                                // Any nonzero flag value reads as true, though the
                                                // pattern admits only 0 or 1.
                                                return new Arc(GetPositioning(data), rx, ry, ra, laf != 0, sf != 0, new(x, y));
                                            }
                                            return Unknown(data);
                                        }
                                        return Unknown(data);
                                    }
                                    return Unknown(data);                                }
                                return Unknown(data);                            }
                            return Unknown(data);                        }
                        return Unknown(data);
                    }
                    return Unknown(data);
                }
                return Unknown(data);
            }));
        }

        /// <summary>
        /// Radii and end point are scaled, but the rotation angle stays as it is, since it is an
        /// angle.
        /// </summary>
        public readonly IPathCommand Scale(double scale) => new Arc(this.Position, this.XRadius * scale, this.YRadius * scale, this.XAxisRotation, this.LargeArc, this.Sweep, new(this.End.X * scale, this.End.Y * scale));
        /// <summary>
        /// Absolute translation moves the end point only; radii and rotation are sizes and an
        /// angle, not positions.
        /// </summary>
        public readonly IPathCommand Translate(float xTranslation, float yTranslation) => this.Position == Positioning.Relative ? this : new Arc(this.Position, this.XRadius, this.YRadius, this.XAxisRotation, this.LargeArc, this.Sweep, new(this.End.X + xTranslation, this.End.Y + yTranslation));
        public readonly TruePoints GetTruePoints(SPoint relativePoint)
        {
            var end = this.End;

            if (this.Position == Positioning.Relative)
            {
                end += relativePoint;
            }

            // Radii, rotation and flags have no slot; only the resolved end point is kept.
            return new(relativePoint, SPoint.Empty, SPoint.Empty, SPoint.Empty, end);
        }

        public override string ToString() => ToSvgString();
        /// <summary>
        /// Unlike the other commands, this writes raw values with default invariant formatting,
        /// separated by spaces: "A 10 20 0 1 0 50 60".
        /// </summary>
        public readonly string ToSvgString() => FormattableString.Invariant($"{(Position == Positioning.Absolute ? Key : Key.ToLowerInvariant())} {XRadius} {YRadius} {XAxisRotation} {(LargeArc ? 1 : 0)} {(Sweep ? 1 : 0)} {End.X} {End.Y}");
    }

    internal enum Positioning
    {
        /// <summary>
        /// Zero, so a default Positioning value reads as Unknown; Absolute takes the next value, 2.
        /// </summary>
        Unknown = 0,
        Relative = 1,
        Absolute
    }
}
