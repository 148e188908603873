/*
 * Shows a borderless floating text box centred over a spot in a viewport, given either as a world
 * point or as a rectangle in client coordinates. It closes on Enter, Escape or loss of focus, with
 * ClosedWithEnter telling Enter apart. While loaded it follows its owner window, recomputing its
 * position whenever the owner moves or resizes.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI;

namespace Rhino.UI.Controls
{
  class DoubleClickTextBox : FloatingForm
  {
    /// <summary>
    /// The public constructors give one of _point and _rect its unset or empty value, so at most
    /// one branch of SetLocation applies.
    /// </summary>
    private readonly Rhino.Geometry.Point3d _point = Rhino.Geometry.Point3d.Unset;
    private readonly System.Drawing.RectangleF _rect = System.Drawing.RectangleF.Empty;
    private readonly TextBox _textBox;
    private readonly RhinoViewport _viewport;
    public string Text
    {
      get => _textBox.Text;
      set => _textBox.Text = value;
    }
    public bool ClosedWithEnter { get; set; }

    protected override void OnLoadComplete(System.EventArgs e)
    {
      base.OnLoadComplete(e);
      SetLocation();
      // Attached on load and removed on unload, so repositioning only happens while the form is
      // shown.
      Owner.LocationChanged += Owner_LocationChanged;
      Owner.SizeChanged += Owner_LocationChanged;
    }

    protected override void OnUnLoad(System.EventArgs e)
    {
      base.OnUnLoad(e);
      Owner.LocationChanged -= Owner_LocationChanged;
      Owner.SizeChanged -= Owner_LocationChanged;
    }

    protected override void OnLostFocus(System.EventArgs e)
    {
      base.OnLostFocus(e);
      Close();
    }

    private void Owner_LocationChanged(object sender, System.EventArgs e)
    {
      SetLocation();
    }

    private void SetLocation()
    {
      if (_point.IsValid)
      {
        // The world point is projected to viewport client coordinates, then to screen; on macOS
        // the result is divided by the logical pixel size.
        var p = (_viewport.ClientToScreen(_viewport.WorldToClient(_point))).ToEtoScreen(Screen);
        if (HostUtils.RunningOnOSX)
          p /= Screen.LogicalPixelSize;
        // Subtracting half the form size centres the form on the point.
        var f = p - (Size / 2);
        Location = (Eto.Drawing.Point)f;
      }
      if (!_rect.IsEmpty)
      {
        var point2d = new Point2d(_rect.Left + (_rect.Width*.5), _rect.Top + (_rect.Height*.5));
        var logicalPixelSize = Screen.LogicalPixelSize;
        // The rectangle centre is scaled by the logical pixel size before conversion; a 100 x 40
        // rect at (10, 20) has centre (60, 40), which becomes (120, 80) at a pixel size of 2.
        point2d.X *= logicalPixelSize;
        point2d.Y *= logicalPixelSize;
        var p = (_viewport.ClientToScreen(point2d)).ToEtoScreen(Screen);
        if (HostUtils.RunningOnOSX)
          p /= Screen.LogicalPixelSize;
        var f = p - (Size / 2);
        Location = (Eto.Drawing.Point)f;
      }
    }

    private DoubleClickTextBox(Window owner, RhinoViewport activeViewport, Point3d point, System.Drawing.RectangleF rect)
    {
      _viewport = activeViewport;
      _point = point;
      _rect = rect;
      Owner = owner;
      Resizable = false;
      Maximizable = false;
      Minimizable = false;
      ShowInTaskbar = false;
      Padding = 0;
      this.WindowStyle = Eto.Forms.WindowStyle.None;
      _textBox = new TextBox {TextAlignment = TextAlignment.Center, Width = 100};
      Content = _textBox;
      _textBox.Focus();
      _textBox.KeyDown += (s, e) =>
      {
        if (e.Key == Keys.Enter)
        {
          // Set before closing so callers can tell Enter from Escape or focus loss.
          ClosedWithEnter = true;
        }
        if (e.Key == Keys.Enter || e.Key == Keys.Escape)
          Close();
      };
      // On Windows a box placed at a point is sized to its content's preferred size.
      if (HostUtils.RunningOnWindows && point.IsValid)
        Size = (Eto.Drawing.Size)Content.GetPreferredSize();
      if (!_rect.IsEmpty)
      {
        var rectWidth = (int)_rect.Width;
        var rectHeight = (int)_rect.Height;
        _textBox.Width = rectWidth;
        // The rectangle wins in each direction where it is larger: if the preferred size comes out
        // as 120 x 23 for a 120 x 40 rectangle, the form ends up 120 x 40.
        Size = (Eto.Drawing.Size)Content.GetPreferredSize();
        if (rectWidth > Size.Width)
          Size = new Eto.Drawing.Size(rectWidth, Size.Height);
        if (rectHeight > Size.Height)
          Size = new Eto.Drawing.Size(Size.Width, rectHeight);
      }
    }

    public DoubleClickTextBox(Window owner, RhinoViewport activeViewport, Point3d point)
      : this(owner, activeViewport, point, System.Drawing.RectangleF.Empty)
    {
    }

    public DoubleClickTextBox(Window owner, RhinoViewport activeViewport, System.Drawing.RectangleF rect)
      : this(owner, activeViewport, Rhino.Geometry.Point3d.Unset, rect)
    {
    }
  }
}
