/*
 * Supplies the radial dimension properties page: a RadialDimensionPanel bound to a
 * RadialDimensionViewModel for the selected RadialDimensionObject items, together with English and
 * localized titles and its icons. PageInstance tries the SVG resource id first, while PageIcon
 * loads "prop_radial_dim" at the requested pixel size.
 */
using System.Drawing;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.UI.ViewModels;
using Rhino.UI.Controls;
using Rhino.Commands;

namespace Rhino.UI.ObjectProperties
{
  class RadialDimensionObjectPropertiesPage :
    V6DimensionPropertiesPage<RadialDimensionObject>
  {
    protected override AnnotationPanel NewAnnotationPanel() =>
      new RadialDimensionPanel(true);

    protected override AnnotationViewModel NewAnnotationViewModel(uint argsRuntimeSerialNumber, RhinoDoc rhinoDoc, RadialDimensionObject[] selectedObjects) =>
      new RadialDimensionViewModel(argsRuntimeSerialNumber, rhinoDoc, selectedObjects, ViewModels.Cep.Properties);

    public override string EnglishPageTitle => "Radial Dimension";

    public override string LocalPageTitle => Localization.LocalizeString("Radial Dimension", m_asm, 253);

    public override string PageIconEmbeddedResourceString => Rhino.Resources.ResourceIds.Svg_DimRadialSvg;

    public override System.Drawing.Icon PageIcon(System.Drawing.Size sizeInPixels) => LoadIcon("prop_radial_dim", sizeInPixels);

    /// <summary>
    /// This class's own assembly, passed as context when the page title is localized.
    /// </summary>
    readonly System.Reflection.Assembly m_asm = typeof(RadialDimensionObjectPropertiesPage).Assembly;
  }
}
