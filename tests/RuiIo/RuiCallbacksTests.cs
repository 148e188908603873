using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Xunit;
using static Rhino.Tests.NativeCore;

namespace Rhino.Tests.RuiIo
{
  /// <summary>More of the RUI as the host reaches it through its named callbacks.</summary>
  public class RuiCallbacksTests
  {
    const string TP = "Rhino.UI.Internal.TabPanels.NamedCallbacks.";
    static readonly Guid ShapesRuiId = new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000000f1");

    /// <summary>A fresh RUI cache holding a temp copy of Data/UI; returns the copy's folder.</summary>
    static string LoadCopyOfUi([CallerFilePath] string source = "")
    {
      var data = Path.Combine(Path.GetDirectoryName(source), "Data", "UI");
      var folder = Path.Combine(Path.GetTempPath(), "rui-callbacks-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      foreach (var file in Directory.GetFiles(data))
        File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
      RuiCache.PushNewCache(new RuiCache());
      AssembledSerialization.LoadFromFolder(folder);
      return folder;
    }

    // The host toggles the lock of the docked containers; the new state comes back and the
    // host's later query reports the same state.
    [Fact]
    public void ToggleLockDockedWindows_FlipsAndReportsLock()
    {
      EtoApp.Ensure();
      NewCallbacks.SetNamedCallbacks();
      var before = ToolbarSettings.Instance.Tabs.LockLayout;
      try
      {
        using (var args = new NamedParametersEventArgs())
        {
          Assert.True(HostUtils.ExecuteNamedCallback(TP + "ToggleLockDockedWindows", args));
          Assert.True(args.TryGetBool("locked", out var locked));
          Assert.Equal(!before, locked);
        }
        using (var args = new NamedParametersEventArgs())
        {
          HostUtils.ExecuteNamedCallback(TP + "DockingLocationLocked", args);
          Assert.True(args.TryGetBool("locked", out var locked));
          Assert.Equal(!before, locked);
        }
      }
      finally
      {
        ToolbarSettings.Instance.Tabs.LockLayout = before;
      }
    }

    // The host creates a window's status bar (a handle and a height come back; both are 0 on
    // the headless platform), fills its panes and then shows the progress meter on it.
    [Fact]
    public void CreateStatusBar_ThenShowProgressMeter()
    {
      EtoApp.Ensure();
      NewCallbacks.SetNamedCallbacks();
      var doc = RhinoDoc.Create(null);
      var window = doc.RuntimeSerialNumber; // off macOS a window is known by its document's serial
      using (var args = new NamedParametersEventArgs())
      {
        args.Set("windowRuntimeSerialNumber", window);
        args.Set("documentSerialNumber", doc.RuntimeSerialNumber);
        HostUtils.ExecuteNamedCallback(TP + "CreateStatusBar", args);
        Assert.True(args.TryGetWindowHandle("handle", out _));
        Assert.True(args.TryGetInt("height", out _));
      }
      using (var args = new NamedParametersEventArgs())
      {
        args.Set("windowRuntimeSerialNumber", window);
        HostUtils.ExecuteNamedCallback(TP + "CreateSingleMessagePane", args);
      }
      using (var args = new NamedParametersEventArgs())
      {
        args.Set("windowRuntimeSerialNumber", window);
        args.Set("lowerLimit", 0);
        args.Set("upperLimit", 10);
        args.Set("label", "Meshing");
        HostUtils.ExecuteNamedCallback(TP + "ShowProgressMeter", args);
        Assert.True(args.TryGetInt("result", out var result));
        Assert.Equal(1, result);
      }
    }

    // The host opens the gumball pop-up menu; it asks the host for the checked states while
    // it fills the menu, and with nothing picked it answers gb_menu_nothing (0).
    [Fact]
    public void GumballShowHook_FillsMenuAndAnswersNothingPicked()
    {
      EtoApp.Ensure();
      NewCallbacks.SetNamedCallbacks();
      var asked = 0;
      HostUtils.RegisterNamedCallback("CRhinoGumballPopUpMenu::GetCheckedStates", (s, a) => asked++);
      using (var args = new NamedParametersEventArgs())
      {
        args.Set("menuItems", 0x0001u);
        args.Set("screenPoint", new System.Drawing.Point(10, 10));
        HostUtils.ExecuteNamedCallback(TP + "GumballContextMenu.ShowHook", args);
        Assert.True(args.TryGetUnsignedInt("result", out var result));
        Assert.Equal(0u, result);
      }
      Assert.True(asked > 0);
    }

    // The host reports a dark-mode switch; the theme restores its colours and tells the
    // library's listeners.
    [Fact]
    public void OnDarkModeChanged_TellsThemeListeners()
    {
      EtoApp.Ensure();
      NewCallbacks.SetNamedCallbacks();
      var told = 0;
      EventHandler listener = (s, e) => told++;
      Rhino.UI.ThemeSettings.DarkModeChanged += listener;
      try
      {
        using (var args = new NamedParametersEventArgs())
          HostUtils.ExecuteNamedCallback(TP + "OnDarkModeChanged", args);
      }
      finally
      {
        Rhino.UI.ThemeSettings.DarkModeChanged -= listener;
      }
      Assert.Equal(1, told);
    }

    // Asked for the container list, the new layouts answer with empty lists.
    [Fact]
    public void GetToolBarOrContainerList_AnswersEmptyLists()
    {
      EtoApp.Ensure();
      NewCallbacks.SetNamedCallbacks();
      using (var args = new NamedParametersEventArgs())
      {
        args.Set("getContainers", true);
        HostUtils.ExecuteNamedCallback(TP + "CNamedCallbacks::GetToolBarOrContainerList", args);
        Assert.True(args.TryGetStrings("englishNames", out var names));
        Assert.Empty(names);
        Assert.True(args.TryGetGuids("ids", out var ids));
        Assert.Empty(ids);
      }
    }

    // The host imports a layout with a floating container that keeps its own tab style (Text) and
    // one that follows its place; each comes back as it was saved.
    [Fact]
    public void ImportLayout_KeepsEachContainersTabStyle()
    {
      EtoApp.Ensure();
      var doc = RhinoDoc.Create(null);
      Guid own = Guid.NewGuid(), follows = Guid.NewGuid();
      var xml = $@"<RhinoUI major_ver=""1"" minor_ver=""0""><dock_bars>
  <dock_bar guid=""{own}""><placement dock_location=""Floating""></placement><tabs can_be_empty=""true"" display_style_from_parent=""false"" display_style=""Text""></tabs></dock_bar>
  <dock_bar guid=""{follows}""><placement dock_location=""Floating""></placement><tabs can_be_empty=""true"" display_style=""Text""></tabs></dock_bar>
</dock_bars></RhinoUI>";
      using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)))
        Assert.True(TabPanelCollections.Import(doc, true, stream));
      Assert.Equal(TabControlDisplayStyle.Text, TabPanelDockBars.FromDockBarId(own).Collection.GetDisplayStyle(doc.RuntimeSerialNumber));
      Assert.Equal(TabPanelSettings.FloatingDisplayStyle, TabPanelDockBars.FromDockBarId(follows).Collection.GetDisplayStyle(doc.RuntimeSerialNumber));
    }

    // A tab dragged onto a later tab of its container lands just before that tab.
    [Fact]
    public void MoveTab_LandsBeforeTargetTab()
    {
      EtoApp.Ensure();
      var ids = new[] { typeof(PageA), typeof(PageB), typeof(PageC) }.Select(t => t.GUID).ToArray();
      foreach (var t in new[] { typeof(PageA), typeof(PageB), typeof(PageC) })
        Rhino.UI.PanelSystem.Register(Guid.NewGuid(), t, t.Name, null, null, Rhino.UI.PanelType.System);
      var collection = new TabPanelCollection(RhinoDoc.Create(null).RuntimeSerialNumber);
      foreach (var id in ids)
        Assert.True(collection.AddTabPanel(id));
      collection.MoveItem(collection.Items[0], collection.Items[2]);
      Assert.Equal(new[] { ids[1], ids[0], ids[2] }, collection.Items.Select(i => i.Id));
    }

    [System.Runtime.InteropServices.Guid("0e1f2a3b-4c5d-4e6f-8a9b-00000000ab01")] public class PageA : Eto.Forms.Panel { }
    [System.Runtime.InteropServices.Guid("0e1f2a3b-4c5d-4e6f-8a9b-00000000ab02")] public class PageB : Eto.Forms.Panel { }
    [System.Runtime.InteropServices.Guid("0e1f2a3b-4c5d-4e6f-8a9b-00000000ab03")] public class PageC : Eto.Forms.Panel { }

    // The native core closes a RUI file; it leaves the cache (one file fewer) and stays on disk.
    [Fact]
    public void RuiClose_RemovesFileFromCacheOnly()
    {
      EtoApp.Ensure();
      var folder = LoadCopyOfUi();
      CRhNewToolbarHooks.SetHooks();
      var count = RhcStandIn_CallRuiIntHook((int)UnsafeNativeMethods.RuiFileFunctionConsts.RuiCount, Guid.Empty, Guid.Empty, IntPtr.Zero, 0);
      Assert.Equal(1, RhcStandIn_CallRuiIntHook((int)UnsafeNativeMethods.RuiFileFunctionConsts.RuiClose, ShapesRuiId, Guid.Empty, IntPtr.Zero, 0));
      Assert.Equal(count - 1, RhcStandIn_CallRuiIntHook((int)UnsafeNativeMethods.RuiFileFunctionConsts.RuiCount, Guid.Empty, Guid.Empty, IntPtr.Zero, 0));
      Assert.False(RuiCache.GlobalInstance.TryGetRuiFile(ShapesRuiId, out _));
      Assert.True(File.Exists(Path.Combine(folder, "Shapes.rui")));
    }

    // The native core counts the macros and groups of a RUI file (Shapes.rui: one of each).
    [Fact]
    public void MacroAndGroupCount_FromRuiFile()
    {
      EtoApp.Ensure();
      LoadCopyOfUi();
      CRhNewToolbarHooks.SetHooks();
      Assert.Equal(1, RhcStandIn_CallRuiIntHook((int)UnsafeNativeMethods.RuiFileFunctionConsts.MacroCount, ShapesRuiId, Guid.Empty, IntPtr.Zero, 0));
      Assert.Equal(1, RhcStandIn_CallRuiIntHook((int)UnsafeNativeMethods.RuiFileFunctionConsts.GroupCount, ShapesRuiId, Guid.Empty, IntPtr.Zero, 0));
    }

    // The RUI explorer's breadcrumb for an empty crumb (no item) builds and is not the active one.
    [Fact]
    public void BreadCrumbWithNoItem_IsNotActive()
    {
      EtoApp.Ensure();
      var crumb = new UI.Internal.TabPanelDialogs.RuiExplorer.BreadCrumb(null, null, UI.Internal.TabPanelDialogs.RuiExplorer.CrumbStyle.Selectable);
      Assert.False(crumb.Model.IsActive);
    }
  }
}
