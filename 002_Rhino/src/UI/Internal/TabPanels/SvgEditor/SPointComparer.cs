using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

/// <summary>
/// Used to compare if two SPoint are equal (with a tolerance)
/// </summary>
internal class SPointComparer : IEqualityComparer<SPoint>
{
  private float Tolerance { get; }

  internal SPointComparer(float tolerance = 0.1f)
  {
    Tolerance = tolerance;
  }

  /// <summary>
  /// Compare two SPoint and return true if they are the same
  /// </summary>
  /// <param name="one">src 1</param>
  /// <param name="two">src 2</param>
  /// <returns>True if the two SPoint are the same</returns>
  public bool Equals(SPoint one, SPoint two)
  {
    double delta_x = one.X - two.X;
    double delta_y = one.Y - two.Y;

    // Each axis is checked separately, and a difference equal to the tolerance still matches. With
    // 0.1, (0,0) and (0.1,0.1) match although they are about 0.14 apart.
    if (System.Math.Abs(delta_x) > Tolerance) return false;
    if (System.Math.Abs(delta_y) > Tolerance) return false;

    return true;
  }

  /// <summary>
  /// Get the hash code for a SPoint
  /// </summary>
  /// <param name="point">Source</param>
  /// <returns>Hashcode for a SPoint</returns>
  public int GetHashCode(SPoint point)
  {
    return point.GetHashCode();
  }
}
