using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Xunit;
using static Rhino.Tests.NativeCore;

namespace Rhino.Tests.RuiIo
{
  /// <summary>
  /// The window layouts as the host reaches them through the named callbacks of the new window
  /// layouts (what Initialize() registers when UseNewWindowLayouts is set), on a host data folder
  /// made from Data: UI/default.rui, UI/Shapes.rui and Layouts/LeftPanels.rhw (the Shapes toolbar
  /// and the Zebra panel docked on the left).
  /// </summary>
  public class LayoutCallbacksTests : IDisposable
  {
    readonly string hostDataFolder = ApplicationSettings.FileSettings.DataFolder;
    string dataFolder;

    public void Dispose()
    {
      ApplicationSettings.FileSettings.DataFolder = hostDataFolder;
      if (dataFolder != null)
        Directory.Delete(dataFolder, true);
    }

    const string IN = "Rhino.UI.Internal.NamedCallbacks.";
    const string TP = "Rhino.UI.Internal.TabPanels.NamedCallbacks.";
    static readonly Guid ShapesRuiId = new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000000f1");
    static readonly Guid ShapesToolBarId = new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000000b1");
    static readonly Guid CurvesRuiId = new Guid("6b3f0c2e-1d4a-4f5e-9c8b-0000000000f2");

    static string Data(string name, [CallerFilePath] string source = "") => Path.Combine(Path.GetDirectoryName(source), "Data", name);

