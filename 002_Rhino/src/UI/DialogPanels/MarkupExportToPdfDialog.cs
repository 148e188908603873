/*
 * Shows a modal dialog for choosing which markups go into a PDF export, plus page setup and footer
 * options, and records every choice in one shared view model. The constructor builds that model
 * and either reports that there is nothing to export or builds the UI and shows it modally. Each
 * control copies its starting value from the model and writes user edits back through its change
 * handler; only the margin stepper is refreshed from the model afterward. The grid view holds the
 * same model and changes item Checked flags from header clicks, the Select All and Clear All
 * buttons, or clicks in its first column, then refreshes the collection so the rows redraw.
 */
using HostUtils = Rhino.Runtime.HostUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.UI.Forms;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// Modal dialog that lets the user pick which markups to include in a
  /// markup-to-PDF export. All resulting options are captured in
  /// <see cref="MarkupExportViewModel"/>; this dialog is only responsible for
  /// presenting the UI.
  /// </summary>
  class MarkupExportToPdfDialog : CommandDialog
  {
    /// <summary>
    /// The only state of the dialog, set once in the constructor and shared with the grid view, so
    /// the user's choices are read from here after the dialog closes.
    /// </summary>
    readonly MarkupExportViewModel m_view_model;

    public MarkupExportToPdfDialog(RhinoDoc doc, IEnumerable<Guid> preselectedIds)
    {
      m_view_model = new MarkupExportViewModel(doc, preselectedIds);

      // When the collection is empty, the dialog shows a message and returns before CreateUi and
      // ShowModal run, so the dialog window never appears.
      if (m_view_model.MarkupCollection.Count == 0)
      {
        Dialogs.ShowMessage(
            Localization.LocalizeString("There are no markups to export.", 2129),
            Localization.LocalizeString("Export Markups to PDF", 3038),
            ShowMessageButton.OK,
            ShowMessageIcon.Information);
        return;
      }

      CreateUi();
      // ShowModal blocks, so the constructor returns only after the user closes the dialog.
      ShowModal(RhinoEtoApp.MainWindow);
    }

    void CreateUi()
    {
      Title = Localization.LocalizeString("Export Markups to PDF", 3039);
      MinimumSize = new Size(560, 420);
      Size = new Size(640, 500);
      Resizable = true;
      DataContext = m_view_model;
      DefaultButton.Text = Localization.LocalizeString("Export", 4477);

      var label = new Label { Text = Localization.LocalizeString("Markups to include:", 5059) };

      var markup_collection_view = new MarkupExportGridView(m_view_model);

      var btn_select_all = new Button { Text = Localization.LocalizeString("Select All", 5060) };
      // Both buttons go through the grid's SetAllChecked so that the collection is refreshed and
      // the rows redraw.
      btn_select_all.Click += (s, e) => markup_collection_view.SetAllChecked(true);

      var btn_clear_all = new Button { Text = Localization.LocalizeString("Clear All", 5061) };
      btn_clear_all.Click += (s, e) => markup_collection_view.SetAllChecked(false);

      var button_panel = new StackLayout
      {
        Orientation = Orientation.Horizontal,
        Spacing = 6,
        Items = { btn_select_all, btn_clear_all }
      };

      // Only the grid row has ScaleHeight, so extra vertical space on resize goes to the markup
      // list and not to the label or buttons.
      var left_panel = new TableLayout(new[]
      {
        new TableRow(new TableCell(label)),
        new TableRow(new TableCell(markup_collection_view, scaleWidth: true))
        {
          ScaleHeight = true
        },
        new TableRow(new TableCell(button_panel))
      })
      { Spacing = new Size(6, 6) };

      // Incl options are grouped into a footer source panel, and
      // page-setup settings live in a sibling Page setup panel.
      var chk_open_after = new CheckBox
      {
        Text = Localization.LocalizeString("Open after saving", 5317),
        Checked = m_view_model.OpenAfterSave
      };
      // Checked is a nullable bool, and comparing it with true turns a null state into false
      // before it is stored.
      chk_open_after.CheckedChanged += (s, e) =>
        m_view_model.OpenAfterSave = chk_open_after.Checked == true;

      // The trailing null row is an Eto scaling spacer that keeps the groups packed at the top of
      // the right column.
      var right_panel = new TableLayout(new[]
      {
        new TableRow(new TableCell(CreatePageSetupPanel())),
        new TableRow(new TableCell(CreateFooterContentPanel())),
        new TableRow(new TableCell(chk_open_after)),
        null
      })
      { Spacing = new Size(6, 6) };

      // Only the left cell scales its width, so widening the dialog widens the markup list while
      // the options column keeps its natural width.
      Content = new TableLayout(new[]
      {
        new TableRow(new TableCell(left_panel, scaleWidth: true), new TableCell(right_panel))
        {
          ScaleHeight = true
        }
      })
      {
        Spacing = new Size(12, 6)
      };
    }

    Control CreateFooterContentPanel()
    {
      // Each checkbox's two-way binding is declared here once instead of
      // spelling out the CheckedChanged handler at every row.
      CheckBox Make(string label, bool initial, Action<bool> setter)
      {
        // Each checkbox takes its initial state from the model, and its handler writes back on
        // every change, mapping a null Checked to false.
        var cb = new CheckBox { Text = label, Checked = initial };
        cb.CheckedChanged += (s, e) => setter(cb.Checked == true);
        return cb;
      }

      var content = new TableLayout
      {
        Spacing = new Size(6, 4),
        Padding = new Padding(4),
        Rows =
        {
          Make(Localization.LocalizeString("File name", 5062), m_view_model.IncludeFileName, v => m_view_model.IncludeFileName = v),
          Make(Localization.LocalizeString("Markup name", 5063), m_view_model.IncludeMarkupName, v => m_view_model.IncludeMarkupName = v),
          Make(Localization.LocalizeString("Author", 5064), m_view_model.IncludeAuthor, v => m_view_model.IncludeAuthor = v),
          Make(Localization.LocalizeString("Date created", 5065), m_view_model.IncludeDate, v => m_view_model.IncludeDate = v),
          Make(Localization.LocalizeString("Comments", 5066), m_view_model.IncludeComments, v => m_view_model.IncludeComments = v),
          null
        }
      };
      return new GroupBox { Text = Localization.LocalizeString("Include in footer", 5067), Content = content };
    }

    Control CreatePageSetupPanel()
    {
      // Page size.
      var dd_size = new DropDown();
      // Items are added in PageSizes order, so a dropdown index is also an index into PageSizes.
      foreach (var page in m_view_model.PageSizes)
        dd_size.Items.Add(new ListItem { Text = page.Name });
      dd_size.SelectedIndex = m_view_model.PageSizeIndex;
      dd_size.SelectedIndexChanged += (s, e) =>
        m_view_model.PageSizeIndex = dd_size.SelectedIndex;

      // Orientation.
      var dd_orientation = new DropDown();
      dd_orientation.Items.Add(new ListItem { Text = Localization.LocalizeString("Portrait", 5068) });
      dd_orientation.Items.Add(new ListItem { Text = Localization.LocalizeString("Landscape", 5069) });
      // Index 0 is Portrait and index 1 is Landscape; the handler below stores true only for index
      // 1.
      dd_orientation.SelectedIndex = m_view_model.Landscape ? 1 : 0;
      dd_orientation.SelectedIndexChanged += (s, e) =>
        m_view_model.Landscape = dd_orientation.SelectedIndex == 1;

      // Resolution.
      var dd_resolution = new DropDown();
      foreach (var dpi in MarkupExportViewModel.Resolutions)
        dd_resolution.Items.Add(new ListItem { Text = string.Format(Localization.LocalizeString("{0} dpi", 5070), dpi) });
      // If the model's Dpi is not in Resolutions, IndexOf returns -1 and Math.Max clamps it to 0,
      // so the first entry is shown; the model keeps its own Dpi until the user picks an entry.
      dd_resolution.SelectedIndex = Math.Max(0, Array.IndexOf(
          MarkupExportViewModel.Resolutions, m_view_model.Dpi));
      // The selected index maps back to a dpi value through the same Resolutions array that filled
      // the list.
      dd_resolution.SelectedIndexChanged += (s, e) =>
        m_view_model.Dpi = MarkupExportViewModel.Resolutions[dd_resolution.SelectedIndex];

      // Margin.
      var ns_margin = new NumericStepper { MinValue = 0, Value = m_view_model.MarginValue };
      // Sets the step size for the starting unit before any handler is attached.
      ConfigureMarginStepper(ns_margin, m_view_model.MarginUnitIndex);

      // Guard against the stepper's own ValueChanged feeding back into the
      // view-model while a unit-change refresh is in flight.
      bool suppress_margin_write = false;
      ns_margin.ValueChanged += (s, e) =>
      {
        // While the flag is set, a stepper change is not written into MarginValue.
        if (!suppress_margin_write)
          m_view_model.MarginValue = ns_margin.Value;
      };

      var dd_margin_units = new DropDown();
      foreach (var unit_name in MarkupExportViewModel.MarginUnitNames)
        dd_margin_units.Items.Add(new ListItem { Text = unit_name });
      dd_margin_units.SelectedIndex = m_view_model.MarginUnitIndex;
      dd_margin_units.SelectedIndexChanged += (s, e) =>
      {
        // The unit index is stored first, then the step size is updated, and then the stepper
        // shows whatever MarginValue returns after that unit change; the flag stops that
        // assignment from being written straight back.
        m_view_model.MarginUnitIndex = dd_margin_units.SelectedIndex;
        ConfigureMarginStepper(ns_margin, dd_margin_units.SelectedIndex);
        suppress_margin_write = true;
        // The finally block clears the flag even if setting the value throws, so later user edits
        // still reach the model.
        try { ns_margin.Value = m_view_model.MarginValue; }
        finally { suppress_margin_write = false; }
      };

      // Caption labels are right-aligned so that they line up against the control column.
      Label RightAlignedLabel(string text) => new Label
      {
        Text = text,
        TextAlignment = TextAlignment.Right,
        VerticalAlignment = VerticalAlignment.Top,
      };

      // Stepper and unit dropdown share one row; the stepper expands to fill
      // the extra width so the two controls read as one unit.
      var margin_row = new StackLayout
      {
        Orientation = Orientation.Horizontal,
        Spacing = 6,
        VerticalContentAlignment = VerticalAlignment.Top,
        Items =
        {
          new StackLayoutItem(ns_margin, expand: true),
          dd_margin_units
        }
      };

      // Caption cells do not scale and control cells do, so extra width goes to the dropdowns and
      // the margin row.
      var content = new TableLayout
      {
        Spacing = new Size(8, 6),
        Padding = new Padding(4),
        Rows =
        {
          new TableRow(new TableCell(RightAlignedLabel(Localization.LocalizeString("Page size:", 5071)), scaleWidth: false), new TableCell(dd_size, scaleWidth: true)),
          new TableRow(new TableCell(RightAlignedLabel(Localization.LocalizeString("Orientation:", 5072)), scaleWidth: false), new TableCell(dd_orientation, scaleWidth: true)),
          new TableRow(new TableCell(RightAlignedLabel(Localization.LocalizeString("Resolution:", 5073)), scaleWidth: false), new TableCell(dd_resolution, scaleWidth: true)),
          new TableRow(new TableCell(RightAlignedLabel(Localization.LocalizeString("Margin:", 5318)), scaleWidth: false), new TableCell(margin_row, scaleWidth: true)),
          null
        }
      };

      return new GroupBox { Text = Localization.LocalizeString("Page setup", 5075), Content = content };
    }

    // Step size depends on the active margin unit, so the stepper has to be
    // re-configured every time the unit dropdown changes.
    static void ConfigureMarginStepper(NumericStepper stepper, int marginUnitIndex)
    {
      // Unit index 1 steps by 0.1 and index 2 steps by 1.0; index 0 and any other value fall to
      // the default of 0.05. Every case allows two decimal places.
      switch (marginUnitIndex)
      {
        case 1:
          stepper.Increment = 0.1;
          stepper.MaximumDecimalPlaces = 2;
          break;
        case 2:
          stepper.Increment = 1.0;
          stepper.MaximumDecimalPlaces = 2;
          break;
        default:
          stepper.Increment = 0.05;
          stepper.MaximumDecimalPlaces = 2;
          break;
      }
    }
  }

  /// <summary>
  /// GridView showing markups to include plus a "+/-" header glyph that
  /// select-/deselect-all as a discoverability affordance.
  /// </summary>
  sealed class MarkupExportGridView : GridView
  {
    readonly MarkupExportViewModel m_view_model;

    public MarkupExportGridView(MarkupExportViewModel vm)
    {
      // The field and the DataContext are set in one assignment, so both refer to the dialog's
      // view model.
      DataContext = m_view_model = vm;
      AllowMultipleSelection = true;
      GridLines = GridLines.Horizontal;
      RowHeight = 52;
      ShowHeader = true;
      Size = new Size(260, 200);

      // Rows come straight from the model's collection, so a grid row index is a position in
      // MarkupCollection, which ModifyCheckStates relies on.
      DataStore = m_view_model.MarkupCollection;

      // The first column shows each item's CheckIcon image; clicks on it are handled in the
      // MouseUp handler below.
      Columns.Add(new GridColumn
      {
        HeaderText = "+/-",
        HeaderToolTip = Localization.LocalizeString("Select or deselect all", 5076),
        DataCell = new ImageViewCell("CheckIcon"),
        Editable = true,
        AutoSize = true
      });

      Columns.Add(new GridColumn
      {
        HeaderText = Localization.LocalizeString("Preview", 5077),
        DataCell = new ImageViewCell("Thumbnail"),
        Editable = false,
        AutoSize = true,
      });

      Columns.Add(new GridColumn
      {
        HeaderText = Localization.LocalizeString("Name", 5078),
        DataCell = new TextBoxCell("Name"),
        Editable = false,
        Expand = true,
      });

      // MouseUp handles clicks in cells, and ColumnHeaderClick handles clicks on column headers.
      MouseUp += (sender, args) => PerformMouseClick(args);
      ColumnHeaderClick += (sender, args) =>
      {
        // Only a click on the header of the column at display position 0 toggles the check state
        // of every row.
        if (args.Column.DisplayIndex == 0)
          ToggleAllChecked();
      };
    }

    /// <summary>
    /// Sets every visible markup's <see cref="MarkupExportItem.Checked"/> to
    /// <paramref name="isChecked"/> and refreshes the collection. Driven by the
    /// "Select All" / "Clear All" buttons under the collection grid.
    /// </summary>
    public void SetAllChecked(bool isChecked)
    {
      var collection = m_view_model.MarkupCollection;
      // A null or empty collection returns early, so no refresh happens.
      if (collection == null || collection.Count == 0)
        return;

      foreach (var item in collection)
      {
        if (item != null)
          item.Checked = isChecked;
      }
      // Refresh makes the grid redraw the check icons after the flags change.
      collection.Refresh();
    }

    /// <summary>
    /// Header-click handler — flips the toggle state based on whether any
    /// markup still needs to be checked. All-checked-already → uncheck all;
    /// otherwise → check all.
    /// </summary>
    void ToggleAllChecked()
    {
      var collection = m_view_model.MarkupCollection;
      if (collection == null || collection.Count == 0)
        return;

      // With three items and two checked, any_unchecked is true and all three become checked; once
      // all three are checked it is false and all are cleared. Null items are ignored.
      bool any_unchecked = collection.Any(item => item != null && !item.Checked);
      SetAllChecked(any_unchecked);
    }

    void PerformMouseClick(MouseEventArgs args)
    {
      // only left button
      if ((args.Buttons & MouseButtons.Primary) == 0)
      {
        return;
      }
      var cell = GetCellAt(args.Location);

      // The click is ignored unless it lands on a real row in display column 0; RowIndex is -1
      // when no row is hit.
      if (cell == null || cell.Column?.DisplayIndex != 0 || cell.RowIndex == -1)
      {
        return;
      }
      ModifyCheckStates(cell.RowIndex);
    }

    void ModifyCheckStates(int clickedRow)
    {
      // The clicked row is added to the selection first, and then the clicked item's inverted
      // state is applied to every selected row. For example, if rows 1 and 3 are selected and row
      // 3 is checked, clicking row 3's icon gives newState false and clears both rows.
      try
      {
        if (!SelectedRows.Contains(clickedRow))
          SelectRow(clickedRow);

        if (!SelectedRows.Any())
          return;

        var clickedItem = m_view_model.MarkupCollection.ElementAtOrDefault(clickedRow);
        if (clickedItem == null)
          return;

        bool newState = !clickedItem.Checked;
        // The selected indices are copied with ToList before any item is changed.
        foreach (var rowIndex in SelectedRows.ToList())
        {
          var item = m_view_model.MarkupCollection.ElementAtOrDefault(rowIndex);
          if (item != null)
            item.Checked = newState;
        }

        m_view_model.MarkupCollection.Refresh();
      }
      catch (Exception ex)
      {
        // Any exception goes to the host's exception report and does not propagate out of the
        // mouse handler.
        Rhino.Runtime.HostUtils.ExceptionReport(ex);
      }
    }
  }
}
