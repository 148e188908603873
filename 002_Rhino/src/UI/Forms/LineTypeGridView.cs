/*
 * Builds a single-selection grid with a name column and a pattern column, filled from a document's
 * line types. The grid uses LineTypeCollection as its data store. Because that collection is
 * observable, rows added later through AddLineTypeItem appear without resetting the store.
 */
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.UI.Controls;
using System.Collections.ObjectModel;

namespace Rhino.UI.Forms
{
  /// <summary>
  /// Grid of a document's line types, one row each with the name and pattern columns, used by
  /// LineTypeDialog to pick one. Rows can be added after construction with AddLineTypeItem.
  /// </summary>
  class LineTypeGridView : GridView
  {
    public ObservableCollection<LineTypeItem> LineTypeCollection { get; } = new ObservableCollection<LineTypeItem>();

    public LineTypeGridView(RhinoDoc doc)
    {
      AllowMultipleSelection = false;
      Columns.Add(new GridColumn
      {
        HeaderText = Localization.LocalizeString("Name", 267),
        DataCell = new TextBoxCell { Binding = Binding.Property((LineTypeItem item) => item.Name) },
        Expand = true
      });
      Columns.Add(new GridColumn
      {
        HeaderText = Localization.LocalizeString("Pattern", 268),
        DataCell = new TextBoxCell { Binding = Binding.Property((LineTypeItem item) => item.Pattern) }
      });

      if (doc != null)
      {
        foreach (var line_type in doc.Linetypes)
        {
          // Null and deleted entries of the linetype table are skipped.
          if (line_type == null || line_type.IsDeleted)
            continue;
          AddLineTypeItem(line_type, line_type.Name);
        }
      }

      // Set after the initial fill; later additions still show through the observable collection.
      DataStore = LineTypeCollection;
    }

    /// <summary>
    /// The display name is passed separately from the line type, so a caller can show a name other
    /// than lineType.Name. A null line type adds no row.
    /// </summary>
    public void AddLineTypeItem(Linetype lineType, string lineTypeName)
    {
      if (lineType == null)
        return;
      // LinetypeUseMM is read for each row. Any value other than 1, including the default 0,
      // passes true to PatternString.
      LineTypeCollection.Add(new LineTypeItem(lineType.Id)
      {
        Name = lineTypeName,
        LinetypeIndex = lineType.Index,
        Pattern = lineType.PatternString(PersistentSettings.RhinoAppSettings.GetInteger("LinetypeUseMM", 0) != 1)
      });
    }
  }
}
