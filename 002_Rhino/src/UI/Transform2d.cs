/*
 * Holds a 2-D affine transform as six floats in Eto's order (xx, yx, xy, yy, x0, y0) and maps a
 * point (x, y) to (xx*x + xy*y + x0, yx*x + yy*y + y0). Translate, Scale, Rotate, Skew, Prepend
 * and Append build a new matrix with Compose and copy it back into the array, so the instance
 * changes in place. Invert rewrites the array directly. The value-style members further down
 * return new instances and convert to and from Rhino geometry types. The six-element array is the
 * only state.
 */
using System;
using Eto.Drawing;

namespace Rhino.UI;

class Transform2d : IMatrix, IDisposable
{
	/// <summary>
	/// Starts as identity; the array reference never changes, so holders of RawElements keep seeing
	/// later edits.
	/// </summary>
	readonly float[] _e = new float[] { 1, 0, 0, 1, 0, 0 };

	public Transform2d()
	{
	}

	public Transform2d(float xx, float yx, float xy, float yy, float x0, float y0)
	{
		_e[0] = xx;
		_e[1] = yx;
		_e[2] = xy;
		_e[3] = yy;
		_e[4] = x0;
		_e[5] = y0;
	}

	/// <summary>
	/// Returns a new instance in every case, so the caller may change the result without touching
	/// the argument. Null becomes identity, and a Transform2d is copied straight from its array
	/// instead of through Elements.
	/// </summary>
	public static Transform2d FromMatrix(IMatrix? matrix)
	{
		if (matrix == null)
			return new Transform2d();
		if (matrix is Transform2d cloned)
			return new Transform2d(cloned._e[0], cloned._e[1], cloned._e[2], cloned._e[3], cloned._e[4], cloned._e[5]);
		var e = matrix.Elements;
		return new Transform2d(e[0], e[1], e[2], e[3], e[4], e[5]);
	}

	/// <summary>
	/// The live array, not a copy: writes through it change this transform.
	/// </summary>
	internal float[] RawElements => _e;

	/// <summary>
	/// A fresh copy on each call, so callers cannot alter the transform through it.
	/// </summary>
	public float[] Elements => new[] { _e[0], _e[1], _e[2], _e[3], _e[4], _e[5] };

	public float Xx
	{
		get => _e[0];
		set => _e[0] = value;
	}

	public float Xy
	{
		get => _e[2];
		set => _e[2] = value;
	}

	public float Yx
	{
		get => _e[1];
		set => _e[1] = value;
	}

	public float Yy
	{
		get => _e[3];
		set => _e[3] = value;
	}

	public float X0
	{
		get => _e[4];
		set => _e[4] = value;
	}

	public float Y0
	{
		get => _e[5];
		set => _e[5] = value;
	}

	public object ControlObject => this;

	public PointF TransformPoint(PointF point)
		=> new PointF(
			_e[0] * point.X + _e[2] * point.Y + _e[4],
			_e[1] * point.X + _e[3] * point.Y + _e[5]);

	public PointF TransformPoint(Point point)
		=> TransformPoint(new PointF(point.X, point.Y));

	public IMatrix ToEtoMatrix()
		=> Matrix.Create(_e[0], _e[1], _e[2], _e[3], _e[4], _e[5]);

	/// <summary>
	/// Only the off-diagonal terms are tested, to 1e-5; any scale, mirroring or offset still counts
	/// as axis aligned.
	/// </summary>
	public bool IsAxisAligned
		=> Math.Abs(_e[1]) < 1e-5f
		&& Math.Abs(_e[2]) < 1e-5f;

	public bool IsTranslationOnly
		=> Math.Abs(_e[0] - 1f) < 1e-5f
		&& Math.Abs(_e[1]) < 1e-5f
		&& Math.Abs(_e[2]) < 1e-5f
		&& Math.Abs(_e[3] - 1f) < 1e-5f;

	/// <summary>
	/// A negative diagonal (mirroring) passes, but a near-zero scale fails; both outputs are 1
	/// whenever false is returned.
	/// </summary>
	public bool IsAxisAlignedScale(out float scaleX, out float scaleY)
	{
		scaleX = 1;
		scaleY = 1;
		if (Math.Abs(_e[1]) > 1e-5f || Math.Abs(_e[2]) > 1e-5f)
			return false;
		if (Math.Abs(_e[0]) < 1e-5f || Math.Abs(_e[3]) < 1e-5f)
			return false;
		scaleX = _e[0];
		scaleY = _e[3];
		return true;
	}

	/// <summary>
	/// Unlike IsAxisAlignedScale, both diagonal terms must be positive and within 1e-4 of each
	/// other; the reported scale is xx.
	/// </summary>
	public bool IsAxisAlignedUniformScale(out float scale)
	{
		scale = 1;
		if (Math.Abs(_e[1]) > 1e-5f || Math.Abs(_e[2]) > 1e-5f)
			return false;
		if (_e[0] <= 0 || _e[3] <= 0)
			return false;
		if (Math.Abs(_e[0] - _e[3]) > 1e-4f)
			return false;
		scale = _e[0];
		return true;
	}

