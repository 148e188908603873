using System;
using System.Linq;
using System.Reflection;
using Eto.Forms;
using Rhino.PlugIns;
using Rhino.Runtime;
using Rhino.UI.Internal.OptionsPages;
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

    // The load-error callback shows the failure and hands back the "never load" choice.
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

    // One row a plug-in named; the host loads each in turn, and the failures whose error asks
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

    // The Plug-ins page lists an installed plug-in that is not load protected as enabled,
    // each time it is listed.
    [Fact]
    public void PlugInsPage_ListsAnInstalledPlugInAsEnabled()
    {
      EtoApp.Ensure();
      var doc = RhinoDoc.Create(null);
      PlugIn.AddInstalledPlugIn(new PlugInInfo { Name = "Shapes", FileName = "/plug-ins/Shapes.rhp" });

      var listed = Enumerable.Range(0, 2).Select(_ =>
      {
        var panel = (PluginManagerPanel)OptionsHook.Page<PluginManagerPage>(doc, 0, "Plug-ins").PageControl;
        var grid = (GridView)typeof(PluginManagerPanel).GetField("m_grid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
        return grid.DataStore.Cast<PluginInformation>().Single(p => p.Name == "Shapes").Enabled;
      }).ToArray();

      Assert.Equal(new[] { true, true }, listed);
    }
  }
}
