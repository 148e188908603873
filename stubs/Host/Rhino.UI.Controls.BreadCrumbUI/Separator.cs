// Stand-in for the CAD host's placement of separators around a content menu task.
namespace Rhino.UI.Controls.BreadCrumbUI
{
  public enum Separator { None, Before, After, BeforeAndAfter }
}
