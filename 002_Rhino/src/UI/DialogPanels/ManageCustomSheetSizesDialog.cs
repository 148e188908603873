/*
 * Lets the user edit a list of custom sheet sizes in a grid, with an add/remove/move toolbar above
 * it and a name, width, height and units pane below it. A nested view model holds an observable
 * list of Item rows, each a mutable copy of a PrintedPageDefinition. The grid binds to that list
 * directly, and its selection binds both ways to SelectedItem; the edit pane binds to the
 * Selected* properties, which read and write the selected row. Every row change reaches
 * Item_PropertyChanged, which re-raises OkEnabled, forwards Selected* notifications and fires
 * ItemDisplayChanged so the grid reloads that row. Items builds fresh definitions from the list
 * each time it is enumerated.
 */
using Rhino.FileIO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ComponentModel = System.ComponentModel;

using Eto.Forms;
using Rhino.UI.Forms;
using Rhino.UI.Forms.ViewModels;

namespace Rhino.UI.DialogPanels
{
    using Drawing = Eto.Drawing;
    using Forms = Eto.Forms;

    /// <summary>
    /// A modal dialog for managing user-defined custom <see cref="PrintedPageDefinition"/> sheet sizes.
    /// </summary>
    ///
    /// <remarks>
    /// Allows the user to:
    /// <para>- Add, remove, and rename custom sheet sizes (Name, numeric Width and Height, and a measurement Units dropdown).</para>
    /// <para>- Reorder the list with up and down movement actions exposed via a toolbar and a context menu.</para>
    /// <para>- Confirm with OK only when every list entry has a non-empty Name and positive Width and Height.</para>
    ///
    /// The <see cref="Items"/> property returns the final collection as <see cref="PrintedPageDefinition"/> instances in display order.
    /// </remarks>
    sealed class ManageCustomSheetSizesDialog : CommandDialog
    {
        /// <summary>
        /// One editable grid row; each setter goes through SetProperty and, when that reports a
        /// change, also raises DimensionDisplay for the three size fields, since that text is
        /// derived from them.
        /// </summary>
        sealed class Item : Rhino.UI.ViewModel
        {
            string m_name;
            double m_width;
            double m_height;
            /// <summary>
            /// Starts as Inches so a row created with the parameterless constructor reports a real
            /// unit.
            /// </summary>
            UnitSystem m_units = UnitSystem.Inches;

            public Item()
            {
                m_name = string.Empty;
            }

            public Item(PrintedPageDefinition def)
            {
                // A null definition gives an empty name, a 0 x 0 size and Inches; Units is
                // otherwise copied as is, unlike the seed path in ViewModel, which maps None to
                // Inches.
                m_name = def?.Description ?? string.Empty;
                m_width = def?.Width ?? 0.0;
                m_height = def?.Height ?? 0.0;
                m_units = def?.Units ?? UnitSystem.Inches;
            }

            public string Name
            {
                get => m_name;
                // Null is stored as empty, so Name is never null after construction or assignment.
                set => SetProperty(value ?? string.Empty, ref m_name, nameof(Name));
            }

            public double Width
            {
                get => m_width;
                set
                {
                    if (SetProperty(value, ref m_width, nameof(Width)))
                        RaisePropertyChanged(nameof(DimensionDisplay));
                }
            }

            public double Height
            {
                get => m_height;
                set
                {
                    if (SetProperty(value, ref m_height, nameof(Height)))
                        RaisePropertyChanged(nameof(DimensionDisplay));
                }
            }

            public UnitSystem Units
            {
                get => m_units;
                set
                {
                    if (SetProperty(value, ref m_units, nameof(Units)))
                        RaisePropertyChanged(nameof(DimensionDisplay));
                }
            }

            /// <summary>
            /// Empty while either dimension is zero or negative, so a row with width 8.5 and height
            /// 0 shows a blank Dimension cell instead of formatted text.
            /// </summary>
            public string DimensionDisplay
            {
                get
                {
                    if (m_width <= 0.0 || m_height <= 0.0)
                        return string.Empty;
                    return PrintOptionsViewModel.FormatUserPresetDimensions(m_width, m_height, m_units);
                }
            }

