using System.Linq;
using Eto.Forms;
using Rhino.UI.Internal.OptionsPages;
using Rhino.UI.Internal.TabPanelDialogs;
using Rhino.UI.Internal.TabPanels;
using Xunit;

namespace Rhino.Tests.Options
{
  public class ToolbarPagesTests
  {
    // The Toolbars page from the options hook shows the toolbar settings content; a box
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
  }
}
