/*
 * Lets the user view, add and remove font substitution pairs kept as a string dictionary under the
 * FontSubMap key of the application settings. PageViewModel loads the stored pairs into an
 * observable collection that the grid uses directly as its data store. The add dialog checks a new
 * original name against that collection before the item is appended, and Delete removes the grid's
 * selected items from it. Settings change only when OnApply calls CommitChanges or OnCancel writes
 * back the snapshot taken when the view model was built. OnShowPage reloads from settings, so
 * unapplied edits in the collection are replaced each time the page is shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Internal;
using Rhino.UI.Forms;
using Rhino.Resources;
using Rhino.UI.Interfaces;

namespace Rhino.UI.OptionsPages
{
    /// <summary>
    /// Options page to edit font substitution mappings
    /// </summary>
    class FontSubstitutionPage : Panel, IOptionsPage
    {
        /// <summary>
        /// The view model to bind to for this page
        /// </summary>
        public class PageViewModel : ViewModel
        {
            /// <summary>
            /// One collection is shared by the grid, the add handler and the delete handler, so
            /// additions and removals show up in the grid without rebuilding it.
            /// </summary>
            public ObservableCollection<FontSubstitutionItem> Mappings { get; } = new ObservableCollection<FontSubstitutionItem>();

            public PageViewModel()
            {
                // The snapshot is read before Load and only once, when the view model is built,
                // and Cancel writes exactly this array back.
                OriginalValue = Settings.GetStringDictionary(SettingsKey);
                Load();
            }

            /// <summary>
            /// Set, Get the application general settings
            /// </summary>
            public PersistentSettings Settings => PersistentSettings.RhinoAppSettings;

            /// <summary>
            /// Value when the dialog is opened.  Used to reset when Cancel is clicked
            /// </summary>
            KeyValuePair<string, string>[] OriginalValue { get; }


            public string SettingsKey => "FontSubMap";

            /// <summary>
            /// Clears first, so calling it again replaces the list rather than appending to it; a
            /// missing or empty dictionary leaves the list empty.
            /// </summary>
            public void Load()
            {
                Mappings.Clear();

                var mappings = Settings.GetStringDictionary(SettingsKey);
                if (mappings == null || mappings.Length == 0)
                    return;

                var index = 0;
                foreach (var mapping in mappings)
                {
                    // Blank keys get a numbered label, and the counter advances only on blank
                    // keys: with keys "", "Arial", " " the rows read "empty font name 1", "Arial",
                    // "empty font name 2".
                    Mappings.Add(new FontSubstitutionItem(string.IsNullOrWhiteSpace(mapping.Key) ? $"empty font name {++index}" : mapping.Key, mapping.Value));
                }
            }

            /// <summary>
            /// Returns false with a localized message for a null item, a blank original name, or an
            /// original that matches an existing one ignoring case, so "arial" is refused when
            /// "Arial" is listed; the replacement is not checked here.
            /// </summary>
            public bool OkToAdd(FontSubstitutionItem newItem, out string errorMessage)
            {
                errorMessage = null;

                if (null == newItem)
                {
                    errorMessage = Localization.LocalizeString("Empty substitution item", 792);
                    return false;
                }

                if (string.IsNullOrWhiteSpace(newItem.Original))
                {
                    errorMessage = Localization.LocalizeString("Original font name can't be empty.", 793);
                    return false;
                }

                // Mappings are case-insensitive.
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
            /// Keeps collection order and skips any pair whose original or replacement is blank, so
            /// an item with no substitute chosen is dropped from settings and is gone after the
            /// next Load.
            /// </summary>
            public void CommitChanges()
            {
                var list = new List<KeyValuePair<string, string>>();
                foreach (var item in Mappings)
                {
                    var original = item.Original;
                    var replacement = item.Replacement;
                    if (string.IsNullOrWhiteSpace(original) ||
                        string.IsNullOrWhiteSpace(replacement))
                    {
                        continue;
                    }

                    list.Add(new KeyValuePair<string, string>(original, replacement));
                }
                // The whole stored dictionary is replaced, so entries removed from the collection
                // are removed from settings too.
                Settings.SetStringDictionary(SettingsKey, list.ToArray());
            }

            public void Cancel()
            {
                Settings.SetStringDictionary(SettingsKey, OriginalValue);
            }

            bool _somethingToDelete;
            /// <summary>
            /// SetProperty raises the change notification that the Delete button's Enabled binding
            /// listens to.
            /// </summary>
            public bool SomethingToDelete
            {
                get => _somethingToDelete;
                set => SetProperty(value, ref _somethingToDelete);
            }
        }

        /// <summary>
        /// Static function to create a new host for this page. Used by RhinoCommon dialog code.
        /// </summary>
        public static OptionsPageHost NewHost()
        {
            // The first title is localized and the second is the English title given to the base
            // page; the two false arguments ask for no Defaults and no Apply button.
            return new OptionsPageHost(Localization.LocalizeString("Font Substitutions", 779), "Font Substitutions", "text-function@16x", false, false, host => new FontSubstitutionPage(host));
        }

        /// <summary>
        /// Creates a new options list from the mapping table.
        /// </summary>
        private class MappingOptionsList : OptionsList
        {
            /// <summary>
            /// Builds one labelled row per mapping present at construction, each with a drop-down
            /// bound to its item; items added to the collection later get no row.
            /// </summary>
            public MappingOptionsList(PageViewModel model)
            {
                foreach (var item in model.Mappings)
                {
                    AddItem(new OptionsListLabelControlItem(item.Original, new FontSubstitutionDropDown(item) { DataContext = item }));
                }
            }
        }

        /// <summary>
        /// Creates a new grid view from the mapping table.
        /// </summary>
        private class MappingGridView : GridView
        {
            /// <summary>
            /// Both columns are marked not editable at the column level; the original name is shown
            /// as bound text, and the substitute column uses its own cell type.
            /// </summary>
            public MappingGridView(PageViewModel model)
            {
                Model = model;

                ShowHeader = true;
                Border = BorderType.Line;
                DataStore = model.Mappings;
                AllowMultipleSelection = true;


                // There's Eto bug where AutoSize=false columns are sized to the label width.
                GridColumn original = new GridColumn() { HeaderText = Localization.LocalizeString("Original", 795), DataCell = new TextBoxCell() { Binding = Binding.Property<FontSubstitutionItem, string>((r) => r.Original), }, AutoSize = false, Editable = false, Width = 200 };
                Columns.Add(original);
                var replacement = new GridColumn() { HeaderText = Localization.LocalizeString("Substitute", 796), DataCell = new FontSubstitutionCustomCell(), AutoSize = false, Editable = false, Width = 200 };
                Columns.Add(replacement);

                // Evenly resize the Expand to fill the control's width, allow for visible and dimmed scroll bar.
                SizeChanged += (s, e) =>
                {
                    // Skipped until the grid is loaded, so the fixed 200-pixel widths stay in
                    // place before then.
                    if (s is MappingGridView grid && grid.Loaded)
                    {
                        // Two pixels are held back for the border and the odd pixel goes to the
                        // second column: with a 403-pixel width the original column gets 200 and
                        // the substitute column gets 201.
                        int width = (grid.Bounds.Width - 2) / 2;
                        original.Width = width;
                        replacement.Width = grid.Bounds.Width - (width + 2);
                    }
                };
            }
            public PageViewModel Model { get; }
        }

        private FontSubstitutionPage(OptionsPageHost host)
        {
            Model = new PageViewModel();
            Host = host;


            Debug.WriteLine("Mapping count: " + Model.Mappings.Count);
            foreach (var item in Model.Mappings)
            {
                Debug.WriteLine($"Original: {item.Original}, Replacement: {item.Replacement}");
            }


            MappingGrid = new MappingGridView(Model);
            // Counts the selected rows by enumerating them and sets SomethingToDelete, which
            // through the binding enables or disables the Delete button.
            MappingGrid.SelectedItemsChanged += (s, e) =>
            {
                if (s is MappingGridView grid)
                {
                    int selectedRows = 0;
                    if (null != grid.SelectedRows)
                    {
                        foreach (var rowIndex in grid.SelectedRows)
                        {
                            selectedRows++;
                        }
                    }
                    grid.Model.SomethingToDelete = selectedRows > 0;
                }
            };

            var add = new ImageButton { Image = Rhino.Resources.Assets.Rhino.Eto.Bitmaps.TryGet(ResourceIds.AddItemPng) };
            add.Click += AddItem;

            var delete = new ImageButton { Image = Rhino.Resources.Assets.Rhino.Eto.Bitmaps.TryGet(ResourceIds.DeletePng) };
            // Only enable Delete if rows are selected.
            delete.Bind(r => r.Enabled, Model, m => m.SomethingToDelete, DualBindingMode.TwoWay);
            delete.Click += DeleteItems;

            // Rows are the caption, the grid (which takes the spare height), and a button row
            // whose null cell keeps both buttons at the left.
            var ui = new RhinoTableLayout(RhinoLayout.PaddingType.RhinoPanel, RhinoLayout.SpacingType.Dialog)
            {
                Rows =
                {
                    Localization.LocalizeString("Font substitutions list", 791),
                    // Expand the options list across the width and height of the panel.
                    new TableRow(new TableCell(MappingGrid, scaleWidth:true)) { ScaleHeight = true },
                    new TableLayout(new TableRow(add, delete, null)){  Padding=0, Spacing=new Size(2,0) }
                }
            };

            Content = ui;
        }

        /// <summary>
        /// The item is appended only on Success, and by then the dialog's OnClosing has already
        /// checked it with OkToAdd.
        /// </summary>
        void AddItem(object s, EventArgs e)
        {
            if (AddItemDialog.GetNewItem(this, Model, out var newItem) == Result.Success)
            {
                Model.Mappings.Add(newItem);
            }
        }

        /// <summary>
        /// Selected items are first copied into a separate list and the selection is cleared, so no
        /// item is removed while the selection is still being enumerated; anything that is not a
        /// FontSubstitutionItem is ignored.
        /// </summary>
        void DeleteItems(object s, EventArgs e)
        {
            var selectedRows = MappingGrid.SelectedItems;
            if (null == selectedRows)
                return;

            var deletes = new List<FontSubstitutionItem>();

            // Get the rows where we can safely delete columns.
            foreach (var item in selectedRows)
            {
                if (item is FontSubstitutionItem substitute)
                    deletes.Add(substitute);
            }

            if (deletes.Count > 0)
            {
                MappingGrid.SelectedRows = new int[0]; // No selection.
                foreach (var item in deletes)
                {
                    Model.Mappings.Remove(item);
                }
            }
        }

        PageViewModel Model { get; }

        MappingGridView MappingGrid { get; }

        OptionsPageHost Host { get; }

        /// <summary>
        /// Reloading here replaces any unapplied additions or deletions with what is currently in
        /// settings.
        /// </summary>
        public bool OnShowPage()
        {
            Model.Load();
            return true;
        }

        public bool OnHidePage()
        {
            return true;
        }

        /// <summary>
        /// Always reports success; blank pairs are quietly left out when saving.
        /// </summary>
        public bool OnApply()
        {
            Model.CommitChanges();
            return true;
        }

        /// <summary>
        /// Writes back the snapshot from construction rather than the last applied value.
        /// </summary>
        public void OnCancel()
        {
            Model.Cancel();
        }

        public void OnDefaults()
        {
        }

        public void OnHelp()
        {
        }

        /// <summary>
        /// Prints a notice and still returns Success, so a scripted run of this page changes
        /// nothing but is not treated as failed.
        /// </summary>
        public Result RunScript(RhinoDoc doc, RunMode mode)
        {
            RhinoApp.WriteLine("Font substitution scripting not supported at this time");
            return Result.Success;
        }

        private class AddItemDialog : CommandDialog
        {
            /// <summary>
            /// Shows the dialog modally and returns its result; newItem is null unless the result
            /// is Success.
            /// </summary>
            public static Result GetNewItem(Control parent, PageViewModel model, out FontSubstitutionItem newItem)
            {
                var dlg = new AddItemDialog(model);
                dlg.ShowModal(parent);
                newItem = dlg.Result == Result.Success ? dlg.NewItem : null;
                return dlg.Result;
            }

            /// <summary>
            /// The new item is the dialog's data context: the text box binds its Original, and the
            /// drop-down edits the same instance.
            /// </summary>
            public FontSubstitutionItem NewItem { get; } = new FontSubstitutionItem();
            AddItemDialog(PageViewModel model)
            {
                Model = model;
                DataContext = NewItem;

                var original = new TextBox { Width = 200 };
                original.TextBinding.BindDataContext((FontSubstitutionItem m) => m.Original);
                var ui = new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog)
                {
                    Rows =
                        {
                            new TableRow(Localization.LocalizeString("Original font name:", 797), new TableCell(original, scaleWidth: true)),
                            new TableRow(Localization.LocalizeString("Replace with:", 798), new TableCell(new FontSubstitutionDropDown(NewItem), scaleWidth:true))
                        }
                };
                Content = ui;
            }
            /// <summary>
            /// Checks only closes that end in Success; a rejected item cancels the close and shows
            /// the error, so the dialog stays open for correction, while other results close
            /// without any check.
            /// </summary>
            protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
            {
                if (Result == Result.Success && !Model.OkToAdd(NewItem, out var errorMessage))
                {
                    e.Cancel = true;
                    MessageBox.Show(this, errorMessage, MessageBoxType.Error);
                }
#pragma warning disable CAC001 // ConfigureAwaitChecker
                base.OnClosing(e);
#pragma warning restore CAC001 // ConfigureAwaitChecker
            }
            public PageViewModel Model { get; }
        }
    }
}
