using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Eto.Forms;
using MockRhinoInterface;
using Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;
using Rhino.UI.Internal.TabPanelForms;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Legacy;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanels.Flex;
using Xunit;
using Headless = Eto.Headless.Platform;

namespace Rhino.Tests.Toolbars
{
  /// <summary>
  /// The RUI Explorer, the gear menu and the workspace manager as the toolbar host window (MockRhino)
  /// opens them, on a copy of the two-workspace folder with the Shapes file (one toolbar, one button).
  /// </summary>
  public class ExplorerAndWorkspaceManagerTests : IDisposable
  {
    private static readonly Guid ShapesToolbar = new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000000b1");
    private static readonly Guid ShapesButton = new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000000c1");
    private static readonly Guid ShapesGroup = new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000000d1");
    private readonly string root = Path.Combine(Path.GetTempPath(), "ExplorerAndWorkspaceManagerTests", Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
      Headless.FileDialogAnswers.Clear();
      Headless.ContextMenuAnswers.Clear();
      CascadePanel.Hide();
      if (Directory.Exists(root))
        Directory.Delete(root, true);
    }

    // The gear menu's Edit Toolbar... opens the explorer on that toolbar's page.
    [Fact]
    public void GearMenu_EditToolbar_OpensExplorerOnToolbarPage()
    {
      var window = Open();

      var printed = Gear(window, "Edit Toolbar...");

      Assert.Contains("RuiExplorerDialog : Dialog \"Toolbar - Shapes\"", printed);
      Assert.Contains("ToolBarEditor : Panel", printed);
    }

    // New Toolbar... adds a toolbar to the container and opens the explorer on it; the
    // explorer's Cancel undoes the new toolbar.
    [Fact]
    public void GearMenu_NewToolbar_CancelledInExplorer_IsUndone()
    {
      var window = Open();
      var tabs = -1;

      Gear(window, "New Toolbar...", () =>
      {
        tabs = Container().Children.Count;
        ClickButton(RuiExplorerDialog.OpenAt(window.Instance), "C&ancel");
      });

      Assert.Equal(3, tabs);
      Assert.Equal(2, Container().Children.Count);
    }

    // After that undo, New Toolbar... (kept with OK) on the container of the restored layout
    // adds the toolbar to the file now open, not to the one the undo replaced.
    [Fact]
    public void GearMenu_NewToolbarAfterUndo_AddsToolbarToOpenFile()
    {
      var window = Open();
      var added = Guid.Empty;

      Show(window, () =>
      {
        DockShapes(window);
        Application.Instance.AsyncInvoke(() =>
        {
          NewToolbar(window, "C&ancel");
          window.Instance.Left.ResetChild();
          window.Instance.Left.SetChild(Container().Parent.Parent); // the restored layout
          window.Instance.Left.MeasureContent(200, 800);
          NewToolbar(window, "O&K");
          added = Container().Toolbars.Last().Id;
        });
      });

      Assert.Contains(RuiCache.GlobalInstance.Files, f => f.TryGetChild(added, out NewToolBar _));
    }

    // Explorer File > New RUI File... writes the starter file where the save dialog answers
    // (with .rui added) and adds it to the open files.
    [Fact]
    public void ExplorerFileMenu_NewRui_WritesAndOpensFile()
    {
      var window = Open();
      var path = Path.Combine(window.SettingsFolder, "Mine.rui");
      Headless.FileDialogAnswers.Enqueue(Path.Combine(window.SettingsFolder, "Mine"));

      InExplorer(window, explorer => ClickMenu(explorer, "File", "New RUI File..."));

      Assert.True(File.Exists(path));
      Assert.Contains(RuiCache.GlobalInstance.Files, f => f.FilePath == path);
    }

