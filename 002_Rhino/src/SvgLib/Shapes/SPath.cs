using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Eto.Drawing;
using svglib.Attributes;
using svglib.Helpers;
using SvgLib.Attributes;

namespace SvgLib.Shapes;

[StructLayout(LayoutKind.Sequential, Pack = 0)]
internal struct SPath : ISvgElement, IEquatable<SPath> {
	/// <summary>
	/// Matches a run of minus signs, digits and dots. Exponents such as "1e5" are not part of a
	/// run, and a run that double.TryParse cannot read, such as "1.2.3", makes the command fail to
	/// parse.
	/// </summary>
	private static string DoublePattern                                                                                                            = @"[\-\d\.]+";
	private static string CommandKeyPattern                                                                                                         = "[a-zA-Z]";
	/// <summary>
	/// Builds named groups from the tag plus "x" and "y", with optional whitespace and an optional comma between them. The
	/// tag "sc" gives "scx" and "scy"; an empty tag gives "x" and "y", which the TryParse methods
	/// read by those names.
	/// </summary>
	private static string PointCapture(string                                                                                                 tag) => $"(?<{tag}x>{DoublePattern})\\s*,?\\s*(?<{tag}y>{DoublePattern})";
	private static string PointPattern                                                                                                             = PointCapture(string.Empty);
	/// <summary>
	/// The key, an optional space, then three points separated by exactly one space each. The end
	/// point uses the empty tag, so it is read from "x" and "y".
	/// </summary>
	private static string CubicPattern                                                                                                             = $"{CommandKeyPattern}[ ]?{PointCapture("sc")}[ ]{PointCapture("ec")}[ ]{PointCapture(string.Empty)}";
	/// <summary>
	/// The single control point reuses the "sc" tag, but SmoothCubicBezierCurve stores it as
	/// EndControl.
	/// </summary>
	private static string CubicSmoothPattern                                                                                                       = $"{CommandKeyPattern}[ ]?{PointCapture("sc")}[ ]{PointCapture(string.Empty)}";
	private static string QuadraticPattern                                                                                                         = $"{CommandKeyPattern}[ ]?{PointCapture("c")}[ ]{PointCapture(string.Empty)}";
	private static string QuadraticSmoothPattern                                                                                                   = $"{CommandKeyPattern}[ ]?{PointCapture(string.Empty)}";
	/// <summary>
	/// The rotation is captured as "r" and each flag accepts only 0 or 1. The separators are single
	/// literal spaces, so arc data written with commas or with several spaces does not match.
	/// </summary>
	private static string ArcPattern                                                                                                               = $"{CommandKeyPattern}[ ]?{PointCapture("r")} (?<r>{DoublePattern}) (?<laf>0|1) (?<sf>0|1) {PointCapture(string.Empty)}";

	/// <summary>
	///     <see cref="IPathCommand" /> types.
	/// </summary>
	internal enum Positioning {
		Unknown  = 0,
		Relative = 1,
		Absolute = 2,
	}

	/// <summary>
	///     Interaction model of a <see cref="IPathCommand" />.
	/// </summary>
	internal interface IPathCommand {
		string Key {
			get;
		}
		Positioning Position {
			get;
			set;
		}

		/// <summary>
		///     Initialize a path command from data declared in an SVG file.
		/// </summary>
		/// <param name="data">The data to parse.</param>
		/// <param name="command">A path command initialized with the parsed data.</param>
		/// <returns><c>true</c> if the data has been validated, <c>false</c> otherwise.</returns>
		bool TryParse(string data, out IPathCommand command);

		/// <summary>
		///     Create a copy of this IPathCommand and scale it's coordinates.
		/// </summary>
		IPathCommand Scale(double factor);

		IPathCommand Translate(float xTranslation, float yTranslation);

		/// <summary>
		///     Formats the current IPathCommand as defined by the Svg specification.
		/// </summary>
		string ToSvgString();
	}

