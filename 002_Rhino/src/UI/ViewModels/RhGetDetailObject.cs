using Eto.Forms;
using Eto.Drawing;
using Eto.ExtendedRichTextArea;
using Newtonsoft.Json.Linq;
using Rhino.Geometry;
using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using Rhino.Display;
using Rhino.DocObjects;

namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// Lets a pick accept only detail views whose viewport uses a parallel projection.
  /// </summary>
  class RhGetDetailObject : GetObject
  {
    /// <summary>
    /// Geometry filter override that only accepts detail views with a parallel projection.
    /// </summary>
    /// <param name="obj">RhinoObject</param>
    /// <param name="geom">Geometry</param>
    /// <param name="ci">ComponentIndex</param>
    /// <returns>true for parallel detail view, false otherwise</returns>
    public override bool CustomGeometryFilter(RhinoObject obj, GeometryBase geom, ComponentIndex ci)
    {
      // Stays false for null objects and for anything that is not a detail view, so those are
      // rejected.
      bool rc = false;
      if (obj != null)
      {
        DetailViewObject dvo = obj as DetailViewObject;
        if (dvo != null)
        {
          // A perspective detail view yields false here and cannot be picked.
          rc = dvo.Viewport.IsParallelProjection;
        }
      }
      return rc;
    }
  }
}
