using Rhino.ApplicationSettings;
using Rhino.UI.Internal.OptionsPages;
using Xunit;

namespace Rhino.Tests.Options
{
  public class SelectionMenuTests
  {
    // O27: a value set on the Selection Menu page lands in the persistent settings and a new page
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
  }
}
