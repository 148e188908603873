/*
 * Tracks a button's visual state as a set of bit flags and maps it to text, background and border
 * colors from the current theme. Setting any Is* property goes through ChangeState, which adds or
 * removes a flag and, when the combined flags actually change, repaints the owning control (only
 * once it is loaded) and raises Invalidated. Colors are resolved on every read: the theme element
 * comes from GetThemeElement when set, otherwise from the frame or content zone's button element,
 * and the current flags pick one entry from it.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI.Theme;

namespace Rhino.UI.Internal.TabPanels
{
  internal class ButtonStateColors
  {
    /// <summary>
    /// Flags combine, e.g. Checked | MouseOver gives 10; Normal is zero and means no flag is set.
    /// </summary>
    [Flags]
    public enum ButtonState : int
    {
      Normal = 0,
      Disabled = 1,
      MouseOver = 2,
      MouseDown = 4,
      Checked = 8,
    }
    ButtonState _state;

    public event EventHandler Invalidated;
    public ButtonStateColors(Control control)
    {
      Control = control;
      UseFrameColors = false;
    }

    public ButtonStateColors(Control control, bool useFrameColors)
    {
      Control = control;
      UseFrameColors = useFrameColors;
    }


    Control Control { get; }

    public bool UseFrameColors { get; }

    public void Invalidate()
    {
      if (Control?.Loaded == true)
        Control?.Invalidate();

      Invalidated?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The add mask is applied before the remove mask, so a flag present in both ends up cleared.
    /// For example, state MouseOver (2) with add MouseDown gives 6 and triggers a repaint, while a
    /// call that leaves the state unchanged never repaints.
    /// </summary>
    public void ChangeState(ButtonState add, ButtonState remove, bool redraw)
    {
      ButtonState oldState = _state;

      if (add != 0)
        _state |= add;

      if (remove != 0)
        _state &= ~remove;

      if (redraw && _state != oldState)
        Invalidate();
    }

    // Font is too significant of a difference between Windows and mac for the toggle button style to be nice on Windows...
    public static Font GetFont(ButtonState state) => (state & ButtonState.Checked) != 0 ? GetFont(true) : GetFont(false);
    /// <summary>
    /// macOS gets the small fonts and every other platform the normal ones.
    /// </summary>
    public static Font GetFont(bool bold) =>
      HostUtils.RunningOnOSX ? (bold ? EtoFonts.SmallBoldFont : EtoFonts.SmallFont) :
                               (bold ? EtoFonts.NormalBoldFont : EtoFonts.NormalFont);

    ThemeZone ThemeZone => UseFrameColors ? ThemeSettings.Frame : ThemeSettings.Content;
    public Func<ButtonThemeElement> GetThemeElement { get; set; }
    ButtonThemeElement ThemeElement => GetThemeElement?.Invoke() ?? ThemeZone.Button;
    /// <summary>
    /// Disabled overrides everything, Checked then selects the checked family, and within a family
    /// pressed beats hover; e.g. MouseOver|MouseDown|Checked (14) yields CheckedPressed.
    /// </summary>
    ThemeState ThemeState
    {
      get
      {
        var st = ThemeElement;
        return
          IsDisabled ? st.Disabled :
          IsChecked ? (IsMouseDown ? st.CheckedPressed : (IsMouseOver ? st.CheckedHover : st.Checked)) :
          (IsMouseDown ? st.EnabledPressed : (IsMouseOver ? st.EnabledHover : st.Enabled));
      }
    }

    public Color TextColor => ThemeState.Text;

    public Color BackgroundColor => ThemeState.Background;

    public Color EdgeColor => ThemeState.Border;

    public bool IsChecked
    {
      get { return (State & ButtonState.Checked) != 0; }
      set
      {
        // The comparison makes setting the current value a no-op: no repaint and no Invalidated
        // event.
        if (value != IsChecked)
          ChangeState(
            value ? ButtonState.Checked : ButtonState.Normal,
            value ? ButtonState.Normal : ButtonState.Checked, true);
      }
    }

    public bool IsMouseDown
    {
      get { return (State & ButtonState.MouseDown) != 0; }
      set
      {
        if (value != IsMouseDown)
          ChangeState(
            value ? ButtonState.MouseDown : ButtonState.Normal,
            value ? ButtonState.Normal : ButtonState.MouseDown, true);
      }
    }

    public bool IsMouseOver
    {
      get { return (State & ButtonState.MouseOver) != 0; }
      set
      {
        if (value != IsMouseOver)
          ChangeState(
            value ? ButtonState.MouseOver : ButtonState.Normal,
            value ? ButtonState.Normal : ButtonState.MouseOver, true);
      }
    }

    public bool IsDisabled
    {
      get { return (State & ButtonState.Disabled) != 0; }
      set
      {
        if (value != IsDisabled)
          ChangeState(
            value ? ButtonState.Disabled : ButtonState.Normal,
            value ? ButtonState.Normal : ButtonState.Disabled, true);
      }
    }

    public bool IsEnabled
    {
      get { return !IsDisabled; }
      set { IsDisabled = !value; }
    }

    /// <summary>
    /// The setter writes the flags directly, bypassing ChangeState, so neither a repaint nor
    /// Invalidated follows.
    /// </summary>
    public ButtonState State { get { return _state; } set { _state = value; } }
  }
}
