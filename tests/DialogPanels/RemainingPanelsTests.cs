using System;
using System.Linq;
using System.Reflection;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.UI.DialogPanels;
using Xunit;

namespace Rhino.Tests.DialogPanels
{
  /// <summary>
  /// The remaining dialog panels: panels from Core.Register's registration, the host's named
  /// callbacks, the properties pages the host's properties hook adds, and the dialogs nothing in
  /// the tree opens (built as their own view model would be).
  /// </summary>
  public class RemainingPanelsTests
  {
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    static RhinoDoc NewDoc()
    {
      EtoApp.Ensure();
      return RhinoDoc.Create(null);
    }

    static T OpenPanel<T>(RhinoDoc doc)
    {
      Core.Register();
      return (T)Panels.GetPanel(typeof(T).GUID, doc);
    }

    /// <summary>Plays the user on the dialog the next modal loop shows.</summary>
    static void WhenShown<T>(Action<T> user) where T : Window
      => Application.Instance.AsyncInvoke(() => user(Application.Instance.Windows.OfType<T>().Last()));

    /// <summary>The page titled <paramref name="title"/> that the properties hook adds, updated for the selection.</summary>
    static T PageViewModel<T>(RhinoDoc doc, string title)
    {
      var hook = typeof(Core).Assembly.GetType("Rhino.UI.Runtime.RhinoUiSystemPages", true).GetMethod("AddSystemPropertiesPanelPages", Any);
      var collection = new IntPtr(0x44520000 + (int)doc.RuntimeSerialNumber);
      hook.Invoke(null, new object[] { collection, 0, doc.RuntimeSerialNumber });
      var page = RhinoPageHooks.PagesInCollection(collection).Cast<ObjectPropertiesPage>().Single(p => p.EnglishPageTitle == title);
      var args = new ObjectPropertiesPageEventArgs(page, doc);
      Assert.True(page.ShouldDisplay(args));
      var control = (Control)page.PageControl;
      page.UpdatePage(args);
      return (T)control.DataContext;
    }

    static T AddSelected<T>(RhinoDoc doc, T obj) where T : RhinoObject
    {
      doc.Objects.AddRhinoObject(obj);
      doc.Objects.Select(obj.Id);
      return obj;
    }

    // Picking Shaded in the Display panel sets the active viewport's display mode.
    [Fact]
    public void DisplayPanelSetsTheViewportDisplayMode()
    {
      var doc = NewDoc();
      var panel = OpenPanel<DisplayPropertiesPanel>(doc);
      var modes = (ListBox)typeof(DisplayPropertiesPanel).GetField("m_modes", Any).GetValue(panel);
      modes.SelectedKey = Rhino.Display.DisplayModeDescription.ShadedId.ToString();
      Assert.Equal(Rhino.Display.DisplayModeDescription.ShadedId, doc.Views.ActiveView.ActiveViewport.DisplayMode.Id);
    }

    // The Worksession panel lists the document's attached models (reference parent layers).
    [Fact]
    public void WorksessionPanelListsAttachedModels()
    {
      var doc = NewDoc();
      doc.Layers.Add(new Layer { Name = "site.3dm", IsReferenceParentLayer = true });
      var panel = OpenPanel<WorksessionsManagerDlg>(doc);
      var models = (ListBox)typeof(WorksessionsManagerDlg).GetField("m_models", Any).GetValue(panel);
      Assert.Equal(new[] { "site.3dm" }, models.Items.Select(i => i.Text));
    }

    // With the Eto command UI on, Core.Register's CommandUI.Register adds the history
    // callbacks (called here: Core.Register runs once per process, with the setting off). The
    // history the host's command window feeds in comes back from GetHistoryText without its
    // trailing line break; ClearHistoryText empties it.
    [Fact]
    public void CommandHistoryCallbacksReturnAndClearTheHistory()
    {
      var doc = NewDoc();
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
      CommandHistoryViewModel.Get(doc).AddText("Command: Line\n");
      var args = new NamedParametersEventArgs();
      args.Set("documentSerialNumber", doc.RuntimeSerialNumber);
      Assert.True(HostUtils.ExecuteNamedCallback("Rhino.UI.Internal.DockBars.CommandLine.GetHistoryText", args));
      Assert.True(args.TryGetString("text", out var text));
      Assert.Equal("Command: Line", text);

      Assert.True(HostUtils.ExecuteNamedCallback("Rhino.UI.Internal.DockBars.CommandLine.ClearHistoryText", args));
      Assert.Equal(string.Empty, CommandHistoryViewModel.Get(doc).CommandText);
    }

