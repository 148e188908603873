using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Internal.MeshingUI;
using Rhino.UI.Internal.OptionsPages;
using Xunit;

namespace Rhino.Tests.Options
{
  public class MoreOptionsTests
  {
    // Runs once the modal dialog is up: plays the user on the open dialog.
    static void WhenDialogShown(Action<Dialog> user) =>
      Application.Instance.AsyncInvoke(() => user(Application.Instance.Windows.OfType<Dialog>().Last(w => !w.IsDisposed && w.Visible)));

    // A mouse click in the middle of a laid-out control (the headless platform lays nothing out).
    static void Click(Control control)
    {
      control.Size = new Eto.Drawing.Size(16, 16);
      var callback = (Control.ICallback)((Eto.ICallbackSource)control).Callback;
      var e = new MouseEventArgs(MouseButtons.Primary, Keys.None, new Eto.Drawing.PointF(1, 1));
      callback.OnMouseDown(control, e);
      callback.OnMouseUp(control, e);
    }

    // With font substitution on, the Font Substitutions page adds a mapping through its
    // "add" dialog, and Apply keeps it in the application settings.
    [Fact]
    public void FontSubstitution_AddedMappingPersists()
    {
      EtoApp.Ensure();
      UnsafeNativeMethods.AdvancedSettingsOn.Add(AdvancedSetting.FontSubstitution);
      try
      {
        var page = OptionsHook.Page(RhinoDoc.Create(null), 0, "Font Substitutions");
        var control = (Container)page.PageControl;
        page.OnActivate(true);
        WhenDialogShown(dialog =>
        {
          dialog.Children.OfType<TextBox>().Single().Text = "Arial";
          var substitute = dialog.Children.OfType<DropDown>().Single();
          substitute.SelectedIndex = 0;
          dialog.DefaultButton.PerformClick();
        });
        Click(control.Children.OfType<ImageButton>().First());

        Assert.True(page.OnApply());

        PersistentSettings.RhinoAppSettings.TryGetStringDictionary("FontSubMap", out KeyValuePair<string, string>[] map);
        var pair = Assert.Single(map);
        Assert.Equal("Arial", pair.Key);
        Assert.Equal(Eto.Drawing.Fonts.AvailableFontFamilies.OrderBy(f => f.Name).First().Name, pair.Value);
      }
      finally
      {
        UnsafeNativeMethods.AdvancedSettingsOn.Remove(AdvancedSetting.FontSubstitution);
        PersistentSettings.RhinoAppSettings.SetStringDictionary("FontSubMap", new KeyValuePair<string, string>[0]);
      }
    }

    // The instant-alias delay typed on the Aliases page is stored on Apply.
    [Fact]
    public void Aliases_DelayStoredOnApply()
    {
      EtoApp.Ensure();
      var page = OptionsHook.Page(RhinoDoc.Create(null), 0, "Aliases");
      page.OnActivate(true);
      var delay = ((Container)page.PageControl).Children.OfType<NumericUpDownWithUnitParsing>().Single();

      delay.Text = "350";
      ((Control.ICallback)((Eto.ICallbackSource)delay).Callback).OnLostFocus(delay, EventArgs.Empty);
      page.OnApply();

      Assert.Equal(350, CommandAliasList.InstantAliasDelayMilliseconds);
      CommandAliasList.InstantAliasDelayMilliseconds = 200;
    }