	/// <summary>
	///     Attempts to parse the path from the rest of the command.
	/// </summary>
	/// <param name="data">data string to parse under a command.</param>
	[StructLayout(LayoutKind.Sequential, Pack = 0)]
	internal record struct UnknownCommand(string Data) : IPathCommand {
		/// <summary>
		/// "U" is not a path command key. ToSvgString writes Data back unchanged, so text that
		/// cannot be parsed is kept as it was.
		/// </summary>
		public string Key                                             => "U";
		public Positioning Position                  { get; set; }      = Positioning.Unknown;

		public bool TryParse(string data, out IPathCommand command) {
			// The out value is assigned before the null check, so callers always receive a
			// command, even when this returns false.
			command = new UnknownCommand(data);

			if (data is null) return false;

			command = new UnknownCommand(data);

			return true;
		}

		/// <summary>
		/// Unparsed data has no known coordinates, so scaling and translating return it unchanged.
		/// </summary>
		public IPathCommand Scale(double factor) => new UnknownCommand(Data);

		public IPathCommand Translate(float xTranslation, float yTranslation) => new UnknownCommand(Data);

		public string ToSvgString() => Data;
	}

	/// <summary>
	///     Moves the starting point of a new sub-path to <see cref="To" />.
	/// </summary>
	/// <param name="position">The command position; either <see cref="Positioning.Relative" /> or <see cref="Positioning.Absolute" />.</param>
	/// <param name="to">The point to move to.</param>
	[StructLayout(LayoutKind.Sequential, Pack = 0)]
	internal record struct MoveTo(Positioning Position, SPoint To) : IPathCommand {
		public string Key => "M";

		public bool TryParse(string data, out IPathCommand command) {
			// The fallback is set first, so every failed return below hands back the raw data as
			// an UnknownCommand.
			command = new UnknownCommand(data);

			var match = Regex.Match(data, PointPattern);

			if (match.Groups.Count < 2) return false;

			// Coordinates from a failed match are empty strings, which double.TryParse rejects, so
			// the method returns false here.
			if (!TryGetValue(match.Groups, "x", out var x)) return false;

			if (!TryGetValue(match.Groups, "y", out var y)) return false;

			command = new MoveTo(GetPositioning(data), new SPoint(x, y));

			return true;
		}

		/// <summary>
		/// Both coordinates are multiplied whatever the Position, so a relative offset is scaled
		/// the same way as an absolute point.
		/// </summary>
		public IPathCommand Scale(double scale) => new MoveTo(Position, new SPoint(To.X * scale, To.Y * scale));

		/// <summary>
		/// The offsets are added whatever the Position.
		/// </summary>
		public IPathCommand Translate(float xTranslation, float yTranslation) => new MoveTo(Position, new SPoint(To.X + xTranslation, To.Y + yTranslation));

		/// <summary>
		/// Uses two decimals and the invariant culture, so the decimal separator is always '.'. For
		/// example, 3.14159 is written as "3.14". An absolute command keeps the uppercase key, and
		/// any other Position writes it in lowercase.
		/// </summary>
		public string ToSvgString() => FormattableString.Invariant($"{(Position == Positioning.Absolute ? Key : Key.ToLowerInvariant())} {To.X:0.00},{To.Y:0.00}");
	}

	/// <summary>
	///     Draws a line from the current point to <see cref="To" />.
	/// </summary>
	/// <param name="position">The command position; either <see cref="Positioning.Relative" /> or <see cref="Positioning.Absolute" />.</param>
	/// <param name="to">The end point of the line.</param>
	[StructLayout(LayoutKind.Sequential, Pack = 0)]
	internal record struct LineTo(Positioning Position, SPoint To) : IPathCommand {
		public string Key => "L";

		public bool TryParse(string data, out IPathCommand command) {
			command = new UnknownCommand(data);

			var match = Regex.Match(data, PointPattern);

			if (match.Groups.Count < 2) return false;

			if (!TryGetValue(match.Groups, "x", out var x)) return false;

			if (!TryGetValue(match.Groups, "y", out var y)) return false;

			command = new LineTo(GetPositioning(data), new SPoint(x, y));

			return true;
		}

		public IPathCommand Scale(double scale) => new LineTo(Position, new SPoint(To.X * scale, To.Y * scale));