    // Choosing "Exclude Selected" on the Clipping Plane page keeps the plane's object list
    // and makes it an exclusion list.
    [Fact]
    public void ClippingPlanePageExcludesTheListedObjects()
    {
      var doc = NewDoc();
      var box = new RhinoObject { ObjectType = ObjectType.Brep };
      doc.Objects.AddRhinoObject(box);
      var surface = new Rhino.Geometry.ClippingPlaneSurface();
      surface.SetClipParticipation(new[] { box.Id }, null, false);
      var plane = AddSelected(doc, new ClippingPlaneObject { ObjectType = ObjectType.ClipPlane, Geometry = surface });
      var vm = PageViewModel<Rhino.UI.ViewModels.ClippingPlaneObjectPropertiesViewModel>(doc, "Clipping Plane Properties");
      Assert.Equal(1, vm.ClippingParticipationSelectedIndex);

      vm.ClippingParticipationSelectedIndex = 2;

      ((ClippingPlaneObject)doc.Objects.FindId(plane.Id)).ClippingPlaneGeometry.GetClipParticipation(out var ids, out _, out var exclude);
      Assert.Equal(new[] { box.Id }, ids);
      Assert.True(exclude);
    }

    // The standard scale 1:50 picked on the Detail View page sets the selected detail's
    // page-to-model ratio.
    [Fact]
    public void DetailPageAppliesAStandardScale()
    {
      var doc = NewDoc();
      doc.ModelUnitSystem = UnitSystem.Millimeters;
      doc.PageUnitSystem = UnitSystem.Millimeters;
      var layout = doc.Views.AddPageView("Sheet 1");
      doc.Views.ActiveView = layout;
      var detail = AddSelected(doc, new DetailViewObject { Geometry = new Rhino.Geometry.DetailView(), ParentPageView = layout });
      var vm = PageViewModel<Rhino.UI.ViewModels.DetailPropertiesViewModel>(doc, "Detail View");

      vm.SelectedStandardScaleIndex = vm.StandardScaleDescriptions.IndexOf("1:50");

      Assert.Equal(1.0 / 50, ((DetailViewObject)doc.Objects.FindId(detail.Id)).DetailGeometry.PageToModelRatio, 9);
    }

    // Importing layouts from a model file that holds none says so and shows no dialog.
    [Fact]
    public void LayoutImportFromAFileWithoutLayoutsSaysSo()
    {
      var doc = NewDoc();
      var file = System.IO.Path.GetTempFileName();
      Eto.Headless.Platform.FileDialogAnswers.Enqueue(file);
      try
      {
        var dialog = new LayoutImportDialog(doc);
        Assert.Null(dialog.Content);
        Assert.Equal("No layouts found in the selected file", Dialogs.Messages.Last());
      }
      finally
      {
        System.IO.File.Delete(file);
      }
    }

    // From the new-layout options, Manage Custom Sheet Sizes opens seeded with the typed
    // custom size; OK stores it as the custom sheet "Untitled 100 x 200".
    [Fact]
    public void CustomSheetSizeFromTheNewLayoutOptionsIsStored()
    {
      NewDoc();
      var before = Rhino.FileIO.FilePdf.GetCustomPages().Length;
      var vm = new NewLayoutViewModel(0) { SelectedSizeIndex = 0, SelectedUnitIndex = 2 };
      vm.Width = 100;
      vm.Height = 200;
      WhenShown<ManageCustomSheetSizesDialog>(dialog => dialog.DefaultButton.PerformClick());
      vm.OpenManageCustomSheetSizes();

      var pages = Rhino.FileIO.FilePdf.GetCustomPages();
      Assert.Equal(before + 1, pages.Length);
      Assert.Equal("Untitled 100 x 200", pages.Last().Description);
      Assert.Equal(UnitSystem.Millimeters, pages.Last().Units);
    }

    // A maximum angle of 15 degrees typed into the detailed mesh settings reaches the
    // dialog's meshing parameters in radians.
    [Fact]
    public void DetailedMeshSettingsHoldTheMaximumAngle()
    {
      var doc = NewDoc();
      var dialog = new DetailedMeshPropertiesDialog(doc);
      var vm = ((DetailedMeshPropertiesDialog.MeshPropertiesPanelDetailed)dialog.Content).ViewModel;
      vm.MaximumAngle = 15;
      Assert.Equal(RhinoMath.ToRadians(15), vm.MeshingParameters.GridAngle, 9);
    }

