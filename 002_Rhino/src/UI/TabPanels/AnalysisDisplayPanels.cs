using sysio = System.IO;
using stime = System.Timers;
using syscol = System.Collections;
using System.Collections.Concurrent;

using sysdraw = System.Drawing;
using Eto.Drawing;
using Eto.Forms;

using System;

using Rhino.ApplicationSettings;
using Rhino.Commands;
using Rhino.PlugIns;
using Rhino.Runtime;
using Rhino.UI.RuiIo.Controls;

namespace Rhino.UI.TabPanels
{
  /// <summary>
  /// Class for keeping track of Display Conduit Panel Instances.
  /// </summary>
  static class AnalysisDisplayPanels
  {
    /// <summary>
    /// Registers a display mode ID and Function that returns a panel object to use for that display mode.
    /// </summary>
    /// <param name="displayModeId">Display mode ID to associate with this panel.</param>
    /// <param name="newPanelObject">Function that returns a new panel object instance for the specified document.</param>
    public static void Register(Guid displayModeId, Func<RhinoDoc, object> newPanelObject)
    {
      // An empty display mode ID is rejected even though it is not null, because NewPanelInstance
      // treats Guid.Empty as "no panel".
      if (displayModeId == Guid.Empty)
      {
        throw new ArgumentNullException(nameof(displayModeId));
      }
      if (newPanelObject == null)
      {
        throw new ArgumentNullException(nameof(newPanelObject));
      }

      // Registering the same ID again replaces the earlier factory.
      _createPanels[displayModeId] = newPanelObject;
    }



    /// <summary>
    /// Returns the new PanelInstance, and places the instance in the TabCollection, if it has one
    /// </summary>
    internal static AnalysisDisplayPanelInstance NewPanelInstance(RhinoDoc doc, Guid displayModId)
    {
      // Returns null rather than throwing, unlike Register.
      if (displayModId == Guid.Empty)
      {
        return null;
      }

      if (doc == null)
      {
        doc = RhinoDoc.ActiveDoc;
      }

      // Returns null when no factory is registered and PanelSystem has no definition for this ID.
      var panel_object = CreatenewPanelInstance(doc, displayModId);
      if (panel_object == null)
      {
        return null;
      }

      if (Rhino.Runtime.HostUtils.RunningOnWindows && panel_object is Eto.Forms.Control c)
      {
        // Only Windows panels are repainted with the panel background colour.
        c.BackgroundColor = AppearanceSettings.GetPaintColor(PaintColor.PanelBackground).ToEto();
      }

      IntPtr host = StackedDialogPage.Service.GetNativePageWindow(panel_object, false, true, out object handle);
      // The serial number is pre-incremented, so the first instance gets 1 and 0 is never handed
      // out.
      var panel_instance = new AnalysisDisplayPanelInstance(++_nextDisplayInstanceRuntimeSN, panel_object, handle, host);
      _panelInstances[panel_instance.RuntimeSerailNumber] = panel_instance;

      return panel_instance;
    }

    static object CreatenewPanelInstance (RhinoDoc doc, Guid displayModId)
    {
      // A factory registered through Register wins over a PanelSystem definition with the same ID.
      if (_createPanels.TryGetValue(displayModId, out var createPanel))
      {
        return createPanel(doc);
      }

      var panelDef = PanelSystem.Definition(displayModId);
      if (panelDef != null)
      {
        // A null doc is passed on as runtime serial number 0.
        return PanelInstance.CreatePanelObjectInstance(panelDef.Id, panelDef.Type, doc?.RuntimeSerialNumber ?? 0);
      }

      return null;
    }


    /// <summary>
    /// Called by Rhino's panel events window proc, to notify Rhino UI that Rhino a Rhino managed panel's visibility state changed, or Rhino is destroying the panel.
    /// This mimics the .NET WinForms' panels visibility events and disposing event.
    /// </summary>
    internal static void AnalysisDisplayPageEvent(uint runtimeSerialNumber, int eventId)
    {
      // Events for unknown or already removed serial numbers are ignored.
      if (_panelInstances.TryGetValue(runtimeSerialNumber, out var instance))
      {
        var panel = instance.PanelObject as IPanel;
        switch (eventId)
        {
          case -2:
          case -1: // dispose/shutdown
            // TryRemove makes a repeated dispose event do nothing, since the second call finds no
            // entry.
            _panelInstances.TryRemove(runtimeSerialNumber, out var inst);
            inst?.Dispose();
            break;

          case 0: // show
          case 3:
            // The event ID is cast straight to ShowPanelReason, so these numbers must keep
            // matching that enum.
            panel?.PanelShown(0, (ShowPanelReason)eventId);
            break;

          case 1:  //hide
          case 2:  // deactivated
            panel?.PanelHidden(0, (ShowPanelReason)eventId);
            break;
        }
      }
    }




    static ConcurrentDictionary<Guid, Func<RhinoDoc, object>> _createPanels = new ConcurrentDictionary<Guid, Func<RhinoDoc, object>>();

    // Individual instances can be shown/hidden by panel UX controls.
    static uint _nextDisplayInstanceRuntimeSN = 0;
    static ConcurrentDictionary<uint, AnalysisDisplayPanelInstance> _panelInstances = new ConcurrentDictionary<uint, AnalysisDisplayPanelInstance>();

  }

  class AnalysisDisplayPanelInstance : IDisposable
  {
    /// <summary>
    /// The constructor takes host before hwnd, while NewPanelInstance passes the native window
    /// pointer third and the handle fourth.
    /// </summary>
    public AnalysisDisplayPanelInstance(uint runtimeSerialNumber, object panelObject, object host, IntPtr hwnd)
    {
      RuntimeSerailNumber = runtimeSerialNumber;
      PanelObject = panelObject;
      Host = host;
      Hwnd = hwnd;
    }

    public void Dispose()
    {
      // Dispose only drops the references; it does not dispose the panel object itself.
      PanelObject = null;
      Host = null;
      Hwnd = IntPtr.Zero;
    }

    public uint RuntimeSerailNumber { get; }
    public IntPtr Hwnd { get; private set; }
    public object PanelObject { get; private set; }
    public object Host { get; private set; }
  }
}