	public float Determinant => _e[0] * _e[3] - _e[2] * _e[1];

	/// <summary>
	/// Maps a point through first, then second: a translation by (5,0) then a scale by 2 gives x0 =
	/// 2*5 = 10, so (0,0) lands at (10,0).
	/// </summary>
	static Transform2d Compose(Transform2d first, Transform2d second)
	{
		// returns first*second
		var a = first._e;
		var b = second._e;
		return new Transform2d(
			b[0] * a[0] + b[2] * a[1],
			b[1] * a[0] + b[3] * a[1],
			b[0] * a[2] + b[2] * a[3],
			b[1] * a[2] + b[3] * a[3],
			b[0] * a[4] + b[2] * a[5] + b[4],
			b[1] * a[4] + b[3] * a[5] + b[5]);
	}

	/// <summary>
	/// Copies values instead of replacing the array, so RawElements holders see the new values.
	/// </summary>
	void Set(Transform2d other)
	{
		Array.Copy(other._e, _e, 6);
	}

	/// <summary>
	/// Prepend applies the argument to points before the current mapping, and Append applies it
	/// after; Translate, Scale, ScaleAt, Rotate, RotateAt and Skew all prepend.
	/// </summary>
	public void Prepend(IMatrix matrix) => Set(Compose(FromMatrix(matrix), this));
	public void Append(IMatrix matrix) => Set(Compose(this, FromMatrix(matrix)));

	public void Translate(float offsetX, float offsetY) => Prepend(new Transform2d(1, 0, 0, 1, offsetX, offsetY));
	public void Scale(float scaleX, float scaleY) => Prepend(new Transform2d(scaleX, 0, 0, scaleY, 0, 0));
	/// <summary>
	/// The offset keeps the centre fixed: scaleX 2 about centerX 10 gives x0 = 10 - 20 = -10, and
	/// 10 maps to 2*10 - 10 = 10.
	/// </summary>
	public void ScaleAt(float scaleX, float scaleY, float centerX, float centerY)
		=> Prepend(new Transform2d(scaleX, 0, 0, scaleY, centerX - centerX * scaleX, centerY - centerY * scaleY));

	/// <summary>
	/// Angle in degrees; 90 gives c = 0, s = 1, so (1,0) maps to (0,1).
	/// </summary>
	public void Rotate(float angle)
	{
		var radians = angle * Math.PI / 180.0;
		var c = (float)Math.Cos(radians);
		var s = (float)Math.Sin(radians);
		Prepend(new Transform2d(c, s, -s, c, 0, 0));
	}

	public void RotateAt(float angle, float centerX, float centerY)
	{
		var radians = angle * Math.PI / 180.0;
		var c = (float)Math.Cos(radians);
		var s = (float)Math.Sin(radians);
		var rotate = new Transform2d(c, s, -s, c, 0, 0);
		var toOrigin = new Transform2d(1, 0, 0, 1, -centerX, -centerY);
		var fromOrigin = new Transform2d(1, 0, 0, 1, centerX, centerY);
		// Moves the centre to the origin, rotates, moves back, then prepends that combined
		// mapping.
		Prepend(Compose(Compose(toOrigin, rotate), fromOrigin));
	}

	/// <summary>
	/// Angles in degrees; skewX adds tan(skewX)*y to x and skewY adds tan(skewY)*x to y.
	/// </summary>
	public void Skew(float skewX, float skewY)
	{
		var x = (float)Math.Tan(skewX * Math.PI / 180.0);
		var y = (float)Math.Tan(skewY * Math.PI / 180.0);
		Prepend(new Transform2d(1, y, x, 1, 0, 0));
	}

	/// <summary>
	/// Every new value is computed before any is written, since the formulas read the old elements.
	/// A determinant under 1e-9 leaves the matrix untouched and returns false. Example: scale (2,4)
	/// with offset (6,8) has det 8 and inverts to scale (0.5, 0.25) with offset (-3, -2).
	/// </summary>
	public bool TryInvert()
	{
		var det = Determinant;
		if (Math.Abs(det) < 1e-9f)
			return false;
		var xx = _e[3] / det;
		var xy = -_e[1] / det;
		var yx = -_e[2] / det;
		var yy = _e[0] / det;
		var x0 = -(xx * _e[4] + yx * _e[5]);
		var y0 = -(xy * _e[4] + yy * _e[5]);
		_e[0] = xx;
		_e[1] = xy;
		_e[2] = yx;
		_e[3] = yy;
		_e[4] = x0;
		_e[5] = y0;
		return true;
	}

