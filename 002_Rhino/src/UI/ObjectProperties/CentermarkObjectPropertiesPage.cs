/*
 * Supplies the properties-panel page for center-mark objects. The generic dimension page base
 * calls the two factory overrides to build the panel and its view model. The other overrides give
 * the page its titles, its SVG resource id and its icon.
 */
using System.Reflection;
using Rhino.DocObjects;
using Rhino.UI.Controls;
using Rhino.UI.ViewModels;
using Rhino.Resources;

namespace Rhino.UI.ObjectProperties
{
  class CentermarkObjectPropertiesPage : V6DimensionPropertiesPage<CentermarkObject>
  {
    protected override AnnotationPanel NewAnnotationPanel() => new CentermarkDimensionPanel(true);

    protected override AnnotationViewModel NewAnnotationViewModel(uint argsRuntimeSerialNumber, Rhino.RhinoDoc rhinoDoc, CentermarkObject[] selectedObjects)
    {
      // The view model gets the same serial number, document and selected center-marks that the
      // base page passes in, plus Cep.Properties.
      return new CentermarkDimensionViewModel(argsRuntimeSerialNumber, rhinoDoc, selectedObjects, Cep.Properties);
    }

    private readonly Assembly m_asm = typeof(CentermarkObjectPropertiesPage).Assembly;

    public override string EnglishPageTitle => "Center-mark";

    public override string LocalPageTitle => Localization.LocalizeString("Center-mark", m_asm, 251);

    public override string PageIconEmbeddedResourceString => ResourceIds.Svg_CenterMarkSvg;

    public override System.Drawing.Icon PageIcon(System.Drawing.Size sizeInPixels)
    {
      return LoadIcon("prop_centermark_dim", sizeInPixels);
    }
  }
}
