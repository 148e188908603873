/*
 * Adds a lock to the unit-parsing numeric box: locking stores the current Value as LockedValue,
 * unlocking resets it to 0, and no change is made while alternate text is visible.
 */
using Eto.Forms;
using Rhino.Geometry;
using Rhino.UI;

namespace Rhino.UI.Controls
{
  class NumericUpDownWithUnitParsingLocked : NumericUpDownWithUnitParsing
  {
    double m_dLockedValue;
    bool m_bIsLocked;
    public bool IsLocked => m_bIsLocked;

    public double LockedValue => m_dLockedValue;
    public bool SetLock(bool bLock)
    {
      if (m_bIsLocked == bLock)
        return false;
      bool bIsLocked = m_bIsLocked;
      if (!IsAlternateTextVisible)
      {
        m_bIsLocked = bLock;
        if (bLock)
          m_dLockedValue = Value;
        else
          m_dLockedValue = 0;
      }
      // Returns the lock state from before the call, so locking an unlocked box returns false, and
      // a call that matches the current state also returns false.
      return bIsLocked;
    }

    public NumericUpDownWithUnitParsingLocked():base(true)
    {
    }
  }
}
