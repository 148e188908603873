/*
 * Sets up the managed UI layer: it installs hooks and registers many named callbacks that native
 * code can invoke by string, connects native event logging to analytics, and arranges for default
 * content to be restored. Initialize runs its body at most once per process, and Rhino core skips
 * the UI-specific work, with an early return partway through. When RhinoApp.Initialized fires, the
 * content kinds are restored; blocks are restored on a background task that shares a cancellation
 * source with StopBlocksLocalization. OnLogEventHook turns each native logging event into
 * analytics entries, but only while internet access and usage statistics are both allowed.
 */
#pragma warning disable 1591

using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Rhino;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using System.Diagnostics;

using Rhino.UI.Internal;
using Rhino.UI.Interop;
using Rhino.UI.DialogPanels;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Forms.Internal;
using Rhino.ContentManager;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.TabPanels;

namespace Rhino.UI.Runtime
{
    internal static class Initialization
    {
        /// <summary>
        /// Guards Initialize. It is set before any registration happens, so if a step later throws,
        /// a second call still returns at once and leaves the remaining registrations undone.
        /// </summary>
        static bool g_initialized;
        /// <summary>
        /// Guards the body of the RhinoApp.Initialized handler. It is set only after every restore
        /// has finished, so if a restore throws, a later raise of the event runs all restores
        /// again, blocks included.
        /// </summary>
        static bool initialized = false;

        /// <summary>
        /// Signature of the logging callback handed to native code: three pointers to strings,
        /// which OnLogEventHook reads with StringWrapper, and an unsigned value.
        /// </summary>
        internal delegate bool LogEventCallback(IntPtr Category, IntPtr Action, IntPtr Label, uint Value);

        /// <summary>
        /// Kept in a static field so the delegate whose pointer native code holds stays referenced
        /// for as long as the class lives.
        /// </summary>
        static readonly LogEventCallback g_log_event_hook = OnLogEventHook;
        /// <summary>
        /// Sentinel compared against the incoming Value in OnLogEventHook. When they are equal, the
        /// event is recorded with its label as a string instead of as a number.
        /// </summary>
        private static uint unset_value = 98767656;

