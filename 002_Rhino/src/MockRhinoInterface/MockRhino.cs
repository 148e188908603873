/*
 * A resizable dialog that hosts the UI instance for one document, placing its four edge drop zones
 * around a gray center panel. The constructor builds the layout, the Window menu and a
 * quarter-second timer, and OnShown starts that timer, loads a settings folder (asking for one if
 * none is set), selects a first workspace and adds a Workspaces menu. Each timer tick queues work
 * on the UI loop that redraws the zones and the dialog, and, when HotReloadEverything is set,
 * first reloads the whole folder and reselects the previous workspace.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Assemblers;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace MockRhinoInterface
{
  internal class MockRhino : Dialog
  {
    /// <summary>
    /// Document id passed to TryGetNewOrExistingInstance.
    /// </summary>
    private const uint DocId = 1;

    private DynamicLayout HorizontalLayout { get; }
    private DynamicLayout VerticalLayout { get; }

    /// <summary>
    /// Each drop zone reads through to Instance on every access.
    /// </summary>
    private FlexiContainer LeftDropZone => Instance.Left;
    private FlexiContainer RightDropZone => Instance.Right;
    private FlexiContainer TopDropZone => Instance.Top;
    private FlexiContainer BottomDropZone => Instance.Bottom;

    public UIInstance Instance { get; }

    public string SettingsFolder { get; set; } = string.Empty;

    private Panel MockViewport { get; } = new Panel { BackgroundColor = Colors.Gray, };

    public MockRhino()
    {
      Title                = "Rhino 9 WIP *wink*";
      MinimumSize          = new Size(550, 350);
      Size                 = new Size(1000, 800);
      Resizable            = true;
      Maximizable          = true;
      ShowInTaskbar        = true;

      // Construction fails with an exception if no instance is obtained, so Instance and Assembler
      // are set on every constructed dialog.
      if (!UIInstance.TryGetNewOrExistingInstance(DocId, out var instance))
        throw new Exception("Could not create a UI Instance");

      Instance = instance;
      Assembler = new UIAssembler(instance);

      // The row holds the left zone, the center panel (scaling both ways) and the right zone, and
      // it sits between the top and bottom zones in the column, so the top and bottom zones span
      // the full width while the left and right zones span only the middle height.
      HorizontalLayout = new DynamicLayout();
      HorizontalLayout.BeginHorizontal(true);
      HorizontalLayout.Add(LeftDropZone);
      HorizontalLayout.Add(MockViewport, true,  true);
      HorizontalLayout.Add(RightDropZone);
      HorizontalLayout.EndHorizontal();

      VerticalLayout = new DynamicLayout();
      VerticalLayout.BeginVertical(new Padding(0), new Size(0, 0), true, true);
      VerticalLayout.Add(TopDropZone);
      VerticalLayout.Add(HorizontalLayout, true, true);
      VerticalLayout.Add(BottomDropZone);
      VerticalLayout.EndVertical();

      Content = VerticalLayout;

      // Created stopped; OnShown starts it, and it then ticks every 0.25 seconds.
      MyTimer          = new UITimer(InvalidateOnTime);
      MyTimer.Interval = 0.25;

      InitMenu();
    }

    private void InitMenu()
    {
      Menu = new MenuBar();
      var windowMenu = Menu.Items.GetSubmenu("Window");
      windowMenu.Items.Add(Instance.Commands.ShowWorkspaceManager(this));
      windowMenu.Items.Add(Instance.Commands.ShowSettings(this));
      windowMenu.Items.Add(Instance.Commands.ShowDropZones(this));
      windowMenu.Items.Add(Instance.Commands.ShowRuiExplorer(this));
      windowMenu.Items.Add(Instance.Commands.ShowHistory(new Point(100, 100)));
    }

    public bool HotReloadUI { get; set; }
    public bool HotReloadEverything { get; set; }

    private void InvalidateOnTime(object? sender, EventArgs e)
    {
      Application.Instance.AsyncInvoke
      (
        () =>
        {
          if (HotReloadEverything)
          {
            // The current workspace's name is kept before reloading so it can be reselected; if
            // that fails, the first workspace of the first file that has any is used.
            var old = Instance.CurrentWorkspace?.UniqueName;
            Assembler.LoadFromFolder(SettingsFolder);
            if (!Instance.TrySetCurrentWorkspaceFile(old))
            {
              var first = RuiCache.GlobalInstance.Files.First
              (
                f => f.Workspaces.Count > 0
              ).Workspaces.First();
              Instance.TrySetCurrentWorkspaceFile(first);
            }
          }

          // Each zone is invalidated with its children before the whole dialog.
          LeftDropZone.Invalidate(true, true);
          RightDropZone.Invalidate(true, true);
          TopDropZone.Invalidate(true, true);
          BottomDropZone.Invalidate(true, true);
          Invalidate(true);
        }
      );
    }

    private UITimer MyTimer { get; }
    private UIAssembler Assembler { get; }

    protected override void OnShown(EventArgs      e)
    {
      HotReloadUI = true;

      if (HotReloadUI)
      {
        MyTimer.Start();
      }

      LoadFromFolder(SettingsFolder);

      // The menu lists every workspace loaded at show time; it is built once, so workspaces added
      // by later hot reloads are not added to it.
      var sub = new SubMenuItem() { Text = "Workspaces", Order = 10_000 };
      foreach (var file in RuiCache.GlobalInstance.Files)
      {
        foreach (var workspace in file.Workspaces)
          sub.Items.Add(Instance.Commands.ShowWorkspace(workspace.UniqueName));
      }

      Menu.Items.Add(sub);

      base.OnShown(e);
    }

    public void LoadFromFolder(string folder)
    {
      // With no folder set, the user picks one; cancelling throws, so showing does not continue.
      if (string.IsNullOrEmpty(folder))
      {
        var selectFolder = new SelectFolderDialog();
        var result = selectFolder.ShowDialog(this);

        if (result != DialogResult.Ok)
          throw new Exception("Crash the Launcher");

        folder = selectFolder.Directory;
      }

      Assembler.LoadFromFolder(folder);
      // The loop stops after the first file with a workspace, whether or not setting it succeeds.
      foreach (var file in RuiCache.GlobalInstance.Files)
      {
        if (file.Workspaces.Count == 0) continue;

        var ws = file.Workspaces.FirstOrDefault();
        if (ws is null) continue;

        Instance.TrySetCurrentWorkspaceFile(ws);
        break;
      }
    }

    /// <summary>
    /// Recursively adds one for the node and one for each descendant; a root with two leaf children
    /// adds 3.
    /// </summary>
    private static void Count(IToolbarNode node, ref int count)
    {
      count += 1;
      foreach (var c in node.Children)
      {
        Count(c, ref count);
      }
    }
  }
}
