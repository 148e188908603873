/*
 * Supplies the object properties page for linear dimension objects by filling in the shared
 * V6DimensionPropertiesPage base with a linear-dimension panel, a view model built from the
 * current selection, English and localized titles, and an icon. The two factory overrides build
 * the page content, and the remaining members only describe how the page is labelled and drawn.
 */
using Eto.Drawing;
using Rhino.DocObjects;
using Rhino.UI.Controls;
using Rhino.UI.ViewModels;
using System.Reflection;

namespace Rhino.UI.ObjectProperties
{
  class LinearDimensionObjectPropertiesPage : V6DimensionPropertiesPage<LinearDimensionObject>
  {
    /// <summary>
    /// This class's own assembly is read once and used as the lookup scope for the localized title
    /// string.
    /// </summary>
    readonly Assembly m_asm = typeof(LinearDimensionObjectPropertiesPage).Assembly;

    protected override AnnotationPanel NewAnnotationPanel()
    {
      return new LinearDimensionPanel(true);
    }

    // The json encoded object passed to javascript for a LinearDimension is
    // NOT the same one that is passed to LinearDimensionPanel.
    protected override AnnotationViewModel NewAnnotationViewModel(uint argsRuntimeSerialNumber, RhinoDoc rhinoDoc, LinearDimensionObject[] selectedObjects)
    {
      // The serial number, document and selected objects are passed through unchanged, with
      // ViewModels.Cep.Properties added as the final argument.
      return new LinearDimensionViewModel(argsRuntimeSerialNumber, rhinoDoc, selectedObjects, ViewModels.Cep.Properties);
    }

    public override string EnglishPageTitle => "Linear Dimension";

    /// <summary>
    /// The English text and resource number 252 are looked up in this class's assembly.
    /// </summary>
    public override string LocalPageTitle => Localization.LocalizeString("Linear Dimension", m_asm, 252);

    public override string PageIconEmbeddedResourceString => Rhino.Resources.ResourceIds.Svg_DimHorizontalSvg;
    public override System.Drawing.Icon PageIcon(System.Drawing.Size sizeInPixels)
    {
      return LoadIcon("prop_linear_dim", sizeInPixels);
    }
  }
}