            /// <summary>
            /// Returns a new definition on each call, so callers never share state with the row.
            /// </summary>
            public PrintedPageDefinition ToDefinition()
            {
                return new PrintedPageDefinition
                {
                    Description = m_name ?? string.Empty,
                    Width = m_width,
                    Height = m_height,
                    Units = m_units
                };
            }
        }

        /// <summary>ViewModel for the dialog.</summary>
        sealed class ViewModel : Rhino.UI.ViewModel
        {
            /// <summary>
            /// Display order is also output order. Every row in this list has Item_PropertyChanged
            /// attached, and RemoveSelected detaches it before taking the row out.
            /// </summary>
            readonly ObservableCollection<Item> m_items;
            Item m_selected;

            /// <summary>
            /// These indices must match the order of the entries in UnitsList, because the units
            /// dropdown reports its position in that list.
            /// </summary>
            const int UnitsIndexInches = 0;
            const int UnitsIndexCentimeters = 1;
            const int UnitsIndexMillimeters = 2;

            /// <summary>
            /// Null entries in existing are skipped. A non-null seed is appended last and selected;
            /// otherwise the first row is selected, and with no rows at all nothing is selected.
            /// </summary>
            public ViewModel(IEnumerable<PrintedPageDefinition> existing, PrintedPageDefinition seed)
            {
                m_items = new ObservableCollection<Item>();
                if (existing != null)
                {
                    foreach (var def in existing)
                    {
                        if (def == null)
                            continue;
                        var item = new Item(def);
                        m_items.Add(item);
                        item.PropertyChanged += Item_PropertyChanged;
                    }
                }

                // Order must stay inches, centimeters, millimeters to match the UnitsIndex
                // constants.
                UnitsList = new List<string>
                {
                    Localization.LocalizeString("inches", 4941),
                    Localization.LocalizeString("centimeters", 4942),
                    Localization.LocalizeString("millimeters", 4943)
                };

                if (seed != null)
                {
                    // A blank seed description becomes the localized "Untitled {0} x {1}" filled
                    // with the width and height, e.g. 11 and 17 give "Untitled 11 x 17" in
                    // English; a None unit becomes Inches.
                    var seedItem = new Item
                    {
                        Name = string.IsNullOrWhiteSpace(seed.Description)
                            ? string.Format(Localization.LocalizeString("Untitled {0} x {1}", 4944), seed.Width, seed.Height)
                            : seed.Description,
                        Width = seed.Width,
                        Height = seed.Height,
                        Units = seed.Units == UnitSystem.None ? UnitSystem.Inches : seed.Units
                    };
                    m_items.Add(seedItem);
                    // The handler is attached only after the initializer has run, so setting the
                    // seed's properties raised nothing, and selection happens after Add so
                    // CanMoveUp sees the row at its final index.
                    seedItem.PropertyChanged += Item_PropertyChanged;
                    SelectedItem = seedItem;
                }
                else if (m_items.Count > 0)
                {
                    SelectedItem = m_items[0];
                }
            }

            public ObservableCollection<Item> Items => m_items;

            public IReadOnlyList<string> UnitsList { get; }

            /// <summary>
            /// When the selection really changes, every property derived from it is re-raised so
            /// the edit pane and the enable states refresh; assigning the same row raises nothing.
            /// </summary>
            public Item SelectedItem
            {
                get => m_selected;
                set
                {
                    if (!SetProperty(value, ref m_selected, nameof(SelectedItem)))
                        return;
                    RaisePropertyChanged(nameof(SelectedName));
                    RaisePropertyChanged(nameof(SelectedWidth));
                    RaisePropertyChanged(nameof(SelectedHeight));
                    RaisePropertyChanged(nameof(SelectedUnitsIndex));
                    RaisePropertyChanged(nameof(EditPaneEnabled));
                    RaisePropertyChanged(nameof(CanRemove));
                    RaisePropertyChanged(nameof(CanMoveUp));
                    RaisePropertyChanged(nameof(CanMoveDown));
                }
            }