    // A new shortcut captured as Ctrl+Shift+L in the shortcut editor and given the macro
    // "_Line" in its grid row is kept in the shortcut settings on Apply.
    [Fact]
    public void Keyboard_NewShortcutKeptOnApply()
    {
      EtoApp.Ensure();
      var before = ShortcutKeySettings.GetShortcuts();
      var page = OptionsHook.Page(RhinoDoc.Create(null), 0, "Keyboard");
      page.OnActivate(true);
      var control = (Container)page.PageControl;
      WhenDialogShown(dialog =>
      {
        var keys = dialog.Children.OfType<Drawable>().Single(d => d.GetType().Name == "KeyDrawable");
        var callback = (Control.ICallback)((Eto.ICallbackSource)keys).Callback;
        foreach (var k in new[] { Keys.Control, Keys.Control | Keys.Shift, Keys.Control | Keys.Shift | Keys.L })
          callback.OnKeyDown(keys, new KeyEventArgs(k, KeyEventType.KeyDown));
        foreach (var k in new[] { Keys.L, Keys.Shift, Keys.Control })
          callback.OnKeyUp(keys, new KeyEventArgs(k, KeyEventType.KeyUp));
        dialog.DefaultButton.PerformClick();
      });
      control.Children.OfType<Button>().Single(b => b.Text == "New").PerformClick();
      var grid = control.Children.OfType<KeyboardShorcutsOptionsPage.KeyboardShortcutsGridViewNew>().Single();
      grid.DataStore.Cast<KeyboardShorcutsOptionsPage.MacroPair>().Single(m => m.MacroIsEmpty()).Macro = "_Line";

      page.OnApply();

      try
      {
        var added = Assert.Single(ShortcutKeySettings.GetShortcuts(), k => k.Macro == "_Line");
        Assert.Equal(Rhino.UI.KeyboardKey.L, added.Key);
        Assert.Equal(Rhino.UI.ModifierKey.Control | Rhino.UI.ModifierKey.Shift, added.Modifier);
      }
      finally
      {
        ShortcutKeySettings.Update(before);
      }
    }

    // Turning the gumball off on the Modeling Aids page (its tabs, off Windows) and applying
    // stores it in the modeling-aid settings.
    [Fact]
    public void ModelingAids_GumballOffLandsInSettings()
    {
      EtoApp.Ensure();
      ModelAidSettings.AutoGumballEnabled = true;
      var page = OptionsHook.Page(RhinoDoc.Create(null), 0, "Modeling Aids");
      var control = (Container)page.PageControl;
      page.OnActivate(true);

      control.Children.OfType<CheckBox>().Single(c => c.Text == "Enable Gumball").Checked = false;
      page.OnApply();

      Assert.False(ModelAidSettings.AutoGumballEnabled);
      ModelAidSettings.AutoGumballEnabled = true;
    }

    // On the Modeling Aids page's snaps, "Ortho snap every" sits beside its angle, and the
    // grid-snap group's rows, but for the trailing filler, each hold a control.
    [Fact]
    public void ModelingAids_GridSnapGroupHasNoEmptyRow()
    {
      EtoApp.Ensure();
      var control = (Container)OptionsHook.Page(RhinoDoc.Create(null), 0, "Modeling Aids").PageControl;
      var ortho = control.Children.OfType<CheckBox>().Single(c => c.Text == "Ortho snap every");
      var group = (TableLayout)ortho.Parent.Parent;

      Assert.Contains(ortho.Parent.Controls, c => c is NumericStepper);
      Assert.DoesNotContain(group.Rows.Take(group.Rows.Count - 1), r => r.Cells.All(c => c.Control == null));
    }

    // A snap spacing set on Document Properties > Grid lands on the active viewport's
    // construction plane.
    [Fact]
    public void Grid_SnapSpacingLandsOnActiveViewport()
    {
      EtoApp.Ensure();
      var doc = RhinoDoc.Create(null);
      var view = doc.Views.ActiveView;
      var page = OptionsHook.Page(doc, 1, "Grid");
      page.OnActivate(true);
      var vm = (GridSettingsViewModel)((Control)page.PageControl).DataContext;

      vm.SnapSpacing = 5;
      page.OnApply();

      Assert.Equal(5, view.ActiveViewport.GetConstructionPlane().SnapSpacing);
    }

