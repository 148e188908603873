using System;
using System.ComponentModel;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Platform specific implementation of a Status pop-up (Mac).
  /// </summary>
  class MacStatusText : BorderlessPopUpForm
  {
    private StaticAlignedLabel _label;
    private PointF _popUpLocation;
    private uint _docRuntimeSerialNumber;
    private Eto.Forms.UITimer CloseTimer { get; }
    int _finalHeight = -1;

    /// <summary>
    /// Creates a new mac status line pop-up
    /// </summary>
    public MacStatusText() : base(false)
    {
      CloseTimer = new UITimer { Interval = 10 };
      CloseTimer.Elapsed += (s, e) =>
      {
        CloseTimer.Stop();
        CloseStatusForm();
      };

      CanFocus = false;
      ShowActivated = false;
      _label = new StaticAlignedLabel
      {
        TextColor = ThemeSettings.Content.Text.Enabled,
        Wrap = WrapMode.None,
        TextAlignment = TextAlignment.Center,
        VerticalAlignment = VerticalAlignment.Top
      };

      var textPanel = new Panel
      {
        Padding = 4,
        BackgroundColor = ThemeSettings.Content.Background,
        Content = _label
      };

      var frame = new Panel
      {
        Padding = 1,
        BackgroundColor = TabPanelColors.EdgeColor,
        Content = textPanel
      };
      frame.MouseDown += (s, e) =>
      {
        CloseStatusForm();
      };

      Content = frame;
    }
    /// <summary>
    /// Sets the text and document from the StatusBar
    /// </summary>
    /// <param name="document"></param>
    /// <param name="text"></param>
    public void SetText(RhinoDoc document, string text)
    {
      // Hooks are removed before the serial number changes, so the old document's main window is
      // unhooked.
      SetFrameHooks(false);
      // Only the document's serial number is kept, with 0 when there is no document, and the
      // document is looked up again when hooks are set.
      _docRuntimeSerialNumber = (document ?? RhinoDoc.ActiveDoc)?.RuntimeSerialNumber ?? 0;
      _label.Text = text;
    }


    /// <summary>
    /// Pops up the text. Can not use Show() because The size of the text does not actually 
    /// get calculated until the Show() call is already finished. Popping up at the end of the 
    /// cycle will work
    /// </summary>
    /// <param name="doc"></param>
    public void PopUp(RhinoDoc doc)
    {
      // It is strange that this pop-up still functions when calling
      // Show() and allowing the location to be compute internally during Show(). 
      // There is something strange about the calculation of the popup window at the time of the Show.
      // This is not an issue on Windows. If you were to fix StatusBar pop-up, it should 
      // only pop up after the text is known and the frame is sized correctly.
      _finalHeight = (int)Content.GetPreferredSize().Height;
      // An empty or unmeasured label gives no height, so nothing is shown.
      if (_finalHeight < 1)
        return;
      Height = _finalHeight;
      _popUpLocation = Location;
      // The pop-up is moved up by its own height so its bottom edge sits at the requested
      // location, e.g. Y 800 and height 22 put the top at 778.
      Location = new Point(Location.X, Location.Y - _finalHeight);
      this.Show(doc);
    }

    RhinoDoc Document => RhinoDoc.FromRuntimeSerialNumber(_docRuntimeSerialNumber);

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);

      SetFrameHooks(true);
    }

    /// <summary>
    /// Closing is always cancelled and the form is only hidden, so the same instance can pop up
    /// again after SetText.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
      base.OnClosing(e);
      SetFrameHooks(false);
      CloseTimer.Stop();
      e.Cancel = true;
      Visible = false;
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);

      SetFrameHooks(false);
    }

    void SetFrameHooks(bool set)
    {
      // Resize hooks exist only while the document is still open and has a main window.
      var doc = Document;
      if (doc!=null)
      {
        var mainWindow = RhinoEtoApp.MainWindowForDocument(doc);
        if (mainWindow != null)
        {
          // Removing before adding keeps handlers from stacking when hooks are set more than once.
          mainWindow.SizeChanged -= FrameSizeChanged;
          if (set)
            mainWindow.SizeChanged += FrameSizeChanged;
        }
      }

      Display.RhinoView.BeginMouseDown -= OnMouseDown;
      RhinoApp.EscapeKeyPressed -= OnEscapeKeyPressed;
      if (set)
      {
        // Closing on a view mouse-down depends on an advanced setting; Escape always closes the
        // pop-up.
        if (Rhino.Runtime.AdvancedSettings.HideMacStatusBarPopUpTextOnMouseDown)
          Rhino.Display.RhinoView.BeginMouseDown += OnMouseDown;
        
        Rhino.RhinoApp.EscapeKeyPressed += OnEscapeKeyPressed;
      }
    }

    void OnMouseDown(object sender, MouseCallbackEventArgs e)
    {
      CloseStatusForm();
    }

    void OnEscapeKeyPressed(object sender, EventArgs e)
    {
      CloseStatusForm();
    }

    public void CloseStatusForm()
    {
      // Close is called only for a loaded, visible form, so repeated close triggers do nothing.
      if (Loaded && Visible)
        Close();
    }

    void FrameSizeChanged(object sender, EventArgs e)
    {
      CloseStatusForm();
    }
  }
}
