/*
 * Two-column tree grid for option rows. The first column shows each item's Text. The second column
 * is one PropertyCell, which asks each row for its runtime type and picks the registered cell type
 * whose CanDisplay accepts it. AddPropertyCellType registers a cell type both in a dictionary
 * keyed by its class and in the PropertyCell's list. The dictionary stops a second instance of the
 * same class from being added. Both columns are read-only and size to their content.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using ComponentModel = System.ComponentModel;

namespace Rhino.UI.Controls
{
  class OptionsTreeGridView : TreeGridView
  {
    /// <summary>
    /// Keyed by the cell type's class, not by the item type, so it only blocks duplicate
    /// registrations of one class.
    /// </summary>
    private readonly Dictionary<Type, PropertyCellType> PropertyCellTypeDictionary = new Dictionary<Type, PropertyCellType>();

    public OptionsTreeGridView()
    {
      GridLines = GridLines.None;
      AllowMultipleSelection = false;
      AllowColumnReordering = false;
      AllowDrop = false;
      ShowHeader = true;
      BackgroundColor = SystemColors.Control;

      TextColumn = new GridColumn
      {
        Editable = false,
        AutoSize = true,
        DataCell = new TextLabelCell()
      };
      Columns.Add(TextColumn);
      // The shared PropertyCell already exists here, because property initializers run before the
      // constructor body.
      AddCellTypes();
      ValueColumn = new GridColumn
      {
        Editable = false,
        AutoSize = true,
        DataCell = OptionsPropertyCell
      };
      Columns.Add(ValueColumn);
    }

    private PropertyCell OptionsPropertyCell { get; } = new PropertyCell
    {
      TypeBinding = Binding.Property((OptionsTreeGridItem m) => (object)m.Type)
    };

    public void AddPropertyCellType(PropertyCellType propertyCellType)
    {
      // Null is ignored, so an item's null CellType can be passed in without a check.
      if (propertyCellType != null)
      {
        if (!PropertyCellTypeDictionary.ContainsKey(propertyCellType.GetType()))
        {
          PropertyCellTypeDictionary.Add(propertyCellType.GetType(), propertyCellType);
          OptionsPropertyCell.Types.Add(propertyCellType);
        }
      }
    }
    public GridColumn TextColumn { get; }
    public GridColumn ValueColumn { get; }

    private void AddCellTypes()
    {
      // These four are registered up front; other item classes get a value cell only if a matching
      // type is added later.
      AddPropertyCellType(new OptionsTreeGridTextItem.ItemPropertyCellType());
      AddPropertyCellType(new OptionsTreeGridBoolItem.ItemPropertyCellType());
      AddPropertyCellType(new OptionsTreeGridButtonItem.ItemPropertyCellType());
      AddPropertyCellType(new OptionsTreeGridColorItem.ItemPropertyCellType());
    }

    class TextLabelCell : CustomCell
    {
      protected override Control OnCreateCell(CellEventArgs args)
      {
        var lbl = new Label
        {
          Wrap = WrapMode.None,
          VerticalAlignment = VerticalAlignment.Top,
          TextColor = SystemColors.ControlText,
          BackgroundColor = SystemColors.Control
        };

        lbl.TextBinding.BindDataContext((OptionsTreeGridItem m) => m.Text, DualBindingMode.OneWay);

        // The panel copies the label's background so the whole cell, not just the text, has the
        // control colour.
        return new Panel
        {
          BackgroundColor = lbl.BackgroundColor,
          Content = lbl
        };
      }
    }

  }
}
