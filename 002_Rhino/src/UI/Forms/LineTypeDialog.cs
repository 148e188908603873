/*
 * Shows a document's linetypes in a grid and reports the chosen one by id or by row index. Each
 * constructor builds the grid and lets CreateUi wire it in before any initial selection is
 * applied, because the selection setters work on the grid's collection. The default button stays
 * disabled until a row is selected, and double-clicking a row closes the dialog with a true
 * result.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.UI.Controls;
using System;
using System.Linq;


namespace Rhino.UI.Forms
{
  class LineTypeDialog : BaseDialog
  {
    readonly LineTypeGridView m_line_type_grid;

    public object SelectedLineType => SelectedLineTypeId;

    public Guid SelectedLineTypeId
    {
      // Yields Guid.Empty when the grid has no collection or the selected row is out of range,
      // such as row -1 when nothing is selected.
      get => m_line_type_grid.LineTypeCollection?.ElementAtOrDefault(m_line_type_grid.SelectedRow)?.LineTypeId ?? Guid.Empty;
      set
      {
        // An id not found in the collection leaves the current selection unchanged.
        var lt = m_line_type_grid.LineTypeCollection?.FirstOrDefault(c => c.LineTypeId == value);
        if (lt == null)
          return;

        var index = m_line_type_grid.LineTypeCollection.IndexOf(lt);
        if (m_line_type_grid.LineTypeCollection.ElementAtOrDefault(index) != null)
          m_line_type_grid.SelectedRow = index;
      }
    }

    public int SelectedLineTypeIndex
    {
      get => m_line_type_grid.SelectedRow;
      set
      {
        // An out-of-range index, such as -1 or Count, is ignored instead of clearing the
        // selection.
        var lt = m_line_type_grid.LineTypeCollection?.ElementAtOrDefault(value);
        if (lt != null)
          m_line_type_grid.SelectedRow = value;
      }
    }

    public LineTypeDialog(string title, String message, RhinoDoc doc)
    {
      m_line_type_grid = new LineTypeGridView(doc);

      CreateUi(title, message);
    }

    public LineTypeDialog(string title, String message, RhinoDoc doc, Guid selectedLineTypeId)
    {
      m_line_type_grid = new LineTypeGridView(doc);

      CreateUi(title, message);

      SelectedLineTypeId = selectedLineTypeId;
    }

    public LineTypeDialog(string title, String message, RhinoDoc doc, int selectedLineTypeIndex)
    {
      m_line_type_grid = new LineTypeGridView(doc);

      CreateUi(title, message);

      SelectedLineTypeIndex = selectedLineTypeIndex;
    }


    void CreateUi(string title, string message)
    {
      // SelectionChanged enables the default button once SelectedRow is 0 or greater.
      DefaultButton.Enabled = false;

      Title = string.IsNullOrWhiteSpace(title) ? Localization.LocalizeString("Linetype", 265) : title;
      Message = message ?? Localization.LocalizeString("Select Linetype", 266);
      MinimumSize = new Size(300, 300);
      Size = new Size(300, 300);
      m_line_type_grid.Columns[0].Sortable = false;
      m_line_type_grid.Columns[1].Sortable = false;

      m_line_type_grid.CellDoubleClick += (sender, e) =>
      {
        // A negative row means the double-click missed the data rows, so the dialog stays open.
        if (e?.Row < 0)
          return;

        Close(true);
      };

      m_line_type_grid.SelectionChanged += (sender, e) =>
      {
        DefaultButton.Enabled = m_line_type_grid.SelectedRow >= 0;
      };

      Content = m_line_type_grid;
    }

    /// <summary>
    /// The display name is passed to the grid separately from the linetype.
    /// </summary>
    public void AddLineType(Linetype lineType, string lineTypeName)
    {
      m_line_type_grid.AddLineTypeItem(lineType, lineTypeName);
    }
  }
}
