/*
 * Shows a borderless, searchable popup list of the toolbars and panels found in the current
 * workspace's containers, each with a visibility check box, an icon and an editable name.
 * ContainerContentsViewModel indexes named items under lowercase tags and rebuilds VisibleToolbars
 * whenever SearchString is set. ContainerContentsList binds its search box to SearchString and its
 * grid to VisibleToolbars, so typing refilters the grid. Key handlers on the search box move the
 * selection, toggle visibility with Enter and close on Escape. When the popup is shown, the row
 * for the container's selected item is selected.
 */
using Rhino.Commands;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanelForms
{
    internal sealed class ContainerContentsViewModel : SimpleViewModel
    {
        public UIInstance Instance { get; }

        /// <summary>
        /// Walks two levels below the workspace root and indexes the toolbars and panels of each
        /// ContainerData found there; with no current workspace the index stays empty and the list
        /// shows nothing. Each ToolbarViewModel is given current rather than the container its item
        /// came from, so Selected compares against current's SelectedId.
        /// </summary>
        public ContainerContentsViewModel(UIInstance instance, RuiCache cache, ContainerData current)
        {
            Instance = instance;
            CurrentContainer = current;
            var workspace = instance.CurrentWorkspace;
            if (workspace is not null)
                foreach (var child in workspace.Children)
                foreach (var grandChild in child.Children)
                {
                    if (grandChild is not ContainerData container)
                        continue;

                    foreach (var toolbarOrPanel in container.Children.OfType<IToolbarOrPanel>())
                    {
                        // The tag is the name plus a trailing '+', so a toolbar named "Standard"
                        // is stored under "standard+"; items with a null or empty name are
                        // skipped.
                        var tags = "";
                        var toolBarName = toolbarOrPanel.Name.GetText();
                        if (!string.IsNullOrEmpty(toolBarName)) tags += toolBarName + "+";
                        if (string.IsNullOrEmpty(tags))
                            continue;
                        var tag = tags.ToLowerInvariant();
                        // Tags are compared after lowercasing, so a later item whose name repeats
                        // an earlier one, even in different case, is dropped and only the first
                        // one found is listed.
                        if (!ToolbarsByTag.ContainsKey(tag)) ToolbarsByTag.Add(tag, new ToolbarViewModel(current, toolbarOrPanel));
                    }
                }

            // Assigning through the setter builds the initial VisibleToolbars from the finished
            // index; it has to stay after the loop or the list would start empty.
            SearchString = string.Empty;
        }

        private string InternalSearchString { get; set; } = string.Empty;

        /// <summary>
        /// Stores references to toolbars in tag dictionary.
        /// </summary>
        private Dictionary<string, ToolbarViewModel> ToolbarsByTag { get; } = new Dictionary<string, ToolbarViewModel>();

        /// <summary>
        /// Replaced rather than modified on each search, so the grid rebinds through the
        /// PropertyChanged raised in the SearchString setter.
        /// </summary>
        public ObservableCollection<ToolbarViewModel> VisibleToolbars { get; set; } = new ObservableCollection<ToolbarViewModel>();

        public ContainerData? CurrentContainer { get; set; }

        public string SearchString
        {
            get => InternalSearchString;
            // Rebuilds the list from scratch: entries are sorted by OrderString, a null or empty
            // value keeps all of them, and any other value keeps those whose tag contains the
            // lowercased text, e.g. "AND" keeps "standard+".
            set
            {
                var items = new List<ToolbarViewModel>();
                foreach (var entry in ToolbarsByTag.OrderBy(t => t.Value.OrderString))
                    if (string.IsNullOrEmpty(value) || entry.Key.Contains(value.ToLowerInvariant()))
                    {
                        if (!items.Contains(entry.Value))
                            items.Add(entry.Value);
                    }
                    else
                    {
                        items.Remove(entry.Value);
                    }

                VisibleToolbars = new ObservableCollection<ToolbarViewModel>(items);
                RaisePropertyChanged(nameof(VisibleToolbars));

                // The backing value is stored only after the new list is published, and there is
                // no equality check, so setting the same text again still rebuilds the list.
                InternalSearchString = value;
            }
        }
    }

    internal sealed class ToolbarViewModel : SimpleViewModel
    {
        private ContainerData PrivateCurrentContainer { get; }

        private IToolbarOrPanel PrivateToolbarOrPanel { get; }

        /// <summary>
        /// Plain auto-property with no change notification; ToggleSelected reloads the grid row so
        /// that a keyboard toggle becomes visible.
        /// </summary>
        public bool Visible { get; set; }

        public string Name
        {
            // Falls back to an empty string when the item has no text for its name.
            get => PrivateToolbarOrPanel.Name.GetText() ?? string.Empty;
            set
            {
                // Skips the write and the notification when the text is unchanged; otherwise the
                // new name is stored only for the current locale.
                if (string.Equals(Name, value))
                    return;
                PrivateToolbarOrPanel.Name.UpdateText(LocaleText.CurrentLocale, value);
                RaisePropertyChanged(nameof(Name));
            }
        }

        public string OrderString { get; }

        public bool Selected { get; }

        public Lazy<Image> Image { get; }


        public ToolbarViewModel(ContainerData currentContainer, IToolbarOrPanel toolBar)
        {
            PrivateCurrentContainer = currentContainer;
            PrivateToolbarOrPanel = toolBar;
            // OrderString is the name behind a constant "$$$A" prefix, so sorting by it orders
            // items by name; a null name leaves just the prefix.
            var order = new System.Text.StringBuilder("$$$");
            order.Append('A');
            order.Append(toolBar.Name.GetText());
            OrderString = order.ToString();
            // True for the container's active item; OnShown uses it to preselect that row.
            Selected = currentContainer.SelectedId == toolBar.Id;
            // The 16-pixel icon is fetched on first access, using the dark-mode state at that
            // moment, and is then cached in this view model.
            Image = new Lazy<Image>(() => PrivateToolbarOrPanel.GetIconOrChildIcon(16, Rhino.Runtime.HostUtils.RunningInDarkMode));
        }
    }


    internal sealed class ContainerContentsList : MenuForm
    {
        /// <summary>
        /// Opens the popup at location only when dataContext holds a container; any other value
        /// returns Failure without showing anything.
        /// </summary>
        internal static Rhino.Commands.Result Show(UIInstance instance, Point location, Option<ContainerData> dataContext)
        {
            if (dataContext is not Some<ContainerData> activeContainer)
                return Rhino.Commands.Result.Failure;

            new ContainerContentsList(RuiCache.GlobalInstance, activeContainer.Value, instance) { Location = location }.Show(instance.Doc);
            return Rhino.Commands.Result.Success;
        }

        private UIInstance Instance { get; }

        private ContainerContentsViewModel? Model => DataContext as ContainerContentsViewModel;

        private TextBox SearchBox { get; } = new() { AutoSelectMode = AutoSelectMode.OnFocus, PlaceholderText = Localization.LocalizeString("Search...", 4867) };

        private Label Header { get; } = new Label { TextAlignment = TextAlignment.Left };

        public ContainerContentsList(RuiCache cache, ContainerData data, UIInstance instance)
        {
            Instance = instance;
            // DataContext is assigned before the layout and bindings are built, so the bindings
            // created in InitBindings attach to this view model.
            DataContext = new ContainerContentsViewModel(instance, cache, data);
            BackgroundColor = Colors.Transparent;
            MovableByWindowBackground = true;
            Resizable = true;
            InitLayout();
            InitBindings();
        }

        private GridView? List { get; set; }

        private void InitLayout()
        {
            MinimumSize = new Size(220, 380);
            var toggle = new CheckBoxCell { Binding = Binding.Property<ToolbarViewModel, bool?>(vm => vm.Visible).ToBool(true, false) };
            var label = new TextBoxCell { TextAlignment = TextAlignment.Left, Binding = Binding.Property<ToolbarViewModel, string>(vm => vm.Name) };
            // Reading Lazy.Value in the converter is what loads the icon, so icons are created
            // when a row's cell is bound rather than when the view model is built.
            var icon = new ImageViewCell { Binding = Binding.Property<ToolbarViewModel, Lazy<Image>>(vm => vm.Image).Convert(i => i.Value, null) };
            var list = new GridView
            {
                Border = BorderType.None,
                ShowHeader = false,
                GridLines = GridLines.None,
                AllowDrop = false,
                AllowMultipleSelection = false,
                AllowEmptySelection = true,
                AllowColumnReordering = false,
                CanDeleteItem = (_) => false,
                Height = 400,
                RowHeight = 28,
                BackgroundColor = Colors.Transparent
            };
            // Columns run check box, icon, name; only the check box column is marked Editable, and
            // only the name column expands to fill the width.
            list.Columns.Add(new GridColumn { AutoSize = true, Expand = false, DataCell = toggle, Editable = true });
            list.Columns.Add(new GridColumn { AutoSize = true, Expand = false, DataCell = icon });
            list.Columns.Add(new GridColumn { AutoSize = true, Expand = true, DataCell = label });
            List = list;
            var layout = new DynamicLayout();
            layout.BeginVertical(padding: new Padding(4, 4), spacing: new Size(4, 4));
            layout.Add(Header, true);
            layout.Add(SearchBox, true);
            layout.Add(List, true, true);
            layout.EndVertical();
            // The layout sits inside a RoundedPanel filled with the style background, because the
            // form's own background is transparent.
            Content = new RoundedPanel() { FillColor = TS.Style.Background, Content = layout };
        }

        private void InitBindings()
        {
            if (List == null) return;
            // Two-way: each edit in the search box sets SearchString, which replaces
            // VisibleToolbars and, through the DataStore binding below, the grid's rows.
            SearchBox.BindDataContext(s => s.Text, Binding.Property<ContainerContentsViewModel, string>(vm => vm.SearchString).Cast<string>());
            // All four handlers run on every key and each one checks the key itself; the last one
            // reselects row 0 when a refilter has left rows but no selection.
            SearchBox.KeyDown += ToggleSelected;
            SearchBox.KeyDown += Esc;
            SearchBox.KeyDown += MoveSelection;
            SearchBox.KeyDown += EnsureDefaultSelectionAfterEmpty;
            // Along with EnsureDefaultSelectionAfterEmpty, this puts row 0 back whenever the
            // selection is cleared while rows remain, so Enter and the arrow keys have a row to
            // act on.
            List.SelectedRowsChanged += EnsureDefaultSelection;
            List.BindDataContext(l => l.DataStore, Binding.Property<ContainerContentsViewModel, ObservableCollection<ToolbarViewModel>>(vm => vm.VisibleToolbars).Cast<object>());
            // Header text is derived one way from CurrentContainer through GetHeader.
            Header.BindDataContext(h => h.Text, Binding.Property<ContainerContentsViewModel, ContainerData?>(vm => vm.CurrentContainer).Convert(GetHeader, null));
        }

        /// <summary>
        /// Names the list by what the container holds: panels only gives "Panels", panels and
        /// toolbars give "Toolbars and Panels", toolbars only give "Toolbars", and neither gives
        /// "Nothing!". For example, 2 panels and 0 toolbars give "Panels"; a null container also
        /// gives "Toolbars".
        /// </summary>
        private string GetHeader(ContainerData? data)
        {
            if (data == null)
                return Localization.LocalizeString("Toolbars", 4868);
            var panels = data.Panels.Count;
            var toolbars = data.Toolbars.Count;
            var header = panels switch
            {
                > 0 when toolbars == 0 => Localization.LocalizeString("Panels", 4870),
                > 0 => Localization.LocalizeString("Toolbars and Panels", 4871),
                _ => toolbars switch
                {
                    > 0 => Localization.LocalizeString("Toolbars", 4869),
                    _ => Localization.LocalizeString("Nothing!", 4872)
                }
            };
            return header;
        }

        /// <summary>
        /// Runs after the other search box handlers; if typing left rows but no selection, the
        /// first row is selected.
        /// </summary>
        private void EnsureDefaultSelectionAfterEmpty(object? sender, KeyEventArgs e)
        {
            if (List == null) return;
            if (!List.DataStore.Any()) return;
            if (List.SelectedRow >= 0) return;
            List.SelectedRow = 0;
        }

        private void EnsureDefaultSelection(object? sender, EventArgs __)
        {
            if (List == null) return;
            if (!List.DataStore.Any()) return;
            if (List.SelectedRow >= 0) return;
            List.SelectedRow = 0;
        }

        /// <summary>
        /// Handles Up and Down from the search box and marks them handled before any other check,
        /// so the text box does not act on them even when the list is empty.
        /// </summary>
        private void MoveSelection(object? sender, KeyEventArgs e)
        {
            if (List == null) return;
            if (e.KeyData != Keys.Up && e.KeyData != Keys.Down) return;
            e.Handled = true;
            if (!List.DataStore.Any()) return;
            // With no selection the row is first set to 0 and then moved, so Down from nothing
            // selects row 1 and Up selects row 0. At the ends the index is clamped: with 3 rows,
            // Down on row 2 stays on row 2.
            if (List.SelectedRow < 0) List.SelectedRow = 0;
            List.SelectedRow = e.KeyData switch
            {
                Keys.Up when List.SelectedRow > 0 => List.SelectedRow - 1,
                Keys.Down when List.SelectedRow < List.DataStore.Count() - 1 => List.SelectedRow + 1,
                _ => List.SelectedRow
            };
        }

        /// <summary>
        /// Closes the popup on Escape from the search box; MenuForm.OnKeyDown also closes on Escape
        /// at form level.
        /// </summary>
        private void Esc(object? sender, KeyEventArgs e)
        {
            if (e.KeyData != Keys.Escape) return;
            Close();
        }

        /// <summary>
        /// Enter flips Visible on the selected toolbar. Because Visible raises no change
        /// notification, the selected row is reloaded and the form is invalidated so the check box
        /// redraws.
        /// </summary>
        private void ToggleSelected(object? sender, KeyEventArgs e)
        {
            if (List == null) return;
            if (e.KeyData != Keys.Enter) return;
            e.Handled = true;
            if (List.SelectedItem is ToolbarViewModel item)
            {
                item.Visible = !item.Visible;
            }

            List.ReloadData(List.SelectedRow);
            Invalidate(true);
        }

        /// <summary>
        /// After loading, the form takes the bounds that WindowExtensions.TryGetOnScreen writes for
        /// it, whatever that call returns.
        /// </summary>
        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            WindowExtensions.TryGetOnScreen(this, out var bounds);
            Bounds = (Rectangle)bounds;
        }

        /// <summary>
        /// MenuForm.OnShown focuses the form first; focus then moves to the search box so typing
        /// filters at once, and the first row whose Selected is true is selected and scrolled into
        /// view. With no model, the comparison with null is false and the loop does not run.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Focus();
            SearchBox.Focus();
            if (List == null) return;
            for (var i = 0; i < Model?.VisibleToolbars.Count; i++)
            {
                if (!Model.VisibleToolbars[i].Selected)
                    continue;
                List.SelectRow(i);
                List.ScrollToRow(i);
                return;
            }
        }
        
        /// <summary>
        /// Enter received by the form itself also toggles the selected row.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyData == Keys.Enter)
                ToggleSelected(this, e);
        }
    }

}
