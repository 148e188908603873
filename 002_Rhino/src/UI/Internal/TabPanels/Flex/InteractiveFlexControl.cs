/*
 * Base for flex controls that react to the mouse. Hover and selection come from the host's UI
 * state and options. Click, long hold, drag, scroll, tooltip and cursor hooks default to doing
 * nothing, for subclasses to override.
 */
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;

namespace Rhino.UI.Internal.TabPanels.Flex;
abstract class InteractiveFlexControl : FlexControl
{
  public virtual Option<Cursor> GetCursor() => Option.None;
  public virtual DragEffects GetEffects(Keys modifiers, MouseButtons buttons) => DragEffects.None;

    public bool MouseIsOver
    {
      get
      {
        // Hover reads false when the host's options disable mouse-over or while a drag is active,
        // so highlighting stops during a drag.
        if (this.State == null) return false;
        if (!this.Options.AllowMouseOver) return false;
        if (this.State.ActiveDragging) return false;
        return this.State.Info.IsMouseOver(this);
      }

    }  
    public bool IsSelected
    {
      get
      {
        if (!CanBeSelected) return false;
        if (State == null) return false;
        if (!Options.AllowSelectItems) return false;
        if (State.ActiveDragging) return false;
        return State.Info.IsSelected(this);
      }
    }

    /// <summary>
    /// Without a host, the options fall back to a new set with item selection turned off. State
    /// likewise falls back to a new CurrentUIState.
    /// </summary>
    public InteractivityOptions Options => this.Host?.Options ?? new() {AllowSelectItems = false};

    public IUIState State => (IUIState?)this.Host?.Instance?.UIState ?? new CurrentUIState();

    public Keys Shortcut { get; set; }
    /// <summary>
    /// CanBeSelected is true here, but IsSelected also needs host options that allow item
    /// selection.
    /// </summary>
    public InteractiveFlexControl(FlexControl? parent, FlexiContainer? flexi = null) : base(parent, flexi) => CanBeSelected = true;
    public virtual bool OnClick(MouseEventArgs e) => false;
    public virtual bool OnMouseLongHold(MouseEventArgs e) => false;
    public virtual DragEffects CanDrag(MouseEventArgs e) => DragEffects.None;
    public virtual bool ShowCustomToolTip() => false;

    public virtual bool OnScroll(MouseEventArgs e) => false;
}
