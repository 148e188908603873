/*
 * Base form for borderless pop-ups that keep themselves inside a screen's working area and close
 * when they lose focus. The constructor removes the border, resizing and the taskbar entry, and
 * can apply a platform menu-window style. ForceOnScreen runs on load complete and again when
 * shown. It caps the size by MaximumSize and by 95% of the working-area height, then moves the
 * window so it fits. TryGetWithinScreen does the same calculation but returns the size and
 * location instead of moving the form, though it may still shrink Width or Height.
 */
using System;
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  using Runtime = Rhino.Runtime;
  using Eto.Forms;

  internal class BorderlessPopUpForm : Form
  {
    protected BorderlessPopUpForm(bool menuWindowStyle = false)
    {
      if (menuWindowStyle)
      {
        Style = Runtime.HostUtils.RunningOnOSX ? "MacMenuWindow" : "WinMenuWindow";
      }

      Resizable = false;
      WindowStyle = WindowStyle.None;
      ShowInTaskbar = false;
      CanFocus = true;
      ShowActivated = true;
    }

    /// <summary>
    /// Set only in OnShown while visible, so losing focus before the form has appeared does not
    /// close it.
    /// </summary>
    private bool WasShown { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance should auto close when the
    /// palette has lost focus
    /// </summary>
    public bool AutoClose { get; set; } = true;

    protected override void OnLostFocus(EventArgs e)
    {
      base.OnLostFocus(e);
      if (AutoClose && WasShown)
      {
        // Closing is posted to run after the lost-focus handler returns, not inside it.
        Application.Instance.AsyncInvoke(() =>
        {
          Close();
        });
      }
    }

    protected bool TryGetWithinScreen(out Size suggestedSize, out Point suggestedLocation)
    {
      // Uses the screen under the form's location, then the form's own screen, then the primary
      // screen.
      var screen = Screen.FromPoint(Location)
        ?? Screen ?? Screen.PrimaryScreen;

      if (screen is null)
      {
        suggestedSize = Size.Empty;
        suggestedLocation = Point.Empty;

        return false;
      }
      else
      {
        return TryGetWithinScreen(screen, out suggestedSize, out suggestedLocation);
      }
    }

    /// <summary>
    /// Returns false when an exception occurs, when the size is unknown and there is no Content, or
    /// when the result has an empty size or location. This means a location of exactly (0,0) also
    /// returns false.
    /// </summary>
    protected bool TryGetWithinScreen(Screen screen, out Size suggestedSize, out Point suggestedLocation)
    {
      suggestedSize = Size.Empty;
      suggestedLocation = Point.Empty;

      try
      {
        var workingArea = screen.WorkingArea;

        suggestedSize = new Size(Size.Width, Size.Height);

        if (suggestedSize.Width < 1)
          suggestedSize.Width = ClientSize.Width;

        if (suggestedSize.Height < 1)
          suggestedSize.Height = ClientSize.Height;

        if (MaximumSize.Width > 0 && suggestedSize.Width > MaximumSize.Width)
        {
          suggestedSize.Width = Width = MaximumSize.Width;
        }

        if (MaximumSize.Height > 0 && suggestedSize.Height > MaximumSize.Height)
        {
          // When the height is capped, the width grows by 24.
          if (suggestedSize.Height > MaximumSize.Height && suggestedSize.Width > 0)
          {
            suggestedSize.Width = suggestedSize.Width + 24;
          }

          suggestedSize.Height = MaximumSize.Height;
        }

        if (suggestedSize.Width < 1 || suggestedSize.Height < 1)
        {
          if (Content is null)
          {
            return false;
          }

          var preferredSize = Content.GetPreferredSize();

          suggestedSize.Width = (int)preferredSize.Width;
          suggestedSize.Height = (int)preferredSize.Height;
        }

        // For example, a working area 1000 high caps the height at 950.
        if (suggestedSize.Height > workingArea.Height * 0.95)
        {
          suggestedSize.Height = Height = (int)(workingArea.Height * 0.95);
        }

        float x = Location.X;
        float y = Location.Y;

        if (x < workingArea.Left)
        {
          x = workingArea.Left;
        }

        if (y < workingArea.Top)
        {
          y = workingArea.Top;
        }

        if (suggestedSize.Width > 0 && x + suggestedSize.Width > workingArea.Right)
        {
          // For example, with a working area from 0 to 1920, a width of 300 and x = 1800, x
          // becomes 1620. Math.Max keeps the left edge visible when the window is wider than the
          // area.
          x = Math.Max(workingArea.Left, workingArea.Right - suggestedSize.Width);
        }

        if (suggestedSize.Height > 0 && y + suggestedSize.Height > workingArea.Bottom)
        {
          y = Math.Max(workingArea.Top, workingArea.Bottom - suggestedSize.Height);
        }

        suggestedLocation = new Point((int)x, (int)y);
      }
      catch (Exception)
      {
        return false;
      }

      return suggestedSize != Size.Empty && suggestedLocation != Point.Empty;
    }

    /// <summary>
    /// A value of -1 means no limit; each dimension applies only when it is above zero.
    /// </summary>
    internal Size MaximumSize { get; set; } = new Size(-1, -1);

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      if (Visible)
      {
        WasShown = true;

        if (CallForceOnScreenInLoadComplete)
        {
          ForceOnScreen();
        }

        if (ShowActivated)
        {
          Focus();
        }
      }
    }

    /// <summary>
    /// When true, ForceOnScreen runs both on load complete and on show.
    /// </summary>
    protected bool CallForceOnScreenInLoadComplete { get; set; } = true;

    protected void ForceOnScreen()
    {
      try
      {
        var screen = Screen.FromPoint(Location)
          ?? Screen ?? Screen.PrimaryScreen;

        if (screen is null)
        {
          return;
        }

        var workingArea = screen.WorkingArea;

        var size = Size;

        if (size.Width < 1)
          size.Width = ClientSize.Width;

        if (size.Height < 1)
          size.Height = ClientSize.Height;

        if (MaximumSize.Width > 0 && size.Width > MaximumSize.Width)
        {
          size.Width = Width = MaximumSize.Width;
        }

        if (MaximumSize.Height > 0 && size.Height > MaximumSize.Height)
        {
          if (size.Height > MaximumSize.Height && size.Width > 0)
          {
            size.Width = Width = size.Width + 24;
          }

          size.Height = Height = MaximumSize.Height;
        }

        if (size.Width < 1 || size.Height < 1)
        {
          if (Content is null)
          {
            return;
          }

          var preferredSize = Content.GetPreferredSize();

          size.Width = (int)preferredSize.Width;
          size.Height = (int)preferredSize.Height;
        }

        if (size.Height > workingArea.Height * 0.95)
        {
          size.Height = Height = (int)(workingArea.Height * 0.95);
        }

        float x = Location.X;
        float y = Location.Y;

        if (x < workingArea.Left)
        {
          x = workingArea.Left;
        }

        if (y < workingArea.Top)
        {
          y = workingArea.Top;
        }

        if (size.Width > 0 && x + size.Width > workingArea.Right)
        {
          x = Math.Max(workingArea.Left, workingArea.Right - size.Width);
        }

        if (size.Height > 0 && y + size.Height > workingArea.Bottom)
        {
          y = Math.Max(workingArea.Top, workingArea.Bottom - size.Height);
        }

        // Location is assigned only when the clamped position differs, to avoid a redundant move.
        if ((int)x != Location.X || (int)y != Location.Y)
        {
          Location = new Point((int)x, (int)y);
        }

      }
      catch (Exception)
      {
      }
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
