using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Runtime;

namespace Rhino.UI.Internal.PlugInLoad
{
  static class PlugInLoadDialogs
  {
    private static readonly bool UseNativeDialogs;

    /// <summary>
    /// Registers the named callbacks that show the plug-in load dialogs.
    /// </summary>
    public static void SetNamedCallbacks()
    {
      // With native dialogs in use nothing is registered, so the host keeps its own dialogs.
      if (UseNativeDialogs) return;

      HostUtils.RegisterNamedCallback("Rhino.UI.Internal.PlugInLoad.InstallPlugIns", InstallPlugIns);
      HostUtils.RegisterNamedCallback("Rhino.UI.Internal.PlugInLoad.ShowLoadPlugInError", ShowLoadPlugInError);
    }

    // Loads the named plug-ins one at a time while the dialog shows their progress,
    // then reports the ids of the plug-ins that should never load again.
    private static void InstallPlugIns(object sender, NamedParametersEventArgs args)
    {
      // A missing "names" entry counts as an empty list, and then no dialog opens and nothing is
      // returned.
      args.TryGetStrings("names", out var names);

      var results = new ObservableCollection<InstallPlugInResult>((names ?? []).Select(n => InstallPlugInResult.Loading(n)));
      if (results.Count == 0) return;

      // The boot splash is closed first so it does not cover the modal progress dialog.
      global::UnsafeNativeMethods.CRhinoSkin_DismissBootSplash();

      var dialog = new InstallPlugInsDialog(results);
      // Loading starts after the dialog is shown and runs from the queued call, so the modal loop
      // is running and rows can repaint.
      dialog.Shown += (s, e) =>
        Application.Instance.AsyncInvoke(() =>
        {
          InstallAll(results, dialog.ShowRow);
          dialog.Finish();
        });
      dialog.ShowModal(RhinoEtoApp.MainWindow);

      // Only rows whose error set NeverLoad are reported; plug-ins that loaded have no error and
      // are left out.
      args.Set("neverLoadIds", results.Where(r => r.Error?.NeverLoad ?? false).Select(r => r.Id));
    }

    private static void InstallAll(IList<InstallPlugInResult> results, Action<int> showRow)
    {
      for (int i = 0; i < results.Count; i++)
      {
        // Show the row before its plug-in loads
        if (showRow is not null)
        {
          showRow(i);
          // The event pump lets the "loading" row paint before the load blocks the UI thread.
          PumpEvents();
        }

        using var result = new NamedParametersEventArgs();
        result.Set("index", i);
        // When the host callback fails, the row keeps its "loading" state.
        if (!HostUtils.ExecuteNamedCallback("CRhPlugInManager::InstallPlugInForRegisteredUI", result)) continue;

        result.TryGetGuid("id", out var id);
        result.TryGetString("name", out var name);
        result.TryGetString("status", out var status);
        // An empty name from the host keeps the name passed in at the start.
        results[i].Update(id, string.IsNullOrEmpty(name) ? results[i].Name : name, status, LoadPlugInError.FromArgs(result));
      }

      // Paint final statuses if dialog was showing each status on its own
      if (showRow is not null) PumpEvents();
    }

    // Processes pending UI events so the dialog repaints between plug-in loads.
    private static void PumpEvents()
    {
      try { Application.Instance.RunIteration(); }
      catch (Exception e) { HostUtils.ExceptionReport(e); }
    }

    public static GridView ResultsGrid(IEnumerable<InstallPlugInResult> results)
    {
      var grid = new GridView
      {
        ShowHeader = false,
        DataStore = results
      };
      grid.Columns.Add(new GridColumn { DataCell = StatusCell(), Width = 24 });
      grid.Columns.Add(new GridColumn { DataCell = TextCell(), Expand = true });
      return grid;
    }

    // The icon is bound to each row's result so it updates in place.
    private static CustomCell StatusCell() => new CustomCell
    {
      CreateCell = args =>
      {
        var image = new ImageView();
        image.BindDataContext((ImageView c) => c.Image, (InstallPlugInResult r) => r.Image, DualBindingMode.OneWay);
        return image;
      }
    };

    private static CustomCell TextCell() => new CustomCell
    {
      CreateCell = args =>
      {
        var text = new Label { VerticalAlignment = VerticalAlignment.Center };
        text.BindDataContext((Label c) => c.Text, (InstallPlugInResult r) => r.Text, DualBindingMode.OneWay);
        // The text colour follows the cell so selected rows stay readable.
        text.Bind(c => c.TextColor, args, Binding.Property((CellEventArgs a) => a.CellTextColor), DualBindingMode.OneWay);
        return text;
      }
    };

    /// <summary>
    /// Shows the load error over the main window and reports whether the plug-in should never load again.
    /// </summary>
    private static void ShowLoadPlugInError(object sender, NamedParametersEventArgs args)
    {
      var error = LoadPlugInError.FromArgs(args);
      Show(error, RhinoEtoApp.MainWindow);
      // The choice is written back to the host after the modal dialog closes.
      args.Set("neverLoad", error.NeverLoad);
    }

    /// <summary>
    /// Shows the dialog with Rhino's Eto platform and theme.
    /// </summary>
    public static void Show(LoadPlugInError error, Control owner)
    {
      var dialog = new LoadPlugInErrorDialog(error);
      dialog.ShowModal(owner);
      error.NeverLoad = dialog.NeverLoad;
    }

    /// <summary>
    /// Open the address as a web or mail link in the default browser or mail application.
    /// </summary>
    public static void OpenUrl(string url)
    {
      if (string.IsNullOrEmpty(url)) return;

      try { Application.Instance.Open(url); }
      catch (Exception e) { HostUtils.ExceptionReport(e); }
    }

    public static LinkButton Link(string text, string url)
    {
      // With no URL the link is shown but disabled.
      var link = new LinkButton { Text = text ?? string.Empty, Enabled = !string.IsNullOrEmpty(url) };
      link.Command = new Command((s, e) => OpenUrl(url));
      return link;
    }
  }
}
