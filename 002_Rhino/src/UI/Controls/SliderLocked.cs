/*
 * Adds a lock to the slider: SetLock captures Value1 when locking and returns the previous lock
 * state, or false when the state already matches.
 */
using Eto.Forms;

namespace Rhino.UI.Controls
{
  class SliderLocked : Slider
  {
    double m_dLockedValue;
    bool m_bIsLocked;

    public SliderLocked(string setting, Control parent, bool showPercent = false) : base(setting, parent, showPercent){}
    public SliderLocked(Control parent, bool showPercent) : base (parent, showPercent){}
    public bool IsLocked => m_bIsLocked;

    public double LockedValue => m_dLockedValue;
    public bool SetLock(bool bLock)
    {
      if (m_bIsLocked != bLock)
      {
        bool bIsLocked = m_bIsLocked;
        // Without a Value1 the lock state is left as it is; unlocking keeps the last LockedValue.
        if (base.Value1.HasValue)
        {
          m_bIsLocked = bLock;
          if (bLock)
          {
            m_dLockedValue = base.Value1.Value;
          }
        }
        return bIsLocked;
      }
      return false;
    }
  }
}