        public static void Initialize()
        {
            if (g_initialized)
                return;
            // Set before any work, so re-entrant or repeated calls do nothing.
            g_initialized = true;

            Interop.Hooks.SetHooks();

            // Everything in this block needs the full desktop UI, so Rhino core skips it; only the
            // callback registrations after the block run there.
            if (!Rhino.Runtime.HostUtils.RunningOnRhinoCore)
            {
                RhinoUiSystemPages.SetHooks();
                // Default colors are set up on every non-core platform except macOS.
                if (!Rhino.Runtime.HostUtils.RunningOnOSX)
                    DefaultColors.Initialize();

                // New window layouts use NewCallbacks and a ToolbarSettings instance. Otherwise
                // the older NamedCallbacks are used, and ToolbarSettings.Instance is replaced only
                // when new toolbars are on; when they are off it keeps whatever value it already
                // had.
                if (ToolbarSettings.UseNewWindowLayouts)
                {
                    NewCallbacks.SetNamedCallbacks();
                    ToolbarSettings.Instance = new ToolbarSettings(false);
                }
                else
                {
                    NamedCallbacks.SetNamedCallbacks();

                    if (ToolbarSettings.UseNewToolbars)
                    {
                        ToolbarSettings.Instance = new OldToolbarSettings(false);
                    }
                }

                // register dialog panels
                DialogPanels.Core.Register();

                // Follows the same UseNewToolbars switch as the toolbar settings above, so the
                // toolbar hooks match the settings object chosen.
                if (ToolbarSettings.UseNewToolbars)
                    CRhNewToolbarHooks.SetHooks();
                else
                    CRhToolbarHooks.SetHooks();

                // The GCHandle keeps the delegate reachable while native code may call it through
                // the pointer passed on the next line.
                _loggingProcHandle = GCHandle.Alloc(g_log_event_hook);
                Interop.UnsafeNativeMethods.RHC_SetEventLoggingCallback(g_log_event_hook);

                // On Windows, template localization waits until native code invokes the named
                // callback; on other platforms it runs right away, inside Initialize.
                if (Rhino.Runtime.HostUtils.RunningOnWindows)
                {
                    Rhino.Runtime.HostUtils.RegisterNamedCallback("LocalizeTemplateFiles", (s, e) =>
                    {    
                        LocalizeTemplateFiles();
                    });
                }
                else 
                {
                    LocalizeTemplateFiles();
                }

                // Studio content is restored only when native code asks for it by name, not at
                // startup.
                Rhino.Runtime.HostUtils.RegisterNamedCallback("RestoreDefaultRenderContent", (s, e)=>{
                    RestoreDefaultRenderContent();
                });

                // Content restoration waits until the application reports that it has finished
                // initializing.
                RhinoApp.Initialized += (s, e) => 
                {
                    if (!initialized)
                    {
                        Stopwatch sw = new Stopwatch();
                        sw.Start();

                        {
                            // A fresh source is created each time this body runs, and its token is
                            // handed to the blocks ContentManager so StopBlocksLocalization can
                            // cancel that restore.
                            cts_blocks = new CancellationTokenSource();
                            // The blocks restore runs on the thread pool and is not awaited, so
                            // the restores below proceed at the same time, synchronously on the
                            // thread that raised Initialized.
                            task_blocks = Task.Run(()=> 
                            {
                                new ContentManager.ContentManager()
                                {
                                    ShouldLocalize = true,
                                    Type = ContentManagerType.Blocks,
                                    Token = cts_blocks.Token
                                }.RestoreContent();
                            });
                        }

                        new ContentManager.ContentManager()
                        {
                            // Hatch patterns are restored on every platform, but localized only on
                            // Windows.
                            ShouldLocalize = Rhino.Runtime.HostUtils.RunningOnWindows,
                            Type = ContentManagerType.HatchPatterns
                        }.RestoreContent();

                        new ContentManager.ContentManager()
                        {
                            ShouldLocalize = true,
                            Type = ContentManagerType.Materials
                        }.RestoreContent();

                        new ContentManager.ContentManager()
                        {
                            ShouldLocalize = true,
                            Type = ContentManagerType.Environment
                        }.RestoreContent();

                        new ContentManager.ContentManager()
                        {
                            ShouldLocalize = true,
                            Type = ContentManagerType.Lights
                        }.RestoreContent();

                        // Bazaar materials are restored only on Windows.
                        if (Rhino.Runtime.HostUtils.RunningOnWindows)
                        {
                            new ContentManager.ContentManager()
                            {
                                ShouldLocalize = true,
                                Type = ContentManagerType.BazaarMaterials
                            }.RestoreContent();
                        }

                        sw.Stop();

                        initialized = true;
                    }
                };

                // Blocks localization can be stopped both by native code through this named
                // callback and by the application closing.
                Rhino.Runtime.HostUtils.RegisterNamedCallback("StopBlocksLocalization", (s, e) =>
                {
                    StopBlocksLocalization();
                });

                RhinoApp.Closing += (s, e) =>
                {
                    StopBlocksLocalization();
                };
            }

            // The registrations from here to the next core check are made on Rhino core and on the
            // full UI alike.
            Rhino.Runtime.HostUtils.RegisterNamedCallback("AnalyticsAddListValue", CallsFromCpp.AnalyticsAddListValue);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("LogPluginLoad", CallsFromCpp.LogPluginLoad);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("LogGeometryError", UI.Forms.GeometryErrorReportDialog.LogGeometryError);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("GetDotNetStackTrace", CallsFromCpp.GetDotNetStackTrace);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowUpdateVideoDriverForm", CallsFromCpp.ShowUpdateVideoDriversForm);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("GetLoggedInUserName", CallsFromCpp.GetLoggedInUserName);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("GetOperatingSystemInstallType", CallsFromCpp.GetOperatingSystemInstallType);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("GetLoggedInUserAvatarAsBase64", CallsFromCpp.GetLoggedInUserAvatarAsBase64);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("GetDotNetInformation", CallsFromCpp.GetDotNetInformation);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("GetDotNetRuntime", CallsFromCpp.GetDotNetRuntime);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("GetDotNetStackTrace", CallsFromCpp.GetDotNetStackTrace);
            // These dialogs need the desktop UI, so they are registered only when not on Rhino
            // core.
            if (!Rhino.Runtime.HostUtils.RunningOnRhinoCore)
            {
                Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowUndoRedoDialog", CallsFromCpp.ShowUndoRedoDialog);
                Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowInfoMessageWithDontShowAgain", CallsFromCpp.ShowInfoMessageWithDontShowAgain);
                Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowHatchCreationForm", CallsFromCpp.ShowHatchCreationForm);
                Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowBridgeForm", CallsFromCpp.ShowBridgeForm);
                Rhino.Runtime.HostUtils.RegisterNamedCallback("CloseBridgeForm", CallsFromCpp.CloseBridgeForm);
            }
            Rhino.Runtime.HostUtils.RegisterNamedCallback("GetBlockAttributeValue", CallsFromCpp.GetBlockAttributeValue);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("GetBlockAttributesFromTextObject", CallsFromCpp.GetBlockAttributesFromTextObject);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("GetBlockAttributesFromString", CallsFromCpp.GetBlockAttributesFromString);
            // Everything after this return is registered only in the full UI.
            if (Rhino.Runtime.HostUtils.RunningOnRhinoCore)
                return;
            Rhino.Runtime.HostUtils.RegisterNamedCallback("GetPopUpSelectionFilterUi", DialogPanels.SelectionFilterUi.GetPopUpSelectionFilterUi);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("SendPopUpSelectionFilterUiMessage", DialogPanels.SelectionFilterUi.SendPopUpSelectionFilterUiMessage);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("RhColorDialog", CallsFromCpp.RhColorDialog);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowSweep1SubDCommandDialog", DialogPanels.Sweep1SubDCommandDialog.ShowCommandDialogHook);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowSweep2SubDCommandDialog", DialogPanels.Sweep2SubDCommandDialog.ShowCommandDialogHook);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowLoftSubDCommandDialog", DialogPanels.LoftSubDCommandDialog.ShowCommandDialogHook);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowStepTreeDialog", Rhino.UI.Internal.StepTreeDialog.HookProc);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowStepUnitsAndToleranceDialog", Rhino.UI.Internal.StepUnitsAndToleranceDialog.HookProc);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("Rhino.UI.Internal.FontSubstitutionDialog", Rhino.UI.Internal.FontSubstitutionDialog.HookProc);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("Rhino.UI.Internal.ChooseFontsDialog", Rhino.UI.Internal.ChooseFontsDialog.HookProc);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("Rhino.UI.Internal.SmoothDialog", Rhino.UI.Internal.SmoothDialog.HookProc);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowSetPtDialog", Rhino.UI.Internal.SetPtDialog.HookProc);
            // PlugInLoadDialogs registers its own named callbacks.
            Internal.PlugInLoad.PlugInLoadDialogs.SetNamedCallbacks();
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowUnrollSrfWarning", Rhino.UI.Internal.ShowUnrollSrfWarning.HookProc);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("Rhino.UI.Internal.ExportBlockOverwriteDialog", Rhino.UI.Internal.ExportBlockOverwriteDialog.HookProc);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowImportSkpDialog", Rhino.UI.Internal.ImportSkpDialog.HookProc);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowExportSkpDialog", Rhino.UI.Internal.ExportSkpDialog.HookProc);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowExportSlcDialog", Rhino.UI.Internal.ExportSlcDialog.HookProc);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("Rhino.UI.CallsFromCpp.SVGFromResourceIdHook", CallsFromCpp.SVGFromResourceIdHook);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("Rhino.UI.CallsFromCpp.SVGFromMacroHook", CallsFromCpp.SVGFromMacroHook);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("Rhino.UI.CallsFromCpp.SVGFromRuiMenuItemHook", CallsFromCpp.SVGFromRuiMenuItemHook);
            // Chooses the RUI callback set with the same UseNewToolbars switch used for toolbar
            // hooks and settings.
            if (ToolbarSettings.UseNewToolbars)
                NewRuiNamedCallbacks.SetNamedCallbacks();
            else
                Internal.RuiIo.RuiNamedCallbacks.SetNamedCallbacks();


            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowImportPDFDialog", Rhino.UI.Internal.ImportPdfDialog.HookProc);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowExportAcadUI", Rhino.UI.Internal.ExportAcadDialog.HookProc);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowImportAcadUI", Rhino.UI.Internal.ImportAcadDialog.HookProc);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowExportUsdDialog", Rhino.UI.Internal.ExportUsdDialog.HookProc);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowImportFbxDialog", Rhino.UI.Internal.ImportFbxDialog.HookProc);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowExportFbxDialog", Rhino.UI.Internal.ExportFbxDialog.HookProc);
            
            Rhino.Runtime.HostUtils.RegisterNamedCallback("Rhino.UI.Internal.DocumentProperties.MeshSettingsPage.ShowDialogHookProc", UI.Internal.MeshingUI.MeshSettingsPage.ShowDialogHookProc);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowModelBasePointWarningDialog", UI.Internal.ModelBasePointWarningDialog.HookProc);
            
            Rhino.Runtime.HostUtils.RegisterNamedCallback("RhLayerPanelSelectedLayers", CallsFromCpp.RhLayerPanelSelectedLayers);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("RhLayerPanelSelectLayers", CallsFromCpp.RhLayerPanelSelectLayers);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowMatchPropertiesForm", CallsFromCpp.ShowMatchPropertiesForm);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("RhSelectLayerDialog", CallsFromCpp.RhSelectLayerDialog);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("RhSelectLayersDialog", CallsFromCpp.RhSelectLayersDialog);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("RhSelNameDialog", CallsFromCpp.RhSelNameDialog);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("RhSelectLinetypeDialog", CallsFromCpp.RhSelectLinetypeDialog);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("RhLinetypeUnitsDialog", CallsFromCpp.RhLinetypeUnitsDialog);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowPurgeDialog", CallsFromCpp.ShowPurgeDialog);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("RhImportNamedItemsDialog", CallsFromCpp.RhImportNamedItemsDialog);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("RhImportAnnotationStylesDialog", CallsFromCpp.RhImportAnnotationStylesDialog);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("RhDetailScaleMenu", CallsFromCpp.RhDetailScaleMenu);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("ShowScaleGeometryDialog", CallsFromCpp.ShowScaleGeometryDialog);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("RhMarkupTextInputDialog", CallsFromCpp.RhMarkupTextInputDialog);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("RhObjectUserStringSelectorDialog", CallsFromCpp.RhObjectUserStringSelectorDialog);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("RhCRhinoScreenUISliderObjectDblClickDialog", CallsFromCpp.RhCRhinoScreenUISliderObjectDblClickDialog);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("RhMarkupLinetypeSelectorDialog", CallsFromCpp.RhMarkupLinetypeSelectorDialog);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("RhMarkupFontSelectorDialog", CallsFromCpp.RhMarkupFontSelectorDialog);
            Rhino.Runtime.HostUtils.RegisterNamedCallback("RhMarkupFixWithAI", CallsFromCpp.RhMarkupFixWithAI);
            // ObjectManagerSections and GumballTooltip install their own hooks and callbacks
            // rather than being registered by name here.
            ObjectManager.ObjectManagerSections.SetHooks();
            Rhino.Runtime.HostUtils.RegisterNamedCallback("RhWhatDisplayModeToShow", CallsFromCpp.RhWhatDisplayModeToShow);
            GumballTooltip.SetNamedCallbacks();

            Rhino.Runtime.HostUtils.RegisterNamedCallback("WorksessionsManagerDialog", CallsFromCpp.WorksessionsManagerDialog);
        }

        /// <summary>
        /// Restores Studio content with localization. Any exception is swallowed, so a failure ends
        /// quietly instead of propagating back to the native caller of the named callback.
        /// </summary>
        private static void RestoreDefaultRenderContent()
        {
            try
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();
                new ContentManager.ContentManager()
                {
                    ShouldLocalize = true,
                    Type = ContentManagerType.Studio
                }.RestoreContent();
                sw.Stop();
            }
            catch { }
        }

        /// <summary>
        /// Shared between the Initialized handler, which creates both, and StopBlocksLocalization,
        /// which cancels and waits. Both stay null until Initialized has fired.
        /// </summary>
        static CancellationTokenSource cts_blocks;
        static Task task_blocks;
        /// <summary>
        /// Holds the logging delegate handle allocated in Initialize.
        /// </summary>
        private static GCHandle _loggingProcHandle;

        /// <summary>
        /// Requests cancellation first and then waits so the blocks task has a chance to observe
        /// it. Null checks cover the case where Initialized never fired; calling it again after the
        /// task ends only cancels an already cancelled source and waits on a finished task.
        /// </summary>
        private static void StopBlocksLocalization()
        {
            try
            {
                if (cts_blocks != null)
                    cts_blocks.Cancel();

                if(task_blocks != null)
                {
                    var taskstatus = task_blocks.IsCompleted;
                    // Blocks the caller for at most 5000 ms. If the task is still running after
                    // that, Wait returns false and closing continues anyway. If the task ended
                    // with an exception, Wait throws and the catch below absorbs it.
                    task_blocks.Wait(5000);
                }
                    
            }
            catch { }
        }

        /// <summary>
        /// Restores and localizes template files. It is called directly on non-Windows platforms
        /// and through a named callback on Windows, and any exception is swallowed.
        /// </summary>
        private static void LocalizeTemplateFiles()
        {
            try
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();
                new ContentManager.ContentManager()
                {
                    ShouldLocalize = true,
                    Type = ContentManagerType.Templates,
                }.RestoreContent();
                sw.Stop();
            }
            catch { }
        }

        /// <summary>
        /// Returns false without recording anything when internet access or usage statistics are
        /// off, and true otherwise. Every allowed event is first sent as a legacy event, then
        /// recorded under a dotted command name built from its non-blank category and action.
        /// </summary>
        static bool OnLogEventHook(IntPtr Category, IntPtr Action, IntPtr Label, uint Value)
        {
            if (!RhinoApp.IsInternetAccessAllowed)
                return false;

            if (!Rhino.UI.Analytics.UsageStatisticsEnabled)
                return false;

            string category = StringWrapper.GetStringFromPointer(Category);
            string action = StringWrapper.GetStringFromPointer(Action);
            string label = StringWrapper.GetStringFromPointer(Label);

            RhinoAnalytics.Instance.SendLegacyEvent(category, action, label, Value);

            string command = "";
            // Blank parts are skipped so no stray dots appear. Category "A" with an empty action
            // gives "A", an empty category with action "B" gives "B", and "A" with "B" gives
            // "A.B".
            if (!string.IsNullOrWhiteSpace(category))
            {
                command += category;
            }
            if (!string.IsNullOrWhiteSpace(action))
            {
                if (!string.IsNullOrEmpty(command)) { command += "."; }
                command += action;
            }

            // A real value goes into the name together with its label. With "A", "B", label "L"
            // and Value 3, Add("A.B.L", 3) is called. When Value equals the sentinel and label "L"
            // is present, Add("A.B", "L") is called instead. When Value equals the sentinel and
            // the label is empty, only the legacy event is sent.
            if (Value != unset_value)
            {
                if (!string.IsNullOrEmpty(label)) { command = command + "." + label; }
                // The cast runs in an unchecked context by default, so values above int.MaxValue
                // wrap to negatives; for example 4294967295 becomes -1.
                RhinoAnalytics.Instance.Add(command, (int)Value);
            }
            else if (!string.IsNullOrEmpty(label))
            {
                RhinoAnalytics.Instance.Add(command, label);
            }
            return true;
        }
    }
}
