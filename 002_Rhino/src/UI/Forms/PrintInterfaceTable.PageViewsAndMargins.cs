/*
 * Keeps the print dialog's layout list in step with the document's page views and builds the
 * margins and position options panel. GetPageViewItemCollection reads the document's page views in
 * page order, then either fills ViewModel.PageViewItems or reconciles it by viewport id. If the
 * layouts panel has a selection, it then rewrites every Checked flag from that selection, switches
 * between single and multiple layout printing, and rebuilds pagination. SetDialogOkButtonState
 * enables the enclosing dialog's OK button from those Checked flags. The static methods share the
 * static ViewModel, while the panel's controls bind to whichever PrintOptionsViewModel is their
 * data context.
 */
using System;
using Rhino;
using Eto.Forms;
using Eto.Drawing;
using System.Linq;
using Rhino.Display;
using Rhino.UI.Forms.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Rhino.DocObjects;
using Rhino.UI.Controls;
using IO = System.IO;
using Rhino.UI.DialogPanels;

namespace Rhino.UI.Forms
{
  internal partial class PrintInterfaceTable : TableLayout
  {
    /// <summary>
    /// Looks for the dialog among the parents of the layout tree or its host panel, and returns
    /// without change if there is no dialog, no default button or no view model. In multiple layout
    /// mode OK is enabled only while at least one page item is checked; otherwise it is always
    /// enabled.
    /// </summary>
    static void SetDialogOkButtonState()
    {
      // The cast gives both sides of ?? the same BindableWidget type; the host panel is preferred
      // and the tree is the fallback.
      var layout_root_panel = m_layout_groups_tree_host_panel ?? (BindableWidget)m_layout_groups_tree;

      var dlg = layout_root_panel?.Parents.OfType<CommandDialog>().FirstOrDefault();
      var ok_button = dlg?.DefaultButton;
      if (ok_button == null)
        return;
      if (ViewModel == null)
        return;
      if (ViewModel.MultipleLayouts)
        ok_button.Enabled = ViewModel.PageViewItems.Any(pvi => pvi.Checked);
      else
        ok_button.Enabled = true;
    }

