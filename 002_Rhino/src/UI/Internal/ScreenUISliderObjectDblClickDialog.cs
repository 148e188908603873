/*
 * Shows a small borderless numeric stepper centered on a screen point for typing a slider value.
 * Enter closes it with Success and Escape with Cancel, after which the caller reads Value.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;

namespace Rhino.UI.Internal
{
  internal class ScreenUISliderObjectDblClickDialog : Dialog<Result>
  {
    public ScreenUISliderObjectDblClickDialog(double value, double min, double max, System.Drawing.Point point)
    {
      Title = string.Empty;
      Padding = Padding.Empty;
      Resizable = false;
      ShowInTaskbar = false;
      WindowStyle = WindowStyle.None;
      Maximizable = false;
      Minimizable = false;
      Size = new Size(65, 30);

      _numericStepper = new NumericStepper
      {
        Value = value,
        MinValue = min,
        MaxValue = max,
        Increment = 0.1,
        DecimalPlaces = 1,
        Width = 65
      };

      Content = new TableLayout
      {
        Spacing = new Size(4, 4),
        Rows =
        {
          _numericStepper
        }
      };

      // Centering runs on load, once Size is final. On Windows the point is first converted to Eto
      // screen coordinates. With p = (500, 300) and a size of 65×30, the integer halves 32 and 15
      // give Location (468, 285).
      LoadComplete += (sender, e) =>
      {
        var p = new Point(Rhino.Runtime.HostUtils.RunningOnWindows ? point.ToEtoScreen() : new PointF(point.X, point.Y));
        var size = Size;
        var offsetX = p.X - (size.Width / 2);
        var offsetY = p.Y - (size.Height / 2);
        Location = new Point(offsetX, offsetY);
      };

      _numericStepper.KeyDown += (sender, e) =>
      {
        if (e.Key == Keys.Enter)
        {
          Close(Result.Success);
          e.Handled = true;
        }
        else if (e.Key == Keys.Escape)
        {
          Close(Result.Cancel);
          e.Handled = true;
        }
      };
    }

    private readonly NumericStepper _numericStepper;

    /// <summary>
    /// Focus goes to the stepper so key presses reach its KeyDown handler.
    /// </summary>
    protected override void OnShown(System.EventArgs e)
    {
      base.OnShown(e);
      _numericStepper.Focus();
    }

    public double Value
    {
      get { return _numericStepper.Value; }
    }
  }
}
