/*
 * Base form for borderless pop-ups: it has no frame, no taskbar entry and no resizing, and it
 * activates when shown. With AutoClose set, losing focus closes it. ForceOnScreen moves it into
 * its screen's working area, trimming its height if needed. This runs after the form is shown and,
 * unless a subclass clears CallForceOnScreenInLoadComplete, after loading completes. Only
 * subclasses can construct it.
 */
using System;

using Eto;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.TabPanels
{
  class BorderlessPopUpForm : Form
  {
    public bool AutoClose { get; set; } = true;

    /// Called in OnLoadComplete by default. Set to false, if not wanted.
    protected bool CallForceOnScreenInLoadComplete { get; set; } = true;

    protected BorderlessPopUpForm()
    {
      Resizable = false;
      WindowStyle = WindowStyle.None;
      ShowInTaskbar = false;
      CanFocus = true;
      ShowActivated = true;
    }


    protected override void OnLostFocus(EventArgs e)
    {
      base.OnLostFocus(e);

      if (AutoClose)
      {
        // The close is queued instead of called directly, so it happens after the focus-change
        // handling has finished.
        Application.Instance.AsyncInvoke(() => Close());
      }
    }

    protected void ForceOnScreen()
    {
      try
      {
        var screen = Screen ?? Screen.PrimaryScreen;
        if (screen != null)
        {
          var workingArea = screen.WorkingArea;
          var mySize = Size;
          // Before layout, Size can be zero or negative, so the content's preferred size is used
          // instead; with no content there is nothing to measure.
          if (mySize.Width < 1 || mySize.Height < 1)
          {
            if (Content == null)
            {
              return;
            }
            var content_size = Content.GetPreferredSize();
            mySize.Width = (int)content_size.Width;
            mySize.Height = (int)content_size.Height;
          }
          // For example, a 1000-pixel-high working area caps a 1200-pixel form at 950, and Height
          // is changed as well.
          if (mySize.Height > workingArea.Height * 0.95)
          {
            mySize.Height = Height = (int)(workingArea.Height * 0.95); // don't stick to the edge
          }
          float x = Location.X;
          if (x < workingArea.Left)
          {
            x = workingArea.Left;
          }
          float y = Location.Y;
          if (y < workingArea.Top)
          {
            y = workingArea.Top;
          }
          // The Math.Max keeps the left edge visible when the form is wider than the area: Left 0,
          // Right 800, width 900 gives x = 0.
          if (mySize.Width > 0 && x + mySize.Width > workingArea.Right)
          {
            x = Math.Max(workingArea.Left, workingArea.Right - mySize.Width);
          }
          if (mySize.Height > 0 && y + mySize.Height > workingArea.Bottom)
          {
            y = Math.Max(workingArea.Top, workingArea.Bottom - mySize.Height);
          }
          // Location is assigned only when a coordinate actually changes, which avoids a needless
          // move.
          if ((int)x != Location.X || (int)y != Location.Y)
          {
            Location = new Point((int)x, (int)y);
          }
        }
      }
      catch (Exception)
      {
        // don't want to crash here when things get really messed up.
      }
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      ForceOnScreen();
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);

      if (CallForceOnScreenInLoadComplete)
      {
        ForceOnScreen();
      }
    }
  }
}