    public static void GetPageViewItemCollection()
    {
      // If the serial number no longer resolves to a document, the method returns before touching
      // the items or the pagination.
      var page_views3 = RhinoDoc.FromRuntimeSerialNumber(ViewModel.DocumentSerialNumber);
      if (page_views3 == null)
        return;
      var page_views = (page_views3.Views.GetPageViews().OrderBy(pv => pv.PageNumber)).ToList();

      // On the first fill every page starts checked. As an example, page index 0 named A on Letter
      // paper, 8.5 high and 11 wide, is labelled "1-A-Letter: 8.5 x 11", with PageNumber 1.
      if (!ViewModel.PageViewItems.Any())
      {
        ViewModel.PageViewItems = new ObservableCollection<PageViewItem>();
        foreach (var pv in page_views)
        {
          var pvi = new PageViewItem
          {
            PageViewName = pv.PageName,
            PageName =
              $"{pv.PageNumber + 1}-{pv.PageName}-{pv.PaperName}: {Math.Round(pv.PageHeight, 3)} x {Math.Round(pv.PageWidth, 3)}",
            PageNumber = pv.PageNumber + 1,
            ViewGuid = pv.MainViewport.Id,
            Checked = true,
            RuntimeSerialNumber = pv.RuntimeSerialNumber
          };
          ViewModel.PageViewItems.Add(pvi);
        }
      }
      else
      {
        foreach (var pv in page_views)
        {
          // Existing items are matched by viewport id, so an item keeps its Checked state when a
          // page is renamed, resized or renumbered.
          var pos = ViewModel.PageViewItems.FirstOrDefault(pvi => pvi.ViewGuid == pv.MainViewport.Id);
          if (pos == null)
          {
            // A page that appears after the first fill starts unchecked.
            var pvi = new PageViewItem
            {
              PageName =
                $"{pv.PageNumber + 1}-{pv.PageName}-{pv.PaperName}: {Math.Round(pv.PageHeight, 3)} x {Math.Round(pv.PageWidth, 3)}",
              PageNumber = pv.PageNumber + 1,
              Checked = false,
              ViewGuid = pv.MainViewport.Id,
              RuntimeSerialNumber = pv.RuntimeSerialNumber
            };
            // The zero-based page number is used as the list position, so the new item lands where
            // its page falls in page order.
            ViewModel.PageViewItems.Insert(pv.PageNumber, pvi);
          }
          else
          {
            pos.PageViewName = pv.PageName;
            pos.PageName =
              $"{pv.PageNumber + 1}-{pv.PageName}-{pv.PaperName}: {Math.Round(pv.PageHeight, 3)} x {Math.Round(pv.PageWidth, 3)}";
            pos.PageNumber = pv.PageNumber + 1;
          }
        }
        // Remove page view items that no longer exist
        var items_to_remove = ViewModel.PageViewItems.Where(item => !page_views.Any(pv => pv.MainViewport.Id == item.ViewGuid)).ToList();
        foreach (var item in items_to_remove)
        {
          ViewModel.PageViewItems.Remove(item);
        }
      }

      // update list selections
      if (PrintOptionsViewModel.LayoutsPanelSelections != null && PrintOptionsViewModel.LayoutsPanelSelections.Any()) {
        var checked_indices = new List<int>();
        // A HashSet of the page to print.
        var set_of_print_items = new HashSet<uint>();

        // The first layout in the list.
        uint first_item = 0;
        var has_layout_groups = false;

        // Uncheck all page item list items.
        foreach (var pageViewItem in ViewModel.PageViewItems) {
          pageViewItem.Checked = false;
        }

        // Get selected tree items and find the corresponding
        // list items and mark them as checked.
        foreach (var selection in PrintOptionsViewModel.LayoutsPanelSelections)
        {
          if (selection == null)
            continue;

          // A selected group stands for all of its pages, so each member's serial number is added.
          // Group selections do not set first_item.
          if (selection.IsGroupItem)
          {
            has_layout_groups = true;
            var group_item = page_views3.PageViewGroups?.FindId(selection.PageGroupId);
            if (group_item != null)
            {
              foreach (var member in group_item.GetMembers())
              {
                if (member != null)
                {
                  set_of_print_items.Add(member.RuntimeSerialNumber);
                }
              }
            }
          }
          else
          {
            // A serial number of 0 means no page and is skipped. first_item keeps the first real
            // page selected, in selection order.
            if (selection.PageViewSerialNumber != 0)
            {
              set_of_print_items.Add(selection.PageViewSerialNumber);
              if (first_item == 0)
                first_item = selection.PageViewSerialNumber;
            }
          }
        }

        // checked_indices holds positions in PageViewItems, not serial numbers. For example, if
        // items 0 and 2 match, it is {0, 2}.
        for (var i = 0; i < ViewModel.PageViewItems.Count; i++)
        {
          var item = ViewModel.PageViewItems[i];
          item.Checked = set_of_print_items.Contains(item.RuntimeSerialNumber);

          if (item.Checked)
          {
            checked_indices.Add(i);
          }
        }

        // Any group in the selection forces multiple layout mode, even with one checked page. If
        // nothing matched, index 0 keeps SelectedLayouts from being empty.
        if (has_layout_groups)
        {
          // Clear current layout selection.
          ViewModel.SingleViewPrint = false;
          ViewModel.MultipleLayouts = true;
          ViewModel.SelectedLayouts = checked_indices.Any() ? (IEnumerable<int>)checked_indices : new []{0};
        }
        else
        {
          // Current layout selection.
          if (checked_indices.Count > 1)
          {
            // Two or more single pages without groups also select multiple layout mode, with
            // exactly the checked positions.
            ViewModel.SingleViewPrint = false;
            ViewModel.MultipleLayouts = true;
            ViewModel.SelectedLayouts = checked_indices;
          }
          else if (checked_indices.Count == 1)
          {
            // Exactly one checked page selects single view printing. With no groups and no checked
            // pages, neither mode flag is changed.
            ViewModel.MultipleLayouts = false;
            ViewModel.SingleViewPrint = true;

            // The serial number from the selection is preferred. If it is 0, which happens when
            // the one checked page came from elsewhere, the checked item's own serial number is
            // used.
            var layout_serial = first_item;
            if (layout_serial == 0) {
              layout_serial = ViewModel.PageViewItems[checked_indices[0]].RuntimeSerialNumber;
            }

            // Set the combobox selection, too.
            var index = ViewModel.ViewAndLayoutNames
              .Select((item, i) => new {item, index = i})
              .Where(item => item.item.Tag is uint && (uint)item.item.Tag == layout_serial)
              .DefaultIfEmpty(new {item = new ImageListItem(), index = -1}) // Provide default so we don't get an exception.
              .Select(item => item.index)
              .First();
            // index is the position of the first view and layout name whose Tag is a uint equal to
            // layout_serial, or -1 when none matches, in which case the combobox selection is left
            // as it was.
            if (index >= 0)
              ViewModel.SelectedViewIndex = index;
          }
        }
      }

      // Pagination is rebuilt on every path that found the document, including when there is no
      // panel selection.
      ViewModel.GetPaginationCollection();
    }


