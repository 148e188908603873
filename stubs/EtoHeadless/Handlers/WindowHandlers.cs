// Stand-in for an Eto platform (no Eto platform package is served): windows. Showing one raises
// LoadComplete and Shown (Eto itself raises PreLoad and Load) and writes its title and control tree;
// a modal dialog then runs the queued work and returns, closing itself if its own code did not.
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;

namespace Eto.Headless.Handlers
{
  public class WindowHandler : ControlHandler
  {
    private bool shown;
    private bool closed;

    protected bool IsClosed => closed;

    public Point Location
    {
      get => Get<Point>("Location");
      set => Set("Location", value);
    }

    public Rectangle Bounds
    {
      get => new Rectangle(Location, Size);
      set
      {
        Location = value.Location;
        Size = value.Size;
      }
    }

    public Rectangle RestoreBounds => Bounds;

    public Screen Screen => Screen.PrimaryScreen;

    public void Close()
    {
      if (!shown || closed)
        return;
      var window = (Window)Widget;
      var callback = Callback as Window.ICallback;
      var args = new CancelEventArgs();
      callback?.OnClosing(window, args);
      if (args.Cancel)
        return;
      closed = true;
      SetValue("Visible", false, false);
      callback?.OnClosed(window, EventArgs.Empty);
    }

    /// <summary>Raises LoadComplete and Shown (on the window, then on its visible controls) and writes the window.</summary>
    protected void ShowWindow()
    {
      shown = true;
      closed = false;
      SetValue("Visible", true, false);
      var window = (Window)Widget;
      (Callback as Window.ICallback)?.OnLoadComplete(window, EventArgs.Empty);
      RaiseShown(window);
      ScreenWriter.Write(window);
    }

    private static void RaiseShown(Control control)
    {
      ((control as ICallbackSource)?.Callback as Control.ICallback)?.OnShown(control, EventArgs.Empty);
      if (control is Eto.Forms.Container container)
      {
        foreach (var child in container.VisualControls.ToList())
        {
          if (child != null && child.Visible)
            RaiseShown(child);
        }
      }
    }
  }

  public class FormHandler : WindowHandler
  {
    public void Show() => ShowWindow();
  }

  public class DialogHandler : WindowHandler
  {
    public void ShowModal()
    {
      var application = ApplicationHandler.Current;
      application?.Enter();
      try
      {
        ShowWindow();
        application?.Pump(() => IsClosed);
      }
      finally
      {
        application?.Exit();
      }
      // a modal dialog returns when it is closed: close it if its own code did not
      Close();
    }

    public Task ShowModalAsync()
    {
      ShowModal();
      return Task.FromResult(true);
    }
  }
}