    // "Show world axes" ticked on Document Properties > Grid and then cancelled leaves the
    // document's grid defaults as they were.
    [Fact]
    public void Grid_CancelRestoresWorldAxes()
    {
      EtoApp.Ensure();
      var doc = RhinoDoc.Create(null);
      var page = OptionsHook.Page(doc, 1, "Grid");
      page.OnActivate(true);
      var vm = (GridSettingsViewModel)((Control)page.PageControl).DataContext;
      bool before = doc.GetGridDefaults().ShowWorldAxes;

      vm.ShowWorldAxes = !before;
      page.OnCancel();

      Assert.Equal(before, doc.GetGridDefaults().ShowWorldAxes);
    }

    // The mesh settings dialog commands open through the named callback: OK hands back the
    // edited parameters and success.
    [Fact]
    public void MeshSettingsDialog_ReturnsEditedParameters()
    {
      EtoApp.Ensure();
      Rhino.UI.Runtime.Initialization.Initialize();
      var doc = RhinoDoc.Create(null);
      using var args = new NamedParametersEventArgs();
      args.Set("params", new MeshingParameters());
      args.Set("doc_sn", doc.RuntimeSerialNumber);
      args.Set("PageStyle", (int)PageStyle.Stl);
      args.Set("mode", 1);
      args.Set("outputlayer", 0);
      WhenDialogShown(dialog =>
      {
        ((MeshSettingsViewModel)dialog.DataContext).MaximumAngle = 15.0;
        dialog.DefaultButton.PerformClick();
      });

      Assert.True(HostUtils.ExecuteNamedCallback("Rhino.UI.Internal.DocumentProperties.MeshSettingsPage.ShowDialogHookProc", args));

      Assert.True(args.TryGetInt("success", out var success));
      Assert.Equal((int)Rhino.Commands.Result.Success, success);
      Assert.True(args.TryGetMeshParameters("params", out var mp));
      Assert.Equal(15.0, mp.RefineAngleInDegrees, 9);
    }

    // Choosing the "2018 Lines" scheme in the DWG/DXF export options hands that scheme's
    // write options back with success.
    [Fact]
    public void ExportAcad_ChosenSchemeOptionsComeBack()
    {
      EtoApp.Ensure();
      Rhino.UI.Runtime.Initialization.Initialize();
      using var args = new NamedParametersEventArgs();
      WhenDialogShown(dialog =>
      {
        dialog.Children.OfType<DropDown>().First().SelectedIndex = 1;
        dialog.DefaultButton.PerformClick();
      });

      Assert.True(HostUtils.ExecuteNamedCallback("ShowExportAcadUI", args));

      Assert.True(args.TryGetBool("success", out var ok) && ok);
      Assert.True(args.TryGetInt("ExportArcsAs", out var arcs));
      Assert.Equal((int)Rhino.FileIO.FileDwgWriteOptions.ExportArcMode.Lines, arcs);
      Assert.True(args.TryGetString("Name", out var scheme));
      Assert.Equal("2018 Lines", scheme);
    }

    // An export scheme saved to a file and imported again keeps its colour method (AutoCAD index)
    // and its print colours.
    [Fact]
    public void ExportAcad_ImportedSchemeKeepsColorSettings()
    {
      EtoApp.Ensure();
      var option = new Rhino.UI.Internal.FileDwgWriteOptionsEx(Guid.NewGuid())
      {
        Name = "Print colors",
        ColorMethod = Rhino.FileIO.FileDwgWriteOptions.ColorMethodType.ACI,
        UseColor = Rhino.FileIO.FileDwgWriteOptions.UseColorType.Print,
      };
      var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".ini");
      var vm = new Rhino.UI.Internal.ExportAcadUIViewModel(new NamedParametersEventArgs());
      try
      {
        Assert.True(vm.WriteToFile(path, option));
        Assert.True(vm.ReadFlavorFromFile(null, path));
      }
      finally
      {
        System.IO.File.Delete(path);
      }

