/*
 * SVG document that is itself a nestable object, holding width, height and a relationship tree;
 * elements are added under a parent, documents nest, and lookups find parents by type or
 * definitions by Id.
 */
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.SvgEditor.Data;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  interface ISvgDocument : ISvgObject, ISvgNestable
  {
    double Width { get; set; }
    double Height { get; set; }

    SvgRelationshipTree Tree { get; }

    bool AddElement(ISvgNestable parent, ISvgObject child);
    SvgNode TreeRoot { get; }
    bool AddDocument(ISvgDocument svgDocument);
    IReadOnlyList<ISvgObject> GetAllElements();

    List<TElement> GetElementsWithoutDocument<TElement>() where TElement : ISvgObject;
    bool TryGetParent<TElement>(ISvgObject element, out TElement parent) where TElement : ISvgObject;
    /// <summary>
    /// NotNullWhen(true) tells the compiler that definition is non-null whenever the method returns
    /// true.
    /// </summary>
    bool TryGetDefinition(string definitionId, [NotNullWhen(true)]out ISvgObject definition);
  }
}
