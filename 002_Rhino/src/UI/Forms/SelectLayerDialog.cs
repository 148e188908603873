/*
 * A dialog that lets the user pick one layer or several from a tree of a document's layers, with
 * the document found by its runtime serial number. The constructor builds a LayerDialogViewModel
 * and sets it as the DataContext. The grid's data store, selected rows and selected items are
 * bound to that model, so selection state lives in the model. KeyDown replaces the grid's own
 * Home/End/Page/arrow handling and adds type-ahead search. The Select button picks an object and
 * selects its layer, and the New button creates a layer through the model. Results are read back
 * through LayerIndex, LayerIndicies and SetCurrentLayer.
 */
using Rhino.Input;
using System;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Input.Custom;
using Rhino.UI.Controls;
using Rhino.Runtime;
using System.Collections.Generic;
using System.Linq;
using Rhino.Resources;

namespace Rhino.UI.Forms
{

  class SelectLayerDialog : CommandDialog
  {
    /// <summary>
    /// This is turned into a RhinoDoc with FromRuntimeSerialNumber each time one is needed. When
    /// that lookup gives null, the New button does nothing and the redraw after a pick is skipped.
    /// </summary>
    readonly uint m_documentSerialNumber;
    readonly string m_dialogTitle;
    readonly bool m_allowMultipleSelection;
    /// <summary>
    /// Passed to the view model at construction and again when the collection is refilled after an
    /// object pick.
    /// </summary>
    readonly bool m_includeReferenceLayers;
    readonly bool m_showNewLayerButton;
    readonly bool m_showCurrentLayerButton;


    LayerDialogViewModel ViewModel { get; set; }
    TreeGridView Grid { get; set; }

    /// <summary>
    /// Type-ahead state. m_currentSearch is the prefix built from the keys typed. m_lastSearch is
    /// the last prefix that selected a row. m_tickCount is the tick of the last search keystroke.
    /// </summary>
    string m_currentSearch;
    string m_lastSearch;
    int m_tickCount;


    public SelectLayerDialog(uint documentSerialNumber, string dialogTitle, IEnumerable<int> layerIndices,
      bool allowMultipleSelection, bool includeReferenceLayers, bool showNewLayerButton, bool showCurrentLayerButton)
    {
      m_documentSerialNumber = documentSerialNumber;
      m_dialogTitle = dialogTitle;
      m_allowMultipleSelection = allowMultipleSelection;
      m_includeReferenceLayers = includeReferenceLayers;
      m_showNewLayerButton = showNewLayerButton;
      m_showCurrentLayerButton = showCurrentLayerButton;
      SavePosition = true;

      ViewModel = new LayerDialogViewModel(documentSerialNumber, m_includeReferenceLayers, layerIndices);
      DataContext = ViewModel;

      EtoExtensions.UseRhinoStyle(this);
      Style = Panels.EtoPanelStyleName;
      CreateUi();
      // Focus is requested here and again in OnShown, so that keystrokes reach the grid's KeyDown
      // handler.
      Grid.Invalidate();
      Grid.Focus();
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      Grid.Focus();
    }

    /// <summary>
    /// Gives the Index of the single selected item. When the selection is not a LayerTreeGridItem,
    /// it gives -2147483647, the same value that marks "nothing picked" in PickedLayerIndex.
    /// </summary>
    public int LayerIndex
    {
      get
      {
        var item = Grid.SelectedItem;
        if (item is LayerTreeGridItem layerItem)
          return layerItem.Index;
        return -2147483647;
      }
    }

    /// <summary>
    /// Copies the selection into a list and keeps only LayerTreeGridItem entries, so the array can
    /// be shorter than the selection. When the selection is null or empty, it gives an empty array.
    /// </summary>
    public uint[] LayerIndicies
    {
      get
      {
        var items = Grid.SelectedItems;
        if (items != null)
        {
          var layerItems = new List<object>();
          layerItems.AddRange(Grid.SelectedItems);
          if (layerItems.Count > 0)
          {
            var indices = new List<uint>(layerItems.Count);
            foreach (var item in layerItems)
            {
              if (item is LayerTreeGridItem layerItem)
              {
                indices.Add((uint)layerItem.Index);
              }
            }

            return indices.ToArray();
          }
        }

        return new uint[] { };
      }
    }

    /// <summary>
    /// Set only by the "Set layer current" checkbox. When m_showCurrentLayerButton is false, the
    /// checkbox is not created and this stays false.
    /// </summary>
    public bool SetCurrentLayer { get; set; }

