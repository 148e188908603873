/*
 * Shows one document's markups in a grid with thumbnails, authors, dates and editable names and
 * comments, plus toolbar and context-menu actions that either run markup commands or change the
 * markup table inside undo records. Rows come from RefreshMarkupItems, which rebuilds _markupItems
 * from the document's markup table and carries rendered thumbnails over by markup Id.
 * UpdateDataStore then wraps those rows in a FilterCollection, applies the author filter and
 * column sort, hands the result to the grid and recomputes button state. Markup-table, markup-view
 * and end-of-command events keep the grid current; Dispose removes those static subscriptions.
 * Cell edits set _suppressTableEventRefresh so the panel's own table writes do not trigger a
 * rebuild halfway through an edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;
using Command = Rhino.Commands.Command;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// Id reads this attribute back through Type.GUID, so changing the value changes the panel's id.
  /// </summary>
  [Guid("E2B7C3A4-5D6F-4B8A-9C2E-1F3A7B6C8D9E")]
  public class MarkupsPanel : Panel, IPanel
  {
    readonly GridView<MarkupItem> gridView;
    readonly ControlGridLayout actionButtons;
    /// <summary>
    /// Rows keyed by markup Id. The dictionary is cleared and refilled on every refresh, and the
    /// old entries are only used to hand cached thumbnails to the new ones.
    /// </summary>
    readonly Dictionary<Guid, MarkupItem> _markupItems = new Dictionary<Guid, MarkupItem>();
    /// <summary>
    /// Only the serial number is kept. GetPanelDoc resolves it each time, and event handlers
    /// compare against it to ignore other documents.
    /// </summary>
    readonly uint _documentSerialNumber;
    /// <summary>
    /// True only while CellEdited writes to the markup table. RhinoDoc_MarkupTableEvent returns
    /// early while it is set, and CellEdited does a single refresh afterwards.
    /// </summary>
    bool _suppressTableEventRefresh;
    /// <summary>
    /// The collection currently bound to the grid. Sorting and filtering are reapplied to it in
    /// place. It stays null until the first UpdateDataStore, and ApplySortAndFilter returns on
    /// null.
    /// </summary>
    FilterCollection<MarkupItem> _dataStore;
    ImageButton _filterButton;
    /// <summary>
    /// Not added to the toolbar here; UpdateFixWithAI inserts or removes it according to
    /// availability.
    /// </summary>
    ImageButton _fixWithABriroTra;
    ButtonMenuItem _fixWithAIMenuItem;

    /// <summary>Updates the toolbar and context menu button enable state.</summary>
    readonly Action _updateActionButtons;

    // ----- Active filter -----

    // Key = author; null means "All".
    string _createdByFilterKey;
    /// <summary>
    /// Null or a case-insensitive author name, the same as _createdByFilterKey.
    /// </summary>
    string _editedByFilterKey;
    /// <summary>
    /// Holds one of the Col* constants once a sortable header is clicked. -1 makes
    /// SortKeyComparison return null, which clears the sort.
    /// </summary>
    int _sortColumnIndex = -1; // -1 = natural order (by markup index)
    bool _sortAscending = true;
    /// <summary>
    /// Set by CellDoubleClick, cleared by CellClick, and consumed by MouseUp.
    /// </summary>
    int _pendingViewMarkupIndex = -1; // double-click start marker for open-via-MarkupView

    /// <summary>
    /// Indices match the order of Columns.Add below. The thumbnail column is index 0 and has no
    /// constant, so SortKeyComparison treats it as unsortable. Reordering the columns means
    /// updating these values.
    /// </summary>
    const int ColName = 1;
    const int ColCreatedBy = 2;
    const int ColCreated = 3;
    const int ColEditedBy = 4;
    const int ColEdited = 5;
    const int ColComments = 6;

    public static Guid Id => typeof(MarkupsPanel).GUID;

    /// <summary>
    /// Registers the panel as per-document, with its localized title and icon.
    /// </summary>
    public static void Register()
    {
      Core.Register(typeof(MarkupsPanel), Localization.LocalizeString("Markups", 4991), ResourceIds.Svg_MarkupsPanelSvg, PanelType.PerDoc);
    }

    public MarkupsPanel(uint documentSerialNumber)
    {
      _documentSerialNumber = documentSerialNumber;

      // ----- Markup buttons -----

      actionButtons = new TopRowButtonLayout
      {
        ItemPadding = new Padding(0)
      };

      // Toolbar actions either run a scripted command or act on the table directly. The leading
      // "!" in each script cancels any running command first.
      var new_markup = new ImageButton(ResourceIds.Svg_MarkupsPanelSvg, Localization.LocalizeString("Create New Markup", 3443))
      {
        UseOverlayIcon = true
      };
      new_markup.Click += (_, _) => RhinoApp.RunScript("!_Markup", false);
      actionButtons.Items.Add(new_markup);

      // Edit and delete start disabled; _updateActionButtons enables them from the selection
      // count.
      var edit_markup = new ImageButton(ResourceIds.Svg_namedItemPropertiesHotSvg, ResourceIds.Svg_namedItemPropertiesGraySvg, Localization.LocalizeString("Edit Selected Markup", 3444))
      {
        Enabled = false
      };
      edit_markup.Click += (sender, e) => EditMarkup();
      actionButtons.Items.Add(edit_markup);

      var delete_markup = new ImageButton(ResourceIds.Svg_namedItemDeleteHotSvg, ResourceIds.Svg_namedItemDeleteGraySvg, Localization.LocalizeString("Delete Selected Markup", 3445))
      {
        Enabled = false
      };
      delete_markup.Click += (sender, e) => DeleteMarkups();
      actionButtons.Items.Add(delete_markup);

      var export_markup = new ImageButton(ResourceIds.Svg_ExportBitmapsSvg, Localization.LocalizeString("Export selected markups as images", 3446))
      {
        Enabled = false
      };
      // Buttons without separate hot and gray images get a faded DisabledImage built from their
      // normal image.
      FadeWhenDisabled(export_markup);
      export_markup.Click += (sender, e) => ExportMarkups();
      actionButtons.Items.Add(export_markup);

      var export_markup_pdf = new ImageButton(ResourceIds.Svg_PrintSvg, Localization.LocalizeString("Export selected markups as PDF", 5095))
      {
        Enabled = false
      };
      FadeWhenDisabled(export_markup_pdf);
      export_markup_pdf.Click += (sender, e) => ExportMarkupsToPdf();
      actionButtons.Items.Add(export_markup_pdf);

      var clipboardCopy_markup = new ImageButton(ResourceIds.SurfaceAnalysisDisplayCaptureViewportToFileSvg, Localization.LocalizeString("Copy markup image to clipboard", 5543))
      {
        Enabled = false
      };
      FadeWhenDisabled(clipboardCopy_markup);
      clipboardCopy_markup.Click += (sender, e) => CopyMarkupToClipboard();
      actionButtons.Items.Add(clipboardCopy_markup);

      var duplicate_markup = new ImageButton(ResourceIds.Svg_namedItemCopyHotSvg, ResourceIds.Svg_namedItemCopyGraySvg, Localization.LocalizeString("Duplicate", 2113))
      {
        Enabled = false
      };
      duplicate_markup.Click += (sender, e) => DuplicateMarkups();
      actionButtons.Items.Add(duplicate_markup);

      // Created here but placed by UpdateFixWithAI, which inserts it just before the filter
      // button.
      _fixWithABriroTra = new ImageButton(ResourceIds.Svg_RhinoAISvg, UI.Internal.MarkupFixWithAI.Label)
      {
        Enabled = false
      };
      FadeWhenDisabled(_fixWithABriroTra);
      _fixWithABriroTra.Click += (sender, e) => FixWithAI();

      _filterButton = new ImageButton(ResourceIds.FilterMenuBlueSvg, Localization.LocalizeString("Filter markups", 5097));
      _filterButton.Click += (sender, e) => ShowFilterPopUp();
      actionButtons.Items.Add(_filterButton);

      // ----- Grid -----

      gridView = new GridView<MarkupItem>
      {
        RowHeight = 64,
        AllowMultipleSelection = true
      };

      string thumbHeader = Localization.LocalizeString("Thumbnail", 4992);
      string nameHeader = Localization.LocalizeString("Name", 4993);
      string createdByHeader = Localization.LocalizeString("Created By", 4994);
      string createdHeader = Localization.LocalizeString("Created", 4995);
      string editedByHeader = Localization.LocalizeString("Edited By", 5414);
      string editedHeader = Localization.LocalizeString("Edited", 5415);
      string commentsHeader = Localization.LocalizeString("Comments", 4996);

      var thumbnailColumn = new GridColumn { HeaderText = thumbHeader };
      // The binding asks native code which markup index is being viewed, so only that row shows
      // the badged thumbnail. With no document, no row is badged.
      thumbnailColumn.DataCell = new ImageViewCell { Binding = new DelegateBinding<MarkupItem, Image>(r =>
      {
        var doc = GetPanelDoc();
        bool viewing = doc != null && UnsafeNativeMethods.ON_Markup_viewing_index(doc.RuntimeSerialNumber) == r.Index;
        return r.Thumbnail(viewing);
      }) };
      thumbnailColumn.Width = 64;
      thumbnailColumn.AutoSize = false;

      // Name and comments bind to the mutable Display* properties; CellEdited compares them with
      // the stored markup and writes back only on change.
      var nameColumn = new GridColumn { HeaderText = nameHeader, Editable = true };
      nameColumn.DataCell = new TextBoxCell { Binding = Binding.Property((MarkupItem r) => r.DisplayName) };
      nameColumn.AutoSize = true;

      var createdByColumn = new GridColumn { HeaderText = createdByHeader };
      createdByColumn.DataCell = new TextBoxCell { Binding = Binding.Property((MarkupItem r) => r.CreatedBy) };
      createdByColumn.AutoSize = true;

      var createdColumn = new GridColumn { HeaderText = createdHeader };
      // Shown in local time with the short "g" pattern, while sorting compares the raw DateTime
      // values.
      createdColumn.DataCell = new TextBoxCell { Binding = Binding.Property((MarkupItem r) => r.Created.ToLocalTime().ToString("g")) };
      createdColumn.AutoSize = true;

      var editedByColumn = new GridColumn { HeaderText = editedByHeader };
      editedByColumn.DataCell = new TextBoxCell { Binding = Binding.Property((MarkupItem r) => r.ModifiedBy) };
      editedByColumn.AutoSize = true;

      var editedColumn = new GridColumn { HeaderText = editedHeader };
      editedColumn.DataCell = new TextBoxCell { Binding = Binding.Property((MarkupItem r) => r.Modified.ToLocalTime().ToString("g")) };
      editedColumn.AutoSize = true;

      var commentsColumn = new GridColumn { HeaderText = commentsHeader, Editable = true };
      commentsColumn.DataCell = new TextBoxCell { Binding = Binding.Property((MarkupItem r) => r.DisplayComments) };
      // Returns null for empty comments so those cells show no tooltip.
      commentsColumn.CellToolTipBinding = new DelegateBinding<MarkupItem, string>(
        r => string.IsNullOrEmpty(r.DisplayComments) ? null : CommentToolTip(r.DisplayComments));
      commentsColumn.AutoSize = true;

      gridView.Columns.Add(thumbnailColumn);
      gridView.Columns.Add(nameColumn);
      gridView.Columns.Add(createdByColumn);
      gridView.Columns.Add(createdColumn);
      gridView.Columns.Add(editedByColumn);
      gridView.Columns.Add(editedColumn);
      gridView.Columns.Add(commentsColumn);

      // Every column except the thumbnail is marked sortable; SortKeyComparison likewise has no
      // comparer for index 0.
      foreach (var column in gridView.Columns)
      {
        if (!ReferenceEquals(column, thumbnailColumn))
          column.Sortable = true;
      }

      // IndexOf returns -1 for an unknown column, and SortByColumn ignores that because -1 has no
      // comparer.
      gridView.ColumnHeaderClick += (sender, e) => SortByColumn(gridView.Columns.IndexOf(e.Column));

      // Single place to recompute the enable state of every button that depends on
      // the grid selection — hooked up once so the buttons don't need to remember
      // to refresh each other after every action.
      _updateActionButtons = () =>
      {
        int count = gridView.SelectedItems.Count();

        delete_markup.Enabled = count > 0;
        export_markup.Enabled = count > 0;
        export_markup_pdf.Enabled = count > 0;
        duplicate_markup.Enabled = count > 0;
        // Clipboard copy and edit act on SelectedItem, so they require exactly one selected row,
        // while the bulk actions accept one or more.
        clipboardCopy_markup.Enabled = count == 1;
        edit_markup.Enabled = count == 1;

        // Also keeps the AI button and menu item in step with the selection.
        UpdateFixWithAI();
      };
      gridView.SelectedItemsChanged += (sender, e) => _updateActionButtons();

      // ----- Double-click to open markup in Markup Viewer -----
      // Record which markup was double-clicked, then run MarkupView on the
      // following MouseUp.

      gridView.CellDoubleClick += (sender, e) =>
      {
        // Only the index is stored here. A CellClick arriving before the MouseUp clears it, so a
        // plain click never opens the viewer.
        if (e.Item is MarkupItem item)
          _pendingViewMarkupIndex = item.Index;
      };
      gridView.CellClick += (sender, e) =>
      {
        _pendingViewMarkupIndex = -1;
      };

      gridView.MouseUp += (sender, e) =>
      {
        // A negative index means no double-click is pending, and the mouse event is left
        // unhandled.
        if (_pendingViewMarkupIndex < 0)
          return;

        var index = _pendingViewMarkupIndex;
        // Reset before running the command so a later MouseUp cannot reopen the same markup.
        _pendingViewMarkupIndex = -1;

        e.Handled = true;
        if (GetPanelDoc() != null)
        {
          RhinoApp.RunScript($"!_MarkupView {index}", false);
          // Rebinds the rows after the command so the "viewing" badge moves to the markup just
          // opened.
          UpdateDataStore();
        }
      };

      gridView.KeyDown += (sender, e) =>
      {
        // While a cell text box is being edited, Delete and Backspace belong to the text, not to
        // markup deletion.
        if (gridView.IsEditing)
          return;

        // Delete and Backspace delete the selected markups
        if (e.Key == Keys.Delete || e.Key == Keys.Backspace)
        {
          DeleteMarkups();
          e.Handled = true;
        }
      };

      // ----- Row editing -----
      //
      // A markup's Name and Comments are its user metadata, so both grid cells are
      // editable. Edits are written back to the markup table inside an undo record
      // while table-event refreshes are suppressed; the rows are rebuilt afterwards.
      gridView.CellEdited += (sender, e) =>
      {
        if (e.Item is not MarkupItem item || e.GridColumn == null)
          return;

        var doc = GetPanelDoc();
        if (doc?.Markups == null)
          return;

        // Looks the markup up by the index captured when the row was built, and stops if it is
        // gone or deleted.
        var markup = doc.Markups.FindIndex(item.Index);
        if (markup == null || markup.IsDeleted)
          return;

        // The finally block always clears the flag; if it stayed set, every later table event
        // would be ignored.
        _suppressTableEventRefresh = true;
        try
        {
          // Each write happens only when the value actually changed, so unchanged edits create no
          // undo record. A rename goes through a modified copy and Modify, while a comment is
          // assigned directly on the found markup.
          if (ReferenceEquals(e.GridColumn, nameColumn) && item.DisplayName != markup.Name)
          {
            using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Markups - rename", 4956)))
            {
              var modified = new Markup(markup) { Name = item.DisplayName };
              doc.Markups.Modify(modified, item.Index, false);
            }
          }
          else if (ReferenceEquals(e.GridColumn, commentsColumn) && item.DisplayComments != markup.Comments)
          {
            using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Markups - comment", 4957)))
              markup.Comments = item.DisplayComments;
          }
        }
        finally
        {
          _suppressTableEventRefresh = false;
        }

        // Passing no changed Id lets every existing row keep its thumbnail, since neither the name
        // nor the comments affect it.
        RefreshMarkupItems();
      };

      // ----- Context menu -----

      var context_menu = new ContextMenu();

      // The context menu calls the same handlers as the toolbar. Only the AI entry is enabled or
      // disabled by selection; the others rely on their handlers' own checks.
      var edit_item = new ButtonMenuItem { Text = Localization.LocalizeString("Edit", 4952) };
      edit_item.Click += (sender, e) => EditMarkup();
      context_menu.Items.Add(edit_item);

      var delete_item = new ButtonMenuItem { Text = Localization.LocalizeString("Delete", 4363) };
      delete_item.Click += (sender, e) => DeleteMarkups();
      context_menu.Items.Add(delete_item);

      var duplicate_item = new ButtonMenuItem { Text = Localization.LocalizeString("Duplicate", 2113) };
      duplicate_item.Click += (sender, e) => DuplicateMarkups();
      context_menu.Items.Add(duplicate_item);

      var export_item = new ButtonMenuItem { Text = Localization.LocalizeString("Export", 4953) };
      export_item.Click += (sender, e) => ExportMarkups();
      context_menu.Items.Add(export_item);

      var export_pdf_item = new ButtonMenuItem { Text = Localization.LocalizeString("Export to PDF", 5096) };
      export_pdf_item.Click += (sender, e) => ExportMarkupsToPdf();
      context_menu.Items.Add(export_pdf_item);

      var copy_to_clipboard_item = new ButtonMenuItem { Text = Localization.LocalizeString("Copy to clipboard", 3447) };
      copy_to_clipboard_item.Click += (sender, e) => CopyMarkupToClipboard();
      context_menu.Items.Add(copy_to_clipboard_item);

      // Added to the menu only by UpdateFixWithAI, while the feature is available.
      _fixWithAIMenuItem = new ButtonMenuItem { Text = UI.Internal.MarkupFixWithAI.Label + " ✨" };
      _fixWithAIMenuItem.Click += (sender, e) => FixWithAI();

      gridView.ContextMenu = context_menu;

      // Availability is read now, again every time the panel is shown, and after TestMarkupAI
      // finishes (see Command_EndCommand).
      UpdateFixWithAI();
      Shown += (sender, e) => UpdateFixWithAI();

      Content = new RhinoPanelTableLayout
      {
        Rows = { actionButtons, new TableRow(gridView) { ScaleHeight = true } }
      };

      // Rows are filled before the handlers are attached. Those handlers are static events, so
      // Dispose must detach them or the documents' events keep the panel reachable.
      RefreshMarkupItems();
      RhinoDoc.MarkupTableEvent += RhinoDoc_MarkupTableEvent;
      RhinoDoc.MarkupViewChanged += RhinoDoc_MarkupViewChanged;
      Command.EndCommand += Command_EndCommand;
    }

    /// <summary>
    /// EndCommand is raised for every command; only TestMarkupAI causes a re-check.
    /// </summary>
    void Command_EndCommand(object sender, CommandEventArgs e)
    {
      // Refresh the Fix with AI state after the TestMarkupAI command has run.
      if (e.CommandEnglishName == "TestMarkupAI")
        UpdateFixWithAI();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        RhinoDoc.MarkupTableEvent -= RhinoDoc_MarkupTableEvent;
        RhinoDoc.MarkupViewChanged -= RhinoDoc_MarkupViewChanged;
        Command.EndCommand -= Command_EndCommand;
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Runs MarkupEdit on the single selected row's index, then rebinds the rows.
    /// </summary>
    void EditMarkup()
    {
      var selected = gridView.SelectedItem;
      if (selected != null && GetPanelDoc() != null)
      {
        RhinoApp.RunScript($"!_MarkupEdit {selected.Index}", false);
        UpdateDataStore();
      }
    }

    /// <summary>
    /// Deletes all selected markups inside one undo record, visiting the highest index first. The
    /// grid refreshes through RhinoDoc_MarkupTableEvent, not here.
    /// </summary>
    void DeleteMarkups()
    {
      var selected = gridView.SelectedItems.ToList();
      if (selected.Count > 0)
      {
        var doc = GetPanelDoc();
        if (doc != null && doc.Markups != null)
        {
          using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Markups - delete", 761)))
          {
            foreach (var item in selected.OrderByDescending((i) => i.Index))
              doc.Markups.Delete(item.Index, true);
          }
        }
      }
    }

    // Fades the button's image toward the content background and shows that copy
    // while the button is disabled.
    const float DisabledFade = 0.75f;

    /// <summary>
    /// Apply builds DisabledImage from the current Image against the content background. It runs
    /// once now and is also handed to ApplyTheme so the image can be rebuilt for a new theme
    /// background.
    /// </summary>
    static void FadeWhenDisabled(ImageButton button)
    {
      void Apply(ImageButton b) => b.DisabledImage = Fade(b.Image, ThemeSettings.Content.Background);

      Apply(button);
      button.ApplyTheme(button, Apply);
    }

    // Icons own a set of frames per scale; each is faded and rebuilt as a fresh Icon.
    static Image Fade(Image image, Color background)
    {
      // An Icon holds one bitmap per scale, so each frame is faded and a new Icon is assembled
      // from the faded frames.
      if (image is Icon icon)
        return new Icon(icon.Frames.Select(f => new IconFrame(f.Scale, Fade(f.Bitmap, background))).ToArray());

      // Images that are neither icons nor bitmaps come back unchanged, with no fade.
      return image is Bitmap bmp ? Fade(bmp, background) : image;
    }

    /// <summary>
    /// Copies the bitmap pixel by pixel, blending each RGB value toward the background by
    /// DisabledFade and keeping the original alpha, so transparent areas stay transparent.
    /// </summary>
    static Bitmap Fade(Bitmap source, Color background)
    {
      // Uses a 32-bit RGBA target so the copied alpha channel has somewhere to go.
      var result = new Bitmap(source.Size.Width, source.Size.Height, PixelFormat.Format32bppRgba);

      using (var s = source.Lock())
      using (var r = result.Lock())
      {
        for (int y = 0; y < source.Size.Height; y++)
        {
          for (int x = 0; x < source.Size.Width; x++)
          {
            var pixel = s.GetPixel(x, y);
            r.SetPixel(x, y, new Color(Color.Blend(pixel, background, DisabledFade), pixel.A));
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Passes the selected indices to native code as a SimpleArrayInt, which the using declaration
    /// disposes after the call.
    /// </summary>
    void ExportMarkups()
    {
      var selected = gridView.SelectedItems.ToList();
      if (selected.Count > 0)
      {
        var doc = GetPanelDoc();
        if (doc != null)
        {
          using var arrayIndices = new SimpleArrayInt(selected.Select(item => item.Index).ToList());
          UnsafeNativeMethods.ON_Markup_WriteToFiles(arrayIndices.ConstPointer(), doc.RuntimeSerialNumber);
        }
      }
    }

    /// <summary>
    /// The PDF dialog receives markup Ids rather than indices.
    /// </summary>
    void ExportMarkupsToPdf()
    {
      var doc = GetPanelDoc();
      if (doc == null)
        return;

      var ids = gridView.SelectedItems.Select(item => item.Id).ToList();
      new MarkupExportToPdfDialog(doc, ids);
    }

    /// <summary>
    /// Copies only while the markup still exists and is not deleted, then rebinds the rows.
    /// </summary>
    void CopyMarkupToClipboard()
    {
      var selected = gridView.SelectedItem;
      if (selected != null)
      {
        var doc = GetPanelDoc();
        if (doc != null)
        {
          var markup = doc.Markups.FindIndex(selected.Index);
          if (markup != null && !markup.IsDeleted)
          {
            markup.CopyToClipboard();
            UpdateDataStore();
          }
        }
      }
    }

    /// <summary>
    /// Duplicates all selected markups inside one undo record, highest index first. New rows arrive
    /// through the table event.
    /// </summary>
    void DuplicateMarkups()
    {
      var selected = gridView.SelectedItems.ToList();
      if (selected.Count > 0)
      {
        var doc = GetPanelDoc();
        if (doc != null && doc.Markups != null)
        {
          using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Markups - duplicate", 4955)))
          {
            foreach (var item in selected.OrderByDescending((i) => i.Index))
              doc.Markups.Duplicate(item.Index);
          }
        }
      }
    }

    /// <summary>
    /// Acts on SelectedItem only; UpdateFixWithAI keeps the entry enabled only for a single
    /// selection.
    /// </summary>
    void FixWithAI()
    {
      var markup = gridView.SelectedItem;
      var doc = GetPanelDoc();
      if (markup != null && doc != null)
        UI.Internal.MarkupFixWithAI.Run(doc, markup.Index);
    }

    /// <summary>
    /// Shows or hides the Fix with AI button and menu entry to match whether the
    /// feature is available, and enables them only while exactly one markup is
    /// selected.
    /// </summary>
    void UpdateFixWithAI()
    {
      // Toolbar and menu membership are only changed when they disagree with availability, so
      // repeated calls do nothing. Inserting at the filter button's index keeps the filter button
      // last.
      var available = UI.Internal.MarkupFixWithAI.IsAvailable;

      if (available != actionButtons.Items.Contains(_fixWithABriroTra))
      {
        if (available)
          actionButtons.Items.Insert(actionButtons.Items.IndexOf(_filterButton), _fixWithABriroTra);
        else
          actionButtons.Items.Remove(_fixWithABriroTra);
      }

      var menuItems = gridView.ContextMenu.Items;
      if (available != menuItems.Contains(_fixWithAIMenuItem))
      {
        if (available)
          menuItems.Add(_fixWithAIMenuItem);
        else
          menuItems.Remove(_fixWithAIMenuItem);
      }

      bool enabled = gridView.SelectedItems.Count() == 1;
      _fixWithABriroTra.Enabled = enabled;
      _fixWithAIMenuItem.Enabled = enabled;
    }

    #region Handlers & Helpers

    /// <summary>
    /// Skipped during the panel's own cell edits and for other documents. For a Modified event, the
    /// changed markup's Id is passed so that only its thumbnail is rendered again. Other events
    /// pass Guid.Empty, so existing rows keep their thumbnails, new markups render fresh and
    /// removed ones simply drop out.
    /// </summary>
    void RhinoDoc_MarkupTableEvent(object sender, MarkupTableEventArgs e)
    {
      if (_suppressTableEventRefresh)
        return;

      if (e.Document?.RuntimeSerialNumber == _documentSerialNumber)
      {
        var changedId = Guid.Empty;
        if (e.EventType == MarkupTableEventType.Modified)
          changedId = e.Document.Markups.FindIndex(e.Index)?.Id ?? Guid.Empty;

        RefreshMarkupItems(changedId);
      }
    }

    void RhinoDoc_MarkupViewChanged(object sender, MarkupViewChangedEventArgs e)
    {
      // Only the viewport thumbnail marker changed; no need to re-render thumbnails or
      // rebuild the rows, just recreate the data store and repaint the visible rows.
      if (e.Document?.RuntimeSerialNumber == _documentSerialNumber)
        UpdateDataStore();
    }

    /// <summary>
    /// Returns null once the document is gone, which is why every caller checks for null.
    /// </summary>
    private RhinoDoc GetPanelDoc() => RhinoDoc.FromRuntimeSerialNumber(_documentSerialNumber);

    /// <summary>
    /// Rebuilds the item list from the document's current markups. Existing row
    /// items are updated in place so rows other than the changed one keep their
    /// rendered thumbnails (rendering one markup 's thumbnail is expensive enough
    /// that we don't re-render every row on every change).
    /// </summary>
    void RefreshMarkupItems(Guid changedThumbnailId = default)
    {
      // Takes a copy before clearing so the old thumbnails can still be looked up while the new
      // rows are built.
      var previous = new Dictionary<Guid, MarkupItem>(_markupItems);
      _markupItems.Clear();

      var doc = GetPanelDoc();
      if (doc?.Markups != null)
      {
        var count = doc.Markups.Count;
        // Walks indices 0 to Count-1 and skips null or deleted slots, so row Index values can have
        // gaps.
        for (var i = 0; i < count; i++)
        {
          var markup = doc.Markups.FindIndex(i);
          if (markup == null || markup.IsDeleted)
            continue;

          var id = markup.Id;
          var item = new MarkupItem(markup);
          // For example, when markup X is modified, changedThumbnailId is X, so X's new row
          // renders lazily while every other id adopts its old images.
          if (id != changedThumbnailId && previous.TryGetValue(id, out var old))
            item.AdoptThumbnailFrom(old);

          _markupItems[id] = item;
        }
      }

      // Filter keys are checked only after the rows are rebuilt, because the author lists come
      // from _markupItems.
      ValidateFilterKeys();
      UpdateDataStore();
    }

    void UpdateDataStore()
    {
      // Each call builds a new collection from the current rows, and the same sort and filter are
      // applied to it before it is bound.
      _dataStore = new FilterCollection<MarkupItem>(_markupItems.Values);
      ApplySortAndFilter(_dataStore);
      gridView.DataStore = _dataStore;
      // Rebinding can change the selection, so the button state is recomputed.
      _updateActionButtons();
    }

    /// <summary>
    /// Clicking the same column flips the direction; clicking a new column starts ascending. For
    /// example, Name, Name, Created gives Name ascending, then Name descending, then Created
    /// ascending. No click returns the sort to -1.
    /// </summary>
    void SortByColumn(int columnIndex)
    {
      if (SortKeyComparison(columnIndex) == null)
        return; // thumbnails cannot be sorted

      if (_sortColumnIndex == columnIndex)
        _sortAscending = !_sortAscending;
      else
      {
        _sortColumnIndex = columnIndex;
        _sortAscending = true;
      }

      // Re-sorts the bound collection in place instead of rebuilding rows.
      ApplySortAndFilter(_dataStore);
      _updateActionButtons();
    }

    /// <summary>
    /// The popup gets the current author lists and keys, and reports every drop-down change through
    /// OnFilterKeysChanged. It opens at the filter button's lower-left corner.
    /// </summary>
    void ShowFilterPopUp()
    {
      var popup = new MarkupFilterPopUp(
        DistinctAuthors(m => m.CreatedBy),
        DistinctAuthors(m => m.ModifiedBy),
        _createdByFilterKey,
        _editedByFilterKey,
        OnFilterKeysChanged);

      popup.Location = new Point(_filterButton.PointToScreen(new PointF(0, _filterButton.Height)));
      popup.Show();
    }

    /// <summary>
    /// The popup's "All" entry has an empty key, which is stored as null and means no filter on
    /// that author.
    /// </summary>
    void OnFilterKeysChanged(string createdByKey, string editedByKey)
    {
      _createdByFilterKey = string.IsNullOrEmpty(createdByKey) ? null : createdByKey;
      _editedByFilterKey = string.IsNullOrEmpty(editedByKey) ? null : editedByKey;
      UpdateFilterButtonImage();
      ApplySortAndFilter(_dataStore);
      _updateActionButtons();
    }

    /// <summary>
    /// Distinct non-empty author names across all markups, alphabetical.
    /// </summary>
    List<string> DistinctAuthors(Func<MarkupItem, string> selector)
    {
      // Whitespace-only names are dropped. Duplicates that differ only in case collapse to the
      // first spelling met, and the list is sorted with the same case-insensitive comparer.
      return _markupItems.Values
        .Select(selector)
        .Where(a => !string.IsNullOrWhiteSpace(a))
        .Distinct(StringComparer.CurrentCultureIgnoreCase)
        .OrderBy(a => a, StringComparer.CurrentCultureIgnoreCase)
        .ToList();
    }

    /// <summary>
    /// Clears the active filter if a previously chosen author no longer exists
    /// (e.g. that author's last markup was removed).
    /// </summary>
    void ValidateFilterKeys()
    {
      // The match ignores case, so a key of "ann" survives if any remaining markup was created by
      // "Ann". If no match remains, the filter falls back to All.
      if (_createdByFilterKey != null && !DistinctAuthors(m => m.CreatedBy).Contains(_createdByFilterKey, StringComparer.CurrentCultureIgnoreCase))
        _createdByFilterKey = null;
      if (_editedByFilterKey != null && !DistinctAuthors(m => m.ModifiedBy).Contains(_editedByFilterKey, StringComparer.CurrentCultureIgnoreCase))
        _editedByFilterKey = null;
      UpdateFilterButtonImage();
    }

    /// <summary>
    /// Shows the green icon while either filter is active and the blue one otherwise, keeping the
    /// current image size or 16×16.
    /// </summary>
    void UpdateFilterButtonImage()
    {
      if (_filterButton == null)
        return;
      bool hasFilter = _createdByFilterKey != null || _editedByFilterKey != null;
      _filterButton.Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(
        hasFilter ? ResourceIds.FilterMenuGreenSvg : ResourceIds.FilterMenuBlueSvg,
        _filterButton.Image?.Size ?? new Size(16, 16));
    }

    /// <summary>
    /// The keys are copied into locals so the filter lambda uses the values chosen now rather than
    /// reading the fields later.
    /// </summary>
    void ApplySortAndFilter(FilterCollection<MarkupItem> collection)
    {
      if (collection == null)
        return;

      var createdBy = _createdByFilterKey;
      var editedBy = _editedByFilterKey;

      if (createdBy == null && editedBy == null)
        collection.Filter = null;
      else
      {
        // A null key is a wildcard and both tests must pass. For example, createdBy "Ann" with
        // editedBy null keeps every row Ann created, whoever edited it.
        collection.Filter = item =>
          (createdBy == null || string.Equals(item.CreatedBy, createdBy, StringComparison.CurrentCultureIgnoreCase)) &&
          (editedBy == null || string.Equals(item.ModifiedBy, editedBy, StringComparison.CurrentCultureIgnoreCase));
      }

      var comparer = SortKeyComparison(_sortColumnIndex);

      if (comparer == null)
      {
        collection.Sort = null;
        return;
      }

      // Ties are broken by markup Index, so the order is stable. The descending form swaps the
      // arguments, which reverses the tie-break as well: rows 2 and 5 with equal names list 2, 5
      // ascending and 5, 2 descending.
      Comparison<MarkupItem> ascending = (a, b) =>
      {
        var c = comparer(a, b);
        return c != 0 ? c : a.Index.CompareTo(b.Index);
      };

      collection.Sort = _sortAscending
        ? ascending
        : (Comparison<MarkupItem>)((a, b) => ascending(b, a));
    }

    /// <summary>
    /// Comments wrapped for a grid tooltip (~80-column lines). No-op on non-Windows.
    /// </summary>
    const int CommentToolTipLineLength = 80;

    /// <summary>
    /// Normalizes line endings, keeps each original line break, and greedily wraps space- or
    /// tab-separated words at 80 characters. Runs of whitespace collapse to single spaces.
    /// </summary>
    static string CommentToolTip(string comments)
    {
      if (!HostUtils.RunningOnWindows)
        return comments;

      // Only a capacity hint: the text length plus one break per 80 characters plus slack.
      var tip = new StringBuilder(comments.Length + comments.Length / CommentToolTipLineLength + 8);
      var lines = comments.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');

      for (int i = 0; i < lines.Length; i++)
      {
        if (i > 0)
          tip.AppendLine();

        int lineLength = 0;
        foreach (var word in lines[i].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
        {
          var w = word;

          // For example, with 75 characters on the line, a 5-character word needs 75+1+5=81, which
          // is over 80, so it starts a new line.
          if (lineLength > 0 && lineLength + 1 + w.Length > CommentToolTipLineLength)
          {
            tip.AppendLine();
            lineLength = 0;
          }

          // Hard-break words that are longer than a whole line.
          while (w.Length > CommentToolTipLineLength)
          {
            if (lineLength > 0)
            {
              tip.AppendLine();
              lineLength = 0;
            }

            tip.Append(w, 0, CommentToolTipLineLength).AppendLine();
            w = w.Substring(CommentToolTipLineLength);
          }

          // A word that was an exact multiple of 80 long has nothing left after its chunks.
          if (w.Length == 0)
            continue;

          if (lineLength > 0)
          {
            tip.Append(' ');
            lineLength++;
          }

          tip.Append(w);
          lineLength += w.Length;
        }
      }

      return tip.ToString();
    }

    /// <summary>
    /// Maps Col* indices to comparers. The date columns compare DateTime values rather than the
    /// displayed strings; any other index, including the thumbnail's 0 and -1, yields null.
    /// </summary>
    static Comparison<MarkupItem> SortKeyComparison(int columnIndex)
    {
      switch (columnIndex)
      {
        case ColName:
          return (a, b) => string.Compare(a.DisplayName, b.DisplayName, StringComparison.CurrentCultureIgnoreCase);
        case ColCreatedBy:
          return (a, b) => string.Compare(a.CreatedBy, b.CreatedBy, StringComparison.CurrentCultureIgnoreCase);
        case ColCreated:
          return (a, b) => DateTime.Compare(a.Created, b.Created);
        case ColEditedBy:
          return (a, b) => string.Compare(a.ModifiedBy, b.ModifiedBy, StringComparison.CurrentCultureIgnoreCase);
        case ColEdited:
          return (a, b) => DateTime.Compare(a.Modified, b.Modified);
        case ColComments:
          return (a, b) => string.Compare(a.DisplayComments, b.DisplayComments, StringComparison.CurrentCultureIgnoreCase);
        default:
          return null; // thumbnails cannot be sorted
      }
    }

    /// <summary>
    /// A snapshot of one markup taken at refresh time. Only DisplayName and DisplayComments change
    /// afterwards, through the grid binding, and CellEdited compares them with the stored markup.
    /// </summary>
    sealed class MarkupItem
    {
      public MarkupItem(Markup markup)
      {
        Markup = markup;
        Index = markup.Index;
        Id = markup.Id;
        DisplayName = markup.Name;
        DisplayComments = markup.Comments;
        CreatedBy = markup.CreatedBy;
        Created = markup.Created;
        ModifiedBy = markup.ModifiedBy;
        Modified = markup.Modified;
      }

      public Markup Markup { get; }
      public int Index { get; }
      public Guid Id { get; }
      public string DisplayName { get; set; }
      public string DisplayComments { get; set; }
      public string CreatedBy { get; }
      public DateTime Created { get; }
      public string ModifiedBy { get; }
      public DateTime Modified { get; }

      Image _thumbnail;
      bool _thumbnailRendered;
      Image _viewingThumbnail;

      /// <summary>
      /// The base thumbnail is rendered on the first request only. _thumbnailRendered keeps a null
      /// result from being retried. The badged variant is built once and cached separately.
      /// </summary>
      public Image Thumbnail(bool viewing)
      {
        if (!_thumbnailRendered)
        {
          _thumbnailRendered = true;
          _thumbnail = Markup.Thumbnail(100).ToEto();
        }

        if (!viewing || _thumbnail == null)
          return _thumbnail;

        // Lazily composite the "currently viewing" eye badge onto the base
        // thumbnail, in the bottom-right corner.
        if (_viewingThumbnail == null)
        {
          const int badgeSize = 32;
          var badge = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(
            ResourceIds.Svg_ObjectManagerLayerVisibleSvg,
            new Size(badgeSize, badgeSize));
          // Without the badge icon, the plain thumbnail is returned and nothing is cached, so the
          // next call tries again.
          if (badge == null)
            return _thumbnail;

          var bmp = new Bitmap(_thumbnail.Size, PixelFormat.Format32bppRgba);
          using (var gfx = new Graphics(bmp))
          {
            gfx.DrawImage(_thumbnail, 0, 0);
            // Bottom-right, padded 2px from the cell's edges.
            int x = _thumbnail.Width - badgeSize - 2;
            // For a W×H thumbnail, the badge's top-left corner lands at (W−34, H−34).
            int y = _thumbnail.Height - badgeSize - 2;
            gfx.DrawImage(badge, new RectangleF(x, y, badgeSize, badgeSize));
          }
          _viewingThumbnail = bmp;
        }
        return _viewingThumbnail;
      }

      /// <summary>
      /// Carries a previously rendered thumbnail (and the currently-viewing
      /// highlight) over to this item, e.g. when only the display name or
      /// comments changed and the markup itself didn't.
      /// </summary>
      public void AdoptThumbnailFrom(MarkupItem other)
      {
        _thumbnail = other._thumbnail;
        _thumbnailRendered = other._thumbnailRendered;
        _viewingThumbnail = other._viewingThumbnail;
      }
    }

    /// <summary>
    /// Two single-select filters for markups: created by author and last edited
    /// by author.
    /// </summary>
    sealed class MarkupFilterPopUp : BorderlessPopUpForm
    {
      readonly Action<string, string> _onChanged;
      readonly DropDown _createdBy;
      readonly DropDown _editedBy;

      public MarkupFilterPopUp(
        IReadOnlyList<string> createdByAuthors,
        IReadOnlyList<string> editedByAuthors,
        string createdByKey,
        string editedByKey,
        Action<string, string> onChanged) : base(false)
      {
        this.UseRhinoStyle();
        Style = Panels.EtoPanelStyleName;
        _onChanged = onChanged;

        // Each list starts with an "All" entry whose key is empty, followed by the given authors.
        _createdBy = BuildDropDown(createdByAuthors, createdByKey);
        _editedBy = BuildDropDown(editedByAuthors, editedByKey);
        _createdBy.SelectedValueChanged += (sender, e) => Raise();
        _editedBy.SelectedValueChanged += (sender, e) => Raise();

        foreach (var dropDown in new[] { _createdBy, _editedBy })
        {
          // Keep the popup open while a drop-down list is showing.
          dropDown.DropDownOpening += (sender, e) => AutoClose = false;
          // Restoring AutoClose is deferred through AsyncInvoke, so it takes effect only after the
          // current close event has finished.
          dropDown.DropDownClosed += (sender, e) => Application.Instance.AsyncInvoke(() => AutoClose = true);
        }

        var rows = new TableLayout
        {
          Padding = RhinoLayout.Padding(RhinoLayout.PaddingType.Dialog),
          Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Panel),
          Rows =
          {
            new TableRow(new TableCell(new Label { Text = Localization.LocalizeString("Created by:", 5416), VerticalAlignment = VerticalAlignment.Center }), _createdBy),
            new TableRow(new TableCell(new Label { Text = Localization.LocalizeString("Edited by:", 5417), VerticalAlignment = VerticalAlignment.Center }), _editedBy)
          }
        };

        var panel = new Panel { Content = rows, BackgroundColor = TabPanelColors.BackgroundColor };
        // The outer panel's 1-pixel padding in the edge color draws a border around the inner
        // panel.
        Content = new Panel { Content = panel, BackgroundColor = TabPanelColors.EdgeColor, Padding = 1 };
      }

      /// <summary>
      /// Sends both keys whenever either drop-down changes.
      /// </summary>
      void Raise()
      {
        _onChanged?.Invoke(KeyOf(_createdBy), KeyOf(_editedBy));
      }

      /// <summary>
      /// The "All" entry's empty key becomes null.
      /// </summary>
      static string KeyOf(DropDown dropDown) =>
        string.IsNullOrEmpty(dropDown.SelectedKey) ? null : dropDown.SelectedKey;

      static DropDown BuildDropDown(IReadOnlyList<string> authors, string selectedKey)
      {
        var dropDown = new DropDown { Width = 150 };
        dropDown.Items.Add(new ListItem { Text = Localization.LocalizeString("All", 5418), Key = string.Empty });
        foreach (var author in authors)
          dropDown.Items.Add(new ListItem { Text = author, Key = author });

        // A saved key is matched case-insensitively to the list's own spelling. If that author is
        // not in the list, the selection falls back to the empty "All" key.
        dropDown.SelectedKey = authors.FirstOrDefault(a => string.Equals(a, selectedKey, StringComparison.CurrentCultureIgnoreCase)) ?? string.Empty;
        return dropDown;
      }
    }

    #endregion

    #region IPanel Members

    /// <summary>
    /// These IPanel hooks do nothing; the grid is kept current by the document and command events
    /// instead.
    /// </summary>
    public void PanelShown(uint documentSerialNumber, ShowPanelReason reason) { }

    public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason) { }

    public void PanelClosing(uint documentSerialNumber, bool onCloseDocument) { }

    #endregion
  }
}