		public IPathCommand Translate(float xTranslation, float yTranslation) => Position == Positioning.Relative ? this : new LineTo(Position, new SPoint(To.X + xTranslation, To.Y + yTranslation));

		public string ToSvgString() => FormattableString.Invariant($"{(Position == Positioning.Absolute ? Key : Key.ToLowerInvariant())} {To.X:0.00},{To.Y:0.00}");
	}

	/// <summary>
	///     Draws a horizontal line from the current point to <see cref="X" />.
	/// </summary>
	/// <param name="position">The command position; either <see cref="Positioning.Relative" /> or <see cref="Positioning.Absolute" />.</param>
	/// <param name="x">The x-coordinate of the point to draw a line to.</param>
	[StructLayout(LayoutKind.Sequential, Pack = 0)]
	internal record struct HorizontalLineTo(Positioning Position, double X) : IPathCommand {
		public string Key => "H";

		public bool TryParse(string data, out IPathCommand command) {
			command = new UnknownCommand(data);

			// Only the first numeric run is read, so extra values after the key are ignored.
			var matches = Regex.Match(data, DoublePattern);

			if (matches.Groups.Count < 1) return false;

			var value = matches.Captures[0].Value;

			// NumberStyles.Number allows a leading sign and thousands separators. It does not
			// allow exponents.
			if (!double.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var x)) return false;

			command = new HorizontalLineTo(GetPositioning(data), x);

			return true;
		}

		public IPathCommand Scale(double scale) => new HorizontalLineTo(Position, X * scale);

		/// <summary>
		/// Only the x-coordinate moves, and yTranslation is ignored.
		/// </summary>
		public IPathCommand Translate(float xTranslation, float yTranslation) => Position == Positioning.Relative ? this : new HorizontalLineTo(Position, X + xTranslation);

