/*
 * Shows a resizable modal dialog listing the tab collections, each with a checkbox that shows or
 * hides its dock bar. Browse wraps this panel in a CommandDialog and returns its modal result. The
 * private constructor builds one checkbox per name/id pair; each box starts checked if its bar is
 * currently visible.
 */
namespace Rhino.UI.TabPanels
{
  using Eto.Drawing;
  using Eto.Forms;
  using Rhino.Commands;
  using Rhino.UI.Forms;

  using System;

  internal class TabPanelBrowser : Panel
  {
    public static Result Browse(Control owner)
    {
      using (var dlg = new CommandDialog())
      {
        dlg.Title = LOC.STR("Tab Collections");
        dlg.ShowHelpButton = false;
        dlg.Resizable = true;
        dlg.Content = new TabPanelBrowser();
        dlg.MinimumSize = new Size(210, 200);
        // With no owner given, the dialog is parented to the main window.
        return dlg.ShowModal(owner ?? RhinoEtoApp.MainWindow);
      }
    }

    private TabPanelBrowser()
    {
      var pairs = TabPanels.GetCollectionControlList();

      var tl = new TableLayout()
      {
        Padding = Padding.Empty,
        Spacing = new Size(2, 2)
      };

      foreach (var pair in pairs)
      {
        var checkBox = new CheckBox()
        {
          Text = pair.Item1,
          Tag = pair.Item2,
          Checked = TabPanelDockBar.IsVisible(pair.Item2)
        };

        // The bar id comes from the checkbox Tag, and the Show call hides the bar when the box is
        // unchecked.
        checkBox.CheckedChanged += (s, e) =>
        {
          if (s is CheckBox check)
          {
            if (check.Tag is Guid barId)
            {
              TabPanelDockBar.Show(barId, check.Checked == true);
              // Bringing the dialog's window to the front is queued with AsyncInvoke, so it runs
              // after the Show call has returned.
              Application.Instance.AsyncInvoke(() =>
              {
                check.ParentWindow?.BringToFront();
              });
            }
          }
        };

        tl.Rows.Add(checkBox);
      }

      // The null row takes up spare height, so the checkboxes stay packed at the top.
      tl.Rows.Add(null); // scalable spacer row

      var scrollable = new Scrollable
      {
        BackgroundColor = Eto.Drawing.SystemColors.WindowBackground,
        Content = new TableLayout
        {
          Rows =
          {
            new TableRow(new TableCell(tl, true)){ScaleHeight = true}
          }
        }
      };

      this.Content = scrollable;
    }
  }
}
