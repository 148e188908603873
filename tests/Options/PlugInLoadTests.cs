using System;
using System.Linq;
using Eto.Forms;
using Rhino.Runtime;
using Xunit;

namespace Rhino.Tests.Options
{
  public class PlugInLoadTests
  {
    // The library registers these names at start-up.
    static void RegisterCallbacks() => Rhino.UI.Internal.PlugInLoad.PlugInLoadDialogs.SetNamedCallbacks();

    // Runs once the modal dialog is up: plays the user on the open dialog.
    static void WhenDialogShown(Action<Dialog> user) =>
      Application.Instance.AsyncInvoke(() => user(Application.Instance.Windows.OfType<Dialog>().Last(w => w.Visible)));

    // O38: the load-error callback shows the failure and hands back the "never load" choice.
    [Fact]
    public void ShowLoadPlugInError_ReturnsNeverLoadChoice()
    {
      EtoApp.Ensure();
      RegisterCallbacks();
      using var args = new NamedParametersEventArgs();
      args.Set("path", @"C:\PlugIns\Broken.rhp");
      args.Set("message", "Unable to load Broken.rhp plug-in: initialization failed.");
      args.Set("showNeverLoad", true);
      string title = null;
      WhenDialogShown(dialog =>
      {
        title = dialog.Title;
        dialog.Children.OfType<CheckBox>().Single(c => c.Visible).Checked = true;
        dialog.DefaultButton.PerformClick();
      });

      Assert.True(HostUtils.ExecuteNamedCallback("Rhino.UI.Internal.PlugInLoad.ShowLoadPlugInError", args));

      Assert.Equal("Rhino Plug-in Error", title);
      Assert.True(args.TryGetBool("neverLoad", out var neverLoad) && neverLoad);
    }

    // O37: one row a plug-in named; the host loads each in turn, and the failures whose error asks
    // for it come back as the ids never to load again.
    [Fact]
    public void InstallPlugIns_ListsEachPlugInAndReportsNeverLoadIds()
    {
      EtoApp.Ensure();
      RegisterCallbacks();
      var ids = new[] { Guid.NewGuid(), Guid.NewGuid() };
      HostUtils.RegisterNamedCallback("CRhPlugInManager::InstallPlugInForRegisteredUI", (s, e) =>
      {
        e.TryGetInt("index", out var i);
        e.Set("id", ids[i]);
        e.Set("status", i == 0 ? "loaded" : "error");
        e.Set("message", i == 0 ? "" : "B.rhp failed to load.");
      });
      int rows = -1;
      WhenDialogShown(dialog =>
      {
        rows = dialog.Children.OfType<GridView>().Single().DataStore.Cast<object>().Count();
        dialog.Close();
      });
      using var args = new NamedParametersEventArgs();
      args.Set("names", new[] { "A", "B" });

      Assert.True(HostUtils.ExecuteNamedCallback("Rhino.UI.Internal.PlugInLoad.InstallPlugIns", args));

      Assert.Equal(2, rows);
      Assert.True(args.TryGetGuids("neverLoadIds", out var neverLoad));
      Assert.Empty(neverLoad);
    }
  }
}