    // With the Shapes file selected on the overview page, File > Save RUI As... writes a copy
    // where the save dialog answers, and File > Close RUI File closes the file.
    [Fact]
    public void ExplorerFileMenu_SaveAsThenClose_WritesCopyAndClosesFile()
    {
      var window = Open();
      var copy = Path.Combine(root, "Copy.rui");
      Headless.FileDialogAnswers.Enqueue(copy);

      InExplorer(window, explorer =>
      {
        window.Instance.UIState.SetSelected(Shapes());
        ClickMenu(explorer, "File", "Save RUI As...");
        ClickMenu(explorer, "File", "Close RUI File");
      });

      Assert.Contains(ShapesToolbar.ToString(), File.ReadAllText(copy));
      Assert.DoesNotContain(RuiCache.GlobalInstance.Files, f => f.TryGetChild(ShapesToolbar, out NewToolBar _));
    }

    // File > Open RUI File... opens the picked file and floats its toolbar group; the gear
    // of the group's tab strip (an old-style container) pops up its menu, where New Separator adds a
    // separator. Closing the file again takes its group down when the explorer closes.
    [Fact]
    public void ExplorerOpenRui_FloatsGroup_WhoseGearAddsSeparator()
    {
      var window = Open(shapes: false);
      var path = PickFloatingShapes();
      NewToolBar toolbar = null;

      var printed = InExplorer(window, explorer =>
      {
        ClickMenu(explorer, "File", "Open RUI File...");
        toolbar = Toolbar();
        // the group's floating form: its tab strip is painted, then pressed on the gear at its right end
        var strip = Application.Instance.Windows.OfType<Rhino.UI.Internal.TabPanels.Controls.TabPanelDockBarFloatingForm>().Last()
          .Children.OfType<Rhino.UI.Internal.TabPanels.Controls.TabControl>().Single();
        strip.Size = new Eto.Drawing.Size(300, 30);
        var callback = (Drawable.ICallback)((Eto.ICallbackSource)strip).Callback;
        using (var bitmap = new Eto.Drawing.Bitmap(300, 30, Eto.Drawing.PixelFormat.Format32bppRgba))
        using (var graphics = new Eto.Drawing.Graphics(bitmap))
          callback.OnPaint(strip, new PaintEventArgs(graphics, new Eto.Drawing.RectangleF(0, 0, 300, 30)));
        Headless.ContextMenuAnswers.Enqueue("New Separator");
        callback.OnMouseDown(strip, new MouseEventArgs(MouseButtons.Primary, Keys.None, new Eto.Drawing.PointF(270, 15)));
        Application.Instance.AsyncInvoke(() => // after the gear menu, which the press queued
        {
          window.Instance.UIState.SetSelected(Shapes());
          ClickMenu(explorer, "File", "Close RUI File");
        });
      });

      Assert.Equal(path, toolbar.Parent is RuiFile file ? file.FilePath : null);
      Assert.Contains("TabPanelDockBarFloatingForm : FloatingForm", printed);
      Assert.Equal(ButtonStyle.Separator, toolbar.Items.Last().Style);
      Assert.DoesNotContain(Application.Instance.Windows, w => w is Rhino.UI.Internal.TabPanels.Controls.TabPanelDockBarFloatingForm && w.Visible);
    }

    // The gear button of a docked container holding the Shapes toolbar: New Button adds a
    // button to the referenced toolbar.
    [Fact]
    public void GearMenu_NewButton_AddsButtonToToolbar()
    {
      var window = Open();

      Gear(window, "New Button");

      Assert.Equal(2, Toolbar().Items.Count);
    }

    // Shift+right-click on a docked toolbar button opens the explorer's button editor; the
    // left tooltip typed there is the button's new tooltip.
    [Fact]
    public void ButtonShiftRightClick_EditTooltip_ChangesButton()
    {
      var window = Open();

      Show(window, () =>
      {
        DockShapes(window);
        Application.Instance.AsyncInvoke(() =>
        {
          Application.Instance.AsyncInvoke(() =>
          {
            var explorer = RuiExplorerDialog.OpenAt(window.Instance);
            explorer.FindChild<TextBox>("left-tooltip").Text = "Draw a round circle";
            ClickButton(explorer, "O&K");
          });
          Button(window).OnClick(new MouseEventArgs(MouseButtons.Alternate, Keys.Shift, Eto.Drawing.PointF.Empty));
        });
      });

      Assert.Equal("Draw a round circle", Toolbar().Items.Single().Left.GetTooltip());
    }

