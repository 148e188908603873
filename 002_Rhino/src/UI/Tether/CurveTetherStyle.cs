namespace Rhino.UI.Tether;

/// <summary>The different curve tether styles.</summary>
public enum CurveTetherStyle
{
  /// <summary>Tangent to on-screen curve.</summary>
  ScreenTangent = 1,

  /// <summary>Tangent to world curve.</summary>
  WorldTangent = 2,

  /// <summary>Perpendicular to on-screen curve.</summary>
  ScreenPerpendicular = 3,

  /// <summary>Maximum curvature.</summary>
  MaximumCurvature = 4
}
