/*
 * Supplies the commands behind the overview grid's menus. One set of menu commands is built per
 * cell, and a second context menu belongs to the grid itself. The row in SelectedItem drives both.
 * The grid menu's Opening handler copies the selected row into each item and its Command as
 * CommandParameter, and the Command lambdas read it back from there. Edits that change the RUI
 * cache run inside PerformUndoableAction and then reload the grid or raise Current so the pages
 * refresh.
 */
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Internal.Queues;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System.Diagnostics;
using Result = Rhino.Commands.Result;
using Command = Eto.Forms.Command;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;
partial class OverviewContainer
{

    /// <summary>
    /// Each RuiCell calls this to build its own context menu. The two edit commands re-check in
    /// Validate that a row is selected.
    /// </summary>
    public IEnumerable<ToolbarCommand> GetContextMenuItems()
    {
        var editToolbarCommand = new ToolbarCommand(Localization.LocalizeString("Edit Toolbars", 5378), AsResult(EditSelectedRuiToolbars), GetShortcut(Keys.T));
        var editGroupCommand = new ToolbarCommand(Localization.LocalizeString("Edit Toolbar Groups", 5406), AsResult(EditSelectedRuiGroups), GetShortcut(Keys.G));
        var newToolbar = new ToolbarCommand(
            AllToolbarsContainer.NewToolbarText,
            AsResult(NewRuiToolbar)
        );
        var newGroup = new ToolbarCommand(
            ToolbarGroupsContainer.NewGroupText,
            AsResult(NewRuiGroup)
        );
        var givePermission = Permission();

        editToolbarCommand.Validate = (_, __) => editToolbarCommand.Enabled = SelectedItem != null;
        editGroupCommand.Validate = (_, __) => editGroupCommand.Enabled = SelectedItem != null;

        return new List<ToolbarCommand>
        {
            editToolbarCommand,
            editGroupCommand,
            new ToolbarCommand.SeparatorCommand(),
            newToolbar,
            newGroup,
            new ToolbarCommand.SeparatorCommand(),
            givePermission
        };
    }

    /// <summary>
    /// Builds the new toolbar kit inside an undoable action for the selected file. It then raises
    /// Current so the explorer shows the new toolbar.
    /// </summary>
    private void NewRuiToolbar()
    {
        var contextObject = SelectedItem;
        if (contextObject is not RuiDataContext context) return;
        UIInstance.State.PerformUndoableAction(() =>
        {
            var kit = NewToolBar.CreateNewKit(context.File);
            Model.Parent.SetCurrent(kit, "toolbar");
            return true;
        });
        Model.RaisePropertyChanged(nameof(Model.Current));
    }

    private void NewRuiGroup()
    {
        var contextObject = SelectedItem;
        if (contextObject is not RuiDataContext context) return;
        UIInstance.State.PerformUndoableAction(() =>
        {
            var group = new NewToolbarGroup(Guid.NewGuid());
            // Returning false when the file rejects the group means SetCurrent is skipped.
            if (!context.File.TryAdd(group)) return false;
            Model.Parent.SetCurrent(group, "group");
            return true;
        });
        Model.RaisePropertyChanged(nameof(Model.Current));
    }

    private void EditSelectedRuiToolbars()
    {
        if (SelectedItem is not RuiDataContext context) return;
        Model.ObtainUserPermissionToEdit(this);
        // Asks for edit permission before moving to the toolbar list, but the page switch happens
        // whatever the answer.
        Model.Parent.SetCurrent(context.File, "all-toolbars");
    }

    private void EditSelectedRuiGroups()
    {
        if (SelectedItem is not RuiDataContext context) return;
        Model.ObtainUserPermissionToEdit(this);
        Model.Parent.SetCurrent(context.File, "group");
    }

    /// <summary>
    /// Lets a plain Action serve as a ToolbarCommand handler. The handler reports Success whether
    /// or not the action did anything.
    /// </summary>
    static Func<Result> AsResult(Action action) => () =>
    {
        action?.Invoke();
        return Result.Success;
    };