            public bool EditPaneEnabled => m_selected != null;

            public bool CanRemove => m_selected != null;

            /// <summary>
            /// False for the first row and for a selection that is no longer in the list (IndexOf
            /// returns -1).
            /// </summary>
            public bool CanMoveUp => m_selected != null && m_items.IndexOf(m_selected) > 0;

            /// <summary>
            /// With 3 rows, a selection at index 2 gives false because 2 is not below Count - 1 =
            /// 2.
            /// </summary>
            public bool CanMoveDown => m_selected != null && m_items.IndexOf(m_selected) >= 0 && m_items.IndexOf(m_selected) < m_items.Count - 1;

            public string SelectedName
            {
                get => m_selected?.Name ?? string.Empty;
                set
                {
                    // Writes to no row when nothing is selected or the name is unchanged.
                    // Assigning Name also reaches Item_PropertyChanged, which raises SelectedName
                    // and OkEnabled again.
                    if (m_selected == null)
                        return;
                    if (m_selected.Name == value)
                        return;
                    m_selected.Name = value;
                    RaisePropertyChanged(nameof(SelectedName));
                    RaiseValidationChanged();
                }
            }

            public double SelectedWidth
            {
                get => m_selected?.Width ?? 0.0;
                set
                {
                    if (m_selected == null)
                        return;
                    // A value that differs from the stored width by less than 1e-9, such as one
                    // written back by the bound numeric control, counts as no change and raises
                    // nothing.
                    if (Math.Abs(m_selected.Width - value) < 1e-9)
                        return;
                    m_selected.Width = value;
                    RaisePropertyChanged(nameof(SelectedWidth));
                    RaiseValidationChanged();
                }
            }

            public double SelectedHeight
            {
                get => m_selected?.Height ?? 0.0;
                set
                {
                    if (m_selected == null)
                        return;
                    if (Math.Abs(m_selected.Height - value) < 1e-9)
                        return;
                    m_selected.Height = value;
                    RaisePropertyChanged(nameof(SelectedHeight));
                    RaiseValidationChanged();
                }
            }

            public int SelectedUnitsIndex
            {
                // With nothing selected this reports index 0, the inches entry.
                get => UnitsToIndex(m_selected?.Units ?? UnitSystem.Inches);
                set
                {
                    if (m_selected == null)
                        return;
                    // Units do not affect OkEnabled, so unlike the other Selected* setters this
                    // one does not raise a validation change.
                    var newUnits = IndexToUnits(value);
                    if (m_selected.Units == newUnits)
                        return;
                    m_selected.Units = newUnits;
                    RaisePropertyChanged(nameof(SelectedUnitsIndex));
                }
            }

            /// <summary>True when OK should be enabled. Empty list is valid (the user might want to clear all custom sizes).</summary>
            public bool OkEnabled
            {
                // Each row needs a name that is not only whitespace and a width and height above
                // zero; the negated > test also rejects NaN, which a plain <= 0 test would let
                // through.
                get
                {
                    if (m_items.Count == 0)
                        return true;
                    foreach (var item in m_items)
                    {
                        if (string.IsNullOrWhiteSpace(item.Name))
                            return false;
                        if (!(item.Width > 0.0))
                            return false;
                        if (!(item.Height > 0.0))
                            return false;
                    }
                    return true;
                }
            }

