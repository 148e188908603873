/*
 * Models an SVG root element. It stores document-level attributes, initialised from SvgDefaults,
 * and an SvgRelationshipTree whose root is the document itself and which holds every nested
 * element. The ISvgDocument members forward to that tree, so every addition, insertion, removal
 * and replacement goes through it. Copy builds its tree from the source tree, and AddDocument
 * grafts another document's elements, without that document's root, into this tree.
 */
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Data;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

internal class SvgDocument : ISvgDocument, ISvgElement
{
  #region Tree
  public SvgRelationshipTree Tree { get; set; }
  public SvgNode TreeRoot {  get { return Tree.Root; } }
  #endregion

  #region Embedded Docs
  /// <summary>
  /// Used for internal IsEmbeddedDocuments only. Drawing code needs a way to know if the doc is supposed to be internal or a document
  /// </summary>
  private bool InternalIsEmbeddedDoc { get; }
  /// <summary>
  /// This is true only for documents made with the markup constructor, which also keeps the markup
  /// in SourceSvg.
  /// </summary>
  public bool IsEmbeddedDoc() => InternalIsEmbeddedDoc;

  /// <summary>
  /// The source markup of an internal embedded doc
  /// </summary>
  public string SourceSvg { get; internal set; }

  #endregion

  #region Document properties
  internal string Filename { get; set; } = string.Empty;

  public string Id { get; set; } = string.Empty;
  public string Version { get; set; } = "1.1";

  public ISFill Fill { get;  set; } = SvgDefaults.Fill;
  public ISFill FillDark { get;  set; } = SvgDefaults.FillDark;
  public ISFill Stroke { get; set; } = SvgDefaults.Stroke;
  public ISFill StrokeDark { get; set; } = SvgDefaults.StrokeDark;
  public StrokeLineCap StrokeLineCap { get; set; } = SvgDefaults.StrokeLineCap;
  public StrokeLineJoin StrokeLineJoin { get; set; } = SvgDefaults.StrokeLineJoin;
  public NumericValue StrokeWidth { get; set; } = SvgDefaults.StrokeWidth;
  public SBounds ViewBox { get; set; }
  public List<UnknownAttribute> UnknownAttributes { get; set; } = new List<UnknownAttribute>();
  public List<ISvgTransform> Transforms { get; set; } = new List<ISvgTransform>();

  #endregion

  public string Name => "svg";
  public int UniqueId { get; set; }
  public double Width { get; set; }
  public double Height { get; set; }
  public SvgDocument() : this(0, 0, "1.1") { }

  public SvgDocument(string svg, double width, double height) : this(width, height, "1.1")
  {
    SourceSvg = svg;
    InternalIsEmbeddedDoc = true;
  }
  public SvgDocument(Size size) : this(size.Width, size.Height, "1.1") { }
  /// <summary>
  /// All other constructors chain here. The ViewBox starts at the origin with the given width and
  /// height, the element gets a fresh UniqueId, and a new tree is rooted at this document.
  /// </summary>
  public SvgDocument(double width, double height, string version = "1.1")
  {
    Width = width;
    Height = height;
    Version = version;
    SourceSvg = string.Empty;
    ViewBox = new SBounds(
        new NumericValue(0, NumberUnit.None),
      new NumericValue(0, NumberUnit.None),
      new NumericValue(Width, NumberUnit.None),
      new NumericValue(Height, NumberUnit.None));
    UniqueId = SvgElementIds.NewId();

    Tree = SvgRelationshipTree.CreateTree(this);
  }

  /// <summary>
  /// The copy keeps the fresh id from its constructor unless newGuid is false, in which case it
  /// reuses this UniqueId. Fill and stroke values are assigned as they are. Transforms and
  /// UnknownAttributes get new lists of the same items, so adding to one document's list leaves the
  /// other's unchanged. ViewBox is not assigned, so the copy takes the one the constructor derives
  /// from Width and Height.
  /// </summary>
  public SvgDocument Copy(bool newGuid = false)
  {
    var doc = new SvgDocument(this.Width, this.Height, Version)
    {
      Fill = Fill,
      FillDark = FillDark,
      Stroke = Stroke,
      StrokeDark = StrokeDark,
      StrokeWidth = StrokeWidth,
      StrokeLineCap = StrokeLineCap,
      StrokeLineJoin = StrokeLineJoin,
      Id = Id,
      Transforms = new List<ISvgTransform>(Transforms),
      UnknownAttributes = new List<UnknownAttribute>(UnknownAttributes),
      SourceSvg = SourceSvg,
      Filename = Filename,
    };
    if (!newGuid)
      doc.UniqueId = UniqueId; 

    //regardless of the ID, create a new tree.
    doc.Tree = SvgRelationshipTree.CreateTree(Tree);
    return doc;
  }

  #region ISvgDocument

  /// <summary>
  /// Document's GetElements() returns the tree without the doc as the root.
  /// </summary>
  /// <returns>Elements within the tree without the document itself.</returns>
  public IReadOnlyList<ISvgObject> GetAllElements()
  {
    return this.GetElementsWithoutDocument<ISvgObject>();
  }
  /// <summary>
  /// The root is left out by comparing UniqueId, not by reference, and then only elements of type
  /// TElement are kept. Each call returns a new list.
  /// </summary>
  public List<TElement> GetElementsWithoutDocument<TElement>() where TElement : ISvgObject
  {

    var children = Tree.GetAllElements().Where(e => e.UniqueId != UniqueId).OfType<TElement>().ToList() ?? new List<TElement>();
    return children;
  }
  public bool TryGetParent<TElement>(ISvgObject element, out TElement parent) where TElement : ISvgObject
  {
    return Tree.TryGetParent<TElement>(element, out parent);
  }
  public bool TryGetChildren<TElement>(ISvgObject element, out List<TElement> children) where TElement : ISvgObject
  {
    return Tree.TryGetChildren<TElement>(element, out children);
  }
  public bool AddElement(ISvgNestable parent, ISvgObject child)
  {
    return Tree.TryAdd(parent, child);
  }
  public bool InsertElementAt(ISvgObject parent, ISvgObject child, int index)
  {
    return Tree.InsertAt(index, parent, child);
  }
  public bool RemoveElement(ISvgObject svgObject, SvgRemoval removal = SvgRemoval.InsertChildrenAtIndex)
  {
    return Tree.Remove(svgObject, removal);
  }
  public bool ReplaceElement(ISvgObject element)
  {
    return Tree.Replace(element);
  }
  #endregion

  /// <summary>
  /// Adds a document's contents to self in the tree
  /// </summary>
  /// <param name="svgDocument">SvgDocument to add</param>
  public bool AddDocument(ISvgDocument svgDocument)
  {
    // A document whose root has no children adds nothing and returns false. Otherwise true is
    // returned after the graft.
    if (svgDocument.TreeRoot.Children.Count == 0)
      return false;
    Tree.TryAddWithoutRoot(svgDocument.Tree);
    return true;
  }

  public bool TryGetDefinition(string definitionId, [NotNullWhen(true)] out ISvgObject definition)
  {
    // No definitions are looked up here. The method always reports none, and definition is set to
    // null.
    definition = null;
    return false;
  }
  public override string ToString()
  {
    // Embedded documents print a fixed label instead of their size.
    if (IsEmbeddedDoc())
      return "EmbeddedDoc";
    return $"SvgDocument w:{Width} h:{Height}";
  }
}
