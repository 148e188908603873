/*
 * Shows either an editable rich text area or a plain text area holding alternate text, one at a
 * time, as the panel's content. `RecalcLayout` picks between the two prebuilt layouts from
 * `ShowAlternateText` and a temporary push flag. Focusing the alternate area sets that flag and
 * swaps in the rich area. Losing focus from the rich area clears the flag and swaps back. Editing
 * while swapped can turn the alternate text off for good. In read-only mode, both areas take the
 * panel's background color and hand focus to a sibling control.
 */
using System;
using System.Runtime.CompilerServices;
using Eto.Forms;
using Eto.Drawing;
using System.ComponentModel;
using Container = Eto.Forms.Container;

namespace Rhino.UI.Controls
{
  public class RichTextAreaWithAlternateText : Panel, INotifyPropertyChanged
  {
    private readonly TableLayout m_rich_layout;
    private readonly TableLayout m_alternate_layout;
    private bool m_push_show_alternate_text;
    private bool m_in_recalc_layout;
    /// <summary>
    /// Each area has its own saver, so its background color can be replaced while read-only and
    /// restored when editable again.
    /// </summary>
    private readonly CachBackgroundColor m_rich_text_color;
    private readonly CachBackgroundColor m_alternate_text_color;

    public bool HideAlternateTextWhenValueChanges { get; set; } = true;

    public RichTextAreaWithAlternateText()
    {
      RichTextArea = new InternalRichTextArea(this);
      m_rich_text_color = new CachBackgroundColor(RichTextArea);
      // Do something with the default font typeface to work around an Adobe Source Sans Pro crash
      var typeface = RichTextArea.Font.Typeface;
      RichTextArea.LostFocus += RichTextAreaLostFocus;
      RichTextArea.TextChanged += RichTextAreaTextChanged;
      // Keeps the alternate area bound to the same data context as this panel whenever the rich
      // area's context changes.
      RichTextArea.DataContextChanged += (sender, args) => AlternateTextArea.DataContext = DataContext;

      m_rich_layout = new TableLayout
      {
        Padding = Eto.Drawing.Padding.Empty,
        Spacing = new Size(0, 0),
        Rows = { new TableRow(RichTextArea) { ScaleHeight = true } }
      };

      AlternateTextArea = new InternalTextArea(this);
      m_alternate_text_color = new CachBackgroundColor(AlternateTextArea);
      AlternateTextArea.GotFocus += AlternateTextBoxGotFocus;
      m_alternate_layout = new TableLayout
      {
        Padding = m_rich_layout.Padding,
        Spacing = m_rich_layout.Spacing,
        Rows = { new TableRow(AlternateTextArea) { ScaleHeight = true } }
      };

      // `ShowAlternateText` starts true, so a new control first shows the alternate layout.
      RecalcLayout();
    }

    private void RecalcLayout()
    {
      if (m_in_recalc_layout)
        return;

      // The push flag overrides `ShowAlternateText` while the user is editing. With both true, the
      // rich layout is shown.
      TableLayout active_layout = (ShowAlternateText && !m_push_show_alternate_text) ? m_alternate_layout : m_rich_layout;

      if (Content == active_layout)
        return;

      // Held true while the content is swapped, so a nested `RecalcLayout` returns at once and
      // text changes raised by the swap are ignored by `RichTextAreaTextChanged`.
      m_in_recalc_layout = true;
      this.RemoveAll();
      Content = active_layout;
      m_in_recalc_layout = false;
    }

    /// <summary>
    /// Moves focus off a read-only control to the sibling after it in the parent's `Controls`. With
    /// [A, this, B], B gets focus. With [A, this], no later sibling exists, so the last other
    /// control seen, A, is used. With no siblings, nothing happens.
    /// </summary>
    internal void TextAreaGotFocus()
    {
      if (!ReadOnly)
        return;

      Container cont = Parent;
      if (null == cont)
        return;

      Control prev = null, target = null, lastResort = null;
      foreach (Control ctrl in cont.Controls)
      {
        if (ctrl == this)
          prev = ctrl;
        else if (null != prev && null == target)
          target = ctrl;
        if (null != prev && null != target)
          break;
        if (ctrl != this)
          lastResort = ctrl;
      }
      if (null == target)
        target = lastResort;
      if (null == target)
        return;
      target.Focus();
    }

    private void SyncReadOnlyState()
    {
      // Both areas always share the panel's read-only state.
      RichTextArea.ReadOnly = AlternateTextArea.ReadOnly = ReadOnly;
      if (ReadOnly)
      {
        m_rich_text_color.PushBackgroundColor(BackgroundColor);
        m_alternate_text_color.PushBackgroundColor(BackgroundColor);
      }
      else
      {
        m_rich_text_color.PopBackgroundColor();
        m_alternate_text_color.PopBackgroundColor();
      }
    }

