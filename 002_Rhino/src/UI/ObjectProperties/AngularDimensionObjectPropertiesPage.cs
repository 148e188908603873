/*
 * Supplies the properties-panel page for angular dimension objects. The generic dimension page
 * base calls the two factory overrides to build the panel and its view model. The other overrides
 * give the page its English title, its localized title and its icon.
 */
using System.Reflection;
using Rhino.DocObjects;
using Rhino.UI.Controls;
using Rhino.UI.ViewModels;
using Rhino.Resources;

namespace Rhino.UI.ObjectProperties
{
  class AngularDimensionObjectPropertiesPage : V6DimensionPropertiesPage<AngularDimensionObject>
  {
    protected override AnnotationPanel NewAnnotationPanel() => new AngularDimensionPanel(true);

    protected override AnnotationViewModel NewAnnotationViewModel(uint argsRuntimeSerialNumber, Rhino.RhinoDoc rhinoDoc, AngularDimensionObject[] selectedObjects)
    {
      return new AngularDimensionViewModel(argsRuntimeSerialNumber, rhinoDoc, selectedObjects, Cep.Properties);
    }

    private readonly Assembly m_asm = typeof(AngularDimensionObjectPropertiesPage).Assembly;

    public override string EnglishPageTitle => "Angular Dimension";

    /// <summary>
    /// The localized title is looked up in the assembly held in m_asm, under id 74.
    /// </summary>
    public override string LocalPageTitle => Localization.LocalizeString("Angular Dimension", m_asm, 74);

    public override string PageIconEmbeddedResourceString => ResourceIds.Svg_DimAngleSvg;

    public override System.Drawing.Icon PageIcon(System.Drawing.Size sizeInPixels)
    {
      return LoadIcon("prop_angular_dim", sizeInPixels);
    }
  }
}
