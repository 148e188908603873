using System;
using System.Linq;
using Rhino.Runtime;
using Eto.Forms;
using Eto.Drawing;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Represents a check box for selecting/deslecting an option on a collapsible section.
  /// </summary>
  class SectionCheckBox
  {

    /// <summary>
    /// Handler type for the action to undertake when a section check box is checked/unchecked.
    /// </summary>
    public delegate void OnCheckboxCheckedHandler(object sender, EventArgs e);

    /// <summary>
    /// Event raised when a checkbox is checked/unchecked.
    /// </summary>
    public event OnCheckboxCheckedHandler OnCheckBoxChecked;

    /// <summary>
    /// Constructor.
    /// </summary>
    public SectionCheckBox(string caption, CheckBox cb)
    {
      // set the check box as an instance member.
      this.Caption = caption;
      // The caption is kept only for callers; the check box's own text is not changed here.
      this.CheckBox = cb;
      // Three states are enabled on purpose; the handler below turns the undetermined state back
      // into checked or unchecked, so listeners only ever see true or false.
      this.CheckBox.ThreeState = true;
      this.CheckBox.CheckedChanged += OnCheckedChanged;
    }

    /// <summary>
    /// The check box caption.
    /// </summary>
    public string Caption { get; private set; }

    /// <summary>
    /// The check box itself.
    /// </summary>
    public CheckBox CheckBox { get; private set; }

    private void OnCheckedChanged(object sender, EventArgs e)
    {
      // Setting Checked here raises CheckedChanged again, and that second pass reports the
      // resolved value to listeners.
      if (!this.CheckBox.Checked.HasValue)
      {
        // it happens that the checkbox receives the third (undetermined) state.
        // we toggle it off to the 'checked' or 'unchecked' state in this case.
        if (HostUtils.RunningOnWindows)
          this.CheckBox.Checked = false;
        else
          this.CheckBox.Checked = true;
      }
      else
      {
        // for 'checked' or 'unchecked' states, fire the associated action (callback).
        OnCheckBoxChecked?.Invoke(this, e);
      }
    }

    /// <summary>
    /// Unregister the changed event to prevent the checkbox from firing the associated 
    /// event when the checkbox is checked/unchecked (e.g., to enable/disable siblings).
    /// This is typically the case when the section is being constructed.
    /// </summary>
    public void UnRegister()
    {
      // Removing a handler that is not attached does nothing, but Register adds it again each
      // time, so calls must be paired to avoid double notifications.
      this.CheckBox.CheckedChanged -= OnCheckedChanged;
    }

    /// <summary>
    /// Register the changed event to when the checkbox is checked/unchecked.
    /// This is typically done after the section has been constructed: at this point 
    /// we do not need to prevent the checkbox from firing the associated event.
    /// </summary>
    public void Register()
    {
      this.CheckBox.CheckedChanged += OnCheckedChanged;
    }
  }
}