    /// <summary>A fresh host data folder whose UI folder holds the named Data files; an empty RUI cache.</summary>
    string NewDataFolder(params string[] files)
    {
      var folder = dataFolder = Path.Combine(Path.GetTempPath(), "layout-callbacks-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(Path.Combine(folder, "UI"));
      foreach (var file in files)
        File.Copy(Data(file), Path.Combine(folder, "UI", Path.GetFileName(file)));
      ApplicationSettings.FileSettings.DataFolder = folder;
      RuiCache.PushNewCache(new RuiCache());
      EtoApp.Ensure();
      NewCallbacks.SetNamedCallbacks();
      return folder;
    }

    static NamedParametersEventArgs Run(string name, RhinoDoc doc, Action<NamedParametersEventArgs> set = null)
    {
      var args = new NamedParametersEventArgs();
      if (doc != null)
        args.Set("documentSerialNumber", doc.RuntimeSerialNumber);
      set?.Invoke(args);
      Assert.True(HostUtils.ExecuteNamedCallback(name, args));
      return args;
    }

    // With no saved layout for the document the host's restore creates the default "Render"
    // group, and tells the host the panels are initialized.
    [Fact]
    public void RestoreTabPanelCollections_CreatesDefaultGroups()
    {
      NewDataFolder();
      var doc = RhinoDoc.Create(null);
      using (var args = Run(IN + "RestoreTabPanelCollections", doc))
        Assert.True(args.TryGetBool("initialized", out var initialized) && initialized);
      Assert.NotNull(TabPanelDockBars.FromDockBarId(new Guid("5B89A097-0F5A-0D83-C95F-6035C2E907E1")));
    }

    // After loading, the host has the UI assembled from <data>/UI: the .rhw
    // workspace merges into the default RUI and becomes the document's current workspace.
    [Fact]
    public void PostLoad_MakesWorkspaceFromFolderCurrent()
    {
      NewDataFolder("UI/default.rui", "UI/Shapes.rui", "Layouts/LeftPanels.rhw");
      var doc = RhinoDoc.Create(null);
      using (var args = Run(IN + "PostLoadToolBarsAndRestoreDockBarPositionAndStates", doc))
        Assert.True(args.TryGetBool("handled", out var handled) && handled);
      Assert.True(UIInstance.TryGetNewOrExistingInstance(doc.RuntimeSerialNumber, out var instance));
      Assert.Equal("default.Left Panels", instance.CurrentWorkspace.UniqueName);
    }

    // A plug-in loads; its .rui two folders below the .rhp is added to the cache for it.
    [Fact]
    public void LoadRuiForPlugin_FindsRuiBelowPlugIn()
    {
      var folder = NewDataFolder("UI/default.rui");
      var plugIn = Path.Combine(folder, "Plug-ins", "Shapes", "Shapes.rhp");
      Directory.CreateDirectory(Path.Combine(folder, "Plug-ins", "Shapes", "x64", "ui"));
      File.Copy(Data("UI/Shapes.rui"), Path.Combine(folder, "Plug-ins", "Shapes", "x64", "ui", "Shapes.rui"));
      Run(IN + "LoadRuiForPlugin", null, a =>
      {
        a.Set("plugInId", Guid.NewGuid());
        a.Set("plugInFileName", plugIn);
      });
      Assert.True(RuiCache.GlobalInstance.TryGetRuiFile(ShapesRuiId, out var rui));
      Assert.EndsWith(Path.Combine("ui", "Shapes.rui"), rui.FilePath);
    }

    // The host asks for the left dock site's client window, then for its fixed layout size
    // (0x0 while nothing is docked there), and tells a dock-site control it is deallocated.
    [Fact]
    public void DockSiteClient_LayoutSizeAndDealloc()
    {
      NewDataFolder();
      var doc = RhinoDoc.Create(null);
      using (var args = Run(TP + "CreateWindowsDockSite", doc, a => a.Set("dockSite", (uint)ControlBarDockLocation.Left)))
      {
        Assert.True(args.TryGetBool("handled", out var handled) && handled);
        Assert.True(args.TryGetWindowHandle("hwnd", out _));
        Assert.True(args.TryGetGuid("dockBarId", out var id));
        Assert.Equal(TabPanelDockSite.IdFromControlBarDockLocation(ControlBarDockLocation.Left), id);
        Assert.True(args.TryGetUnsignedInt("runtimeSerialNumber", out var sn));
        Assert.Equal(doc.RuntimeSerialNumber, sn);
      }
      using (var args = Run(TP + "CRhUiDockBar::CalcFixedLayout", doc, a =>
      {
        a.Set("dockSite", (uint)ControlBarDockLocation.Left);
        a.SetEtoSize("size", new Eto.Drawing.Size(200, 600));
      }))
      {
        Assert.True(args.GetEtoSize("size", out var size));
        Assert.Equal(new Eto.Drawing.Size(0, 0), size);
      }
      Run(IN + "RestoreTabPanelCollections", doc).Dispose(); // the default group docked on the right
      TabPanelDockBars.Show(doc.RuntimeSerialNumber, new Guid("5A5B89A0-830F-C90D-5F60-35C2E907E18C"));
      var site = TabPanelDockSites.FindOrCreate(0, doc).Right;
      var control = site.Control;
      Assert.NotEqual(0, site.BandCount);
      Run(IN + "MessageFromCoreDockingContainer", doc, a =>
      {
        a.Set("runtimeSerialNumber", control.RuntimeSerialNumber);
        a.Set("message", (int)TabPanelCollections.EtoPanelMessage.Dealloc);
      });
      Assert.Equal(0, site.BandCount);
    }

    // With the Left Panels workspace current, the host asks which tabs are open (the docked
    // Shapes toolbar and Zebra panel) and whether the registered Zebra panel is visible.
    [Fact]
    public void OpenTabIdsAndTabVisible()
    {
      NewDataFolder("UI/default.rui", "UI/Shapes.rui", "Layouts/LeftPanels.rhw");
      var doc = RhinoDoc.Create(null);
      Run(IN + "PostLoadToolBarsAndRestoreDockBarPositionAndStates", doc).Dispose();
      using (var args = Run(TP + "CRhinoTabbedDockBarDialog::GetOpenTabIds", doc))
      {
        Assert.True(args.TryGetGuids("panelIds", out var ids));
        Assert.Equal(new[] { ShapesToolBarId, typeof(ZebraPage).GUID }, ids);
      }
      RegisterZebraPage();
      using (var args = Run(IN + "RhinoUiIsTabVisible", doc, a => a.Set("factoryId", typeof(ZebraPage).GUID)))
        Assert.True(args.TryGetBool("isVisible", out var visible) && visible);
    }

    /// <summary>A plug-in's panel, registered with the host's panel system.</summary>
    static void RegisterZebraPage() => Rhino.UI.PanelSystem.Register(Guid.NewGuid(), typeof(ZebraPage), "Zebra", null, null, Rhino.UI.PanelType.System);

    [Guid("6b3f0c2e-1d4a-4f5e-9c8b-00000000aa01")]
    public class ZebraPage : Eto.Forms.Panel, Rhino.UI.IPanel
    {
      public int Shown;
      public void PanelShown(uint documentSerialNumber, Rhino.UI.ShowPanelReason reason) => Shown++;
      public void PanelHidden(uint documentSerialNumber, Rhino.UI.ShowPanelReason reason) { }
      public void PanelClosing(uint documentSerialNumber, bool onCloseDocument) { }
    }

    // The host asks for the page of an analysis display mode registered as a panel, gets its
    // window and serial, then tells the page it is shown.
    [Fact]
    public void AnalysisDisplayPage_CreatedAndShown()
    {
      NewDataFolder();
      var doc = RhinoDoc.Create(null);
      RegisterZebraPage();
      uint page;
      using (var args = Run(TP + "GetAnalysisDisplayPage", doc, a => a.Set("dockBarId", typeof(ZebraPage).GUID)))
      {
        Assert.True(args.TryGetWindowHandle("hwnd", out var hwnd));
        Assert.True(args.TryGetUnsignedInt("runtimeSerialNumber", out page));
        var zebra = Assert.IsType<ZebraPage>(Rhino.UI.StackedDialogPage.Service.Pages[hwnd]);
        Run(TP + "AnalysisDisplayPageEvent", null, a =>
        {
          a.Set("runtimeSerialNumber", page);
          a.Set("eventId", 0);
        }).Dispose();
        Assert.Equal(1, zebra.Shown);
      }
    }

    // The native core opens Curves.rui by path; the Window > Toolbars menu lists its toolbar,
    // hidden, and picking it shows the toolbar, which the menu then reports visible.
    [Fact]
    public void WindowToolBarsMenu_ListsAndShowsToolBar()
    {
      var folder = NewDataFolder("Layouts/Curves.rui");
      var doc = RhinoDoc.Create(null);
      CRhNewToolbarHooks.SetHooks();
      using (var path = new StringWrapper(Path.Combine(folder, "UI", "Curves.rui")))
        Assert.Equal(CurvesRuiId, RhcStandIn_CallRuiGuidHook((int)UnsafeNativeMethods.RuiFileFunctionConsts.RuiIdFromPath, path.NonConstPointer, Guid.Empty, Guid.Empty, Guid.Empty, 0));
      uint runtimeId;
      using (var args = Run(TP + "WindowToolBarsToAddToMenu", doc, a => a.Set("fileId", CurvesRuiId)))
      {
        Assert.True(args.TryGetStrings("names", out var names));
        Assert.Equal(new[] { "Curves" }, names);
        Assert.True(args.TryGetUnsignedInts("ids", out var ids));
        runtimeId = ids[0];
        Assert.True(args.TryGetUnsignedInts("visible", out var visible));
        Assert.Equal(new[] { 0u }, visible);
      }
      Run(TP + "WindowToolBarsMenuOnCommand", doc, a => a.Set("runtimeId", runtimeId)).Dispose();
      using (var args = Run(TP + "WindowToolBarsToAddToMenu", doc, a => a.Set("fileId", CurvesRuiId)))
      {
        Assert.True(args.TryGetUnsignedInts("visible", out var visible));
        Assert.Equal(new[] { 1u }, visible);
      }
      Run(TP + "WindowToolBarsMenuOnCommand", doc, a => a.Set("runtimeId", runtimeId)).Dispose(); // hidden again for the other tests
    }

    // The host asks for the default render content, then reports it has started up: the
    // studio content, then materials, environments and lights are restored.
    [Fact]
    public void RestoreDefaultContent_OnCallbackAndStartup()
    {
      EtoApp.Ensure();
      Rhino.UI.Runtime.Initialization.Initialize();
      Rhino.ContentManager.ContentManager.Restored.Clear();
      Run("RestoreDefaultRenderContent", null).Dispose();
      RhinoApp.RaiseInitialized();
      List<Rhino.ContentManager.ContentManagerType> restored;
      lock (Rhino.ContentManager.ContentManager.Restored) // blocks are restored in the background
        restored = Rhino.ContentManager.ContentManager.Restored.Select(p => p.Key).ToList();
      Assert.Equal(Rhino.ContentManager.ContentManagerType.Studio, restored[0]);
      Assert.Contains(Rhino.ContentManager.ContentManagerType.Lights, restored);
    }

    // Fixed layout dimensions sorted through their comparable interface come out smallest first.
    [Fact]
    public void FixedDimensionsSort_SmallestFirst()
    {
      var dims = new[] { Rhino.UI.Internal.TabPanels.Flex.FDimension.Fixed(30), Rhino.UI.Internal.TabPanels.Flex.FDimension.Fixed(10) };
      Array.Sort(dims);
      Assert.Equal(new[] { 10, 30 }, dims.Select(d => (int)d));
    }
  }
}
