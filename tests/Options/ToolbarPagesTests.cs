using System.Linq;
using Eto.Forms;
using Rhino.Display;
using Rhino.UI.Controls;
using Rhino.UI.Internal.OptionsPages;
using Rhino.UI.Internal.TabPanelDialogs;
using Rhino.UI.Internal.TabPanels;
using Xunit;

namespace Rhino.Tests.Options
{
  public class ToolbarPagesTests
  {
    // O29: the Toolbars page from the options hook shows the toolbar settings content; a box
    // ticked there lands in the settings, and Cancel puts the value from when the page opened back.
    [Fact]
    public void ToolbarsPage_CancelRevertsTickedSetting()
    {
      EtoApp.Ensure();
      var page = OptionsHook.Page(RhinoDoc.Create(null), 0, "Toolbars");
      var control = (ToolBars9Page)page.PageControl;
      var content = Assert.IsType<SettingsDialogContent>(control.Content);
      var row = content.Children.OfType<TableLayout>().Last(t => t.Children.OfType<Label>().Any(l => l.Text == "Lock docked containers"));
      var lockBox = row.Children.OfType<CheckBox>().Single();
      bool before = ToolbarSettings.Instance.Tabs.LockLayout;

      lockBox.Checked = !before;
      Assert.Equal(!before, ToolbarSettings.Instance.Tabs.LockLayout);

      page.OnCancel();
      Assert.Equal(before, ToolbarSettings.Instance.Tabs.LockLayout);
    }
  
    // O26: "Customize..." on a display mode's lighting section opens the custom lights dialog; an
    // X direction typed for light #2 comes back as the mode's custom lights when the dialog closes.
    [Fact]
    public void CustomLights_SecondLightDirectionReachesMode()
    {
      EtoApp.Ensure();
      var mode = DisplayModeDescription.GetDisplayMode(DisplayModeDescription.CopyDisplayMode(DisplayModeDescription.ShadedId, "Shaded Lights"));
      var vm = new DisplayAttributesOptionsViewModel { SelectedDisplayModeId = mode.Id, DisplayModeDescription = mode };
      var section = new LightingSchemeSection(null, vm);
      Application.Instance.AsyncInvoke(() =>
      {
        var dialog = Application.Instance.Windows.OfType<CustomLightsDialog>().Last(w => !w.IsDisposed && w.Visible);
        dialog.Children.OfType<NumericUpDownWithUnitParsing>().ElementAt(3).Value = 5;
        dialog.Close(true);
      });
      section.Children.OfType<Button>().Single(b => b.Text == "Customize...").PerformClick();

      var lights = vm.GetCustomLights();
      Assert.Equal(8, lights.Count());
      Assert.Equal(5, lights.ElementAt(1).Direction.X);
    }
  }
}
