using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Xunit;
using Consts = UnsafeNativeMethods.RuiFileFunctionConsts;
using static Rhino.Tests.NativeCore;

namespace Rhino.Tests.RuiIo
{
  /// <summary>
  /// The native core asking, through the hooks CRhNewToolbarHooks hands it (called back through
  /// stubs/Native), where a shown toolbar group sits, and showing and hiding the side bar.
  /// </summary>
  public class GroupStateTests
  {
    static readonly Guid ShapesRuiId = new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000000f1");
    static readonly Guid ShapesGroupId = new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000000d1");

    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
    static extern int RhcStandIn_CallRuiVoidHook(int commandId, int i1, int i2);

    static string Data(string name, [CallerFilePath] string source = "") => Path.Combine(Path.GetDirectoryName(source), "Data", name);

    static int IntHook(Consts command, Guid uuid1 = default, Guid uuid2 = default) => RhcStandIn_CallRuiIntHook((int)command, uuid1, uuid2, IntPtr.Zero, 0);

    // The native core shows a floating toolbar group of a .rui it opened, then asks whether it
    // is visible and where it sits: floating, not docked.
    [Fact]
    public void ShownFloatingGroup_IsFloatingNotDocked()
    {
      EtoApp.Ensure();
      RhinoDoc.Create(null);
      var path = Path.Combine(Path.GetTempPath(), "group-state-" + Guid.NewGuid().ToString("N") + ".rui");
      File.Copy(Data("UI/Shapes.rui"), path);
      RuiCache.PushNewCache(new RuiCache());
      CRhNewToolbarHooks.SetHooks();
      using (var wrapper = new StringWrapper(path))
        RhcStandIn_CallRuiGuidHook((int)Consts.RuiIdFromPath, wrapper.ConstPointer, Guid.Empty, Guid.Empty, Guid.Empty, 0);
      Assert.True(RuiCache.GlobalInstance.TryGetRuiFile(ShapesRuiId, out var rui));
      Assert.True(rui.TryGetChild(ShapesGroupId, out NewToolbarGroup group));
      group.Info.Floating = true;
      try
      {
        Assert.Equal(1, IntHook(Consts.ShowGroup, ShapesRuiId, ShapesGroupId));
        Assert.Equal(1, IntHook(Consts.GroupIsVisible, ShapesRuiId, ShapesGroupId));
        Assert.Equal(1, IntHook(Consts.GroupIsFloating, ShapesRuiId, ShapesGroupId));
        Assert.Equal(0, IntHook(Consts.GroupIsDocked, ShapesRuiId, ShapesGroupId));
      }
      finally
      {
        IntHook(Consts.RuiClose, ShapesRuiId); // closing the file takes its containers down again
        File.Delete(path);
      }
    }

    // With the Eto command prompt's dock bars registered, the native core shows the side bar
    // and asks whether it is visible, then hides it again.
    [Fact]
    public void ShowSidebar_ThenSidebarIsVisible()
    {
      EtoApp.Ensure();
      RhinoDoc.Create(null);
      CRhNewToolbarHooks.SetHooks();
      var settings = PersistentSettings.RhinoAppSettings.AddChild("CommandPanels");
      settings.SetBool("UseEtoCommandUI", true);
      try
      {
        Rhino.UI.Internal.DockBars.CommandBars.CommandUI.Register();
      }
      finally
      {
        settings.SetBool("UseEtoCommandUI", false);
      }
      const int showSidebar = (int)UnsafeNativeMethods.ToolbarFileConstants.ShowSidebar;
      Assert.Equal(1, RhcStandIn_CallRuiVoidHook(showSidebar, 0, 1));
      Assert.Equal(1, IntHook(Consts.SidebarIsVisible));
      RhcStandIn_CallRuiVoidHook(showSidebar, 0, 0);
      Assert.Equal(0, IntHook(Consts.SidebarIsVisible));
    }
  }
}
