using System.Linq;
using Eto.Forms;
using Rhino.Display;
using Rhino.UI.Internal.OptionsPages;
using Xunit;

namespace Rhino.Tests.Options
{
  public class DisplayModesTests
  {
    // Copy "Shaded" to "Shaded 2" and give it a solid red background through the page's view
    // model: the copy is listed and its attributes hold the red solid fill.
    [Fact]
    public void CopiedMode_GetsSolidRedBackground()
    {
      var id = DisplayModeDescription.CopyDisplayMode(DisplayModeDescription.ShadedId, "Shaded 2");
      var vm = new DisplayAttributesOptionsViewModel();
      vm.DisplayModeDescription = DisplayModeDescription.GetDisplayMode(id);

      vm.SelectedBackgroundModeIndex = (int)DisplayPipelineAttributes.FrameBufferFillMode.SolidColor;
      vm.SolidColorEto = Eto.Drawing.Colors.Red;

      Assert.Contains(vm.GetDisplayModes(), m => m.EnglishName == "Shaded 2");
      var attributes = DisplayModeDescription.GetDisplayMode(id).DisplayAttributes;
      Assert.Equal(DisplayPipelineAttributes.FrameBufferFillMode.SolidColor, attributes.FillMode);
      Assert.Equal(System.Drawing.Color.Red.ToArgb(), attributes.SolidColor.ToArgb());
      Assert.False(vm.BuiltIn);
    }

    // Switching a copied mode's background to a two-color gradient shows the two gradient rows
    // and hides the solid color row, as for a built-in mode.
    [Fact]
    public void CopiedMode_GradientBackground_ShowsGradientRows()
    {
      EtoApp.Ensure();
      var mode = DisplayModeDescription.GetDisplayMode(DisplayModeDescription.CopyDisplayMode(DisplayModeDescription.ShadedId, "Shaded 5"));
      var vm = new DisplayAttributesOptionsViewModel { DisplayModeDescription = mode };
      var section = new ViewportSettingsSection(null, vm);
      bool Shown(string row) => section.Children.OfType<Label>().Single(l => l.Text == row).Parent.Parent.Visible;

      vm.SelectedBackgroundModeIndex = (int)DisplayPipelineAttributes.FrameBufferFillMode.Gradient2Color;

      Assert.Equal((false, true, true), (Shown("Solid color"), Shown("Top color"), Shown("Bottom color")));
    }

    // Cancel: the snapshot taken when the page opened is written back over later edits, and edits
    // made while do_not_write_data is set stay out of the mode.
    [Fact]
    public void Snapshot_RestoresMode_AndBlockedWritesStayOut()
    {
      var mode = DisplayModeDescription.GetDisplayMode(DisplayModeDescription.WireframeId);
      var vm = new DisplayAttributesOptionsViewModel { DisplayModeDescription = mode };
      var snapshot = (DisplayAttributesOptionsViewModel)vm.Clone();
      snapshot.do_not_write_data = true;
      bool before = mode.DisplayAttributes.ShowGrid;

      vm.ShowGrid = !before;
      Assert.Equal(!before, mode.DisplayAttributes.ShowGrid);
      Assert.True(vm.Modified());

      vm.do_not_write_data = true;
      vm.CurveThickness = 7;
      Assert.NotEqual(7, mode.DisplayAttributes.CurveThickness);

      snapshot.do_not_write_data = false;
      snapshot.ModifyViewportProperties(null, true);
      Assert.Equal(before, mode.DisplayAttributes.ShowGrid);
    }

    // A blank name typed on a mode's General page does not become the page's title: the page
    // keeps the last name.
    [Fact]
    public void BlankName_KeepsPageTitle()
    {
      EtoApp.Ensure();
      var mode = DisplayModeDescription.GetDisplayMode(DisplayModeDescription.CopyDisplayMode(DisplayModeDescription.ShadedId, "Shaded 3"));
      var vm = new DisplayAttributesOptionsViewModel { SelectedDisplayModeId = mode.Id, DisplayModeDescription = mode };
      var page = GeneralAttributesOptionsPage.NewHost(0, mode, vm, new DisplayModeList());
      var name = ((Container)page.PageControl).Children.OfType<TextBox>().First(t => t.Text == "Shaded 3");

      name.Text = "Shaded 4";
      Assert.Equal("Shaded 4", page.LocalPageTitle);
      name.Text = "  ";

      Assert.Equal("Shaded 4", page.LocalPageTitle);
    }
  }
}