    // An editor configuration saved in the application settings reads back the same.
    [Fact]
    public void ScriptEditorConfigurationRoundTrips()
    {
      EtoApp.Ensure();
      var settings = new Rhino.UI.CodeEditor.PersistentEditorSettings(Rhino.UI.CodeEditor.WhichEditor.RhinoPython);
      var saved = new Rhino.UI.CodeEditor.EditorConfig { ReplaceTabsWithSpaces = true, IndentWidthInChars = 2, ShowWhitespace = true, Font = new Eto.Drawing.Font("Mono", 13) };
      settings.SaveEditorConfig(saved);
      try
      {
        var read = settings.ReadEditorConfig(new Rhino.UI.CodeEditor.EditorConfig { IndentWidthInChars = 4, Font = new Eto.Drawing.Font("Sans", 10) });
        Assert.True(read.ReplaceTabsWithSpaces && read.ShowWhitespace);
        Assert.Equal(2, read.IndentWidthInChars);
        Assert.Equal("Mono", read.Font.FamilyName);
        Assert.Equal(13, read.Font.Size);
      }
      finally
      {
        settings.DeleteEditorConfig();
      }
    }

    // A scripted USD export runs its view model on the command line: picking the
    // IncludeUserStrings toggle flips it and Enter accepts, so the callback answers success with
    // the flipped value.
    [Fact]
    public void CommandLineViewWritesPickedOptionsBack()
    {
      NewDoc();
      Rhino.UI.Runtime.Initialization.Initialize();
      var args = new NamedParametersEventArgs();
      args.Set("scripting", true);
      args.Set("include-user-strings", false);
      Rhino.Input.Custom.GetBaseClass.ScriptedOptions.Enqueue("IncludeUserStrings");
      Rhino.Input.Custom.GetBaseClass.ScriptedOptions.Enqueue("");

      Assert.True(HostUtils.ExecuteNamedCallback("ShowExportUsdDialog", args));

      Assert.True(args.TryGetBool("success", out var success) && success);
      Assert.True(args.TryGetBool("include-user-strings", out var include) && include);
    }

    /// <summary>Plays the user on the window titled <paramref name="title"/> once a modal loop shows it.</summary>
    static void WhenTitled(string title, Action<Window> user, int tries = 20)
      => Application.Instance.AsyncInvoke(() =>
      {
        var window = Application.Instance.Windows.LastOrDefault(w => w.Title == title && w.Visible);
        if (window != null) user(window);
        else if (tries > 0) WhenTitled(title, user, tries - 1);
      });

    // Import in the hatch pattern popup reads a .pat file; the user keeps both patterns, and
    // for "Grid", which the document already has, the conflict prompt's Yes replaces it.
    [Fact]
    public void HatchImportReplacesAConflictingPattern()
    {
      var doc = NewDoc();
      foreach (var pattern in HatchPattern.GetDefaultHatchPatterns())
        doc.HatchPatterns.Add(pattern);
      var file = System.IO.Path.ChangeExtension(System.IO.Path.GetTempFileName(), ".pat");
      System.IO.File.WriteAllLines(file, new[] { "*Grid, imported grid", "0, 0,0, 0,1", "*Wave, waves", "0, 0,0, 0,1" });
      // the popup body as the hatch drop-down's borderless popup builds it
      var body = new HatchGridPopupBody(null, doc, false, true, false, false);
      Eto.Headless.Platform.FileDialogAnswers.Enqueue(file);
      string prompt = null;
      WhenShown<HatchImportUi>(ui => ui.DefaultButton.PerformClick());
      WhenTitled("Import Hatch Patterns", dialog =>
      {
        prompt = string.Join("|", dialog.Children.OfType<Label>().Select(l => l.Text));
        dialog.Children.OfType<Button>().Single(b => b.Text == "Yes").PerformClick();
      });
      try
      {
        var import = typeof(HatchGridPopupBody).GetField("m_import_button", Any).GetValue(body);
        typeof(Rhino.UI.Controls.ImageButton).GetMethod("OnClick", Any).Invoke(import, new object[] { EventArgs.Empty });
      }
      finally
      {
        System.IO.File.Delete(file);
      }

      Assert.Contains("A hatch pattern named Grid already exists.", prompt);
      var live = doc.HatchPatterns.Where(h => !h.IsDeleted).ToList();
      Assert.Equal("imported grid", live.Single(h => h.Name == "Grid").Description);
      Assert.Single(live, h => h.Name == "Wave");
    }

    // The hatch pattern popup the hatch drop-down opens lists the document's patterns.
    [Fact]
    public void HatchPopupListsTheDocumentPatterns()
    {
      var doc = NewDoc();
      foreach (var pattern in HatchPattern.GetDefaultHatchPatterns())
        doc.HatchPatterns.Add(pattern);
      var popup = new HatchGridPopupBorderless(null, doc, false);
      popup.Show();
      try
      {
        var view = popup.Children.OfType<Rhino.UI.Controls.ThumbView>().Single();
        Assert.Equal(doc.HatchPatterns.Count(h => !h.IsDeleted), view.Items?.Count ?? 0);
      }
      finally
      {
        popup.Close();
      }
    }