      Assert.Equal("Print colors", vm.CurrentOption.Name);
      Assert.Equal(Rhino.FileIO.FileDwgWriteOptions.ColorMethodType.ACI, vm.CurrentOption.ColorMethod);
      Assert.Equal(Rhino.FileIO.FileDwgWriteOptions.UseColorType.Print, vm.CurrentOption.UseColor);
    }

    // Unticking "Import unreferenced layers" in the DWG/DXF import options comes back in the
    // callback's args with Success; on the command line (UiType 1) picking LinkedBlocks, then
    // Enter, comes back the same way; the dialog shows Cancel beside OK.
    [Fact]
    public void ImportAcad_UntickedOptionComesBack()
    {
      EtoApp.Ensure();
      Rhino.UI.Runtime.Initialization.Initialize();
      using var args = new NamedParametersEventArgs();
      args.Set("ImportUnreferencedLayers", true);
      bool? cancelShown = null;
      WhenDialogShown(dialog =>
      {
        cancelShown = dialog.AbortButton.Visible;
        dialog.Children.OfType<CheckBox>().Single(c => c.Text == "Import unreferenced layers").Checked = false;
        dialog.DefaultButton.PerformClick();
      });

      Assert.True(HostUtils.ExecuteNamedCallback("ShowImportAcadUI", args));

      Assert.True(cancelShown);
      Assert.True(args.TryGetBool("Success", out var ok) && ok);
      Assert.True(args.TryGetBool("ImportUnreferencedLayers", out var layers));
      Assert.False(layers);

      using var scripted = new NamedParametersEventArgs();
      scripted.Set("UiType", 1);
      Rhino.Input.Custom.GetBaseClass.ScriptedOptions.Enqueue("LinkedBlocks");
      Rhino.Input.Custom.GetBaseClass.ScriptedOptions.Enqueue("");
      Assert.True(HostUtils.ExecuteNamedCallback("ShowImportAcadUI", scripted));
      Assert.True(scripted.TryGetBool("Success", out ok) && ok);
      Assert.True(scripted.TryGetBool("ReadXrefs", out var xrefs) && xrefs);
    }

    // In the SLC export options, slicing from meshes turns the angle box off; the choices go
    // back in the args and success comes back as an int. The USD export options dialog (not
    // scripted) answers OK with success as a bool.
    [Fact]
    public void ExportSlc_UseMeshesDisablesAngleAndComesBack()
    {
      EtoApp.Ensure();
      Rhino.UI.Runtime.Initialization.Initialize();
      using var args = new NamedParametersEventArgs();
      args.Set("Angle", 5.0);
      args.Set("Distance", 1.0);
      bool? angleEnabled = null;
      WhenDialogShown(dialog =>
      {
        dialog.Children.OfType<CheckBox>().Single(c => c.Text == "Use meshes to generate slices").Checked = true;
        angleEnabled = dialog.Children.OfType<NumericUpDownWithUnitParsing>().Single(n => n.Value == 5.0).Enabled;
        dialog.DefaultButton.PerformClick();
      });

      Assert.True(HostUtils.ExecuteNamedCallback("ShowExportSlcDialog", args));

      Assert.False(angleEnabled);
      Assert.True(args.TryGetBool("UseMeshes", out var meshes) && meshes);
      Assert.True(args.TryGetInt("success", out var success));
      Assert.Equal((int)Rhino.Commands.Result.Success, success);

      using var usd = new NamedParametersEventArgs();
      usd.Set("scripting", false);
      WhenDialogShown(dialog => dialog.DefaultButton.PerformClick());
      Assert.True(HostUtils.ExecuteNamedCallback("ShowExportUsdDialog", usd));
      Assert.True(usd.TryGetBool("success", out var usdSuccess) && usdSuccess);
    }

