using System;
using System.Linq;
using Eto.Forms;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.UI.Internal.OptionsPages;
using Rhino.UI.ObjectProperties;
using Rhino.UI.ViewModels;
using Xunit;

namespace Rhino.Tests.Options
{
  /// <summary>
  /// The view models and controls of the pages and dialogs (the display modes view model, the text
  /// field view model, the user strings grid), driven through the pages and dialogs that use them.
  /// </summary>
  public class DialogViewModelsTests
  {
    static bool Shown(Control c)
    {
      for (; c != null; c = c.Parent)
        if (!c.Visible)
          return false;
      return true;
    }

    // Picking "2 color gradient" as a built-in mode's background in its viewport settings
    // section shows the gradient colour rows at once (the rows follow the mode, written first).
    // The section stands alone: on this platform the General page has no child pages to check.
    [Fact]
    public void BackgroundGradient_ShowsGradientRows()
    {
      EtoApp.Ensure();
      var mode = DisplayModeDescription.GetDisplayMode(DisplayModeDescription.RenderedId);
      var vm = new DisplayAttributesOptionsViewModel { SelectedDisplayModeId = mode.Id, DisplayModeDescription = mode };
      var section = new ViewportSettingsSection(null, vm) { DataContext = vm };
      var background = section.Children.OfType<DropDown>().First(d => d.DataStore == vm.BackgroundModeDescriptions);
      var top_color = section.Children.OfType<Label>().First(l => l.Text == "Top color");
      try
      {
        background.SelectedIndex = (int)DisplayPipelineAttributes.FrameBufferFillMode.Gradient2Color;
        Assert.True(Shown(top_color));
      }
      finally
      {
        vm.SelectedBackgroundModeIndex = (int)DisplayPipelineAttributes.FrameBufferFillMode.SolidColor;
      }
    }

    // Lights set with "Customize..." and OK are kept by the display mode, so the page opened
    // again on that mode shows them; lights edited and then cancelled are not.
    [Fact]
    public void CustomLights_KeptByTheMode()
    {
      EtoApp.Ensure();
      var mode = DisplayModeDescription.GetDisplayMode(DisplayModeDescription.CopyDisplayMode(DisplayModeDescription.ShadedId, "Shaded Kept Lights"));
      var section = new LightingSchemeSection(null, new DisplayAttributesOptionsViewModel { SelectedDisplayModeId = mode.Id, DisplayModeDescription = mode });
      foreach (var (x, button) in new[] { (5, "Apply"), (7, "Cancel") }) // OK reads "Apply" off Windows
      {
        Application.Instance.AsyncInvoke(() =>
        {
          var dialog = Application.Instance.Windows.OfType<CustomLightsDialog>().Last(w => !w.IsDisposed && w.Visible);
          dialog.Children.OfType<NumericUpDownWithUnitParsing>().ElementAt(3).Value = x;
          dialog.Children.OfType<Button>().Single(b => b.Text == button).PerformClick();
        });
        section.Children.OfType<Button>().Single(b => b.Text == "Customize...").PerformClick();

        var reopened = new DisplayAttributesOptionsViewModel { DisplayModeDescription = mode }.GetCustomLights();
        Assert.Equal(5, reopened.ElementAt(1).Direction.X);
      }
    }

    // In the Text Field dialog the "Document text" section lists the document's user text,
    // and the "Dim value" section's evaluated result follows the chosen style.
    [Fact]
    public void TextFieldDialog_ListsDocumentTextAndDimValueResult()
    {
      EtoApp.Ensure();
      var doc = RhinoDoc.Create(null);
      doc.Strings.SetString("Client", "Acme");
      var vm = new TextFieldViewModel(doc, true);
      var dialog = TextFieldPanel.CreateDialog(vm);
      string[] keys = null;
      string dim_result = null;

      Application.Instance.AsyncInvoke(() =>
      {
        var d = Application.Instance.Windows.OfType<CommandDialog>().Last();
        var list = d.Children.OfType<ListBox>().Single();
        list.SelectedKey = "DocumentText";
        keys = d.Children.OfType<UserStringsPanelControl>().Single().FilterCollection.Select(i => i.Key).ToArray();
        list.SelectedKey = "DimValue";
        d.Children.OfType<DropDown>().Single().SelectedIndex = 0;
        dim_result = d.Children.OfType<Label>().FirstOrDefault(l => l.Text.StartsWith("%<DimValue"))?.Text;
        d.Close(Rhino.Commands.Result.Cancel);
      });
      dialog.ShowModal();

      Assert.Equal(new[] { "Client" }, keys);
      Assert.Equal(vm.FormatString, dim_result);
      Assert.Contains(doc.DimStyles[0].Name, dim_result);
    }