            /// <summary>
            /// The new row copies the current selection's positive width, height and units, so
            /// adding after an 8.5 x 11 inch row gives another 8.5 x 11 inch row under a fresh
            /// name. With nothing selected it is 0 x 0 inches, which keeps OK disabled until sizes
            /// are entered. Rows are always appended at the end.
            /// </summary>
            public void AddNew()
            {
                var prior = m_selected;
                var newItem = new Item
                {
                    Name = GenerateUntitledName(),
                    Width = prior != null && prior.Width > 0.0 ? prior.Width : 0.0,
                    Height = prior != null && prior.Height > 0.0 ? prior.Height : 0.0,
                    Units = prior?.Units ?? UnitSystem.Inches
                };
                m_items.Add(newItem);
                newItem.PropertyChanged += Item_PropertyChanged;
                SelectedItem = newItem;
                RaisePropertyChanged(nameof(CanMoveUp));
                RaisePropertyChanged(nameof(CanMoveDown));
                RaiseValidationChanged();
            }

            /// <summary>
            /// Detaches the handler before removal so the removed row can no longer raise events
            /// here. The selection moves to the row that slid into the freed index, or to the new
            /// last row: removing index 2 of 3 selects index 1, and removing the only row clears
            /// the selection.
            /// </summary>
            public void RemoveSelected()
            {
                if (m_selected == null)
                    return;
                int idx = m_items.IndexOf(m_selected);
                if (idx < 0)
                    return;
                m_selected.PropertyChanged -= Item_PropertyChanged;
                m_items.RemoveAt(idx);
                if (m_items.Count == 0)
                {
                    SelectedItem = null;
                }
                else if (idx < m_items.Count)
                {
                    SelectedItem = m_items[idx];
                }
                else
                {
                    SelectedItem = m_items[m_items.Count - 1];
                }
                RaiseValidationChanged();
            }

            /// <summary>
            /// Move keeps the same row selected, so SelectedItem does not change and raises
            /// nothing; CanMoveUp and CanMoveDown depend on the index and must be raised here by
            /// hand.
            /// </summary>
            public void MoveSelectedUp()
            {
                if (m_selected == null)
                    return;
                int idx = m_items.IndexOf(m_selected);
                if (idx <= 0)
                    return;
                m_items.Move(idx, idx - 1);
                RaisePropertyChanged(nameof(CanMoveUp));
                RaisePropertyChanged(nameof(CanMoveDown));
            }

            /// <summary>
            /// A selection that is last, or no longer in the list (index -1), is left where it is.
            /// </summary>
            public void MoveSelectedDown()
            {
                if (m_selected == null)
                    return;
                int idx = m_items.IndexOf(m_selected);
                if (idx < 0 || idx >= m_items.Count - 1)
                    return;
                m_items.Move(idx, idx + 1);
                RaisePropertyChanged(nameof(CanMoveUp));
                RaisePropertyChanged(nameof(CanMoveDown));
            }

            /// <summary>Builds the final <see cref="PrintedPageDefinition"/> collection in display order.</summary>
            public IEnumerable<PrintedPageDefinition> ToDefinitions()
            {
                foreach (var item in m_items)
                    yield return item.ToDefinition();
            }

            /// <summary>
            /// Tries the localized "Untitled" first, then "Untitled 2", "Untitled 3" and so on
            /// until a name is free. In English, a list holding "Untitled" and "untitled 2" yields
            /// "Untitled 3". The loop ends because the list is finite.
            /// </summary>
            string GenerateUntitledName()
            {
                const string baseName = "Untitled";
                string candidate = Localization.LocalizeString(baseName, 4945);
                if (!IsNameInUse(candidate))
                    return candidate;
                int n = 2;
                while (true)
                {
                    candidate = string.Format(Localization.LocalizeString("Untitled {0}", 4946), n);
                    if (!IsNameInUse(candidate))
                        return candidate;
                    n++;
                }
            }

