// Stand-in for the CAD host's results of a get.
namespace Rhino.Input
{
  public enum GetResult : uint { NoResult = 0, Cancel = 1, Nothing = 2, Option = 3, Number = 4, Color = 5, Undo = 6, Miss = 7, Point = 8, Point2d = 9, Line2d = 10, Rectangle2d = 11, Object = 12, String = 13, CustomMessage = 14, Timeout = 15, Circle = 16, Plane = 17, Cylinder = 18, Sphere = 19, Angle = 20, Distance = 21, Direction = 22, Frame = 23, User1 = 0xffffffff - 4, User2 = 0xffffffff - 3, User3 = 0xffffffff - 2, User4 = 0xffffffff - 1, User5 = 0xffffffff, ExitRhino = 0x0FFFFFFF }
}
