/*
 * Shows an ISvgObject only as a fixed 48 by 48 raster. Its bounds are an empty rectangle, it has
 * no grips, and it ignores move and scale, so it cannot be edited here.
 */
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

internal class InteractiveSvgUnknownElement : InteractiveSvgElement
{
    internal InteractiveSvgUnknownElement(ISvgObject element) : base(element) {}
	
    internal override RectangleF GetBoundingBox()
    {
	    // A default RectangleF has zero position and size.
	    return new RectangleF();
    }
    
    internal override void Render(Graphics g, Pen pen, Brush brush, float scale = 1f)
    {
	    // Each call builds a new 48x48 document that holds only this element, serializes it and
	    // rasterizes the result into a 48x48 bitmap. If serialization fails, nothing is drawn.
	    var doc = new SvgDocument(48, 48, "1.1");
	    doc.AddElement(doc, Element);
	    if (!SvgSerializer.Serialize(doc, out var svgBounds))
		    return;
	    var bitmap = ImageResources.CreateEtoBitmap(svgBounds, 48, 48, false);
	    ImageUtils.RenderImagePixelPerfect(g, bitmap);
    }
    
    internal override void RenderOverlays(Graphics g, Pen pen, Brush brush, bool multiSelect)
    {
	    //no op
    }
    
    internal override void Translate(PointF from, PointF to)
    {
	    //no op
    }
    
    internal override void Scale(PointF origin, Size oldSize, Size newSize)
    {
	    //no op
    }
    
    internal override List<InteractiveSvgGrip> GenerateGrips() => new List<InteractiveSvgGrip>();
    
    public override string ToString() => $"Unknown : {Element?.ToString() ?? "SvgElement"}";
}