    // A left click on a docked button runs its macro, %RUIFILE% given as the quoted path of
    // the button's RUI file; so does a pick in a linked toolbar's fly-out shown as a menu.
    [Fact]
    public void ButtonClick_RunsMacroWithRuiFile()
    {
      var window = Open();
      var cascade = ToolbarSettings.Instance.Buttons.Cascade;
      var clicks = new List<Tuple<string, string>>();

      Show(window, () =>
      {
        var second = DockShapes(window);
        Toolbar().Items.Single().Left.Script = "_-Open %RUIFILE%";
        Application.Instance.AsyncInvoke(() =>
        {
          Button(window).OnClick(new MouseEventArgs(MouseButtons.Primary, Keys.None, Eto.Drawing.PointF.Empty));
          clicks.Add(UnsafeNativeMethods.ToolBarButtonClicks.Last());
          Toolbar().Items.Single().Link.Id = second.Id;
          Toolbar().Items.Single().Link.LinkFileId = second.Parent.Id;
          ToolbarSettings.Instance.Buttons.Cascade = CascadeStyle.AsMenu;
          second.Items.Single().Left = new ToolbarMacro(Guid.NewGuid()) { Script = "_-Circle %RUIFILE%", MenuText = new LocaleText("Circle", Locale.English_US) };
          Headless.ContextMenuAnswers.Enqueue("Circle");
          Button(window).OnClick(new MouseEventArgs(MouseButtons.Alternate, Keys.None, Eto.Drawing.PointF.Empty));
          ToolbarSettings.Instance.Buttons.Cascade = cascade;
        });
      });
      clicks.Add(UnsafeNativeMethods.ToolBarButtonClicks.Last());

      var path = Path.Combine(window.SettingsFolder, "Shapes.rui");
      Assert.Equal(Tuple.Create($"_-Open \"{path}\"", "Draw a circle"), clicks[0]);
      Assert.Equal($"_-Circle \"{path}\"", clicks[1].Item1);
    }

    // A right click on a docked button that links to another toolbar (and has no right
    // macro) opens the linked toolbar as a fly-out.
    [Fact]
    public void LinkedButtonRightClick_OpensFlyout()
    {
      var window = Open();

      Show(window, () =>
      {
        var second = DockShapes(window);
        Toolbar().Items.Single().Link.Id = second.Id;
        Toolbar().Items.Single().Link.LinkFileId = second.Parent.Id;
        Application.Instance.AsyncInvoke(() =>
          Button(window).OnClick(new MouseEventArgs(MouseButtons.Alternate, Keys.None, Eto.Drawing.PointF.Empty)));
      });

      Assert.Contains(Application.Instance.Windows, w => w is CascadePanel && w.Visible);
    }

    // A right click on a linked button shown as a menu, whose linked toolbar has a separator
    // and only left macros, offers the left macros, and picking one runs it.
    [Fact]
    public void LinkedButtonMenu_OnlySeparatorOnRightSide_OffersLeftMacros()
    {
      var window = Open();
      var cascade = ToolbarSettings.Instance.Buttons.Cascade;
      try
      {
        Show(window, () =>
        {
          var second = DockShapes(window);
          Toolbar().Items.Single().Link.Id = second.Id;
          Toolbar().Items.Single().Link.LinkFileId = second.Parent.Id;
          ToolbarSettings.Instance.Buttons.Cascade = CascadeStyle.AsMenu;
          second.Items.Single().Left = new ToolbarMacro(Guid.NewGuid()) { Script = "_-Circle", MenuText = new LocaleText("Circle", Locale.English_US) };
          second.TryAdd(ToolbarItem.CreateSeparator());
          Application.Instance.AsyncInvoke(() =>
          {
            Headless.ContextMenuAnswers.Enqueue("Circle");
            Button(window).OnClick(new MouseEventArgs(MouseButtons.Alternate, Keys.None, Eto.Drawing.PointF.Empty));
          });
        });
      }
      finally { ToolbarSettings.Instance.Buttons.Cascade = cascade; }

      Assert.Equal("_-Circle", UnsafeNativeMethods.ToolBarButtonClicks.Last().Item1);
    }