    // An export-block file conflict skipped "for all conflicts" comes back as Skip (4) and
    // doForAll.
    [Fact]
    public void ExportBlockOverwrite_SkipForAll()
    {
      EtoApp.Ensure();
      Rhino.UI.Runtime.Initialization.Initialize();
      var doc = RhinoDoc.Create(null);
      using var args = new NamedParametersEventArgs();
      args.Set("docSerialNumber", doc.RuntimeSerialNumber);
      args.Set("blockId", Guid.NewGuid());
      args.Set("blockName", "Chair");
      args.Set("fileName", "/tmp/no-such-dir/Chair.3dm");
      WhenDialogShown(dialog =>
      {
        dialog.Children.OfType<CheckBox>().Single().Checked = true;
        dialog.Children.OfType<Button>().Single(b => b.Text == "&Skip").PerformClick();
      });

      Assert.True(HostUtils.ExecuteNamedCallback("Rhino.UI.Internal.ExportBlockOverwriteDialog", args));

      Assert.True(args.TryGetInt("choice", out var choice));
      Assert.Equal(4, choice);
      Assert.True(args.TryGetBool("doForAll", out var all) && all);
    }

    // The STEP units-and-tolerance notice shows the values it is given and closes with
    // success.
    [Fact]
    public void StepUnitsAndTolerance_ShowsValues()
    {
      EtoApp.Ensure();
      Rhino.UI.Runtime.Initialization.Initialize();
      using var args = new NamedParametersEventArgs();
      args.Set("Units", "mm");
      args.Set("Tolerance", 0.01);
      string[] texts = null;
      WhenDialogShown(dialog =>
      {
        texts = dialog.Children.OfType<Label>().Select(l => l.Text).ToArray();
        dialog.DefaultButton.PerformClick();
      });

      Assert.True(HostUtils.ExecuteNamedCallback("ShowStepUnitsAndToleranceDialog", args));

      Assert.Contains("mm", texts);
      Assert.Contains(0.01.ToString(), texts);
      Assert.True(args.TryGetInt("success", out var success));
      Assert.Equal((int)Rhino.Commands.Result.Success, success);
    }
    // A missing font given a substitute in the prompt comes back in "values" and is kept in
    // the font substitution settings.
    [Fact]
    public void MissingFonts_ChosenSubstituteIsReturnedAndKept()
    {
      EtoApp.Ensure();
      Rhino.UI.Runtime.Initialization.Initialize();
      using var args = new NamedParametersEventArgs();
      args.Set("message", "Fonts used in this model are missing.");
      args.Set("keys", new[] { "Missing Sans" });
      args.Set("values", new[] { "" });
      WhenDialogShown(dialog =>
      {
        // the row's substitute drop-down writes the chosen family into its item
        var row = dialog.Children.OfType<GridView>().Single().DataStore.Cast<Rhino.UI.Internal.FontSubstitutionItem>().Single();
        row.Replacement = "Serif";
        dialog.Close();
      });
      try
      {
        Assert.True(HostUtils.ExecuteNamedCallback("Rhino.UI.Internal.FontSubstitutionDialog", args));

        Assert.True(args.TryGetStrings("values", out var values));
        Assert.Equal(new[] { "Serif" }, values);
        PersistentSettings.RhinoAppSettings.TryGetStringDictionary("FontSubMap", out KeyValuePair<string, string>[] map);
        Assert.Contains(new KeyValuePair<string, string>("Missing Sans", "Serif"), map);
      }
      finally
      {
        PersistentSettings.RhinoAppSettings.SetStringDictionary("FontSubMap", new KeyValuePair<string, string>[0]);
      }
    }