	/// <summary>
	/// Throws in exactly the cases where TryInvert returns false.
	/// </summary>
	public void Invert()
	{
		if (!TryInvert())
			throw new InvalidOperationException("Matrix is not invertible");
	}

	public IMatrix Clone() => new Transform2d(_e[0], _e[1], _e[2], _e[3], _e[4], _e[5]);

	/// <summary>
	/// Nothing to release; only a managed array is held.
	/// </summary>
	public void Dispose()
	{
	}

	public override string ToString() => $"[{_e[0]}, {_e[1]}, {_e[2]}, {_e[3]}, {_e[4]}, {_e[5]}]";

	// The display pipeline handler (EtoDisplayPipelineGraphics) works with the transform as a value
	// in the geometry style: row/column elements, factory methods and products that return new
	// transforms. M00 = xx, M10 = yx, M01 = xy, M11 = yy.

	public double M00 => _e[0];
	public double M10 => _e[1];
	public double M01 => _e[2];
	public double M11 => _e[3];

	/// <summary>
	/// A new instance on each access, so changing it cannot affect other users.
	/// </summary>
	public static Transform2d Identity => new Transform2d();

	public static Transform2d Translation(double dx, double dy) => new Transform2d(1, 0, 0, 1, (float)dx, (float)dy);

	/// <summary>
	/// Counter-clockwise rotation about the origin, in radians.
	/// </summary>
	public static Transform2d Rotation(double angleRadians)
	{
		// The same element layout Rotate builds, but returned as a new value instead of being
		// prepended.
		var c = (float)Math.Cos(angleRadians);
		var s = (float)Math.Sin(angleRadians);
		return new Transform2d(c, s, -s, c, 0, 0);
	}

	/// <summary>
	/// Scale about an anchor point, which stays fixed.
	/// </summary>
	public static Transform2d Scale(Rhino.Geometry.Point2d anchor, double scaleX, double scaleY)
		=> new Transform2d((float)scaleX, 0, 0, (float)scaleY, (float)(anchor.X - anchor.X * scaleX), (float)(anchor.Y - anchor.Y * scaleY));

	/// <summary>
	/// Elements in Eto's order: xx, yx, xy, yy, x0, y0.
	/// </summary>
	public static Transform2d FromAffineElements(float[] elements)
		=> new Transform2d(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);

	/// <summary>
	/// Outputs follow the row/column names: m10 is yx and m01 is xy.
	/// </summary>
	public void GetAffineElements(out double m00, out double m10, out double m01, out double m11, out double tx, out double ty)
	{
		m00 = _e[0];
		m10 = _e[1];
		m01 = _e[2];
		m11 = _e[3];
		tx = _e[4];
		ty = _e[5];
	}

	public bool IsValid
	{
		get
		{
			// False if any of the six elements is NaN or infinite.
			foreach (var e in _e)
				if (float.IsNaN(e) || float.IsInfinity(e))
					return false;
			return true;
		}
	}

	public bool TryGetInverse(out Transform2d inverse)
	{
		// Inverts a copy, so this transform is left unchanged; on failure the out value is
		// identity, not null.
		inverse = new Transform2d(_e[0], _e[1], _e[2], _e[3], _e[4], _e[5]);
		if (inverse.TryInvert())
			return true;
		inverse = Identity;
		return false;
	}

	/// <summary>
	/// The same mapping as a 3-D transform in the XY plane.
	/// </summary>
	public Rhino.Geometry.Transform ToTransform()
	{
		// The linear part goes into the upper-left 2x2 and the offset into column 3; the Z row and
		// column stay identity, so z passes through unchanged.
		var xf = Rhino.Geometry.Transform.Identity;
		xf.M00 = _e[0];
		xf.M01 = _e[2];
		xf.M03 = _e[4];
		xf.M10 = _e[1];
		xf.M11 = _e[3];
		xf.M13 = _e[5];
		return xf;
	}

	/// <summary>
	/// a * b maps a point through b first, then a.
	/// </summary>
	public static Transform2d operator *(Transform2d a, Transform2d b) => Compose(b, a);

	/// <summary>
	/// Computed in double from the float elements; the offset is applied, unlike in the vector
	/// overload below.
	/// </summary>
	public static Rhino.Geometry.Point2d operator *(Transform2d t, Rhino.Geometry.Point2d p)
		=> new Rhino.Geometry.Point2d(t._e[0] * p.X + t._e[2] * p.Y + t._e[4], t._e[1] * p.X + t._e[3] * p.Y + t._e[5]);

	/// <summary>
	/// Vectors are not moved by the translation part.
	/// </summary>
	public static Rhino.Geometry.Vector2d operator *(Transform2d t, Rhino.Geometry.Vector2d v)
		=> new Rhino.Geometry.Vector2d(t._e[0] * v.X + t._e[2] * v.Y, t._e[1] * v.X + t._e[3] * v.Y);
}
