// Stand-in for the CAD host's kinds of render-content user controls a menu task origin comes from.
namespace Rhino.UI.Controls.BreadCrumbUI
{
  public enum RhRdkUserControl { Bitmap, Grid, List, Tree, Breadcrumb }
}
