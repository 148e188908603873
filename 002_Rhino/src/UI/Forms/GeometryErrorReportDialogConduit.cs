/*
 * Draws the model held in Model into the single viewport whose id matches ViewportId, hides the
 * document's own objects there, and reports the model's extent for bounding-box and zoom-extents
 * calculations. ModelBounds unions the world-aligned boxes of every object that has geometry, and
 * the dialog also uses it to frame the camera. Breps and meshes are shaded with a material built
 * from the current layer colour, curves are drawn black, and points use the default style.
 */
using Rhino.Display;
using Rhino.FileIO;
using Rhino.Geometry;
using System;

namespace Rhino.UI.Forms
{
  class GeometryErrorReportDialogConduit : DisplayConduit
  {
    public Guid ViewportId { get; set; }
    public File3dm Model { get; set; }

    public GeometryErrorReportDialogConduit(RhinoViewport vp)
    {
      // Enabled at construction, so it draws as soon as it exists; its owner disables it on
      // disposal.
      Enabled = true;
    }

    internal BoundingBox ModelBounds()
    {
      // Stays Unset when there is no model or none of its objects has geometry.
      var bbox = BoundingBox.Unset;

      var model = this.Model;

      if (null != model)
      {
        foreach (var myObj in model.Objects)
        {
          var geom = myObj.Geometry;
          if (null == geom)
            continue;

          // Boxes are aligned to the world XY plane, not fitted tightly to each object.
          bbox.Union(geom.GetBoundingBox(Plane.WorldXY));
        }
      }

      return bbox;
    }

    protected override void CalculateBoundingBox(CalculateBoundingBoxEventArgs args)
    {
      if (ViewportId == args.Viewport.Id)
      {
        args.IncludeBoundingBox(ModelBounds());
      }
    }

    protected override void CalculateBoundingBoxZoomExtents(CalculateBoundingBoxEventArgs args)
    {
      if (ViewportId == args.Viewport.Id)
      {
        args.IncludeBoundingBox(ModelBounds());
      }
    }

    protected override void PreDrawObject(DrawObjectEventArgs args)
    {
      if (ViewportId == args.Viewport.Id)
      {
        // Hides the document's own objects, so the preview shows only the loaded model.
        args.DrawObject = false;
      }
    }

    protected override void PostDrawObjects(DrawEventArgs args)
    {
      // A document is required because the shading colour comes from its current layer.
      if (ViewportId == args.Viewport.Id && null != args.RhinoDoc)
      {
        var color = args.RhinoDoc.Layers.CurrentLayer.Color;
        var material = args.Display.SetupDisplayMaterial(color);
        var model = this.Model;
        if (null != model)
        {
          foreach (var myObj in model.Objects)
          {
            var geom = myObj.Geometry;
            if (null == geom)
              continue;

            // Checked in order Brep, Point, Curve, Mesh; any other geometry type is skipped.
            var geomBrep = geom as Brep;
            if (null != geomBrep)
            {
              args.Display.DrawBrepShaded(geomBrep, material);
              args.Display.DrawBrepWires(geomBrep, color);
            }
            else
            {
              var geomPoint = geom as Point;
              if (null != geomPoint)
              {
                args.Display.DrawPoint(geomPoint.Location);
              }
              else
              {
                var geomCurve = geom as Curve;
                if (null != geomCurve)
                {
                  args.Display.DrawCurve(geomCurve, System.Drawing.Color.Black, 2);
                }
                else
                {
                  var geomMesh = geom as Mesh;
                  if (null != geomMesh)
                  {
                    args.Display.DrawMeshShaded(geomMesh, material);
                  }
                }
              }
            }
          }
        }
      }
    }
  }
}