    void CreateUi()
    {
      ShowHelpButton = false;
      // A null or empty title falls back to a localized title that is plural only when multiple
      // selection is allowed.
      if (string.IsNullOrEmpty(m_dialogTitle))
      {
        Title = m_allowMultipleSelection ?
          Localization.LocalizeString("Select Layers", 1970) :
          Localization.LocalizeString("Select Layer", 1994);
      }
      else
        Title = m_dialogTitle;

      Resizable = true;
      MinimumSize = new Eto.Drawing.Size(300, 360);
      ClientSize = new Eto.Drawing.Size(360, 480);


      // AllowEmptySelection is false, so the grid keeps a selected row where it can.
      Grid = new TreeGridView
      {
        AllowColumnReordering = false,
        AllowDrop = false,
        AllowEmptySelection = false,
        AllowMultipleSelection = m_allowMultipleSelection,
        Border = BorderType.Line,
        GridLines = GridLines.Horizontal,
        ShowHeader = false
      };
      
      // DataStore and SelectedItems are bound one way from the model. SelectedRows is two-way with
      // an empty default. DataStore is also assigned directly further down.
      Grid.BindDataContext(c => c.DataStore, (LayerDialogViewModel m) => m.LayerCollection);
      Grid.BindDataContext(c => c.SelectedRows, (LayerDialogViewModel m) => m.SelectedRows, DualBindingMode.TwoWay, Enumerable.Empty<int>(), null);
      Grid.BindDataContext(c => c.SelectedItems, (LayerDialogViewModel m) => m.SelectedItems);

      Grid.Columns.Add(new GridColumn
      {
        DataCell = new LayerColorTextCell(),
        AutoSize = true,
        Editable = false,
        Expand = true,
        Sortable = false
      });

      // The current layer is bold. A collapsed parent of the current layer is also bold, so the
      // current layer's branch stands out even when it is folded. macOS uses the small font sizes.
      // Reference layers get the disabled text colour.
      Grid.CellFormatting += (object sender, GridCellFormatEventArgs args) =>
      {
        if (args.Item is LayerTreeGridItem item)
        {
          if (HostUtils.RunningOnOSX)
          {
            if (item.IsCurrent)
              args.Font = EtoFonts.SmallBoldFont;
            else if (!item.Expanded && item.IsParentOfCurrent)
              args.Font = EtoFonts.SmallBoldFont;
            else
              args.Font = EtoFonts.SmallFont; 
          }
          else
          {
            if (item.IsCurrent)
              args.Font = EtoFonts.NormalBoldFont;
            else if (!item.Expanded && item.IsParentOfCurrent)
              args.Font = EtoFonts.NormalBoldFont;
            else
              args.Font = EtoFonts.NormalFont;
          }

          args.ForegroundColor = TextColor(!item.IsReference);
        }
      };

      // Each selected row is scrolled to in turn, so with several rows the last one in the list is
      // scrolled to last.
      Grid.SelectedRowsChanged += (object sender, EventArgs args) =>
      {
        var rows = Grid.SelectedRows;
        if (rows != null)
        {
          foreach (var row in rows)
          {
            Grid.ScrollToRow(row);
          }
        }
      };

      // A double-click anywhere in the grid closes with Success.
      Grid.MouseDoubleClick += (object sender, MouseEventArgs args) => Close(Result.Success);

      Grid.KeyDown += (sender, args) => 
      {
        // Enter and Space close only while the default button is enabled, which follows the
        // model's DefaultButtonEnabled. Otherwise the key falls through to the checks below.
        if (args.IsKeyDown(Keys.Enter) || args.IsKeyDown(Keys.Space))
        {
          if (DefaultButton.Enabled)
          {
            Close(Result.Success);
            return;
          }
        }

        // The selection is cleared before SelectRow, so with multiple selection only one row stays
        // selected. Handled is set before the try, so the key is consumed even if selecting
        // throws.
        if (args.IsKeyDown(Keys.Home) || args.IsKeyDown(Keys.PageUp))
        {
          args.Handled = true;
          try
          {
            Grid.SelectedRows = Array.Empty<int>();
            Grid.SelectRow(0);
            Grid.ScrollToRow(0);
          }
          catch { }
          return;
        }

        if (args.IsKeyDown(Keys.End) || args.IsKeyDown(Keys.PageDown))
        {
          // With an empty collection Handled stays false, and the grid's default handling still
          // runs.
          var maxRow = ViewModel.LayerCollection.LayerTreeGridItemCount();
          if (maxRow > 0)
          {
            args.Handled = true;
            try
            {
              Grid.SelectedRows = Array.Empty<int>();
              Grid.SelectRow(maxRow - 1);
              Grid.ScrollToRow(maxRow - 1);
            }
            catch { }
          }
          return;
        }

        if (args.IsKeyDown(Keys.Up))
        {
          args.Handled = true;
          try
          {
            var selectedRow = Grid.SelectedRow;
            // The range's upper bound is selectedRow, so this can only move up. The equality
            // check skips reselecting when the row would not change.
            var clampedSelectedRow = RhinoMath.Clamp(selectedRow - 1, 0, selectedRow);
            if (clampedSelectedRow != selectedRow)
            {
              Grid.SelectedRows = Array.Empty<int>();
              Grid.SelectRow(clampedSelectedRow);
              Grid.ScrollToRow(clampedSelectedRow);
            }
          }
          catch { }
          
          return;
        }

        if (args.IsKeyDown(Keys.Down))
        {
          args.Handled = true;
          try
          {
            // Worked example: with 5 rows and row 2 selected, Clamp(3, 0, 4) gives 3, so row 3
            // becomes the selection.
            var maxRow = ViewModel.LayerCollection.LayerTreeGridItemCount();
            if (maxRow > 0)
            {
              var max = maxRow - 1;
              var selectedRow = Grid.SelectedRow;
              // The lower bound is the first row and the upper bound is the last row. On the
              // last row the result equals selectedRow, so the selection is left as it is.
              var clampedSelectedRow = RhinoMath.Clamp(selectedRow + 1, 0, max);
              if (clampedSelectedRow != selectedRow)
              {
                Grid.SelectedRows = Array.Empty<int>();
                Grid.SelectRow(clampedSelectedRow);
                Grid.ScrollToRow(clampedSelectedRow);
              }
            }
          }
          catch { }
          return;
        }

        // Typing within 1000 ticks appends to the prefix: "l" then "a" searches "la". After a
        // pause the prefix restarts. Repeating the same single character, "a" then "a", keeps "a".
        // Because that equals m_lastSearch, the search starts from the selected row and moves on
        // to the next match.
        var searchString = ToAlphaNumeric(args);
        if (!string.IsNullOrEmpty(searchString))
        {
          args.Handled = true;

          // Masking with Int32.MaxValue keeps the tick non-negative after Environment.TickCount
          // wraps negative, matching how m_tickCount is stored.
          if ((Environment.TickCount & Int32.MaxValue) - m_tickCount > 1000)
            m_currentSearch = searchString;
          else if (!m_currentSearch.Equals(searchString, StringComparison.OrdinalIgnoreCase))
            m_currentSearch = m_currentSearch + searchString;

          // A new prefix searches from -1, which means the start. A repeated successful prefix
          // continues from the current row.
          var startingSearchRow = (m_currentSearch.Equals(m_lastSearch, StringComparison.OrdinalIgnoreCase))
            ? Grid.SelectedRow : -1;

          var firstRow = ViewModel.LayerCollection.SearchLayerTreeGridItemRow(m_currentSearch, startingSearchRow);
          if (firstRow >= 0)
          {
            try
            {
              Grid.SelectedRows = Array.Empty<int>();
              Grid.SelectRow(firstRow);
              Grid.ScrollToRow(firstRow);
              // m_lastSearch changes only when a match was selected.
              m_lastSearch = m_currentSearch;
            }
            catch { }
          }

          // Updated on every search keystroke, even one with no match, so the one-second window is
          // measured from the last key.
          m_tickCount = Environment.TickCount & Int32.MaxValue;
        }
      };

      Grid.DataStore = this.ViewModel.LayerCollection;

      var tableLayout = new LayerDialogTableLayout();

      var label = new StaticAlignedLabel { Text = Localization.LocalizeString("Available layers", 1995) };
      tableLayout.Rows.Add(new TableRow(new TableCell(label, true)));
      tableLayout.Rows.Add(new TableRow(new TableCell(Grid, true)) { ScaleHeight = true });

      if (m_showCurrentLayerButton)
      {
        var checkBox = new CheckBox
        {
          Checked = false,
          Text = Localization.LocalizeString("Set layer current", 2064)
        };
        // GetValueOrDefault turns a null (indeterminate) Checked into false.
        checkBox.CheckedChanged += (object sender, EventArgs e) => SetCurrentLayer = checkBox.Checked.GetValueOrDefault();
        tableLayout.Rows.Add(new TableRow(new TableCell(checkBox, true)));
      }

      var buttonLayout = new TableLayout { Spacing = new Eto.Drawing.Size(5, 5) };

      var selectButton = new Button { Text = Localization.LocalizeString("Select...", 2540) };
      // PushPickButton runs OnSelectObjectLayer. That method first resets PickedLayerIndex to
      // -2147483647, so a cancelled pick fails the check below and leaves the selection unchanged.
      selectButton.Click += (object sender, EventArgs e) =>
      {
        EtoExtensions.PushPickButton(this, (s, e2) => OnSelectObjectLayer());
        Grid.Invalidate();
        Grid.Focus();
        if (ViewModel.PickedLayerIndex > -2147483647)
        {
          ViewModel.SelectLayers(new[] { ViewModel.PickedLayerIndex });
        }
      };

      if (m_showNewLayerButton)
      {
        var createNewButton = new Button { Text = Localization.LocalizeString("New...", 2541) };
        createNewButton.Click += OnNewLayerButton;
        buttonLayout.Rows.Add(new TableRow(createNewButton, selectButton, null));
      }
      else
      {
        buttonLayout.Rows.Add(new TableRow(selectButton, null));
      }

      // The default button is disabled until the model's DefaultButtonEnabled turns it on. Binding
      // fallbacks are false.
      DefaultButton.BindDataContext(c => c.Enabled, (LayerDialogViewModel m) => m.DefaultButtonEnabled, DualBindingMode.TwoWay, false, false);

      tableLayout.Rows.Add(new TableRow(new TableCell(buttonLayout, true)));

      Content = tableLayout;
    }

