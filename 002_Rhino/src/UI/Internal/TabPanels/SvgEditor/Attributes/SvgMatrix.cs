/*
 * Represents an SVG 2D affine transform as a 3×3 array whose six affine entries are exposed as A
 * to F, in the order of SVG's matrix(a b c d e f). Factory methods build translation, scale and
 * rotation matrices. FromTransforms folds a list of parsed transforms into one matrix by
 * multiplying left to right, so, as in SVG, the last transform in the list acts on points first.
 * Parse reads the six numbers of a matrix() value, ToSvgString writes them back, and GetEtoMatrix
 * hands the matrix to Eto for drawing. Equality compares the six entries with a small tolerance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Eto.Drawing;
using Rhino.ApplicationSettings;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Attributes
{
    internal readonly struct SvgMatrix : ISvgTransform, IEquatable<SvgMatrix>
    {
        /// <summary>
        /// Although the struct is readonly, the array is a reference, so the setters below write
        /// into it, and object initializers on a freshly constructed matrix rely on this. Only six
        /// of the nine cells are used: row 2 holds the translation, and the third column stays 0,
        /// 0, 1.
        /// </summary>
        private double[,] Matrix { get; }
        public double A { get => Matrix[0, 0]; set => Matrix[0, 0] = value; }
        public double B { get => Matrix[0, 1]; set => Matrix[0, 1] = value; }
        public double C { get => Matrix[1, 0]; set => Matrix[1, 0] = value; }
        public double D { get => Matrix[1, 1]; set => Matrix[1, 1] = value; }
        public double E { get => Matrix[2, 0]; set => Matrix[2, 0] = value; }
        public double F { get => Matrix[2, 1]; set => Matrix[2, 1] = value; }
        /// <summary>
        /// For a matrix from CreateClockwiseRotation, C = -sin θ and D = cos θ, so this returns θ.
        /// Example: 30° gives C = -0.5, D ≈ 0.866, atan2(-C, D) = 30.
        /// </summary>
        public double ClockwiseRotation => RadiansToDegrees(Math.Atan2(-C, D));
        public double XTranslation => E;
        public double YTranslation => F;
        public string Key { get => "matrix"; }


        /// <summary>
        /// Starts from the identity, so factories only need to set the entries that differ from it.
        /// </summary>
        public SvgMatrix()
        {
            Matrix = new double[,]{
                { 1,0,0 },
                { 0,1,0 },
                { 0,0,1 }
            };
        }
        public static readonly SvgMatrix Identity = new();

        /// <summary>
        /// Each transform is multiplied on the right of the running product, so for translate
        /// followed by scale, a point is scaled first and then translated.
        /// </summary>
        public static SvgMatrix FromTransforms(IEnumerable<ISvgTransform> transforms)
        {
            var matrix = new SvgMatrix();
            foreach (var transform in transforms)
            {
                // Types not matched here contribute the identity, which leaves the running product
                // unchanged.
                var applied = transform switch
                {
                    SvgRotate svgRoatate => CreateClockwiseRotation(svgRoatate.Angle, svgRoatate.X, svgRoatate.Y),
                    SvgScale svgScale => CreateScalar(svgScale.X, svgScale.Y),
                    SvgTranslate svgTranslate => CreateTranslation(svgTranslate.X, svgTranslate.Y),
                    SvgMatrix svgMatrix => svgMatrix,
                    _ => Identity
                };
                matrix *= applied;
            }
            return matrix;
        }
#pragma warning disable IDE0055 // Fix formatting
        static double DegreesToRadians(double angle) => angle * Math.PI / 180.0;
        static double RadiansToDegrees(double angle) => angle * 180.0 / Math.PI;
#pragma warning restore IDE0055 // Fix formatting


        /// <summary>
        /// Builds T(x, y) · R · T(-x, -y), which rotates about (x, y) instead of the origin.
        /// Example: 90° about (1, 0) moves (2, 0) to (1, 0) relative to the centre, rotates it to
        /// (0, 1), and shifts it back to (1, 1). In SVG's y-down coordinates a positive angle turns
        /// clockwise on screen.
        /// </summary>
        public static SvgMatrix CreateClockwiseRotation(double angleInDegrees, double x, double y)
        {
            return
                CreateTranslation(x, y) * new SvgMatrix
                {
                    A = Math.Cos(DegreesToRadians(angleInDegrees)),
                    B = Math.Sin(DegreesToRadians(angleInDegrees)),
                    C = -Math.Sin(DegreesToRadians(angleInDegrees)),
                    D = Math.Cos(DegreesToRadians(angleInDegrees))
                }
                * CreateTranslation(-x, -y);
        }
        public static SvgMatrix CreateTranslation(double x, double y)
        {
            return new SvgMatrix
            {
                E = x,
                F = y
            };
        }
        public static SvgMatrix CreateScalar(double x, double y)
        {
            return new SvgMatrix
            {
                A = x,
                D = y
            };
        }
        /// <summary>
        /// Expects only the argument list of matrix(): six numbers separated by spaces and/or
        /// commas. Any other count, or any value that does not parse, yields an SvgUnknownTransform
        /// holding the original text. Example: "1,0 0 1 10 20" gives A = 1, B = 0, C = 0, D = 1, E
        /// = 10, F = 20.
        /// </summary>
        internal static ISvgTransform Parse(string transformValue)
        {
            var split = transformValue.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (split.Length != 6)
            {
                return new SvgUnknownTransform("matrix", transformValue);
            }

            var array = new double[6];
            for (var index = 0; index < 6; index++)
            {
                var value = split[index];
                // Invariant culture keeps '.' as the decimal point whatever the user's locale.
                // NumberStyles.Number allows a sign but not an exponent, so a value such as 1e-5
                // fails here.
                if (!double.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var number))
                {
                    return new SvgUnknownTransform("matrix", transformValue);
                }

                array[index] = number;
            }
            return new SvgMatrix
            {
                A = array[0],
                B = array[1],
                C = array[2],
                D = array[3],
                E = array[4],
                F = array[5]
            };
        }

        /// <summary>
        /// Multiplies the <paramref name="left"/> and <paramref name="right"/> transforms into a single <see cref="SvgMatrix"/>.
        /// </summary>
        /// <returns></returns>
        public static SvgMatrix ApplyMatrix(SvgMatrix left, SvgMatrix right)
        {
            // Product in SVG's column layout [A C E; B D F; 0 0 1]: the result applies right to a
            // point first, then left. Example: left = translate(10, 0) and right = scale(2, 2)
            // give A = D = 2 and E = 10, so (1, 0) maps to (12, 0).
            return new SvgMatrix
            {
                A = left.A * right.A + left.C * right.B,
                B = left.B * right.A + left.D * right.B,
                C = left.A * right.C + left.C * right.D,
                D = left.B * right.C + left.D * right.D,
                E = left.A * right.E + left.C * right.F + left.E,
                F = left.B * right.E + left.D * right.F + left.F
            };
        }

        public static SvgMatrix ApplyClockwiseRotation(SvgMatrix matrix, SvgRotate rotate)
        {
            return ApplyClockwiseRotation(matrix, rotate.Angle, rotate.X, rotate.Y);
        }
        /// <summary>
        /// The new transform goes on the right, so it acts in the existing matrix's local
        /// coordinates. The scale and translate helpers below use the same order, and their
        /// defaults leave the matrix unchanged.
        /// </summary>
        public static SvgMatrix ApplyClockwiseRotation(SvgMatrix matrix, double angle, double x = 0, double y = 0)
        {
            return ApplyMatrix(matrix, CreateClockwiseRotation(angle, x, y));
        }

        public static SvgMatrix ApplyScale(SvgMatrix matrix, SvgScale scale)
        {
            return ApplyScale(matrix, scale.X, scale.Y);
        }
        public static SvgMatrix ApplyScale(SvgMatrix matrix, double x = 1, double y = 1)
        {
            return ApplyMatrix(matrix, CreateScalar(x, y));
        }

        public static SvgMatrix ApplyTranslate(SvgMatrix matrix, SvgTranslate translate)
        {
            return ApplyTranslate(matrix, translate.X, translate.Y);
        }
        public static SvgMatrix ApplyTranslate(SvgMatrix matrix, double x = 0, double y = 0)
        {
            return ApplyMatrix(matrix, CreateTranslation(x, y));
        }


        /// <summary>
        /// Matrix product, so order matters: a * b generally differs from b * a.
        /// </summary>
        public static SvgMatrix operator *(SvgMatrix a, SvgMatrix b)
        {
            return ApplyMatrix(a, b);
        }
        public static bool operator ==(SvgMatrix a, SvgMatrix b)
        {
            return a.Equals(b);
        }
        public static bool operator !=(SvgMatrix a, SvgMatrix b)
        {
            return !a.Equals(b);
        }


        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj is SvgMatrix matrix)
            {
                return Equals(matrix);
            }
            return false;
        }
        /// <inheritdoc/>
        public bool Equals(SvgMatrix other)
        {
            return Equals(other, 0.001);
        }
        /// <summary>
        /// Each of the six entries must differ by strictly less than tolerance. The default of
        /// 0.001 treats 1.0 and 1.0005 as equal but not 1.0 and 1.002, which absorbs rounding from
        /// the trigonometric factories, where cos 90° is not exactly 0.
        /// </summary>
        public bool Equals(SvgMatrix other, double tolerance)
        {
            if (!(Math.Abs(A - other.A) < tolerance))
            {
                return false;
            }
            if (!(Math.Abs(B - other.B) < tolerance))
            {
                return false;
            }
            if (!(Math.Abs(C - other.C) < tolerance))
            {
                return false;
            }
            if (!(Math.Abs(D - other.D) < tolerance))
            {
                return false;
            }
            if (!(Math.Abs(E - other.E) < tolerance))
            {
                return false;
            }
            if (!(Math.Abs(F - other.F) < tolerance))
            {
                return false;
            }
            return true;
        }
        /// <inheritdoc/>
        public override int GetHashCode()
        {
            return Matrix.GetHashCode();
        }
        public string ToSvgString()
        {
            // FormattableString.Invariant writes '.' decimals regardless of locale, and the
            // numbers are space-separated in the A to F order that Parse reads.
            return FormattableString.Invariant($"{Key}({A} {B} {C} {D} {E} {F})");
        }

        internal IMatrix GetEtoMatrix()
        {
            // Entries are narrowed to float for Eto, in the same A to F order, so very large or
            // very precise values lose precision.
            return Eto.Drawing.Matrix.Create((float)A, (float)B, (float)C, (float)D, (float)E, (float)F);
        }
    }
}
