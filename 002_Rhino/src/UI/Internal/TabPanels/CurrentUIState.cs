using System;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels;
/// <summary>
/// Immutable snapshot of mouse, key and drag state; a new value has to be built for every change.
/// </summary>
internal readonly struct CurrentUIState : IUIState
{

  #region Mouse Position
  /// <summary>
  /// Current mouse location.
  /// </summary>
  public ScreenPointF CurrentMouseLocation { get; }

  /// <summary>
  /// Mouse location when the button went down.
  /// </summary>
  public ScreenPointF MouseDownLocation { get; }
  #endregion


  #region Buttons

  /// <summary>
  /// Bitwise Key modifiers
  /// </summary>
  public Eto.Forms.Keys Modifiers { get; }
  
  /// <summary>
  /// Current Key
  /// </summary>
  public Eto.Forms.Keys Key { get; }
  
  /// <summary>
  /// Current bitwise flag
  /// </summary>
  public Eto.Forms.MouseButtons Buttons { get; }
  #endregion

  /// <summary>
  /// Cache the data of the panel drawer contained in
  /// a currently dragged data reference
  /// </summary>
  public IToolbarNode DragData { get; }

  /// <summary>
  /// Mouse is down.
  /// Does not mean that the current drag action
  /// is valid, but at least that the user has clicked
  /// somewhere and moved a bit
  /// </summary>
  public bool MouseIsDown { get; }

  /// <summary>
  /// Drag has begun. This is a single frame event
  /// </summary>
  public bool DragStarted { get; }

  /// <summary>
  /// An active drag action is taking place.
  /// </summary>
  public bool ActiveDragging { get; }

  /// <summary>
  /// The GUID of the control member being dragged.
  /// </summary>
  public Guid DraggingId { get; }

#pragma warning disable CS1587
  /// <summary>
  /// Mouse is being long held
  /// </summary>
#pragma warning restore CS1587
  public bool InMouseLongHold { get; }

  #region User interface/Mouse elements
  /// <summary>
  /// Special information about the currently
  /// active UI element, if any.
  /// </summary>
  public InteractiveInfo Info { get; }

  #endregion

  /// <summary>
  /// Empty state
  /// </summary>
  public CurrentUIState()
  {
    // Off-screen locations and a None info mark that no pointer or element is known yet.
    CurrentMouseLocation = ScreenPointF.OffScreen;
    MouseDownLocation = ScreenPointF.OffScreen;
    Modifiers = 0;
    Key = 0;
    Buttons = 0;
    DragData = null;
    MouseIsDown = false;
    DragStarted = false;
    ActiveDragging = false;
    DraggingId = Guid.Empty;

    InMouseLongHold = false;
    Info = InteractiveInfo.None;
  }

  /// <summary>
  /// Create a proxy of an existing <see cref="IUIState"/>
  /// </summary>
  /// <param name="state"></param>
  public CurrentUIState(IUIState state)
  {
    // Every property is assigned first because a struct constructor has to set all of them before
    // the copy below.
    CurrentMouseLocation = ScreenPointF.OffScreen;
    MouseDownLocation = ScreenPointF.OffScreen;
    Modifiers = 0;
    Key = 0;
    Buttons = 0;
    DragData = null;
    MouseIsDown = false;
    DragStarted = false;
    ActiveDragging = false;
    DraggingId = Guid.Empty;
    InMouseLongHold = false;
    Info = InteractiveInfo.None;


    // Copies every member of state; a member added to IUIState also needs a line here or it stays
    // at its empty value.
    CurrentMouseLocation = state.CurrentMouseLocation;
    MouseDownLocation = state.MouseDownLocation;
    Modifiers = state.Modifiers;
    Key = state.Key;
    Buttons = state.Buttons;
    // Only the reference to the drag data is copied, so the node is shared with the source state.
    DragData = state.DragData;
    DraggingId = state.DraggingId;
    MouseIsDown = state.MouseIsDown;
    DragStarted = state.DragStarted;
    ActiveDragging = state.ActiveDragging;
    Info = state.Info;
    InMouseLongHold = state.InMouseLongHold;
  }
}
