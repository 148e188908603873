/*
 * Shows a borderless, non-resizable window that holds a single numeric entry box with unit parsing
 * and no stepper, for editing one float value. Font, Value, PropertyChanged and alternate-text
 * visibility are passed through to that box. Once loading completes, the form listens for key-up
 * and value changes. Pressing Enter, losing focus or calling Terminate closes the window, and the
 * shared m_closing flag keeps Enter and focus loss from calling Close once closing has begun.
 */
using Eto.Drawing;
using Eto.Forms;
using System;

namespace Rhino.UI.Controls
{
  class CustomTextEditBox : Form
  {
    #region Members

    readonly TableLayout m_layout;
    readonly NumericUpDownWithUnitParsing m_text_box;
    /// <summary>
    /// Set by every path that starts closing. For example, Enter closes the window and the focus
    /// loss that follows then skips a second Close.
    /// </summary>
    bool m_closing;

    #endregion

    #region Properties

    /// <summary>
    /// Handlers attach directly to the inner box, so they receive that box's property changes.
    /// </summary>
    public new event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
    {
      add
      {
        m_text_box.PropertyChanged += value;
      }
      remove
      {
        m_text_box.PropertyChanged -= value;
      }
    }

    public new Font Font
    {
      set
      {
        m_text_box.Font = value;
      }
    }

    public float Value
    {
      set
      {
        // If the new value equals the current one, the box and its alternate text are left
        // untouched. Otherwise the value is replaced and the alternate text is hidden.
        if (!((double)value).Equals(m_text_box.Value))
        {
          m_text_box.Value = value;
          m_text_box.IsAlternateTextVisible = false;
        }

      }
      get
      {
        return (float)m_text_box.Value;
      }
    }

    public bool ShowAlternateText
    {
      get => m_text_box.IsAlternateTextVisible;
      set => m_text_box.IsAlternateTextVisible = value;
    }

    #endregion

    #region Constructor
    public CustomTextEditBox(float value, int decimals, int increment_int, string suffix = "")
    {
      m_closing = false;

      WindowStyle = WindowStyle.None;

      Maximizable = false;
      Resizable = false;
      BackgroundColor = SystemColors.ControlBackground;

      double increment = 0.0;
      // Picks the step size from increment_int: 0 gives 1.0, 1 gives 0.1, 2 gives 0.01, up through
      // 4, which gives 0.0001.
      if (increment_int == 0) { increment = 1.0; }
      else if (increment_int == 1) { increment = 0.1; }
      else if (increment_int == 2) { increment = 0.01; }
      else if (increment_int == 3) { increment = 0.001; }
      else if (increment_int == 4) { increment = 0.0001; }
      else if (increment_int == 5) { increment = 0.0001; }
      else if (increment_int == 6) { increment = 0.0001; }
      else if (increment_int == 7) { increment = 0.0001; }
      else if (increment_int == 8) { increment = 0.0001; }
      else if (increment_int == 9) { increment = 0.0001; }
      else if (increment_int == 10) { increment = 0.0001; }

      m_text_box = new NumericUpDownWithUnitParsing(true)
      {
        AlternateText = Localization.LocalizeString("varies", 770),
        DecimalPlaces = decimals,
        Increment = increment,
        Value = value,
        ShowStepper = false
      };

      // With an empty suffix, the box's own suffix is left unchanged.
      if (!suffix.Equals(""))
        m_text_box.Suffix = suffix;

      m_layout = new TableLayout();
      m_layout.Rows.Add(new TableRow(m_text_box));
      Content = m_layout;
      this.UseRhinoStyle();
    }
    #endregion

    public void Terminate()
    {
      try
      {
        // The flag is set before Close so that losing focus during closing does not close the
        // window again.
        m_closing = true;
        Close();
      }
      catch (Exception) { }
    }

    private void RegisterControlEvents()
    {
      m_text_box.KeyUp += OnTextKeyUp;
      m_text_box.ValueChanged += ValueChanged;
    }

    private void UnRegisterControlEvents()
    {
      m_text_box.KeyUp -= OnTextKeyUp;
      m_text_box.ValueChanged -= ValueChanged;
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);

      if (Visible)
      {
        m_text_box.Focus();
        m_text_box.SelectAll();
        // On macOS the caret is moved to the end of the text after everything is selected.
        if (Rhino.Runtime.HostUtils.RunningOnOSX)
          m_text_box.CaretIndex = m_text_box.Text.Length;
      }
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      // Handlers are attached only after loading completes and detached again in OnUnLoad.
      RegisterControlEvents();
    }

    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);
      UnRegisterControlEvents();
    }

    void ValueChanged(object sender, EventArgs e)
    {
      m_text_box.IsAlternateTextVisible = false;
    }

    private void OnTextKeyUp(object sender, KeyEventArgs e)
    {
      // Only Enter closes the window here; other keys are ignored.
      if (e.Key == Keys.Enter)
      {
        if (!m_closing)
        {
          m_closing = true;
          Close();
        }
      }
    }

    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
      // Marks closing for every close path, including ones not started by this form, so a later
      // focus loss skips Close.
      m_closing = true;
      base.OnClosing(e);
    }

    protected override void OnLostFocus(EventArgs e)
    {
      if (!m_closing)
      {
        m_closing = true;
        Close();
      }
    }
  }
}