    /// <summary>
    /// Works only when the panel's data context is a PrintOptionsViewModel whose selected printer
    /// has EnablePaperSize set. It then switches to single view printing before calling the view
    /// model's GetPrintWindow with false.
    /// </summary>
    static void GetPrintWindow(ref Panel pl)
    {
      var dc = pl.DataContext as PrintOptionsViewModel;
      if (dc == null)
        return;
      if (!dc.SelectedPrinter.EnablePaperSize)
        return;
      dc.SingleViewPrint = true;
      dc.GetPrintWindow(false);

    }

    /// <summary>
    /// Builds the margins and position panel. Most controls bind to the PrintOptionsViewModel found
    /// through their data context, so they follow whichever view model the panel is given.
    /// </summary>
    static Panel MarginsAndPositionsOptionsPanel()
    {

      var marginSelectionList = new DropDown();
      marginSelectionList.BindDataContext(c => c.DataStore, (PrintOptionsViewModel dc) => dc.MarginsSelectionList);
      // The margin preset list and its selected index both come from the view model, so a
      // selection here writes back to MarginsListSelectedIndex.
      marginSelectionList.SelectedIndexBinding.BindDataContext((PrintOptionsViewModel dc) => dc.MarginsListSelectedIndex);

      var marginTable = new Panel();
      // The panel's content is taken from GetMarginTable and is replaced whenever that binding
      // updates.
      marginTable.BindDataContext(c => c.Content, (PrintOptionsViewModel dc) => dc.GetMarginTable);

      // buttons
      var match_view_aspect_button = new Button
      {
        Text = Localization.LocalizeString("Match viewport aspect ratio", 1611),
        Command = ViewModel.MatchViewPortAspectRatioCmd
      };
      // Both buttons take their commands from the static ViewModel when the panel is built, not
      // from the data context.
      var match_max_button = new Button
      {
        Text = Localization.LocalizeString("Match maximum printable area", 1612),
        Command = ViewModel.MatchMaximumPrintableAreaCmd
      };


      // checkboxes
      var positionLabel = new Label { TextAlignment = TextAlignment.Left, Text = Localization.LocalizeString("Position", 1624) };
      var centeredCheckBox = new CheckBox { Text = Localization.LocalizeString("Centered", 1558) };
      centeredCheckBox.CheckedBinding.BindDataContext((PrintOptionsViewModel dc) => dc.CenteredCheckBox);
      var offsetXyFromCheckBoxLabel = new Label
      {
        Text = Localization.LocalizeString("Offset from", 1625),
        VerticalAlignment = VerticalAlignment.Top
      };

      // offset from
      var offsetXyFromSelectionList = new DropDown();
      offsetXyFromSelectionList.BindDataContext(c => c.DataStore, (PrintOptionsViewModel dc) => dc.OffsetXyFromSelectionList);
      offsetXyFromSelectionList.BindDataContext(c => c.SelectedIndex, (PrintOptionsViewModel dc) => dc.OffsetXyFromSelectedIndex);

      // x/y offset values
      var xOffsetLabel = new Label
      {
        Text = Localization.LocalizeString("X", 1626),
        VerticalAlignment = VerticalAlignment.Top
      };

      // The X and Y offset fields have the same setup: two decimals, width 60, WantReturn and the
      // WhenDoneChanging update mode.
      var xOffsetNumericParsing = new NumericUpDownWithUnitParsing(true)
      {
        DecimalPlaces = 2,
        Width = 60,
        WantReturn = true,
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging
      };

      xOffsetNumericParsing.ValueBinding.BindDataContext((PrintOptionsViewModel dc) => dc.OffsetX);

      var yOffsetabel = new Label
      {
        Text = Localization.LocalizeString("Y", 1632),
        VerticalAlignment = VerticalAlignment.Top
      };

      var yOffsetNumericParsing = new NumericUpDownWithUnitParsing(true)
      {
        DecimalPlaces = 2,
        Width = 60,
        WantReturn = true,
        ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging
      };

      yOffsetNumericParsing.ValueBinding.BindDataContext((PrintOptionsViewModel dc) => dc.OffsetY);

      // units for y/x offset
      var xyUnitsSelectionList = new DropDown();
      xyUnitsSelectionList.BindDataContext(c => c.DataStore, (PrintOptionsViewModel dc) => dc.OffsetXyUnitSelectionList);
      xyUnitsSelectionList.BindDataContext(c => c.SelectedIndex, (PrintOptionsViewModel dc) => dc.OffsetXyUnitSelectedIndex);

      var marginSelectionListTable = new TableLayout { Spacing = new Size(10, 10) };
      marginSelectionListTable.Rows.Add(new TableRow(new TableCell(marginSelectionList, true)));

      var buttonsTable = new TableLayout { Spacing = new Size(10, 10) };
      // The empty stretching cell on the right keeps each button at its natural width, aligned to
      // the left.
      buttonsTable.Rows.Add(new TableRow(new TableCell(match_view_aspect_button), new TableCell(null, true)));
      buttonsTable.Rows.Add(new TableRow(new TableCell(match_max_button), new TableCell(null, true)));

      var positionLabelTable = new TableLayout();
      positionLabelTable.Rows.Add(new TableRow(new TableCell(positionLabel, true)));

      var centeredCheckBoxTable = new TableLayout { Spacing = new Size(10, 10) };
      centeredCheckBoxTable.Rows.Add(new TableRow(centeredCheckBox));

      var offsetXyFromCheckBoxTable = new TableLayout { Spacing = new Size(10, 10) };
      offsetXyFromCheckBoxTable.Rows.Add(new TableRow(offsetXyFromCheckBoxLabel, new TableCell(offsetXyFromSelectionList, true)));
      // The Offset from row and the X/Y row both follow OffsetValuesEnabled, while the Centered
      // checkbox itself stays enabled.
      offsetXyFromCheckBoxTable.BindDataContext(c => c.Enabled, (PrintOptionsViewModel dc) => dc.OffsetValuesEnabled);

      // bind
      var offsetXyValuesTable = new TableLayout { Spacing = new Size(10, 10) };
      offsetXyValuesTable.Rows.Add(new TableRow(
        xOffsetLabel,
        xOffsetNumericParsing,
        yOffsetabel,
        yOffsetNumericParsing,
        new TableCell(xyUnitsSelectionList, true)
      ));

      offsetXyValuesTable.BindDataContext(c => c.Enabled, (PrintOptionsViewModel dc) => dc.OffsetValuesEnabled);

      // Both offset tables are nested under the Centered checkbox row, so they appear indented
      // beneath it as one group.
      centeredCheckBoxTable.Rows.Add(new TableRow(new TableCell(offsetXyFromCheckBoxTable, true)));
      centeredCheckBoxTable.Rows.Add(new TableRow(new TableCell(offsetXyValuesTable, true)));

      // main
      var topTable = new TableLayout { Spacing = new Size(10, 10) };
      topTable.Rows.Add(new TableRow(new TableCell(marginSelectionListTable, true)));
      topTable.Rows.Add(new TableRow(new TableCell(marginTable, true)));
      topTable.Rows.Add(new TableRow(new TableCell(buttonsTable, true)));

      var bottomTable = new TableLayout { Spacing = new Size(10, 10) };
      bottomTable.Rows.Add(new TableRow(new TableCell(positionLabelTable, true)));
      bottomTable.Rows.Add(new TableRow(new TableCell(centeredCheckBoxTable, true)));

      var outerTableLayout = new TableLayout { Spacing = new Size(10, 10) };
      outerTableLayout.Rows.Add(new TableRow(new TableCell(topTable, true)));
      outerTableLayout.Rows.Add(new TableRow(new TableCell(bottomTable, true)));

      var panel = new Panel { Content = outerTableLayout };
      // MarginsEnabled switches the whole panel, including every inner control and its own Enabled
      // binding.
      panel.BindDataContext(d => d.Enabled, (PrintOptionsViewModel dc) => dc.MarginsEnabled);

      return panel;
    }
  }
}