		public string ToSvgString() => FormattableString.Invariant($"{(Position == Positioning.Absolute ? Key : Key.ToLowerInvariant())} {X:0.00}");
	}

	/// <summary>
	///     Draws a vertical line from the current point to <see cref="Y" />.
	/// </summary>
	/// <param name="position">The command position; either <see cref="Positioning.Relative" /> or <see cref="Positioning.Absolute" />.</param>
	/// <param name="y">The y-coordinate of the point to draw a line to.</param>
	[StructLayout(LayoutKind.Sequential, Pack = 0)]
	internal record struct VerticalLineTo(Positioning Position, double Y) : IPathCommand {
		public string Key => "V";

		public bool TryParse(string data, out IPathCommand command) {
			command = new UnknownCommand(data);

			var matches = Regex.Match(data, DoublePattern);

			if (matches.Groups.Count < 1) return false;

			var value = matches.Captures[0].Value;

			if (!double.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var y)) return false;

			command = new VerticalLineTo(GetPositioning(data), y);

			return true;
		}

		public IPathCommand Scale(double scale) => new VerticalLineTo(Position, Y * scale);

		/// <summary>
		/// Only the y-coordinate moves, and xTranslation is ignored.
		/// </summary>
		public IPathCommand Translate(float xTranslation, float yTranslation) => Position == Positioning.Relative ? this : new VerticalLineTo(Position, Y + yTranslation);

		public string ToSvgString() => FormattableString.Invariant($"{(Position == Positioning.Absolute ? Key : Key.ToLowerInvariant())} {Y:0.00}");
	}

	/// <summary>
	///     Closes the current shape by drawing a line to the last <see cref="MoveTo" /> point.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 0)]
	internal record struct ClosePath(Positioning Position) : IPathCommand {
		public string Key => "Z";

		public bool TryParse(string data, out IPathCommand command) {
			command = new UnknownCommand(data);

			// Only the exact text "Z" or "z" is accepted, and any trailing characters make this
			// return false.
			if (!data.Equals(Key, StringComparison.OrdinalIgnoreCase)) return false;

			command = new ClosePath(GetPositioning(data));

			return true;
		}

		public IPathCommand Scale(double scale) => new ClosePath(Position);

		public IPathCommand Translate(float xTranslation, float yTranslation) => new ClosePath(Position);

		/// <summary>
		/// Always writes the uppercase key, whatever Position was parsed.
		/// </summary>
		public string ToSvgString() => Key;
	}

	/// <summary>
	///     Draws a cubic Bezier curve from the current point to <see cref="End" /> using <see cref="StartControl" /> and <see cref="EndControl" /> as
	///     control points.
	/// </summary>
	/// <param name="position">The command position; either <see cref="Positioning.Relative" /> or <see cref="Positioning.Absolute" />.</param>
	/// <param name="startControl">The first control point.</param>
	/// <param name="endControl">The second control point.</param>
	/// <param name="end">End point of the curve.</param>
	[StructLayout(LayoutKind.Sequential, Pack = 0)]
	internal record struct CubicBezierCurve(Positioning Position, SPoint StartControl, SPoint EndControl, SPoint End) : IPathCommand {
		public string Key => "C";

		public bool TryParse(string data, out IPathCommand command) {
			command = new UnknownCommand(data);

			if (string.IsNullOrEmpty(data)) return false;

			var match = Regex.Match(data, CubicPattern);

			// The group count includes group 0, the whole match.
			if (match.Groups.Count < 6) return false;

			if (!TryGetValue(match.Groups, "scx", out var scx)) return false;

			if (!TryGetValue(match.Groups, "scy", out var scy)) return false;

			if (!TryGetValue(match.Groups, "ecx", out var ecx)) return false;

			if (!TryGetValue(match.Groups, "ecy", out var ecy)) return false;

			if (!TryGetValue(match.Groups, "x", out var x)) return false;

			if (!TryGetValue(match.Groups, "y", out var y)) return false;

			command = new CubicBezierCurve(GetPositioning(data), new SPoint(scx, scy), new SPoint(ecx, ecy), new SPoint(x, y));

			return true;
		}

		/// <summary>
		/// The control points and the end point are all scaled by the same factor, which keeps the
		/// shape of the curve.
		/// </summary>
		public IPathCommand Scale(double scale) => new CubicBezierCurve(
			Position,
			new SPoint(StartControl.X * scale, StartControl.Y * scale),
			new SPoint(EndControl.X * scale,   EndControl.Y * scale),
			new SPoint(End.X * scale,          End.Y * scale));

		public IPathCommand Translate(float xTranslation, float yTranslation) => Position == Positioning.Relative ? this : new CubicBezierCurve(
			Position,
			new SPoint(StartControl.X + xTranslation, StartControl.Y + yTranslation),
			new SPoint(EndControl.X + xTranslation,   EndControl.Y + yTranslation),
			new SPoint(End.X + xTranslation,          End.Y + yTranslation));

		public string ToSvgString() =>
			FormattableString.Invariant($"{(Position == Positioning.Absolute ? Key : Key.ToLowerInvariant())} {StartControl.X:0.00},{StartControl.Y:0.00} {EndControl.X:0.00},{EndControl.Y:0.00} {End.X:0.00},{End.Y:0.00}");
	}

	/// <summary>
	///     Draws a cubic Bezier curve from the current point to <see cref="End" /> using <see cref="EndControl" /> as is control points.
	///     The start control point is the same as the <see cref="EndControl" /> from the previous path command, and needs to be
	///     either a <see cref="CubicBezierCurve" /> or <see cref="SmoothCubicBezierCurve" />.
	/// </summary>
	/// <param name="position">The command position; either <see cref="Positioning.Relative" /> or <see cref="Positioning.Absolute" />.</param>
	/// <param name="endControl">The second control point.</param>
	/// <param name="end">End point of the curve.</param>
	[StructLayout(LayoutKind.Sequential, Pack = 0)]
	internal record struct SmoothCubicBezierCurve(Positioning Position, SPoint EndControl, SPoint End) : IPathCommand {
		public string Key => "S";

		public bool TryParse(string data, out IPathCommand command) {
			command = new UnknownCommand(data);

			if (string.IsNullOrEmpty(data)) return false;

			var match = Regex.Match(data, CubicSmoothPattern);

			if (match.Groups.Count < 4) return false;

			if (!TryGetValue(match.Groups, "scx", out var scx)) return false;

			if (!TryGetValue(match.Groups, "scy", out var scy)) return false;

			if (!TryGetValue(match.Groups, "x", out var x)) return false;

			if (!TryGetValue(match.Groups, "y", out var y)) return false;

			command = new SmoothCubicBezierCurve(GetPositioning(data), new SPoint(scx, scy), new SPoint(x, y));

			return true;
		}

		public IPathCommand Scale(double scale) => new SmoothCubicBezierCurve(
			Position,
			new SPoint(EndControl.X * scale, EndControl.Y * scale),
			new SPoint(End.X * scale,        End.Y * scale));

		public IPathCommand Translate(float xTranslation, float yTranslation) => Position == Positioning.Relative ? this : new SmoothCubicBezierCurve(
			Position,
			new SPoint(EndControl.X + xTranslation, EndControl.Y + yTranslation),
			new SPoint(End.X + xTranslation,        End.Y + yTranslation));

		public string ToSvgString() => FormattableString.Invariant($"{(Position == Positioning.Absolute ? Key : Key.ToLowerInvariant())} {EndControl.X:0.00},{EndControl.Y:0.00} {End.X:0.00},{End.Y:0.00}");
	}

	/// <summary>
	///     Draws a quadratic Bezier curve from the current point to <see cref="End" /> using <see cref="MidControl" /> as control point.
	/// </summary>
	/// <param name="position">The command position; either <see cref="Positioning.Relative" /> or <see cref="Positioning.Absolute" />.</param>
	/// <param name="midControl">The control point of the curve.</param>
	/// <param name="end">End point of the curve.</param>
	[StructLayout(LayoutKind.Sequential, Pack = 0)]
	internal record struct QuadraticBezierCurve(Positioning Position, SPoint MidControl, SPoint End) : IPathCommand {
		public string Key => "Q";

		public bool TryParse(string data, out IPathCommand command) {
			command = new UnknownCommand(data);

			if (string.IsNullOrEmpty(data)) return false;

			var match = Regex.Match(data, QuadraticPattern);

			if (match.Groups.Count < 4) return false;

			if (!TryGetValue(match.Groups, "cx", out var cx)) return false;

			if (!TryGetValue(match.Groups, "cy", out var cy)) return false;

			if (!TryGetValue(match.Groups, "x", out var x)) return false;

			if (!TryGetValue(match.Groups, "y", out var y)) return false;

			command = new QuadraticBezierCurve(GetPositioning(data), new SPoint(cx, cy), new SPoint(x, y));

			return true;
		}

		public IPathCommand Scale(double scale) => new QuadraticBezierCurve(
			Position,
			new SPoint(MidControl.X * scale, MidControl.Y * scale),
			new SPoint(End.X * scale,        End.Y * scale));

		public IPathCommand Translate(float xTranslation, float yTranslation) => Position == Positioning.Relative ? this : new QuadraticBezierCurve(
			Position,
			new SPoint(MidControl.X + xTranslation, MidControl.Y + yTranslation),
			new SPoint(End.X + xTranslation,        End.Y + yTranslation));

		public string ToSvgString() =>
			FormattableString.Invariant($"{(Position == Positioning.Absolute ? Key : Key.ToLowerInvariant())} {MidControl.X:0.00},{MidControl.Y:0.00} {End.X:0.00},{End.Y:0.00}");
	}

	/// <summary>
	///     Draws a quadratic Bezier curve from the current point to <see cref="End" /> using a control point automatically calculated from the previous
	///     path command.
	///     The previous path command must be either a <see cref="QuadraticBezierCurve" /> or <see cref="SmoothQuadraticBezierCurve" />.
	/// </summary>
	/// <param name="position">The command position; either <see cref="Positioning.Relative" /> or <see cref="Positioning.Absolute" />.</param>
	/// <param name="end">End point of the curve.</param>
	[StructLayout(LayoutKind.Sequential, Pack = 0)]
	internal record struct SmoothQuadraticBezierCurve(Positioning Position, SPoint End) : IPathCommand {
		public string Key => "T";

		public bool TryParse(string data, out IPathCommand command) {
			command = new UnknownCommand(data);

			if (string.IsNullOrEmpty(data)) return false;

			var match = Regex.Match(data, QuadraticSmoothPattern);

			if (match.Groups.Count < 2) return false;

			if (!TryGetValue(match.Groups, "x", out var x)) return false;

			if (!TryGetValue(match.Groups, "y", out var y)) return false;

			command = new SmoothQuadraticBezierCurve(GetPositioning(data), new SPoint(x, y));

			return true;
		}

		public IPathCommand Scale(double scale) => new SmoothQuadraticBezierCurve(Position, new SPoint(End.X * scale, End.Y * scale));

		public IPathCommand Translate(float xTranslation, float yTranslation) => Position == Positioning.Relative ? this : new SmoothQuadraticBezierCurve(Position, new SPoint(End.X + xTranslation, End.Y + yTranslation));

		public string ToSvgString() => FormattableString.Invariant($"{(Position == Positioning.Absolute ? Key : Key.ToLowerInvariant())} {End.X:0.00},{End.Y:0.00}");
	}

	/// <summary>
	///     Draws an arc between the current point to <see cref="End" />.
	/// </summary>
	/// <param name="position">The command position; either <see cref="Positioning.Relative" /> or <see cref="Positioning.Absolute" />.</param>
	/// <param name="xRadius">The x-radius of the arc.</param>
	/// <param name="yRadius">The y-radius of the arc.</param>
	/// <param name="xAxisRotation">The rotation of the ellipsis defining the arc.</param>
	/// <param name="isLargeArc">False for an arc measuring less than or 180 degrees; true for an arc measuring greater than 180 degrees</param>
	/// <param name="sweep">False for counterclockwise rotation; true for clockwise rotation.</param>
	/// <param name="end">End point of the arc.</param>
	[StructLayout(LayoutKind.Sequential, Pack = 0)]
	internal record struct Arc(Positioning Position, double XRadius, double YRadius, double XAxisRotation, bool LargeArc, bool Sweep, SPoint End) : IPathCommand {
		public string Key => "A";

		public bool TryParse(string data, out IPathCommand command) {
			command = new UnknownCommand(data);

			if (string.IsNullOrEmpty(data)) return false;

			var match = Regex.Match(data, ArcPattern);

			if (match.Groups.Count < 8) return false;

			if (!TryGetValue(match.Groups, "rx", out var rx)) return false;

			if (!TryGetValue(match.Groups, "ry", out var ry)) return false;

			// The third number in the arc data is the x-axis rotation.
			if (!TryGetValue(match.Groups, "r", out var r)) return false;

			// The flags are parsed as doubles, and any non-zero value becomes true.
			if (!TryGetValue(match.Groups, "laf", out var laf)) return false;

			if (!TryGetValue(match.Groups, "sf", out var sf)) return false;

			if (!TryGetValue(match.Groups, "x", out var x)) return false;

			if (!TryGetValue(match.Groups, "y", out var y)) return false;

			// Each flag becomes true only when it was written as 1.
			command = new Arc(GetPositioning(data), rx, ry, r, laf != 0d, sf != 0d, new SPoint(x, y));

			return true;
		}

		/// <summary>
		/// The radii scale along with the end point, but the rotation angle stays the same, because
		/// scaling by one factor does not change angles.
		/// </summary>
		public IPathCommand Scale(double scale) => new Arc(Position, XRadius * scale, YRadius * scale, XAxisRotation, LargeArc, Sweep, new SPoint(End.X * scale, End.Y * scale));

		/// <summary>
		/// Translation moves only the end point; the radii and the rotation are sizes and angles,
		/// not positions.
		/// </summary>
		public IPathCommand Translate(float xTranslation, float yTranslation) => Position == Positioning.Relative ? this : new Arc(Position, XRadius, YRadius, XAxisRotation, LargeArc, Sweep, new SPoint(End.X + xTranslation, End.Y + yTranslation));

		/// <summary>
		/// Unlike the other commands, these values are written at full precision rather than with
		/// two decimals. For example, 2.5 is written as "2.5". The invariant culture still keeps
		/// '.' as the decimal separator.
		/// </summary>
		public string ToSvgString() => FormattableString.Invariant(
			$"{(Position == Positioning.Absolute ? Key : Key.ToLowerInvariant())} {XRadius} {YRadius} {XAxisRotation} {(LargeArc ? 1 : 0)} {(Sweep ? 1 : 0)} {End.X} {End.Y}");
	}

	/// <summary>
	///     Gets the <see cref="Positioning" /> variant based on a case-sensitive comparison; uppercase will
	///     be absolute and lowercase will be relative.
	/// </summary>
	/// <param name="data">The data to validate.</param>
	private static Positioning GetPositioning(string data) => string.IsNullOrEmpty(data)
		? Positioning.Unknown
		: char.IsUpper(data.FirstOrDefault())
			? Positioning.Absolute
			: Positioning.Relative;

	/// <summary>
	///     Gets and parses a <see cref="double" /> value from <paramref name="groups" />.
	/// </summary>
	/// <param name="groups">The <see cref="GroupCollection" /> the value is found within.</param>
	/// <param name="key">The key used to get the <see cref="Group" /> the <see cref="double" /> is contained within.</param>
	/// <param name="value">The found value.</param>
	internal static bool TryGetValue(GroupCollection groups, string key, out double value) {
		// When parsing fails, the value is left at 0.
		value = default;

		try {
			// An unmatched or unknown group name yields a group with an empty Value, which fails
			// the parse below. The catch turns any exception from the lookup into false.
			var group = groups[key];

			if (group is null) return false;

			if (!double.TryParse(group?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out value)) return false;
			
			return true;
		}
		catch {
			return false;
		}
	}

	public Guid Id {
		get;
		set;
	}

	public string Name {
		get => "path";
	}

	public ISFill      Fill          { get; set; }
	public ISFill      FillDark      { get; set; }
	public ISFill      Stroke        { get; set; }
	public ISFill      StrokeDark    { get; set; }
	public StrokeLineCap  StrokeLineCap  { get; set; } = StrokeLineCap.Square;
	public StrokeLineJoin StrokeLineJoin { get; set; } = StrokeLineJoin.Miter;
	public double      StrokeWidth   { get; set; } = 1;
	/// <summary>
	/// True only when the last command is a ClosePath. An empty or null Commands list gives false.
	/// </summary>
	public bool       IsClosed      => Commands?.LastOrDefault() is ClosePath;

	/// <summary>
	/// Attributes the element does not model are kept here.
	/// </summary>
	public List<UnknownAttribute> UnknownAttributes { get; set; } = [];
	internal List<IPathCommand>   Commands          { get; set; } = [];

	public List<ISvgTransform> Transforms { get; set; } = [];

	/// <summary>
	/// Chaining to this() runs the parameterless constructor first, so the default colours and a
	/// new Id are set before Commands is replaced.
	/// </summary>
	internal SPath(params IPathCommand[] commands) : this() =>
		Commands = commands.ToList();

	/// <summary>
	/// The defaults are no fill, with a black stroke for the light theme and a white stroke for the
	/// dark theme. Each construction gets a new Id.
	/// </summary>
	public SPath() {
		Fill        = ColorFill.None;
		FillDark    = ColorFill.None;
		Stroke      = new ColorFill(Colors.Black);
		StrokeDark  = new ColorFill(Colors.White);
		// A new Guid is created on every construction, so two paths built from the same commands
		// still have different Ids.
		Id          = Guid.NewGuid();
	}

	public bool Equals(SPath other) {
		// Shared element properties are compared first, and the commands are compared only when
		// those are equal.
		if (!ISvgHelpers.Equals(this, other)) return false;
		if (!ReferenceEquals(Commands, other.Commands) && (Commands is null || other.Commands is null || !Commands.SequenceEqual(other.Commands))) return false;
		return true;
	}

	public override bool Equals(object obj) => obj is SPath other && Equals(other);

	public override int GetHashCode() {
		// The hash combines the element hash with the sequence of per-command hashes.
		var commandsHashCode = Commands.Aggregate(0, (h, p) => HashCode.Combine(h, p));
		return (ISvgHelpers.GetHashCode(this), commandsHashCode).GetHashCode();
	}
}