    private void AlternateTextBoxGotFocus(object sender, EventArgs e)
    {
      if (!ShowAlternateText)
        return;

      // Set before `RecalcLayout` so the rich layout is chosen. Focus then goes to the rich area,
      // and its later `LostFocus` reverts the swap.
      m_push_show_alternate_text = true;
      RecalcLayout();
      RichTextArea.Focus();
      if (SelectAllOnGotFocus)
        RichTextArea.SelectAll();
    }

    private void RichTextAreaLostFocus(object sender, EventArgs e)
    {
      // Only a focus loss that follows a push swaps back to the alternate text.
      if (!m_push_show_alternate_text)
        return;

      m_push_show_alternate_text = false;
      RecalcLayout();
    }

    public event EventHandler<EventArgs> TextChanged;
    private void OnTextChanged()
    {
      TextChanged?.Invoke(this, EventArgs.Empty);
    }

    private void RichTextAreaTextChanged(object sender, EventArgs e)
    {
      // Outside a layout swap, every rich text change is forwarded as this control's
      // `TextChanged`.
      if (!m_in_recalc_layout)
        OnTextChanged();

      if (!HideAlternateTextWhenValueChanges)
        return;
      if (!m_push_show_alternate_text)
        return;
      if (m_in_recalc_layout)
        return;

      // An edit made during a push clears the flag and turns alternate text off, so the rich area
      // stays shown after focus leaves.
      m_push_show_alternate_text = false;
      ShowAlternateText = false;
    }

    // Helper class to deal with the fact that RichTextArea doesn't initialize its background
    // color when its BackgroundColor is explicitly set but reset when the read-only state changes.
    private class CachBackgroundColor
    {
      private readonly Control m_control;
      private Color m_background_color = UnsetColor;

      public CachBackgroundColor(Control control)
      {
        m_control = control;
      }

      public void PushBackgroundColor(Color backgroundColor)
      {
        // Only the first push records the original color, so repeated pushes still restore the
        // color from before the first one.
        if (m_background_color == UnsetColor)
          m_background_color = m_control.BackgroundColor;
        m_control.BackgroundColor = backgroundColor;
      }

      public void PopBackgroundColor()
      {
        if (m_background_color != UnsetColor)
          m_control.BackgroundColor = m_background_color;
        // Reset after restoring, so a later pop without a push changes nothing.
        m_background_color = UnsetColor;
      }

      /// <summary>
      /// A sentinel color marking that no original color has been saved.
      /// </summary>
      private static Color UnsetColor => new Color(1, 2, 3, 4);
    }

    private class InternalTextArea : TextArea
    {
      private readonly RichTextAreaWithAlternateText m_parent;

      public InternalTextArea(RichTextAreaWithAlternateText parent)
      {
        m_parent = parent;
      }

      protected override void OnGotFocus(EventArgs e)
      {
        base.OnGotFocus(e);

        // Either area gaining focus lets the parent move focus away when it is read-only.
        m_parent?.TextAreaGotFocus();
      }
    }

    private class InternalRichTextArea : RichTextArea
    {
      private readonly RichTextAreaWithAlternateText m_parent;

      public InternalRichTextArea(RichTextAreaWithAlternateText parent)
      {
        m_parent = parent;
      }

      protected override void OnGotFocus(EventArgs e)
      {
        base.OnGotFocus(e);

        m_parent?.TextAreaGotFocus();
      }
    }

    public RichTextArea RichTextArea { get; }
    public TextArea AlternateTextArea { get; }

    private bool m_show_alternate_text = true;
    public bool ShowAlternateText
    {
      get { return m_show_alternate_text; }
      set
      {
        if (value == m_show_alternate_text)
          return;

        m_show_alternate_text = value;

        OnPropertyChanged(nameof(ShowAlternateText));

        RecalcLayout();
      }
    }

    public bool SelectAllOnGotFocus { get; set; }

    private string m_alternate_text;
    public string AlternateText
    {
      get { return m_alternate_text; }
      set
      {
        if (string.Equals(m_alternate_text, value, StringComparison.Ordinal))
          return;
        // Stored and copied to the alternate area together. An ordinally equal value is skipped
        // and raises no change event.
        m_alternate_text = AlternateTextArea.Text = value;

        OnPropertyChanged(nameof(AlternateText));
      }
    }

    private bool m_read_only;
    public bool ReadOnly
    {
      get { return m_read_only; }
      set
      {
        if (value == m_read_only)
          return;
        m_read_only = value;
        SyncReadOnlyState();

        OnPropertyChanged(nameof(ReadOnly));
      }
    }

    #region INotifyPropertyChanged
    /// <summary>
    /// for INotifyPropertyChanged
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void RaisePropertyChanged(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      // Notifications are posted through `Application.Instance.AsyncInvoke`, so handlers run
      // later, not inside the property setter that raised them.
      Application.Instance.AsyncInvoke(() => RaisePropertyChanged(propertyName));
    }
    #endregion
  }
}