    // On the explorer's toolbar page Edit > Delete removes the selected button, and
    // Edit > Undo brings it back.
    [Fact]
    public void ExplorerEditMenu_DeleteThenUndo_RestoresButton()
    {
      var window = Open();
      int afterDelete = -1;

      InExplorer(window, _ =>
      {
        var explorer = RuiExplorerDialog.OpenAt(window.Instance, Toolbar());
        window.Instance.UIState.SetSelected(Toolbar().Items.Single());
        ClickMenu(explorer, "Edit", "Delete");
        afterDelete = Toolbar().Items.Count;
        ClickMenu(explorer, "Edit", "Undo");
      });

      Assert.Equal(0, afterDelete);
      Assert.Equal(ShapesButton, Toolbar().Items.Single().Id);
    }

    // After the gear menu's New Button, picking the undo record before it in Window > Show UI
    // History restores the toolbar.
    [Fact]
    public void HistoryWindow_PickUndoRecord_RestoresToolbar()
    {
      var window = Open();

      Gear(window, "New Button", () =>
      {
        Click(window, "Window", "Show UI History");
        var history = Application.Instance.Windows.OfType<UIHistoryForm>().Last();
        history.Children.OfType<GridView>().Single().SelectedRow = 0; // the newest undo record
        history.Close();
      });

      Assert.Single(Toolbar().Items);
    }

    // Window > Workspace Manager, Delete removes the selected (current) workspace from its file.
    [Fact]
    public void WorkspaceManager_Delete_RemovesWorkspace()
    {
      var window = Open();

      InManager(window, manager => ClickButton(manager, "Delete"));

      Assert.Equal(new[] { "default.Modeling" }, Workspaces());
    }

    // Duplicate lists a copy of the selected workspace under a new name and adds the copy to
    // the workspace's file.
    [Fact]
    public void WorkspaceManager_Duplicate_ListsCopy()
    {
      var window = Open();
      GridView grid = null;

      InManager(window, manager =>
      {
        ClickButton(manager, "Duplicate");
        grid = manager.Children.OfType<GridView>().Single();
      });

      Assert.Contains(grid.DataStore.Cast<WorkspaceManagerViewModel.DummyWorkspace>(), w => w.Name == "Drafting - copy");
      Assert.Equal(new[] { "default.Drafting", "default.Drafting - copy", "default.Modeling" }, Workspaces());
    }

    // Editing the selected workspace's name in the grid (the cell's binding sets it, then the grid
    // reports the edit) renames the workspace itself, not only its row.
    [Fact]
    public void WorkspaceManager_EditName_RenamesWorkspace()
    {
      var window = Open();

      InManager(window, manager =>
      {
        var grid = manager.Children.OfType<GridView>().Single();
        ((TextBoxCell)grid.Columns[1].DataCell).Binding.SetValue(grid.SelectedItem, "Sketching");
        ((Grid.ICallback)((Eto.ICallbackSource)grid).Callback).OnCellEdited(grid, new GridViewCellEventArgs(grid.Columns[1], grid.SelectedRow, 1, grid.SelectedItem));
      });

      Assert.Equal("Sketching", RuiCache.GlobalInstance.Files.SelectMany(f => f.Workspaces).Single(w => w.UniqueName == "default.Drafting").Name.GetText());
    }

