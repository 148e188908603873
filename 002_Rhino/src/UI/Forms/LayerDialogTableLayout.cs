/*
 * A layer-dialog table layout that passes false to its base constructor.
 */
using Rhino.UI.Controls;

namespace Rhino.UI.Forms
{
  class LayerDialogTableLayout : Controls.RhinoDialogTableLayout
  {
    public LayerDialogTableLayout() : base(false)
    {
    }
  }
}
