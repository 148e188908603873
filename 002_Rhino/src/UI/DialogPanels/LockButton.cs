using Rhino.UI.Controls;
using Rhino.Resources;
using System;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// Lock button is a toggle button with a custom lock image.
  /// </summary>
  public sealed class LockButton : ImageButton
  {
    private bool m_unlocked;

    /// <summary>
    /// Small closed lock icon
    /// </summary>
    private readonly Image m_img_locked = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_LockSmallClosedSvg, new Size(16, 16));

    /// <summary>
    /// Small open lock icon
    /// </summary>
    private readonly Image m_img_unlocked = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_LockSmallOpenSvg, new Size(16, 16));

    /// <summary>
    /// Constructor.
    /// </summary>
    public LockButton()
    {
      m_unlocked = false;
      Image = m_img_locked;

      // Each click flips the state, which swaps the icon and raises UnlockedChanged.
      Click += ((_, _) => Unlocked = !Unlocked);
    }

    /// <summary>
    /// Sets whether this lock is locked or not.
    /// </summary>
    public bool Unlocked
    {
      get { return m_unlocked; }
      set
      {
        // Assigning the current value does nothing and raises no event, which keeps two-way
        // bindings from looping.
        if (m_unlocked == value) return;

        m_unlocked = value;
        Image = m_unlocked ? m_img_unlocked : m_img_locked;
        // Raised after the image changes so listeners see the control already updated.
        UnlockedChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Returns a bindable binding.
    /// </summary>
    public BindableBinding<LockButton,bool> UnlockedBinding
    {
      get
      {
        // A new binding each time, wired to UnlockedChanged so bound values follow clicks as well
        // as code.
        return new BindableBinding<LockButton, bool>(
          this,
          c => c.Unlocked,
          (c, v) => c.Unlocked = v,
          (c, h) => c.UnlockedChanged += h,
          (c, h) => c.UnlockedChanged -= h
        );
      }
    }

    /// <summary>
    /// Fires when the locked property is changed.
    /// </summary>
    public event System.EventHandler<EventArgs> UnlockedChanged;
  }
}
