/*
 * Asks the user for a .3dm file, reads its section styles and hatch patterns, and lists the styles
 * in a grid that can be filtered, sorted and checked row by row. When the default button is
 * clicked, the original indices of the checked rows go through two passes. The first maps each
 * needed imported hatch index to a document hatch index, prompting on name conflicts. The second
 * builds one pending item per style, marked Add or Conflict by a case-insensitive name match. On
 * macOS, new and replaced hatches are written into the document during the first pass; elsewhere
 * they are queued in PendingHatchChanges.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.UI.Internal;

namespace Rhino.UI.DialogPanels
{
  internal class SectionStylesImportDialog : CommandDialog
  {
    /// <summary>
    /// Data store of the grid, so its Filter and Sort shape the rows shown, and indexing it by a
    /// grid row index returns the item in that row.
    /// </summary>
    public Eto.Forms.FilterCollection<SectionStyleItem> SectionStyles { get; set; } = new Eto.Forms.FilterCollection<SectionStyleItem>();
    #region Private Fields

    /// <summary>
    /// Value written to every row on the next click of the +/- header, then flipped; rows start
    /// checked and this starts false, so the first click unchecks all and the second checks all. It
    /// is not synced with per-row toggles.
    /// </summary>
    private bool m_check_state;
    // ReSharper disable once InconsistentNaming
    private bool m_desc;
    // ReSharper disable once InconsistentNaming
    private string m_filter_text = string.Empty;

    // Imported section styles source data
    private SectionStyle[] m_imported_styles = Array.Empty<SectionStyle>();
    /// <summary>
    /// Each imported style's HatchIndex points into this array; negative or out-of-range indices
    /// are treated as no hatch throughout.
    /// </summary>
    private HatchPattern[] m_imported_hatches = Array.Empty<HatchPattern>();

    // Pending/next-step actions
    private readonly List<HatchImportItem> m_pending_hatch_changes = new List<HatchImportItem>();
    /// <summary>
    /// Both lists are cleared and rebuilt by BuildImportActions on every default-button click.
    /// </summary>
    private readonly List<SectionStyleImportedItem> m_pending_style_changes = new List<SectionStyleImportedItem>();

    // Local copies used while confirming hatch import actions
    private bool m_hatch_use_existing_all;
    /// <summary>
    /// Set by the Yes to All or No to All answers so later conflicts in the same pass are resolved
    /// without prompting; reset at the start of BuildImportActions.
    /// </summary>
    private bool m_hatch_use_imported_all;

    #endregion

    #region Public Properties

    public RhinoDoc Document { get; set; }

    /// <summary>
    /// Returns the live list instances, so callers see the contents of the latest
    /// BuildImportActions run.
    /// </summary>
    public List<HatchImportItem> PendingHatchChanges => m_pending_hatch_changes;
    public List<SectionStyleImportedItem> PendingSectionStyleChanges => m_pending_style_changes;

    #endregion

    public SectionStylesImportDialog(RhinoDoc doc)
    {
      // A null document falls back to the active one, which ResolveHatchesForSelection and
      // DetectSectionStyleCollisionsForSelection then read and, on macOS, modify.
      Document = doc ?? RhinoDoc.ActiveDoc;

      // If the file picker is cancelled, the read fails or the file holds no styles, the
      // constructor returns before CreateUi, so no content, buttons or title are set.
      if (!CreateSectionStylesCollection())
      {
        return;
      }

      CreateUi();
    }

    private bool CreateSectionStylesCollection()
    {
      SectionStyles.Clear();

      // Fills both arrays; on failure the method returns before building any rows.
      if (!GetSectionStylesFromFile(out m_imported_styles, out m_imported_hatches))
      {
        return false;
      }

      for (int i = 0; i < m_imported_styles.Length; i++)
      {
        string hatchName = string.Empty;
        int hatchIndex = m_imported_styles[i].HatchIndex;
        // Example: with 3 imported hatches, HatchIndex 5 or -1 leaves the displayed hatch name
        // blank; a null entry also yields blank.
        if (hatchIndex >= 0 && hatchIndex < m_imported_hatches.Length)
        {
          hatchName = m_imported_hatches[hatchIndex]?.Name ?? string.Empty;
        }

        // i is the position in m_imported_styles; it stays attached to the item when the view is
        // filtered or sorted and is what BuildImportActions collects.
        SectionStyles.Add(new SectionStyleItem(m_imported_styles[i], i, hatchName));
      }

      // A file that reads successfully but has zero styles still counts as failure.
      return SectionStyles.Count > 0;
    }

    /// <summary>
    /// Shows a single-file 3dm picker and reads styles and hatches through
    /// SectionStyle.ReadFromFile. Both outputs start as empty arrays. Cancelling the picker returns
    /// false silently. A missing file, a failed read or a thrown exception each shows a localized
    /// error message and returns false.
    /// </summary>
    private bool GetSectionStylesFromFile(out SectionStyle[] sectionStyles, out HatchPattern[] hatchPatterns)
    {
      sectionStyles = Array.Empty<SectionStyle>();
      hatchPatterns = Array.Empty<HatchPattern>();

      var openFileDialog = new Eto.Forms.OpenFileDialog { MultiSelect = false };
      openFileDialog.Title = Localization.LocalizeString("Select Section Styles File", 3474);
      openFileDialog.Filters.Add(new Eto.Forms.FileFilter
      {
        Name = Localization.LocalizeString("Rhino 3DM files (*.3dm)", 3475),
        Extensions = new[] { "*.3dm" }
      });

      // Cancelling the picker is not an error, so no message is shown.
      if (openFileDialog.ShowDialog(Parent) != Eto.Forms.DialogResult.Ok)
      {
        return false;
      }

      if (string.IsNullOrEmpty(openFileDialog.FileName))
      {
        return false;
      }

      try
      {
        if (!System.IO.File.Exists(openFileDialog.FileName))
        {
          Dialogs.ShowMessage(Localization.LocalizeString("File not found.", 3476), Localization.LocalizeString("Error", 3477));
          return false;
        }

        // The arrays are passed by ref and filled by the read; a false result shows an error and
        // aborts.
        if (!SectionStyle.ReadFromFile(openFileDialog.FileName, ref sectionStyles, ref hatchPatterns))
        {
          Dialogs.ShowMessage(Localization.LocalizeString("Failed to read section styles from file.", 3478), Localization.LocalizeString("Error", 3479));
          return false;
        }

        return true;
      }
      catch (UnauthorizedAccessException)
      {
        // Each catch shows its own message and returns false; the general Exception handler comes
        // last so the specific ones are tried first.
        Dialogs.ShowMessage(Localization.LocalizeString("Access denied when reading the file.", 3480), Localization.LocalizeString("Error", 3481));
        return false;
      }
      catch (System.IO.IOException)
      {
        Dialogs.ShowMessage(Localization.LocalizeString("File read error.", 3482), Localization.LocalizeString("Error", 3483));
        return false;
      }
      catch (Exception)
      {
        Dialogs.ShowMessage(Localization.LocalizeString("Unexpected error while reading the file.", 3484), Localization.LocalizeString("Error", 3485));
        return false;
      }
    }

    /// <summary>
    /// Row model for the grid: wraps one imported style with its position in the imported array and
    /// its resolved hatch name. Checked starts true, so every style is preselected for import.
    /// </summary>
    internal class SectionStyleItem
    {
      private bool m_checked = true;
      private readonly Eto.Drawing.Icon m_check_image;

      public SectionStyleItem(SectionStyle style, int originalIndex, string hatchName)
      {
        Style = style;
        OriginalIndex = originalIndex;
        HatchName = hatchName ?? string.Empty;
        // Each row loads its own 16x16 checkmark icon at construction.
        m_check_image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.CheckmarkPng, new Eto.Drawing.Size(16, 16));
      }

      public SectionStyle Style { get; }
      public int OriginalIndex { get; }
      public string Name => Style?.Name ?? string.Empty;

      public bool Checked
      {
        get => m_checked;
        set => m_checked = value;
      }

      /// <summary>
      /// The +/- column displays this image, so returning null for unchecked rows is how the check
      /// state is drawn as a blank cell.
      /// </summary>
      public Eto.Drawing.Image CheckIcon
      {
        get
        {
          if (!m_checked)
            return null;
          return m_check_image;
        }
      }

      public string HatchName { get; }
    }

    #region UI Builder

    /// <summary>
    /// Create UI 
    /// </summary>
    private void CreateUi()
    {
      var filter = new Eto.Forms.SearchBox
      {
        PlaceholderText = Localization.LocalizeString("Search", 3486)
      };
      // Every text change goes through SetFilterText, which re-filters the grid immediately.
      filter.TextBinding.Bind(GetFilterText, SetFilterText);

      var grid = CreateSectionStylesGridView();

      var table = new RhinoTableLayout(RhinoLayout.PaddingType.RhinoPanel, RhinoLayout.SpacingType.Dialog)
      {
        Rows =
        {
          new Eto.Forms.TableRow(
            new Eto.Forms.TableCell(new Eto.Forms.Label {Text = Localization.LocalizeString("Select section styles to import", 3487)}, false)),
          new Eto.Forms.TableRow(
            new Eto.Forms.TableCell(filter, true)
          ),
          new Eto.Forms.TableRow(
            new Eto.Forms.TableCell(grid, true)
          ) { ScaleHeight = true }
        }
      };
      
      this.MinimumSize = new Eto.Drawing.Size(600, 480);
      Resizable = true;
      this.Buttons = ShowButtons.OKCancel;
      Content = table;
      
      Title = Localization.LocalizeString("Import Section Styles", 3488);
      // Pending actions are built from the check states at the moment the default button is
      // clicked.
      DefaultButton.Click += (sender, args) =>
      {
        BuildImportActions();
      };
    }

    protected override void OnShown(EventArgs e)
    {
      // Focuses the first SearchBox among the children so typing filters right away.
      Children.OfType<Eto.Forms.SearchBox>().FirstOrDefault()?.Focus();
      base.OnShown(e);
    }
    private string GetFilterText()
    {
      return m_filter_text;
    }

    private void SetFilterText(string value)
    {
      m_filter_text = value ?? string.Empty;
      FilterSectionStyles();
    }

    private void FilterSectionStyles()
    {
      // Both the filter text and each name are lowered in the current culture for a
      // case-insensitive match; an empty filter matches every row since Contains("") is true.
      // Example: "SEC" matches "Section A".
      string lower = m_filter_text.ToLower(CultureInfo.CurrentCulture);
      SectionStyles.Filter = item => (item?.Name ?? string.Empty)
        .ToLower(CultureInfo.CurrentCulture)
        .Contains(lower);

      // Refresh reapplies the new Filter predicate to the view.
      SectionStyles.Refresh();
    }

    private Eto.Forms.GridView CreateSectionStylesGridView()
    {
      var gv = new Eto.Forms.GridView
      {
        AllowMultipleSelection = true,
        RowHeight = 28,
        GridLines = Eto.Forms.GridLines.Both,
        DataStore = SectionStyles
      };

      // Header clicks on either column are routed here; column 0 toggles all check states and
      // column 1 sorts by name.
      gv.ColumnHeaderClick += (_, args) => { PerformColumnSorting(args); };
      // Mouse-up rather than cell editing is what toggles the check icon in column 0.
      gv.MouseUp += (_, args) => { PerformMouseClickArgs(ref gv, args); };

      gv.Columns.Add(new Eto.Forms.GridColumn
      {
        HeaderText = "+/-",
        Sortable = true, // We don't want to sort it, but we need to handle the header click
        DataCell = new Eto.Forms.ImageViewCell("CheckIcon"),
        AutoSize = true,
        Editable = false,
        Resizable = false
      });

      gv.Columns.Add(new Eto.Forms.GridColumn
      {
        HeaderText = Localization.LocalizeString("Name", 3489),
        DataCell = new Eto.Forms.TextBoxCell { Binding = Eto.Forms.Binding.Property<SectionStyleItem, string>(r => r.Name) },
        AutoSize = true,
        Sortable = true,
        Expand = true
      });

      return gv;
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Toggles check states only for a primary-button click on a real row in display column 0. The
    /// new state is the inverse of the clicked row's state and is applied to every selected row.
    /// Example: rows 2 and 5 are selected, row 2 is checked and row 5 unchecked; clicking row 2's
    /// icon unchecks both.
    /// </summary>
    private void PerformMouseClickArgs(ref Eto.Forms.GridView gv, Eto.Forms.MouseEventArgs args)
    {
      if ((args.Buttons & Eto.Forms.MouseButtons.Primary) == 0)
      {
        return;
      }

      var clickedCell = gv.GetCellAt(args.Location);
      if (clickedCell == null || clickedCell.Column?.DisplayIndex != 0 || clickedCell.RowIndex < 0)
      {
        return;
      }

      // A click on a row outside the current selection selects that row before the toggle is
      // applied.
      if (!gv.SelectedRows.Contains(clickedCell.RowIndex))
      {
        gv.SelectRow(clickedCell.RowIndex);
      }

      bool new_state = !SectionStyles[clickedCell.RowIndex].Checked;
      // The selection is copied to a list before rows are modified.
      foreach (int row_index in gv.SelectedRows.ToList())
      {
        SectionStyles[row_index].Checked = new_state;
      }

      // Only the selected rows are reloaded, which is enough to redraw their icons.
      gv.ReloadData(gv.SelectedRows);
    }

    /// <summary>
    /// Column 0 sets every row to m_check_state and flips it; column 1 swaps between descending and
    /// ascending name order using invariant-culture comparison.
    /// </summary>
    private void PerformColumnSorting(Eto.Forms.GridColumnEventArgs args)
    {
      if (args.Column.DisplayIndex == 0)
      {
        foreach (var item in SectionStyles)
        {
          item.Checked = m_check_state;
        }

        m_check_state = !m_check_state;
        SectionStyles.Refresh();
      }

      if (args.Column.DisplayIndex == 1)
      {
        if (m_desc)
        {
          SectionStyles.Sort = (x, y) => string.Compare(x.Name, y.Name, StringComparison.InvariantCulture);
        }
        else
        {
          SectionStyles.Sort = (x, y) => string.Compare(y.Name, x.Name, StringComparison.InvariantCulture);
        }

        m_desc = !m_desc;
      }
    }

    /// <summary>
    /// Resets all pending state and flags, then collects OriginalIndex for each checked row.
    /// Nothing is selected: an info message is shown and both lists stay empty. Hatch resolution
    /// returns null (cancelled or failed): the style list stays empty. On macOS, hatches added or
    /// modified before that point remain in the document.
    /// </summary>
    private void BuildImportActions()
    {
      m_pending_hatch_changes.Clear();
      m_pending_style_changes.Clear();
      m_hatch_use_existing_all = false;
      m_hatch_use_imported_all = false;

      var selectedStyleIndices = SectionStyles.Where(i => i.Checked).Select(i => i.OriginalIndex).ToList();
      if (selectedStyleIndices.Count == 0)
      {
        Dialogs.ShowMessage(Localization.LocalizeString("No section styles selected.", 3490), Localization.LocalizeString("Info", 3491));
        return;
      }

      var hatchMap = ResolveHatchesForSelection(selectedStyleIndices);
      if (hatchMap == null)
      {
        return;
      }

      DetectSectionStyleCollisionsForSelection(selectedStyleIndices, hatchMap);
    }

    /// <summary>
    /// Collects the distinct hatch indices used by the selected styles, so several styles sharing
    /// one hatch prompt only once. Each imported index maps to a document index, or -1 when the
    /// imported entry is missing or its addition is only queued. Example: styles 0 and 2 both use
    /// hatch 3, whose name exists at document index 5; one prompt, and the result is {3: 5}.
    /// Returns null on cancel or on a failed document change.
    /// </summary>
    private Dictionary<int, int> ResolveHatchesForSelection(List<int> selectedStyleIndices)
    {
      var requiredHatches = new HashSet<int>();
      foreach (int styleIndex in selectedStyleIndices)
      {
        int hatchIndex = m_imported_styles[styleIndex].HatchIndex;
        if (hatchIndex >= 0)
        {
          requiredHatches.Add(hatchIndex);
        }
      }

      var hatchMap = new Dictionary<int, int>();

      foreach (int importedHatchIndex in requiredHatches)
      {
        // An index past the end of the imported array, or a null entry, maps to -1.
        HatchPattern importedHatch = importedHatchIndex >= 0 && importedHatchIndex < m_imported_hatches.Length
          ? m_imported_hatches[importedHatchIndex]
          : null;

        if (importedHatch == null)
        {
          hatchMap[importedHatchIndex] = -1;
          continue;
        }

        // Conflicts are decided purely by name lookup in the document's hatch table.
        var existingHatch = Document.HatchPatterns.FindName(importedHatch.Name);
        if (existingHatch == null)
        {
          // Mac currently imports immediately; other platforms use deferred pending actions.
          if (HostUtils.RunningOnOSX)
          {
            // On macOS the hatch is added immediately; a negative result aborts the whole
            // resolution.
            int added = Document.HatchPatterns.Add(importedHatch);
            if (added < 0)
            {
              return null;
            }
            hatchMap[importedHatchIndex] = added;
          }
          else
          {
            m_pending_hatch_changes.Add(new HatchImportItem
            {
              Action = HatchImportAction.Add,
              Name = importedHatch.Name,
              ExistingIndex = -1,
              Pattern = importedHatch
            });
            // The document index is unknown until the queued add is applied, so styles using this
            // hatch get HatchIndex -1 in DetectSectionStyleCollisionsForSelection.
            hatchMap[importedHatchIndex] = -1;
          }
          continue;
        }

        int existingHatchIndex = existingHatch.Index;

        // After Yes to All, later conflicts replace the document hatch without prompting.
        if (m_hatch_use_imported_all)
        {
          if (HostUtils.RunningOnOSX)
          {
            // The imported pattern takes the document entry's name before Modify, so the replaced
            // entry keeps that name; this changes the object held in m_imported_hatches.
            importedHatch.Name = existingHatch.Name;
            if (!Document.HatchPatterns.Modify(importedHatch, existingHatchIndex, true))
            {
              return null;
            }
            hatchMap[importedHatchIndex] = existingHatchIndex;
          }
          else
          {
            m_pending_hatch_changes.Add(new HatchImportItem
            {
              Action = HatchImportAction.Replace,
              Name = existingHatch.Name,
              ExistingIndex = existingHatchIndex,
              Pattern = importedHatch
            });
            hatchMap[importedHatchIndex] = existingHatchIndex;
          }
          continue;
        }

        // After No to All, later conflicts keep the document hatch without prompting or queuing
        // anything.
        if (m_hatch_use_existing_all)
        {
          hatchMap[importedHatchIndex] = existingHatchIndex;
          continue;
        }

        var newHatchConflict = new HatchItem { Name = importedHatch.Name, HatchPattern = importedHatch };
        var oldHatchConflict = new HatchItem { Name = existingHatch.Name, HatchPattern = existingHatch };
        // Answer codes from the conflict dialog: 0 cancel, 1 replace this one, 2 replace all, 3
        // keep this one, 4 keep all.
        int selection = ImportHatchNameConflictDialog(newHatchConflict, oldHatchConflict);

        if (selection == 0)
        {
          // Cancel import.
          return null;
        }
        if (selection == 1)
        {
          if (HostUtils.RunningOnOSX)
          {
            importedHatch.Name = existingHatch.Name;
            if (!Document.HatchPatterns.Modify(importedHatch, existingHatchIndex, true))
            {
              return null;
            }
            hatchMap[importedHatchIndex] = existingHatchIndex;
          }
          else
          {
            m_pending_hatch_changes.Add(new HatchImportItem
            {
              Action = HatchImportAction.Replace,
              Name = existingHatch.Name,
              ExistingIndex = existingHatchIndex,
              Pattern = importedHatch
            });
            hatchMap[importedHatchIndex] = existingHatchIndex;
          }
          continue;
        }

        if (selection == 2)
        {
          // Apply to all remaining hatch conflicts.
          m_hatch_use_imported_all = true;
          if (HostUtils.RunningOnOSX)
          {
            importedHatch.Name = existingHatch.Name;
            if (!Document.HatchPatterns.Modify(importedHatch, existingHatchIndex, true))
            {
              return null;
            }
            hatchMap[importedHatchIndex] = existingHatchIndex;
          }
          else
          {
            m_pending_hatch_changes.Add(new HatchImportItem
            {
              Action = HatchImportAction.Replace,
              Name = existingHatch.Name,
              ExistingIndex = existingHatchIndex,
              Pattern = importedHatch
            });
            hatchMap[importedHatchIndex] = existingHatchIndex;
          }
          continue;
        }

        if (selection == 3)
        {
          // Keep existing hatch for this conflict only.
          hatchMap[importedHatchIndex] = existingHatchIndex;
          continue;
        }

        if (selection == 4)
        {
          // Keep existing hatch for this and all remaining hatch conflicts.
          m_hatch_use_existing_all = true;
          hatchMap[importedHatchIndex] = existingHatchIndex;
          continue;
        }

        // Any code outside 0 to 4 is handled like cancel.
        return null;
      }

      return hatchMap;
    }

    /// <summary>
    /// Builds a case-insensitive map from document style name to index, skipping null or empty
    /// names; duplicate names keep the lowest index. Then one pending item is created per selected
    /// style. Example: imported "Steel" with document style "steel" at index 2 becomes Conflict
    /// with ExistingIndex 2.
    /// </summary>
    private void DetectSectionStyleCollisionsForSelection(List<int> selectedStyleIndices, Dictionary<int, int> hatchMap)
    {
      var existingSectionStyles = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
      for (int i = 0; i < Document.SectionStyles.Count; i++)
      {
        var existingStyle = Document.SectionStyles[i];
        string existingName = existingStyle?.Name ?? string.Empty;
        if (!string.IsNullOrEmpty(existingName) && !existingSectionStyles.ContainsKey(existingName))
        {
          existingSectionStyles[existingName] = i;
        }
      }

      foreach (int styleIndex in selectedStyleIndices)
      {
        var imported_style = m_imported_styles[styleIndex];
        string importedSectionStyleName = imported_style.Name;
        int mappedHatchIndex = -1;
        // The hatch index stays -1 when the style has no valid hatch or hatchMap has no entry for
        // it.
        if (imported_style.HatchIndex >= 0 && imported_style.HatchIndex < m_imported_hatches.Length &&
            hatchMap.TryGetValue(imported_style.HatchIndex, out int mapped))
        {
          mappedHatchIndex = mapped;
        }

        // The hatch name comes from the imported array, not the document, so it is filled even
        // when the mapped index is -1.
        string importedHatchName = imported_style.HatchIndex >= 0
          && imported_style.HatchIndex < m_imported_hatches.Length
          ? (m_imported_hatches[imported_style.HatchIndex]?.Name ?? string.Empty)
          : string.Empty;

        var changeItem = new SectionStyleImportedItem
        {
          ImportedIndex = styleIndex,
          Name = importedSectionStyleName,
          Style = new SectionStyle(imported_style),
          HatchName = importedHatchName
        };

        // HatchIndex on the new style is rewritten from an imported index to a document index; any
        // negative mapping becomes -1.
        changeItem.Style.HatchIndex = mappedHatchIndex >= 0 ? mappedHatchIndex : -1;

        // The lookup uses the map's OrdinalIgnoreCase comparer, so names differing only in case
        // collide.
        if (existingSectionStyles.TryGetValue(importedSectionStyleName, out int existingIndex))
        {
          changeItem.ExistingIndex = existingIndex;
          changeItem.Action = SectionStyleImportAction.Conflict;
        }
        else
        {
          changeItem.ExistingIndex = -1;
          changeItem.Action = SectionStyleImportAction.Add;
        }

        m_pending_style_changes.Add(changeItem);
      }
    }

    /// <summary>
    /// Add queues a hatch whose name is absent from the document; Replace queues an imported
    /// pattern over the document hatch with the same name.
    /// </summary>
    internal enum HatchImportAction
    {
      Add,
      Replace
    }

    /// <summary>
    /// One queued hatch change; ExistingIndex is -1 for Add and the document index for Replace.
    /// </summary>
    internal sealed class HatchImportItem
    {
      public HatchImportAction Action { get; set; }
      public string Name { get; set; }
      public int ExistingIndex { get; set; }
      public int AppliedIndex { get; set; }
      public HatchPattern Pattern { get; set; }
    }

    /// <summary>
    /// DetectSectionStyleCollisionsForSelection sets Add when no document style shares the name and
    /// Conflict when one does.
    /// </summary>
    public enum SectionStyleImportAction
    {
      Add,
      Replace,
      Conflict
    }

    /// <summary>
    /// One pending style import: ImportedIndex points into the imported array, ExistingIndex is the
    /// colliding document style or -1, and Style carries the remapped hatch index.
    /// </summary>
    public sealed class SectionStyleImportedItem
    {
      public string Name { get; set; }
      public int ImportedIndex { get; set; }
      public int ExistingIndex { get; set; }
      public int AppliedIndex { get; set; }
      public SectionStyle Style { get; set; }
      public SectionStyleImportAction Action { get; set; }
      public string HatchName { get; set; }
    }

    /// <summary>
    /// Pairs a display name with the pattern used to draw its preview in the conflict dialog.
    /// </summary>
    internal struct HatchItem
    {
      public string Name;
      public HatchPattern HatchPattern;
    }

    /// <summary>
    /// Shows a modal prompt with previews of the document and imported patterns and five answer
    /// buttons, and returns the answer code. btn_selection starts at 0, so closing the window any
    /// other way reads as cancel.
    /// </summary>
    private int ImportHatchNameConflictDialog(HatchItem newHatch, HatchItem oldHatch)
    {
      var dlg = new BaseDialog()
      {
        Padding = new Eto.Drawing.Padding(2, 2),
        Title = Localization.LocalizeString("Import Hatch Patterns", 1814)
      };

      // Hide the default buttons
      foreach (var cb in dlg.Children.OfType<Eto.Forms.Button>())
      {
        // Hides the base dialog's own buttons so only the five answer buttons close the prompt.
        cb.Visible = false;
      }

      string doc_label = Localization.LocalizeString("Document Hatch Pattern", 1815);
      string import_label = Localization.LocalizeString("Imported Hatch Pattern", 1816);
      // The message names the document hatch, which has the same name as the imported one since
      // the conflict was found by name.
      string message = string.Format(Localization.LocalizeString("A hatch pattern named {0} already exists.\nDo you want to replace it with a new definition?", 1829), oldHatch.Name);

      // Question
      var stack = new Eto.Forms.StackLayout { Orientation = Eto.Forms.Orientation.Vertical };
      stack.Items.Add(new Eto.Forms.StackLayoutItem(new Eto.Forms.Label { Text = message }, false));

      // MessageLabel(An previous edited hatch pattern named "hatchname" already exists.Do you want to replace it with a new definition ?)
      var message_stack = new Eto.Forms.StackLayout { Orientation = Eto.Forms.Orientation.Vertical, HorizontalContentAlignment = Eto.Forms.HorizontalAlignment.Left, Padding = new Eto.Drawing.Padding(6, 4, 0, 6) };
      message_stack.Items.Add(stack);

      // ButtonStack
      var button_stack = new Eto.Forms.StackLayout { Orientation = Eto.Forms.Orientation.Vertical, HorizontalContentAlignment = Eto.Forms.HorizontalAlignment.Center, Spacing = 4, Padding = new Eto.Drawing.Padding(4, 4, 4, 0) };

      // Picture of document hatch pattern.
      var bsize = new Eto.Drawing.Size(406, 70);
      var item_document = new Eto.Forms.Panel { Size = bsize };
      // Both previews use the enabled text theme color for both color arguments, at the 406x70
      // panel size.
      var bm_document = Rhino.UI.Internal.BitmapHelpers.GetHatchPreviewBmp(bsize, Rhino.UI.ThemeSettings.Content.Text.Enabled, Rhino.UI.ThemeSettings.Content.Text.Enabled, oldHatch.HatchPattern);
      item_document.Content = bm_document;

      // Picture of imported hatch pattern.
      var item_imported = new Eto.Forms.Panel { Size = bsize };
      var bm_imported = Rhino.UI.Internal.BitmapHelpers.GetHatchPreviewBmp(bsize, Rhino.UI.ThemeSettings.Content.Text.Enabled, Rhino.UI.ThemeSettings.Content.Text.Enabled, newHatch.HatchPattern);
      item_imported.Content = bm_imported;

      // Fill
      button_stack.Items.Add(doc_label + " " + oldHatch.Name);
      button_stack.Items.Add(item_document);
      button_stack.Items.Add(import_label + " " + newHatch.Name);
      button_stack.Items.Add(item_imported);

      int btn_selection = 0;
      var btn_stack = new Eto.Forms.StackLayout() { Orientation = Eto.Forms.Orientation.Horizontal, Spacing = 4 };
      var btnYes = new Eto.Forms.Button() { Text = Localization.LocalizeString("Yes", 1820) };
      btnYes.Click += (sender, args) => { btn_selection = 1; dlg.Close(); };
      btn_stack.Items.Add(btnYes);

      var btnYesAll = new Eto.Forms.Button() { Text = Localization.LocalizeString("Yes to All", 1821) };
      btnYesAll.Click += (sender, args) => { btn_selection = 2; dlg.Close(); };
      btn_stack.Items.Add(btnYesAll);

      var btnNo = new Eto.Forms.Button() { Text = Localization.LocalizeString("No", 1822) };
      btnNo.Click += (sender, args) => { btn_selection = 3; dlg.Close(); };
      btn_stack.Items.Add(btnNo);

      var btnNoAll = new Eto.Forms.Button() { Text = Localization.LocalizeString("No to All", 1823) };
      btnNoAll.Click += (sender, args) => { btn_selection = 4; dlg.Close(); };
      btn_stack.Items.Add(btnNoAll);

      var btnCancel = new Eto.Forms.Button() { Text = Localization.LocalizeString("Cancel", 1824) };
      btnCancel.Click += (sender, args) => { btn_selection = 0; dlg.Close(); };
      btn_stack.Items.Add(btnCancel);

      button_stack.Items.Add(btn_stack);
      var content = new Eto.Forms.StackLayout { Orientation = Eto.Forms.Orientation.Vertical, Spacing = 4, Padding = new Eto.Drawing.Padding(4, 4) };
      content.Items.Add(message_stack);
      content.Items.Add(button_stack);

      dlg.Content = content;
      // ShowModal blocks until a button closes the dialog, so btn_selection holds the answer when
      // it is returned.
      dlg.ShowModal(RhinoEtoApp.MainWindow);

      return btn_selection;
    }

    #endregion
  }
}
