/*
 * Decides whether a leader would draw nothing, using override values where given and the leader's
 * own settings otherwise.
 */
using Rhino.Geometry;
using Rhino.DocObjects;

namespace Rhino.UI.ViewModels
{
  internal static class RLeaderVisibility
  {
    internal static bool IsInvisible(Leader leader, DimensionStyle.LeaderCurveStyle? curveOverride, DimensionStyle.ArrowType? arrowOverride)
    {
      // A null leader is reported as visible rather than invisible.
      if (leader is null)
        return false;

      var curve = curveOverride ?? leader.LeaderCurveStyle;
      var arrow = arrowOverride ?? (DimensionStyle.ArrowType)leader.LeaderArrowType;
      // Example: curve override None, arrow override null with the leader's arrow None, and empty
      // PlainText gives true; any text makes it false.
      return curve == DimensionStyle.LeaderCurveStyle.None
        && arrow == DimensionStyle.ArrowType.None
        && string.IsNullOrEmpty(leader.PlainText);
    }
  }
}
