using System;
using System.Collections.Generic;

using Eto.Drawing;
using Eto.Forms;

using Rhino.Runtime;
using Rhino.Commands;
using Rhino.Resources;

using Rhino.UI.Controls;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Panel item in a toolbar!
  /// </summary>
  sealed class ToolBarControlItem : Drawable
  {
    // the content zone's button colours (ThemeSettings.Content is a property, so no alias can name it)
    static Rhino.UI.Theme.ButtonThemeElement Button => ThemeSettings.Content.Button;
    private readonly BriroTraEditMode _editMode;
    private ToolBarControlItemDragData _data;
    private bool _isDragging;
    private ButtonDownMode _buttonDownMode;
    private bool _flownOut;

    private Image _image;
    private bool? _imageDarkMode;
    private UITimer _flyOutDelayTimer;

    private bool? _isHostedSidebarView;

    private PointF _mouseDownPoint = PointF.Empty;

    public static int SeparatorWidth => 5;

    private static bool? _useLargeFlyoutArrows;

    private static bool UseLargeFlyoutArrows
    {
      get
      {
        // Read once from persistent settings and cached for the session; with no settings it stays
        // false.
        if (!_useLargeFlyoutArrows.HasValue)
        {
          _useLargeFlyoutArrows = false;

          var s = PersistentSettings.FromPlugInId(RhinoApp.CurrentRhinoId);
          if (s != null)
          {
            _useLargeFlyoutArrows = s.GetBool("UseLargeFlyoutArrows", false);
          }
        }
        return _useLargeFlyoutArrows.Value;
      }
    }

    /// <summary>
    /// Creates an EtoToolBarItem
    /// </summary>
    /// <param name="controller"></param>
    public ToolBarControlItem(ToolBarItemController controller, BriroTraEditMode editMode)
    {
      _editMode = editMode;
      Controller = controller;

      CanFocus = true;
      Size = Drawing.ToolBarButtonSize;
      if (Controller.IsSeparator)
      {
        MinimumSize = new Size(SeparatorWidth, SeparatorWidth);
      }

      AllowDrop = true;
    }

    // Clean up for the idisposable pattern
    protected override void Dispose(bool disposing)
    {
      ClearIconCache();
      UnHookKeyboard();
      CleanUpToolTip();

      base.Dispose(disposing);
    }

    // A per ETO window tool tip
    ToolTipControl _toolTipControl;

    string m_cascade = Localization.LocalizeString("Cascade", 3131);

    private string GetLeftToolTip()
    {
      // Hot means the mouse is down on the left 

      if (IsFlyoutTriangleHot && !InEditMode)
        return m_cascade + " \"" + LinkedToolBar?.Text.Text + "\"";

      return ToolTipString(LeftMacro);
    }

    private string GetRightToolTip()
    {
      if (IsFlyoutTriangleHot && !InEditMode)
        return "";

      return ToolTipString(RightMacro);
    }

    protected override void OnLoad(EventArgs e)
    {
      // Add a tool tip per window (for each window the item is displayed) to explain the left and right button actions
      if (null == _toolTipControl)
        _toolTipControl = new ToolTipControl(this, GetLeftToolTip, GetRightToolTip);

      base.OnLoad(e);
    }

    protected override void OnUnLoad(EventArgs e)
    {
      // Sidebar-hosted views keep their icons across unload, so they are not rebuilt on each
      // reload.
      if (!IsHostedSidebarView)
      {
        ClearIconCache();
      }
      UnHookKeyboard();
      CleanUpToolTip();

      base.OnUnLoad(e);
    }

    private void CleanUpToolTip()
    {
      // Destroys the tool tip, clean up
      _toolTipControl?.Dispose();
      _toolTipControl = null;
    }

    /// <summary>
    /// The sidebar flag is read once from the DataContext and cached; a DataContext set later does
    /// not change it.
    /// </summary>
    private bool IsHostedSidebarView => _isHostedSidebarView ?? ((_isHostedSidebarView = (DataContext as TabPanelCollection)?.IsHostedSidebarView ?? false) ?? false);

    private bool InEditMode => null != _editMode;


    // The callback to paint the icon
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      if (Controller == null || ParentWindow?.IsDisposed == true)
      {
        return;
      }

      var sz = Size;
      if (Controller.IsSeparator)
      {
        if (sz.Width > sz.Height)
        {
          e.Graphics.DrawLine(TabPanelColors.EdgeColor, 0, sz.Height * 0.5f, Width, sz.Height * 0.5f);
        }
        else
        {
          e.Graphics.DrawLine(TabPanelColors.EdgeColor, sz.Width * 0.5f, 0, sz.Width * 0.5f, Height);
        }
        return;
      }

      var isSelected = _editMode != null && _editMode.IsSelected;
      // The body is drawn hot only when the pointer is not over the flyout triangle, so the
      // triangle shows as a separate hot area.
      if (isSelected || (IsHot && !IsFlyoutTriangleHot))
      {
        e.Graphics.Clear(TabPanelColors.HotBackgroundColor);
      }

      var itemStyle = Controller.ResolvedItemDisplayStyle();

      var padding = Drawing.ToolBarItemPadding;
      var drawAt = new PointF(padding.Left, padding.Top);

      Image img = null;

      if (itemStyle != RuiIo.ItemDisplayStyle.Text)
      {
        img = Icon;
        if (img == _errorImage)
        {
          img = null;
        }
        // An item with no usable icon falls back to drawing its text.
        if (img == null)
        {
          itemStyle = RuiIo.ItemDisplayStyle.Text;
        }
      }

      bool drawn = false;

      if ((itemStyle != RuiIo.ItemDisplayStyle.Text) && img != null)
      {
        e.Graphics.AntiAlias = true;
        e.Graphics.ImageInterpolation = ImageInterpolation.High;

        e.Graphics.DrawPixelPerfectImage(ParentWindow?.LogicalPixelSize, img, drawAt);

        drawAt.X += img.Width + padding.Right;
        drawn = true;
      }

      if ((itemStyle == RuiIo.ItemDisplayStyle.Text || itemStyle == RuiIo.ItemDisplayStyle.BitmapAndText))
      {
        var txt = ButtonTextString;
        var font = EtoFonts.NormalFont;
        if (!string.IsNullOrEmpty(txt) && font != null)
        {
          var htxt = font.TextHeight(txt);
          using (var brush = new SolidBrush(TabPanelColors.TextColor(true)))
          {
            // Text starts to the right of any drawn icon and is centered vertically.
            var rect = RectangleF.FromSides(drawAt.X, (Height - htxt) / 2, Width, Height);
            e.Graphics.DrawText(font, brush,
              rect, txt,
              FormattedTextWrapMode.None, FormattedTextAlignment.Left, FormattedTextTrimming.CharacterEllipsis);
          }

          drawn = true;
        }
      }

      if (!LinkedToolBarId.IsEmpty())
      {
        if (!InEditMode && IsHot)
        {
          if (IsFlyoutTriangleHot)
          {
            // This is a link to a toolbar marker to flyout another toolbar

            // For cascade draw a bigger triangle and have it hot sensitive 
            using (var path = MakeFlyoutArrowPath(true/*is hover arrow*/, true/*normal size*/))
            {
              e.Graphics.FillPath(TabPanelColors.HotBackgroundColor, path);
              e.Graphics.DrawPath(Button.EnabledHover.Border, path);
            }
          }
        }
        else
        {
          using (var path = MakeFlyoutArrowPath(false/*is not hover arrow*/, !UseLargeFlyoutArrows))
          {
            // For cascade draw a bigger triangle and have it hot sensitive 
            var arrowColor = new Color(Button.Enabled.Text, TabPanelSettings.CascadeTriangleAlpha);
            e.Graphics.FillPath(arrowColor, path);
            e.Graphics.DrawPath(arrowColor, path);
          }
        }
        drawn = true;
      }

      // When neither icon, text nor arrow was drawn, the error image marks the empty button.
      if (!drawn)
      {
        var img2 = ErrorImage;
        if (img2 != null)
          e.Graphics.DrawPixelPerfectImage(ParentWindow?.LogicalPixelSize, img2, drawAt);
      }

      if (isSelected)
      {
        // Draw outline
        var outlinePen = Button.EnabledHover.Border;
        e.Graphics.DrawRectangle(outlinePen, 0, 0, sz.Width - 1, sz.Height - 1);
      }
    }

    /// <summary>
    /// Creates the cascade triangle in the lower right corner of the item.
    /// </summary>
    /// <param name="hoverArrow">If true draws a bigger arrow for use as a cascade hover effect</param>
    /// <param name="normalSize"></param>
    /// <returns></returns>
    private GraphicsPath MakeFlyoutArrowPath(bool hoverArrow, bool normalSize)
    {
      var path = new GraphicsPath();

      // The hover triangle's legs are half the height, the resting one a seventh, or a fifth with
      // large arrows; for a 35 pixel button that is 17, 5 or 7 pixels.
      var smallPixels = hoverArrow ? Height / 2 : Height / 7;
      if (!hoverArrow && !normalSize)
      {
        smallPixels = Height / 5;
      }

      var right = Width - 1;
      var xSmall = right - smallPixels;

      var bottom = Height - 1;
      var ySmall = bottom - smallPixels;

      path.AddLines(
        new PointF(right, ySmall), // start here
        new PointF(right, bottom),
        new PointF(xSmall, bottom),
        new PointF(right, ySmall)
        );

      return path;
    }

    // Called upon control messages when the item is hot to dispatch a new cursor
    private Cursor CursorFromModifiers(bool control, bool shift)
    {
      // Modifier cursors are shown only outside edit mode, since edit mode ignores modifier drags.
      if (!InEditMode)
      {
        if (control && shift)
          return ShiftControlCursor;

        if (control)
          return ControlCursor;

        if (shift)
          return ShiftCursor;
      }

      if (HostUtils.RunningOnOSX)
      {
        // On the mac we set an item to arrow when not clicking. Which is what the IBar did.
        return Cursors.Arrow;
      }
      return Cursors.Default;
    }

    private void SetKeyboardCursor(bool control, bool shift)
    {
      try
      {
        var cursor = CursorFromModifiers(control, shift);
        if (cursor != null && cursor != Cursor)
          Cursor = cursor;
      }
      catch (Exception e)
      {
        TabPanelUtilities.DumpException(e);
      }

    }

    private void SetKeyboardCursor()
    {
      TabPanelControls.GetModifierKeys(out var ctrl, out var shft);
      SetKeyboardCursor(ctrl, shft);
    }

    private void SetHooks(bool set)
    {
      // The handler is removed before adding so repeated hooks never subscribe twice.
      RhinoApp.KeyboardEvent -= OnRhinoAppKeyboardEvent;
      if (set)
        RhinoApp.KeyboardEvent += OnRhinoAppKeyboardEvent;
    }

    private void HookKeyboard()
    {
      SetHooks(true);
      SetKeyboardCursor();
    }

    private void UnHookKeyboard()
    {
      SetHooks(false);

      if (!IsDisposed)
        Cursor = Cursors.Default;
    }

    private void OnRhinoAppKeyboardEvent(int key)
    {
      if (!IsDisposed)
        SetKeyboardCursor();
    }


    // User is hovering of the control
    // Since the mouse was over this button we dont' need to cancel a tabpanel's delay

    // This flyout arrow is a widget that flies out other toolbars
    // Toggle hot effects when the mouse is over the arrow.
    protected override void OnMouseEnter(MouseEventArgs e)
    {
      HookKeyboard();

      base.OnMouseEnter(e);
      MouseOver(e);
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      KillFlyOutTimer();
      UnHookKeyboard();

      if (!IsDisposed)
      {
        // Remove hot effects
        Cursor = Cursors.Default;
        base.OnMouseLeave(e);
        IsHot = IsFlyoutTriangleHot = false;
        Invalidate();
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      MouseOver(e);

      // While a drag is running no second drag may start from the same press.
      if (_isDragging)
        return;

      // Start a drag if is written to be started
      switch (_buttonDownMode)
      {
        case ButtonDownMode.Copy:
        case ButtonDownMode.Move:
        case ButtonDownMode.Link:

          // A drag only starts after the pointer moves more than 2 units from the press point, so
          // small jitter during a modified click is not taken as a drag.
          if (e.Location.Distance(_mouseDownPoint) > 2)
          {
            StartDrag();
          }

          break;
      }
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
      base.OnMouseWheel(e);

      if (Parent is ToolBarControl parent)
        parent.HandleMouseWheel(e);
    }

    // FlyOut will set the states for the item that the mouse hovered over which
    // needs to be cleared out.
    internal void ClearStates()
    {
      IsHot = IsFlyoutTriangleHot = false;
      Invalidate();
    }

    // Handle a drag start
    private void StartDrag()
    {
      KillFlyOutTimer();

      Cursor = Cursors.Default;

      // Create the data in the object: all information kept there
      _data = new ToolBarControlItemDragData(Controller, _buttonDownMode);

      DragEffects effects = DragEffects.Move | DragEffects.Copy | DragEffects.Link;

      // The shared toolbar flags are cleared before DoDragDrop so a drop target can set them and
      // OnDragEnd reads only this drag's result.
      _isDragging = true;
      DeleteDraggedItem = WasDroppedOntoToolBar = false;
      // The drag image offset is the icon's full width and height, for example a 24 by 24 icon is
      // offset by (24, 24).
      var imageOffset = Icon == null ? PointF.Empty : new PointF(Icon.Size.Width, Icon.Size.Height);

      DoDragDrop(_data.GetDataObject(), effects, Icon, imageOffset);
    }

    // The local application set the WasDroppedToToolBar property set to false before starting the
    // drag. Then if it was droppped onto a toolbar it will be true. When dropping onto the
    // same or another item in the same toolbar then the item is gone and moved either because
    // it was copied upon, or moved to another location in the same toolbar.
    // If the item was not dropped onto any other toolbar a test is made to see if it was
    // dropped onto a non toolbar. If so then it was removed and user is told.
    protected override void OnDragEnd(DragEventArgs e)
    {
      base.OnDragEnd(e);

      // If a button was dropped onto a toolbar it will be deleted already.
      // If the drag resulted in a move of the button it should be deleted.
      // In all other cases the drag was discarded and nothing is to be done.
      if (DeleteDraggedItem
        || (null != _data && _data.Effect == DragEffects.Move && !WasDroppedOntoToolBar))
      {
        // Delete it!
        if (!DeleteDraggedItem) // involvement of a flyout control
        {
          // kill the flyout if there was one. Not good practice to leave it hanging around as the
          // cleanup was always done even if was already closed.
          if (base.FindParent<ToolBarFlyoutControl>() is ToolBarFlyoutControl flyout)
            flyout.Close();
        }

        // Need to remove this dialog box from the inside of these events or events
        // get locked an mouse gets out of sync for upcoming drags.
        bool tagged = DeleteDraggedItem;
        var controller = Controller;
        // The delete runs after this drag event returns so the confirmation dialog is not shown
        // inside it; the flag and controller are captured because the fields are reset below
        // before the callback runs.
        Application.Instance.AsyncInvoke(() =>
        {
          if (tagged 
            || DialogResult.Yes == MessageBox.Show(this, Localization.LocalizeString("OK to delete toolbar item?", this, 2031), 
            Localization.LocalizeString("Rhinoceros Toolbars", 2032), MessageBoxButtons.YesNo))
            {
                controller.ToolBar?.DeleteItem(controller, true);
            }
        });
      }

      // Both flags and the drag state are reset on every path so the next drag starts clean.
      WasDroppedOntoToolBar = false;

      _isDragging = false;
      _buttonDownMode = ButtonDownMode.Unset;
      _data = null;

    }

    // When a toolbar is told to delete an item the owner may check this value.
    // Valid after an OnDragEnd and before OnMouseUp
    bool WasDroppedOntoToolBar
    {
      get => Controller?.ToolBar?.WasDroppedOntoToolBar ?? false;
      set
      {
        if (null != Controller?.ToolBar)
        {
          Controller.ToolBar.WasDroppedOntoToolBar = value;
        }
      }
    }

    // This flag is used for a drag ending on a flyout. Normally the ondragend only targets
    // the original toolbar and it doesn't know if a drop was existing on a flyout or not.
    // This flag is set by the flydrop structure when dropped to the flyout to communicate back
    // that the item should be deleted from the toolbar. That way we don't have to pass along
    // at the first place.
    bool DeleteDraggedItem
    {
      get => Controller?.ToolBar?.DeleteDraggedItem ?? false;
      set
      {
        if (null != Controller?.ToolBar)
        {
          Controller.ToolBar.DeleteDraggedItem = value;
        }
      }
    }


    // Called when user drops onto this toolbar control item
    protected override void OnDragDrop(DragEventArgs e)
    {
      base.OnDragDrop(e);
      Controller?.ToolBar.OnDragDrop(e, Controller);
    }

    protected override void OnDragEnter(DragEventArgs e)
    {
      base.OnDragEnter(e);

      ToolBarControlItemDragData.OnDragging(e, Controller.ToolBar);
    }

    protected override void OnDragOver(DragEventArgs e)
    {
      base.OnDragOver(e);

      ToolBarControlItemDragData.OnDragging(e, Controller.ToolBar);
    }

    // Common mouse over drawn controls.
    // Mouse is entering the control area or moving. Need to set hot if hit the cascade triangle
    private void MouseOver(MouseEventArgs e)
    {
      var wasHot = IsHot;
      var wasFlyoutTriangleHot = IsFlyoutTriangleHot;
      var priorColor = BackgroundColor;

      IsHot = true;

      if (LinkedToolBarId.IsEmpty())
      {
        IsFlyoutTriangleHot = false;
        priorColor = TabPanelColors.HotBackgroundColor;
      }
      else
      {
        IsFlyoutTriangleHot = PointOverFlyoutTriangle(e);
        // Over the triangle the body hot color is dropped, matching OnPaint, which leaves the body
        // unfilled in that case.
        priorColor = IsFlyoutTriangleHot ? Parent.BackgroundColor : TabPanelColors.HotBackgroundColor;
      }

      // Reset the tool tip because now its over another area
      if (wasFlyoutTriangleHot != IsFlyoutTriangleHot)
        _toolTipControl?.Invalidate();

      if (wasHot != IsHot || wasFlyoutTriangleHot != IsFlyoutTriangleHot || priorColor != BackgroundColor)
        Invalidate();
    }

    // Determines if a mouse move event will be touching the hot point of a cascade arrow
    /// <param name="e"></param>
    /// <returns></returns>
    private bool PointOverFlyoutTriangle(MouseEventArgs e)
    {
      // Flyout is in effect hence the mouse cannot be over the flyout
      if (_flownOut)
        return false;

      bool hit;

      using (var path = MakeFlyoutArrowPath(true/*is hover arrow*/, true/*normal size*/))
      {
        // The triangle's outline is widened by a 4 unit stroke so points just outside its edge
        // still count as hits.
        hit = path.FillContains(e.Location)
          || path.StrokeContains(new Pen(Colors.Transparent, 4), e.Location);
      }
      return hit;
    }

    // The mousedown operation is mapped to one of these operations.
    internal enum ButtonDownMode
    {
      Unset,
      Click,
      Edit,
      Copy,
      Move,
      Link,
      Flyout,
      Error,
    }

    // Figure out what the mouse down intention of this button was
    private ButtonDownMode GetButtonDownMode(MouseEventArgs e)
    {
      TabPanelControls.GetModifierKeys(e, out var ctrl, out var shft);
      // Primary and Middle share the left actions and Alternate has the right ones; Shift and Ctrl
      // swap roles between them, so Shift+Ctrl left edits but Shift+Ctrl right clicks. Any other
      // button combination is Error.
      if (e.Buttons == MouseButtons.Primary || e.Buttons == MouseButtons.Middle)
      {
        if (shft && ctrl)
          return ButtonDownMode.Edit;
        if (shft)
          return ButtonDownMode.Move;
        if (ctrl)
          return ButtonDownMode.Copy;
        // With a linked toolbar, a press on the body runs the macro only if that side has a valid
        // macro; otherwise, or on the triangle, it flies out.
        if (null == LinkedToolBar)
          return ButtonDownMode.Click;
        if (!IsFlyoutTriangleHot)
        {
          if (LeftMacro?.IsValid ?? false)
            return ButtonDownMode.Click;
        }
        return ButtonDownMode.Flyout;
      }
      if (e.Buttons == MouseButtons.Alternate)
      {
        if (shft && ctrl)
          return ButtonDownMode.Click;
        if (shft)
          return ButtonDownMode.Edit;
        if (ctrl)
          return ButtonDownMode.Link;
        if (null == LinkedToolBar)
          return ButtonDownMode.Click;
        if (!IsFlyoutTriangleHot)
        {
          if (RightMacro?.IsValid ?? false)
            return ButtonDownMode.Click;
        }
        return ButtonDownMode.Flyout;
      }
      return ButtonDownMode.Error;
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);
      if (!InEditMode)
      {
        return;
      }

      if (Rhino.UI.Internal.TabPanels.Controls.ButtonEditor.Edit(Controller, ParentWindow) != Result.Success)
      {
        return;
      }
      ClearIconCache();
      Controller.ToolBar?.RaiseChangedEvent(); // To update modified flag

      if (IsDisposed)
      {
        return;
      }
      Invalidate();      // end up flipping images from the existing to new items
    }


    protected override void OnMouseDown(MouseEventArgs e)
    {
      try
      {
        MouseOver(e);
        e.Handled = true; // so we are the only ones who handle the mouse.
        // A down mode still set means a previous press never finished, for example a flyout raised
        // during a drag; the press is ignored so no second action starts.
        if (_buttonDownMode != ButtonDownMode.Unset)
        {
          // This should never be possible. 
          // Only time this should be possible is if something odd happened
          // At this time the bug was determiend to happen if pulling up a flyout
          // while dragging a toolbar. There is no point in pulling up a flyout while dragging, right?
          // So we block it. 
          // Call the base to handle the common drag code? I don't know that it has any relevance
          // for this drawable control - certainly not for the flyout - just the toolbar it lives in
          // which handles the drag.

          base.OnMouseDown(e);
          return;
        }

        var mode = GetButtonDownMode(e);
        _mouseDownPoint = e.Location;

        // In edit mode a press only changes selection; the mode from GetButtonDownMode is computed
        // but no command, drag or flyout runs.
        if (_editMode != null)
        {
          // If we're in edit mode we're going to toggle the selected state.
          _editMode.IsSelected = !_editMode.IsSelected;

          // If this is the only one, unselect all other buttons in the tool bar
          // otherwise just do a move, copy or linked activation.

          var refresh = false;
          TabPanelControls.GetModifierKeys(e, out var ctrl, out var shft);
          // A plain click makes this the only selected button; Shift extends the selection, and
          // Ctrl alone just toggles this one.
          if (!ctrl && !shft)
          {
            _editMode.UnselectOthers();
            refresh = true;
          }

          if (shft)
          {
            _editMode.ShiftSelect();
            refresh = true;
          }

          if (refresh)
          {
            Parent.Invalidate();
          }
        }
        else
        {
          switch (mode)
          {
            case ButtonDownMode.Copy:
            case ButtonDownMode.Move:
            case ButtonDownMode.Link:
              _buttonDownMode = mode;
              break;
            case ButtonDownMode.Edit:
              _buttonDownMode = ButtonDownMode.Unset;
              Edit();
              break;
            case ButtonDownMode.Flyout:
              CreateFlyout(LinkedToolBar);
              break;

            // Just run the macro
            case ButtonDownMode.Click:
              e.Handled = true;
              _buttonDownMode = mode; // used to invoke on up
              var linkedToolbar = LinkedToolBar;
              // A linked toolbar with no left script flies out at once; with a script, holding the
              // button lets the timer open the flyout and a quick release runs the script instead.
              if (linkedToolbar != null)
              {
                if (string.IsNullOrEmpty(LeftMacro?.Script))
                {
                  CreateFlyout(linkedToolbar);
                }
                else
                {
                  StartFlyOutTimer();
                }
              }
              break;

            case ButtonDownMode.Error:
              _buttonDownMode = ButtonDownMode.Unset;
              break;

            // Any mode not listed throws, and the catch below swallows it so the base handler
            // still runs.
            default:
              throw new ArgumentOutOfRangeException(nameof(_buttonDownMode), "Unknown button down mode");
          }
        }
      }
      catch (Exception)
      {
      }

      base.OnMouseDown(e);
    }


    // Mouse up on the button, run it
    protected override void OnMouseUp(MouseEventArgs e)
    {
      try
      {
        KillFlyOutTimer();

        // The mode is copied and reset before anything else so a re-entrant mouse down during the
        // macro starts from Unset; only Click runs a script, every other mode ends here.
        ButtonDownMode mouseMode = _buttonDownMode;
        _buttonDownMode = ButtonDownMode.Unset;
        e.Handled = true;

        base.OnMouseUp(e);

        // We don't want to do anything on mouse down because if we pop up another 
        // window then we never get our mouse up to end our flyout which means it cant fly in.

        switch (mouseMode)
        {
          default:
            return;
          case ButtonDownMode.Click:
            break;
        }

        // Make sure the mouse was released in the client area of the button.
        // If it was, then run the macro associated with this button.
        // If not, ignore it.

        if (RectangleF.FromSides(0, 0, Width, Height).Contains(e.Location))
        {
          // Hot flags are cleared before running because the macro may open modal dialogs, and the
          // button must not stay drawn hot while they are up.
          ClearStates(); // because we enter infinite modal dialog boxes that can handle a Undo in a UI event
          RunScript(this, Controller, e.Buttons);
        }
      }
      catch (Exception)
      {
      }

      // Reset here as well as in OnDragEnd, since a drag that another control takes over may never
      // deliver OnDragEnd.
      _isDragging = false; // Fix if we never get OnDragEnd if something else got the Drag
      _mouseDownPoint = PointF.Empty;
    }

    /// <summary>
    /// This is a common place to run a macro. Called here in this window and for the FlyOut (window).
    /// The control could be anything, it used to get to the toolbar places labeled Parent
    /// which were part of a WinForms archticture.
    /// </summary>
    /// <param name="fromControl"></param>
    /// <param name="item"></param>
    /// <param name="buttons"></param>
    internal static void RunScript(Control fromControl, ToolBarItemController item, MouseButtons buttons)
    {
      // Buttons in edit mode never run scripts, whichever window calls this.
      if (fromControl is ToolBarControlItem controlItem && controlItem._editMode != null)
      {
        return;
      }

      MacroController macroItem = null;

      // Only a single Primary, Middle or Alternate button picks a macro; combined buttons run
      // nothing.
      switch (buttons)
      {
        case MouseButtons.Primary:
        case MouseButtons.Middle:
          macroItem = item.LeftMacro.Macro;
          break;
        case MouseButtons.Alternate:
          macroItem = item.RightMacro.Macro;
          break;
      }

      if (null != macroItem)
      {
        // Note every interactive run updates the MRU - the command file doesn't

        // Default file always exists
        var f = ToolBarFileController.FromFileId(RuiDefaultRui.Id);

        // Default file is initilize to include an MRU item.
        f?.ToolBars.GetItem(RuiDefaultRui.MRUId)?.AddMruItem(item);

        // Testing the macro links to see if one of them can handle the mru
        // for Copy, Move and Link

        // I had to branch the flydown class to maitain the start location for flydown control
        // It migh be an "as" instead
        var potential = fromControl.Parent as ToolBarControl;
        // Walks up to the outermost ToolBarControl ancestor, which receives the will-run and
        // did-run notifications around the script.
        for (var parent = fromControl.Parent; potential != null && parent != null; parent = parent.Parent)
        {
          if (parent is ToolBarControl control)
            potential = control;
        }
        var args = new ToolBarControl.RunScriptEventArgs(item, macroItem);
        // Will-run is raised before the script and did-run after it, so listeners see the pair
        // around every run.
        potential?.OnWillRunScript(args);

        // Now send back to anyone interested the deal
        TabPanelControls.RunScript(fromControl, macroItem, false);

        // Now send back to anyone interested the deal
        potential?.OnDidRunScript(args);
      }
    }


    // Hot drawing info.
    bool IsHot { get; set; }
    bool IsFlyoutTriangleHot { get; set; }

    public bool IsSeparator => Controller != null && Controller.IsSeparator;

    // Where the item is within the parent
    Rectangle _rectangle = Rectangle.Empty;
    public void SetRect(Rectangle rect)
    {
      _rectangle = rect;
      Size = rect.Size;

      Visible = !_rectangle.IsEmpty;
    }

    public Rectangle Rectangle
    {
      get => _rectangle;
    }

    public void Empty()
    {
      Visible = false;
      _rectangle = Rectangle.Empty;
    }

    /// <summary>
    /// This is the left or right button image of the button control.
    /// An error shown icon if not specified.
    /// </summary>
    private readonly object _imageLock = new object();

    public Image Icon
    {
      get
      {
        lock (_imageLock)
        {
          // The cached icon is rebuilt when dark mode changes since it is created for one theme.
          if (_imageDarkMode.HasValue && _imageDarkMode.Value != HostUtils.RunningInDarkMode)
          {
            _image?.Dispose();
            _image = null;
          }

          if (_image == null)
          {
            _imageDarkMode = HostUtils.RunningInDarkMode;
            // The left macro's icon wins; the right macro is used only when there is no left one,
            // and a linked toolbar's image only when neither exists.
            var item = LeftMacro ?? RightMacro;
            if (null != item)
            {
              // This is the item within size of button
              var size = TabPanelSettings.ToolBarImageDrawingSize;
              _image = item.CreateIcon(size, HostUtils.RunningInDarkMode);
            }
            else
            {
              _image = LinkedToolBar?.CreateImage(TabPanelSettings.ToolBarImageDrawingSize);
            }
          }

          // A non-separator with a macro but no icon gets the shared error image, which is not
          // stored in _image so it is never disposed here.
          if (_image == null && !Controller.IsSeparator)
          {
            if (LeftMacro != null || RightMacro != null)
            {
              return ErrorImage;
            }
          }

          return _image;
        }
      }
    }

    // A drawing of a circle with a cross through it
    // Note: this is in the wrong place since it is an image not a toolbarbutton property
    // Since this class is in the class path Image.cs would be more accurate
    static Image _errorImage;
    public static Image ErrorImage
    {
      get
      {
        // Built once and shared by all items; frames are 1x, 2x and 3x of the drawing size, for
        // example 24, 48 and 72 pixels for a 24 pixel size.
        if (_errorImage == null)
        {
          try
          {
            var icons = new List<IconFrame>();

            var szOrig = (SizeF)TabPanelSettings.ToolBarImageDrawingSize;
            for (float i = 1; i < 4; i++)
            {
              var size = szOrig * i;

              var bm = new Bitmap(size.ToEtoSize(), PixelFormat.Format32bppRgba);
              using (var g = new Graphics(bm))
              {
                var border = HostUtils.RunningInDarkMode ? Color.FromArgb(0, 0, 0, 35) : Color.FromArgb(255, 255, 255, 35);
                var fill = HostUtils.RunningInDarkMode ? Color.FromArgb(255, 255, 255, 35) : Color.FromArgb(0, 0, 0, 35);
                using (var pen = new Pen(border, 2.0f))
                {
                  g.DrawEllipse(fill, 0, 0, size.Width - 1, size.Height - 1);
                  g.FillEllipse(fill, 0, 0, size.Width - 1, size.Height - 1);

                  // The cross leaves 30 percent of the width free on each side, for example 7.2
                  // pixels on a 24 pixel frame.
                  var margin = size.Width * 0.3f;

                  var x1 = margin;
                  var x2 = size.Width - margin - 1;
                  var y1 = margin;
                  var y2 = bm.Height - margin - 1;
                  g.DrawLine(pen, x1, y1, x2, y2);
                  g.DrawLine(pen, x2, y1, x1, y2);
                  icons.Add(new IconFrame(i, bm));
                }
              }
            }
            // A failure while drawing leaves this null, and it is retried on the next access.
            _errorImage = new Icon(icons.ToArray());
          }
          catch (Exception e)
          {
            TabPanelUtilities.DumpException(e);
          }
        }
        return _errorImage;
      }
    }

    // Release the icon image 
    internal bool ClearIconCache()
    {
      // The lock matches Icon so a cache clear cannot dispose an image while Icon is building or
      // returning it.
      lock (_imageLock)
      {
        bool hadImage = _image != null;
        var img = _image;
        _image = null;
        img?.Dispose();

        return hadImage;
      }
    }

    public ToolBarItemController Controller { get; }

    public RuiText ButtonText => Controller?.ButtonText;

    public MacroController LeftMacro => Controller?.LeftMacro.Macro;
    public MacroController RightMacro => Controller?.RightMacro.Macro;

    // A v6 compatible method
    public string ButtonTextString
    {
      get
      {
        // Text first
        var text = ButtonText == null ? string.Empty : ButtonText.Text;

        // Text of left button if no text string
        if (string.IsNullOrEmpty(text) && LeftMacro != null)
          text = LeftMacro.ButtonText;

        // Text of right button if no text string and no text in left
        if (string.IsNullOrEmpty(text) && RightMacro != null)
          text = RightMacro.ButtonText;

        return text;
      }
    }

    // Fetch the tooltip string
    public string ToolTipString(MacroController macro)
    {
      var tip = macro?.ToolTip;
      if (string.IsNullOrEmpty(tip))
        tip = ButtonText?.Text ?? macro?.ButtonText;
      return tip;
    }

    // If not empty, the cascade button's destination toolbar instance identifier
    internal Guid LinkedToolBarId => Controller?.LinkedToolBar.Id ?? Guid.Empty;

    // If not null, the cascade button's destination toolbar
    internal ToolBarController LinkedToolBar => Controller?.LinkedToolBar.ToolBar;

    #region flyout

    // Flyout timer starts the flyout when the button is down.
    private void StartFlyOutTimer()
    {
      if (InEditMode)
      {
        // If in edit mode.
        return;
      }

      if (_flownOut)
      {
        // If flown out and has not flyin yet
        // This would be a case of several timer "reaches" with the button still held down
        return;
      }

      if (_flyOutDelayTimer == null)
      {
        // create a one-time use timer - might as well not as the overhead each time now
        _flyOutDelayTimer = new UITimer();
      }

      // CascadeDelay is in milliseconds and UITimer takes seconds, for example 500 becomes 0.5.
      _flyOutDelayTimer.Interval = TabPanelSettings.CascadeDelay / 1000.0f;  //msec to seconds

      // Wire it and kick it off
      _flyOutDelayTimer.Elapsed += OnFlyOutTimerElapsed; // Wire it and kick it off
      _flyOutDelayTimer.Start();
    }

    // Elapse is the delay before the menu flys out
    private void OnFlyOutTimerElapsed(object sender, EventArgs e)
    {
      KillFlyOutTimer();

      var toolBar = LinkedToolBar;
      if (toolBar != null)
        CreateFlyout(toolBar);
    }

    // Stop the timer
    private void KillFlyOutTimer()
    {
      _flyOutDelayTimer?.Stop();
    }

    // Needs access to the file path. Why have the toolbar in serialized form when you have it already.
    // OldName SlideOutToolBar
    private void CreateFlyout(ToolBarController toolBar)
    {
      if (InEditMode)
      {
        // In edit mode, just stop here.
        return;
      }

      // A flyout already open, or one queued by the timer while the button stays held, makes this
      // a no-op so two flyouts never stack.
      if (_flownOut)
      {
        // This is in the case where the user holds down the button longer 
        // than the timeout allowing for the flyout timer to go off and create 
        // the flyout. This would create the double flyout effect, maybe not, needs testing
        return;
      }

      // Clearing the down mode stops the later mouse up from also running the Click macro once the
      // flyout is showing.
      _buttonDownMode = ButtonDownMode.Unset;
      _flownOut = true;

      IsFlyoutTriangleHot = false;

      KillFlyOutTimer();

      // After the mouse down and the flyout timer elapsed there is a hanging mouse
      // assoocated with the window (or toolbar) still which automatically cause
      // the button to be released. The flydown control is pulled up and then this
      // code continues in this method to finish the fired event. The problem is then
      // when the mouse is released over the button, that button window draws the
      // "mouse up" image because it is still thought to be down and draws properly
      // when over the button. The button will recieve the mouse up event at that
      // point too and factor that in to make all the logic work out.
      //
      // In an infinite dialog, this "hanging" mouse disappears because the new window
      // comes in and takes over the mouse up, however it is not cleared until
      // at some point in native code. The code below puts off the flyout till
      // that native code is reached and therefore the flyout window actually
      // starts out with a clean mouse slate.

      Application.Instance.AsyncInvoke(() => _CreateFlyout(toolBar));

      // Cause an update for triangle changes
      Invalidate();
    }

    // Internal costs needs to wait till the mouse is released
    private void _CreateFlyout(ToolBarController toolBar)
    {
      if (null == toolBar || InEditMode)
      {
        // If the controller is null or if in edit mode just stop here.
        return;
      }

      // Check for prevented cyclic usage where a toolbar is not allowed to link to itself 
      if (toolBar.Id == (Controller?.ToolBar?.Id ?? Guid.Empty))
      {
        // One can't have a button in a toolbar link to that same toolbar! It crashes Rhino without a hobkey if you did
        MessageBox.Show(this, Localization.LocalizeString("Can not link toolbar item to the toolbar it is located in", this, 2033), MessageBoxCaption, MessageBoxButtons.OK, MessageBoxType.Warning);
        return;
      }

      // For starters, the transient tooltip is closed on the hovered item when the flyout begins. Should it be restored afterwards?
      // We can't rely on the toolbar because it might not be the same toolbar being used in the flyout.

      // Flyout from the toolbar it is within, which is "Parent"
      ToolBarFlyoutControl.FlyOutToolBarControl(this, Parent as ToolBarControl, toolBar, RectangleToScreen(new Rectangle(0, 0, Width, Height)), false,
        OnRunFlyoutScript/*Rarely gets a cascaded flyout interacted with*/, OnFlyoutClosed);
    }

    private void OnFlyoutClosed()
    {
      // Clearing this lets the triangle turn hot again and lets later timers or clicks open a new
      // flyout.
      _flownOut = false;
    }

    private void OnRunFlyoutScript(object s, ToolBarControl.RunScriptEventArgs e, bool didRun)
    {
      if (!didRun)
      {
        // user changed the command in the flyout and the setting is to update hot commands
        if (Controller?.ItemLinkStyle == ToolbarItemLinkStyle.Unlinked && e.Item != null && e.Macro != null)
        {
          ClearIconCache();
          Controller.LeftMacro.CopyFrom(e.Item.LeftMacro);

          Invalidate();     // update editor in use on the button
        }
      }
    }

    #endregion

    #region Hot cursors for the buttons

    // Create the cursros as object then copy in their bitmaps

    static Eto.Forms.Cursor ValidateCursor(ref Eto.Forms.Cursor cursor, ref bool darkMode, string text1, string text2)
    {
      // Cached cursors are rebuilt when the theme changes so their colors follow it.
      if (cursor != null && HostUtils.RunningInDarkMode != darkMode)
      {
        cursor?.Dispose();
        cursor = null;
      }

      if (cursor == null)
      {
        cursor = CreateCursor(text1, text2, out darkMode);
      }

      return cursor;
    }

    static Cursor ShiftCursor => ValidateCursor(ref _shiftCursor, ref _shiftCursorIsDarkMode, Localization.LocalizeString("Move", 2034), Localization.LocalizeString("Edit", 2035));

    static Cursor _shiftCursor;
    static bool _shiftCursorIsDarkMode;

    static Cursor ControlCursor => ValidateCursor(ref _controlCursor, ref _controlCursorIsDarkMode, Localization.LocalizeString("Copy", 2036), Localization.LocalizeString("Link", 2037));
    static Cursor _controlCursor;
    static bool _controlCursorIsDarkMode;

    static Cursor ShiftControlCursor => ValidateCursor(ref _shiftControlCursor, ref _shiftControlCursorIsDarkMode, Localization.LocalizeString("Edit", 2038), null);
    static Cursor _shiftControlCursor;
    static bool _shiftControlCursorIsDarkMode;

    static Cursor CreateCursor(string text1, string text2, out bool darkMode)
    {
      // The hotspot is the top-left corner, so the label bitmap sits below and right of the
      // pointer.
      return new Cursor(
        new Icon(
          new IconFrame(1, CreateCursorBitmap(1, text1, text2, out darkMode)),
          new IconFrame(2, CreateCursorBitmap(2, text1, text2, out darkMode))
        ),
        new PointF(0, 0)
      );
    }

    // Now creates a more sophisticated image to ensure that generated content always works out and isn't hard coded.
    private static Bitmap CreateCursorBitmap(float scale, string text, string otherText, out bool darkMode)
    {
      var font = EtoFonts.NormalFont;

      if (scale > 1)
      {
        font = new Font(font.Typeface, font.Size * scale);
      }

      var textSize = font.TextSize(text);
      var otherTextSize = string.IsNullOrEmpty(otherText) ? Size.Empty : font.TextSize(otherText);

      var imageSize = textSize;
      // Padding grows with the scale, for example 5 at 1x and 6 at 2x.
      var padding = 4.0f + scale;

      if (!otherTextSize.IsEmpty)
      {
        imageSize.Height += otherTextSize.Height + padding;
        // The second label is indented by two paddings, so the width is the larger of the first
        // label and the second plus its indent; the width then gets three more paddings of margin.
        imageSize.Width = Math.Max(textSize.Width, (otherTextSize.Width + padding + padding));
      }

      imageSize.Width += padding * 3;
      imageSize.Height += padding * 2;

      var bm = new Bitmap((int)imageSize.Width, (int)imageSize.Height, PixelFormat.Format32bppRgba);

      var darkBrush = Brushes.Black;
      var lightBrush = Brushes.White;

      darkMode = HostUtils.RunningInDarkMode;
      using (var g = new Graphics(bm))
      {
        // We don't know what themes are coming at us anymore
        var backBrush = darkMode ? darkBrush : lightBrush;
        var textBrush = darkMode ? lightBrush : darkBrush;

        g.FillRectangle(backBrush, RectangleF.FromSides(0, 0, textSize.Width + padding * 2, textSize.Height + padding * 2));
        g.DrawText(font, textBrush, new PointF(padding, padding), text);

        if (!otherTextSize.IsEmpty)
        {
          // We draw the modifier plus another
          var x = padding * 2;
          var y = textSize.Height + padding;

          g.FillRectangle(backBrush,
            RectangleF.FromSides(x, y,
            x + otherTextSize.Width + padding * 2,
            y + otherTextSize.Height + padding * 2
            ));

          g.DrawText(font, textBrush, new PointF(x + padding, y + padding), otherText);
        }
      }

      return bm;
    }

    #endregion

    internal void Edit()
    {
      // Prevent the fixation on the flyout when editor is up
      var flyout = ParentWindow as ToolBarFlyoutControl;
      // Auto close is turned off so the flyout stays open behind the modal editor, and it is
      // closed once the editor returns.
      if (flyout != null)
        flyout.AutoClose = false;

      // Note: we no longer have per button buttons, so we always change both images on left and right when needed.
      // This may change in the future as per button text per spefic button needs evolve
      if (ButtonEditor.Edit(Controller, ParentWindow) == Result.Success)
      {
        ClearIconCache();
        // The toolbar raises its changed event so its modified state takes in the edit.
        Controller.ToolBar.RaiseChangedEvent(); // To update modified flag
        if (!IsDisposed)
        {
          Invalidate();
        }
      }
      if (flyout != null)
      {
        Application.Instance.Invoke(() => flyout.Close());
      }
    }

    internal void TriggerMouseMove(MouseEventArgs args) => OnMouseMove(args);
    internal void TriggerMouseUp(MouseEventArgs args) => OnMouseUp(args);
    internal void TriggerMouseLeave(MouseEventArgs args) => OnMouseLeave(args);
    internal void TriggerMouseEnter(MouseEventArgs args) => OnMouseEnter(args);
    internal void TriggerMouseDown(MouseEventArgs args) => OnMouseDown(args);

    internal void ShowFlyover(MouseEventArgs args)
    {
      if (LinkedToolBar != null)
        if (!_flownOut)
          StartFlyOutTimer();
    }

    string MessageBoxCaption => Localization.LocalizeString("Rhinoceros Toolbars", this, 2039);
  }
}
