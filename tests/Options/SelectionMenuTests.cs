using System.Linq;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.UI.Controls;
using Rhino.UI.Internal.OptionsPages;
using Xunit;

namespace Rhino.Tests.Options
{
  public class SelectionMenuTests
  {
    // A value set on the Selection Menu page lands in the persistent settings and a new page
    // reads it back; Restore Defaults puts the stock value back.
    [Fact]
    public void XOffset_LandsInSettingsAndIsReadBack()
    {
      var page = new SelectionMenuViewModel(0);
      int changes = 0;
      page.PropertyChanged += (s, e) => changes += e.PropertyName == nameof(SelectionMenuViewModel.XOffset) ? 1 : 0;

      page.XOffset = 20;
      page.XOffset = 20;

      Assert.Equal(1, changes);
      Assert.Equal(20, PersistentSettings.RhinoAppSettings.AddChild("ChooseOneObject").GetInteger("XOffset"));
      Assert.Equal(20, new SelectionMenuViewModel(0).XOffset);

      page.Defaults();
      Assert.Equal(ChooseOneObjectSettings.GetDefaultState().XOffset, new SelectionMenuViewModel(0).XOffset);
    }

    // A negative offset typed in the page's box is held at the box's minimum, 0, before it lands
    // in the settings; Cancel puts back the value the page was shown with.
    [Fact]
    public void NegativeOffsetTyped_IsHeldAtZero()
    {
      EtoApp.Ensure();
      new SelectionMenuViewModel(0).XOffset = 7;
      var page = OptionsHook.Page(RhinoDoc.Create(null), 0, "Selection Menu");
      var xedit = ((Container)page.PageControl).Children.OfType<NumericUpDownWithUnitParsing>().First();
      page.OnActivate(true);

      xedit.Text = "-5";

      Assert.Equal(0, ChooseOneObjectSettings.XOffset);
      page.OnCancel();
      Assert.Equal(7, ChooseOneObjectSettings.XOffset);
    }
  }
}
