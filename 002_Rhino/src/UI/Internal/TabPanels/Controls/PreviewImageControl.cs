/*
 * A clickable square that draws a preview icon over a light or dark background, framed by a
 * one-pixel border whose colour changes while the pointer is over it. The DarkMode setter changes
 * the background colour and the tooltip together. The Image and hover setters repaint only once
 * the control is loaded. Releasing the primary button raises Click, and other buttons are left
 * unhandled.
 */
using System;
using System.Runtime.CompilerServices;

using Eto.Drawing;
using Eto.Forms;

using Rhino.Runtime;
using Rhino.UI.Controls;

using CdkThemeSettings = Rhino.UI.ThemeSettings;
using CdkPreviewImage = Rhino.UI.Internal.TabPanels.PreviewImage;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class PreviewImageControl : Drawable
  {
    private Icon _image;
    private bool _mouseOver;
    /// <summary>
    /// Starts in dark mode only on macOS running in dark mode; elsewhere it starts light until
    /// DarkMode is set.
    /// </summary>
    private bool _darkMode = HostUtils.RunningOnOSX && HostUtils.RunningInDarkMode;

    public PreviewImageControl(int size)
    {
      // Two extra pixels per axis leave room for the frame drawn in OnPaint; for example, size 32
      // gives a 34x34 control.
      Size = new Size(size + 2, size + 2);
      BackgroundColor = PreviewBackgroundColor;
      SetToolTip();
    }

    private void SetToolTip()
    {
      ToolTip = DarkMode
        ? Localization.LocalizeString("Dark preview image", this, 1853)
        : Localization.LocalizeString("Light preview image", this, 1854);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (Image != null)
      {
        e.Graphics.DrawImage(Image, 2, 1);
      }

      // The frame is drawn after the image so it stays on top; Width - 1 and Height - 1 keep its
      // right and bottom edges inside the control.
      e.Graphics.DrawRectangle(
        MouseOver ? CdkThemeSettings.Content.Button.EnabledHover.Background : CdkThemeSettings.Content.Button.Enabled.Border,
        0, 0, Width - 1f, Height - 1f);
    }

    /// <summary>
    /// When true, replacing Image disposes the previous icon at once, so no caller may keep using
    /// it.
    /// </summary>
    public bool ShouldDisposeImage { get; set; }

    public bool DarkMode
    {
      get => _darkMode;
      set
      {
        // Assigning the current value does nothing, so the background and tooltip are recomputed
        // only on a real change.
        if (value != _darkMode)
        {
          _darkMode = value;
          BackgroundColor = PreviewBackgroundColor;
          SetToolTip();
        }
      }
    }

    public Icon Image
    {
      get => _image;
      set
      {
        if (_image != value)
        {
          if (ShouldDisposeImage)
          {
            _image?.Dispose();
          }

          _image = value;
          if (Loaded)
          {
            Invalidate();
          }
        }
      }
    }

    /// <summary>
    /// Looked up again on every read, using the current DarkMode.
    /// </summary>
    private Color PreviewBackgroundColor => DefaultColors.GetDefaultColor("Content.Background", DarkMode).Value;

    private bool MouseOver
    {
      get => _mouseOver;
      set
      {
        if (_mouseOver != value)
        {
          _mouseOver = value;
          if (Loaded)
          {
            Invalidate();
          }
        }
      }
    }

    protected virtual void OnMouseClick(EventArgs e)
    {
      Click?.Invoke(this, e);
    }

    public event EventHandler Click;

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      e.Handled = true;
      MouseOver = true;
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      e.Handled = true;
      MouseOver = false;
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (e.Buttons == MouseButtons.Primary)
      {
        e.Handled = true;
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      // Click fires on release rather than press, and the release position is not checked.
      if (e.Buttons == MouseButtons.Primary)
      {
        e.Handled = true;
        OnMouseClick(e);
      }
    }
  }
}