    // The UnrollSrf area warning shows both areas; the tolerance typed and "don't show" go
    // back in the callback's args.
    [Fact]
    public void UnrollSrfWarning_ShowsAreasAndReturnsChoices()
    {
      EtoApp.Ensure();
      Rhino.UI.Runtime.Initialization.Initialize();
      using var args = new NamedParametersEventArgs();
      args.Set("StartingArea", 10.0);
      args.Set("FlatArea", 10.5);
      args.Set("Tolerance", 0.01);
      string[] texts = null;
      WhenDialogShown(dialog =>
      {
        texts = dialog.Children.OfType<Label>().Select(l => l.Text).ToArray();
        dialog.Children.OfType<CheckBox>().Single().Checked = true;
        dialog.Children.OfType<NumericUpDownWithUnitParsing>().Single().Value = 0.05;
        dialog.Close();
      });

      Assert.True(HostUtils.ExecuteNamedCallback("ShowUnrollSrfWarning", args));

      Assert.Contains("10.00 sq. units", texts);
      Assert.Contains("10.50 sq. units", texts);
      Assert.True(args.TryGetBool("DontShowErrorDialog", out var dontShow) && dontShow);
      Assert.True(args.TryGetDouble("Tolerance", out var tolerance));
      Assert.Equal(0.05, tolerance);
    }
    // Purge shows one box per kind of unused item; the boxes left ticked come back as
    // "fields".
    [Fact]
    public void Purge_ReturnsTickedSubset()
    {
      EtoApp.Ensure();
      Rhino.UI.Runtime.Initialization.Initialize();
      using var args = new NamedParametersEventArgs();
      args.Set("names", new[] { "Layers", "Blocks", "Materials" });
      args.Set("fields", new uint[] { 1, 1, 1 });
      WhenDialogShown(dialog =>
      {
        dialog.Children.OfType<CheckBox>().Single(c => c.Text == "Blocks").Checked = false;
        dialog.DefaultButton.PerformClick();
      });

      Assert.True(HostUtils.ExecuteNamedCallback("ShowPurgeDialog", args));

      Assert.True(args.TryGetUnsignedInts("fields", out var fields));
      Assert.Equal(new uint[] { 1, 0, 1 }, fields);
    }

    // The layer picked in the Select Layer dialog comes back as its index; the name picked in
    // the Select names dialog comes back under "names".
    [Fact]
    public void SelectLayerAndSelName_ReturnThePicks()
    {
      EtoApp.Ensure();
      Rhino.UI.Runtime.Initialization.Initialize();
      var doc = RhinoDoc.Create(null);
      doc.Layers.Add(new Rhino.DocObjects.Layer { Name = "A" });
      doc.Layers.Add(new Rhino.DocObjects.Layer { Name = "B" });
      using var args = new NamedParametersEventArgs();
      args.Set("docSerialNumber", doc.RuntimeSerialNumber);
      args.Set("title", "Select Layer");
      WhenDialogShown(dialog =>
      {
        var tree = dialog.Children.OfType<TreeGridView>().Single();
        var rows = Enumerable.Range(0, tree.DataStore.Count).Select(i => tree.DataStore[i]);
        tree.SelectedItem = rows.OfType<Rhino.UI.Forms.LayerTreeGridItem>().Single(r => r.Index == 1);
        dialog.DefaultButton.PerformClick();
      });

      Assert.True(HostUtils.ExecuteNamedCallback("RhSelectLayerDialog", args));

      Assert.True(args.TryGetInt("layer", out var layer));
      Assert.Equal(1, layer);

      foreach (var name in new[] { "Beam", "Column" })
        doc.Objects.AddRhinoObject(new Rhino.DocObjects.RhinoObject { ObjectType = Rhino.DocObjects.ObjectType.Curve, Attributes = { Name = name } });
      using var sel = new NamedParametersEventArgs();
      sel.Set("docSerialNumber", doc.RuntimeSerialNumber);
      WhenDialogShown(dialog =>
      {
        var grid = dialog.Children.OfType<GridView>().Single();
        grid.SelectRow(grid.DataStore.Cast<Rhino.UI.Forms.SelNameDialogGridItem>().ToList().FindIndex(r => r.Name == "Beam"));
        dialog.DefaultButton.PerformClick();
      });
      Assert.True(HostUtils.ExecuteNamedCallback("RhSelNameDialog", sel));
      Assert.True(sel.TryGetStrings("names", out var names));
      Assert.Equal(new[] { "Beam" }, names);
    }

