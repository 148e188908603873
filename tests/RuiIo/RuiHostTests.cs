using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Xunit;
using static Rhino.Tests.NativeCore;

namespace Rhino.Tests.RuiIo
{
  /// <summary>
  /// The RUI as the host reaches it: its named callbacks, and the toolbar file hooks that the
  /// native core calls back. Data/UI holds default.rui and Shapes.rui (one macro, toolbar, group and menu).
  /// </summary>
  public class RuiHostTests
  {
    static readonly Guid ShapesRuiId = new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000000f1");
    static readonly Guid CircleMacroId = new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000000a1");
    static readonly Guid ShapesGroupId = new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000000d1");

    static string DataFolder([CallerFilePath] string source = "") => Path.Combine(Path.GetDirectoryName(source), "Data");

    /// <summary>A copy of Data in a fresh folder, so that saves do not touch the repository.</summary>
    static string CopyOfData()
    {
      var folder = Path.Combine(Path.GetTempPath(), "rui-host-tests-" + Guid.NewGuid().ToString("N"));
      foreach (var file in Directory.GetFiles(DataFolder(), "*", SearchOption.AllDirectories))
      {
        var target = Path.Combine(folder, file.Substring(DataFolder().Length + 1));
        Directory.CreateDirectory(Path.GetDirectoryName(target));
        File.Copy(file, target);
      }
      return folder;
    }

    /// <summary>An empty RUI cache holding the data folder's .rui files.</summary>
    static string LoadCopyOfData()
    {
      var folder = CopyOfData();
      RuiCache.PushNewCache(new RuiCache());
      AssembledSerialization.LoadFromFolder(Path.Combine(folder, "UI"));
      return folder;
    }

    // At startup the host asks for the toolbars; both .rui files of <data>/UI are loaded,
    // the native core's menu hooks give the help text of a menu item of one of them, and a later
    // call loads nothing more. (The load runs once per process, so the startup case of the menu hooks is here.)
    [Fact]
    public void LoadInitialToolbars_LoadsDataFolderOnce()
    {
      EtoApp.Ensure();
      var hostDataFolder = ApplicationSettings.FileSettings.DataFolder;
      ApplicationSettings.FileSettings.DataFolder = CopyOfData();
      RuiCache.PushNewCache(new RuiCache());
      NewCallbacks.SetNamedCallbacks();
      CRhNewToolbarHooks.SetHooks();
      try
      {
        using (var args = new NamedParametersEventArgs())
          Assert.True(HostUtils.ExecuteNamedCallback("Rhino.UI.Internal.NamedCallbacks.LoadInitialToolbars", args));
        Assert.True(RuiCache.GlobalInstance.TryGetRuiFile(RuiFile.DefaultRuiId, out _));
        Assert.True(RuiCache.GlobalInstance.TryGetRuiFile(ShapesRuiId, out _));
        using (var help = new StringWrapper())
        {
          MenuHook("getMenuItemMessageString", typeof(CRhNewToolbarHooks.GetMenuItemMessageCallback)).DynamicInvoke(ShapesRuiId, new Guid("5a1e0f3c-2d4b-4c6e-8f90-000000000101"), new Guid("5a1e0f3c-2d4b-4c6e-8f90-000000000102"), 0UL, help.NonConstPointer);
          Assert.Equal("Draws a circle", help.ToString());
        }

        RuiCache.PushNewCache(new RuiCache());
        using (var args = new NamedParametersEventArgs())
          HostUtils.ExecuteNamedCallback("Rhino.UI.Internal.NamedCallbacks.LoadInitialToolbars", args);
        Assert.Empty(RuiCache.GlobalInstance.Files);
      }
      finally
      {
        ApplicationSettings.FileSettings.DataFolder = hostDataFolder;
      }
    }