            /// <summary>
            /// Ignores case, so "UNTITLED" counts as a use of "Untitled".
            /// </summary>
            bool IsNameInUse(string name)
            {
                foreach (var item in m_items)
                {
                    if (string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Name, Width and Height changes revalidate OK. All four tracked fields fire
            /// ItemDisplayChanged with the row's current index so the grid redraws that row.
            /// DimensionDisplay notifications themselves are not in the list, but they always
            /// follow a Width, Height or Units change that already triggers the reload.
            /// </summary>
            void Item_PropertyChanged(object sender, ComponentModel.PropertyChangedEventArgs e)
            {
                if (e.PropertyName == nameof(Item.Name) || e.PropertyName == nameof(Item.Width) || e.PropertyName == nameof(Item.Height) || e.PropertyName == nameof(Item.Units))
                {
                    if (e.PropertyName == nameof(Item.Name) || e.PropertyName == nameof(Item.Width) || e.PropertyName == nameof(Item.Height))
                        RaiseValidationChanged();

                    if (sender is Item it)
                    {
                        int idx = m_items.IndexOf(it);
                        if (idx >= 0)
                            ItemDisplayChanged?.Invoke(this, idx);
                    }
                }

                // Covers edits made outside the edit pane, e.g. in the grid's Name cell, so the
                // pane shows the new value when it is the selected row that changed.
                if (ReferenceEquals(sender, m_selected))
                {
                    switch (e.PropertyName)
                    {
                    case nameof(Item.Name):
                        RaisePropertyChanged(nameof(SelectedName));
                        break;
                    case nameof(Item.Width):
                        RaisePropertyChanged(nameof(SelectedWidth));
                        break;
                    case nameof(Item.Height):
                        RaisePropertyChanged(nameof(SelectedHeight));
                        break;
                    case nameof(Item.Units):
                        RaisePropertyChanged(nameof(SelectedUnitsIndex));
                        break;
                    }
                }
            }

            /// <summary>Raised when a per-item DimensionDisplay or other grid-visible attribute changes. The grid handler should call <c>ReloadData(rowIndex)</c> on this row.</summary>
            public event EventHandler<int> ItemDisplayChanged;

            /// <summary>
            /// The only validation signal: the OK button re-reads OkEnabled when this is raised.
            /// </summary>
            void RaiseValidationChanged()
            {
                RaisePropertyChanged(nameof(OkEnabled));
            }

            /// <summary>
            /// Any value other than Centimeters or Millimeters, including None, maps to the inches
            /// index.
            /// </summary>
            static int UnitsToIndex(UnitSystem u)
            {
                switch (u)
                {
                case UnitSystem.Centimeters:
                    return UnitsIndexCentimeters;
                case UnitSystem.Millimeters:
                    return UnitsIndexMillimeters;
                case UnitSystem.Inches:
                default:
                    return UnitsIndexInches;
                }
            }

            /// <summary>
            /// Any index other than 1 or 2, such as -1 for a dropdown with no selection, yields
            /// Inches.
            /// </summary>
            static UnitSystem IndexToUnits(int index)
            {
                switch (index)
                {
                case UnitsIndexCentimeters:
                    return UnitSystem.Centimeters;
                case UnitsIndexMillimeters:
                    return UnitSystem.Millimeters;
                case UnitsIndexInches:
                default:
                    return UnitSystem.Inches;
                }
            }
        }

        /// <summary>
        /// Serves as the DataContext for every binding in the dialog; the edit pane and the grid
        /// also subscribe to its events directly.
        /// </summary>
        readonly ViewModel m_view_model;
        readonly Forms.GridView m_grid;

        /// <param name="existing">The starting collection of custom sheet sizes. May be null or empty.</param>
        /// <param name="seed">If non-null, an implicit Untitled list entry is added with this definition's Width, Height and Units. The new row is selected.</param>
        public ManageCustomSheetSizesDialog(IEnumerable<PrintedPageDefinition> existing, PrintedPageDefinition seed)
        {
            // Built first because BuildGrid, BuildEditPane, BuildToolbar and BuildContextMenu all
            // use it.
            m_view_model = new ViewModel(existing, seed);

            Title = Localization.LocalizeString("Manage Custom Sheet Sizes", 4930);
            Resizable = true;
            SavePosition = true;

            Buttons = ShowButtons.OKCancel;
            this.SetPositionType(GetType());

            // Set before the controls are built and added, so their BindDataContext bindings find
            // the view model through the dialog.
            DataContext = m_view_model;

            m_grid = BuildGrid();
            var bottomRow = BuildEditPane();
            var toolbar = BuildToolbar();

            Content = new Forms.TableLayout
            {
                Spacing = new Drawing.Size(0, 4),
                Rows =
                {
                    new Forms.TableRow(new Forms.TableCell(toolbar)),
                    new Forms.TableRow(new Forms.TableCell(m_grid, true)) { ScaleHeight = true },
                    new Forms.TableRow(new Forms.TableCell(bottomRow))
                }
            };

            // OK is enabled only while OkEnabled is true; Cancel is not bound.
            DefaultButton.BindDataContext(c => c.Enabled, (ViewModel m) => m.OkEnabled);
            MinimumSize = new Drawing.Size(300, 320);
            ClientSize = new Drawing.Size(300, 320);
        }

        /// <summary>Final list of custom sheet sizes in display order.</summary>
        public IEnumerable<PrintedPageDefinition> Items => m_view_model.ToDefinitions();

        /// <summary>
        /// DataStore is the view model's observable list itself, so add, remove and move show up in
        /// the grid without copying. The Name cell writes Item.Name through its binding, which
        /// reaches Item_PropertyChanged like any other edit.
        /// </summary>
        Forms.GridView BuildGrid()
        {
            var grid = new Forms.GridView
            {
                AllowMultipleSelection = false,
                ShowHeader = true,
                GridLines = Forms.GridLines.Both,
                DataStore = m_view_model.Items,
                ContextMenu = BuildContextMenu()
            };

            grid.Columns.Add(new Forms.GridColumn
            {
                HeaderText = Localization.LocalizeString("Name", 4931),
                DataCell = new Forms.TextBoxCell { Binding = Forms.Binding.Property((Item i) => i.Name) },
                Resizable = true,
                Editable = true,
                AutoSize = true,
                Expand = true
            });

            // Read-only; the text comes from DimensionDisplay and is refreshed by the
            // ItemDisplayChanged reload below.
            grid.Columns.Add(new Forms.GridColumn
            {
                HeaderText = Localization.LocalizeString("Dimension", 4932),
                DataCell = new Forms.TextBoxCell { Binding = Forms.Binding.Property((Item i) => i.DimensionDisplay) },
                Resizable = true,
                Editable = false,
                AutoSize = true,
                Expand = true
            });

            // Two-way, so clicking a row sets SelectedItem, and RemoveSelected or AddNew moves the
            // highlight.
            grid.SelectedItemBinding.BindDataContext((ViewModel m) => m.SelectedItem, Forms.DualBindingMode.TwoWay);

            m_view_model.ItemDisplayChanged += (sender, row) =>
            {
                // No reload while a cell is being edited, so the edit in progress is not replaced;
                // the index is also checked against the current count before ReloadData.
                if (grid.IsEditing)
                    return;
                if (row >= 0 && row < m_view_model.Items.Count)
                    grid.ReloadData(row);
            };

            return grid;
        }

        Forms.Control BuildEditPane()
        {
            // The name box has no Text binding; it is loaded from SelectedName whenever that name
            // or the selection changes, and written back only when it loses focus.
            var tb_name = new Forms.TextBox();
            tb_name.BindDataContext(c => c.Enabled, (ViewModel m) => m.EditPaneEnabled);
            tb_name.Text = m_view_model.SelectedName;
            m_view_model.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(ViewModel.SelectedName) || e.PropertyName == nameof(ViewModel.SelectedItem))
                    tb_name.Text = m_view_model.SelectedName;
            };
            tb_name.LostFocus += (sender, e) =>
            {
                var selected = m_view_model.SelectedItem;
                if (selected == null)
                    return;
                string value = tb_name.Text ?? string.Empty;
                // Blank input puts the current name back instead of storing it, so the pane never
                // empties a name; the Name cell in the grid has no such check.
                if (string.IsNullOrWhiteSpace(value))
                {
                    tb_name.Text = selected.Name;
                    return;
                }
                if (value == selected.Name)
                    return;
                // Writes to the row, not to SelectedName; Item_PropertyChanged then raises
                // SelectedName, OkEnabled and the grid row reload.
                selected.Name = value;
            };

            // MinValue 0.01 keeps the pane from entering a zero or negative width; the value is
            // bound to SelectedWidth, whose setter ignores changes under 1e-9.
            var nud_width = new Controls.NumericUpDownWithUnitParsing(true)
            {
                DecimalPlaces = 1,
                Increment = 0.1,
                MinValue = 0.01,
                Width = 90,
                WantReturn = true,
                ValueUpdateMode = Rhino.UI.Controls.NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging
            };
            nud_width.BindDataContext(c => c.Value, (ViewModel m) => m.SelectedWidth);
            nud_width.BindDataContext(c => c.Enabled, (ViewModel m) => m.EditPaneEnabled);

            // Configured like the width control and bound to SelectedHeight.
            var nud_height = new Controls.NumericUpDownWithUnitParsing(true)
            {
                DecimalPlaces = 1,
                Increment = 0.1,
                MinValue = 0.01,
                Width = 90,
                WantReturn = true,
                ValueUpdateMode = Rhino.UI.Controls.NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging
            };
            nud_height.BindDataContext(c => c.Value, (ViewModel m) => m.SelectedHeight);
            nud_height.BindDataContext(c => c.Enabled, (ViewModel m) => m.EditPaneEnabled);

            // Items come from UnitsList, and SelectedIndex binds two-way to SelectedUnitsIndex, so
            // the list order must match the view model's index constants.
            var dd_units = new Forms.DropDown();
            dd_units.BindDataContext(c => c.DataStore, (ViewModel m) => m.UnitsList);
            dd_units.SelectedIndexBinding.BindDataContext((ViewModel m) => m.SelectedUnitsIndex, Forms.DualBindingMode.TwoWay);
            dd_units.BindDataContext(c => c.Enabled, (ViewModel m) => m.EditPaneEnabled);

            var lbl_name = new Forms.Label { Text = Localization.LocalizeString("Name:", 4933), TextAlignment = Forms.TextAlignment.Right, VerticalAlignment = Forms.VerticalAlignment.Center };
            var lbl_width = new Forms.Label { Text = Localization.LocalizeString("Width:", 4934), TextAlignment = Forms.TextAlignment.Right, VerticalAlignment = Forms.VerticalAlignment.Center };
            var lbl_height = new Forms.Label { Text = Localization.LocalizeString("Height:", 4935), TextAlignment = Forms.TextAlignment.Right, VerticalAlignment = Forms.VerticalAlignment.Center };
            var lbl_units = new Forms.Label { Text = Localization.LocalizeString("Units:", 4936), TextAlignment = Forms.TextAlignment.Right, VerticalAlignment = Forms.VerticalAlignment.Center };

            // Labels in the left column, editors in the right; the name box and units dropdown
            // stretch while the numeric controls keep their fixed width of 90.
            return new Forms.TableLayout
            {
                Spacing = new Drawing.Size(8, 2),
                Padding = new Drawing.Padding(4, 0, 0, 0),
                Rows =
                {
                    new Forms.TableRow(
                        new Forms.TableCell(lbl_name),
                        new Forms.TableCell(tb_name)
                    { ScaleWidth = true }),
                    new Forms.TableRow(
                        new Forms.TableCell(lbl_width),
                        new Forms.TableCell(nud_width) { ScaleWidth = false }),
                    new Forms.TableRow(
                        new Forms.TableCell(lbl_height),
                        new Forms.TableCell(nud_height) { ScaleWidth = false }),
                    new Forms.TableRow(
                        new Forms.TableCell(lbl_units),
                        new Forms.TableCell(dd_units) { ScaleWidth = true })
                }
            };
        }