    // Export in the hatch pattern popup writes the two selected patterns to the .pat file
    // the user names.
    [Fact]
    public void HatchExportWritesTheSelectedPatterns()
    {
      var doc = NewDoc();
      foreach (var pattern in HatchPattern.GetDefaultHatchPatterns())
        doc.HatchPatterns.Add(pattern);
      var body = new HatchGridPopupBody(null, doc, false, true, false, false);
      var grid = (Rhino.UI.Controls.HatchGrid)typeof(HatchGridPopupBody).GetField("m_hatch_grid", Any).GetValue(body);
      grid.SetSelectedPatterns(new System.Collections.Generic.List<HatchPattern> { doc.HatchPatterns.FindName("Grid"), doc.HatchPatterns.FindName("Dash") });
      var file = System.IO.Path.ChangeExtension(System.IO.Path.GetTempFileName(), ".pat");
      Eto.Headless.Platform.FileDialogAnswers.Enqueue(file);
      try
      {
        var export = typeof(HatchGridPopupBody).GetField("m_export_button", Any).GetValue(body);
        typeof(Rhino.UI.Controls.ImageButton).GetMethod("OnClick", Any).Invoke(export, new object[] { EventArgs.Empty });
        Application.Instance.RunIteration();
        Assert.Equal(new[] { "Dash", "Grid" }, HatchPattern.ReadFromFile(file, true).Select(h => h.Name).OrderBy(n => n));
      }
      finally
      {
        System.IO.File.Delete(file);
      }
    }

    // The Hatch Properties page with two hatches of different pattern colours selected: the
    // background fill the user sets lands on both, and each keeps its own pattern colour.
    [Fact]
    public void HatchPageFillKeepsVaryingPatternColours()
    {
      var doc = NewDoc();
      foreach (var pattern in HatchPattern.GetDefaultHatchPatterns())
        doc.HatchPatterns.Add(pattern);
      var grid = doc.HatchPatterns.FindName("Grid").Index;
      var red = AddSelected(doc, new HatchObject { ObjectType = ObjectType.Hatch, Geometry = new Rhino.Geometry.Hatch { PatternIndex = grid } });
      red.Attributes.ColorSource = ObjectColorSource.ColorFromObject;
      red.Attributes.ObjectColor = System.Drawing.Color.Red;
      var blue = AddSelected(doc, new HatchObject { ObjectType = ObjectType.Hatch, Geometry = new Rhino.Geometry.Hatch { PatternIndex = grid } });
      blue.Attributes.ColorSource = ObjectColorSource.ColorFromObject;
      blue.Attributes.ObjectColor = System.Drawing.Color.Blue;
      var vm = PageViewModel<Rhino.UI.ViewModels.HatchObjectPropertiesViewModel>(doc, "Hatch Properties");

      vm.BackFillDisplayColor = Eto.Drawing.Colors.Green;
      vm.BackFillDisplaySourceMode = Rhino.UI.Controls.DisplayAndPrintColorSourceMode.Color;

      var red_now = doc.Objects.FindId(red.Id).Attributes;
      var blue_now = doc.Objects.FindId(blue.Id).Attributes;
      Assert.Equal(System.Drawing.Color.Green.ToArgb(), red_now.HatchBackgroundFillColor.ToArgb());
      Assert.Equal(System.Drawing.Color.Green.ToArgb(), blue_now.HatchBackgroundFillColor.ToArgb());
      Assert.Equal(System.Drawing.Color.Red.ToArgb(), red_now.ObjectColor.ToArgb());
      Assert.Equal(System.Drawing.Color.Blue.ToArgb(), blue_now.ObjectColor.ToArgb());
    }

    // The host asks for an icon's SVG through the SVGFromResourceIdHook callback; an id the
    // user's IconSwitch settings map to a resource without a dark variant gives the light SVG in
    // dark mode too, and an unknown id gives "".
    [Fact]
    public void SvgCallbackFallsBackToTheLightIcon()
    {
      NewDoc();
      Rhino.UI.Runtime.Initialization.Initialize();
      var id = Guid.NewGuid();
      var icon = PersistentSettings.RhinoAppSettings.AddChild("IconSwitch").AddChild(id.ToString());
      icon.SetString("Light", "BlockManager_make_unique.svg");
      icon.SetString("Dark", "BlockManager_make_unique.svg");
      // the id map reads the switches when it is first built
      typeof(ImageResources).GetField("_idMap", Any).SetValue(null, null);
      string Svg(Guid resourceId)
      {
        var args = new NamedParametersEventArgs();
        args.Set("resourceId", resourceId);
        args.Set("darkMode", true);
        Assert.True(HostUtils.ExecuteNamedCallback("Rhino.UI.CallsFromCpp.SVGFromResourceIdHook", args));
        return args.TryGetString("svg", out var svg) ? svg : null;
      }

      Assert.StartsWith("<svg", Svg(id));
      Assert.Equal(string.Empty, Svg(Guid.NewGuid()));
    }
  }
}
