/*
 * Paint and stroke settings of an SVG shape, with FillDark and StrokeDark paints kept alongside
 * Fill and Stroke, plus unrecognized attributes and a list of transforms.
 */
using System.Collections.Generic;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;


interface ISvgElement : ISvgObject
{
  ISFill Fill { get; set; }
  ISFill FillDark {  get; set; }
  
  ISFill Stroke { get; set; }
  ISFill StrokeDark { get; set; }
  NumericValue StrokeWidth { get; set; }
  StrokeLineCap StrokeLineCap { get; set; }
  StrokeLineJoin StrokeLineJoin { get; set; }
  List<UnknownAttribute> UnknownAttributes { get; set; }
  List<ISvgTransform> Transforms { get; set; }
}
