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

namespace Rhino.UI.Runtime
{
    internal static class Initialization
    {
        static bool g_initialized;
        static bool initialized = false;

        internal delegate bool LogEventCallback(IntPtr Category, IntPtr Action, IntPtr Label, uint Value);

        /// <summary>
        /// Held in a static readonly field so the delegate handed to native code is never garbage
        /// collected while native code can still call it through its function pointer.
        /// </summary>
        static readonly LogEventCallback g_log_event_hook = OnLogEventHook;
        private static uint unset_value = 98767656;

        public static void Initialize()
        {
            // Initialize runs at most once; a second call would register every hook and named
            // callback again and add more RhinoApp.Initialized and Closing handlers.
            if (g_initialized)
                return;
            g_initialized = true;

            Interop.Hooks.SetHooks();

            if (!HostUtils.RunningOnRhinoCore)
            {
                RhinoUiSystemPages.SetHooks();
                if (!HostUtils.RunningOnOSX)
                    DefaultColors.Initialize();

                // The new window layouts install their own named callbacks and always create a
                // ToolbarSettings. The old layouts create OldToolbarSettings only when new
                // toolbars are enabled.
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

                // The toolbar hooks follow UseNewToolbars alone, independent of the window layout
                // choice above.
                if (ToolbarSettings.UseNewToolbars)
                    CRhNewToolbarHooks.SetHooks();
                else
                    CRhToolbarHooks.SetHooks();

                // The GCHandle also pins the delegate's lifetime to the process; it is never
                // freed, so the logging callback stays valid until shutdown.
                _loggingProcHandle = GCHandle.Alloc(g_log_event_hook);
                UnsafeNativeMethods.RHC_SetEventLoggingCallback(g_log_event_hook);

                // On Windows template localization is deferred until native code invokes the
                // "LocalizeTemplateFiles" callback; on other platforms it runs right away, inside
                // Initialize.
                if (HostUtils.RunningOnWindows)
                {
                    HostUtils.RegisterNamedCallback("LocalizeTemplateFiles", (s, e) =>
                    {    
                        LocalizeTemplateFiles();
                    });
                }
                else 
                {
                    LocalizeTemplateFiles();
                }

                HostUtils.RegisterNamedCallback("RestoreDefaultRenderContent", (s, e)=>{
                    RestoreDefaultRenderContent();
                });

                RhinoApp.Initialized += (s, e) => 
                {
                    // RhinoApp.Initialized may be raised more than once, so this flag makes the
                    // default content restore run only the first time.
                    if (!initialized)
                    {
                        Stopwatch sw = new Stopwatch();
                        sw.Start();

                        {
                            // Blocks are restored on a worker thread with a cancellation token so
                            // StopBlocksLocalization can end the work early. The content types
                            // below run synchronously on the raising thread, in this order.
                            cts_blocks = new CancellationTokenSource();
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
                            // Hatch patterns are localized only on Windows; elsewhere they are
                            // restored without localization.
                            ShouldLocalize = HostUtils.RunningOnWindows,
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
                        if (HostUtils.RunningOnWindows)
                        {
                            new ContentManager.ContentManager()
                            {
                                ShouldLocalize = true,
                                Type = ContentManagerType.BazaarMaterials
                            }.RestoreContent();
                        }

                        sw.Stop();

                        // Set only after every restore above has returned; an exception thrown by
                        // one of them leaves the flag false, so a later Initialized event would
                        // try again.
                        initialized = true;
                    }
                };

                // Also lets native code stop the background block restore on demand, using the
                // same cancel-and-wait path as shutdown.
                HostUtils.RegisterNamedCallback("StopBlocksLocalization", (s, e) =>
                {
                    StopBlocksLocalization();
                });

                // Cancels the background block restore on shutdown so the worker task is not left
                // running while the application closes.
                RhinoApp.Closing += (s, e) =>
                {
                    StopBlocksLocalization();
                };
            }

            HostUtils.RegisterNamedCallback("AnalyticsAddListValue", CallsFromCpp.AnalyticsAddListValue);
            HostUtils.RegisterNamedCallback("LogPluginLoad", CallsFromCpp.LogPluginLoad);
            HostUtils.RegisterNamedCallback("LogGeometryError", UI.Forms.GeometryErrorReportDialog.LogGeometryError);
            HostUtils.RegisterNamedCallback("GetDotNetStackTrace", CallsFromCpp.GetDotNetStackTrace);
            HostUtils.RegisterNamedCallback("ShowUpdateVideoDriverForm", CallsFromCpp.ShowUpdateVideoDriversForm);
            HostUtils.RegisterNamedCallback("GetLoggedInUserName", CallsFromCpp.GetLoggedInUserName);
            HostUtils.RegisterNamedCallback("GetOperatingSystemInstallType", CallsFromCpp.GetOperatingSystemInstallType);
            HostUtils.RegisterNamedCallback("GetLoggedInUserAvatarAsBase64", CallsFromCpp.GetLoggedInUserAvatarAsBase64);
            HostUtils.RegisterNamedCallback("GetDotNetInformation", CallsFromCpp.GetDotNetInformation);
            HostUtils.RegisterNamedCallback("GetDotNetRuntime", CallsFromCpp.GetDotNetRuntime);
            HostUtils.RegisterNamedCallback("GetDotNetStackTrace", CallsFromCpp.GetDotNetStackTrace);
            if (!HostUtils.RunningOnRhinoCore)
            {
                HostUtils.RegisterNamedCallback("ShowUndoRedoDialog", CallsFromCpp.ShowUndoRedoDialog);
                HostUtils.RegisterNamedCallback("ShowInfoMessageWithDontShowAgain", CallsFromCpp.ShowInfoMessageWithDontShowAgain);
                HostUtils.RegisterNamedCallback("ShowHatchCreationForm", CallsFromCpp.ShowHatchCreationForm);
                HostUtils.RegisterNamedCallback("ShowBridgeForm", CallsFromCpp.ShowBridgeForm);
                HostUtils.RegisterNamedCallback("CloseBridgeForm", CallsFromCpp.CloseBridgeForm);
            }
            HostUtils.RegisterNamedCallback("GetBlockAttributeValue", CallsFromCpp.GetBlockAttributeValue);
            HostUtils.RegisterNamedCallback("GetBlockAttributesFromTextObject", CallsFromCpp.GetBlockAttributesFromTextObject);
            HostUtils.RegisterNamedCallback("GetBlockAttributesFromString", CallsFromCpp.GetBlockAttributesFromString);
            // Rhino core stops here; every registration below needs the user interface.
            if (HostUtils.RunningOnRhinoCore)
                return;
            HostUtils.RegisterNamedCallback("GetPopUpSelectionFilterUi", DialogPanels.SelectionFilterUi.GetPopUpSelectionFilterUi);
            HostUtils.RegisterNamedCallback("SendPopUpSelectionFilterUiMessage", DialogPanels.SelectionFilterUi.SendPopUpSelectionFilterUiMessage);
            HostUtils.RegisterNamedCallback("RhColorDialog", CallsFromCpp.RhColorDialog);
            HostUtils.RegisterNamedCallback("ShowSweep1SubDCommandDialog", DialogPanels.Sweep1SubDCommandDialog.ShowCommandDialogHook);
            HostUtils.RegisterNamedCallback("ShowSweep2SubDCommandDialog", DialogPanels.Sweep2SubDCommandDialog.ShowCommandDialogHook);
            HostUtils.RegisterNamedCallback("ShowLoftSubDCommandDialog", DialogPanels.LoftSubDCommandDialog.ShowCommandDialogHook);
            HostUtils.RegisterNamedCallback("ShowStepTreeDialog", Rhino.UI.Internal.StepTreeDialog.HookProc);
            HostUtils.RegisterNamedCallback("ShowStepUnitsAndToleranceDialog", Rhino.UI.Internal.StepUnitsAndToleranceDialog.HookProc);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.FontSubstitutionDialog", Rhino.UI.Internal.FontSubstitutionDialog.HookProc);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.ChooseFontsDialog", Rhino.UI.Internal.ChooseFontsDialog.HookProc);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.SmoothDialog", Rhino.UI.Internal.SmoothDialog.HookProc);
            HostUtils.RegisterNamedCallback("ShowSetPtDialog", Rhino.UI.Internal.SetPtDialog.HookProc);
            Internal.PlugInLoad.PlugInLoadDialogs.SetNamedCallbacks();
            HostUtils.RegisterNamedCallback("ShowUnrollSrfWarning", Rhino.UI.Internal.ShowUnrollSrfWarning.HookProc);
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.ExportBlockOverwriteDialog", Rhino.UI.Internal.ExportBlockOverwriteDialog.HookProc);
            HostUtils.RegisterNamedCallback("ShowImportSkpDialog", Rhino.UI.Internal.ImportSkpDialog.HookProc);
            HostUtils.RegisterNamedCallback("ShowExportSkpDialog", Rhino.UI.Internal.ExportSkpDialog.HookProc);
            HostUtils.RegisterNamedCallback("ShowExportSlcDialog", Rhino.UI.Internal.ExportSlcDialog.HookProc);
            HostUtils.RegisterNamedCallback("Rhino.UI.CallsFromCpp.SVGFromResourceIdHook", CallsFromCpp.SVGFromResourceIdHook);
            HostUtils.RegisterNamedCallback("Rhino.UI.CallsFromCpp.SVGFromMacroHook", CallsFromCpp.SVGFromMacroHook);
            HostUtils.RegisterNamedCallback("Rhino.UI.CallsFromCpp.SVGFromRuiMenuItemHook", CallsFromCpp.SVGFromRuiMenuItemHook);
            // The RUI file callbacks must match the toolbar system that was hooked above.
            if (ToolbarSettings.UseNewToolbars)
                NewRuiNamedCallbacks.SetNamedCallbacks();
            else
                Internal.RuiIo.RuiNamedCallbacks.SetNamedCallbacks();


            HostUtils.RegisterNamedCallback("ShowImportPDFDialog", Rhino.UI.Internal.ImportPdfDialog.HookProc);
            HostUtils.RegisterNamedCallback("ShowExportAcadUI", Rhino.UI.Internal.ExportAcadDialog.HookProc);
            HostUtils.RegisterNamedCallback("ShowImportAcadUI", Rhino.UI.Internal.ImportAcadDialog.HookProc);
            HostUtils.RegisterNamedCallback("ShowExportUsdDialog", Rhino.UI.Internal.ExportUsdDialog.HookProc);
            HostUtils.RegisterNamedCallback("ShowImportFbxDialog", Rhino.UI.Internal.ImportFbxDialog.HookProc);
            HostUtils.RegisterNamedCallback("ShowExportFbxDialog", Rhino.UI.Internal.ExportFbxDialog.HookProc);
            
            HostUtils.RegisterNamedCallback("Rhino.UI.Internal.DocumentProperties.MeshSettingsPage.ShowDialogHookProc", UI.Internal.MeshingUI.MeshSettingsPage.ShowDialogHookProc);
            HostUtils.RegisterNamedCallback("ShowModelBasePointWarningDialog", UI.Internal.ModelBasePointWarningDialog.HookProc);
            
            HostUtils.RegisterNamedCallback("RhLayerPanelSelectedLayers", CallsFromCpp.RhLayerPanelSelectedLayers);
            HostUtils.RegisterNamedCallback("RhLayerPanelSelectLayers", CallsFromCpp.RhLayerPanelSelectLayers);
            HostUtils.RegisterNamedCallback("ShowMatchPropertiesForm", CallsFromCpp.ShowMatchPropertiesForm);
            HostUtils.RegisterNamedCallback("RhSelectLayerDialog", CallsFromCpp.RhSelectLayerDialog);
            HostUtils.RegisterNamedCallback("RhSelectLayersDialog", CallsFromCpp.RhSelectLayersDialog);
            HostUtils.RegisterNamedCallback("RhSelNameDialog", CallsFromCpp.RhSelNameDialog);
            HostUtils.RegisterNamedCallback("RhSelectLinetypeDialog", CallsFromCpp.RhSelectLinetypeDialog);
            HostUtils.RegisterNamedCallback("RhLinetypeUnitsDialog", CallsFromCpp.RhLinetypeUnitsDialog);
            HostUtils.RegisterNamedCallback("ShowPurgeDialog", CallsFromCpp.ShowPurgeDialog);
            HostUtils.RegisterNamedCallback("RhImportNamedItemsDialog", CallsFromCpp.RhImportNamedItemsDialog);
            HostUtils.RegisterNamedCallback("RhImportAnnotationStylesDialog", CallsFromCpp.RhImportAnnotationStylesDialog);
            HostUtils.RegisterNamedCallback("RhDetailScaleMenu", CallsFromCpp.RhDetailScaleMenu);
            HostUtils.RegisterNamedCallback("ShowScaleGeometryDialog", CallsFromCpp.ShowScaleGeometryDialog);
            HostUtils.RegisterNamedCallback("RhMarkupTextInputDialog", CallsFromCpp.RhMarkupTextInputDialog);
            HostUtils.RegisterNamedCallback("RhObjectUserStringSelectorDialog", CallsFromCpp.RhObjectUserStringSelectorDialog);
            HostUtils.RegisterNamedCallback("RhCRhinoScreenUISliderObjectDblClickDialog", CallsFromCpp.RhCRhinoScreenUISliderObjectDblClickDialog);
            HostUtils.RegisterNamedCallback("RhMarkupLinetypeSelectorDialog", CallsFromCpp.RhMarkupLinetypeSelectorDialog);
            HostUtils.RegisterNamedCallback("RhMarkupFontSelectorDialog", CallsFromCpp.RhMarkupFontSelectorDialog);
            HostUtils.RegisterNamedCallback("RhMarkupFixWithAI", CallsFromCpp.RhMarkupFixWithAI);
            ObjectManager.ObjectManagerSections.SetHooks();
            HostUtils.RegisterNamedCallback("RhWhatDisplayModeToShow", CallsFromCpp.RhWhatDisplayModeToShow);
            GumballTooltip.SetNamedCallbacks();

            HostUtils.RegisterNamedCallback("WorksessionsManagerDialog", CallsFromCpp.WorksessionsManagerDialog);
        }

