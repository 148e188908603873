using System;
using System.IO;
using System.Linq;
using Rhino.Commands;
using Rhino.Runtime;
using Rhino.UI;
using Xunit;
using Io = Rhino.UI.Internal.TabPanels.IO;

namespace Rhino.Tests.RuiIo
{
  public class RuiIoTests
  {
    const string EmptyRui = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<RhinoUI major_ver=\"3\" minor_ver=\"0\" guid=\"2b1f9b5e-4f7d-4a57-9a8e-6a3c0c6f1d21\">\n</RhinoUI>\n";

    static string WriteTemp(string name, string text)
    {
      var folder = Path.Combine(Path.GetTempPath(), "rui-tests-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      var path = Path.Combine(folder, name);
      File.WriteAllText(path, text);
      return path;
    }

    // Old window layouts: the host registers a native panel type through the named callback;
    // the definition is kept under its factory id (per document when hasDocContext is missing,
    // the local caption falling back to the English one), and an empty id is refused. New window
    // layouts: the definition is kept as well.
    [Fact]
    public void RegisterPanel_KeepsDefinition_EmptyFactoryIdThrows()
    {
      Rhino.UI.TabPanels.NamedCallbacks.SetNamedCallbacks();
      var id = Guid.NewGuid();
      using (var args = new NamedParametersEventArgs())
      {
        args.Set("factoryId", id);
        args.Set("englishCaption", "Native Panel");
        Assert.True(HostUtils.ExecuteNamedCallback("Rhino.UI.TabPanels.NamedCallbacks.RegisterPanel", args));
      }
      var definition = Rhino.UI.TabPanels.TabPanels.Definition(id);
      Assert.Equal("Native Panel", definition.LocalCaption);
      Assert.Equal(PanelType.PerDoc, definition.PanelType);

      using (var args = new NamedParametersEventArgs())
        Assert.Throws<ArgumentException>(() => HostUtils.ExecuteNamedCallback("Rhino.UI.TabPanels.NamedCallbacks.RegisterPanel", args));

      EtoApp.Ensure();
      Rhino.UI.Internal.TabPanels.NewCallbacks.SetNamedCallbacks();
      using (var args = new NamedParametersEventArgs())
      {
        args.Set("factoryId", id);
        args.Set("englishCaption", "Native Panel");
        args.Set("hasDocContext", false);
        Assert.True(HostUtils.ExecuteNamedCallback("Rhino.UI.Internal.TabPanels.NamedCallbacks.RegisterUnmanagedPanel", args));
      }
      var newDefinition = Rhino.UI.Internal.TabPanels.TabPanels.Definition(id);
      Assert.Equal("Native Panel", newDefinition.LocalCaption);
      Assert.Equal(PanelType.System, newDefinition.PanelType);
    }

    // The native command line sets and reads the prompt's place through the named callbacks
    // CommandUI registers when the Eto command prompt is on.
    [Fact]
    public void CommandLinePresentationStyle_SetThenGet()
    {
      EtoApp.Ensure();
      PersistentSettings.RhinoAppSettings.AddChild("CommandPanels").SetBool("UseEtoCommandUI", true);
      Rhino.UI.Internal.DockBars.CommandBars.CommandUI.Register();
      using (var args = new NamedParametersEventArgs())
      {
        args.Set("mode", (int)CommandPromptLocation.DockableBottom);
        Assert.True(HostUtils.ExecuteNamedCallback("Rhino.UI.Internal.DockBars.CommandLine.SetPresentationStyle", args));
      }
      Assert.Equal(CommandPromptLocation.DockableBottom, CommandPanels.PromptLocation);
      using (var args = new NamedParametersEventArgs())
      {
        HostUtils.ExecuteNamedCallback("Rhino.UI.Internal.DockBars.CommandLine.GetPresentationStyle", args);
        Assert.True(args.TryGetInt("mode", out var mode));
        Assert.Equal((int)CommandPromptLocation.DockableBottom, mode);
      }
    }

    // Both readers load the .rui and the compare window opens.
    [Fact]
    public void CompareRui_OpensWindow()
    {
      EtoApp.Ensure();
      var path = WriteTemp("Compare.rui", EmptyRui);
      Assert.Equal(Result.Success, Rhino.UI.Internal.RuiCompare.RuiCompareDialog.ShowFor(path, null));
    }

    // A missing file opens no window and says which file was not found.
    [Fact]
    public void CompareRui_MissingFile_ShowsMessage()
    {
      EtoApp.Ensure();
      var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".rui");
      Assert.Equal(Result.Failure, Rhino.UI.Internal.RuiCompare.RuiCompareDialog.ShowFor(path, null));
      Assert.Contains(path, Dialogs.Messages[Dialogs.Messages.Count - 1]);
    }

