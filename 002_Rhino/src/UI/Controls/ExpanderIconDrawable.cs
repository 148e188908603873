using Eto.Drawing;
using Eto.Forms;
using System;

namespace Rhino.UI.Controls
{
  class ExpanderIconDrawable : Drawable
  {
    bool m_hot;
    bool m_expanded = true;
    //set explicit size - default size 96x96 ganged mode leads to fractionals, which amplify rounding errors
    static readonly Lazy<Size> ExpanderSize = new Lazy<Size>(GetExpanderSize);

    public ExpanderIconDrawable()
    {
      Size = ExpanderSize.Value;
      CanFocus = false;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Subscribed on load and removed on unload so a static event does not keep unloaded icons
      // alive.
      Rhino.RhinoApp.AppSettingsChanged += OnAppSettingsChanged;
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      Rhino.RhinoApp.AppSettingsChanged -= OnAppSettingsChanged;
    }

    private void OnAppSettingsChanged(object sender, EventArgs e)
    {
      Invalidate();
    }

    private static Size GetExpanderSize()
    {
      // Height needs to be odd to be pixel perfect. I don't know why, but if it is
      // not, we were being drawn half a pixel too low.
      int width = 9;
      int height = 9;

      return new Size(width, height);
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      Hot = true;
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      Hot = false;
    }

    public bool Expanded
    {
      get { return m_expanded; }
      set
      {
        // Only raises the event on a real change, which breaks the icon/header feedback loop.
        if (SetProperty(value, ref m_expanded))
          ExpandedChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public event EventHandler<EventArgs> ExpandedChanged;

    public bool Hot
    {
      get { return m_hot; }
      set { SetProperty(value, ref m_hot); }
    }

    bool SetProperty<T>(T value, ref T member)
    {
      // Object.Equals avoids boxing issues for the generic bool comparison and skips redundant
      // repaints.
      if (Object.Equals(value, member))
        return false;

      member = value;
      Invalidate();

      return true;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      // Aligned makes it look a little better
      e.Graphics.PixelOffsetMode = PixelOffsetMode.Aligned;

      // To make it look sharper at 9x9 we use two straight lines instead
      // of an arrow
      var path = new GraphicsPath();
      // Parameterize aspect ratio.
      const double ASPECT_RATIO = (13.0 / 2.0) / 9.0;
      // Height is 9 * (6.5 / 9) = 6.5, giving a 3.25 x 6.5 chevron inside the 9x9 box.
      var path_size = new SizeF(3.25f, (float)(9 * ASPECT_RATIO));

      path.AddLines(new[]
      {
          new PointF(0.0f, 0.0f),   // top left
	        new PointF(path_size.Width, path_size.Height/2 ), // middle - right
          new PointF(0.0f, path_size.Height) //bottom left
      });

      // Centres the chevron: offset (9-3.25)/2 = 2.875 and (9-6.5)/2 = 1.25, truncated to (2, 1).
      var translation = Point.Truncate(new PointF((SizeF)Size - path_size) / 2);

      // Draw Collapser icon
      Color color;
      if (Hot)
        color = ThemeSettings.Content.HighlightHover;
      else if (Expanded)
        color = ThemeSettings.Content.Text.Enabled;
      else
      {
        // dimmed when not highlighted + disabled
        color = ThemeSettings.Content.Text.Enabled;
        color.A = 0.5f;
      }

      // Translation must come before the rotation so the chevron rotates about its own centre, not
      // the control origin.
      e.Graphics.TranslateTransform(translation);

      // Rotate icon when expanded
      if (Expanded)
        e.Graphics.MultiplyTransform(Matrix.FromRotationAt(90, new PointF(path_size / 2)));

      var pen = new Pen(color, 1.5f)
      {
        LineCap = PenLineCap.Round,
        LineJoin = PenLineJoin.Round
      };

      e.Graphics.DrawPath(pen, path);
    }
  }
}
