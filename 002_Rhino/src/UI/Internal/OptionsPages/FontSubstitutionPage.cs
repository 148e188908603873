/*
 * Lets the user edit a list of font-name substitutions, kept as a string dictionary under one
 * persistent application setting. PageViewModel reads that setting into an observable collection,
 * which the grid shows directly and which the add and delete handlers change. OnApply writes the
 * non-blank pairs back, and OnCancel restores the dictionary captured when the model was built.
 * Load runs at construction and again each time the page is shown, so any unapplied edits in the
 * collection are replaced by the stored values. New entries come from a modal dialog that
 * validates through OkToAdd before it closes. Grid selection drives a flag bound to the delete
 * button's Enabled state.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Res = Rhino.Resources.ResourceIds;
using Assets = Rhino.Resources.Assets;
using static Rhino.UI.RhinoEtoApp;
using Rhino.Geometry;

namespace Rhino.UI.Internal.OptionsPages
{
  class FontSubstitutionPage : Panel, IOptionsPage
  {
    public class PageViewModel : ViewModel
    {
      public ObservableCollection<FontSubstitutionItem> Mappings { get; } = new ObservableCollection<FontSubstitutionItem>();

      bool _somethingToDelete;
      /// <summary>
      /// The snapshot is taken before Load so Cancel has something to restore. A missing setting
      /// becomes an empty array, so Cancel then writes an empty dictionary instead of leaving the
      /// key absent.
      /// </summary>
      public PageViewModel()
      {
        Settings.TryGetStringDictionary(SettingsKey, out KeyValuePair<string, string>[] existingItems);
        OriginalValue = existingItems == null ? new KeyValuePair<string, string>[0] : existingItems;
        Load();
      }

      public PersistentSettings Settings => PersistentSettings.RhinoAppSettings;

      KeyValuePair<string, string>[] OriginalValue { get; }
      public string SettingsKey => "FontSubMap";

      public void Load()
      {
        Mappings.Clear();
        Settings.TryGetStringDictionary(SettingsKey, out KeyValuePair<string, string>[] existingItems);
        if (existingItems != null && existingItems.Length > 0)
        {
          // Blank keys get numbered placeholder labels, so two blank keys show as "empty font name
          // 1" and "empty font name 2" and stay distinct rows.
          int emptyNameCounter = 0;
          foreach (var kvp in existingItems)
          {
            Mappings.Add(
              new FontSubstitutionItem(
                string.IsNullOrWhiteSpace(kvp.Key) ? $"empty font name {++emptyNameCounter}" : kvp.Key,
                kvp.Value
              )
            );
          }
        }
      }
      /// <summary>
      /// The duplicate check is ordinal and ignores case, so "arial" is rejected when "Arial" is
      /// already listed. Only the original name is checked; the replacement may be empty. On
      /// success errorMessage stays null.
      /// </summary>
      public bool OkToAdd(FontSubstitutionItem newItem, out string errorMessage)
      {
        errorMessage = null;
        if (newItem == null)
        {
          errorMessage = Localization.LocalizeString("Empty substitution item", 792);
          return false;
        }

        if (string.IsNullOrWhiteSpace(newItem.Original))
        {
          errorMessage = Localization.LocalizeString("Original font name can't be empty.", 793);
          return false;
        }
        foreach (var item in Mappings)
        {
          if (item.Original.Equals(newItem.Original, StringComparison.OrdinalIgnoreCase))
          {
            errorMessage = Localization.LocalizeString("Original name already defined.", 794);
            return false;
          }
        }

        return true;
      }
      /// <summary>
      /// Rows with a blank original or replacement are dropped. For example, an item added without
      /// choosing a substitute is left out. The remaining pairs replace the whole stored
      /// dictionary.
      /// </summary>
      public void CommitChanges()
      {
        var goodPairs = new List<KeyValuePair<string, string>>();
        foreach (var item in Mappings)
        {
          string orig = item.Original;
          string repl = item.Replacement;
          if (string.IsNullOrWhiteSpace(orig) || string.IsNullOrWhiteSpace(repl))
            continue;
          goodPairs.Add(new KeyValuePair<string, string>(orig, repl));
        }
        Settings.SetStringDictionary(SettingsKey, goodPairs.ToArray());
      }
      public void Cancel()
      {
        Settings.SetStringDictionary(SettingsKey, OriginalValue);
      }
      /// <summary>
      /// SetProperty raises the change notification that the delete button's Enabled binding
      /// listens to.
      /// </summary>
      public bool SomethingToDelete
      {
        get => _somethingToDelete;
        set => SetProperty(value, ref _somethingToDelete);
      }
    }

    PageViewModel Model { get; }

    FontSubstitutionPage(OptionsPageHost host)
    {
      Model = new PageViewModel();
      Host = host;

      MappingGrid = new MappingGridView(Model);
      // Counts the selected rows by enumerating them, treating a null SelectedRows as zero, and
      // enables deletion when at least one row is selected.
      MappingGrid.SelectedItemsChanged += (s, e) =>
      {
        var g = s as MappingGridView;
        if (g != null)
        {
          int selectedCount = 0;
          if (g.SelectedRows != null) foreach (var r in g.SelectedRows) selectedCount++;
          g.Model.SomethingToDelete = selectedCount > 0;
        }
      };

      var addItemButton = new ImageButton
      {
        Image = Assets.Rhino.Eto.Bitmaps.TryGet(Res.AddItemPng)
      };
      addItemButton.Click += AddItem;

      var deleteItemButton = new ImageButton
      {
        Image = Assets.Rhino.Eto.Bitmaps.TryGet(Res.DeletePng)
      };
      deleteItemButton.Bind(c => c.Enabled, Model, m => m.SomethingToDelete);
      deleteItemButton.Click += DeleteItems;

      // The grid row has ScaleHeight so the list takes any spare vertical space. The trailing null
      // cell in the button row takes the leftover width, which keeps both buttons at the left.
      Content = new RhinoTableLayout(RhinoLayout.PaddingType.RhinoPanel, RhinoLayout.SpacingType.Dialog)
      {
        Rows =
        {
          Localization.LocalizeString("Font substitutions list", 791),
          new TableRow
          {
            Cells =
            {
              new TableCell(MappingGrid) { ScaleWidth = true }
            },
            ScaleHeight = true
          },
          (Control) new TableLayout{
            Padding = 0,
            Spacing = new Size(2, 0),
            Rows =
            {
              new TableRow
              {
                Cells =
                {
                  addItemButton,
                  deleteItemButton,
                  null
                }
              }
            }
          }
        }
      };
    }

    MappingGridView MappingGrid { get; }

    OptionsPageHost Host { get; }

    /// <summary>
    /// The constructor has no access modifier and so is private. The host builds the page through
    /// this factory lambda, passing itself in.
    /// </summary>
    public static OptionsPageHost NewHost()
    {
      string pageName = Localization.LocalizeString("Font Substitutions", typeof(FontSubstitutionPage).Assembly, 779);
      var host = new OptionsPageHost(OptionsDialogPage.PageType.General, pageName, "Font Substitutions", "text-function@16x", false, false, (h) => new FontSubstitutionPage(h));
      return host;
    }

    #region MappingOptionsList
    class MappingOptionsList : OptionsList
    {
      public MappingOptionsList(PageViewModel model) : base(true, 0, false)
      {
        foreach (var item in model.Mappings)
        {
          AddItem(
            new OptionsListLabelControlItem(
              item.Original,
              new FontSubstitutionDropDown(item) { DataContext = item },
              0,
              ShowToolTips
            )
          );
        }
      }
    }
    #endregion

    #region MappingGridView
    class MappingGridView : GridView
    {
      public MappingGridView(PageViewModel model)
      {
        Model = model;
        ShowHeader = true;
        Border = BorderType.Line;
        // Because the data store is the model's observable collection, adds and removes made by
        // the page show up in the grid without a manual refresh.
        DataStore = model.Mappings;
        AllowMultipleSelection = true;

        var original = new GridColumn
        {
          HeaderText = Localization.LocalizeString("Original", 795),
          DataCell = new TextBoxCell { Binding = Binding.Property<FontSubstitutionItem, string>(r => r.Original) },
          AutoSize = false,
          Editable = false,
          Width = 200
        };
        Columns.Add(original);

        var replacement = new GridColumn
        {
          HeaderText = Localization.LocalizeString("Substitute", 796),
          DataCell = new FontSubstitutionCustomCell(),
          AutoSize = false,
          Editable = false,
          Width = 200
        };
        Columns.Add(replacement);

        // Splits the width evenly after reserving 2 pixels, giving any odd pixel to the
        // replacement column. For example, width 403 gives w = 200, so the original column is 200
        // and the replacement column is 403 - 202 = 201. Resizing is skipped until the grid is
        // loaded.
        SizeChanged += (s, e) =>
        {
          var g = s as MappingGridView;
          if (g != null && g.Loaded)
          {
            int w = (g.Bounds.Width - 2) / 2;
            original.Width = w;
            replacement.Width = g.Bounds.Width - (w + 2);
          }
        };
      }

      public PageViewModel Model { get; }
    }

    #endregion

    #region AddItemDialog
    class AddItemDialog : CommandDialog
    {
      /// <summary>
      /// Blocks until the dialog closes. newItem is null unless the dialog ended with Success.
      /// </summary>
      public static Result GetNewItem(Control parent, PageViewModel model, out FontSubstitutionItem newItem)
      {
        var dialog = new AddItemDialog(model);
        dialog.ShowModal(parent);
        newItem = dialog.Result == Result.Success ? dialog.NewItem : null;
        return dialog.Result;
      }

      private AddItemDialog(PageViewModel model)
      {
        Model = model;
        // NewItem's initializer runs before this constructor body, so the data context and the
        // drop-down below both get the same non-null item.
        DataContext = NewItem;

        var originalTextBox = new TextBox { Width = 200 };
        originalTextBox.TextBinding.BindDataContext<FontSubstitutionItem>(m => m.Original);

        var origRow = new TableRow
        {
          Cells =
          {
            Localization.LocalizeString("Original font name:", 797),
            new TableCell(originalTextBox, false) { ScaleWidth = true }
          }
        };
        var repRow = new TableRow
        {
          Cells =
          {
            Localization.LocalizeString("Replace with:", 798),
            new TableCell(new FontSubstitutionDropDown(NewItem), false) { ScaleWidth = true }
          }
        };

        Content = new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog)
        {
          Rows =
          {
            origRow,
            repRow
          }
        };
      }

      public FontSubstitutionItem NewItem { get; } = new FontSubstitutionItem();

      public PageViewModel Model { get; }
      /// <summary>
      /// A successful close that fails validation is cancelled and the error is shown, so the user
      /// can correct the entry in place. Any other result closes without validation.
      /// </summary>
      protected override void OnClosing(CancelEventArgs e)
      {
        string errorMessage = null;
        if (Result == Result.Success && !Model.OkToAdd(NewItem, out errorMessage))
        {
          e.Cancel = true;
          MessageBox.Show(this, errorMessage, MessageBoxType.Error);
        }
        base.OnClosing(e);
      }
    }

    #endregion

    /// <summary>
    /// The new item only joins the in-memory collection. Nothing is stored until OnApply calls
    /// CommitChanges.
    /// </summary>
    void AddItem(object s, EventArgs e)
    {
      if (AddItemDialog.GetNewItem(this, Model, out FontSubstitutionItem newItem) == Result.Success)
      {
        Model.Mappings.Add(newItem);
      }
    }

    /// <summary>
    /// The selected items are copied into a separate list before anything is removed, so the loop
    /// never enumerates the selection while the collection behind it changes. The grid selection is
    /// cleared before the removals.
    /// </summary>
    void DeleteItems(object s, EventArgs e)
    {
      var selection = MappingGrid.SelectedItems;
      if (selection != null)
      {
        var toRemove = new List<FontSubstitutionItem>();
        foreach (var item in selection)
        {
          if (item is FontSubstitutionItem subItem)
            toRemove.Add(subItem);
        }
        if (toRemove.Count > 0)
        {
          MappingGrid.SelectedRows = new int[0];

          foreach (var item in toRemove)
            Model.Mappings.Remove(item);
        }
      }
    }

    #region IOptionsPage implementation
    public bool OnShowPage()
    {
      // Reloads from the stored setting every time the page is shown.
      Model.Load();
      return true;
    }

    public bool OnHidePage() => true;
    /// <summary>
    /// Persists the current collection through CommitChanges and reports success.
    /// </summary>
    public bool OnApply()
    {
      Model.CommitChanges();
      return true;
    }

    /// <summary>
    /// Restores the snapshot taken at construction, which also undoes anything OnApply stored since
    /// the model was built.
    /// </summary>
    public void OnCancel() => Model.Cancel();

    public void OnDefaults()
    {
    }

    public void OnHelp()
    {
    }

    /// <summary>
    /// Only prints a message and returns Success.
    /// </summary>
    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      RhinoApp.WriteLine("Font substitution scripting not supported at this time");
      return Result.Success;
    }

    #endregion
  }
}