        /// <summary>
        /// Each button just calls the matching view model method; remove, up and down follow
        /// CanRemove, CanMoveUp and CanMoveDown, while add is always enabled.
        /// </summary>
        Forms.Control BuildToolbar()
        {
            var btn_add = new Controls.ImageButton(Rhino.Resources.ResourceIds.FileStandardNewFileSvg, Localization.LocalizeString("Add a new custom sheet size", 4937));
            btn_add.Click += (sender, e) => m_view_model.AddNew();
            var btn_remove = new Controls.ImageButton(Rhino.Resources.ResourceIds.Svg_namedItemDeleteHotSvg, Localization.LocalizeString("Remove the selected custom sheet size", 4938));
            btn_remove.BindDataContext(c => c.Enabled, (ViewModel m) => m.CanRemove);
            btn_remove.Click += (sender, e) => m_view_model.RemoveSelected();
            var btn_up = new Controls.ImageButton(Rhino.Resources.ResourceIds.Svg_namedItemUpHotSvg, Localization.LocalizeString("Move the selected sheet size up", 4939));
            btn_up.BindDataContext(c => c.Enabled, (ViewModel m) => m.CanMoveUp);
            btn_up.Click += (sender, e) => m_view_model.MoveSelectedUp();
            var btn_down = new Controls.ImageButton(Rhino.Resources.ResourceIds.Svg_namedItemDownHotSvg, Localization.LocalizeString("Move the selected sheet size down", 4940));
            btn_down.BindDataContext(c => c.Enabled, (ViewModel m) => m.CanMoveDown);
            btn_down.Click += (sender, e) => m_view_model.MoveSelectedDown();

            return new Controls.TopRowButtonLayout
            {
                ItemPadding = new Drawing.Padding(),
                Padding = 0,
                Items = { btn_add, btn_remove, btn_up, btn_down }
            };
        }

