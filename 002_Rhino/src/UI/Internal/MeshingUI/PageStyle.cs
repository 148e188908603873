/*
 * Six page styles, Properties through PerObject, numbered 0 to 5.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.MeshingUI
{
  public enum PageStyle
  {
    Properties,
    Mesh,
    Stl,
    Analysis,
    ParamsOnly,
    PerObject,
  }
}
