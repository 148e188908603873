/*
 * Shows a grid of hatch patterns in one of two windows that both host a HatchGridPopupBody: a
 * resizable command dialog, or a borderless drop-down popup opened under an anchor control. Both
 * pass on the body's selection and import events and respond to its AcceptRequested event. The
 * popup is kept as one static instance, so a second TogglePopUp call closes it instead of opening
 * another. Its Closed handler raises Cancelled unless IsAccepted was set, clears the instance and
 * returns focus to the main window.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.UI.ViewModels;
using DrawingPoint = Eto.Drawing.Point;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.DialogPanels
{
  internal class HatchGridPopupDialog : CommandDialog
  {
    private readonly HatchGridPopupBody m_body;

    public bool ShowNoneButton { get; set; }

    public bool None => m_body.None;

    public HatchItem SelectedHatchItem => m_body.SelectedHatchItem;

    public List<HatchItem> SelectedHatchItems => m_body.SelectedHatchItems;

    public event EventHandler<HatchItem> OnHatchItemSelected
    {
      add => m_body.OnHatchItemSelected += value;
      remove => m_body.OnHatchItemSelected -= value;
    }

    public event EventHandler OnHatchesImported
    {
      add => m_body.OnHatchesImported += value;
      remove => m_body.OnHatchesImported -= value;
    }

    public HatchGridPopupDialog(
      HatchItem selectedHatchItem,
      Rhino.RhinoDoc document,
      bool showNoneButton,
      bool allowMultiSelection)
    {
      HelpURL = "user_interface/selecthatchpattern.htm";
      Title = Localization.LocalizeString("Add Hatch Pattern To File", 4299);
      Padding = 10;
      Resizable = true;
      Size = new Size(515, 500);
      ShowNoneButton = showNoneButton;

      m_body = new HatchGridPopupBody(
        selectedHatchItem,
        document,
        showNoneButton,
        false,
        true,
        allowMultiSelection);
      // The minimum width is the body's own minimum plus horizontal padding, never below 180. With
      // a content width of 150 and Padding 10 (20 horizontal), this gives max(180, 170) = 180.
      MinimumSize = new Size(
        Math.Max(180, m_body.MinimumContentWidth + Padding.Horizontal),
        300);

      // When the body asks to accept, the dialog clicks its default button if it has one, so it
      // finishes through its normal button path; otherwise it just closes.
      m_body.AcceptRequested += (_, __) =>
      {
        if (DefaultButton != null)
        {
          DefaultButton.PerformClick();
        }
        else
        {
          Close();
        }
      };
    }

    protected override void OnPreLoad(EventArgs e)
    {
      Content = m_body;
      // The None button area is taken from the body only when the caller asked for it and the body
      // created one. It is assigned together with Content before the base call.
      if (ShowNoneButton && m_body.NoneButtonHost != null)
      {
        ButtonOptions = m_body.NoneButtonHost;
      }
      base.OnPreLoad(e);
    }
  }

  class HatchGridPopupBorderless : BorderlessPopUpForm
  {
    /// <summary>
    /// Shared across instances: each constructor writes it, and ShowAtScreenPoint reads it right
    /// after construction to set the shown height.
    /// </summary>
    static int m_default_popup_height = 300;

    // Keep a single instance so we can toggle-close on second hit (and after picking)
    static HatchGridPopupBorderless m_popup_form;
    private readonly HatchGridPopupBody m_body;
    /// <summary>
    /// Set on accept or by CloseWithoutCancel; the Closed handler raises Cancelled only while this
    /// is false.
    /// </summary>
    private bool m_accepted;

    private static Control m_anchor_control;
    private static Window m_owner_window;

    public bool IsAccepted
    {
      get { return m_accepted; }
      set { m_accepted = value; }
    }

    /// <summary>
    /// Is raised when the user accepts an item
    /// </summary>
    public static event EventHandler<HatchItem> Accepted;

    /// <summary>
    /// Is raised when the user closed this form without accepting
    /// </summary>
    public static event EventHandler Cancelled;

    public bool None => m_body.None;

    public HatchItem SelectedHatchItem => m_body.SelectedHatchItem;

    public event EventHandler<HatchItem> OnHatchItemSelected
    {
      add { m_body.OnHatchItemSelected += value; }
      remove { m_body.OnHatchItemSelected -= value; }
    }

    public event EventHandler OnHatchesImported
    {
      add { m_body.OnHatchesImported += value; }
      remove { m_body.OnHatchesImported -= value; }
    }

    /// <summary>
    /// Closes the popup without it counting as a cancel, because the Closed handler checks
    /// IsAccepted.
    /// </summary>
    internal void CloseWithoutCancel()
    {
      m_accepted = true;
      Close();
    }

    public HatchGridPopupBorderless(HatchItem selectedHatchItem, Rhino.RhinoDoc document, bool showNoneButton) : base(false)
    {
      this.UseRhinoStyle();
      this.Style = Panels.EtoPanelStyleName;

      // Counts only patterns that are not deleted and not references. More than 16 picks the
      // taller 500 pixel popup; otherwise 300 is set again, since the static value would still
      // hold the previous instance's choice.
      int totalPatternCount = document.HatchPatterns.Count(c => !c.IsDeleted && !c.IsReference);
      if (totalPatternCount > 16)
      {
        m_default_popup_height = 500;
      }
      else
      {
        m_default_popup_height = 300;
      }
      this.Padding = new Padding(1, 2, 1, 1);
      BackgroundColor = ThemeSettings.Frame.Edge;
      Resizable = true;

      AutoClose = true; // close if we focus another Rhino or other app focus is changed

      // optional immediate-close on Escape key
      this.KeyDown += OnEscClose;

      this.Shown += (_, _) => Focus();

      m_body = new HatchGridPopupBody(
        selectedHatchItem,
        document,
        showNoneButton,
        true,
        false,
        false);

      Size = new Size(515,
        m_default_popup_height);
      MinimumSize = new Size(
        Math.Max(180, m_body.MinimumContentWidth + Padding.Horizontal),
        300);

      // Escape is watched on both the form and the body, so it closes the popup whichever of them
      // receives the key.
      m_body.KeyDown += OnEscClose;
      // Marks the popup as accepted before raising the static Accepted event and closing, so the
      // Closed handler does not also raise Cancelled.
      m_body.AcceptRequested += (_, __) =>
      {
        m_accepted = true;
        var item = m_body.SelectedHatchItem;
        Accepted?.Invoke(this, item);
        Close();
      };
      this.Content = m_body;
    }

    public static void TogglePopUp(
      Rhino.RhinoDoc doc,
      HatchItem selectedItem,
      Control anchorControl,
      bool showNoneButton)
    {
      if (anchorControl == null || anchorControl.IsDisposed)
      {
        return;
      }

      m_anchor_control = anchorControl;
      m_owner_window = anchorControl.ParentWindow ?? RhinoEtoApp.MainWindow;

      // With no popup open, this opens one at the anchor's bottom-left corner in screen
      // coordinates, at least 180 wide. With one open, the same call closes it, which makes it a
      // toggle.
      if (m_popup_form == null)
      {
        // Position: just under the button, left aligned.
        var p = anchorControl.PointToScreen(new DrawingPoint(0, anchorControl.Height));
        int width = Math.Max(anchorControl.Width, 180);
        ShowAtScreenPoint(doc, selectedItem, new PointF(p.X, p.Y), width, showNoneButton);
      }
      else
      {
        // The field is cleared inside the invoked action, so the next call opens a fresh popup.
        Application.Instance.Invoke(() =>
        {
          m_popup_form.Close();
          m_popup_form = null;
          Rhino.RhinoApp.SetFocusToMainWindow(doc);
        });
      }
    }

    public static void TogglePopUp(
      Rhino.RhinoDoc doc,
      HatchItem selectedItem,
      Control anchorControl,
      Size _,
      bool showNoneButton)
    {
      TogglePopUp(doc, selectedItem, anchorControl, showNoneButton);
    }

    private static void ShowAtScreenPoint(
      Rhino.RhinoDoc doc,
      HatchItem selectedItem,
      PointF screenPoint,
      int targetWidth,
      bool showNoneButton)
    {
      if (m_popup_form != null)
      {
        Application.Instance.Invoke(() =>
        {
          m_popup_form.Close();
          m_popup_form = null;
          Rhino.RhinoApp.SetFocusToMainWindow(doc);
        });
        return;
      }

      int x = Convert.ToInt32(Math.Round(screenPoint.X));
      int y = Convert.ToInt32(Math.Round(screenPoint.Y));

      var screen = Screen.FromPoint(new DrawingPoint(x, y)) ?? Screen.PrimaryScreen;
      var wa = screen?.WorkingArea ?? new RectangleF(0, 0, 536870911, 536870911);

      var owner = m_owner_window ?? RhinoEtoApp.MainWindow;

      m_popup_form = new HatchGridPopupBorderless(selectedItem, doc, showNoneButton);

      // The width is the largest of the requested width, 180 and the popup's MinimumSize width.
      int finalW = Math.Max(Math.Max(targetWidth, 180), m_popup_form.MinimumSize.Width);

      int finalH = m_default_popup_height;

      // Clamp to screen
      if (x + finalW > wa.Right)
      {
        // Moves the popup left so its right edge stays inside the working area, without passing
        // the left edge. With wa.Right 1920, x 1800 and width 515, 2315 exceeds 1920, so x becomes
        // max(wa.Left, 1405) = 1405.
        x = (int)Math.Max(wa.Left, wa.Right - finalW);
      }

      if (y + finalH > wa.Bottom)
      {
        y = (int)Math.Max(wa.Top, wa.Bottom - finalH);
      }

      m_popup_form.Size = new Size(finalW, finalH);
      m_popup_form.Location = new DrawingPoint(x, y);
      m_popup_form.ShowActivated = true;
      m_popup_form.Topmost = true;
      m_popup_form.Owner = owner;

      m_popup_form.Show(doc);

      // Any close without accepting, whether by Escape, AutoClose or toggling, raises Cancelled
      // with a null sender. Clearing the singleton lets TogglePopUp open a new popup next time.
      m_popup_form.Closed += (s, _) =>
      {
        var popup = s as HatchGridPopupBorderless;
        if (popup is not { IsAccepted: true })
        {
          Cancelled?.Invoke(null, EventArgs.Empty);
        }
        m_popup_form = null;
        Rhino.RhinoApp.SetFocusToMainWindow(doc);
      };

      m_popup_form.Show(doc);
    }

    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
      if (m_anchor_control != null)
      {
        m_anchor_control.Focus();
      }
    }

    /// <summary>
    /// Escape closes without accepting, so the popup reports Cancelled; setting Handled marks the
    /// key as consumed.
    /// </summary>
    private void OnEscClose(object sender, KeyEventArgs e)
    {
      if (e.Key == Keys.Escape)
      {
        e.Handled = true;
        Close();
      }
    }
  }
}