    // Import reads the picked .rhw into the default RUI file; a manager opened with one
    // workspace then enables Delete.
    [Fact]
    public void WorkspaceManager_Import_AddsWorkspaceToDefaultRui()
    {
      var window = Open();
      var path = Path.Combine(root, "Sketching.rhw");
      File.WriteAllText(path, File.ReadAllText(Path.Combine(window.SettingsFolder, "Drafting.rhw"))
        .Replace("Drafting", "Sketching").Replace("-0000000000a", "-0000000000b"));
      File.Delete(Path.Combine(window.SettingsFolder, "Modeling.rhw"));
      Headless.FileDialogAnswers.Enqueue(path);
      bool? before = null, after = null;

      InManager(window, manager =>
      {
        var delete = manager.Children.OfType<Button>().Single(b => b.Text == "Delete");
        before = delete.Enabled;
        ClickButton(manager, "Import");
        after = delete.Enabled;
      });

      Assert.Contains("default.Sketching", Workspaces());
      Assert.Equal((false, true), (before, after));
    }

    // Export writes the selected workspace's file to the file the save dialog answers.
    [Fact]
    public void WorkspaceManager_Export_WritesPickedFile()
    {
      var window = Open();
      var path = Path.Combine(root, "Out.rhw");
      Headless.FileDialogAnswers.Enqueue(path);

      InManager(window, manager => ClickButton(manager, "Export"));

      Assert.True(AssembledSerialization.TryDeserialize(path, out WorkspaceData exported).IsSuccess);
      Assert.Equal("Drafting", exported.Name.GetText());
    }

    // A legacy .rhw whose left dock site auto-hides reads back with an auto-hiding left side.
    [Fact]
    public void LegacyWorkspace_AutoHideDockSite_KeepsAutoHide()
    {
      Directory.CreateDirectory(root);
      var path = Path.Combine(root, "AutoHide.rhw");
      File.WriteAllText(path, "<RhinoUI major_ver=\"3\" minor_ver=\"0\"><dock_sites>"
        + "<dock_site location=\"Left\" auto_hide=\"true\"><band size=\"200\" /></dock_site></dock_sites></RhinoUI>");

      Assert.True(AssembledSerialization.TryDeserialize(path, out WorkspaceData workspace).IsSuccess);
      Assert.True(workspace.Left.AutoHide);
    }

    // A legacy text whose English entry is set twice, as the macro-name repair does, still
    // holds one entry and equals the same text set once.
    [Fact]
    public void LegacyLocaleText_EnglishSetTwice_EqualsTextSetOnce()
    {
      var text = new LegacyLocaleText("Shapes");
      text.UpdateText(LegacyLocale.English_US, "Shapes");

      Assert.Equal(new LegacyLocaleText("Shapes"), text);
    }

    // With one workspace left, the Delete key keeps it, as the disabled Delete button does.
    [Fact]
    public void WorkspaceManager_DeleteKey_KeepsLastWorkspace()
    {
      var window = Open();
      File.Delete(Path.Combine(window.SettingsFolder, "Modeling.rhw"));

      InManager(window, manager => ((Control.ICallback)((Eto.ICallbackSource)manager).Callback)
        .OnKeyDown(manager, new KeyEventArgs(Keys.Delete, KeyEventType.KeyDown)));

      Assert.Equal(new[] { "default.Drafting" }, Workspaces());
    }

    // The explorer's group page shows the group's name, and text typed there renames the group.
    [Fact]
    public void ExplorerGroupPage_NameBox_RenamesGroup()
    {
      var window = Open();
      string shown = null;

      InExplorer(window, _ =>
      {
        var explorer = RuiExplorerDialog.OpenAt(window.Instance, Group());
        var name = explorer.Children.OfType<ToolbarGroupEditor>().Single().Children.OfType<LocaleTextBox>().Single();
        shown = name.Text;
        name.Text = "Figures";
        ClickButton(explorer, "O&K");
      });

      Assert.Equal("Shapes", shown);
      Assert.Equal("Figures", Group().Name.GetText());
    }