    ContextMenu GetInternalContextMenu()
    {
        // The label for the "view file" item depends on the platform's file browser, with a
        // generic fallback.
        var viewString = Current.OS switch
        {
            OS.Windows => Localization.LocalizeString("View file in explorer", 4798),
            OS.OSX => Localization.LocalizeString("View file in finder", 4799),
            OS.Linux => Localization.LocalizeString("View file in file system", 4800),
            _ => Localization.LocalizeString("View", 4801),
        };

        var openFileInApp = new ButtonMenuItem(OpenFileInApp())
        {
            Text = Localization.LocalizeString("Open file in default app (TelteRa Only)", 4802),
            Shortcut = GetShortcut(Keys.F)
        };

        var relinkFile = new ButtonMenuItem(RelinkThing())
        {
            Text = Localization.LocalizeString("Re-link file (TelteRa Only)", 4803),
            Shortcut = GetShortcut(Keys.L),
        };

        var newRui = Model.Parent.Instance.Commands.NewRui(this).CreateMenuItem();
        var openRui = Model.Parent.Instance.Commands.OpenRui(this).CreateMenuItem();

        var viewFile = new ButtonMenuItem(OpenFolderAndSelectFile())
        {
            Text = viewString,
            Shortcut = GetShortcut(Keys.V)
        };

        var removeFile = new ButtonMenuItem(RemoveFile())
        {
            Text = Localization.LocalizeString("Close file", 4804),
            Shortcut = GetShortcut(Keys.Delete)
        };

        var saveFile = new ButtonMenuItem(SaveRuiFile())
        {
            Text = Localization.LocalizeString("Save file", 4805),
            Shortcut = GetShortcut(Keys.S)
        };

        var saveFileAs = new ButtonMenuItem(SaveFileAs())
        {
            Text = Localization.LocalizeString("Save file as", 4806),
            Visible = false
        };

        var givePermission = new ButtonMenuItem(Permission());

        var menu = new ContextMenu();

        // Open-in-app and re-link items appear only for TelteRa users.
        if (RhinoApp.IsLoggedInAsTelteRaUser)
        {
            menu.Items.Add(openFileInApp);
            menu.Items.Add(relinkFile);
            menu.Items.Add(new SeparatorMenuItem());
        }

        menu.Items.Add(newRui);
        menu.Items.Add(openRui);
        menu.Items.Add(new SeparatorMenuItem());
        menu.Items.Add(viewFile);
        menu.Items.Add(removeFile);
        menu.Items.Add(saveFile);
        menu.Items.Add(saveFileAs);
        menu.Items.Add(givePermission);

        // Each time the menu opens, the selected row is pushed into every item. The Command
        // lambdas below read their target only from command.CommandParameter, so without this they
        // would act on a stale row or on none.
        menu.Opening += (_, __) =>
        {
            var selected = SelectedItem as RuiDataContext;

            menu.DataContext = selected;
            foreach (var item in menu.Items)
            {
                item.DataContext = selected;
                item.CommandParameter = selected;
                if (item.Command is Command command)
                {
                    command.CommandParameter = selected;
                }
            }

            var hasSelected = selected is not null;

            // Opening and viewing require the file to exist on disk, while closing asks the cache
            // whether this file may be removed.
            openFileInApp.Enabled = hasSelected && IsVisible(selected);
            relinkFile.Enabled = hasSelected;

            viewFile.Enabled = hasSelected && IsVisible(selected);
            removeFile.Enabled = hasSelected && IsRemovable(selected);
            saveFile.Enabled = hasSelected;
            saveFileAs.Enabled = hasSelected;
            // The grant item appears only when a row is selected and its file still lacks
            // permission to modify.
            givePermission.Visible = hasSelected && !selected.File.HasUserPermissionToModify;
        };

        return menu;
    }

    /// <summary>
    /// After permission is granted the grid reloads, so the " (Needs Permission)" suffix drops from
    /// the row's name.
    /// </summary>
    private ToolbarCommand Permission()
    {
        var give = new ToolbarCommand(Localization.LocalizeString("Grant Permission", 5331), () =>
        {
            if (SelectedItem is not RuiDataContext context) return Result.Failure;

            AssembledSerialization.ObtainUserPermissionToEdit(ParentWindow, context.File);
            ReloadGrid();

            return Result.Success;
        });

        give.Validate = (_, __) => give.Enabled = SelectedItem != null;
        return give;
    }

    Command SaveFileAs()
    {
        return new Command((sender, _) =>
        {
            if (sender is not Command command) return;
            if (command.CommandParameter is not RuiDataContext context) return;
            if (!Model.Parent.ObtainUserPermissionToEdit(ParentWindow)) return;

            var saveFile = new RuiSaveDialog
            {
                FileName = context.File.FilePath.Replace(".rui", "_copy.rui")
            };
            if (!saveFile.Show(ParentOrMainWindow)) return;

            // The copy gets a new Id so it does not share the original's identity once saved.
            var copy = (RuiFile)context.File.ReturnCopy(true, true);
            copy.Id = Guid.NewGuid();

            if (!saveFile.SaveFile(copy))
            {
                MessageBox.Show(
                    ParentOrMainWindow,
                    Localization.LocalizeString("Could not save RUI File", 5377),
                    MessageBoxButtons.OK,
                    MessageBoxType.Error,
                    MessageBoxDefaultButton.Default
                );
            }
        });
    }

