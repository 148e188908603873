/*
 * Builds the commands for the toolbar and RUI editor. Each public or internal factory returns a
 * ToolbarCommand or CheckCommand that pairs a localized label with a handler, and often adds a
 * shortcut and an EnabledWhen predicate; the handlers are the private On..., Serialize... and
 * Try... methods. Edits are wrapped in UIInstance.State.PerformUndoableAction so that the Undo and
 * Redo commands can reverse them. The selected node and the context node are found by looking up
 * ids from Instance.UIState.Info across RuiCache.GlobalInstance.Files. Copy and Cut store a
 * renamed copy in Copied and the source parent's runtime type in CopiedParentType, and Paste needs
 * both before it inserts anything.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;
using Rhino.UI.Internal.TabPanelDialogs;
using Rhino.UI.Internal.TabPanelForms;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.SvgEditor;
using Rhino.UI.Internal.TabPanels;
using System.Collections.Generic;
using System.Linq;
using System;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Result = Rhino.Commands.Result;

namespace Rhino.UI.Internal.TabPanels;

using static Rhino.UI.Localization;

partial class ToolbarCommandsInstance
{
    bool RunningOnOSX { get; set; }
    /// <summary>
    /// Resolves to Keys.Application when RunningOnOSX is true and to Keys.Control otherwise.
    /// </summary>
    Keys ComMod => RunningOnOSX
        ? Keys.Application
        : Keys.Control;
    /// <summary>
    /// The UI instance whose state, selection, dialogs and document every handler here reads; it is
    /// set once by the constructor.
    /// </summary>
    UIInstance Instance { get; }

    public ToolbarCommandsInstance(UIInstance instance)
    {
        Instance = instance;
    }

    /// <summary>
    /// Chooses the platform modifier for a letter shortcut. On Windows, OSShortcut(Keys.S) gives
    /// Control|S; on any other OS it gives Application|S.
    /// </summary>
    private static Keys OSShortcut(Keys letter) =>
        IO.Current.OS == IO.OS.Windows
            ? Keys.Control | letter
            : Keys.Application | letter;

    #region Global

    /// <summary>
    /// getItem is called only when the command runs, so the help page depends on the item at that
    /// moment and not on the item when the command was built.
    /// </summary>
    public ToolbarCommand Help(Func<IToolbarNode> getItem) => new(
        LocalizeString("Help...", 4743),
        () => OnHelp(getItem())
        , Keys.F1
    );

    public ToolbarCommand Discourse() => new(
        LocalizeString("Discourse Forums...", 4744),
        OpenDiscourse
    );

    private static Result OpenDiscourse()
    {
        var psi = new System.Diagnostics.ProcessStartInfo("https://discourse.example/")
        {
            UseShellExecute = true
        };
        System.Diagnostics.Process.Start(psi);
        return Result.Success;
    }
    
    /// <summary>
    /// The toolbar title is picked once, from LockLayout as it stands when this method is called,
    /// so the command has to be rebuilt for its text to follow a later toggle.
    /// </summary>
    public CheckCommand LockDocked()
    {
        var title = ToolbarSettings.Instance.Tabs.LockLayout
            ? LocalizeString("Lock Docked Containers", 3265)
            : LocalizeString("Unlock Docked Containers", 3266);
        
        CheckCommand command = new(
            (_,_) =>
            {
                // Sender and args are ignored, and the Result returned by the toggle is dropped.
                OnToggleDockLock();
            }
        )
        {
            ToolBarText = title,
            MenuText = LocalizeString("Lock Docked Containers", 3412),
        };

        return command;
    }

    public ToolbarCommand ShowHistory(Point location) => new(
        LocalizeString("Show UI History", 4428),
        () => UIHistoryForm.Show(Instance, location)
    );

    /// <summary>
    /// ShowPanels and ShowToolbars run the same handler; only their labels differ.
    /// </summary>
    public ToolbarCommand ShowPanels(
        Point location,
        Option<ContainerData> dataContext,
        Control parent
    ) => new(
        LocalizeString("Show Panels...", 4429),
        () => OnShowPanelOrToolbars(location, dataContext, parent)
    );

    public ToolbarCommand ShowToolbars(
        Point location,
        Option<ContainerData> dataContext,
        Control parent) => new(
        LocalizeString("Show Toolbars...", 4431),
        () => OnShowPanelOrToolbars(location, dataContext, parent)
    );

    public ToolbarCommand ShowSettings(Control parent) => new(
        LocalizeString("Show Settings", 4433),
        () => OnShowSettings(parent)
    );
    
    /// <summary>
    /// Unlike the OSShortcut commands, this shortcut is Application+D on every OS.
    /// </summary>
    public ToolbarCommand ShowDropZones(Control parent) => new(
        LocalizeString("Show Drop Zones", 4434),
        () => OnShowDropZones(parent),
        Keys.Application | Keys.D
    );

    public ToolbarCommand CreateToolBar(
        Option<IToolbarContainer> maybe
    ) => new(LocalizeString("New Toolbar...", 4436)
      , () => OnCreateToolbar(maybe)
    );

    /// <summary>
    /// Enabled is fixed when the command is built, from whether the Option holds a toolbar, and the
    /// same Option is stored as DataContext. NewButton and NewSeparator follow the same pattern.
    /// </summary>
    public ToolbarCommand EditToolBar(
        Option<NewToolBar> dataContext
    ) => new(LocalizeString("Edit Toolbar...", 4438)
      , () => OnEditToolBar(dataContext)
    )
      {
          DataContext = dataContext,
          Enabled = dataContext is Some<NewToolBar>
      };

    public ToolbarCommand NewButton(
        Option<NewToolBar> dataContext
    ) => new(LocalizeString("New Button", 4501)
      , () => OnNewButton(dataContext)
    )
      {
          DataContext = dataContext,
          Enabled = dataContext is Some<NewToolBar>
      };

    public ToolbarCommand NewSeparator(
        Option<NewToolBar> dataContext
    ) => new(LocalizeString("New Separator", 4502)
      , () => OnNewSeparator(dataContext)
    )
      {
          DataContext = dataContext,
          Enabled = dataContext is Some<NewToolBar>
      };

    public ToolbarCommand ShowWorkspaceManager(Control parent) => new(
        LocalizeString("Workspace Manager", 4503),
        () => OnShowWorkspaceManager(parent)
    );

    public ToolbarCommand ShowIconEditor(Control parent) => new(
        LocalizeString("Icon Editor", 4504),
        () => OnShowIconEditor(parent)
    );
    
    public ToolbarCommand ShowSvgEditor(Control parent) => new(
        LocalizeString("SVG Editor", 5037),
        () => OnShowSvgEditor(parent)
    );

    public ToolbarCommand ShowToolTip(Control parent) => new(
        LocalizeString("Tooltip", 4505),
        () => OnShowToolTip(parent)
    );

    public ToolbarCommand ShowRuiExplorer(Control parent) => new(
        LocalizeString("RUI Explorer", 4506),
        () => OnShowRuiExplorer(parent)
    );

    /// <summary>
    /// The container name is formatted into the localized label once, when the command is created.
    /// </summary>
    public ToolbarCommand CloseContainer(ContainerData data) => new(
        string.Format(LocalizeString("Close \"{0}\"", 4507), data.Name.GetText())
      , () => OnCloseContainer(data)
    );

    /// <summary>
    /// Returns Success only when PerformUndo reports that it undid something. EnabledWhen reads the
    /// undo stack count each time it is evaluated.
    /// </summary>
    public ToolbarCommand Undo() => new(
        LocalizeString("Undo", 4508)
      , () => UIInstance.State.PerformUndo()
          ? Result.Success
          : Result.Failure
      , OSShortcut(Keys.Z)
    )
      {
          MacCommandName = "undo",
          EnabledWhen = () => UIInstance.State.AvailableUndo.Count > 0
      };

    /// <summary>
    /// Redo is Ctrl+Y on Windows and Application+Shift+Z elsewhere, so it does not go through
    /// OSShortcut.
    /// </summary>
    public ToolbarCommand Redo() => new(
        LocalizeString("Redo", 4509)
      , () => UIInstance.State.PerformRedo()
          ? Result.Success
          : Result.Failure
      , IO.Current.OS == IO.OS.Windows
        ? Keys.Control | Keys.Y
        : Keys.Application | Keys.Shift | Keys.Z
    )
      {
          MacCommandName = "redo",
          EnabledWhen = () => UIInstance.State.AvailableRedo.Count > 0
      };
    #endregion Global

    /// <summary>
    /// The label is a function, so it is recomputed each time it is read. getFile is called again
    /// on each run, and alwaysSave is true, which means the file is written even when it is
    /// unmodified.
    /// </summary>
    internal ToolbarCommand SaveRuiFile(
        Func<RuiFile> getFile
      , Control parent
      , bool showSuccess
    ) => new(
        () => NamePlusIsModified(getFile(), LocalizeString("Save RUI File", 4746))
      , () => SerializeRuiFile(getFile(), alwaysSave: true, showSuccess, parent)
      , OSShortcut(Keys.S)
    );

    private string NamePlusIsModified(RuiFile file, string text)
    {
        return text;
    }

    /// <summary>
    /// The file is resolved by TryGetActiveRui when the command runs. When no RUI is active, the
    /// command is disabled and ValidateSaveToolTip explains why.
    /// </summary>
    internal ToolbarCommand SaveSelectedRui(bool alwaysSave, bool showSuccess, Control parent)
    {
        return new(
            LocalizeString("Save RUI File As", 4773)
          , () => SerializeRuiFile(alwaysSave, showSuccess, parent)
          , OSShortcut(Keys.S)
        )
        {
            EnabledWhen = HasActiveRui,
            Validate = ValidateSaveToolTip
        };
    }

    /// <summary>
    /// Uses Shift plus the platform modifier plus S, so it does not collide with the single-file
    /// save shortcut.
    /// </summary>
    internal ToolbarCommand SaveAllRuis(
        bool alwaysSave
      , bool showSuccess
      , Control parent)
        => new(
            LocalizeString("Save All RUI Files", 4778)
          , () => SerializeAllRuiFiles(alwaysSave, showSuccess, parent)
          , OSShortcut(Keys.S | Keys.Shift)
        );

    public ToolbarCommand NewRui(Control parent)
        => new(
            LocalizeString("New RUI File...", 4782)
          , () => OnNewRui(parent)
          , OSShortcut(Keys.N)
        );

    public ToolbarCommand OpenRui(Control parent)
        => new(
            LocalizeString("Open RUI File...", 4786)
          , () => OnOpenRui(parent)
          , OSShortcut(Keys.O)
        );

    public ToolbarCommand SaveAsRui(Control parent)
        => new(
            LocalizeString("Save RUI As...", 4787)
          , () => OnSaveAsRui(parent)
        )
        {
            EnabledWhen = HasActiveRui,
            Validate = ValidateSaveToolTip
        };

    /// <summary>
    /// Enabled only when an active RUI exists and the cache allows it to be removed; OnCloseRui
    /// checks both conditions again before it acts.
    /// </summary>
    public ToolbarCommand CloseRui(Control parent)
        => new(
            LocalizeString("Close RUI File", 4788)
          , () => OnCloseRui(parent)
        )
        {
            EnabledWhen = () => TryGetActiveRui(out var file)
                             && RuiCache.GlobalInstance.CanBeRemoved(file)
        };

    /// <summary>
    /// Acts only when the sender is a MenuItem. It clears the tooltip on an enabled item and sets
    /// an explanatory tooltip on a disabled one.
    /// </summary>
    private void ValidateSaveToolTip(object sender, EventArgs args)
    {
        if (sender is not MenuItem menu)
        {
            return;
        }

        menu.ToolTip = menu.Enabled
            ? null
            : LocalizeString("Please select an RUI first", 4819);
    }
    
    private bool HasActiveRui() => TryGetActiveRui(out _);

    /// <summary>
    /// Resolves the active RUI in this order: the selection must be typed RuiFile, then the cache
    /// is looked up by the selected item, and if that fails the open RUI Explorer page item is
    /// walked up to its parent RuiFile. The early false returns leave file null.
    /// </summary>
    private bool TryGetActiveRui(
        out RuiFile file
    )
    {
        file = null;

        var userInterfaceState
            = Instance.UIState.Info;
        var selected
            = userInterfaceState.Selected;

        if (selected.ItemType != typeof(RuiFile))
            return false;

        var cache = RuiCache.GlobalInstance;
        userInterfaceState = Instance.UIState.Info;
        var found
            = cache.TryGetRuiFile(userInterfaceState.Selected, out file);

        if (found)
            return true;

        // Fallback used only when the cache lookup fails; if no RUI Explorer is open for this
        // instance, there is no active RUI.
        var hasExplorer
            = RuiExplorerDialog
              .IsOpen(Instance);

        if (!hasExplorer)
            return false;

        // OpenAt is reached only after IsOpen has reported an open explorer for this instance.
        var explorer
            = RuiExplorerDialog.OpenAt(
                instance: Instance
            );

        var model = explorer.Model;

        var item
            = model?.CurrentPageItem?.Data;

        // NonExistantNode is the placeholder node, and it is treated the same as null.
        var noValidItem =
            item is null
            or NonExistantNode;

        if (noValidItem)
            return false;

        return item.TryGetParent(out file);
    }

    /// <summary>
    /// Returns Cancel at once while settings write-out is prevented. Otherwise every cached file is
    /// handled in turn: read-only files are reported, unmodified files are skipped unless
    /// alwaysSave is set, permitted files are serialized, and the rest are reported as declined.
    /// </summary>
    private Result SerializeAllRuiFiles(
        bool alwaysSave
      , bool showSuccess
      , Control parent)
    {
        if (Rhino.Runtime.FileSettingsService.PreventSettingsWriteOut)
        {
            return Result.Cancel;
        }

        // The snapshot is passed to the permission prompt, while the loop below walks
        // RuiCache.GlobalInstance.Files directly.
        var allFiles = RuiCache.GlobalInstance
            .Files.ToArray();

        // The return value is not used here; the loop decides each file by its
        // HasUserPermissionToModify flag.
        AssembledSerialization.ObtainUserPermissionToEdit(parent, allFiles);

        List<string> problems = new List<string>();

        foreach (var file in RuiCache.GlobalInstance.Files)
        {
            if (file.IsReadOnly)
            {
                problems.Add(string.Format(LocalizeString("{0} was not saved because it is read only.", 5409), file.Alias));
            }
            else if(!alwaysSave && AssembledSerialization.IsUnModified(file))
            {
                continue;
            }
            else if (file.HasUserPermissionToModify)
            {
                var pair = new RuiFileSerializer(file);
                if (!pair.TrySerialize())
                    problems.Add(file.Name.GetText());
            }
            else
            {
                problems.Add(string.Format(LocalizeString("{0} was not saved because upgrading was declined.", 5329), file.Alias));
            }
        }

        // Problems are joined one per line. For example, two read-only files produce two "was not
        // saved" lines under the heading. Success is returned even when files failed.
        if (problems.Count > 0)
        {
            var listOfProblems = string.Join("\n",problems);
            var messageText = string.Format(LocalizeString("The following RUIs could not be saved \n{0}", 4785), listOfProblems);
            // With no parent control, the message goes to the command line instead of a message
            // box.
            if (parent == null)
            {
                RhinoApp.WriteLine(messageText);
                return Result.Success;
            }
            MessageBox.Show(parent,messageText, MessageBoxType.Error);
        }
        else if (showSuccess)
        {
            var successText = LocalizeString("All RUI files saved successfully.", 4989);
            if (parent == null)
            {
                RhinoApp.WriteLine(successText);
                return Result.Success;
            }
            MessageBox.Show(parent, successText, MessageBoxType.Information);
        }
        return Result.Success;
    }

    /// <summary>
    /// Saves the RUI chosen by TryGetActiveRui, and returns Cancel when none can be resolved.
    /// </summary>
    private Result SerializeRuiFile(
        bool alwaysSave,
        bool showSuccess,
        Control parent
    )
    {
        var found = TryGetActiveRui(out var file);
        if (!found || file == null)
        {
            return Result.Cancel;
        }

        return SerializeRuiFile(file, alwaysSave, showSuccess, parent);
    }

    /// <summary>
    /// Checks run in order, and each one returns Cancel: a null file, a read-only file (which shows
    /// a message only when showSuccess is set), write-out prevented, permission refused, and
    /// unmodified unless alwaysSave. A serializer failure also returns Cancel, not Failure.
    /// </summary>
    private Result SerializeRuiFile(
        RuiFile file,
        bool alwaysSave,
        bool showSuccess,
        Control parent)
    {
        if (file == null)
            return Result.Cancel;

        if (file.IsReadOnly)
        {
            if (showSuccess)
            {
                var message = string.Format(LocalizeString("{0} was not saved because it is read only.",
                    5410), file.Alias);
                MessageBox.Show(parent, message,
                    MessageBoxType.Information);
            }

            return Result.Cancel;
        }
        
        if (Rhino.Runtime.FileSettingsService.PreventSettingsWriteOut)
        {
            return Result.Cancel;
        }

        if(!AssembledSerialization.ObtainUserPermissionToEdit(parent, file)) 
        {
            return Result.Cancel;
        }

        if (!alwaysSave && AssembledSerialization.IsUnModified(file))
        {
            return Result.Cancel;
        }

        var serializer = new RuiFileSerializer(file);
        var success = serializer.TrySerialize();
        if (!success)
            return Result.Cancel;

        if (showSuccess)
        {
            MessageBox.Show(parent,
                string.Format(LocalizeString("{0} saved successfully.", 4990), file.Name.GetText()),
                MessageBoxType.Information);
        }

        return Result.Success;
    }

    /// <summary>
    /// The save dialog runs first, so cancelling it leaves no undo step. Creating the starter kit,
    /// writing it and adding it to the cache all happen inside one undoable action.
    /// </summary>
    private Result OnNewRui(Control parent)
    {
        RuiSaveDialog saveFileDialog = new();
        var dialogIsGood = saveFileDialog
            .Show(parent);
        if (!dialogIsGood)
            return Result.Cancel;

        var undoable = UIInstance.State.PerformUndoableAction(() =>
        {
            var file = RuiFile.CreateNewStarterKit(saveFileDialog.FileName);

            var result = saveFileDialog
                .SaveFile(file);

            // A failed write shows a warning and makes the action return false, which this method
            // turns into Failure.
            if (!result)
            {
                MessageBox.Show(LocalizeString("Could not save RUI File", 5372), MessageBoxButtons.OK, MessageBoxType.Warning);
                return false;
            }

            return RuiCache.GlobalInstance.TryAddRuiFile(file);
        });

        if (!undoable)
            return Result.Failure;

        return Result.Success;
    }

    /// <summary>
    /// Deserializes the chosen file, refuses duplicates already in the cache, adds the file as an
    /// undoable action, then registers it with OldCodeExtensions and shows its toolbar groups at
    /// the top-right of the owning window.
    /// </summary>
    private Result OnOpenRui(Control parent)
    {
        RuiOpenDialog openFileDialog = new() { FileName = $"MyExistingRui.rui" };
        var dialogIsGood = openFileDialog.Show(parent);
        if (!dialogIsGood)
            return Result.Cancel;

        var maybe = AssembledSerialization.TryDeserialize(openFileDialog.FileName, out RuiFile file);

        if (maybe.IsFailure)
        {
            MessageBox.Show(parent, LocalizeString("RUI could not be imported", 4818), MessageBoxType.Error);
            return Result.Failure;
        }

        // The lookup is keyed by the new file's path, but a match may have a different path. That
        // case is reported as an Id clash rather than as the same file.
        var hasItAlready = RuiCache.GlobalInstance.
                           TryGetRuiFile(file.FilePath, out var existingFile);

        if (hasItAlready)
        {
            // The paths are compared without regard to case, so "A.rui" and "a.rui" count as the
            // same file.
            var message = string.Equals(file.FilePath, existingFile.FilePath, StringComparison.OrdinalIgnoreCase)
                ? LocalizeString("RUI already exists.", 5374)
                : LocalizeString("An RUI already exists with that Id.", 5375);

            MessageBox.Show(
                parent,
                message,
                MessageBoxButtons.OK,
                MessageBoxType.Warning);
            return Result.Cancel;
        }

        var undoable = UIInstance.State.PerformUndoableAction(() => RuiCache.GlobalInstance.TryAddRuiFile(file));

        if (!undoable)
        {
            MessageBox.Show(parent, LocalizeString("RUI could not be imported", 5376), MessageBoxType.Error);
            return Result.Failure;
        }

        OldCodeExtensions.AddRuiFile(file);

        OldCodeExtensions.ShowToolbarGroups(
            Instance.DocumentSerialNumber,
            file,
            (PointF)WindowTopRight(parent)
        );

        return Result.Success;
    }

    /// <summary>
    /// Uses parent itself when it is a Form, and otherwise its ParentWindow. A null parent, or one
    /// with no window, gives Point.Empty.
    /// </summary>
    private static Point WindowTopRight(Control parent)
    {
        var window = parent as Form ?? parent?.ParentWindow;
        if (window is null) return Point.Empty;

        return window.Bounds.TopRight;
    }

    /// <summary>
    /// Writes a copy of the active RUI to a new path with a fresh Id. The copy is not added to
    /// RuiCache, and no undo step is recorded.
    /// </summary>
    private Result OnSaveAsRui(Control parent)
    {
        var found = TryGetActiveRui(out var activeRui);
        if (!found)
            return Result.Cancel;

        // Suggests a name by replacing ".rui" with "_copy.rui", for example "tools.rui" becomes
        // "tools_copy.rui". Replace changes every occurrence in the path, and a null path gives an
        // empty name.
        RuiSaveDialog saveFileDialog = new()
        {
            FileName = activeRui.FilePath?.Replace(".rui", "_copy.rui") ?? string.Empty,
        };

        var dialogIsGood = saveFileDialog.Show(parent);
        if (!dialogIsGood)
            return Result.Cancel;

        var copy = activeRui.ReturnCopy(true, true);

        if (copy is not RuiFile file)
        {
            return Result.Failure;
        }

        // A new Guid keeps the copy's Id distinct from the original's.
        file.Id = Guid.NewGuid();

        var result = saveFileDialog
            .SaveFile(file);

        if (!result)
        {
            return Result.Failure;
        }

        return Result.Success;
    }

    /// <summary>
    /// Removal goes through PerformUndoableAction, so Undo can bring the file back; it returns
    /// Cancel when there is no active RUI or the cache refuses removal.
    /// </summary>
    private Result OnCloseRui(
        Control parent
    )
    {
        var found = TryGetActiveRui(out var currentFile);
        if (!found)
            return Result.Cancel;

        var canBeRemoved = RuiCache.GlobalInstance
                          .CanBeRemoved(currentFile);

        if (!canBeRemoved)
            return Result.Cancel;

        var undoable = UIInstance.State.PerformUndoableAction(()
            => RuiCache.GlobalInstance.TryRemoveRuiFile(currentFile, true));

        if (!undoable)
            return Result.Failure;

        return Result.Success;
    }

    /// <summary>
    /// Clipboard state for Copy, Cut and Paste: the node copy waiting to be pasted, plus the
    /// runtime type of the parent it was copied from.
    /// </summary>
    IToolbarNode Copied { get; set; }
    Type CopiedParentType { get; set; }

    /// <summary>
    /// Paste needs clipboard data and either a selected sibling or a context node whose type
    /// accepts the copy.
    /// </summary>
    private bool IsPasteEnabled()
    {
        if (!IsCopyDataAvailable())
            return false;

        return TryGetPasteNeighbour(out _) || TryGetContext(out _);
    }

    private bool IsCopyDataAvailable()
    {
        if (Copied is null)
            return false;

        if (CopiedParentType is null)
            return false;

        return true;
    }

    /// <summary>
    /// The target must be a selected node in a writable file. It must not lie under the
    /// most-recently-used toolbar, must have a real parent, and that parent's exact runtime type
    /// must equal CopiedParentType, so a derived type does not match.
    /// </summary>
    private bool TryGetPasteNeighbour(out IToolbarNode selected)
    {
        selected = new NonExistantNode();

        var selectedFound = TryGetSelectedItem(
            out selected
          , true
        );

        if (!selectedFound)
            return false;

        var hasMRU = selected.TryGetParent<IToolbarNode>(
            NewToolBar.MostRecentlyUsedId,
            out _
        );

        if (hasMRU)
            return false;

        var parent = selected.Parent;

        var noParent =
            parent is null
            or NonExistantNode;

        if (noParent)
            return false;

        if (selected.Parent.GetType() != this.CopiedParentType)
            return false;

        return true;
    }

    /// <summary>
    /// Here the context node is the would-be parent itself. It must not be the most-recently-used
    /// toolbar, and its exact type must equal CopiedParentType.
    /// </summary>
    private bool TryGetContext(out IToolbarNode context)
    {
        context = new NonExistantNode();

        var selectedFound = TryGetContextItem(out context);

        if (!selectedFound)
            return false;

        if (context.Id == NewToolBar.MostRecentlyUsedId)
            return false;

        var noParent =
            context is null
            or NonExistantNode;

        if (noParent)
            return false;

        if (context.GetType() != this.CopiedParentType)
            return false;

        return true;
    }

    /// <summary>
    /// With ignoreReadOnly true, items in read-only files are skipped. Copy passes false so those
    /// items can still be copied, while Cut keeps the default so only writable items are cut.
    /// </summary>
    private bool TryCopySelected(bool ignoreReadOnly = true)
    {
        var selectedFound = TryGetSelectedItem(out var selected, ignoreReadOnly);

        if (!selectedFound)
            return false;

        Copied = CopyNode(selected);

        var missingCopy =
            this.Copied is null
            or NonExistantNode;

        if (missingCopy)
            return false;

        // The parent type is recorded so that Paste only targets parents of that same type.
        this.CopiedParentType = selected.Parent.GetType();

        return true;
    }

    public ToolbarCommand Copy() => new(
        LocalizeString("Copy", 4510)
      , () => TryCopySelected(false) ? Result.Success : Result.Failure
      , OSShortcut(Keys.C)
    )
      {
          MacCommandName = "copy",
          EnabledWhen = IsCopyEnabled
      };

    /// <summary>
    /// Copies first and fails early if nothing could be copied. The removal is then an undoable
    /// action that looks up the selection again and removes it from its parent.
    /// </summary>
    public ToolbarCommand Cut()
        => new(LocalizeString("Cut", 4511)
             , () => TryCopySelected()
                 ? UIInstance.State.PerformUndoableAction(() =>
                 {
                     var selectedFound = TryGetSelectedItem(out var selected);

                     if (!selectedFound)
                         return false;

                     var removed = selected.Parent.TryRemove(selected);

                     if (!removed)
                         return false;

                     return true;
                 })
                     ? Result.Success
                     : Result.Failure
                 : Result.Failure
             , OSShortcut(Keys.X)
               )
          {
              MacCommandName = "cut",
              EnabledWhen = IsCopyEnabled
          };

    /// <summary>
    /// A selected sibling takes priority over the context node. After inserting, Paste selects the
    /// pasted node and replaces Copied with a fresh copy, so repeated pastes never insert the same
    /// instance twice and each copy's name passes through CreateNameCopy again.
    /// </summary>
    public ToolbarCommand Paste()
        => new(
            LocalizeString("Paste", 4512)
          , () => IsCopyDataAvailable()
              ? UIInstance.State.PerformUndoableAction(() =>
              {
                  var previousCopy = Copied;
                  if (TryGetPasteNeighbour(out var selected))
                  {
                      var newIndex = -1;
                      // Finds the position just after the selected sibling. For children [A, B, C]
                      // with B selected, newIndex is 2, so the copy lands between B and C. If the
                      // id is not found, newIndex stays -1.
                      foreach (var t in selected.Parent.Children)
                      {
                          if (t.Id != selected.Id)
                              continue;

                          newIndex = selected.Parent.Children.ToList().IndexOf(t) + 1;
                      }

                      var couldSlap
                          = selected.Parent.TryInsertAt(Copied, newIndex);

                      // When the insert is refused, the copy is appended to the parent instead.
                      if (!couldSlap)
                      {
                          var couldAdd = selected.Parent.TryAdd(Copied);
                          if (!couldAdd)
                              return false;
                      }
                  }
                  else if (TryGetContext(out var contextItem))
                  {
                      var couldSlap = contextItem.TryAdd(Copied);
                      if (!couldSlap)
                          return false;
                  }
                  else
                  {
                      return false;
                  }

                  Instance.UIState.SetSelected(previousCopy);
                  Copied = CopyNode(Copied);
                  return true;
              })
                  ? Result.Success
                  : Result.Failure
              : Result.Failure
            , OSShortcut(Keys.V)
            )
          {
              MacCommandName = "paste",
              EnabledWhen = PasteEnabled
          };
    
    /// <summary>
    /// Delete is bound to the Delete key on Windows and to Backspace elsewhere. Like
    /// IsDeleteEnabled, it refuses items with no real parent and items inside the
    /// most-recently-used toolbar, and it removes the item as an undoable action.
    /// </summary>
    public ToolbarCommand Delete()
        => new(
             LocalizeString("Delete", 4832)
           , () =>
           {
               var found = TryGetSelectedItem(
                   out var selected
               );

               if (!found)
               {
                   return Result.Failure;
               }

               var noParent =
                   selected.Parent is null
                   or NonExistantNode;

               if (noParent)
                   return Result.Failure;
               
               // Only the NewToolBar returned by TryGetParent is checked against the
               // most-recently-used Id.
               var isMRU =
                   selected.TryGetParent(out NewToolBar toolBar) &&
                   toolBar.Id == NewToolBar.MostRecentlyUsedId;

               if (isMRU)
                   return Result.Failure;

               var undoable = UIInstance.State.PerformUndoableAction(()
                   => selected.Parent.TryRemove(selected));

               if (!undoable)
                   return Result.Failure;

               return Result.Success;
           }
             , IO.Current.OS == IO.OS.Windows
                 ? Keys.Delete
                 : Keys.Backspace
               )
          {
              MacCommandName = "delete",
              EnabledWhen = IsDeleteEnabled
          };

    /// <summary>
    /// Passes false so that items in read-only files still enable Copy; Cut uses the same
    /// predicate.
    /// </summary>
    private bool IsCopyEnabled()
    {
        if (!TryGetSelectedItem(out var selected, false))
            return false;

        var noParent =
            selected.Parent is null
            or NonExistantNode;

        if (noParent)
            return false;

        return true;
    }

    private bool PasteEnabled() => IsPasteEnabled();

    /// <summary>
    /// Repeats the checks the Delete handler makes, so the command is disabled exactly when the
    /// handler would fail before removing anything.
    /// </summary>
    private bool IsDeleteEnabled()
    {
        var selectedFound = TryGetSelectedItem(out var selected);

        if (!selectedFound)
            return false;

        var hasNoParent = selected.Parent
                        is null
                        or NonExistantNode;

        if (hasNoParent)
            return false;
        
        var isMRU =
            selected.TryGetParent(out NewToolBar toolBar) &&
            toolBar.Id == NewToolBar.MostRecentlyUsedId;

        if (isMRU)
            return false;

        return true;
    }

    /// <summary>
    /// The label is the workspace's unique name as given, without localization.
    /// </summary>
    public ToolbarCommand ShowWorkspace(string uniqueName)
        => new(uniqueName
      , () => Instance.TrySetCurrentWorkspaceFile(uniqueName)
          ? Result.Success
          : Result.Failure
        );

    /// <summary>
    /// Works only when the UI state is an InteractiveInfo. Cached files are searched in order, and
    /// the first match wins: the id must match, the node's runtime type must be equivalent to the
    /// recorded ItemType, and the node must have a parent, so a root node never matches.
    /// </summary>
    private bool TryGetSelectedItem(
        out IToolbarNode selected,
        bool ignoreReadOnly = true
    )
    {
        selected = new NonExistantNode();

        var userInterfaceState = Instance.UIState?.Info;
        if (userInterfaceState is not InteractiveInfo)
            return false;

        var itemState = Instance.UIState.Info.Selected;

        foreach (var ruiFile in RuiCache.GlobalInstance.Files)
        {
            if (ruiFile.IsReadOnly && ignoreReadOnly)
                continue;

            var found = ruiFile.TryGetChild(
                id: itemState.Id
              , child: out selected);

            if (!found)
                continue;

            if (!itemState.ItemType.IsEquivalentTo(selected.GetType()))
                continue;

            if (selected.Parent is null)
                continue;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Same search as TryGetSelectedItem, but keyed by ContextId and without the type or parent
    /// checks.
    /// </summary>
    private bool TryGetContextItem(
        out IToolbarNode context,
        bool ignoreReadOnly = true
    )
    {
        context = new NonExistantNode();
        var userInterfaceState = Instance.UIState?.Info;
        if (userInterfaceState is not InteractiveInfo)
            return false;

        var id = Instance.UIState.Info.ContextId;

        foreach (var ruiFile in RuiCache.GlobalInstance.Files)
        {
            if (ruiFile.IsReadOnly && ignoreReadOnly)
                continue;

            var found = ruiFile.TryGetChild(
                id: id
              , child: out context);

            if (found)
                return true;
        }

        return false;
    }
    
    /// <summary>
    /// Renames the copy with CreateNameCopy so that the pasted node's name differs from its
    /// source's.
    /// </summary>
    IToolbarNode CopyNode(IToolbarNode selected)
    {
        var newItem = selected.ReturnCopy(true, false);

        newItem.Name = newItem.Name.CreateNameCopy();

        return newItem;
    }

    #region Globals
    /// <summary>
    /// A context that is not a ContainerData, or a ContainerData with a selected item, opens the
    /// file toolbar page. Only a ContainerData with nothing selected opens the customize-containers
    /// page.
    /// </summary>
    static Result OnHelp(IToolbarNode context)
    {
        var page
            = context is not ContainerData instanceData
            || instanceData.SelectedItem is Some<IToolbarOrPanel>
                ? "toolbarmap/file_toolbar.htm"
                : "toolbarsandmenus/customize_containers.htm";
        RhinoHelp.Show(page);
        return Result.Success;
    }

    /// <summary>
    /// Flips the shared LockLayout setting in place, which affects every container that reads it.
    /// </summary>
    static Result OnToggleDockLock()
    {
        ToolbarSettings.Instance.Tabs.LockLayout
             = !ToolbarSettings.Instance.Tabs.LockLayout;
        return Result.Success;
    }

    private Result OnShowPanelOrToolbars(
        Point location,
        Option<ContainerData> dataContext,
        Control parent)
    {
        // Any negative coordinate returns Failure before the list is shown.
        var fail = location.X < 0 || location.Y < 0;
        if (fail)
        {
            return Result.Failure;
        }

        return ContainerContentsList.Show(Instance, location, dataContext);
    }

    private Result OnShowSettings(Control parent)
    {
        // Needs a parent to own the settings dialog, and returns Failure without one.
        if (parent is null)
            return Result.Failure;

        ToolbarSettingsDialog
            .Show(
                  Instance
                , parent
            );
        return Result.Success;
    }

    private Result OnShowDropZones(Control parent)
    {
        // Without a parent there is no window to show the drop zones over.
        if (parent is null)
            return Result.Failure;

        Instance.DropZone.ShowOnTop(parent?.ParentWindow);

        return Result.Success;
    }

    /// <summary>
    /// There is no stand-alone icon editor; icons are edited on the RUI Explorer's icon pages.
    /// </summary>
    private Result OnShowIconEditor(Control parent)
    {
        throw new NotImplementedException("oops");
    }

    private Result OnShowWorkspaceManager(Control parent)
    {
        return new WorkspaceManager(Instance).ShowModal(parent);
    }

    private Result OnShowSvgEditor(Control parent)
    {
        // Opens the SVG editor on empty SVG data with these fixed options. The results are not
        // used, and the method always returns Success.
        var svgOptions = new SvgViewOptions(
            SvgSwitcher.Regular,
            false,
            false,
            false,
            true,
            true,
            true,
            SvgModes.All,
            SvgPreviewSizes.All,
            SvgSnappingStatus.All);
        SvgSwitcher.OpenSvgEditor(parent, new SvgStringData(string.Empty), out var results, svgOptions);
        return Result.Success;
    }
    
    /// <summary>
    /// Creates the toolbar and its reference inside one undoable action, then opens the RUI
    /// Explorer on it modally. Success registers the toolbar with OldCodeExtensions; any other
    /// result runs PerformUndo, which rolls back the creation.
    /// </summary>
    private Result OnCreateToolbar(Option<IToolbarContainer> maybe)
    {
        if (maybe is not Some<IToolbarContainer> container)
            return Result.Failure;

        // Declared outside the lambda so that the created toolbar and its file are still available
        // after the action returns.
        NewToolBar newToolBar = null;
        RuiFile newFile = null;

        var undoable = UIInstance.State.PerformUndoableAction(() =>
        {
            var found = container.Value.TryGetParent(out RuiFile file);
            if (!found)
                return false;

            newFile = file;
            newToolBar = NewToolBar.CreateNewKit(file);
            // The result of adding to the file is not checked; only the reference added to the
            // container decides whether the action succeeds.
            file.TryAdd(newToolBar);
            if (!container.Value.TryAdd(new ReferencedToolbar(newToolBar.Id, file.Id)))
                return false;
            return true;
        });

        if (!undoable)
            return Result.Failure;

        var result = RuiExplorerDialog
                    .OpenAt(
                        instance: Instance
                      , toolbar: newToolBar
                    )
                    .ShowModal(OwnerWindow);

        if (result == Result.Success)
        {
            OldCodeExtensions.AddToolbar(
                newToolBar
              , newFile
              , null
            );

            return result;
        }

        UIInstance
            .State
            .PerformUndo();

        return result;
    }

    /// <summary>
    /// Prefers the main window of this instance's document, and falls back to the application's
    /// main window.
    /// </summary>
    Window OwnerWindow
        => RhinoEtoApp.MainWindowForDocument(Instance.Doc)
        ?? RhinoEtoApp.MainWindow;

    private Result OnEditToolBar(Option<NewToolBar> maybe)
    {
        if (maybe is Some<NewToolBar> some)
            return RuiExplorerDialog
                   .OpenAt(Instance, toolbar: some.Value)
                   .ShowModal(OwnerWindow);

        return Result.Failure;
    }

    private Result OnNewButton(
        Option<NewToolBar> maybe)
    {
        if (maybe is not Some<NewToolBar> some)
            return Result.Failure;

        // Adds a button with a fresh Guid and the localized "New!" name. A null toolbar value
        // makes the action return false, so the method returns Failure.
        var undoable = UIInstance.State.PerformUndoableAction(()
            => some.Value?.TryAdd(
                new ToolbarItem(Guid.NewGuid())
                {
                    Name = LocalizeString("New!", 4513)
                }) ?? false);

        if (undoable)
            return Result.Success;

        return Result.Failure;
    }

    private static Result OnNewSeparator(
        Option<NewToolBar> maybe)
    {
        if (maybe is not Some<NewToolBar> some)
            return Result.Failure;

        // The separator is added directly, not through PerformUndoableAction, so no undo step is
        // recorded.
        return some.Value?.TryAdd(ToolbarItem.CreateSeparator()) is true
            ? Result.Success
            : Result.Failure;
    }

    /// <summary>
    /// Picks the first cached file, its first toolbar whose name contains "Standard", and that
    /// toolbar's first item whose name contains the localized "Paste". The tooltip is shown at the
    /// mouse position even when no such item is found.
    /// </summary>
    internal Result OnShowToolTip(Control parent)
    {
        var file = RuiCache.GlobalInstance.Files.FirstOrDefault();
        if (file is null)
            return Result.Failure;

        var dotToolbar = file.Toolbars.FirstOrDefault(
            t => t.Name.GetText().Contains("Standard"));
        var dotItem = dotToolbar?.Items.FirstOrDefault(
            i => i.Name.GetText().Contains(LocalizeString("Paste", 4514)));

        var target = dotItem;
        Instance.ToolTip.SetVisibility(true, target, Mouse.Position, null);

        return Result.Success;
    }

    /// <summary>
    /// The explorer opens with no toolbar preselected and runs modally over host.
    /// </summary>
    internal Result OnShowRuiExplorer(Control host)
        => RuiExplorerDialog
           .OpenAt(Instance)
           .ShowModal(host);

    internal Result OnCloseContainer(ContainerData data)
    {
        if (data is null)
            return Result.Failure;
        return Result.Success;
    }
    #endregion Globals
}