    // With the new window layouts, a right click on the contents of a docked toolbar opens the
    // container's gear menu, whose New Button adds a button to the referenced toolbar.
    [Fact]
    public void DockedToolbarRightClick_GearMenuNewButton_AddsButton()
    {
      var window = Open();
      const string NewLayouts = "Rhino.Options.TabPanels.UseNewWindowLayouts";
      PersistentSettings.RhinoAppSettings.SetBool(NewLayouts, true);
      try
      {
        Show(window, () =>
        {
          DockShapes(window);
          Application.Instance.AsyncInvoke(() =>
          {
            Headless.ContextMenuAnswers.Enqueue("New Button");
            window.Instance.Left.Child.GetDescendants().OfType<ToolbarTabContents>().Single()
              .OnClick(new MouseEventArgs(MouseButtons.Alternate, Keys.None, Eto.Drawing.PointF.Empty));
          });
        });
      }
      finally { PersistentSettings.RhinoAppSettings.SetBool(NewLayouts, false); }

      Assert.Equal(2, Toolbar().Items.Count);
    }

    /// <summary>Shows the window, docks a container holding the Shapes toolbar on the left of the
    /// current workspace, clicks the container's gear button and picks <paramref name="item"/>;
    /// <paramref name="inDialog"/> runs while a dialog it opens is up.</summary>
    private static string Gear(MockRhino window, string item, Action inDialog = null)
      => Show(window, () =>
      {
        DockShapes(window);
        Application.Instance.AsyncInvoke(() =>
        {
          if (inDialog != null)
            Application.Instance.AsyncInvoke(inDialog);
          Headless.ContextMenuAnswers.Enqueue(item);
          window.Instance.Left.Child.GetDescendants().OfType<GearSettingsButton>().Single().OnClick(null);
        });
      });

    /// <summary>Picks the docked container's gear menu New Toolbar... and closes the explorer it
    /// opens with <paramref name="button"/>.</summary>
    private static void NewToolbar(MockRhino window, string button)
    {
      Application.Instance.AsyncInvoke(() => ClickButton(RuiExplorerDialog.OpenAt(window.Instance), button));
      Headless.ContextMenuAnswers.Enqueue("New Toolbar...");
      window.Instance.Left.Child.GetDescendants().OfType<GearSettingsButton>().Single().OnClick(null);
    }

    /// <summary>Docks the Shapes toolbar and a second, new one in one container; returns the second.</summary>
    private static NewToolBar DockShapes(MockRhino window)
    {
      var shapes = Shapes();
      var second = NewToolBar.CreateNewKit(shapes); // two tabs, so the container shows its tab row
      shapes.TryAdd(second);
      var container = new ContainerData(Guid.NewGuid());
      container.TryAdd(new ReferencedToolbar(ShapesToolbar, shapes.Id));
      container.TryAdd(new ReferencedToolbar(second.Id, shapes.Id));
      var band = new LongBandData(40);
      band.TryAdd(container, 0);
      window.Instance.CurrentWorkspace.Left.TryAdd(band);
      window.Instance.Left.ResetChild();
      window.Instance.Left.SetChild(window.Instance.CurrentWorkspace.Left);
      window.Instance.Left.MeasureContent(200, 800); // lays the tree out, as painting would
      return second;
    }

    private static ToolbarIconControl Button(MockRhino window)
      => window.Instance.Left.Child.GetDescendants().OfType<ToolbarIconControl>().Single();

    /// <summary>The docked container, looked up afresh (an undo replaces every file).</summary>
    private static ContainerData Container()
      => RuiCache.GlobalInstance.Files.SelectMany(f => f.Workspaces).Single(w => w.UniqueName == "default.Drafting")
        .Left.Bands.Single().Children.OfType<ContainerData>().Single();