    // The host imports a .rhw into the default RUI, then switches the document's UI to it by its
    // unique name (the RUI's alias, a dot and the layout's name).
    [Fact]
    public void ImportWindowLayout_ThenRestoreByName()
    {
      EtoApp.Ensure();
      var folder = LoadCopyOfData();
      var doc = RhinoDoc.Create(null);
      NewCallbacks.SetNamedCallbacks();
      using (var args = new NamedParametersEventArgs())
      {
        args.Set("filename", Path.Combine(folder, "Drafting.rhw"));
        HostUtils.ExecuteNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.ImportWindowLayout", args);
        Assert.True(args.TryGetBool("result", out var imported) && imported);
      }
      using (var args = new NamedParametersEventArgs())
      {
        args.Set("name", "default.Drafting");
        args.Set("documentSerialNumber", doc.RuntimeSerialNumber);
        HostUtils.ExecuteNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.RestoreWindowLayout", args);
        Assert.True(args.TryGetBool("result", out var restored) && restored);
      }
      Assert.True(UIInstance.TryGetNewOrExistingInstance(doc.RuntimeSerialNumber, out var instance));
      Assert.Equal("default.Drafting", instance.CurrentWorkspace.UniqueName);
    }

    // The native core saves a modified .rui; the file on disk is rewritten and the content
    // from before the save is kept beside it as <file>.bak.
    [Fact]
    public void SaveModifiedRui_WritesFileAndBackup()
    {
      var folder = LoadCopyOfData();
      CRhNewToolbarHooks.SetHooks();
      var path = Path.Combine(folder, "UI", "Shapes.rui");
      var before = File.ReadAllText(path);
      Assert.True(RuiCache.GlobalInstance.TryGetRuiFile(ShapesRuiId, out var rui));
      Assert.True(rui.TryGetChild(CircleMacroId, out ToolbarMacro macro));
      macro.Script = "_Circle _Pause";

      Assert.Equal(1, RhcStandIn_CallRuiIntHook((int)UnsafeNativeMethods.RuiFileFunctionConsts.RuiSave, ShapesRuiId, Guid.Empty, IntPtr.Zero, 0));
      Assert.Equal(before, File.ReadAllText(path + ".bak"));
      Assert.Contains("_Circle _Pause", File.ReadAllText(path));
    }

    // The host looks up a group (with its item's toolbar id, item id and minor version) and a
    // macro by id through the RUI named callbacks.
    [Fact]
    public void GroupAndMacroLookups_AnswerFromCache()
    {
      LoadCopyOfData();
      NewRuiNamedCallbacks.SetNamedCallbacks();
      using (var args = new NamedParametersEventArgs())
      {
        args.Set("id", ShapesGroupId.ToString());
        HostUtils.ExecuteNamedCallback("Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetGroup", args);
        Assert.True(args.TryGetBool("success", out var found) && found);
        Assert.True(args.TryGetString("text", out var text));
        Assert.Equal("Shapes", text);
        Assert.True(args.TryGetStrings("item.tool_bar_id", out var toolBarIds));
        Assert.Equal(new[] { "5a1e0f3c-2d4b-4c6e-8f90-0000000000b1" }, toolBarIds);
        Assert.True(args.TryGetStrings("item.guid", out var itemIds));
        Assert.Equal(new[] { "5a1e0f3c-2d4b-4c6e-8f90-0000000000e1" }, itemIds);
        Assert.True(args.TryGetStrings("item.minor_version", out var minorVersions));
        Assert.Equal(new[] { "1" }, minorVersions);
      }
      using (var args = new NamedParametersEventArgs())
      {
        args.Set("id", CircleMacroId.ToString());
        HostUtils.ExecuteNamedCallback("Rhino.UI.RuiIo.ToolBarNamedCallbacks.GetMacro", args);
        Assert.True(args.TryGetBool("success", out var found) && found);
        Assert.True(args.TryGetString("script", out var script));
        Assert.Equal("_Circle", script);
      }
    }