    // The dimension panel's user arrowhead list offers the document's blocks but not the
    // hidden ones (names starting with "*").
    [Fact]
    public void DimensionPanel_UserArrowListSkipsHiddenBlocks()
    {
      EtoApp.Ensure();
      var doc = RhinoDoc.Create(null);
      doc.InstanceDefinitions.Add("*Hidden", "");
      doc.InstanceDefinitions.Add("Arrow", "");
      var style = doc.DimStyles[0];
      var obj = new LinearDimensionObject { ObjectType = ObjectType.Annotation, Geometry = new LinearDimension { DimensionStyleId = style.Id, ParentDimensionStyle = style, Font = style.Font, FirstCharFont = style.Font } };
      doc.Objects.AddRhinoObject(obj);
      var panel = new LinearDimensionV9Panel(true);
      panel.SetDataContext(new LinearDimensionV9ViewModel(1, doc, new AnnotationObjectBase[] { obj }, Cep.Properties));

      var blocks = panel.Children.OfType<DropDown>().Select(d => d.DataStore?.Cast<object>().ToList()).First(l => l != null && l.Contains("Arrow"));
      Assert.DoesNotContain("*Hidden", blocks);
    }

    // Runs user on the dialog about to be shown, then closes it.
    static void WhenDialogShown(Action<Dialog> user) => Application.Instance.AsyncInvoke(() =>
    {
      var dialog = Application.Instance.Windows.OfType<Dialog>().Last(w => !w.IsDisposed && w.Visible);
      user(dialog);
      dialog.Close();
    });

    // The print dialog opened on a saved image resolution of 300 shows the "300 dpi" preset.
    [Fact]
    public void PrintDialog_SavedImageResolutionShowsItsPreset()
    {
      EtoApp.Ensure();
      var settings = PersistentSettings.FromPlugInId(Guid.NewGuid());
      settings.SetDouble("ImageResolution", 300);
      object preset = null;
      WhenDialogShown(d => preset = d.Children.OfType<DropDown>().Single(dd => dd.DataStore?.Cast<object>().Contains("300 dpi") == true).SelectedValue);
      new PrintDialogUi(RhinoDoc.Create(null).RuntimeSerialNumber, settings);
      Assert.Equal("300 dpi", preset);
    }

    // The host's "RhSelectLinetypeDialog" callback lists each linetype with its pattern.
    [Fact]
    public void SelectLinetypeDialog_ShowsPatterns()
    {
      EtoApp.Ensure();
      Rhino.UI.Runtime.Initialization.Initialize();
      var doc = RhinoDoc.Create(null);
      doc.Linetypes.Add("Dash", new[] { 5.0, 2.0 });
      using var args = new Rhino.Runtime.NamedParametersEventArgs();
      args.Set("docSerialNumber", doc.RuntimeSerialNumber);
      string[] patterns = null;
      WhenDialogShown(d => patterns = d.Children.OfType<GridView>().Single().DataStore.Cast<LineTypeItem>().Select(i => i.Pattern).ToArray());

      Assert.True(Rhino.Runtime.HostUtils.ExecuteNamedCallback("RhSelectLinetypeDialog", args));
      Assert.Contains("5 2", patterns);
    }

    // "Select Object" in the Curve Length section picks only a curve, not the dot also selected.
    [Fact]
    public void TextFieldDialog_CurveLengthPicksACurve()
    {
      EtoApp.Ensure();
      var doc = RhinoDoc.Create(null);
      foreach (var obj in new RhinoObject[] { new TextDotObject { ObjectType = ObjectType.TextDot }, new CurveObject { ObjectType = ObjectType.Curve } })
      {
        doc.Objects.AddRhinoObject(obj);
        doc.Objects.Select(obj.Id);
      }
      var vm = new TextFieldViewModel(doc, true);
      WhenDialogShown(d =>
      {
        d.Children.OfType<ListBox>().Single().SelectedKey = "CurveLength";
        d.Children.OfType<Button>().Single(b => b.Text == "Select Object").PerformClick();
      });
      TextFieldPanel.CreateDialog(vm).ShowModal();

      Assert.IsType<CurveObject>(vm.SelectedObject);
    }
  }
}