    Command SaveRuiFile()
    {
        return new Command((sender, _) =>
        {
            if (sender is not Command command) return;
            if (command.CommandParameter is not RuiDataContext context) return;
            if (!Model.Parent.ObtainUserPermissionToEdit(ParentWindow)) return;

            // The `?.` skips the save when no command is returned.
            Model.Parent.Instance.Commands.SaveRuiFile(() => context.File, ParentWindow, true)?.Execute();
        });
    }

    /// <summary>
    /// Shortcut keys show only when the accessibility setting is on; otherwise items get Keys.None.
    /// </summary>
    static Keys GetShortcut(Keys shortcut) => TS.Accessibility.ShowCascadeMenuShortcuts ? shortcut : Keys.None;

    bool IsVisible(RuiDataContext context) => File.Exists(context.File.FilePath);

    bool IsRemovable(RuiDataContext context) => RuiCache.GlobalInstance.CanBeRemoved(context.File);

    Command OpenFolderAndSelectFile()
    {
        return new Command((sender, _) =>
        {
            if (sender is not Command command) return;
            if (command.CommandParameter is not RuiDataContext context) return;
            if (string.IsNullOrEmpty(context.File.FilePath)) return;
            // Stops unless the path exists as a file or as a directory.
            if (!(File.Exists(context.File.FilePath)) && !Directory.Exists(context.File.FilePath)) return;

            var target = context.File.FilePath;

            if (string.IsNullOrEmpty(target)) return;

            // Escaped quotes are needed only for the macOS argument string.
            var escaped = target.Replace("\"", "\\\"");

            // Windows runs explorer with "/select," to highlight the file, and macOS runs "open
            // -R" to reveal it. Other platforms shell-execute the path itself with no arguments.
            var explorer = Current.OS switch
            {
                OS.Windows => "explorer.exe",
                OS.OSX => "open",
                _ => target
            };

            var args = Current.OS switch
            {
                OS.Windows => $"/select,\"{target}\"",
                OS.OSX => $"-R \"{escaped}\"",
                _ => ""
            };

            ProcessStartInfo startInfo = new(explorer)
            {
                UseShellExecute = true,
                Arguments = args
            };


            Process.Start(startInfo);
        });
    }

    Command OpenFileInApp()
    {
        return new Command((sender, _) =>
        {
            if (sender is not Command command) return;
            if (command.CommandParameter is not RuiDataContext context) return;
            if (string.IsNullOrEmpty(context.File.FilePath)) return;
            if (!(File.Exists(context.File.FilePath)) && !Directory.Exists(context.File.FilePath)) return;

            var target = context.File.FilePath;

            if (string.IsNullOrEmpty(target)) return;

            var escaped = target.Replace("\"", "\\\"");

            // Windows and other platforms shell-execute the path so its associated app opens it,
            // while macOS passes the quoted path to "open".
            var app = Current.OS switch
            {
                OS.Windows => target,
                OS.OSX => "open",
                _ => target
            };

            var args = Current.OS switch
            {
                OS.OSX => $"\"{escaped}\"",
                _ => ""
            };

            try
            {
                ProcessStartInfo startInfo = new(app)
                {
                    UseShellExecute = true,
                    Arguments = args
                };

                Process.Start(startInfo);
            }
            catch { }
        });
    }

    Command RemoveFile()
    {
        return new Command((sender, _) =>
        {
            if (sender is not Command command) return;
            if (command.CommandParameter is not RuiDataContext context) return;
            if (string.IsNullOrEmpty(context.File.FilePath)) return;

            // The removal runs as an undoable action. ReloadGrid then rebuilds the rows so the
            // closed file disappears.
            UIInstance.State.PerformUndoableAction(() => RuiCache.GlobalInstance.TryRemoveRuiFile(context.File, true));
            ReloadGrid();
        });
    }

    Command RelinkThing()
    {
        return new Command((sender, _) =>
        {
            if (sender is not Command command) return;
            if (command.CommandParameter is not RuiDataContext context) return;
            if (string.IsNullOrEmpty(context.File.FilePath)) return;

            var fileDialog = new RuiOpenDialog
            {
                Title = Localization.LocalizeString("Re-link RUI", 4807)
            };
            if (!fileDialog.Show(ParentOrMainWindow)) return;

            // Reads the chosen file first, so a file that cannot be read leaves the old one in the
            // cache. If removal or addition fails the action returns false, and the "Relink" event
            // is queued only when all three steps succeed.
            UIInstance.State.PerformUndoableAction(() =>
            {
                if (AssembledSerialization.TryDeserialize(fileDialog.FileName, out var file).IsFailure) return false;
                if (!RuiCache.GlobalInstance.TryRemoveRuiFile(context.File, false)) return false;
                if (!RuiCache.GlobalInstance.TryAddRuiFile(file)) return false;

                EventQueue.GlobalInstance.Invoke("Relink");
                return true;
            });
        });
    }
}