    // The native core runs a macro; its script and tooltip go to the host's toolbar button
    // manager. For a .rui the core opened, a menu item's help text comes back and picking the item
    // runs its macro as a menu script.
    [Fact]
    public void MacroRunScript_HandsScriptToHost()
    {
      EtoApp.Ensure();
      var folder = LoadCopyOfData();
      CRhNewToolbarHooks.SetHooks();
      Assert.Equal(1, RhcStandIn_CallRuiIntHook((int)UnsafeNativeMethods.RuiFileFunctionConsts.MacroRunScript, ShapesRuiId, CircleMacroId, IntPtr.Zero, 0));
      Assert.Equal(Tuple.Create("_Circle", "Draw a circle"), UnsafeNativeMethods.ToolBarButtonClicks.Last());

      Guid fileId;
      using (var path = new StringWrapper(Path.Combine(folder, "Icons.rui")))
        fileId = RhcStandIn_CallRuiGuidHook((int)UnsafeNativeMethods.RuiFileFunctionConsts.RuiIdFromPath, path.ConstPointer, Guid.Empty, Guid.Empty, Guid.Empty, 0);
      var menuId = new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000001e1");
      var menuItemId = new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000001e2");
      using (var help = new StringWrapper())
      {
        MenuHook("getMenuItemMessageString", typeof(CRhNewToolbarHooks.GetMenuItemMessageCallback)).DynamicInvoke(fileId, menuId, menuItemId, 0UL, help.NonConstPointer);
        Assert.Equal("Draws a box", help.ToString());
      }
      MenuHook("menuWmCommand", typeof(CRhNewToolbarHooks.OnMenuWmCommandCallback)).DynamicInvoke(fileId, menuId, menuItemId, 0UL);
      Assert.Equal("_Box", RhinoApp.Scripts.Last());
      RhcStandIn_CallRuiIntHook((int)UnsafeNativeMethods.RuiFileFunctionConsts.RuiClose, fileId, Guid.Empty, IntPtr.Zero, 0);
    }

    // Old toolbars: the native core writes a linked .rui to a new path; an unchanged toolbar whose
    // button has its own button text is written with that text.
    [Fact]
    public void WriteRuiFile_KeepsButtonTextOfUnchangedToolBar()
    {
      EtoApp.Ensure();
      var folder = Path.Combine(Path.GetTempPath(), "rui-host-tests-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      var path = Path.Combine(folder, "Buttons.rui");
      File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<RhinoUI major_ver=\"3\" minor_ver=\"0\" guid=\"" + Guid.NewGuid() + "\">\n" +
        "  <tool_bars>\n    <tool_bar guid=\"" + Guid.NewGuid() + "\">\n      <text><locale_1033>Buttons</locale_1033></text>\n" +
        "      <tool_bar_item guid=\"" + Guid.NewGuid() + "\">\n        <button_text><locale_1033>Go</locale_1033></button_text>\n      </tool_bar_item>\n" +
        "    </tool_bar>\n  </tool_bars>\n</RhinoUI>\n");
      CRhToolbarHooks.SetHooks();
      Guid fileId;
      using (var wrapper = new StringWrapper(path))
        fileId = RhcStandIn_CallRuiGuidHook((int)ToolBarCommandIdType.LinkToFile, wrapper.ConstPointer, Guid.Empty, Guid.Empty, Guid.Empty, 0);
      var copy = Path.Combine(folder, "Copy.rui");
      using (var wrapper = new StringWrapper(copy))
        Assert.Equal(1, RhcStandIn_CallRuiIntHook((int)ToolBarCommandIdType.WriteRuiFile, fileId, Guid.Empty, wrapper.ConstPointer, 0));
      Assert.Contains("<locale_1033>Go</locale_1033>", File.ReadAllText(copy));
    }

    /// <summary>A menu hook the native core keeps (Mono hands back the library's own delegate for it).</summary>
    static Delegate MenuHook(string name, Type type) => System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(RhcStandIn_GetHook("CRhCmnToolBarsCallbacks_SetMenuHooks." + name), type);
  }
}
