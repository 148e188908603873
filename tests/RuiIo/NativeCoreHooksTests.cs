using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Rhino.Runtime;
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
  /// The toolbars as the native core reaches them through the hooks CRhNewToolbarHooks hands it (called back
  /// through stubs/Native), and the host's named callbacks for icons and dialogs.
  /// </summary>
  public class NativeCoreHooksTests
  {
    static readonly Guid ShapesRuiId = new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000000f1");
    static readonly Guid ShapesGroupId = new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000000d1");

    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
    static extern int RhcStandIn_CallPopUpToolBarHook(IntPtr toolbarName);
    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
    static extern int RhcStandIn_RegisterRuiModifiedCallback();
    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
    static extern int RhcStandIn_RuiModifiedCount();
    [DllImport("rhcommon_c", CallingConvention = CallingConvention.Cdecl)]
    static extern Guid RhcStandIn_LastRuiModifiedFileId();

    static string DataFile(string name, [CallerFilePath] string source = "") => Path.Combine(Path.GetDirectoryName(source), "Data", name);

    /// <summary>A temp copy of a data file, so that nothing touches the repository.</summary>
    static string CopyOf(string name)
    {
      var folder = Path.Combine(Path.GetTempPath(), "native-core-hooks-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      var path = Path.Combine(folder, Path.GetFileName(name));
      File.Copy(DataFile(name), path);
      return path;
    }

    /// <summary>The native core opens a .rui by path (into a fresh cache); its file id comes back.</summary>
    static Guid OpenRuiFromNative(string path)
    {
      RuiCache.PushNewCache(new RuiCache());
      CRhNewToolbarHooks.SetHooks();
      using (var wrapper = new StringWrapper(path))
        return RhcStandIn_CallRuiGuidHook((int)Consts.RuiIdFromPath, wrapper.ConstPointer, Guid.Empty, Guid.Empty, Guid.Empty, 0);
    }

    static int IntHook(Consts command, Guid uuid1, Guid uuid2) => RhcStandIn_CallRuiIntHook((int)command, uuid1, uuid2, IntPtr.Zero, 0);

    /// <summary>The Shapes group of the open file, left floating (a docked one goes to the window's
    /// dock sites, which the headless host has none of).</summary>
    static void FloatShapesGroup()
    {
      Assert.True(RuiCache.GlobalInstance.TryGetRuiFile(ShapesRuiId, out var rui));
      Assert.True(rui.TryGetChild(ShapesGroupId, out NewToolbarGroup group));
      group.Info.Floating = true;
    }

    // A .rui the native core closed and opens again from the same path shows its group again.
    [Fact]
    public void RuiReopenedFromSamePath_ShowsGroupAgain()
    {
      EtoApp.Ensure();
      RhinoDoc.Create(null);
      var path = CopyOf("UI/Shapes.rui");
      OpenRuiFromNative(path);
      IntHook(Consts.RuiClose, ShapesRuiId, Guid.Empty);
      OpenRuiFromNative(path);
      FloatShapesGroup();
      Assert.Equal(1, IntHook(Consts.ShowGroup, ShapesRuiId, ShapesGroupId));
      IntHook(Consts.RuiClose, ShapesRuiId, Guid.Empty);
    }

    // The native core shows a toolbar by its name: it gets a floating container of its own.
    [Fact]
    public void ShowToolbarByName_FloatsToolbar()
    {
      EtoApp.Ensure();
      var doc = RhinoDoc.Create(null);
      OpenRuiFromNative(CopyOf("UI/Shapes.rui"));
      using (var name = new StringWrapper("Shapes"))
        Assert.Equal(1, RhcStandIn_CallRuiIntHook((int)Consts.ShowToolbar1, Guid.Empty, Guid.Empty, name.ConstPointer, 0));
      var dockBar = TabPanelDockBars.FromToolBarId(ShapesRuiId, new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000000b1"));
      Assert.True(TabPanelDockBars.IsVisible(doc.RuntimeSerialNumber, dockBar.Id));
      IntHook(Consts.RuiClose, ShapesRuiId, Guid.Empty);
    }

    // The native core pops up a toolbar by name at the mouse (new pop-ups on): the toolbar's
    // pop-up form opens; an unknown name gives the "No toolbar named" message. With new pop-ups
    // off, the new window layouts' named callback opens the toolbar's cascade panel.
    [Fact]
    public void PopUpToolBar_OpensPopUpForm()
    {
      EtoApp.Ensure();
      RhinoDoc.Create(null);
      OpenRuiFromNative(CopyOf("UI/Shapes.rui"));
      var before = AdvancedSettings.UseNewToolBarPopUps;
      AdvancedSettings.UseNewToolBarPopUps = true;
      try
      {
        using (var name = new StringHolder("Shapes"))
          Assert.Equal(1, RhcStandIn_CallPopUpToolBarHook(name.ConstPointer()));
        var popUp = Eto.Forms.Application.Instance.Windows.OfType<Rhino.UI.Internal.TabPanels.Controls.PopUpToolBarForm>().Last();
        Assert.True(popUp.Visible);
        popUp.Close();
        using (var name = new StringHolder("Nope"))
          RhcStandIn_CallPopUpToolBarHook(name.ConstPointer());
        Assert.StartsWith("No toolbar named \"Nope\"", Rhino.UI.Dialogs.Messages.Last());

        AdvancedSettings.UseNewToolBarPopUps = false;
        NewCallbacks.SetNamedCallbacks();
        using (var name = new StringHolder("Shapes"))
          RhcStandIn_CallPopUpToolBarHook(name.ConstPointer());
        var cascade = Eto.Forms.Application.Instance.Windows.OfType<Rhino.UI.Internal.TabPanelForms.CascadePanel>().Last();
        Assert.True(cascade.Visible);
        cascade.Close();
      }
      finally
      {
        AdvancedSettings.UseNewToolBarPopUps = before;
        IntHook(Consts.RuiClose, ShapesRuiId, Guid.Empty);
      }
    }

    // A click whose fly-out would open where an open one starts closes that one and opens
    // nothing; the clicked container's tooltips stay on.
    [Fact]
    public void CascadeAtOpenCascadesStart_OpensNothingAndKeepsToolTips()
    {
      EtoApp.Ensure();
      var doc = RhinoDoc.Create(null);
      OpenRuiFromNative(CopyOf("UI/Shapes.rui"));
      Assert.True(UIInstance.TryGetNewOrExistingInstance(doc.RuntimeSerialNumber, out var instance));
      Assert.True(RuiCache.GlobalInstance.TryGetRuiFile(ShapesRuiId, out var rui));
      Assert.True(rui.TryGetChild(new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000000b1"), out NewToolBar toolbar));
      var first = new Rhino.UI.Internal.TabPanels.Flex.FlexiContainer(instance);
      var second = new Rhino.UI.Internal.TabPanels.Flex.FlexiContainer(instance);
      try
      {
        Rhino.UI.Internal.TabPanelForms.CascadePanel.Show(instance, first, rui, toolbar, new Eto.Drawing.PointF(10, 10), Eto.Drawing.Size.Empty);
        Rhino.UI.Internal.TabPanelForms.CascadePanel.Show(instance, second, rui, toolbar, new Eto.Drawing.PointF(10, 10), Eto.Drawing.Size.Empty);
        Assert.False(Rhino.UI.Internal.TabPanelForms.CascadePanel.AnyVisible());
        Assert.True(second.Options.AllowToolTips);
      }
      finally
      {
        Rhino.UI.Internal.TabPanelForms.CascadePanel.Hide();
        IntHook(Consts.RuiClose, ShapesRuiId, Guid.Empty);
      }
    }

    // Two panels in one window, one of them taken out: a key pressed over the other still
    // reaches it.
    [Fact]
    public void PanelTakenOutOfWindow_OtherPanelStillGetsKeys()
    {
      EtoApp.Ensure();
      var doc = RhinoDoc.Create(null);
      Assert.True(UIInstance.TryGetNewOrExistingInstance(doc.RuntimeSerialNumber, out var instance));
      var first = new Rhino.UI.Internal.TabPanels.Flex.FlexiContainer(instance);
      var second = new Rhino.UI.Internal.TabPanels.Flex.FlexiContainer(instance);
      var holder = new Eto.Forms.Panel { Content = first };
      var form = new Eto.Forms.Form { Content = new Eto.Forms.TableLayout(holder, second) };
      try
      {
        form.Show();
        holder.Content = null;
        second.Size = new Eto.Drawing.Size(100, 40);
        Eto.Forms.Mouse.Position = new Eto.Drawing.PointF(5, 5);
        instance.UIState.Key = Eto.Forms.Keys.None;
        ((Eto.Forms.Control.ICallback)((Eto.ICallbackSource)form).Callback).OnKeyDown(form, new Eto.Forms.KeyEventArgs(Eto.Forms.Keys.A, Eto.Forms.KeyEventType.KeyDown));
        Assert.Equal(Eto.Forms.Keys.A, instance.UIState.Key);
      }
      finally
      {
        form.Close();
      }
    }

    // The native core registers its "RUI file changed" callback; closing a .rui calls it, with
    // empty ids.
    [Fact]
    public void RuiFileChange_CallsNativeModifiedCallback()
    {
      EtoApp.Ensure();
      OpenRuiFromNative(CopyOf("UI/Shapes.rui"));
      Assert.Equal(1, RhcStandIn_RegisterRuiModifiedCallback());
      var count = RhcStandIn_RuiModifiedCount();
      Assert.Equal(1, IntHook(Consts.RuiClose, ShapesRuiId, Guid.Empty));
      Assert.Equal(count + 1, RhcStandIn_RuiModifiedCount());
      Assert.Equal(Guid.Empty, RhcStandIn_LastRuiModifiedFileId());
    }

    // The native core opens a .rui and asks for the SVG of a macro's image: the file's own
    // icon comes back, its dark variant when asked for dark mode.
    [Fact]
    public void SvgFromMacroHook_AnswersFileIcon()
    {
      EtoApp.Ensure();
      RhinoDoc.Create(null);
      Rhino.UI.Runtime.Initialization.Initialize();
      var fileId = OpenRuiFromNative(CopyOf("Icons.rui"));
      using (var args = new NamedParametersEventArgs())
      {
        args.Set("fileId", fileId);
        args.Set("macroId", new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000001a1"));
        args.Set("darkMode", true);
        Assert.True(HostUtils.ExecuteNamedCallback("Rhino.UI.CallsFromCpp.SVGFromMacroHook", args));
        Assert.True(args.TryGetString("svg", out var svg));
        Assert.Contains("fill=\"white\"", svg);
      }
      IntHook(Consts.RuiClose, fileId, Guid.Empty);
    }

    // Running unattended, the standard dialogs the host asks the library's dialog service
    // for open nothing and answer their cancel value.
    [Fact]
    public void DialogService_Unattended_AnswersCancelValues()
    {
      EtoApp.Ensure();
      var service = new Rhino.UI.Runtime.RhinoUiServiceLocator().GetService<Rhino.UI.IRhinoUiDialogService>();
      RhinoApp.IsRunningUnattended = true;
      try
      {
        Assert.Null(service.ShowListBox("Pick", "Pick one", new[] { "a", "b" }, "a"));
        Assert.Equal(RhinoMath.UnsetValue, service.ShowPrintWidths("Width", "Pick a width"));
      }
      finally
      {
        RhinoApp.IsRunningUnattended = false;
      }
    }

    class RejectingPanel : Rhino.UI.Internal.TabPanels.Controls.TabPanelModalDialogPanel
    {
      public override bool ValidateOnClose() => false;
    }

    class NumberDialog : Rhino.UI.Internal.TabPanels.Controls.TabPanelModalDialog<int>
    {
      public NumberDialog() : base("Number", false, new Eto.Drawing.Size(100, 50), new RejectingPanel()) { }
    }

    // A value the panel's validation rejects, after which the user cancels: the dialog returns
    // the default, not the rejected value.
    [Fact]
    public void ModalDialog_RejectedValueThenCancel_ReturnsDefault()
    {
      EtoApp.Ensure();
      var dialog = new NumberDialog();
      Eto.Forms.Application.Instance.AsyncInvoke(() =>
      {
        dialog.Close(42);
        ((Eto.Forms.Dialog<Rhino.Commands.Result>)dialog).Close(Rhino.Commands.Result.Cancel);
      });
      Assert.Equal(0, dialog.ShowModal());
    }

    // A docked-layout lock the user turns on and off again is saved off.
    [Fact]
    public void LockLayoutTurnedOnAndOff_SavesOff()
    {
      EtoApp.Ensure();
      var tabs = new ToolbarSettings(false).Tabs;
      try
      {
        tabs.LockLayout = false;
        Assert.False(tabs.LockLayout);
        tabs.LockLayout = true;
        tabs.LockLayout = false;
        Assert.False(new ToolbarSettings(false).Tabs.LockLayout);
      }
      finally
      {
        PersistentSettings.RhinoAppSettings.AddChild("Options").AddChild("Advanced").DeleteItem("LockDockedWindows");
      }
    }

    // A maximum tab width set back to its earlier value is saved.
    [Fact]
    public void MaxTabWidthSetBack_SavesEarlierWidth()
    {
      EtoApp.Ensure();
      var tabs = new ToolbarSettings(false).Tabs;
      try
      {
        tabs.MaxTabWidth = 150;
        Assert.Equal(150, tabs.MaxTabWidth);
        tabs.MaxTabWidth = 200;
        tabs.MaxTabWidth = 150;
        Assert.Equal(150, new ToolbarSettings(false).Tabs.MaxTabWidth);
      }
      finally
      {
        PersistentSettings.RhinoAppSettings.AddChild("Options").AddChild("TabPanels").DeleteItem("MaxTabWidth");
      }
    }

    // A window layout that carries toolbar modifications for a referenced .rui reads them back.
    [Fact]
    public void WindowLayoutRead_KeepsReferencedFileModifications()
    {
      EtoApp.Ensure();
      var xml = "<RhinoUI major_ver=\"3\" minor_ver=\"0\"><referenced_rui_files>" +
                "<rui_file guid=\"5a1e0f3c-2d4b-4c6e-8f90-0000000000e7\"><modifications><RhinoUI /></modifications></rui_file>" +
                "</referenced_rui_files></RhinoUI>";
      using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)))
      {
        var layout = WindowLayoutFile.FromStream(stream, false);
        Assert.NotNull(layout.FileControllersRead);
        Assert.Single(layout.FileControllersRead);
      }
    }

    static WindowLayoutFile ReadLayout(string dockBars)
    {
      var xml = "<RhinoUI major_ver=\"3\" minor_ver=\"0\">" + dockBars + "</RhinoUI>";
      using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)))
        return WindowLayoutFile.FromStream(stream, false);
    }

    // A dock bar's placement whose first attribute is one the reader does not know still reads
    // the attributes after it.
    [Fact]
    public void WindowLayoutRead_PlacementWithUnknownAttribute_KeepsLaterAttributes()
    {
      EtoApp.Ensure();
      var layout = ReadLayout("<dock_bars><dock_bar guid=\"5a1e0f3c-2d4b-4c6e-8f90-0000000000c1\">" +
                              "<placement newer_setting=\"1\" dock_location=\"Left\" visible=\"true\" /></dock_bar></dock_bars>");
      Assert.True(layout.DockBars.TryPeek(out var bar));
      Assert.Equal(ControlBarDockLocation.Left, bar.Item2.Placement.DockLocation);
      Assert.True(bar.Item2.Placement.Visible);
    }

    // A layout saved with the legacy "sidebar" command mode puts the command prompt in the side bar.
    [Fact]
    public void WindowLayoutRead_SidebarCommandMode_PromptInSidebar()
    {
      EtoApp.Ensure();
      var layout = ReadLayout("<dock_bars command_mode=\"sidebar\" />");
      Assert.Equal(Rhino.UI.CommandPromptLocation.Sidebar, layout.CommandLocation);
      Assert.Equal(Rhino.UI.CommandPromptStyle.Popout, layout.CommandStyle);
    }
  }
}
