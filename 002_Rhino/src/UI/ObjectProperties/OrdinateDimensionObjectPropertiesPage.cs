/*
 * Adds the page shown for selected ordinate dimension objects. The base dimension page calls the
 * two factory methods to get an ordinate-specific panel and view model, and this class adds the
 * page title and icon.
 */
using Rhino.DocObjects;
using Rhino.UI.Controls;
using System.Reflection;
using Rhino.UI.ViewModels;
using Rhino.Resources;

namespace Rhino.UI.ObjectProperties
{
    class OrdinateDimensionObjectPropertiesPage : V6DimensionPropertiesPage<OrdinateDimensionObject>
    {
        protected override AnnotationPanel NewAnnotationPanel()
        {
            return new OrdinateDimensionPanel(true);
        }

        protected override AnnotationViewModel NewAnnotationViewModel(uint argsRuntimeSerialNumber, Rhino.RhinoDoc rhinoDoc, OrdinateDimensionObject[] selectedObjects)
        {
            // The view model gets the caller's serial number, document and selected objects along
            // with Cep.Properties.
            return new OrdinateDimensionViewModel(argsRuntimeSerialNumber, rhinoDoc, selectedObjects, Cep.Properties);
        }

        readonly Assembly m_asm = typeof(OrdinateDimensionObjectPropertiesPage).Assembly;

        public override string EnglishPageTitle => "Ordinate Dimension";

        /// <summary>
        /// Localized against the assembly held in m_asm, while EnglishPageTitle keeps the fixed
        /// text.
        /// </summary>
        public override string LocalPageTitle => Localization.LocalizeString("Ordinate Dimension", m_asm, 218);

        public override string PageIconEmbeddedResourceString => ResourceIds.Svg_DimOrdinateSvg;

        public override System.Drawing.Icon PageIcon(System.Drawing.Size sizeInPixels)
        {
            return LoadIcon("prop_ordinate_dim", sizeInPixels);
        }


    }
}
