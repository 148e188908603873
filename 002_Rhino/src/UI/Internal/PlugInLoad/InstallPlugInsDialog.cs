/*
 * Shows the plug-in install results in a grid while they load, and refuses to close until the
 * loading phase ends. The m_loading flag is the shared gate that blocks closing, blocks Details,
 * and keeps selection changes from enabling Details. Finish clears that flag. If every result
 * loaded, the dialog closes at once. Otherwise ShowDone enables Close and selects the first
 * failure so its error can be opened. ShowRow lets a caller move the selection and scroll to a row
 * at any time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.PlugInLoad
{
  /// <summary>
  /// Progress dialog shown while the newly installed plug-ins are being prepared
  /// for first use, and the landing page once the run has finished.
  /// </summary>
  internal class InstallPlugInsDialog : Dialog
  {
    private readonly IList<InstallPlugInResult> m_results;
    private readonly GridView m_grid;
    private readonly Label m_prompt;
    private readonly Button m_details;
    private readonly Button m_close;
    /// <summary>
    /// True from construction until Finish runs. While it is set, OnClosing cancels every close
    /// request and ShowDetails returns without doing anything.
    /// </summary>
    private bool m_loading;

    public InstallPlugInsDialog(IList<InstallPlugInResult> results)
    {
      m_loading = true;
      m_results = results;

      Title = Localization.LocalizeString("Preparing Plug-ins for First Use", 5492);
      Resizable = true;
      Padding = 10;
      MinimumSize = new Size(480, 300);

      m_grid = PlugInLoadDialogs.ResultsGrid(results);
      m_grid.CellDoubleClick += (s, e) => ShowDetails();

      m_details = new Button { Text = Localization.LocalizeString("&Details", 5494), Enabled = false };
      m_details.Click += (s, e) => ShowDetails();

      // During loading, selection changes leave Details disabled. After Finish, Details follows
      // whether any row is selected.
      m_grid.SelectionChanged += (s, e) => m_details.Enabled = !m_loading && m_grid.SelectedItem != null;

      m_close = new Button { Text = Localization.LocalizeString("&Close", 5497), Enabled = false };
      m_close.Click += (s, e) => Close();

      DefaultButton = m_close;
      // Close acts as both the default and the abort button, but it starts disabled. ShowDone is
      // the only place that enables it.
      AbortButton = m_close;

      PositiveButtons.Add(m_details);
      NegativeButtons.Add(m_close);

      m_prompt = new Label { Text = Localization.LocalizeString(
        "Rhino has detected new plug-ins on your computer.\n" +
        "Please wait while Rhino prepares these plug-ins for first use.", 5501) };

      var layout = new TableLayout
      {
        Spacing = new Size(5, 5),
        Rows =
        {
          m_prompt,
          new TableRow(m_grid) { ScaleHeight = true },
        },
      };

      Content = layout;
      this.UseRhinoStyle();
    }

    public void ShowRow(int row)
    {
      m_grid.SelectedRow = row;
      m_grid.ScrollToRow(row);
    }

    public void Finish()
    {
      // The gate is cleared first so that the Close() call below is not cancelled by OnClosing.
      m_loading = false;

      // All returns true for an empty list, so an empty result set also closes the dialog without
      // a summary.
      if (m_results.All(r => r.Loaded))
      {
        Close();
        return;
      }

      ShowDone();
    }

    private void ShowDone()
    {
      // ShowDone is reached only from Finish when at least one result failed to load.
      m_prompt.Text = Localization.LocalizeString("Done installing plug-ins, press close to continue", 5604);
      m_close.Enabled = true;

      // Selecting the first failure is also what enables Details.
      var failed = m_results.FirstOrDefault(r => !r.Loaded);
      if (failed != null)
      {
        // The row index passed is the failure's position in m_results.
        ShowRow(m_results.IndexOf(failed));
      }

      // Details is set explicitly here rather than left to the SelectionChanged handler alone.
      m_details.Enabled = m_grid.SelectedItem != null;
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      // Cancelling while loading stops the user from dismissing the dialog mid-run. After Finish,
      // closing proceeds normally.
      e.Cancel = m_loading;
      base.OnClosing(e);
    }

    private void ShowDetails()
    {
      // Both double-click and the Details button come here, so the loading gate and the item-type
      // check are repeated in this method.
      if (m_loading || !(m_grid.SelectedItem is InstallPlugInResult result))
      {
        return;
      }

      // A loaded plug-in opens its properties page by Id, and a failed one shows its error. A
      // failed result whose Error is null does nothing.
      if (result.Loaded)
      {
        OptionsPages.PluginInfoPanel.ShowPluginPropertiesDialog(result.Id, this);
      }
      else if (result.Error != null)
      {
        PlugInLoadDialogs.Show(result.Error, this);
      }
    }
  }
}
