/*
 * Numeric field preset for block values: up to three decimals, full float range, distance display,
 * a localized "Varies" placeholder that clears once the value changes, and updates only when
 * editing finishes.
 */
using Rhino.UI.Controls;

namespace Rhino.UI.ObjectManager
{
  class BlockNumericUpDown:NumericUpDownWithUnitParsing
  {
    public BlockNumericUpDown() : base(true)
    {
      MaximumDecimalPlaces = 3;
      MinValue = float.MinValue;
      MaxValue = float.MaxValue;
      AlternateText = Localization.LocalizeString("Varies",2801);
      WantReturnInPanel = true;
      UseDistanceDisplayMode = true;
      HideAlternateTextWhenValueChanges = true;
      ValueUpdateMode = NumericUpDownWithUnitParsingUpdateMode.WhenDoneChanging;
    }
  }
}
