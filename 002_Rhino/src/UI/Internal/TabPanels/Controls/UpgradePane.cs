/*
 * Shows an update notice in the status bar. CheckForUpdatesInfo fills its properties once from a
 * single native call, using one StringHolder per value. UpgradePane reads them when it is built
 * and paints only when the caption is not blank. SetHightlight pushes the pane on the UI thread
 * and starts a one-shot timer that releases it. A click opens InfoUrl with the shell when an
 * update is available.
 */
using System;
using Eto.Forms;
using Rhino.Runtime.InteropWrappers;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Values are fixed at construction, so a new instance is needed to query again.
  /// </summary>
  class CheckForUpdatesInfo
  {
    public CheckForUpdatesInfo()
    {
      using(var returnResult = new StringHolder())
      using(var info = new StringHolder())
      using(var info_url = new StringHolder())
      using(var download_url = new StringHolder())
      using(var build_date = new StringHolder())
      using(var info_url_small_page = new StringHolder())
      {
        bool available = false;
        // Each StringHolder is disposed when its `using` block ends, after its text has been
        // copied into a property.
        UnsafeNativeMethods.RHC_CRhCheckForUpdatesInfo(ref available, returnResult.NonConstPointer(), info.NonConstPointer(),
                                                       info_url.NonConstPointer(), download_url.NonConstPointer(),
                                                       build_date.NonConstPointer(), info_url_small_page.NonConstPointer());
        Available = available;
        Info = returnResult.ToString();
        InfoUrl = info.ToString();
        DownloadUrl = info_url.ToString();
        BuildDate = download_url.ToString();
        InfoUrlSmallPage = build_date.ToString();
        ButtonCaption = info_url_small_page.ToString();
      }
    }
    public bool Available { get; }
    public string Info { get; }
    public string InfoUrl { get; }
    public string DownloadUrl { get; }
    public string BuildDate { get; }
    public string InfoUrlSmallPage { get; }
    public string ButtonCaption { get; }
  }

  class UpgradePane : StatusBarPane
  {
    public UpgradePane(StatusBar statusBar) : base(statusBar, " ", AutoSizeFixedWidth)
    {
      UpdateInfo = new CheckForUpdatesInfo();
      // A blank caption becomes spaces, so OnPaint draws nothing and the pane keeps its width.
      if (!string.IsNullOrWhiteSpace(UpdateInfo.ButtonCaption))
        Text = UpdateInfo.ButtonCaption;
      else
        Text = "     ";
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      if (!string.IsNullOrWhiteSpace(Text))
        base.OnPaint(e);
    }

    CheckForUpdatesInfo UpdateInfo { get; }

    public void SetHightlight(bool highlight)
    {
      // Application.Invoke marshals the change to the UI thread, so callers on any thread may use
      // it.
      Eto.Forms.Application.Instance.Invoke(() =>
      {
        Pushed = highlight;
        if (highlight)
          StartHighlightTimer();
        else
          StopHighlightTimer();
      });
    }

    UITimer _timer;
    void StartHighlightTimer()
    {
      if (_timer == null)
      {
        _timer = new UITimer(OnHighlightTimer);
        // Eto UITimer intervals are in seconds, so the highlight clears after about 8 seconds. A
        // start while one is already running is ignored.
        _timer.Interval = 8;
        _timer.Start();
      }
    }
    void StopHighlightTimer()
    {
      if (_timer != null)
      {
        _timer.Stop();
        _timer.Dispose();
        _timer = null;
      }
    }
    void OnHighlightTimer(object sender, EventArgs e)
    {
      // One-shot: the timer is stopped and disposed before the pane is released.
      StopHighlightTimer();
      Pushed = false;
    }

    protected override void Toggle()
    {
      if (UpdateInfo.Available && !string.IsNullOrWhiteSpace(UpdateInfo.InfoUrl))
      {
        try
        {
          // UseShellExecute lets the system's default handler open the value. Any exception is
          // logged and not rethrown.
          System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(UpdateInfo.InfoUrl) { UseShellExecute = true });
        }
        catch (Exception ex)
        {
          TabPanelUtilities.DumpException(ex);
        }
      }
    }
  }
}
