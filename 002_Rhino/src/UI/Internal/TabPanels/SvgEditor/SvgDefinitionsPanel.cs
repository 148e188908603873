/*
 * Shows the gradient definitions of the current document in an editable two-column grid, an Id
 * text column and a gradient picker column. InitBindings binds the grid's DataStore to the view
 * model's CurrentDocument through GetLayoutItems, so the rows are rebuilt from the document
 * whenever that binding updates.
 */
using System.Collections.Generic;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.SvgEditor.Data;
using static Rhino.UI.Localization;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

class SvgDefinitionsPanel : SvgTabPanel
{
  private GridView Layout { get; set; }

  internal SvgDefinitionsPanel(SvgView view, SvgViewOptions options) : base(view, options) { }

  protected override void InitLayout(SvgView view, SvgViewOptions options)
  {
    var gridView = new GridView
    {
      AllowColumnReordering = false,
      AllowDrop = false,
      AllowEmptySelection = true,
      AllowMultipleSelection = false,
      Border = BorderType.Line,
      GridLines = GridLines.Both,
      Columns =
      {
        new GridColumn
        {
          AutoSize = true,
          DataCell = new TextBoxCell(nameof(InteractiveSvgObject.Id)),
          Editable = true,
          Expand = true,
          HeaderToolTip = LocalizeString("SVG File Definition Reference Id", 4300),
          HeaderText = LocalizeString("Id", 4301),
          MinWidth = 40,
          Resizable = true,
          Sortable = true,
        },
        new GridColumn
        {
          AutoSize = false,
          Expand = true,
          DataCell = new GradientPickerCell(),
          Editable = true,
          HeaderText = LocalizeString("Gradient", 4302),
          MinWidth = 100,
          Resizable = true,
          Sortable = true
        }
      },
      RowHeight = 50
    };

    // Kept in Layout so InitBindings can reach the grid after it has become the panel's Content.
    Layout = gridView;
    Content = gridView;
  }

  protected override void InitBindings(SvgView view, SvgViewOptions options)
  {
    Layout.BindDataContext(
     l => l.DataStore,
     Binding.Property((SvgViewModel vm) => vm.CurrentDocument)
       .Convert(GetLayoutItems).Cast<object>()
   );
  }

  /// <summary>
  /// Only top-level children of TreeRoot whose id resolves to a defs element are scanned, and only
  /// their direct children that resolve to gradient elements are collected; deeper nesting or other
  /// element types are skipped, and a document without defs yields an empty list.
  /// </summary>
  private static List<InteractiveSvgGradientElement> GetLayoutItems(InteractiveSvgDocumentElement doc)
  {
    var list = new List<InteractiveSvgGradientElement>();
    foreach (var node in doc.TreeRoot.Children)
    {
      if (!(doc.TryGetElementById(node.Id, out var root) && root is InteractiveSvgDefsElement))
        continue;

      foreach (var child in node.Children)
      {
        if (doc.Tree.TryGetElementById<InteractiveSvgGradientElement>(child.Id, out var m))
        {
          list.Add(m);
        }
      }
    }
    return list;
  }
}
