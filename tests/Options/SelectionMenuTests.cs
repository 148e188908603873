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

    // Ctrl pressed on a button of the selection filter panel starts a one-shot filter, which hides
    // the panel's Disable button; focus leaving the panel ends it and shows the button again.
    [Fact]
    public void SelectionFilterOneShot_HidesDisableUntilFocusLeaves()
    {
      EtoApp.Ensure();
      Rhino.UI.DialogPanels.Core.Register();
      var panel = (Rhino.UI.DialogPanels.SelectionFilterUi)Rhino.UI.Panels.GetPanel(typeof(Rhino.UI.DialogPanels.SelectionFilterUi).GUID, RhinoDoc.Create(null));
      var window = new Form { Content = panel, Size = new Eto.Drawing.Size(600, 200) }; // the host's panel window
      window.Show();
      var disable = panel.Children.OfType<Rhino.UI.DialogPanels.OSnapButtonToggle>().Single(b => b.ID == "Disable");

      ((Control.ICallback)((Eto.ICallbackSource)disable).Callback).OnKeyDown(disable, new KeyEventArgs(Keys.LeftControl | Keys.Control, KeyEventType.KeyDown));
      Assert.False(disable.Visible);
      ((Control.ICallback)((Eto.ICallbackSource)panel).Callback).OnLostFocus(panel, System.EventArgs.Empty);
      window.Close();
      Assert.True(disable.Visible);
    }
  }
}