        /// <summary>
        /// Repeats the toolbar's four actions with the same strings and icons for the grid's
        /// right-click menu, binding the same enable properties.
        /// </summary>
        Forms.ContextMenu BuildContextMenu()
        {
            var iconSize = new Drawing.Size(16, 16);
            var miAdd = new Forms.ButtonMenuItem
            {
                Text = Localization.LocalizeString("Add a new custom sheet size", 4937),
                Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.FileStandardNewFileSvg, iconSize)
            };
            miAdd.Click += (sender, e) => m_view_model.AddNew();
            var miRemove = new Forms.ButtonMenuItem
            {
                Text = Localization.LocalizeString("Remove the selected custom sheet size", 4938),
                Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_namedItemDeleteHotSvg, iconSize)
            };
            miRemove.BindDataContext(c => c.Enabled, (ViewModel m) => m.CanRemove);
            miRemove.Click += (sender, e) => m_view_model.RemoveSelected();
            var miMoveUp = new Forms.ButtonMenuItem
            {
                Text = Localization.LocalizeString("Move the selected sheet size up", 4939),
                Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_namedItemUpHotSvg, iconSize)
            };
            miMoveUp.BindDataContext(c => c.Enabled, (ViewModel m) => m.CanMoveUp);
            miMoveUp.Click += (sender, e) => m_view_model.MoveSelectedUp();
            var miMoveDown = new Forms.ButtonMenuItem
            {
                Text = Localization.LocalizeString("Move the selected sheet size down", 4940),
                Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(Rhino.Resources.ResourceIds.Svg_namedItemDownHotSvg, iconSize)
            };
            miMoveDown.BindDataContext(c => c.Enabled, (ViewModel m) => m.CanMoveDown);
            miMoveDown.Click += (sender, e) => m_view_model.MoveSelectedDown();

            return new Forms.ContextMenu
            {
                Items =
                {
                    miAdd,
                    miRemove,
                    new Forms.SeparatorMenuItem(),
                    miMoveUp,
                    miMoveDown
                }
            };
        }
    }
}
