/*
 * Shows the toolbar groups of the current RUI file in a grid and lets the user add, edit or delete
 * them through a context menu, a double-click or Enter. The editor's DataContext is its view
 * model. The grid's DataStore is two-way bound to the model's Items, which the model rebuilds
 * whenever a change to Current is raised, so every edit here raises that change to refresh the
 * list. Add and delete run inside UIInstance.State.PerformUndoableAction, and an "undoredo"
 * listener reloads the list and restores the selection afterward.
 */
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Commands;
using Rhino.UI.Internal.Queues;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Result = Rhino.Commands.Result;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
    [Eto.HotReloadAttribute("InitializeComponent")]
    internal sealed class AllToolbarGroupsEditor : Panel, IExplorerPage
    {
        public const string PageID = "groups";

        public string Name => Localization.LocalizeString("All Toolbar Groups", 4848);

        public static string NewGroupText { get; } = Localization.LocalizeString("New Group", 4849);

        public static string EditSelectedText { get; } = Localization.LocalizeString("Edit Selected", 4850);

        public static string DeleteSelectedText { get; } = Localization.LocalizeString("Delete Selected", 4851);

        /// <summary>
        /// Read through ToolbarSettings.Instance on every access, not cached.
        /// </summary>
        private static IToolbarSettings TS => ToolbarSettings.Instance;

        public Eto.Forms.Control GetSearchHighlightControl() => this.Parent;

        public IExplorerModel Context => DataContext as IExplorerModel;

        public AllToolbarGroupsViewModel Model => DataContext as AllToolbarGroupsViewModel;

        private FlexiGridView<NewToolbarGroup> Collection { get; set; }

        public AllToolbarGroupsEditor(RuiExplorerViewModel model)
        {
            DataContext = new AllToolbarGroupsViewModel(model);
            // The editor is passed as the listener target, so the static ReloadCollection receives
            // this instance when an "undoredo" event fires.
            EventQueue.GlobalInstance.Listen("undoredo", this, ReloadCollection);

            InitializeComponent();
        }

        /// <summary>
        /// Re-selection prefers the row holding the explorer's selected id and falls back to the
        /// previously selected index. Example: row 3 was selected, and an undo leaves 3 rows with
        /// no id match; index becomes 3, which is not below a count of 3, so nothing is selected,
        /// but the grid still gets focus.
        /// </summary>
        private static void ReloadCollection(AllToolbarGroupsEditor editor)
        {
            if (editor.Collection is null) return;
            // Hidden pages skip the reload; they rebuild when Current next changes.
            if (!editor.Model.Visible) return;

            // Captured before the refresh, because raising Current clears and refills Items.
            var row = editor.Collection.SelectedRow;
            editor.Model.RaisePropertyChanged(nameof(editor.Model.Current));

            var index = editor.RowOf(editor.Model.Parent.Instance.UIState.Info.Selected.Id);
            if (index < 0) index = row;
            // DataStore may be null; Count() enumerates it.
            var count = editor.Collection.DataStore?.Count() ?? 0;
            if (index >= 0 && index < count)
            {
                editor.Collection.SelectRow(index);
                editor.Collection.ScrollToRow(index);
            }
            editor.Collection.Focus();
        }

        /// <summary>
        /// Returns the zero-based position of the first group with this id. Non-group entries, such
        /// as the empty-list placeholder, still count as positions but never match. Guid.Empty or a
        /// missing store gives -1.
        /// </summary>
        private int RowOf(Guid id)
        {
            if (id == Guid.Empty || Collection?.DataStore == null) return -1;
            var index = 0;
            foreach (var x in Collection.DataStore)
            {
                if (x is NewToolbarGroup g && g.Id == id)
                    return index;
                index++;
            }
            return -1;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        private void EditSelectedGroup()
        {
            // A null is passed when nothing, or a non-group entry, is selected.
            Model.Parent.SetCurrent(Collection?.SelectedItem as NewToolbarGroup, "group");
        }

        private void DeleteSelectedGroup()
        {
            // Placeholder rows and groups without a RuiFile ancestor fail here and nothing is
            // removed.
            if (Collection?.SelectedItem is not NewToolbarGroup data ||
                !data.TryGetParent<RuiFile>(out var file)) return;

            // Guard incase current page became readonly
            if (!Model.ObtainUserPermissionToEdit(this))
                return;

            // The grid bindings and Current are refreshed after the undoable action, outside it.
            UIInstance.State.PerformUndoableAction(() => file.TryRemove(data));
            // Only required until this code doesn't need the update lists hack
            Collection.UpdateBindings(Eto.Forms.BindingUpdateMode.Destination);
            // Refesh page to show new toolbar count
            Model.RaisePropertyChanged(nameof(Model.Current));
        }

        private void AddNewGroup()
        {
            // Current must itself be the RuiFile for a group to be added.
            var groups = Model.Current;

            // Guard against possible context file swap
            if (groups is not RuiFile file)
                return;

            // List doesn't exist; can't be modified
            if (Collection is null)
                return;

            // Guard incase current page became readonly
            if (!Model.ObtainUserPermissionToEdit(this))
                return;

            // The lambda returns false when TryAdd rejects a duplicate id, which skips the refresh
            // and the selection.
            UIInstance.State.PerformUndoableAction(() =>
            {
                var group = new NewToolbarGroup(Guid.NewGuid()) { Name = Localization.LocalizeString("My New Group", 4852) };
                // Add group to file, leave early if the file already contains a group with that id
                if (!file.TryAdd(group)) return false;
                // Refesh page to show new toolbar group count
                Model.RaisePropertyChanged(nameof(Model.Current));
                // Find the index of the new group & select that row (to show it off, and correctly update the context menu, etc)
                var index = -1; // index will never be out of bounds
                // Every DataStore entry advances index, so it matches the grid row position.
                foreach (var item in Collection.DataStore)
                {
                    // Validate item
                    index++;
                    if (item is not NewToolbarGroup i || i.Id != group.Id)
                        continue;
                    Collection.ScrollToRow(index);
                    Collection.SelectRow(index);
                    break;
                }
                return true;
            });
        }

        /// <summary>
        /// Called from the constructor after DataContext is set, because it reads Model. The
        /// hot-reload attribute also names it. The row height is fixed at 105 on Windows and 95
        /// elsewhere.
        /// </summary>
        public void InitializeComponent()
        {
            Collection = new FlexiGridView<NewToolbarGroup>(Model, GetContextMenuItems)
            {
                Border = BorderType.None,
                RowHeight = Rhino.Runtime.HostUtils.RunningOnWindows ? 105 : 95 // Never let the list grow or shrink.
            };
            Collection.CellClick += SelectCell;
            Collection.CellDoubleClick += delegate (object _, GridCellMouseEventArgs e)
            {
                if (e.Buttons != MouseButtons.Primary) return;
                EditSelectedGroup();
            };

            Collection.BindDataContext(c => c.DataStore, Model.ItemsBinding, Eto.Forms.DualBindingMode.TwoWay);

            Content = Collection;
        }

        /// <summary>
        /// Cut, copy and paste come first, then new, edit and delete. Edit needs a selected group.
        /// New needs a writable model. Delete needs both.
        /// </summary>
        public IEnumerable<ToolbarCommand> GetContextMenuItems()
        {
            var newGroup = new ToolbarCommand(NewGroupText, AsResult(AddNewGroup), GetShortcut(Eto.Forms.Keys.N));
            var editGroup = new ToolbarCommand(EditSelectedText, AsResult(EditSelectedGroup), GetShortcut(Eto.Forms.Keys.E));
            var deleteGroup = new ToolbarCommand(DeleteSelectedText, AsResult(DeleteSelectedGroup), GetShortcut(Eto.Forms.Keys.Delete));
            newGroup.EnabledWhen = () => !Model.IsReadOnly;
            editGroup.EnabledWhen = () => Collection?.SelectedItem is NewToolbarGroup;
            deleteGroup.EnabledWhen = () => !Model.IsReadOnly && Collection?.SelectedItem is NewToolbarGroup;
            var items = ToolbarCommand.CutCopyPaste(Model.Parent.Instance);
            items.Add(newGroup);
            items.Add(editGroup);
            items.Add(deleteGroup);
            return items;
        }

        /// <summary>
        /// Always reports Success, whether or not the action changed anything.
        /// </summary>
        private static Func<Result> AsResult(Action action) => () => { action?.Invoke(); return Result.Success; };

        /// <summary>
        /// When the accessibility setting hides cascade shortcuts, commands get Keys.None instead.
        /// </summary>
        private static Eto.Forms.Keys GetShortcut(Eto.Forms.Keys shortcut)
        {
            if (TS.Accessibility.ShowCascadeMenuShortcuts == false)
                return Eto.Forms.Keys.None;
            return shortcut;
        }

        private void SelectCell(object _, GridCellMouseEventArgs e) => Collection?.SelectRow(e.Row);

        /// <summary>
        /// Enter edits the selection and is marked handled, but the base handler still runs.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyData == Eto.Forms.Keys.Enter && Collection?.SelectedItem != null)
            {
                EditSelectedGroup();
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
    }
}
