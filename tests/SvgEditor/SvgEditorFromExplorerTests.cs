using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Eto.Forms;
using MockRhinoInterface;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.TabPanels.SvgEditor;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Xunit;
using Headless = Eto.Headless.Platform;

namespace Rhino.Tests.SvgEditor
{
  /// <summary>The SVG editor as the program opens it: from the RUI Explorer of the toolbar host window.</summary>
  public class SvgEditorFromExplorerTests : IDisposable
  {
    private readonly string root = Path.Combine(Path.GetTempPath(), "SvgEditorFromExplorerTests", Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
      if (Directory.Exists(root))
        Directory.Delete(root, true);
    }

    // Window > RUI Explorer, the button editor of the Shapes toolbar's button, and the
    // light icon's Edit menu opens the icon in the SVG editor; an svg imported there and File > Close
    // give the button the edited icon.
    [Fact]
    public void ExplorerButtonEditor_LightIconEdit_OpensSvgEditor()
    {
      EtoApp.Ensure();
      var window = new MockRhino { SettingsFolder = Folder() };
      var imported = Path.Combine(window.SettingsFolder, "imported.svg");
      File.WriteAllText(imported, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"24\" height=\"24\" viewBox=\"0 0 24 24\"><circle cx=\"12\" cy=\"12\" r=\"7\" fill=\"#00ff00\" /></svg>");
      var printed = new StringWriter();
      Headless.Output = printed;
      ToolbarItem item = null;
      try
      {
        Application.Instance.AsyncInvoke(() =>
        {
          // runs while the explorer is up: the explorer goes to the button's editor page
          Application.Instance.AsyncInvoke(() =>
          {
            item = RuiCache.GlobalInstance.Files.SelectMany(f => f.Toolbars).SelectMany(t => t.Items)
              .Single(i => i.Id == new Guid("5a1e0f3c-2d4b-4c6e-8f90-0000000000c1"));
            var dialog = RuiExplorerDialog.OpenAt(window.Instance, item);
            var light = dialog.Children.OfType<ImageButton>().Single(b => b.ID == "light");
            // runs while the svg editor is up: File > Import the svg, then Close (the menu bar's quit item)
            Application.Instance.AsyncInvoke(() =>
            {
              var editor = Application.Instance.Windows.OfType<SvgView>().Single();
              var file = editor.Menu.Items.OfType<SubMenuItem>().Single(m => m.Text == "File");
              Headless.FileDialogAnswers.Enqueue(imported);
              file.Items.Single(i => i.Text == "Import").PerformClick();
              editor.Menu.QuitItem.PerformClick();
            });
            light.ContextMenu.Items.Single(i => i.Text == "Edit").PerformClick();
          });
          var menu = window.Menu.Items.OfType<SubMenuItem>().Single(m => m.Text == "Window");
          menu.Items.Single(i => i.Text == "RUI Explorer").PerformClick();
        });
        window.ShowModal();
      }
      finally
      {
        Headless.Output = TextWriter.Null;
      }

      Assert.Contains("SvgView : ", printed.ToString());
      Assert.Contains("<circle fill=\"#FF00FF00\"", Assert.IsType<SvgIcon>(item.Icon.Light).Svg);
    }

    static SvgViewModel Open(string shapes) =>
      SvgEditorTests.OpenIcon("<svg width=\"24\" height=\"24\" viewBox=\"0 0 24 24\">" + shapes + "</svg>", new SvgViewOptions(SvgSwitcher.Regular));

    static string Saved(SvgViewModel model)
    {
      Assert.True(model.TryGetSvg(out var svg));
      return svg;
    }

    // Edit > Flip Stroke and Fill gives the selected shape the stroke colour as fill and the fill as stroke.
    [Fact]
    public void FlipStrokeAndFill_SwapsTheShapesColours()
    {
      EtoApp.Ensure();
      var model = Open("<circle cx=\"12\" cy=\"12\" r=\"5\" fill=\"#ff0000\" stroke=\"#0000ff\" />");
      var commands = new SvgCommands(null, model);
      commands.SelectAll.Execute();
      commands.FlipStrokeAndFill.Execute();
      Assert.Contains("<circle fill=\"#FF0000FF\"", Saved(model));
      Assert.Contains("stroke=\"#FFFF0000\"", Saved(model));
    }

    // Joining a line with a path joins the line alone (a path has no known start): the path stays.
    [Fact]
    public void JoinCurves_KeepsAPathItCannotJoin()
    {
      EtoApp.Ensure();
      var model = Open("<line x1=\"1\" y1=\"1\" x2=\"9\" y2=\"9\" stroke=\"#0000ff\" /><path d=\"M 2 2 L 20 2\" stroke=\"#ff0000\" />");
      var commands = new SvgCommands(null, model);
      commands.SelectAll.Execute();
      commands.JoinCurves.Execute();
      Assert.Contains("#FFFF0000", Saved(model));
    }

    // An image whose link is a file name, not inline picture data, keeps its link when saved.
    [Fact]
    public void LinkedImage_KeepsItsLinkOnSave()
    {
      EtoApp.Ensure();
      var model = Open("<image href=\"icon.png\" width=\"10\" height=\"10\" />");
      Assert.Contains("href=\"icon.png\"", Saved(model));
    }

    // A style attribute with a space after ';' still gives the shape its stroke.
    [Fact]
    public void StyleWithSpaces_KeepsEveryDeclaration()
    {
      EtoApp.Ensure();
      var model = Open("<rect x=\"1\" y=\"1\" width=\"5\" height=\"5\" style=\"fill:#ff0000; stroke:#0000ff\" />");
      Assert.Contains("stroke=\"#FF0000FF\"", Saved(model));
    }

    // A gradient chosen for the selected shape by its id is saved as the shape's fill.
    [Fact]
    public void GradientPickedById_IsSavedAsFill()
    {
      EtoApp.Ensure();
      var model = Open("<circle cx=\"12\" cy=\"12\" r=\"5\" fill=\"#ff0000\" />");
      new SvgCommands(null, model).SelectAll.Execute();
      model.UpdateFillColor(new GradientFill("g1"));
      Assert.Contains("<circle fill=\"url(#g1)\"", Saved(model));
    }

    /// <summary>A fresh copy of the two-workspace folder with the Shapes file (one toolbar, one button).</summary>
    private string Folder([CallerFilePath] string here = "")
    {
      var tests = Path.GetDirectoryName(Path.GetDirectoryName(here));
      var folder = Path.Combine(root, Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      foreach (var file in Directory.GetFiles(Path.Combine(tests, "Toolbars", "Data", "TwoWorkspaces")))
        File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
      File.Copy(Path.Combine(tests, "RuiIo", "Data", "UI", "Shapes.rui"), Path.Combine(folder, "Shapes.rui"));
      return folder;
    }
  }
}
