/*
 * Holds a point in screen coordinates as two floats and converts it to and from a control's local
 * coordinates through Eto's PointToScreen and PointFromScreen. IsInside moves the point into the
 * control's local space and tests it against a rectangle that runs from the origin to the
 * control's size. Distance gives the straight-line distance between two points. The record members
 * are overridden explicitly, so ToString prints both values and equality compares X and Y with the
 * default float comparer.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Text;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// A struct that represents a screen point
  /// </summary>
  record struct ScreenPointF(float X, float Y)
  {
    /// <summary>
    /// Both coordinates are float.MinValue, which puts the point far from any real screen position,
    /// so IsInside returns false for it on any control.
    /// </summary>
    public static ScreenPointF OffScreen => new(float.MinValue, float.MinValue);

    public static ScreenPointF FromLocal(Control control, PointF localPoint)
    {
      // Calculate Screen Points of location + positions
      PointF screenPos = control.PointToScreen(localPoint);
      return new(screenPos.X, screenPos.Y);
    }

    public readonly PointF ToLocal(Control control)
    {
      return control.PointFromScreen(new PointF(this.X, this.Y));
    }

    public readonly bool IsInside(Control? control)
    {
      if (control is null) return false;
      // A control with zero or negative width or height has no area, so no point can be inside it.
      if (control.Width <= 0) return false;
      if (control.Height <= 0) return false;

      // The bounds start at the origin because ToLocal makes the point relative to the control's
      // own top-left corner, so the control's position on screen plays no part here.
      RectangleF localBounds = new(PointF.Empty, control.Bounds.Size);
      PointF localMousePos = ToLocal(control);
      return localBounds.Contains(localMousePos);
    }

    /// <summary>
    /// The distance is computed in double and then cast to float; for the points (0,0) and (3,4) it
    /// is sqrt(9+16)=5.
    /// </summary>
    public readonly float Distance(ScreenPointF other)
    {
      var xVal = Math.Pow(other.X - this.X, 2);
      var yVal = Math.Pow(other.Y - this.Y, 2);

      return (float)Math.Sqrt(xVal + yVal);
    }

    public PointF ToPointF()
    {
      return new PointF(X, Y);
    }

    #region RecordOverrides
    public override readonly string ToString()
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("ScreenPointF");
      sb.Append(" { ");
      if (PrintMembers(sb))
      {
        sb.Append(' ');
      }
      sb.Append('}');
      return sb.ToString();
    }

    readonly bool PrintMembers(StringBuilder builder)
    {
      builder.Append("X = ");
      builder.Append(X.ToString());
      builder.Append(", Y = ");
      builder.Append(Y.ToString());
      return true;
    }

    public override readonly int GetHashCode()
    {
      // The X hash is multiplied by a fixed factor before the Y hash is added, so a point and the
      // same point with X and Y swapped usually hash differently.
      return EqualityComparer<float>.Default.GetHashCode(this.X) * -1521134295 + EqualityComparer<float>.Default.GetHashCode(this.Y);
    }

    public readonly bool Equals(ScreenPointF other)
    {
      return EqualityComparer<float>.Default.Equals(this.X, other.X) && EqualityComparer<float>.Default.Equals(this.Y, other.Y);
    }

    public readonly void Deconstruct(out float X, out float Y)
    {
      X = this.X;
      Y = this.Y;
    }
    #endregion
  }
}
