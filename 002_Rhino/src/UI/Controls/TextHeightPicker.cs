/*
 * Prompts for two points, the second rubber-banded from the first, and returns their distance as a
 * text height, echoing it to the command line. It returns false if either pick is not a point or
 * the points coincide.
 */
using Rhino.Geometry;
using Rhino.Input.Custom;

namespace Rhino.UI.Controls
{
  internal static class TextHeightPicker
  {
    public static bool TryPick(out double distance)
    {
      distance = 0;

      RhinoApp.WriteLine(Localization.LocalizeString("First point of text height", 4900));
      var gp1 = new GetPoint();
      gp1.SetCommandPrompt("");
      if (gp1.Get() != Rhino.Input.GetResult.Point)
        return false;
      Point3d pt0 = gp1.Point();

      RhinoApp.WriteLine(Localization.LocalizeString("Second point of text height", 4901));
      var gp2 = new GetPoint();
      gp2.SetCommandPrompt("");
      gp2.SetBasePoint(pt0, true);
      gp2.DrawLineFromPoint(pt0, true);
      if (gp2.Get() != Rhino.Input.GetResult.Point)
        return false;
      Point3d pt1 = gp2.Point();

      distance = pt0.DistanceTo(pt1);
      // A distance is never negative, so this only rejects a zero result from picking the same
      // point twice.
      if (distance <= 0)
        return false;
      var txt = Localization.LocalizeString("Text height", 4902);
      RhinoApp.WriteLine($"{txt}: {distance}");
      return true;
    }
  }
}