    /// <summary>
    /// Only keys with no modifier or with Shift count. Letters, digits and punctuation give a
    /// one-character string. Anything else gives null, so Ctrl/Alt combinations and whitespace
    /// never start a search.
    /// </summary>
    string ToAlphaNumeric(KeyEventArgs args)
    {
      if (args.Modifiers == Keys.None || args.Modifiers == Keys.Shift)
      {
        var searchChar = args.KeyChar;
        if (Char.IsLetterOrDigit(searchChar) || Char.IsPunctuation(searchChar))
          return searchChar.ToString();
      }

      return null;
    }

    /// <summary>
    /// macOS uses the system control and disabled text colours. Other platforms use Rhino's
    /// TextEnabled and TextDisabled paint colours.
    /// </summary>
    private static Eto.Drawing.Color TextColor(bool enabled)
    {
      if (HostUtils.RunningOnOSX)
      {
        return enabled ? Eto.Drawing.SystemColors.ControlText : Eto.Drawing.SystemColors.DisabledText;
      }
      else
      {
        return ApplicationSettings.AppearanceSettings
          .GetPaintColor(enabled ? ApplicationSettings.PaintColor.TextEnabled : ApplicationSettings.PaintColor.TextDisabled).ToEto();
      }
    }

    void OnNewLayerButton(object sender, EventArgs e)
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(m_documentSerialNumber);
      if (doc == null)
        return;