    // The Select Layer dialog's New Layer dialog closes on Cancel even with its name cleared.
    [Fact]
    public void NewLayer_CancelClosesWithABlankName()
    {
      EtoApp.Ensure();
      var dialog = new Rhino.UI.Forms.NewLayerDialog(RhinoDoc.Create(null), Guid.Empty, -1);
      WhenDialogShown(d =>
      {
        dialog.Value = "";
        d.AbortButton.PerformClick();
      });
      Assert.Equal(Commands.Result.Cancel, dialog.ShowModal());
      Assert.False(dialog.Visible);
    }

    // The linetype units picked (inches, no overrides) come back in the callback's args.
    [Fact]
    public void LinetypeUnits_ReturnsChoice()
    {
      EtoApp.Ensure();
      Rhino.UI.Runtime.Initialization.Initialize();
      using var args = new NamedParametersEventArgs();
      WhenDialogShown(dialog =>
      {
        dialog.Children.OfType<RadioButtonList>().Single().SelectedIndex = 1;
        dialog.Children.OfType<CheckBox>().Single().Checked = false;
        dialog.DefaultButton.PerformClick();
      });

      Assert.True(HostUtils.ExecuteNamedCallback("RhLinetypeUnitsDialog", args));

      Assert.True(args.TryGetInt("units", out var units));
      Assert.Equal(1, units);
      Assert.True(args.TryGetBool("allowOverrides", out var allow));
      Assert.False(allow);
    }

    // "Fix with AI" on a markup hands the host's AI prompt a request naming the markup and
    // returns its answer; a deleted markup asks nothing and returns false.
    [Fact]
    public void MarkupFixWithAI_PromptsForTheMarkup()
    {
      Rhino.UI.Runtime.Initialization.Initialize();
      var doc = RhinoDoc.Create(null);
      var index = doc.Markups.Add(new Rhino.DocObjects.Markup { Name = "Move door" });
      string prompt = null;
      HostUtils.RegisterNamedCallback("Rhino.AI.Prompt", (s, e) =>
      {
        e.TryGetString("prompt", out prompt);
        e.Set("result", true);
      });
      using var args = new NamedParametersEventArgs();
      args.Set("docSerialNumber", doc.RuntimeSerialNumber);
      args.Set("markupIndex", index);

      Assert.True(HostUtils.ExecuteNamedCallback("RhMarkupFixWithAI", args));

      Assert.True(args.TryGetBool("result", out var result) && result);
      Assert.StartsWith("Fix what markup 'Move door' asks for.", prompt);

      doc.Markups.Delete(index, true);
      prompt = null;
      Assert.True(HostUtils.ExecuteNamedCallback("RhMarkupFixWithAI", args));
      Assert.True(args.TryGetBool("result", out result));
      Assert.False(result);
      Assert.Null(prompt);
    }

    // The value set in the screen-UI slider box and confirmed with Enter comes back as
    // "value".
    [Fact]
    public void SliderValue_ConfirmedWithEnterIsReturned()
    {
      EtoApp.Ensure();
      Rhino.UI.Runtime.Initialization.Initialize();
      using var args = new NamedParametersEventArgs();
      args.Set("value", 5.0);
      args.Set("min", 0.0);
      args.Set("max", 10.0);
      WhenDialogShown(dialog =>
      {
        var stepper = dialog.Children.OfType<NumericStepper>().Single();
        stepper.Value = 7.5;
        ((Control.ICallback)((Eto.ICallbackSource)stepper).Callback).OnKeyDown(stepper, new KeyEventArgs(Keys.Enter, KeyEventType.KeyDown));
      });

      Assert.True(HostUtils.ExecuteNamedCallback("RhCRhinoScreenUISliderObjectDblClickDialog", args));

      Assert.True(args.TryGetInt("result", out var result));
      Assert.Equal((int)Rhino.Commands.Result.Success, result);
      Assert.True(args.TryGetDouble("value", out var value));
      Assert.Equal(7.5, value);
    }
    // The standard number box the host asks the library's dialog service for: the number
    // set in the box comes back on OK.
    [Fact]
    public void DialogService_NumberBoxReturnsNumber()
    {
      EtoApp.Ensure();
      var service = new Rhino.UI.Runtime.RhinoUiServiceLocator().GetService<Rhino.UI.IRhinoUiDialogService>();
      string message = null;
      WhenDialogShown(dialog =>
      {
        message = dialog.Children.OfType<Label>().First().Text;
        dialog.Children.OfType<NumericStepper>().Single().Value = 7.0;
        dialog.DefaultButton.PerformClick();
      });
      double number = 5.0;

      Assert.True(service.ShowNumberBox("Offset", "Distance to offset", ref number, 0.0, 10.0));

      Assert.Equal("Distance to offset", message);
      Assert.Equal(7.0, number);
    }

