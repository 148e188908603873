using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Eto.Drawing;
using Eto.Forms;
using MockRhinoInterface;
using Result = Rhino.Commands.Result;
using Rhino.UI.Internal.TabPanelForms;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels.IO;
using Xunit;
using Headless = Eto.Headless.Platform;

namespace Rhino.Tests.Toolbars
{
  /// <summary>
  /// The toolbar host window (MockRhino) on the headless platform: each test runs from the window,
  /// by its menu commands or its timer, on the test folders in Data.
  /// </summary>
  public class MockRhinoTests : IDisposable
  {
    private readonly string root = Path.Combine(Path.GetTempPath(), "MockRhinoTests", Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
      if (Directory.Exists(root))
        Directory.Delete(root, true);
    }

    #region window and folder

    // The window is built with its title, size, the four drop zones and a Window menu of 5 items.
    [Fact]
    public void Window_IsBuiltWithDropZonesAndWindowMenu()
    {
      EtoApp.Ensure();
      var window = new MockRhino();

      var tree = Headless.Describe(window);

      Assert.Contains("\"Rhino 9 WIP *wink*\" 1000x800", tree);
      Assert.Equal(5, Menu(window, "Window").Items.Count);
      foreach (var zone in new[] { "#Top", "#Left", "#Right", "#Bottom" })
        Assert.Contains("FlexiContainer : Drawable " + zone, tree);
    }

    // Showing the window loads the folder, makes its first workspace current and lists both
    // workspaces under Workspaces.
    [Fact]
    public void Shown_LoadsFolderAndMakesFirstWorkspaceCurrent()
    {
      var window = Open("TwoWorkspaces");

      Show(window);

      var first = RuiCache.GlobalInstance.Files.Single().Workspaces.First();
      Assert.Same(first, window.Instance.CurrentWorkspace);
      Assert.Same(first.Top, window.Instance.Top.Data);
      Assert.Equal(2, Menu(window, "Workspaces").Items.Count);
    }

    // With no folder set the folder picker opens; the headless platform cancels it, and
    // cancelling ends the launcher.
    [Fact]
    public void Shown_NoFolderAndPickerCancelled_Throws()
    {
      EtoApp.Ensure();
      var window = new MockRhino();

      var error = Assert.Throws<Exception>(() => window.ShowModal());

      Assert.Equal("Crash the Launcher", error.Message);
    }

    // An unreadable workspace file is skipped; the default file still loads.
    [Fact]
    public void Shown_UnreadableWorkspaceFile_IsSkipped()
    {
      var window = Open("Unreadable");

      Show(window);

      Assert.Empty(RuiCache.GlobalInstance.Files.Single().Workspaces);
      Assert.Empty(Menu(window, "Workspaces").Items);
    }

    #endregion

    #region workspaces and timer

    // Picking a workspace in the Workspaces menu makes it current and rebinds the drop zones.
    [Fact]
    public void WorkspacesMenu_SwitchesWorkspace()
    {
      var window = Open("TwoWorkspaces");
      ToolbarCommand command = null;

      Show(window, () => command = Click(window, "Workspaces", "default.Modeling"));

      var modeling = window.Instance.CurrentWorkspace;
      Assert.Equal(Result.Success, command.LastResult);
      Assert.Equal("default.Modeling", modeling.UniqueName);
      Assert.Same(modeling.Left, window.Instance.Left.Data);
    }

    // A workspace name that no loaded file holds fails and leaves the current one.
    [Fact]
    public void ShowWorkspace_UnknownName_Fails()
    {
      var window = Open("TwoWorkspaces");
      Show(window);
      var current = window.Instance.CurrentWorkspace;
      var command = window.Instance.Commands.ShowWorkspace("default.Missing");

      command.Execute();

      Assert.Equal(Result.Failure, command.LastResult);
      Assert.Same(current, window.Instance.CurrentWorkspace);
    }

    // With HotReloadEverything the timer tick reloads the folder (an edited workspace file
    // shows) and keeps the workspace that was current.
    [Fact]
    public void TimerTick_HotReload_ReloadsFolderAndKeepsWorkspace()
    {
      var window = Open("TwoWorkspaces");
      window.HotReloadEverything = true;
      try
      {
        Show(window, () =>
        {
          Click(window, "Workspaces", "default.Modeling");
          var drafting = Path.Combine(window.SettingsFolder, "Drafting.rhw");
          File.WriteAllText(drafting, File.ReadAllText(drafting).Replace("Drafting", "Sketching"));
        });
      }
      finally
      {
        window.HotReloadEverything = false;
      }

      var names = RuiCache.GlobalInstance.Files.Single().Workspaces.Select(w => w.UniqueName);
      Assert.Contains("default.Sketching", names);
      Assert.Equal("default.Modeling", window.Instance.CurrentWorkspace.UniqueName);
      Assert.Contains(window.Instance.CurrentWorkspace, RuiCache.GlobalInstance.Files.Single().Workspaces);
    }

    // A hot reload of a folder without workspaces throws inside the tick.
    [Fact]
    public void TimerTick_HotReloadWithoutWorkspaces_Throws()
    {
      EtoApp.Ensure();
      var window = new MockRhino { SettingsFolder = EmptyFolder(), HotReloadEverything = true };
      try
      {
        Assert.Throws<InvalidOperationException>(() => Show(window));
      }
      finally
      {
        window.HotReloadEverything = false;
      }
    }

