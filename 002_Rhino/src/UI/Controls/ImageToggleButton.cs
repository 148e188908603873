using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels;

#pragma warning disable CA1416
#pragma warning disable CS0618 // Type or member is obsolete

namespace Rhino.UI.Controls
{

  /// <summary>
  /// Represents drawn custom control drawn for a wide variety of interactions and themes. New features provide the default icon to be a border and various hover/press states, rather than a smaller checkbox that also provides mouse-over state and theme checks for text color (etc).
  /// </summary>
  internal class ImageToggleButton : ImageButton
  {
    #region Events/Properties

    public event EventHandler<EventArgs> CheckedChanged;

    /// <summary>
    /// Called when the check button is checked and the <see cref="Checked"/> property has changed
    /// </summary>
    /// <param name="e">Event information</param>
    protected virtual void OnCheckedChanged(EventArgs e)
    {
      CheckedChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Gets or sets a value indicating whether this check box is checked.
    /// </summary>
    public bool? Checked
    {
      get { return _isChecked; }
      set
      {
        // Setting the same value raises no event and does not repaint.
        if (_isChecked != value)
        {
          _isChecked = value;
          // The button state treats only true as checked; null and false both draw unchecked.
          ButtonState.IsChecked = value == true;
          OnCheckedChanged(EventArgs.Empty);
          Invalidate();
        }
      }
    }

    [Obsolete("This property is no longer supported")]
    public Brush CheckedBrush { get; set; }

    [Obsolete("This property is no longer supported")]
    public Pen CheckedBorderPen { get; set; }
    bool? _isChecked;
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="ImageToggleButton"/> class.
    /// </summary>
    public ImageToggleButton()
    {
    }

    /// <inheritdoc />
    protected override void OnClick(EventArgs e)
    {
      // Toggles before raising Click, so Click handlers see the new state. An indeterminate (null)
      // value stays null and is never toggled.
      Checked = Checked == null ? null : !Checked;
      base.OnClick(e);
    }

    /// <summary>
    /// Creates a new binding to handle the <see cref="CheckedChanged"/> event
    /// </summary>
    public BindableBinding<ImageToggleButton, bool?> CheckedBinding
    {
      get
      {
        // A new binding is created on each get; it tracks CheckedChanged to follow the Checked
        // value.
        return new BindableBinding<ImageToggleButton, bool?>(
            this,
            c => c.Checked,
            (c, v) => c.Checked = v,
            (c, h) => c.CheckedChanged += h,
            (c, h) => c.CheckedChanged -= h
        );
      }
    }
  }
}
#pragma warning restore CA1416
#pragma warning restore CS0618 // Type or member is obsolete