    // A geometry error logged outside a command is offered for sending on the next idle;
    // "Don't Send" drops it, so the idle after that shows nothing.
    [Fact]
    public void GeometryError_OfferedOnNextIdleOnce()
    {
      EtoApp.Ensure();
      RhinoDoc.Create(null); // the dialog's preview redraws the active document's views
      Rhino.UI.Runtime.Initialization.Initialize();
      using var args = new NamedParametersEventArgs();
      args.Set("Filename", "/tmp/no-such-dir/fragment.3dm");
      args.Set("Source", "Intersect");
      var titles = new List<string>();
      Assert.True(HostUtils.ExecuteNamedCallback("LogGeometryError", args));
      WhenDialogShown(dialog =>
      {
        titles.Add(dialog.Title);
        dialog.Children.OfType<Button>().Single(b => b.Text == "Don't Send").PerformClick();
      });

      RhinoApp.RaiseIdle();
      RhinoApp.RaiseIdle();

      Assert.Equal(new[] { "Send Geometry Calculation Error" }, titles);
    }

    // The gumball drag tooltip opens as a borderless window holding one label/value row at
    // the cursor, and the hide callback closes it.
    [Fact]
    public void GumballTooltip_ShowsRowThenHides()
    {
      EtoApp.Ensure();
      Rhino.UI.Runtime.Initialization.Initialize();
      using var args = new NamedParametersEventArgs();
      args.Set("leftColumn", new[] { "X" });
      args.Set("rightColumn", new[] { "1.0" });

      Assert.True(HostUtils.ExecuteNamedCallback("Rhino.UI.ShowGumballTooltip", args));

      var tooltip = Application.Instance.Windows.OfType<Rhino.UI.Forms.Internal.GumballTooltip>().Single(w => !w.IsDisposed && w.Visible);
      Assert.Equal(WindowStyle.None, tooltip.WindowStyle);
      var texts = tooltip.Children.OfType<Label>().Select(l => l.Text).ToArray();
      Assert.Equal(new[] { "X", "  ", "1.0" }, texts);

      Assert.True(HostUtils.ExecuteNamedCallback("Rhino.UI.HideGumballTooltip", new NamedParametersEventArgs()));
      Assert.False(tooltip.Visible);
    }
    // The host's out-of-date video driver notice opens as a modal dialog with its message.
    [Fact]
    public void UpdateVideoDrivers_ShowsNotice()
    {
      EtoApp.Ensure();
      Rhino.UI.Runtime.Initialization.Initialize();
      string title = null;
      string[] texts = null;
      WhenDialogShown(dialog =>
      {
        title = dialog.Title;
        texts = dialog.Children.OfType<Label>().Select(l => l.Text).ToArray();
        dialog.Close();
      });

      Assert.True(HostUtils.ExecuteNamedCallback("ShowUpdateVideoDriverForm", new NamedParametersEventArgs()));

      Assert.Equal("Update Your Video Drivers", title);
      Assert.Contains("Your video drivers may be out of date.", texts);
    }
  }
}
