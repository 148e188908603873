/*
 * Shows every loaded RUI file as one row of a borderless, single-column grid and lets the user
 * open that file's toolbars or toolbar groups in the parent explorer. The grid's data context is
 * an OverviewViewModel that wraps the RuiExplorerViewModel passed in. Rows come from its
 * ItemsBinding, and each row is drawn by the nested RuiCell, which gets the parent model and the
 * same context-menu factory the grid uses. Selecting a row pushes its file into the instance's UI
 * state, and the edit commands call SetCurrent on the parent model with a page key such as
 * all-toolbars or groups. Relinking, removal and auto-save recovery replace entries in the global
 * RuiCache; relink and removal run inside undoable actions.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.PlugIns;
using Rhino.UI.Internal.Queues;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Result = Rhino.Commands.Result;
using Command = Eto.Forms.Command;
using IO = Rhino.UI.Internal.TabPanels.IO;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
    /// <summary>
    /// Lists all RUI files and lets the user open their toolbars and toolbar groups.
    /// </summary>
    [Eto.HotReload("InitializeComponent")]
    sealed class OverviewEditor : GridView, IExplorerPage
    {
        public const string PageID = "overview";
        public string Name => Localization.LocalizeString("All RUI Files", 5373);
        /// <summary>
        /// Shortcut to the shared toolbar settings singleton. It is read for menu shortcut
        /// visibility and for the diagnostic label colors.
        /// </summary>
        private static IToolbarSettings TS => ToolbarSettings.Instance;

        public Control GetSearchHighlightControl()
        {
            // Search highlighting is drawn around the containing control rather than around the
            // grid itself.
            return Parent;
        }

        /// <summary>
        /// Typed view of the data context. It is null if DataContext is ever replaced by something
        /// else, so the members below rely on the constructor's value staying in place.
        /// </summary>
        private OverviewViewModel Model
        {
            get
            {
                return DataContext as OverviewViewModel;
            }
        }

        /// <inheritdoc />
        public IExplorerModel Context
        {
            get
            {
                // Returns the same data context through the explorer interface, or null if it does
                // not implement IExplorerModel.
                return DataContext as IExplorerModel;
            }
        }
        

        /// <summary>
        /// The data context must be set before InitializeComponent, because that method reads
        /// Model.Parent and Model.ItemsBinding and would otherwise dereference a null Model.
        /// </summary>
        public OverviewEditor(RuiExplorerViewModel model)
        {
            var ruiDataContext = new OverviewViewModel(model);
            DataContext = ruiDataContext;
            Border = BorderType.None;
            InitializeComponent();
        }

        /// <summary>
        /// Has the event-handler signature used by the double-click path; both arguments are
        /// ignored and the current SelectedItem is used.
        /// </summary>
        private void EditSelectedRuiFile(object a, EventArgs _)
        {
            EditRuiFile(SelectedItem as RuiDataContext);
        }

        private void EditRuiFile(RuiDataContext? context)
        {
            // With no RuiDataContext given, the null-conditional passes a null file straight
            // through to SetCurrent.
            Model.Parent.SetCurrent(context?.File, "all-toolbars");
        }

        /// <summary>
        /// Sets up a headerless, single-selection grid with one expanding column of RuiCell rows
        /// bound to the model's items, then attaches the context menu and the click handlers. Rows
        /// are 130 high on Windows and 120 elsewhere. The HotReload attribute on the class names
        /// this method.
        /// </summary>
        public void InitializeComponent()
        {
            RowHeight = IO.Current.OS == OS.Windows ? 130 : 120;

            ShowHeader = false;
            AllowColumnReordering = false;
            AllowEmptySelection = true;
            AllowMultipleSelection = false;
            AllowDrop = false;
            GridLines = GridLines.None;
            Columns.Add(new GridColumn
            {
                DataCell = new RuiCell(Model.Parent, GetContextMenuItems),
                Resizable = false,
                Editable = false,
                Expand = true
            });
            this.BindDataContext(c => c.DataStore, Model.ItemsBinding);

            ContextMenu = GetContextMenuItems().CreateContextMenu();

            CellClick += SelectClickedRow;
            CellDoubleClick += DoubleClick;
        }

        /// <summary>
        /// Called after operations that change the cache or file permissions, so the rows reflect
        /// the new state.
        /// </summary>
        void ReloadGrid()
        {
            // Triggers a gridview reload.
            Model.RaisePropertyChanged(nameof(Model.Current));

            // This is needed to make the reload work properly
            Invalidate(true);
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            // When the selection is cleared, the UI-state selection is cleared too. A
            // RuiDataContext selection stores its file and refreshes the breadcrumbs. An item of
            // any other type returns without touching state.
            base.OnSelectionChanged(e);
            if (SelectedItem is null)
            {
                // The cast selects the IToolbarNode overload of SetSelected for the null argument.
                Model.Parent.Instance.UIState.SetSelected((IToolbarNode)null);
            }

            if (SelectedItem is not RuiDataContext vm)
                return;
            Model.Parent.Instance.UIState.SetSelected(vm.File);
            Navigation.UpdateBreadCrumbs(this);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the view model together with the grid. Model is null-checked because the
            // data context may no longer be the OverviewViewModel.
            if (disposing)
            {
                Model?.Dispose();
            }

            base.Dispose(disposing);
        }

        private void DoubleClick(object sender, GridCellMouseEventArgs e)
        {
            // Only primary-button double clicks open the file's toolbars; double clicks with other
            // buttons are ignored.
            if (e.Buttons != MouseButtons.Primary)
                return;
            EditSelectedRuiFile(sender, EventArgs.Empty);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Pre-selects the first row when the global cache holds at least one file, so the list
            // opens with a file selected.
            if (RuiCache.GlobalInstance.Files.Count <= 0)
                return;

            SelectedRow = 0;
        }

        /// <summary>
        /// Owner window for dialogs: the grid's own window, else the main window for the instance's
        /// document, else the application's main window.
        /// </summary>
        private Window ParentOrMainWindow => ParentWindow ?? RhinoEtoApp.MainWindowForDocument(Model.Parent.Instance.Doc) ?? RhinoEtoApp.MainWindow;

        private void SelectClickedRow(object sender, GridCellMouseEventArgs e)
        {
            // A negative row index means the click hit no data row, so the selection is left
            // unchanged.
            if (e.Row < 0)
            {
                return;
            }

            this.SelectRow(e.Row);
        }

        /// <summary>
        /// Builds the command list shared by the grid's context menu and each cell's menu; every
        /// call creates new command objects. The EnabledWhen and VisibleWhen lambdas read
        /// SelectedItem when they are evaluated, so they follow the current selection rather than
        /// the one at build time. The order is edit toolbars, edit groups, separator, grant
        /// permission, separator, view file.
        /// </summary>
        public IEnumerable<ToolbarCommand> GetContextMenuItems()
        {
            // AsResult wraps the void edit action so it fits the Func<Result> that ToolbarCommand
            // takes.
            var edit_file_toolbars = new ToolbarCommand(Localization.LocalizeString("Edit Toolbars", 5378),
                AsResult(EditSelectedRuiToolbars),
            GetShortcut(Keys.T));
            edit_file_toolbars.EnabledWhen = () => SelectedItem != null;

            var edit_file_groups = new ToolbarCommand(Localization.LocalizeString("Edit Toolbar Groups", 5406),
                AsResult(EditSelectedRuiGroups),
            GetShortcut(Keys.G));
            edit_file_groups.EnabledWhen = () => SelectedItem != null;

            // This command is only visible while the selected file lacks modify permission.
            var permission = Permission();

            // The caption names the platform's file browser; an unrecognised OS value gets a
            // generic caption.
            var open_in_explorer = new ToolbarCommand(
                IO.Current.OS switch
                {
                
                    OS.Windows =>  Localization.LocalizeString("View file in explorer", 4798),
                    OS.OSX => Localization.LocalizeString("View file in finder", 4799),
                    OS.Linux =>  Localization.LocalizeString("View file in file system", 4800),
                    _ =>  Localization.LocalizeString("View", 4801),
                    },
                OpenFolderAndSelectFile,
            GetShortcut(Keys.V));
            open_in_explorer.EnabledWhen = () => SelectedItem != null;

            var additional = new List<ToolbarCommand>
            {
                edit_file_toolbars,
                edit_file_groups,
                new ToolbarCommand.SeparatorCommand(),
                permission,
                new ToolbarCommand.SeparatorCommand(),
                open_in_explorer
            };

            // The list is passed by ref, but the method only inserts into the existing list and
            // never replaces it.
            TelteRaMenu(ref additional);

            return additional;
        }

        private void TelteRaMenu(ref List<ToolbarCommand> commands)
        {
            // The two extra commands are added only when RhinoApp reports this special user login;
            // for everyone else the list is returned unchanged.
            if (!RhinoApp.IsLoggedInAsTelteRaUser)
                return;

            var open_in_app = new ToolbarCommand(
        Localization.LocalizeString("Open file in default app (TelteRa Only)", 4802),
                OpenFileInApp,
            GetShortcut(Keys.F));
            open_in_app.EnabledWhen = () => SelectedItem != null;
       
            var relink = new ToolbarCommand(Localization.LocalizeString("Re-link file (TelteRa Only)", 4803),
                RelinkThing,
            GetShortcut(Keys.L));
            relink.EnabledWhen = () => SelectedItem != null;

            // Inserting each item at index 0 in reverse order leaves open, relink and a separator
            // at the top, ahead of the standard items.
            commands.Insert(0, new ToolbarCommand.SeparatorCommand());
            commands.Insert(0, relink);
            commands.Insert(0, open_in_app);
        }

        private void EditSelectedRuiToolbars()
        {
            if (SelectedItem is not RuiDataContext vm)
                return;
            // Asks for edit permission first. The switch to the all-toolbars page then happens
            // without checking any outcome of that request.
            Model.ObtainUserPermissionToEdit(this);
            Model.Parent.SetCurrent(vm.File, "all-toolbars");
        }

        private void EditSelectedRuiGroups()
        {
            if (SelectedItem is not RuiDataContext vm)
                return;
            // Same flow as EditSelectedRuiToolbars, but opens the groups page.
            Model.ObtainUserPermissionToEdit(this);
            Model.Parent.SetCurrent(vm.File, "groups");
        }
        /// <summary>
        /// Adapts an Action to the Func&lt;Result&gt; shape. It returns Success even when the
        /// action is null, because the null-conditional call simply skips it.
        /// </summary>
        private static Func<Result> AsResult(Action action)
        {
            return () =>
            {
                action?.Invoke();
                return Result.Success;
            };
        }

        private ToolbarCommand Permission()
        {
            // Grant Permission: requests permission for only the selected file, then reloads the
            // grid so the row and this command's visibility refresh. Returns Failure when no file
            // row is selected.
            var ret = new ToolbarCommand(Localization.LocalizeString("Grant Permission", 5331),
                new Func<Result>(() =>
                {
                    if (SelectedItem is not RuiDataContext vm)
                        return Result.Failure;
                    AssembledSerialization.ObtainUserPermissionToEdit(ParentWindow, new[] { vm.File });
                    ReloadGrid();
                    return Result.Success;
                }));
            ret.VisibleWhen = () =>
            {
                if (SelectedItem is not RuiDataContext vm)
                    return false;
                return !vm.File.HasUserPermissionToModify;
            };
            return ret;
        }

        private static Keys GetShortcut(Keys shortcut)
        {
            // Menu accelerators are assigned only when the accessibility setting asks for
            // cascade-menu shortcuts; otherwise Keys.None is returned.
            return TS.Accessibility.ShowCascadeMenuShortcuts ? shortcut : Keys.None;
        }

        /// <summary>
        /// Wraps a value in double quotes using the Windows command-line convention. Runs of
        /// backslashes are kept as they are unless they precede a quote or the closing quote, and
        /// each embedded quote gets one escaping backslash. For example, C:\a b\ becomes "C:\a b\\"
        /// and a\"b becomes "a\\\"b".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            var builder = new StringBuilder("\"");
            int backslashes = 0;
            foreach (var ch in value)
            {
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }
                // Pending backslashes are written once each, or doubled plus one before a quote so
                // that the quote stays literal.
                builder.Append('\\', ch == '"' ? backslashes * 2 + 1 : backslashes);
                builder.Append(ch);
                backslashes = 0;
            }
            // Trailing backslashes are doubled so they do not escape the closing quote.
            builder.Append('\\', backslashes * 2);
            builder.Append('"');
            return builder.ToString();
        }

        /// <summary>
        /// Reveals the selected file in the platform file browser: explorer.exe /select on Windows,
        /// open -R on macOS, and on other systems the path itself is shell-executed with no
        /// arguments. Returns Failure when no file row is selected or the file is not on disk.
        /// </summary>
        private Result OpenFolderAndSelectFile()
        {
            if (SelectedItem is not RuiDataContext vm)
                return Result.Failure;

            if (!File.Exists(vm.File.FilePath))
                return Result.Failure;

            var path = vm.File.FilePath;
            var exe = IO.Current.OS == OS.Windows ? "explorer.exe" : IO.Current.OS == OS.OSX ? "open" : path;
            var args = IO.Current.OS == OS.Windows ? $"/select,{QuoteArgument(path)}" : IO.Current.OS == OS.OSX ? $"-R {QuoteArgument(path)}" : "";

            // Values are always double quoted
            Process.Start(new ProcessStartInfo(exe) { UseShellExecute = true, Arguments = args });

            return Result.Success;
        }

        /// <summary>
        /// Opens the selected file with its associated application through shell execution, using
        /// open on macOS. Any exception from starting the process is swallowed, and Success is
        /// returned.
        /// </summary>
        private Result OpenFileInApp()
        {
            if (SelectedItem is not RuiDataContext vm)
                return Result.Failure;

            if(!File.Exists(vm.File.FilePath))
                return Result.Failure;

            var path = vm.File.FilePath;

            var exe = IO.Current.OS == OS.Windows ? path : IO.Current.OS == OS.OSX ? "open" : path;
            var args = IO.Current.OS == OS.OSX ? QuoteArgument(path) : "";

            // Values are always double quoted
            try
            {
                var p = Process.Start(new ProcessStartInfo(exe) { UseShellExecute = true, Arguments = args });
                if (p != null)
                {
                    _ = p.ExitCode;
                }
            }
            catch
            {

            }
            return Result.Success;
        }

        #region Flok

        /// <summary>
        /// Builds an Eto command that takes the RuiDataContext from its CommandParameter. It
        /// removes that file from the global cache inside an undoable action, then reloads the
        /// grid. Rows whose file has no path are skipped.
        /// </summary>
        private Command RemoveFile()
        {
            return new Command((sender, _) =>
            {
                if (sender is not Command { } command)
                    return;

                object parameter = command.CommandParameter;
                if (parameter is not RuiDataContext vm)
                    return;

                if (string.IsNullOrEmpty(vm.File.FilePath))
                    return;

                UIInstance.State.PerformUndoableAction(() =>
                {
                    return RuiCache.GlobalInstance.TryRemoveRuiFile(vm.File);
                });
                ReloadGrid();
            });
        }

        /// <summary>
        /// Lets the user pick a replacement RUI file for the selected row. Cancelling the dialog
        /// returns Cancel. Otherwise the swap runs as one undoable action that returns false at the
        /// first failing step: deserializing the chosen file, removing the old entry, then adding
        /// the new one. Success is returned whatever that action's outcome.
        /// </summary>
        private Result RelinkThing()
        {
            object item = SelectedItem;
            if (item is not RuiDataContext vm)
                return Result.Failure;

            var fileDialog = new RuiOpenDialog { Title = Localization.LocalizeString("Re-link RUI", 4807) };
            if (!fileDialog.Show(ParentOrMainWindow))
                return Result.Cancel;

            UIInstance.State.PerformUndoableAction(() =>
            {
                if (AssembledSerialization.TryDeserialize(fileDialog.FileName, out RuiFile file).IsFailure)
                    return false;

                _ = Model.Parent.Instance.DocumentSerialNumber;
                if (!RuiCache.GlobalInstance.TryRemoveRuiFile(vm.File, false))
                    return false;
                if (!RuiCache.GlobalInstance.TryAddRuiFile(file))
                    return false;

                // If an old-code RUI record is registered under the old path, it is pointed at the
                // new path, re-keyed in FileNames, synced with the new file, and a Reload event is
                // raised.
                if (OldCodeExtensions.TryGetOldRuiByPath(vm.File.FilePath, out var oldRui))
                {
                    var newPath = file.FilePath;
                    var oldPath = vm.File.FilePath;
                    oldRui.Source = file.FilePath;
                    // Keys in FileNames are lower-cased paths, so lookups there ignore path case.
                    RuiIo.RuiFile.FileNames.Remove(oldPath.ToLowerInvariant());
                    RuiIo.RuiFile.FileNames.Add(newPath.ToLowerInvariant(), oldRui);
                    OldCodeExtensions.SyncRuiFile(file);

                    EventQueue.GlobalInstance.Invoke("Reload");
                }

                // Relink is raised whether or not an old-code record was found.
                EventQueue.GlobalInstance.Invoke("Relink");

                return true;
            });
            return Result.Success;
        }

        /// <summary>
        /// Builds the control for each grid row: title, full source path, short path, buttons for
        /// toolbars, groups and auto-save, locale flags, and diagnostic labels, all bound to the
        /// row's RuiDataContext.
        /// </summary>
        private class RuiCell : CustomCell
        {
            private RuiExplorerViewModel ParentModel { get; }
            private Func<IEnumerable<ToolbarCommand>> MenuCreation { get; }

            public RuiCell(RuiExplorerViewModel parentModel, Func<IEnumerable<ToolbarCommand>> menuCreation)
            {
                ParentModel = parentModel;
                MenuCreation = menuCreation;
            }
            /// <summary>
            /// Builds the layout once per created cell. Row data arrives later, when
            /// OnConfigureCell sets the DataContext, and the bindings then follow it.
            /// </summary>
            protected override Control OnCreateCell(CellEventArgs args)
            {
                // The title font is 15 on macOS and 12 elsewhere.
                int title_size = Rhino.Runtime.HostUtils.RunningOnOSX ? 15 : 12;
                var title = new Label
                    { Font = ToolbarStyles.Font(title_size, FontStyle.Bold) };
                title.BindDataContext(l => l.Text, (RuiDataContext vm) => vm.Name);
                var path = new Label { TextAlignment = TextAlignment.Left };
                path.BindDataContext(l => l.Text, (RuiDataContext vm) => vm.Source);
                var short_path = new Label { TextAlignment = TextAlignment.Left };
                short_path.BindDataContext(l => l.Text, (RuiDataContext vm) => vm.ShortPath);
                // The IDs let OnConfigureCell find these buttons and write the counts into their
                // captions.
                var toolbars = new Button { ID = "toolbars" };
                toolbars.Click += (s, _) =>
                {
                    // Each button reads the row from its own DataContext, so a reused cell acts on
                    // whichever row it currently shows.
                    if (s is not Button { DataContext: RuiDataContext vm })
                        return;
                    ParentModel.SetCurrent(vm.File, "all-toolbars");
                };
                var groups = new Button { ID = "groups" };
                groups.Click += (s, _) =>
                {
                    if (s is not Button { DataContext: RuiDataContext vm })
                        return;
                    ParentModel.SetCurrent(vm.File, "groups");
                };

                var auto_save = new Button
                {
                    Text = Localization.LocalizeString("Auto save found", 5507),
                    TextColor = Colors.OrangeRed,
                    ToolTip = Localization.LocalizeString("An auto save file was found", 5508)
                };
                // The auto-save button is visible only when the row has a non-empty auto-save
                // path.
                auto_save.BindDataContext(b => b.Visible, Binding.Property((RuiDataContext vm) => !string.IsNullOrEmpty(vm.AutoSavePath)), DualBindingMode.TwoWay, false, false);
                auto_save.Click += HandleAutosave;


                var overview = new DynamicLayout { Padding = 8 };
                overview.BeginVertical(padding: 8, spacing: new Size(4,6), xscale: true, yscale: true);
                overview.AddSeparateRow(title, null, GetFlags());
                overview.AddSeparateRow(path);
                overview.AddSeparateRow(short_path);
                overview.AddSeparateRow(spacing: new Size(8, 0), xscale: true, yscale: false, controls: new Control[] { toolbars, groups, auto_save, null, GetDiagnostics() });
                overview.EndVertical();

                var panel = new Panel();
                // The panel content depends on the row's Guid. A non-empty, parseable GUID shows
                // the overview layout; anything else shows the placeholder built by Convert. The
                // same overview instance is returned every time.
                var binding = panel.BindDataContext(p => p.Content, Binding.Property((RuiDataContext vm) => vm.Guid).Convert(i => Convert(i, overview)));
                binding.Changed += (_,_) =>
                {
                    panel.Cursor = panel.Content is Label ? Cursors.Default : Cursors.Pointer;
                };

                panel.DataContextChanged += (s, e) =>
                {
                    // Re-evaluates the content binding each time the cell is pointed at another
                    // row.
                    binding.Update();
                };
                // Each cell builds its own menu from the shared factory.
                panel.ContextMenu = MenuCreation().CreateContextMenu();

                return panel;
            }

            /// <summary>
            /// Recovery flow: requires both a file path and an auto-save path, asks the user, loads
            /// the auto-save as a RuiFile, copies in the original path and name, recovers the file
            /// on disk through TryRecoverAutosave, then replaces the cache entry. Each failure
            /// stops with a message box.
            /// </summary>
            private void HandleAutosave(object sender, EventArgs e)
            {
                if (sender is not Button button)
                    return;

                if(button.DataContext is not RuiDataContext vm)
                    return;

                if (string.IsNullOrEmpty(vm.File.FilePath))
                    return;

                if (string.IsNullOrEmpty(vm.AutoSavePath))
                    return;

                // The message boxes are owned by the window that RuiExplorerDialog.OpenAt returns
                // for this instance.
                var owner = RuiExplorerDialog.OpenAt(ParentModel.Instance);
                var result = MessageBox.Show(owner, Localization.LocalizeString("An auto save file was found that is newer than this file. Would you like to load this auto save file?", 5509), Localization.LocalizeString("Auto save found", 5510), MessageBoxButtons.YesNo, MessageBoxType.Question, MessageBoxDefaultButton.Yes);
                if (result != DialogResult.Yes)
                    return;

                if (!AssembledSerialization.TryDeserialize(vm.AutoSavePath, out RuiFile file).IsSuccess)
                {
                    MessageBox.Show(owner, Localization.LocalizeString("The auto save file could not be loaded. Your file has not been changed.", 5511), Localization.LocalizeString("Auto save found", 5512), MessageBoxButtons.OK, MessageBoxType.Error);
                    return;
                }

                // The loaded auto-save takes over the original file's path and name, so the new
                // cache entry stands for the same file.
                file.FilePath = vm.File.FilePath;
                file.Name = vm.File.Name;

                if (!RuiFileSerializer.TryRecoverAutosave(vm.File.Id, vm.File.FilePath))
                {
                    MessageBox.Show(owner, Localization.LocalizeString("The auto save could not be recovered. Your file has not been changed.", 5513), Localization.LocalizeString("Auto save found", 5514), MessageBoxButtons.OK, MessageBoxType.Error);
                    return;
                }

                // The removal result is not checked here; the add below decides whether the
                // recovered file reaches the cache.
                RuiCache.GlobalInstance.TryRemoveRuiFile(vm.File, false);
                if (!RuiCache.GlobalInstance.TryAddRuiFile(file))
                {
                    // Puts the previous entry back so the cache still holds the file while the
                    // user is told to restart.
                    RuiCache.GlobalInstance.TryAddRuiFile(vm.File);
                    MessageBox.Show(owner, Localization.LocalizeString("The file was recovered on disk but could not be reloaded. Restart Rhino to load it.", 5515), Localization.LocalizeString("Auto save found", 5516), MessageBoxButtons.OK, MessageBoxType.Warning);
                    return;
                }
            }
            /// <summary>
            /// Returns the given layout for a non-empty GUID. Otherwise it returns a disabled,
            /// centered Nothing found label followed by an empty row. When the current page has a
            /// search string, a Try changing your filter hint is inserted as the second row.
            /// </summary>
            Control Convert(string id, Control otherwise)
            {
                if(Guid.TryParse(id, out var guid) && guid != Guid.Empty)
                    return otherwise;
                var rows = new List<TableRow>
                {
                    new
                    (
                    [
                        new Label
                        {
                            Text = Localization.LocalizeString("Nothing found", 4808),
                            TextAlignment = TextAlignment.Center,
                            Enabled = false
                        }
                    ]),
                    new ()
                };
                if (!string.IsNullOrEmpty(ParentModel?.CurrentPage?.Context?.SearchString))
                    rows.Insert(1,
                        new Label
                        {
                            Text = Localization.LocalizeString("Try changing your filter", 4812),
                            TextAlignment = TextAlignment.Center,
                            Enabled = false
                        });
                return new TableLayout(rows);
            }

            /// <summary>
            /// Creates one label per locale from GetLocales, 24 wide and IDed by the locale's
            /// integer value. Text color and tooltip are bound to the row's Locales. A locale the
            /// file contains uses the normal text color and the locale's name; any other locale
            /// uses the disabled color at 0.6 alpha and a does-not-contain tooltip.
            /// </summary>
            Label[] GetFlagLabels()
            {
                var locales = LocaleExtensions.GetLocales();
                Label[] labels = new Label[locales.Count()];
                int index = 0;
                foreach(var locale in locales)
                {
                     var label = new Label { ID = ((int)locale).ToString(), Width = 24, Text = locale.GetFlag() };
                     label.BindDataContext(l => l.TextColor, Binding.Property((RuiDataContext vm) => vm.Locales)
                            .Convert(l => l.Contains(locale) ? ToolbarSettings.Instance.Style.Text : ToolbarStyleSettings.WithAlpha(ToolbarSettings.Instance.Style.DisabledText, 0.6f)));
                     label.BindDataContext(l => l.ToolTip, Binding.Property((RuiDataContext vm) => vm.Locales).Convert(l => l.Contains(locale) ? locale.ToUsefulString() : string.Format(Localization.LocalizeString("RUI does not contain any {0}", 4809), locale.ToUsefulString())).Cast<string>());
                    labels[index++] = label;
                }
                return labels;
            }

            Control GetFlags()
            {
                // The scaling space placed before the flags pushes them to the right edge of the
                // title row.
                var c = new DynamicLayout();
                c.BeginHorizontal(true);
                c.AddSpace();
                foreach(var label in GetFlagLabels())
                {
                    c.Add(label, false, true);
                }
                c.EndHorizontal();
                return c;
            }

            Control GetDiagnostics()
            {
                // Small, dimmed, right-aligned labels for the version and the GUID. Only version
                // and guid are added to the layout below.
                var version = new Label { TextColor = OverviewEditor.TS.Style.DisabledText, Font = ToolbarStyles.Font(8, FontStyle.None), TextAlignment = TextAlignment.Right };
                version.BindDataContext(l => l.Text, (RuiDataContext vm) => vm.Version);
                var serial = new Label { TextColor = OverviewEditor.TS.Style.DisabledText, Font = ToolbarStyles.Font(8, FontStyle.None), TextAlignment = TextAlignment.Right };
                serial.BindDataContext(l => l.Text, (RuiDataContext vm) => vm.IsDefault);
                var guid = new Label { TextColor = OverviewEditor.TS.Style.DisabledText, Font = ToolbarStyles.Font(8, FontStyle.None), TextAlignment = TextAlignment.Right };
                guid.BindDataContext(l => l.Text, (RuiDataContext vm) => vm.Guid);
                guid.MouseDoubleClick += (s, e) =>
                {
                    // Double-clicking the GUID copies its text to the clipboard.
                    Clipboard.Instance.Text = guid.Text;
                };

                var l = new DynamicLayout { Spacing = new Size(4, 0) };

                l.BeginHorizontal(false);
                l.AddSpace();
                l.Add(version,false,true);
                l.Add(" "); // A bit of padding.
                l.Add(guid, false, true);
                l.EndHorizontal();

                return l;
            }

            /// <summary>
            /// Runs when a cell is bound to a row. It sets the control's DataContext so all the
            /// bindings follow the row, then writes the toolbar and group counts into the button
            /// captions, for example Toolbars (12). The counts are set directly rather than bound,
            /// so they change only when the cell is configured again.
            /// </summary>
            protected override void OnConfigureCell(CellEventArgs args, Control control)
            {
                control.DataContext = args.Item;
                if(control is Panel { } p)
                {
                    if(args.Item is RuiDataContext vm)
                    {
                        p.FindChild<Button>("toolbars").Text = string.Format(Localization.LocalizeString("Toolbars ({0})", 4978), vm.ToolbarCount);
                        p.FindChild<Button>("groups").Text = string.Format(Localization.LocalizeString("Toolbar Groups ({0})", 5407), vm.GroupCount);
                    }
                }
            }


        }
    }
    #endregion
}