      // With no LayerTreeGridItem selected, Guid.Empty and -1 are passed to NewLayerDialog and
      // CreateNewLayer.
      var parentLayerId = Guid.Empty;
      var parentLayerIndex = -1;
      var item = Grid.SelectedItem;
      if (item != null)
      {
        if (item is LayerTreeGridItem layerItem)
        {
          var layer = doc.Layers[layerItem.Index];
          if (null != layer)
          {
            // The id comes from the selected layer's ParentLayerId, while the index is the
            // selected layer's own Index.
            parentLayerId = layer.ParentLayerId;
            parentLayerIndex = layer.Index;
          }
        }
      }

      var dialog = new NewLayerDialog(doc, parentLayerId, parentLayerIndex);
      var rc = dialog.ShowModal(this);
      if (Result.Success == rc)
      {
        // The layer is created only when the new-layer dialog returns Success, using the name or
        // value it returns.
        ViewModel.CreateNewLayer(dialog.Value, parentLayerIndex);
      }
    }

    void OnSelectObjectLayer()
    {
      // The pick result is reset before anything else, so any early return below leaves the
      // "nothing picked" value for the Select button's check.
      ViewModel.PickedLayerIndex = -2147483647;
      var go = new GetObject();
      go.SetCommandPrompt(Localization.LocalizeString("Select object", 2542));
      go.SubObjectSelect = false;
      go.GroupSelect = false;
      // Preselected objects are not accepted, and the pick is made in the viewport after the
      // prompt. Sub-objects and whole groups cannot be picked.
      go.EnablePreSelect(false, true);
      go.DeselectAllBeforePostSelect = false;
      go.Get();
      
      if (go.CommandResult() != Result.Success)
        return;
      // Only the first picked object is used.
      var obj = go.Object(0).Object();
      if (obj != null)
      {
        // The picked object is deselected so it does not stay highlighted in the document.
        obj.Select(false);
        ViewModel.PickedLayerIndex = obj.Attributes.LayerIndex;
        // The collection is rebuilt with the picked layer's index as the initial selection, the
        // same way the constructor passes layerIndices.
        ViewModel.FillCollection(m_includeReferenceLayers, new[] {obj.Attributes.LayerIndex});
      }
      
      // The view is redrawn only if the document still resolves, so that the deselection shows.
      RhinoDoc.FromRuntimeSerialNumber(m_documentSerialNumber)?.Views.Redraw();
    }
  }
}
