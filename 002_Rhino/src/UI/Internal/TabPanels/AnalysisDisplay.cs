/*
 * Keeps a registry of factories that build analysis display panels by display mode id. It creates
 * panel instances on request and routes page events to them by a runtime serial number.
 * NewPanelInstance builds the panel object, tries a registered factory first and then a panel
 * system definition, adjusts Eto controls per platform, wraps the native page window, and stores
 * the result. AnalysisDisplayPageEvent later finds that instance by serial number. It then either
 * removes it, nudges its layout, or forwards show and hide notifications to its IPanel. All
 * callers share the static counter and both dictionaries.
 */
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using System;
using System.Collections.Concurrent;

namespace Rhino.UI.Internal.TabPanels
{
    internal static class AnalysisDisplayPanels
    {
        /// <summary>
        /// Registering the same id again replaces the earlier factory.
        /// </summary>
        private static ConcurrentDictionary<Guid, Func<RhinoDoc, object>> _createPanels = new ConcurrentDictionary<Guid, Func<RhinoDoc, object>>();
        /// <summary>
        /// Incremented before use, so the first instance gets serial number 1.
        /// </summary>
        private static uint _nextDisplayInstanceRuntimeSN = 0;
        private static ConcurrentDictionary<uint, AnalysisDisplayPanelInstance> _panelInstances = new ConcurrentDictionary<uint, AnalysisDisplayPanelInstance>();

        public static void Register(Guid displayModeId, Func<RhinoDoc, object> newPanelObject)
        {
            if (displayModeId.IsEmpty())
                throw new ArgumentNullException(nameof(displayModeId));
            if (newPanelObject == null)
                throw new ArgumentNullException(nameof(newPanelObject));

            _createPanels[displayModeId] = newPanelObject;
        }

        internal static AnalysisDisplayPanelInstance NewPanelInstance(RhinoDoc doc, Guid displayModId)
        {
            if (displayModId.IsEmpty())
                return null;
            if (doc == null)
                doc = RhinoDoc.ActiveDoc;

            var panelObject = CreatenewPanelInstance(doc, displayModId);
            if (panelObject == null)
                return null;

            if (panelObject is Control eto)
            {
                if (HostUtils.RunningOnWindows)
                    eto.BackgroundColor = TabPanelColors.BackgroundColor;
                if (HostUtils.RunningOnOSX)
                {
                    Eto.Drawing.Size size = eto.Size;
                    Eto.Drawing.SizeF pref = eto.GetPreferredSize();
                    // A -1 dimension is filled from the preferred size; other dimensions are kept,
                    // e.g. Size(-1, 200) with preferred 150x80 becomes 150x200.
                    if (size.Width == -1)
                        size.Width = (int)pref.Width;
                    if (size.Height == -1)
                        size.Height = (int)pref.Height;
                    eto.Size = size;
                }
            }

            // The native window handle and the host object returned here are kept on the instance
            // alongside the panel object.
            var hwnd = UI.StackedDialogPage.Service.GetNativePageWindow(panelObject, false, true, out object host);
            var panelInstance = new AnalysisDisplayPanelInstance(++_nextDisplayInstanceRuntimeSN, panelObject, host, hwnd);

            _panelInstances[panelInstance.RuntimeSerialNumber] = panelInstance;
            return panelInstance;
        }

        private static object CreatenewPanelInstance(RhinoDoc doc, Guid displayModId)
        {
            // A registered factory wins over a panel system definition with the same id; a null
            // doc reaches the definition path as serial number 0.
            if (_createPanels.TryGetValue(displayModId, out Func<RhinoDoc, object> createFunc))
                return createFunc(doc);

            var def = UI.PanelSystem.Definition(displayModId);
            if (def != null)
                return UI.PanelInstance.CreatePanelObjectInstance(def.Id, def.Type, doc?.RuntimeSerialNumber ?? 0);

            return null;
        }

        internal static void AnalysisDisplayPageEvent(uint runtimeSerialNumber, int eventId)
        {
            // Events for serial numbers not in the dictionary are ignored.
            if (_panelInstances.TryGetValue(runtimeSerialNumber, out AnalysisDisplayPanelInstance panelInstance))
            {
                var doc = RhinoDoc.ActiveDoc;
                var docRSN = (uint)(doc?.RuntimeSerialNumber ?? 0);
                var ipanel = panelInstance.PanelObject as UI.IPanel;

                switch (eventId)
                {
                    case -2:    // Destroy
                    case -1:    // ReleaseControl
                        {
                            // Removing before disposing means later events with this serial number
                            // are ignored.
                            _panelInstances.TryRemove(runtimeSerialNumber, out var removedInstance);
                            removedInstance?.Dispose();
                        }
                        break;
                    case -3:    // Activate
                        // Growing and then shrinking the height by one sets it twice and leaves
                        // the final size unchanged.
                        if (panelInstance.PanelObject is Control etoControl && etoControl.Height > 1)
                        {
                            etoControl.Height += 1;
                            etoControl.Height -= 1;
                        }
                        break;

                    // Ids 0 and 3 are cast straight to ShowPanelReason, so their numbers must
                    // match that enum; ids not listed here do nothing.
                    case 0:
                    case 3:
                        ipanel?.PanelShown(docRSN, (UI.ShowPanelReason)eventId);
                        break;

                    case 1:
                    case 2:
                        ipanel?.PanelHidden(docRSN, (UI.ShowPanelReason)eventId);
                        break;
                }
            }
        }

    }

    /// <summary>
    /// Holds the serial number, panel object, host and native handle for one created panel. Dispose
    /// only clears these references and does not dispose the panel object or host.
    /// </summary>
    internal class AnalysisDisplayPanelInstance : IDisposable
    {
        public AnalysisDisplayPanelInstance(uint runtimeSerialNumber, object panelObject, object host, IntPtr hwnd)
        {
            RuntimeSerialNumber = runtimeSerialNumber;
            PanelObject = panelObject;
            Host = host;
            Hwnd = hwnd;
        }

        public void Dispose()
        {
            PanelObject = null;
            Host = null;
            Hwnd = IntPtr.Zero;
        }
        public uint RuntimeSerialNumber { get; }
        public object PanelObject { get; private set; }
        public object Host { get; private set; }
        public IntPtr Hwnd { get; private set; }
    }
}