    // Old reader: a missing file gives null, and so does a file that is not RUI XML; neither
    // is registered as open.
    [Fact]
    public void OldReader_MissingAndMalformedFiles_GiveNull()
    {
      var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".rui");
      Assert.Null(Rhino.UI.Internal.RuiIo.RuiFile.FromFileName(Guid.Empty, Guid.Empty, missing));

      var malformed = WriteTemp("Malformed.rui", "<RhinoUI major_ver=\"3\"><tool_bar");
      Assert.Null(Rhino.UI.Internal.RuiIo.RuiFile.FromFileName(Guid.Empty, Guid.Empty, malformed));
      Assert.False(Rhino.UI.Internal.RuiIo.RuiFile.IsFileOpen(malformed));
    }

    // Old reader: an element it does not know inside a section (as a later version may write) is
    // passed over; the load ends and the macro after it is read.
    [Fact]
    public void OldReader_UnknownElementInSection_IsSkipped()
    {
      var macroId = Guid.NewGuid();
      var path = WriteTemp("Later.rui", "<RhinoUI major_ver=\"3\" minor_ver=\"0\" guid=\"" + Guid.NewGuid() + "\"><macros>" +
        "<macro_folder/><macro_item guid=\"" + macroId + "\"><script>_Line</script></macro_item></macros></RhinoUI>");
      var load = System.Threading.Tasks.Task.Run(() => Rhino.UI.Internal.RuiIo.RuiFile.FromFileName(Guid.Empty, Guid.Empty, path));
      Assert.True(load.Wait(TimeSpan.FromSeconds(10)), "the load does not end");
      Assert.Equal("_Line", load.Result.Macros.GetItem(macroId).Script);
    }

    // A read that logged a note and then a critical error has failed under the error tolerance
    // the callers judge it by.
    [Fact]
    public void ResultWithNoteAndCriticalError_FailsUnderErrorTolerance()
    {
      var result = new Io.SerializerResult(Io.Severity.Err);
      result.Log("RUI Version is higher than expected 6", Io.Severity.Info);
      result.Log("rui file was not read", Io.Severity.Crit);
      Assert.True(result.IsFailureWithTolerance(Io.Severity.Err));
    }

    // Undo: the snapshot an undoable change takes keeps a floating group where it was: the
    // floating site's rectangle and the container's float point, size and dock side come back.
    [Fact]
    public void Undo_KeepsFloatingGroupPlacement()
    {
      EtoApp.Ensure();
      Io.RuiCache.PushNewCache(new Io.RuiCache());
      var rui = new Io.RuiFile(WriteTemp("Floating.rui", EmptyRui), Guid.NewGuid());
      var workspace = new Io.Structures.WorkspaceData(Guid.NewGuid());
      var site = new Io.Structures.FloatingDockSite(workspace) { Placement = new Eto.Drawing.Rectangle(100, 120, 240, 60) };
      var container = new Io.Structures.ContainerData(Guid.NewGuid()) { Bounds = new Eto.Drawing.RectangleF(100, 120, 240, 60) };
      container.Placement.DockLocation = Io.Structures.ContainerDockLocation.Floating;
      site.TryAdd(container);
      workspace.TryAddFloatingContainer(site);
      rui.TryAdd(workspace);
      Assert.True(Io.RuiCache.GlobalInstance.TryAddRuiFile(rui));

      var state = new Rhino.UI.Internal.TabPanels.DataState();
      Assert.True(state.PerformUndoableAction(() => true));
      Assert.True(state.PerformUndo());

      Assert.True(Io.RuiCache.GlobalInstance.TryGetRuiFile(rui.Id, out var restored));
      var restoredSite = restored.Workspaces.Single().Floating.Values.Single();
      Assert.Equal(new Eto.Drawing.Rectangle(100, 120, 240, 60), restoredSite.Placement);
      var restoredContainer = restoredSite.Children.OfType<Io.Structures.ContainerData>().Single();
      Assert.Equal(new Eto.Drawing.RectangleF(100, 120, 240, 60), restoredContainer.Bounds);
      Assert.Equal(Io.Structures.ContainerDockLocation.Floating, restoredContainer.Placement.DockLocation);
    }
  }
}