    // A workspace with two floating bars opens each bar in its own window,
    // holding the bar's toolbar.
    [Fact]
    public void Shown_FloatingBars_OpenInTheirOwnWindows()
    {
      var window = Open("FloatingBars");

      Show(window);

      var floating = window.Instance.Floating.Select(f => f.ParentWindow).ToList();
      var toolbars = window.Instance.CurrentWorkspace.Floating.Values.Select(s => s.Children.Single().Children.Single().Name.GetText());
      Assert.Equal(new[] { "Lines bar", "Curves bar" }, floating.Select(w => w.Title));
      Assert.All(floating, w => Assert.True(w.Visible));
      Assert.Equal(new[] { "Lines", "Curves" }, toolbars);
      floating.ForEach(w => w.Close());
    }

    #endregion

    #region Window menu

    // Window > Workspace Manager opens the modal workspace list.
    [Fact]
    public void WindowMenu_WorkspaceManager_Opens()
    {
      var window = Open("TwoWorkspaces");

      var printed = Show(window, () => Click(window, "Window", "Workspace Manager"));

      Assert.Contains("WorkspaceManager : Dialog", printed);
    }

    // Window > Show Settings opens the toolbar settings dialog.
    [Fact]
    public void WindowMenu_ShowSettings_Opens()
    {
      var window = Open("TwoWorkspaces");
      ToolbarCommand command = null;

      var printed = Show(window, () => command = Click(window, "Window", "Show Settings"));

      Assert.Equal(Result.Success, command.LastResult);
      Assert.Contains("ToolbarSettingsDialog : Dialog", printed);
    }

    // Window > Show Drop Zones shows the overlay over the window, at its place and size.
    [Fact]
    public void WindowMenu_ShowDropZones_ShowsOverlayOnWindow()
    {
      var window = Open("TwoWorkspaces");
      window.Location = new Point(20, 30);

      Show(window, () => Click(window, "Window", "Show Drop Zones"));

      var overlay = window.Instance.DropZone;
      Assert.True(overlay.Visible);
      Assert.Equal(window.Location, overlay.Location);
      Assert.Equal(window.Size, overlay.Size);
    }

    // Window > RUI Explorer opens the explorer modally.
    [Fact]
    public void WindowMenu_RuiExplorer_Opens()
    {
      var window = Open("TwoWorkspaces");

      var printed = Show(window, () => Click(window, "Window", "RUI Explorer"));

      Assert.Contains("RuiExplorerDialog : Dialog", printed);
    }

    // Window > Show UI History opens the history form at (100,100).
    [Fact]
    public void WindowMenu_ShowUIHistory_OpensAt100x100()
    {
      var window = Open("TwoWorkspaces");

      Show(window, () => Click(window, "Window", "Show UI History"));

      var history = Application.Instance.Windows.OfType<UIHistoryForm>().Last();
      Assert.True(history.Visible);
      Assert.Equal(new Point(100, 100), history.Location);
      history.Close();
    }

    #region toolbar controls

    // A toolbar one button wide and tall: the first button gives its place to the chevron, and the
    // chevron covers no button that stays shown.
    [Fact]
    public void ToolBarTooNarrow_ChevronTakesLastShownButtonsPlace()
    {
      EtoApp.Ensure();
      var rui = Path.Combine(EmptyFolder(), "default.rui");
      using (var stream = typeof(ToolBarControl).Assembly.GetManifestResourceStream("Rhino.UI.Resources.default.rui"))
      using (var file = File.Create(rui))
        stream.CopyTo(file);
      var controller = ToolBarFileController.LinkToFile(Guid.NewGuid(), rui);
      try
      {
        var bar = new ToolBarControl(controller.ToolBars.GetItem(RuiDefaultRui.StandardToolBarId), false);

        bar.RecalcLayout();

        var chevron = bar.Children.OfType<ChevronDrawable>().Single();
        Assert.True(chevron.Visible);
        Assert.DoesNotContain(bar.Children.OfType<ToolBarControlItem>(), b => b.Visible && b.Rectangle.Contains(chevron.Location));
      }
      finally
      {
        ToolBarFileController.UnlinkFile(controller);
      }
    }

    #endregion

    // The status bar's info pane shows its info text again once a progress meter is hidden.
    [Fact]
    public void InfoPane_ProgressMeterHidden_ShowsInfoTextAgain()
    {
      EtoApp.Ensure();
      var pane = new StatusBarInfoPane(TabPanelDockSites.FindOrCreate(0, RhinoDoc.Create(null)).StatusBar);

      pane.ShowProgressMeter(0, 10, "Meshing", true, false);
      pane.HideProgressMeter();

      Assert.Null(pane.Content);
    }

    #endregion

    /// <summary>A window on a fresh copy of a test folder (the explorer may write back its files).</summary>
    private MockRhino Open(string data, [CallerFilePath] string here = "")
    {
      EtoApp.Ensure();
      var folder = EmptyFolder();
      foreach (var file in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(here), "Data", data)))
        File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
      return new MockRhino { SettingsFolder = folder };
    }

    private string EmptyFolder()
    {
      var folder = Path.Combine(root, Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      return folder;
    }

    /// <summary>Shows the window modally, running <paramref name="whileShown"/> once it is up;
    /// returns what the platform printed meanwhile.</summary>
    private static string Show(MockRhino window, Action whileShown = null)
    {
      var printed = new StringWriter();
      Headless.Output = printed;
      try
      {
        if (whileShown != null)
          Application.Instance.AsyncInvoke(whileShown);
        window.ShowModal();
      }
      finally
      {
        Headless.Output = TextWriter.Null;
      }
      return printed.ToString();
    }

    private static SubMenuItem Menu(MockRhino window, string text)
      => window.Menu.Items.OfType<SubMenuItem>().Single(m => m.Text == text);

    private static ToolbarCommand Click(MockRhino window, string menu, string item)
    {
      var menuItem = Menu(window, menu).Items.Single(i => i.Text == item);
      menuItem.PerformClick();
      return (ToolbarCommand)((ButtonMenuItem)menuItem).Command;
    }
  }
}
