using Eto.Forms;
using Eto.Drawing;
using Rhino.UI.Controls;

namespace Rhino.UI.Forms
{
  internal class NumberBoxDialog : BaseDialog
  {
    private readonly NumericStepper numberBox;

    public double Value
    {
      get { return numberBox.Value; }
      set
      {
        // NaN or infinite values are stored as 0, so the stepper never holds an invalid number.
        numberBox.Value = RhinoMath.IsValidDouble(value)
          ? value
          : 0;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NumberBoxDialog" /> class.
    /// </summary>
    /// <param name="title">The title of the dialog.</param>
    /// <param name="message">The message at the top of the dialog.</param>
    /// <param name="minimum">The minimum value that the user is allowed to put into the <see cref="NumericStepper" />.</param>
    /// <param name="maximum">The maximum value that the user is allowed to put into the <see cref="NumericStepper" />.</param>
    public NumberBoxDialog(string title, string message, double minimum, double maximum)
    {
      // An invalid bound removes that limit. For example, a NaN minimum lets any finite value down
      // to double.MinValue.
      if (!RhinoMath.IsValidDouble(minimum))
      {
        minimum = double.MinValue;
      }

      if (!RhinoMath.IsValidDouble(maximum))
      {
        maximum = double.MaxValue;
      }

      Title = string.IsNullOrWhiteSpace(title)
        ? Localization.LocalizeString("NumberBox", 50)
        : title;
      Message = message ?? Localization.LocalizeString("Select value", 51);
      MinimumSize = new Size(200, 0);

      // Up to 15 decimal places are shown, so values near double precision are not rounded to
      // fewer digits.
      numberBox = new NumericStepper { MinValue = minimum, MaxValue = maximum, MaximumDecimalPlaces = 15 };

      Content = new TableLayout
      {
        Rows = { numberBox, null }
      };
    }
  }
}