        /// <summary>
        /// Exceptions are swallowed so a failed restore never propagates back into the native
        /// caller of the named callback.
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

        static CancellationTokenSource cts_blocks;
        static Task task_blocks;
        private static GCHandle _loggingProcHandle;

        private static void StopBlocksLocalization()
        {
            try
            {
                // Both fields are null until RhinoApp.Initialized has started the block restore,
                // so stopping before then does nothing.
                if (cts_blocks != null)
                    cts_blocks.Cancel();

                if(task_blocks != null)
                {
                    var taskstatus = task_blocks.IsCompleted;
                    // Waits at most 5000 ms (5 seconds) for the worker to notice cancellation. A
                    // timeout is ignored, and any exception the task faulted with is swallowed by
                    // the catch below.
                    task_blocks.Wait(5000);
                }
                    
            }
            catch { }
        }

        /// <summary>
        /// As with render content, any exception is swallowed so template localization failure does
        /// not reach native code.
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
        /// Returns false, without reading the native strings, when internet access or usage
        /// statistics are disabled; true means the event was forwarded.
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

            // Builds a dotted key from the non-blank parts, for example category "View" and action
            // "Zoom" give "View.Zoom", while an empty category and action "Zoom" give just "Zoom".
            // A whitespace-only category or action is skipped.
            string command = "";
            if (!string.IsNullOrWhiteSpace(category))
            {
                command += category;
            }
            if (!string.IsNullOrWhiteSpace(action))
            {
                if (!string.IsNullOrEmpty(command)) { command += "."; }
                command += action;
            }

            // unset_value marks an event that carries no number. When a number is present, the
            // label is appended to the key, so category "View", action "Zoom", label "Extents" and
            // Value 3 record "View.Zoom.Extents" = 3.
            if (Value != unset_value)
            {
                if (!string.IsNullOrEmpty(label)) { command = command + "." + label; }
                // The cast is unchecked, so a Value above int.MaxValue is recorded as a negative
                // number.
                RhinoAnalytics.Instance.Add(command, (int)Value);
            }
            else if (!string.IsNullOrEmpty(label))
            {
                RhinoAnalytics.Instance.Add(command, (string)label);
            }
            return true;
        }
    }
}
