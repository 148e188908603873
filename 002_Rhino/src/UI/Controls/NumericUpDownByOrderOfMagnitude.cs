using System;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Numeric stepper whose increment is the order of magnitude of its base value: a base of 250
  /// steps by 100, a base of 0.03 by 0.01. A base of 0 steps by 1.
  /// </summary>
  internal class NumericUpDownByOrderOfMagnitude : NumericStepper
  {
    public void SetBaseValue(double baseValue)
    {
      Value = baseValue;
      Increment = baseValue == 0 ? 1.0 : Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(baseValue))));
    }
  }
}