    private static RuiFile Shapes() => RuiCache.GlobalInstance.Files.Single(f => f.TryGetChild(ShapesToolbar, out NewToolBar _));

    private static NewToolBar Toolbar()
    {
      Shapes().TryGetChild(ShapesToolbar, out NewToolBar toolbar);
      return toolbar;
    }

    private static NewToolbarGroup Group()
    {
      Shapes().TryGetChild(ShapesGroup, out NewToolbarGroup group);
      return group;
    }

    private static string InManager(MockRhino window, Action<WorkspaceManager> inManager)
      => Show(window, () =>
      {
        Application.Instance.AsyncInvoke(() => inManager(Application.Instance.Windows.OfType<WorkspaceManager>().Last()));
        Click(window, "Window", "Workspace Manager");
      });

    private static string[] Workspaces()
      => RuiCache.GlobalInstance.Files.SelectMany(f => f.Workspaces).Select(w => w.UniqueName).OrderBy(n => n).ToArray();

    /// <summary>Runs <paramref name="inExplorer"/> while Window > RUI Explorer is up; returns what was printed.</summary>
    private static string InExplorer(MockRhino window, Action<RuiExplorerDialog> inExplorer)
      => Show(window, () =>
      {
        Application.Instance.AsyncInvoke(() => inExplorer(RuiExplorerDialog.OpenAt(window.Instance)));
        Click(window, "Window", "RUI Explorer");
      });

    /// <summary>Opens the explorer's File or Edit menu (its items are built on opening) and clicks an item.</summary>
    private static void ClickMenu(RuiExplorerDialog explorer, string menu, string item)
    {
      var segment = explorer.Children.OfType<SegmentedButton>().SelectMany(s => s.Items).OfType<MenuSegmentedItem>()
        .Single(i => i.Text == menu);
      Headless.ContextMenuAnswers.Enqueue(item);
      segment.Menu.Show(explorer);
    }

    private static void ClickButton(Container dialog, string button)
      => dialog.Children.OfType<Button>().Single(b => b.Text == button).PerformClick();

    private static void Click(MockRhino window, string menu, string item)
      => window.Menu.Items.OfType<SubMenuItem>().Single(m => m.Text == menu).Items.Single(i => i.Text == item).PerformClick();

    /// <summary>A window on a fresh copy of the two-workspace folder plus the Shapes file.</summary>
    private MockRhino Open(bool shapes = true, [CallerFilePath] string here = "")
    {
      EtoApp.Ensure();
      var folder = Path.Combine(root, Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      foreach (var file in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(here), "Data", "TwoWorkspaces")))
        File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
      if (shapes)
        File.Copy(ShapesFile(), Path.Combine(folder, "Shapes.rui"));
      return new MockRhino { SettingsFolder = folder };
    }

    /// <summary>A copy of the Shapes file whose group was left floating and visible, queued as the
    /// open dialog's answer.</summary>
    private string PickFloatingShapes()
    {
      var path = Path.Combine(root, "Shapes.rui");
      File.WriteAllText(path, File.ReadAllText(ShapesFile())
        .Replace("<tool_bar_group_item", "<dock_bar_info visible=\"true\" floating=\"true\" /><tool_bar_group_item"));
      Headless.FileDialogAnswers.Enqueue(path);
      return path;
    }

    private static string ShapesFile([CallerFilePath] string here = "")
      => Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(here)), "RuiIo", "Data", "UI", "Shapes.rui");

    /// <summary>Shows the window modally, running <paramref name="whileShown"/> once it is up;
    /// returns what the platform printed meanwhile.</summary>
    private static string Show(MockRhino window, Action whileShown)
    {
      var printed = new StringWriter();
      Headless.Output = printed;
      try
      {
        Application.Instance.AsyncInvoke(whileShown);
        window.ShowModal();
      }
      finally
      {
        Headless.Output = TextWriter.Null;
      }
      return printed.ToString();
    }
  }
}
