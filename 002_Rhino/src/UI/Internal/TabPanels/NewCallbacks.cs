/*
 * Connects the native host to managed UI code by registering handlers under fixed string keys with
 * HostUtils.RegisterNamedCallback, so SetNamedCallbacks must run before the host raises any of
 * those keys. Each handler reads its inputs from the NamedParametersEventArgs by key. It finds the
 * UI instance or document through the TryGetSerialNumber, TryGetInstance and TryGetRhinoDoc
 * extensions defined here, then writes results back into the same args, often calling Handled to
 * tell the host the request was served. Toolbar data flows from RUI files on disk through
 * AssembledSerialization into the shared RuiCache.GlobalInstance, which the loading, workspace and
 * window layout handlers all read and change. Static flags hold process-wide state: the initial
 * toolbar load runs once, TabPanelsInitialized records a successful panel restore, and the toolbar
 * reset flag stays set once raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using static System.IO.Directory;
using static System.IO.Path;
using static System.Math;

#pragma warning disable Rhino8002

namespace Rhino.UI.Internal.TabPanels
{
    /// <summary>
    /// Holds the host-facing handlers and the shared static state they use. The private extension
    /// methods on NamedParametersEventArgs live here too, so handlers can write
    /// args.TryGetInstance(...) and resolve a document or UI instance the same way everywhere.
    /// </summary>
    internal static class NewCallbacks
    {
        private static int _debugMessageCount;

        private static void OnUpdatePanelsContainersMenu(object sender, NamedParametersEventArgs args)
        {
        }

        private static void ContainersMenuOnCommand(object sender, NamedParametersEventArgs args)
        {
            // The handler goes no further unless a runtimeId key is present and can be read as an
            // unsigned integer.
            if (!args.TryGetUnsignedInt("runtimeId", out uint documentRuntimeSerialNumber))
            {
                return;
            }

            TryGetInstance(args, out var uiInstance);
        }
       
        private static void SystemContainersFromWindowsDockBars(uint documentRuntimeSerialNumber)
        {
        }

        public static void RegisterItemsThatShouldBeElsewhere()
        {
        }

        /// <summary>
        /// Flips the layout lock and reports the new state. The host can call it repeatedly to
        /// alternate between locked and unlocked.
        /// </summary>
        private static void ToggleLockDockedWindows(object sender, NamedParametersEventArgs args)
        {
            var locked = !ToolbarSettings.Instance.Tabs.LockLayout;
            ToolbarSettings.Instance.Tabs.LockLayout = locked;
            // Reads the value back from the settings after assigning it, so the reported "locked"
            // value is whatever the setting holds after the change.
            args.Set("locked", ToolbarSettings.Instance.Tabs.LockLayout);
            args.Handled(true);
        }

        /// <summary>
        /// Reports the current lock state without changing it. Handled is set first, so the host
        /// sees the request as served even though nothing is modified.
        /// </summary>
        private static void DockingLocationLocked(object sender, NamedParametersEventArgs args)
        {
            args.Handled(true);
            args.Set("locked", ToolbarSettings.Instance.Tabs.LockLayout);
        }

        private static void LockDockingLocation(object sender, NamedParametersEventArgs args)
        {
            // Handled is set before the input is checked, so a request with no "locked" key still
            // counts as served and leaves the setting unchanged.
            args.Handled(true);
            if (!args.TryGetBool("locked", out bool locked))
            {
                return;
            }

            // The setting changes only when the requested state differs from the current one. When
            // they are equal, the caller's "locked" value already matches the setting and is left
            // as is.
            if (locked != ToolbarSettings.Instance.Tabs.LockLayout)
            {
                // The old state is written into "locked" before the setting is assigned, so the
                // caller gets back the previous value. For example, with the lock currently false
                // and a request of true, args end with "locked" = false and the setting becomes
                // true.
                args.Set("locked", ToolbarSettings.Instance.Tabs.LockLayout);
                ToolbarSettings.Instance.Tabs.LockLayout = locked;
            }
        }

        /// <summary>
        /// Binds every handler to the string key the host raises. The strings must match the host's
        /// keys exactly; renaming one silently disconnects that handler, because no error is raised
        /// for a key nobody calls.
        /// </summary>
        public static void SetNamedCallbacks()
        {
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.RegisterUnmanagedPanel", RegisterUnmanagedPanel);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.NamedCallbacks.RestoreTabPanelCollections", RestoreTabPanelCollections);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.NamedCallbacks.LoadInitialToolbars", LoadInitialToolbars);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.NamedCallbacks.LoadRuiForPlugin", LoadRuiForPlugin);

            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.NamedCallbacks.PostLoadToolBarsAndRestoreDockBarPositionAndStates",
                PostLoadToolBarsAndRestoreDockBarPositionAndStates);

            // The sender is dropped and only the args are forwarded to the dock site control,
            // which reads and answers the message itself.
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.NamedCallbacks.MessageFromCoreDockingContainer",
                (s, a) => TabPanelDockSiteControl.MessageFromCore(a));
            HostUtils.RegisterNamedCallback($"Rhino.UI.Internal.NamedCallbacks.MRDocumentModelWindowController",
                (s, e) => {});
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.GetSidebarWindow",
                (s, e) => {});
            // The key names a dock site creation, but the handler bound to it is
            // GetCRhUiDockBarClient. That handler hands out the instance's existing side panel for
            // the requested location.
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.CreateWindowsDockSite",
                GetCRhUiDockBarClient);
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.DockWindowsCControlBar",
                DockWindowsCControlBar);
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.RemoveDockedWindowsCControlBar",
                RemoveDockedWindowsCControlBar);
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.CRhUiDockBar::CalcFixedLayout",
                DockBarCalcFixedLayout);
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.CRhinoUiDockBarManager::ShowDockBar",
                ShowManagedDockBarHook);
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.CRhinoUiDockBarManager::FloatDockBar",
                FloatManagedDockBarHook);
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.CRhinoUiDockBarManager::DockDockBar",
                DockManagedDockBarHook);
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.CRhinoUiDockBarManager::CRhDockState.rhLoadState",
                DockStateLoadStateHook);
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.CRhinoUiDockBarManager::OnCWinAppSaveAllModified.rhSaveState",
                DockStateSaveStateHook);
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.CMainFrame::CreateMenuBar",
                (s, e) => {});
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.CMainFrame::ShowMenuBar",
                (s, e) => {});
            // Lists the id of every child in every container of the instance's current workspace.
            // Order follows containers, then children within each container. An id that appears in
            // two containers is added twice, because the list is not de-duplicated.
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.CRhinoTabbedDockBarDialog::GetOpenTabIds",
                (s, a) =>
                {
                    // Any of these early returns leaves both Handled and "panelIds" unset, so the
                    // host can tell a missing instance or workspace from an empty result.
                    if (!TryGetInstance(a, out var instance)) return;
                    WorkspaceData workspace = instance.CurrentWorkspace;
                    if (workspace == null) return;
                    var ids = new List<Guid>();
                    if (!workspace.TryGetChildren(out IEnumerable<ContainerData> containers)) return;
                    foreach (ContainerData container in containers)
                    foreach (IToolbarNode child in container.Children)
                        ids.Add(child.Id);

                    // Handled and the id list are set only after the whole walk finishes, so a
                    // workspace with containers but no children still answers with an empty list.
                    a.Handled(true);
                    a.Set("panelIds", ids);
                });
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.AtiveContainerItem",
                (s, a) =>
                {
                    // Handled is set only when both a UI instance and a "dockBarId" guid can be
                    // resolved from the args.
                    if (!TryGetInstance(a, out var instance)) return;
                    if (!a.TryGetGuid("dockBarId", out var containerId)) return;
                    a.Handled(true);
                });
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.SetAtiveContainerItem",
                (s, a) =>
                {
                    if (!TryGetInstance(a, out var instance)) return;
                    a.TryGetGuid("dockBarId", out Guid dockBarId);
                });
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.NamedCallbacks.RhinoUiOpenDockbarTab", OpenDockBarTab);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.NamedCallbacks.RhinoUiCloseDockbarTab", CloseDockbarTab);

            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.NamedCallbacks.RhinoUiRegisteredDockbarTabs",
                RegisteredDockBarTabs);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.NamedCallbacks.DockBarsFromId", DockBarsFromId);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.NamedCallbacks.RhinoUiIsTabVisible",
                DockBarIsTabVisible);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.NamedCallbacks.DockBarContainsEnabledTabs",
                DockBarContainsEnabledTabs);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.NamedCallbacks.RhinoUiDockBarTabUpdateIcon",
                DockBarTabUpdateIcon);
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.NamedCallbacks.OpenTabOnDockBar",
                (s, a) => {});

            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.NamedCallbacks.RhinoUiOpenCloseDockbarTab",
                (s, a) => {});

            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.OnUpdatePanelsContainers", OnUpdatePanelsContainersMenu);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.ContainersMenuOnCommand", ContainersMenuOnCommand);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.GetWindowLayoutMenuItems", GetWindowLayoutMenuItems);

            // Both toolbar menu keys forward the args to ToolBarFileController, which fills in or
            // acts on the menu items itself.
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.WindowToolBarsToAddToMenu",
                (s, a) => ToolBarFileController.WindowToolBarsToAddToMenu(a));
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.WindowToolBarsMenuOnCommand",
                (s, a) => ToolBarFileController.WindowToolBarsMenuOnCommand(a));
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.NamedCallbacks.PopUpToolBar", ShowPopUpToolBar);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.IsOSnapDockBarVisible",
                (s, a) => {});
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.ShowRhinoDockBar",
                (s, a) => {});
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.IsDockBarVisible",
                (s, a) => {});
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.ToolBarReset", ToolBarReset);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.DockLocation", DockLocation);

            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.WindowLayoutNames", GetWidowLayoutNames);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.ImportWindowLayout", ImportWindowLayout);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.RestoreWindowLayout", RestoreWindowLayout);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.DeleteWindowLayout", DeleteWindowLayout);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.WindowLayoutOnCommand", WindowLayoutOnCommand);

            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.CNamedCallbacks::GetToolBarOrContainerList",
                (s, args) => {
                    // Only when "getContainers" is present and true are the three output keys
                    // written, each as a new list. Any other request leaves the args untouched,
                    // and Handled is never set here.
                    if (args.TryGetBool("getContainers", out bool getContainers) && getContainers
                       )
                    {
                        var englishNames = new List<string>();
                        var localizedNames = new List<string>();
                        var ids = new List<Guid>();
                        args.Set("englishNames", englishNames);
                        args.Set("localizedNames", localizedNames);
                        args.Set("ids", ids);
                    }
                });

            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.GetAnalysisDisplayPage",
                GetAnalysisDisplayPage);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.AnalysisDisplayPageEvent",
                AnalysisDisplayPageEvent);

            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.NamedCallbacks.MessageFromCore",
                (s, a) => {});
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.PushStatusBarButton", PushStatusBarButton);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.CRhinoApp::SetStatusBarMessagePane",
                SetStatusBarMessagePane);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.CRhAppSettingsData::SyncStatusBarPane",
                SyncStatusBarPane);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.CRhinoStatusBar::SetHighlightUpgradePane",
                SetHighlightUpgradePane);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.CreateStatusBar",
                CreateStatusBar);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.CreateSingleMessagePane",
                CreateSingleMessagePane);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.SetMenuHelpText",
                SetMenuHelpText);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.ShowProgressMeter",
                ShowProgressMeter);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.UpdateProgressMeter",
                UpdateProgressMeter);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.UpdateProgressMeterLabel",
                UpdateProgressMeterLabel);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.HideProgressMeter",
                HideProgressMeter);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.ModelAidSettingsChangedHook",
                ModelAidSettingsChangedHook);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.GumballContextMenu.ShowHook",
                (s, a) => GumballContextMenu.ShowHook(a));
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.MRDocument.setStatusText", (s, a) => {});
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.MRDocument.showMessages:", (s, a) => {});
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.MRDocument.showCommandText:", (s, a) => {});
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.MRDocument.trimCommandText:", (s, a) => {});
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.SelectionFilterSettingsChangedHook",
                SelectionFilterSettingsChangedHook);
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.IsolateCommandFiltering",
                ShowSelectionFilterPanelHook);
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.FlashSelectionFilterControls",
                FlashSelectionFilterControls);
            // The three lock handlers share ToolbarSettings.Instance.Tabs.LockLayout as their
            // single source of truth, so a change made through one is seen by the other two.
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.ToggleLockDockedWindows",
                ToggleLockDockedWindows);
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.DockingLocationLocked",
                DockingLocationLocked);
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.LockDockingLocation",
                LockDockingLocation);

            HostUtils.RegisterNamedCallback(
                "Rhino.Resources.Assets.Rhino.TryGetSvgContent",
                (s, a) => {});

            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.ChangePanelIcon",
                (s, a) => {});
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.GetCommandPromptLocationAndState",
                (s, a) => {});
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.SyncCommandPrompt",
                (s, a) => {});
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.OnDarkModeChanged",
                OnDarkModeChanged);
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.CCommandCommandPrompt",
                (s, a) => {});

            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.CRhinoApp::HideControlBars",
                CRhinoAppHideControlBars);
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.CRhinoApp::RestoreControlBars",
                CRhinoAppRestoreControlBars);
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.CRhinoApp::RestoreFullscreen",
                CRhinoAppRestoreFullscreen);
            HostUtils.RegisterNamedCallback(
                "Rhino.UI.Internal.TabPanels.NamedCallbacks.OnDropRhcFiles",
                (s, a) => {});
        }

        private static void DockLocation(object sender, NamedParametersEventArgs args)
        {
        }

        /// <summary>
        /// Marks the load request as handled so the host takes the load as served by this layer.
        /// </summary>
        private static void DockStateLoadStateHook(object sender, NamedParametersEventArgs args)
        {
            args.Handled(true);
        }


        private static void CRhinoAppHideControlBars(object sender,
            NamedParametersEventArgs args)
        {
        }

        private static void CRhinoAppRestoreFullscreen(object sender,
            NamedParametersEventArgs args)
        {
        }

        private static void CRhinoAppRestoreControlBars(object sender,
            NamedParametersEventArgs args)
        {
        }

        /// <summary>
        /// Raised only through SetDeleteToolBarCustomizationsFlag and never cleared by this class,
        /// so once set it holds for the rest of the process. IsToolBarReset exposes it read-only.
        /// </summary>
        private static bool _toolBarReset = false;

        private static void ToolBarReset(object sender, NamedParametersEventArgs args)
        {
        }

        internal static bool IsToolBarReset => _toolBarReset;

        internal static void SetDeleteToolBarCustomizationsFlag() => _toolBarReset = true;

        private static void DockStateSaveStateHook(object sender, NamedParametersEventArgs args)
        {
        }

        private static void FloatManagedDockBarHook(object sender, NamedParametersEventArgs args)
        {
        }

        private static void DockManagedDockBarHook(object sender, NamedParametersEventArgs args)
        {
        }


        private static void ShowManagedDockBarHook(object sender, NamedParametersEventArgs args)
        {
        }


        private static void RemoveDockedWindowsCControlBar(object sender, NamedParametersEventArgs args)
        {
        }

        /// <summary>
        /// Makes LoadInitialToolbars run its loading only once per process. It is set before any
        /// loading starts, so an exception partway through still blocks a second attempt.
        /// </summary>
        private static bool _loadInitialToolbarsCalled = false;

        /// <summary>
        /// Loads the shared UI data folder first and then the custom RUI files listed in the
        /// settings. It then gives every cached file its old-model copy; all of this happens before
        /// the instance lookup, so a request without a resolvable instance still leaves the files
        /// loaded.
        /// </summary>
        private static void LoadInitialToolbars(object sender, NamedParametersEventArgs args)
        {
            if (_loadInitialToolbarsCalled) return;
            _loadInitialToolbarsCalled = true;
            // The folder is the "UI" subfolder of the application data folder; the same path is
            // built in LoadRuiForPlugin and PostLoadToolBarsAndRestoreDockBarPositionAndStates.
            string folder = Combine(ApplicationSettings.FileSettings.GetDataFolder(true),
                "UI");
            AssembledSerialization.LoadFromFolder(folder);
            LoadCustomToolbars();
            // Each file loaded gets its old-model copy, as a file the core opens does, so the
            // menu hooks and the macro SVG find its items.
            foreach (RuiFile file in RuiCache.GlobalInstance.Files)
                OldCodeExtensions.AddRuiFile(file);

            if (!TryGetInstance(args, out UIInstance instance)) return;
            RuiFile currentRui = RuiCache.GlobalInstance.Files.FirstOrDefault(f => f.DefaultRui);
            // Both the id array and the name array must be present and non-null before any pairing
            // happens.
            if (args.TryGetGuids("ruiFileIdList", out Guid[] ruiFileIds))
                if (ruiFileIds != null)
                    if (args.TryGetStrings("ruiFileList",
                            out string[] ruiFileNames))
                        if (ruiFileNames != null)
                        {
                            // Ids and names are paired by index from the back, up to the shorter
                            // array's length, so neither index can run out of range. For example,
                            // with 3 ids and 2 names, i runs 1 then 0, and the third id is never
                            // paired.
                            for (int i =
                                     Min(val1: ruiFileIds.Length, ruiFileNames.Length) -
                                     1; i >= 0; i--)
                            {
                                var id = ruiFileIds[i];
                                var file = ruiFileNames[i];
                            }
                        }
        }

        /// <summary>
        /// Reads the list of RUI file paths saved under the startup setting and adds each one that
        /// the cache does not already hold. If the setting is missing, nothing happens.
        /// </summary>
        public static void LoadCustomToolbars()
        {
            if (PersistentSettings.RhinoAppSettings.TryGetStringList("Toolbars.StartupSettings.RuiFiles",
                    out var list))
            {
                foreach (string file in list)
                {
                    // A path already in the cache is skipped, so files loaded earlier, such as
                    // from the UI folder, are not deserialized a second time.
                    if (!RuiCache.GlobalInstance.TryGetRuiFile(file, out var rf))
                    {
                        // A file is added only when its deserialization passes
                        // IsSuccessWithTolerance at Severity.Err. A file that fails is skipped
                        // silently and the loop moves on to the next path.
                        if (AssembledSerialization.TryDeserialize(file, out RuiFile ruiFile)
                            .IsSuccessWithTolerance(IO.Severity.Err))
                        {
                            RuiCache.GlobalInstance.TryAddRuiFile(ruiFile);
                        }
                    }
                }
            }
        }

        private static void MacDockBarFromSystemDockBarId(uint documentRuntimeSerialNumber,
            Guid dockBarId, string name)
        {
        }

        /// <summary>
        /// Decides whether a RUI file suits the running platform. A null file or null document
        /// gives false. A path ending in "_win.rui" is rejected on OSX and one ending in "_mac.rui"
        /// is rejected on Windows, both matched case-insensitively. For example, "Tools_WIN.rui" on
        /// OSX gives false, while "Tools.rui" gives true on either platform.
        /// </summary>
        private static bool TryLoadRuiFile(RhinoDoc doc, RuiFile? file)
        {
            if (file == null) return false;
            if (doc == null) return false;
            if (RunningOnOSX && file.FilePath.EndsWith("_win.rui",
                    StringComparison.OrdinalIgnoreCase)) return false;
            if (HostUtils.RunningOnWindows && file.FilePath.EndsWith("_mac.rui",
                    StringComparison.OrdinalIgnoreCase)) return false;
          
            return true;
        }

        /// <summary>
        /// Finds and loads the RUI file that belongs to a plug-in. It needs both the plug-in id and
        /// the plug-in file name, and it reloads the shared UI folder before searching.
        /// </summary>
        private static void LoadRuiForPlugin(object sender, NamedParametersEventArgs args)
        {
            if (!args.TryGetGuid("plugInId", out Guid plugInId)) return;
            if (!args.TryGetString("plugInFileName",
                    out string plugInFileName)) return;
            string folder = Combine(ApplicationSettings.FileSettings.GetDataFolder(true),
                "UI");
            AssembledSerialization.LoadFromFolder(folder);
            // If no RUI file can be located next to or below the plug-in, the handler stops
            // without touching the cache.
            if (RuiFileNameFromPlugIn(plugInFileName) is not Some<string> ruiFileName)
                return;

            // A file whose deserialization fails at Severity.Err tolerance is not added.
            if (AssembledSerialization.TryDeserialize(ruiFileName.Value,
                    out RuiFile ruiFile).IsFailureWithTolerance(IO.Severity.Err))
                return;
            // The settings are updated only after the cache accepts the file under this plug-in
            // id. When TryAddRuiFile returns false, nothing is persisted.
            if (!RuiCache.GlobalInstance.TryAddRuiFile(ruiFile, plugInId)) return;
            RuiCache.UpdateSettings(RuiCache.GlobalInstance);
        }

        /// <summary>
        /// Exists here is Directory.Exists, brought in by the static using of System.IO.Directory.
        /// So when the given name is really a folder, that folder and its subfolders are searched
        /// and the result is returned as is. Otherwise the plug-in's own folder is searched
        /// recursively, then only the top of its parent folder is checked. For example,
        /// "A/B/Foo.rhp" looks for Foo.rui in A/B and below, then in A.
        /// </summary>
        private static Option<string> RuiFileNameFromPlugIn(string plugInFileName)
        {
            if (string.IsNullOrEmpty(plugInFileName)) return Option.None;

            //Rhino sends the filename of the plug-ins .DLL or .RHP
            //We're looking for the .RUI
            string ruiFileName = GetFileNameWithoutExtension(plugInFileName) + ".rui";

            if (Exists(plugInFileName)) return FindRuiFile(plugInFileName, ruiFileName, level: 0);

            string folder = GetDirectoryName(plugInFileName);
            string file = FindRuiFile(folder, ruiFileName, level: 0).UnwrapOr(string.Empty);
            if (!string.IsNullOrEmpty(file))
                return file;

            string parentFolder = GetDirectoryName(folder);

            // A plug-in folder at the root of a drive has no parent, so the search ends with no
            // result.
            if (string.IsNullOrEmpty(parentFolder))
                return Option.None;
            file = Combine(parentFolder, ruiFileName);

            // The string converts implicitly to Option<string>, and the cast keeps both branches
            // of the conditional the same type.
            return System.IO.File.Exists(file) ? (Option<string>)file : Option.None;
        }

        /// <summary>
        /// Look for the first RUI file in the plug-ins installation folder
        /// </summary>
        private static Option<string> FindRuiFile(string directory,
            string ruiFileName, int level)
        {
            // Searches depth first for the named file. It checks the given folder itself before
            // descending and returns the first match found in the order GetDirectories lists
            // subfolders.
            if (string.IsNullOrEmpty(directory)) return Option.None;

            string path = Combine(directory, ruiFileName);
            if (System.IO.File.Exists(path)) return path;
            // The check runs before the subfolders are read, so a folder at level 4 is still
            // examined for the file but not descended. The start folder plus four nested levels
            // are therefore searched.
            if (level >= 4) return Option.None;
            {
                // Exceptions from GetDirectories, such as for a folder that cannot be read, are
                // not caught here and reach the caller.
                var folders = GetDirectories(directory);
                if (folders == null || folders.Length == 0) return Option.None;

                foreach (string folder in folders)
                {
                    // A None from the recursive call casts to null and becomes an empty string,
                    // which makes the loop go on to the next sibling folder.
                    path = (FindRuiFile(folder, ruiFileName, level + 1) as Some<string>)?.Value ?? string.Empty;

                    if (!string.IsNullOrEmpty(path))
                        return path;
                }
            }

            return Option.None;
        }

        private static Dictionary<Guid, string> LoadedPlugInRuiFiles
        {
            get;
        } = new Dictionary<Guid, string>();

        /// <summary>
        /// ToArray returns a snapshot, so callers can iterate it while the dictionary changes
        /// later.
        /// </summary>
        internal static IEnumerable<KeyValuePair<Guid, string>>
            GetLoadedPlugInRuiFiles() => LoadedPlugInRuiFiles.ToArray();

        private static void DebugMessage(string message)
        {
        }

        /// <summary>
        /// Set to true only when RestoreTabPanelCollections finishes its body without an exception,
        /// and never set back to false in this class.
        /// </summary>
        internal static bool TabPanelsInitialized { get; private set; }
        static bool _loadAndRestoreOnWindows = HostUtils.RunningOnWindows;

        /// <summary>
        /// Read once when the type initializes, so the platform checks in TryLoadRuiFile do not
        /// call into HostUtils each time.
        /// </summary>
        private static bool RunningOnOSX { get; } = HostUtils.RunningOnOSX;

        /// <summary>
        /// Restores panel collections for the document named in the args, or creates the default
        /// ones when there is no window layout. If no UI instance can be resolved, it returns
        /// before the try block, so "initialized" is never written.
        /// </summary>
        private static void RestoreTabPanelCollections(object sender, NamedParametersEventArgs args)
        {
            if (!TryGetInstance(args, out UIInstance instance)) return;
            using (new SloppyFpuCall())
            {
                try
                {
                    HostUtils.RecordInitInstanceTime(
                        "Start of C# Rhino.UI.TabPanels.NamedCallbacks.RestoreTabPanelCollections");

                    // The layout is looked up for the document carried by the args; a null result
                    // means there is no saved layout to restore from.
                    var windowLayout =
                        WindowLayoutFile.Instance(args
                            .Document());
                    if (windowLayout == null)
                    {
                        CreateDefaultCollections();
                    }
                    else
                    {
                        // The discard evaluates the DockBars getter and throws its value away.
                        _ = windowLayout.DockBars;
                    }

                    HostUtils.RecordInitInstanceTime(
                        "End of C# Rhino.UI.TabPanels.NamedCallbacks.RestoreTabPanelCollections");

                    TabPanelsInitialized = true;
                }
                catch (Exception e)
                {
                    // Exceptions are logged and not rethrown, so the host is not interrupted;
                    // TabPanelsInitialized then keeps its earlier value.
                    TabPanelUtilities.DumpException(e);
                }
                finally
                {
                    // Runs after success or failure alike, so the host always receives
                    // "initialized" = true once an instance has been found. TabPanelsInitialized
                    // is what records whether the restore actually worked.
                    args.Set("initialized", true);
                }
            }
        }

        /// <summary>
        /// Loads the UI folder into the instance's assembler and activates the first workspace
        /// found. It takes RUI files in cache order and uses the first workspace of the first file
        /// that has any. It then loads floating windows and recalculates the main layout.
        /// </summary>
        private static void PostLoadToolBarsAndRestoreDockBarPositionAndStates(object sender, NamedParametersEventArgs args)
        {
            if (!TryGetInstance(args, out UIInstance instance)) return;
            string folder = Combine(ApplicationSettings.FileSettings.GetDataFolder(true),
                "UI");
            var ui = new Assemblers.UIAssembler(instance);
            ui.LoadFromFolder(folder);

            WorkspaceData workspace = null;
            foreach (RuiFile file in RuiCache.GlobalInstance.Files)
            {
                workspace = file.Workspaces.FirstOrDefault();
                if (workspace != null) break;
            }

            // With no workspace in any cached file, the handler returns without setting Handled.
            if (workspace == null) return;
            // The workspace must become current before LoadFloating runs and before the layout is
            // recalculated for the instance's document serial number.
            instance.TrySetCurrentWorkspaceFile(workspace);
            ui.LoadFloating(instance);
            TabPanelDockBars.RecalculateRhinoLayout(instance.DocumentSerialNumber);
            args.Handled(true);
        }

        /// <summary>
        /// Creates two default panel collections, each under a fixed id with its own dock location
        /// and selected panel. The non-short-circuit | makes both Create calls run even when the
        /// first one succeeds. The result is true when either collection is created.
        /// </summary>
        private static bool CreateDefaultCollections()
        {
            return TabPanelCollection.Create((RhinoDoc)null,
                       Localization.LocalizeString("Render", TabPanelUtilities.Assembly, 2071),
                       new Guid("5B89A097-0F5A-0D83-C95F-6035C2E907E1"), ControlBarDockLocation.Floating,
                       false, PanelIds.Environment,
                       new[] { PanelIds.Environment, PanelIds.LightManager, PanelIds.Sun, PanelIds.GroundPlane }) != null |
                   TabPanelCollection.Create((RhinoDoc)null,
                       Localization.LocalizeString("Rhinoceros", TabPanelUtilities.Assembly, 2072),
                       new Guid("5A5B89A0-830F-C90D-5F60-35C2E907E18C"), ControlBarDockLocation.Right,
                       true, PanelIds.ContextHelp,
                       new[]
                       {
                           PanelIds.ObjectProperties, PanelIds.Layers, PanelIds.Rendering, PanelIds.Materials,
                           PanelIds.Libraries, PanelIds.ContextHelp
                       }) != null;
        }
        
        private static int SizeFromHost(object host, string propertyName) 
        {
            return 1;
        }
        /// <summary>
        /// Creates an analysis display page for the given dock bar and document. It returns its
        /// size, window handle and runtime serial number so the host can embed and address it.
        /// Nothing is written when either input is missing or no panel is created, and Handled is
        /// never set.
        /// </summary>
        private static void GetAnalysisDisplayPage(object sender,
    NamedParametersEventArgs args)
{
            if (!args.TryGetDockBarId(out Guid modelAidDockBarId)) return;
            if (!args.TryGetRhinoDoc(out RhinoDoc activeDoc)) return;
            AnalysisDisplayPanelInstance panel =
                AnalysisDisplayPanels.NewPanelInstance(activeDoc, modelAidDockBarId);
            if (panel != null)
            {
                args.Set("width",
                    SizeFromHost(panel.Host, "Width"));
                args.Set("height", SizeFromHost(panel.Host,"Height"));
                args.SetWindowHandle("hwnd", panel.Hwnd);
                args.Set("runtimeSerialNumber",panel.RuntimeSerialNumber);
            }
        }

 


        /// <summary>
        /// Passes a page event on to AnalysisDisplayPanels. Both the page's runtime serial number
        /// and the event id must be present, or nothing is sent.
        /// </summary>
        private static void AnalysisDisplayPageEvent(object sender,
            NamedParametersEventArgs args)
        {
            if (!args.TryGetUnsignedInt("runtimeSerialNumber",
                    out uint runtimeSerialNumber))return;
            if (!args.TryGetInt("eventId", out int action)) return;
            AnalysisDisplayPanels.AnalysisDisplayPageEvent(runtimeSerialNumber, action);
        }
        
        /// <summary>
        /// Tries the document serial key first, then the older "rhino_doc_sn" and "docSN" keys, and
        /// finally the window serial number. The &amp;&amp; chain stops at the first read that
        /// succeeds. A zero serial counts as missing, so a document serial that is present but 0
        /// stops the search and the method returns false without trying the window serial.
        /// </summary>
        private static bool TryGetSerialNumber(this NamedParametersEventArgs args, out uint serialNumber)
        {
            if (!args.TryGetDocumentRuntimeSerialNumber(out serialNumber)
                //KeyDocumentSerialNumber was removed, but there some commands calling some named callbacks that haven't been updated
                && !args.TryGetUnsignedInt("rhino_doc_sn", out serialNumber)
                && !args.TryGetUnsignedInt("docSN", out serialNumber))
            {
                args.TryGetWindowRuntimeSerialNumber(out serialNumber);
            }

            return serialNumber != 0U;
        }

        private static bool TryGetRhinoDoc(this NamedParametersEventArgs args,
            out RhinoDoc doc)
        {
            // The success flag is ignored, so a missing serial passes through as 0, and the
            // outcome rests only on whether a document comes back.
            args.TryGetSerialNumber(out uint runtimeId);
            doc = RhinoDoc.FromRuntimeSerialNumber(runtimeId);
            return doc != null;
        }

        /// <summary>
        /// Resolves a UI instance from the serial numbers in the args. On Windows, a request with
        /// no nonzero serial falls back to the first entry that UIInstance.Instances enumerates; if
        /// that collection is empty, the default pair's null Value gives false. On other systems, a
        /// missing serial simply gives false.
        /// </summary>
        private static bool TryGetInstance(this NamedParametersEventArgs args,
            out UIInstance instance)
        {
            if (Current.OS == OS.Windows)
            {
                //there may be some leftover calls that are passing a 0 for the serial number
                //In that case, the first instance should be used
                instance = null;
                if (args.TryGetSerialNumber(out uint tmpSerialNumber))
                {
                    // When a serial is found, the lookup result is returned directly; the
                    // first-instance fallback is used only when no serial is found at all.
                    return UIInstance.TryGetNewOrExistingInstance(tmpSerialNumber,
                        out instance);
                }

                instance = UIInstance.Instances.FirstOrDefault().Value;
                return instance != null;
            }

            if (args.TryGetSerialNumber(out uint serialNumber))
            {
                return UIInstance.TryGetNewOrExistingInstance(serialNumber, out instance);
            }

            instance = null;
            return false;
        }

        /// <summary>
        /// Reads the "dockBarId" key that several handlers here use to name a dock bar.
        /// </summary>
        public static bool TryGetDockBarId(this NamedParametersEventArgs args, out Guid dockBarId)
        {
            return args.TryGetGuid("dockBarId", out dockBarId);
        }

        private static void ShowPopUpToolBar(object sender, NamedParametersEventArgs args)
        {
            // Handled is set before any check, so the host takes the request as served even when
            // the instance or toolbar name is missing.
            args.Handled(true);
            if (!TryGetInstance(args, out UIInstance instance)) return;
            if (!args.TryGetString("toolBarName", out var toolBarName)) return;
            // The pop-up opens at the current mouse position unless the args carry a "location"
            // point, which is converted to Eto coordinates and used instead.
            Point location = (Eto.Drawing.Point) Eto.Forms.Mouse.Position;
            if (args.TryGetPoint2i("location", out System.Drawing.Point loc))
                location = loc.ToEto();
            PopUpToolBarForm.PopUp(instance.Doc, toolBarName, location);
        }

        private static void RegisterUnmanagedPanel(object sender, NamedParametersEventArgs args)
        {
            // A missing or empty factory id throws back to the host instead of returning quietly.
            if (!args.TryGetGuid("factoryId", out var panelId) || panelId.IsEmpty())
            {
                throw new ArgumentException("factoryId Can't be Empty", "factoryId");
            }

            // A panel id that already has a definition is left alone, so registering the same id
            // twice does nothing the second time.
            if (PanelSystem.Definition(panelId) is { } def) return;

            TabPanels.RegisterUnmanagedPanel(args);
        }


        private static void DockWindowsCControlBar(object sender,
            NamedParametersEventArgs args)
        {
            args.TryGetUnsignedInt("dockSite", out uint value);
            if (!Enum.IsDefined(typeof(ControlBarDockLocation), value)) return;
            if (!args.TryGetWindowHandle("hwnd", out var windowHandle) &&
                windowHandle != IntPtr.Zero) return;
            args.Handled(true);
        }

        /// <summary>
        /// Answers the host's fixed-layout query for a dock side with the size of the instance's
        /// matching container. A side with no child data nodes reports 0 by 0. The incoming "size"
        /// is read as a required input but is always overwritten.
        /// </summary>
        private static void DockBarCalcFixedLayout(object sender, NamedParametersEventArgs args)
        {
            if (!args.TryGetUnsignedInt("dockSite", out uint value)) return;
            if (!Enum.IsDefined(typeof(ControlBarDockLocation), value)) return;
            if (!args.GetEtoSize("size", out var size)) return;
            if (!TryGetInstance(args, out UIInstance instance)) return;
            var location = (ControlBarDockLocation) value;
            // Only the four side locations map to a container. Any other defined location gives
            // null and so reports 0 by 0.
            FlexiContainer container = location switch
            {
                ControlBarDockLocation.Left => instance.Left,
                ControlBarDockLocation.Right => instance.Right,
                ControlBarDockLocation.Top => instance.Top,
                ControlBarDockLocation.Bottom => instance.Bottom,
                _ => null
            };
            // A null anywhere in the chain makes the lifted comparison null > 0 false. For
            // example, a Left container with no Child gives new Size(0, 0), while one with 2
            // children gives container.Size.
            var newSize = container?.Child?.Data?.Children?.Count > 0
                ? container.Size
                : new Size(0, 0);

            args.SetEtoSize("size", newSize);
            args.Handled(true);
        }

        /// <summary>
        /// Gives the host the instance's side panel for a dock location, together with its native
        /// handle, the document serial and the container id for that location. Unlike
        /// TryGetInstance, it needs an explicit document runtime serial number and has no fallback.
        /// </summary>
        private static void GetCRhUiDockBarClient(object sender, NamedParametersEventArgs args)
        {
            if (!args.TryGetUnsignedInt("dockSite", out uint value)) return;
            if (!Enum.IsDefined(typeof(ControlBarDockLocation), value)) return;
            if (!args.TryGetDocumentRuntimeSerialNumber(out uint serialNumber)) return;
            var windowRuntimeSerialNumber = args.WindowRuntimeSerialNumber();
            // The document comes from the args when they name one, otherwise from the active
            // document; its serial is what gets written to "runtimeSerialNumber".
            RhinoDoc doc = args.Document() ?? RhinoDoc.ActiveDoc;
            Guid containerId = TabPanelDockSite.IdFromControlBarDockLocation((ControlBarDockLocation) value);
            if (!UIInstance.TryGetNewOrExistingInstance(serialNumber, out UIInstance instance))
            {
                return;
            }

            // The same location-to-container mapping as in DockBarCalcFixedLayout. Locations other
            // than the four sides yield null and are answered with Handled(false).
            Eto.Forms.Panel panel = (ControlBarDockLocation) value switch
            {
                ControlBarDockLocation.Left => instance.Left,
                ControlBarDockLocation.Right => instance.Right,
                ControlBarDockLocation.Top => instance.Top,
                ControlBarDockLocation.Bottom => instance.Bottom,
                _ => null
            };
            if (panel == null)
            {
                args.Handled(false);
                return;
            }

            args.Set("runtimeSerialNumber",
                doc.RuntimeSerialNumber);
            args.Set("dockBarId", containerId);
            args.SetWindowHandle("hwnd", panel.NativeHandle);
            // The indexer overwrites a key already present, so a repeat request for the same
            // panel succeeds.
            panel.Properties["DocumentRuntimeSerialNumber"] = serialNumber;
            // The panel is tagged as in use and with the document serial it was given to; both
            // values are stored in the panel's property bag.
            panel.Properties["InUse"] = true;

            args.Handled(true);
        }

        private static void SelectionFilterSettingsChangedHook(object sender,
            NamedParametersEventArgs args)
        {
        }

        private static void ShowSelectionFilterPanelHook(object sender,
            NamedParametersEventArgs args)
        {
        }

        private static void FlashSelectionFilterControls(object sender, NamedParametersEventArgs args)
        {
        }

        /// <summary>
        /// This handler and the ones after it up to ModelAidSettingsChangedHook pass the args
        /// unchanged to the matching StatusBar method. That method reads and writes the keys
        /// itself.
        /// </summary>
        private static void PushStatusBarButton(object sender, NamedParametersEventArgs args)
        {
            StatusBar.PushStatusBarButton(args);
        }

        private static void SetStatusBarMessagePane(object sender, NamedParametersEventArgs args)
        {
            StatusBar.SetStatusBarMessagePane(args);
        }

        private static void SyncStatusBarPane(object sender, NamedParametersEventArgs args)
        {
            StatusBar.SyncStatusBarPane(args);
        }

        private static void SetHighlightUpgradePane(object sender, NamedParametersEventArgs args)
        {
            StatusBar.SetHighlightUpgradePane(args);
        }

        private static void CreateStatusBar(object sender, NamedParametersEventArgs args)
        {
            StatusBar.CreateStatusBar(args);
        }

        private static void CreateSingleMessagePane(object sender, NamedParametersEventArgs args)
        {
            StatusBar.CreateSingleMessagePane(args);
        }

        private static void SetMenuHelpText(object sender, NamedParametersEventArgs args)
        {
            StatusBar.SetMenuHelpText(args);
        }

        private static void ShowProgressMeter(object sender, NamedParametersEventArgs args)
        {
            StatusBar.ShowProgressMeter(args);
        }

        private static void UpdateProgressMeter(object sender, NamedParametersEventArgs args)
        {
            StatusBar.UpdateProgressMeter(args);
        }

        private static void UpdateProgressMeterLabel(object sender, NamedParametersEventArgs args)
        {
            StatusBar.UpdateProgressMeterLabel(args);
        }

        private static void HideProgressMeter(object sender, NamedParametersEventArgs args)
        {
            StatusBar.HideProgressMeter(args);
        }

        private static void ModelAidSettingsChangedHook(object sender, NamedParametersEventArgs args)
        {
            StatusBar.ModelAidSettingsChangedHook(args);
        }

        /// <summary>
        /// The args are ignored; ThemeSettings handles the mode change on its own.
        /// </summary>
        public static void OnDarkModeChanged(object sender,
            NamedParametersEventArgs args)
        {
            ThemeSettings.OnDarkModeChanged();
        }


        private static void OpenDockBarTab(object sender, NamedParametersEventArgs args)
        {
            // The request must name a factory id that resolves to its panel definitions before any
            // flag is read.
            if (!args.FactoryId(out Guid guid, out PanelDefinition definition,
                    out TabPanelDefinition tabPanelDefinition)) return;
            args.TryGetBool("forceSingleTab", out bool forceSingleTab);
            args.TryGetBool("makeSelectedTab", out bool makeSelectedTab);
        }

        private static void CloseDockbarTab(object sender, NamedParametersEventArgs args)
        {
        }

        private static void RegisteredDockBarTabs(object sender, NamedParametersEventArgs args)
        {
        }

        private static void DockBarsFromId(object sender, NamedParametersEventArgs args)
        {
        }

        /// <summary>
        /// Reports whether the panel or toolbar named by the factory id sits in any container of
        /// the instance's current workspace. With no instance, no resolvable id or no current
        /// workspace, it returns without writing "isVisible", and Handled is never set.
        /// </summary>
        private static void DockBarIsTabVisible(object sender, NamedParametersEventArgs args)
        {
            if (!TryGetInstance(args, out UIInstance instance)) return;
            if (!args.FactoryId(out Guid guid, out PanelDefinition definition,
                    out TabPanelDefinition tabPanelDefinition)) return;
            args.TryGetBool("isSelectedTab", out bool isSelectedTab);
            var workspace = instance.CurrentWorkspace;
            if (workspace == null) return;
            bool isVisible = false;
            // The search stops at the first toolbar or panel whose non-empty id matches the
            // factory id, in the containers of the dock sites' bands.
            workspace.TryGetChildren(out IEnumerable<ContainerData> containers);
            foreach (var container in containers)
            {
                // The outer loop stops once a match has been found in an earlier container.
                if (isVisible) break;
                foreach (var child in container.Children.OfType<IToolbarOrPanel>())
                {
                    // The Guid.Empty checks mean an empty factory id never matches, even against
                    // an item whose id is also empty.
                    if (child is ReferencedToolbar toolBar && (guid == toolBar.Id &&
                                                        toolBar.Id != Guid.Empty))
                    {
                        isVisible = true;
                        break;
                    }

                    if (child is ReferencedPanel panelItem && (guid == panelItem.Id &&
                                                         panelItem.Id != Guid.Empty))
                    {
                        isVisible = true;
                    }

                    // A panel match sets the flag without breaking, so this check ends the inner
                    // loop for that case.
                    if (isVisible) break;
                }
            }
            // The answer is written only after the search, and is false when no container holds a
            // matching item.
            args.Set("isVisible", isVisible);
        }

        private static void DockBarContainsEnabledTabs(object sender, NamedParametersEventArgs args)
        {
        }

        private static void DockBarTabUpdateIcon(object sender, NamedParametersEventArgs args)
        {
            args.FactoryId(out Guid guid, out PanelDefinition definition, out TabPanelDefinition tabPanelDefinition);
        }
        
        private static void GetWindowLayoutMenuItems(
            object sender,
            NamedParametersEventArgs args)
        {
        }

        private static void WindowLayoutOnCommand(object sender,
            NamedParametersEventArgs args)
        {

        }

        private static void ImportWindowLayout(object sender, NamedParametersEventArgs args)
        {
            // "result" starts as false, so every early return reports failure to the caller.
            args.Set("result", false);
            if (!args.TryGetString("filename", out string filename)) return;
            // The file named by "filename" must deserialize into a workspace before any cache file
            // is touched.
            if (AssembledSerialization.TryDeserialize(filename, out WorkspaceData workspaceData)
                .IsFailureWithTolerance(IO.Severity.Err)) return;
           
            // The imported layout is added only to the first cached file whose id equals
            // RuiFile.DefaultRuiId; other files are not changed.
            foreach (var file in RuiCache.GlobalInstance.Files)
            {
                if (file.Id == RuiFile.DefaultRuiId)
                {
                    file.TryAdd(workspaceData);
                    break;
                }
            }
            args.Set("result", true);
        }

        private static void GetWidowLayoutNames(object sender, NamedParametersEventArgs args)
        {
            // "result" becomes true only when a "defaults" boolean is present in the args.
            args.Set("result", false);
            if (!args.TryGetBool("defaults", out bool defaults)) return;
            args.Set("result", true);
        }

        /// <summary>
        /// Makes the named layout the instance's current workspace. "result" is true only when both
        /// the name and the instance resolve and TrySetCurrentWorkspaceFile succeeds.
        /// </summary>
        private static void RestoreWindowLayout(object sender, NamedParametersEventArgs args)
        {
            args.Set("result", false);
            if (!args.TryGetString("name", out string name)) return;
            if (!TryGetInstance(args, out UIInstance instance)) return;

            if (!instance.TrySetCurrentWorkspaceFile(name))
                return;
            args.Set("result", true);
        }

        /// <summary>
        /// Removes the first workspace whose UniqueName equals the given name. The two-string
        /// Equals compares ordinally and case-sensitively. Files and their workspaces are searched
        /// in cache order.
        /// </summary>
        private static void DeleteWindowLayout(object sender, NamedParametersEventArgs args)
            {
                args.Set("result", false);
                if (!args.TryGetString("name", out string name)) return;
                foreach (var file in RuiCache.GlobalInstance.Files)
                {
                    foreach (var workspace in file.Workspaces)
                    {
                        if (string.Equals(workspace.UniqueName, name))
                        {
                            // The cast picks the IToolbarNode overload of TryRemove. The method
                            // returns right after the first match, so a later workspace with the
                            // same name stays in place.
                            var result = file.TryRemove((IToolbarNode)workspace);
                            args.Set("result", result);
                            return;
                        }
                    }
                }
                // Reached only when no workspace in any file matches the name.
                args.Set("result", false);
            }
    }
}
