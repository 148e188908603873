/*
 * Bit flags that pick when parsed unit input updates the value; Always sets all 32 bits of the
 * uint.
 */
using System;

namespace Rhino.UI.Controls
{
  [Flags]
  public enum NumericUpDownWithUnitParsingUpdateMode : uint
  {
    OnValueChange         = 0x00000001,
    OnEnterOrLoseFocus    = 0x00000002,
    WhenDoneChanging      = 0x00000008,
    Always                = 0xFFFFFFFF,
  }
}
