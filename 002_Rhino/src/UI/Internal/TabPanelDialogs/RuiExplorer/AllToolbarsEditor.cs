/*
 * Shows the toolbars of the current RUI file in a grid, using the same pattern as the groups page:
 * two-way binding to the view model's Items, a refresh by raising Current after each change, and
 * an undo/redo reload. It differs in several ways. A new toolbar is built with
 * NewToolBar.CreateNewKit before the undoable action. Delete removes the toolbar from its direct
 * parent. Edit picks the target page from whichever explorer page is current. The delete command
 * borrows its text and shortcut from the explorer's Delete command, and the most-recently-used
 * toolbar cannot be deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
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
    internal sealed class AllToolbarsEditor : Panel, IExplorerPage
    {
        public const string PageID = "all-toolbars";

        public string Name => Localization.LocalizeString("All Toolbars", 4729);
        public static string NewToolbarText { get; } = Localization.LocalizeString("New Toolbar", 4730);

        private static string EditSelectedText { get; } = Localization.LocalizeString("Edit Selected", 4731);

        public Eto.Forms.Control GetSearchHighlightControl() => this.Parent;

        /// <summary>
        /// Read through ToolbarSettings.Instance on every access.
        /// </summary>
        private static IToolbarSettings TS => ToolbarSettings.Instance;

        public IExplorerModel Context => DataContext as IExplorerModel;

        public AllToolbarsViewModel Model => DataContext as AllToolbarsViewModel;

        public FlexiGridView<NewToolBar> Collection { get; private set; }

        public AllToolbarsEditor(RuiExplorerViewModel model)
        {
            DataContext = new AllToolbarsViewModel(model);
            // Registers this editor as the target, so the static ReloadCollection gets it back.
            EventQueue.GlobalInstance.Listen("undoredo", this, ReloadCollection);

            InitializeComponent();
        }

        /// <summary>
        /// The explorer's selected id wins over the old row index; an index outside the refreshed
        /// list selects nothing, but the grid is still focused.
        /// </summary>
        private static void ReloadCollection(AllToolbarsEditor editor)
        {
            if (editor.Collection is null) return;
            // Hidden pages are not reloaded.
            if (!editor.Model.Visible) return;

            // Taken before raising Current, which clears and refills Items.
            var row = editor.Collection.SelectedRow;
            editor.Model.RaisePropertyChanged(nameof(editor.Model.Current));

            var index = editor.RowOf(editor.Model.Parent.Instance.UIState.Info.Selected.Id);
            if (index < 0) index = row;
            var count = editor.Collection.DataStore?.Count() ?? 0;
            if (index >= 0 && index < count)
            {
                editor.Collection.SelectRow(index);
                editor.Collection.ScrollToRow(index);
            }
            editor.Collection.Focus();
        }

        /// <summary>
        /// Linear scan over DataStore; placeholder entries take a position but never match;
        /// Guid.Empty or no store returns -1.
        /// </summary>
        private int RowOf(Guid id)
        {
            if (id == Guid.Empty || Collection?.DataStore == null) return -1;
            var index = 0;
            foreach (var x in Collection.DataStore)
            {
                if (x is NewToolBar g && g.Id == id)
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Current may be a group when this page is reached from the groups page, so only a RuiFile
        /// ancestor is required here.
        /// </summary>
        private void EditSelectedToolbar()
        {
            // Current is a group if selected from all groups
            // regular default if not
            if (!Model.Current.TryGetParent<RuiFile>(out var _))
                return;

            Model.ObtainUserPermissionToEdit(this);

            // Example: from this page ("all-toolbars") the target is "toolbar"; from a "group"
            // page it is "group-toolbar"; any other or null page id gives an empty string and no
            // navigation.
            var id = Model.Parent.CurrentPageItem?.Id switch
            {
                PageID => "toolbar",
                "group" => "group-toolbar",
                _ => string.Empty
            };
            if (string.IsNullOrEmpty(id))
                return;
            Model.Parent.SetCurrent(Collection?.SelectedItem as NewToolBar, id);
        }

        private void DeleteSelectedToolbar()
        {
            // Placeholder rows and toolbars without a RuiFile ancestor fail here.
            if (Collection?.SelectedItem is not NewToolBar data ||
                !data.TryGetParent<RuiFile>(out _)) return;

            // Guard incase current page became readonly
            if (!Model.ObtainUserPermissionToEdit(this))
                return;

            // Removal goes through the toolbar's direct Parent, which can be a group rather than
            // the file.
            UIInstance.State.PerformUndoableAction(() => data.Parent.TryRemove(data));
            // Refesh page to show new toolbar count
            Model.RaisePropertyChanged(nameof(Model.Current));
        }

        private void AddNewToolbar()
        {
            var group = Model.Current;

            // Guard against possible context file swap
            if (group is not RuiFile file)
                return;

            // List doesn't exist; can't be modified
            if (Collection is null)
                return;

            // Guard incase current page became readonly
            if (!Model.ObtainUserPermissionToEdit(this))
                return;

            // Built before the action so its Id is known for the selection loop below.
            var toolbar = NewToolBar.CreateNewKit(file);
            UIInstance.State.PerformUndoableAction(() => file.TryAdd(toolbar));
            // Refesh page to show new toolbar count
            Model.RaisePropertyChanged(nameof(Model.Current));
            // The refresh and loop run whether or not TryAdd succeeded; if the toolbar was not
            // added, no row matches and nothing is selected.
            var index = -1;
            foreach (var item in Collection.DataStore)
            {
                // Validate item
                index++;
                if (item is not NewToolBar i || i.Id != toolbar.Id)
                    continue;
                Collection.ScrollToRow(index);
                Collection.SelectRow(index);
                break;
            }
        }

        /// <summary>
        /// Row height is fixed at 88 on Windows and 68 elsewhere.
        /// </summary>
        public void InitializeComponent()
        {
            Collection = new FlexiGridView<NewToolBar>(Model, GetContextMenuItems, InteractivityOptions.Nothing)
            {
                RowHeight = Rhino.Runtime.HostUtils.RunningOnWindows ? 88 : 68, // Never let the list grow or shrink.
                Border = BorderType.None
            };
            Collection.CellClick += SelectCell;
            Collection.CellDoubleClick += delegate (object _, GridCellMouseEventArgs e)
            {
                if (e.Buttons != MouseButtons.Primary) return;
                EditSelectedToolbar();
            };
            Collection.BindDataContext(c => c.DataStore, Model.ItemsBinding, Eto.Forms.DualBindingMode.TwoWay);

            Content = Collection;
        }

        public IEnumerable<ToolbarCommand> GetContextMenuItems()
        {
            var newToolbar = new ToolbarCommand(NewToolbarText, AsResult(AddNewToolbar), GetShortcut(Eto.Forms.Keys.N));
            var editToolbar = new ToolbarCommand(EditSelectedText, AsResult(EditSelectedToolbar), GetShortcut(Eto.Forms.Keys.E));
            // Only the menu text and shortcut of the explorer's Delete command are kept; its
            // action is replaced, and its shortcut still passes through GetShortcut.
            var deleteToolbar = Model.Parent.Instance.Commands.Delete();
            deleteToolbar = new ToolbarCommand(deleteToolbar.MenuText, AsResult(DeleteSelectedToolbar), GetShortcut(deleteToolbar.Shortcut));
            newToolbar.EnabledWhen = NewToolbarEnabled;
            editToolbar.EnabledWhen = EditToolbarEnabled;
            deleteToolbar.EnabledWhen = DeleteToolbarEnabled;
            var items = ToolbarCommand.CutCopyPaste(Model.Parent.Instance);
            items.Add(newToolbar);
            items.Add(editToolbar);
            items.Add(deleteToolbar);
            return items;
        }

        private static Eto.Forms.Keys GetShortcut(Eto.Forms.Keys shortcut) =>
            TS.Accessibility.ShowCascadeMenuShortcuts == false
                ? Eto.Forms.Keys.None
                : shortcut;

        private static Func<Result> AsResult(Action action) => () => { action?.Invoke(); return Result.Success; };

        /// <summary>
        /// Requires a writable model and a selected toolbar that is not the most-recently-used one.
        /// </summary>
        private bool DeleteToolbarEnabled()
        {
            if (Model.IsReadOnly)
                return false;
            if (Collection?.SelectedItem is not NewToolBar selected)
                return false;
            if (selected.Id == NewToolBar.MostRecentlyUsedId)
                return false;
            return true;
        }

        private bool EditToolbarEnabled() => Collection?.SelectedItem is NewToolBar;

        private bool NewToolbarEnabled()
        {
            if (Model.IsReadOnly)
                return false;
            return true;
        }

        private void SelectCell(object _, GridCellMouseEventArgs e) => Collection?.SelectRow(e.Row);

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // EditToolbarEnabled makes Enter ignore placeholder rows, passing the key on
            // unhandled.
            if (e.KeyData == Keys.Enter && EditToolbarEnabled())
            {
                EditSelectedToolbar();
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
    }
}
