/*
 * Draws one toolbar button as a custom Eto control and turns mouse input on it into macro runs,
 * flyout toolbars and item edits. Mouse enter, move and down update the hot state and the
 * flyout-triangle state, which OnPaint and GetButtonDownMode both read. A primary or alternate
 * click is recorded as a mode in OnMouseDown, and OnMouseUp then runs the matching macro, unless a
 * flyout was opened in between, which the _flownOut flag records. The icon and three modifier-key
 * cursors are built lazily and cached; the cursors are rebuilt when dark mode changes.
 */
using System;
using Eto.Forms;
using Eto.Drawing;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.UI.Controls;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino;
using Font = Eto.Drawing.Font;

#pragma warning disable 1591

namespace Rhino.UI.RuiIo.Controls
{
  class RuiToolBarControlItem : Drawable
  {
    /// <summary>
    /// Action chosen from the mouse button and modifier keys at press time; Unset means no press is
    /// in progress.
    /// </summary>
    enum ButtonDownMode
    {
      Unset,
      Click,
      Edit,
      Copy,
      Move,
      Link,
      Flyout,
      Error
    }

    /// <summary>
    /// The size comes from the default button size until SetRect gives the real layout rectangle;
    /// the tooltip text is read once here and does not follow later macro changes.
    /// </summary>
    public RuiToolBarControlItem(RuiToolBarItem toolBarItem) : base()
    {
      ToolBarItem = toolBarItem;
      this.ToolTip = ToolTipString;
      this.CanFocus = true;

      this.Size = RuiControls.ToolBarButtonSize(false);
    }

    protected override void Dispose(bool disposing)
    {
      // Disposes the cached icon image, which this control owns.
      ClearIconCache();
      base.Dispose(disposing);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      // While the triangle itself is hot the hot color is not cleared over the whole button; it is
      // painted only into the triangle further down.
      if(IsHot && !IsFlyoutTriangleHot)
      {
        e.Graphics.Clear(RuiControls.HotBackgroundColor);
      }

      var padding = RuiControls.ItemPading;
      var prevAntiAlias = e.Graphics.AntiAlias;
      var prevImageInterpolation = e.Graphics.ImageInterpolation;
      e.Graphics.AntiAlias = true;
      e.Graphics.ImageInterpolation = ImageInterpolation.High;
      // Icon and text start at the padding's top-left corner; drawing the icon moves the text
      // start right by the icon width plus the right padding.
      var textPt = new PointF(padding.Left, padding.Top);
      if(null != Icon)
      {
        if(ItemDisplayStyle.Bitmap == DisplayStyle || ItemDisplayStyle.BitmapAndText == DisplayStyle)
        {
          e.Graphics.DrawImage(Icon, textPt);
          textPt.X += Icon.Width + padding.Right;
        }
      }

      if(ItemDisplayStyle.Text == DisplayStyle || ItemDisplayStyle.BitmapAndText == DisplayStyle)
      {
        var text = ButtonTextString;
        if( !string.IsNullOrEmpty(text) )
        {
          var font = EtoFonts.NormalFont;

          var textSize = font.MeasureString(text);
          // The text rectangle is centered vertically using the measured height and runs to the
          // control's right edge; text that does not fit is cut with an ellipsis.
          var textBounds = RectangleF.FromSides(textPt.X, (Height - textSize.Height) / 2, Width, Height);

          e.Graphics.DrawText(font, Brushes.White, textBounds, text, alignment: FormattedTextAlignment.Left, 
            wrap: FormattedTextWrapMode.None, trimming: FormattedTextTrimming.CharacterEllipsis);
        }
      }

      // Only items that link to another toolbar draw a corner triangle: a large hot-colored one
      // when the pointer is over it, and a small text-colored marker when the button is not hot;
      // when the button is hot but the triangle is not, nothing is drawn.
      var flyoutId = LinkedToolBarId;
      if (Guid.Empty != flyoutId)
      {
        if (IsHot)
        {
          if(IsFlyoutTriangleHot)
          {
            using(var gp = MakeGraphicsPath(Height / 2))
            {
              e.Graphics.FillPath(RuiControls.HotBackgroundColor, gp);
            }
          }
        }
        else
        {
          using(var gp = MakeGraphicsPath(Height / 4))
          {
            e.Graphics.FillPath(RuiControls.TextColor(true), gp);
          }
        }
      }

      // Restores the drawing settings changed above so later painters on the same Graphics are not
      // affected.
      e.Graphics.AntiAlias = prevAntiAlias;
      e.Graphics.ImageInterpolation = prevImageInterpolation;
    }


    /// <summary>
    /// Builds a right triangle in the bottom-right corner with both legs set to size pixels; for a
    /// 24-pixel-high button, size 12 gives the vertices (w,12), (w,24) and (w-12,24).
    /// </summary>
    GraphicsPath MakeGraphicsPath(int size)
    {
      var w = Width;
      var w2 = w - size;
      var h = Height;
      var h2 = h - size;
      var gp = new GraphicsPath();
      // no offset so we can fill with hot background
      gp.AddLines(new PointF[]{
        new PointF(w, h2), new PointF(w, h), new PointF(w2, h), new PointF(w, h2)});
      return gp;
    }

    public bool IsHot { get; private set; }

    public bool IsFlyoutTriangleHot { get; private set; }

    /// <summary>
    /// Returns the cursor that labels what a click would do with the given modifiers held; with no
    /// modifiers it returns the default cursor.
    /// </summary>
    Cursor CursorFromModifiers(bool control, bool shift)
    {
      if (control && shift)
        return ShiftControlCursor;
      if (control)
        return ControlCursor;
      if (shift)
        return ShiftCursor;

      return Cursors.Default;
    }

    void SetKeyboardCursor(bool control, bool shift)
    {
      var cursor = CursorFromModifiers(control, shift);
      // Assigns only on a change, so repeated keyboard events while the pointer rests do not reset
      // the cursor.
      if (cursor != null && cursor != Cursor)
        Cursor = cursor;
    }

    void SetKeyboardCursor()
    {
      bool control;
      bool shift;
      RuiControls.GetModifierKeys(out control, out shift);
      SetKeyboardCursor(control, shift);
    }

    /// <summary>
    /// The keyboard subscription lasts only while the pointer is over the button, so pressing or
    /// releasing Shift or Control swaps the cursor at once without a mouse move.
    /// </summary>
    void HookKeyboard()
    {
      RhinoApp.KeyboardEvent += OnRhinoAppKeyboardEvent;
      SetKeyboardCursor();
    }

    void UnHookKeyboard()
    {
      RhinoApp.KeyboardEvent -= OnRhinoAppKeyboardEvent;
      Cursor = Cursors.Default;
    }

    void OnRhinoAppKeyboardEvent(int key)
    {
      SetKeyboardCursor();
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      HookKeyboard();
      base.OnMouseEnter(e);
      MouseOver(e);
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      UnHookKeyboard();
      Cursor = Cursors.Default;

      base.OnMouseLeave(e);
      IsHot = IsFlyoutTriangleHot = false;

      Invalidate();
    }
    
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      MouseOver(e);
    }

    /// <summary>
    /// Recomputes the hot and flyout-triangle flags from the pointer position and repaints only
    /// when one of them changed or the computed background differs from the current
    /// BackgroundColor.
    /// </summary>
    void MouseOver(MouseEventArgs e)
    {
      var prevHot = IsHot;
      var prevFlyout = IsFlyoutTriangleHot;
      var background = BackgroundColor;
      IsHot = true;

      // Without a linked toolbar the whole button is a single hot area, so the triangle flag is
      // forced off.
      if(Guid.Empty == LinkedToolBarId)
      {
        IsFlyoutTriangleHot = false;
        background = RuiControls.HotBackgroundColor;
      }
      else
      {
        IsFlyoutTriangleHot = PointOverFlyoutTriangle(e);
        
        // The flyout should be transparent so we use the background of the parent
        background = (IsFlyoutTriangleHot) ? this.Parent.BackgroundColor : RuiControls.HotBackgroundColor;
      }

      if(prevHot != IsHot || prevFlyout != IsFlyoutTriangleHot || background != BackgroundColor)
      {
        Invalidate();
      }
    }

    /// <summary>
    /// Hit-tests against the large triangle, the same one OnPaint fills when it is hot, so the hot
    /// area and the painted shape match.
    /// </summary>
    bool PointOverFlyoutTriangle(MouseEventArgs e)
    {
      using(var gp = MakeGraphicsPath(Height / 2))
      {
        return gp.FillContains(e.Location);
      }
    }

    private ItemDisplayStyle _itemDisplayStyle;
    public ItemDisplayStyle DisplayStyle
    {
      get { return _itemDisplayStyle; }
    }

    /// <summary>
    /// An empty rectangle hides the item; any other rectangle shows it at that size with the given
    /// display style.
    /// </summary>
    public void SetRect(Rectangle rect, ItemDisplayStyle displayStyle)
    {
      _rectangle = rect;

      Size = rect.Size;
      _itemDisplayStyle = displayStyle;
      Visible = !_rectangle.IsEmpty;
    }
    
    private Rectangle _rectangle = Rectangle.Empty;
    public Rectangle Rectangle
    {
      get { return _rectangle; }
    }

    /// <summary>
    /// Hides the item and clears its rectangle but leaves the size and display style as they were.
    /// </summary>
    public void Empty()
    {
      Visible = false;
      _rectangle = Rectangle.Empty;
    }


    ButtonDownMode _buttonDownMode = ButtonDownMode.Unset;
    /// <summary>
    /// Maps the button and modifiers to an action. Primary: Shift+Control edits, Shift moves,
    /// Control copies, and no modifier opens the flyout when over the triangle or clicks otherwise.
    /// Alternate: Shift edits, Control links, and no modifier or both modifiers click. Buttons are
    /// compared for equality, so pressing two buttons together gives Error.
    /// </summary>
    private ButtonDownMode GetButtonDownMode(MouseEventArgs e)
    {
      bool control;
      bool shift;

      RuiControls.GetModifierKeys(e, out control, out shift);

      if (e.Buttons == MouseButtons.Primary)
      {
        if (shift && control)
          return ButtonDownMode.Edit;
        if (shift)
          return ButtonDownMode.Move;
        if (control)
          return ButtonDownMode.Copy;
        return (IsFlyoutTriangleHot ? ButtonDownMode.Flyout : ButtonDownMode.Click );
      }

      if (e.Buttons == MouseButtons.Alternate)
      {
        if (shift && control)
          return ButtonDownMode.Click;
        if (shift)
          return ButtonDownMode.Edit;
        if (control)
          return ButtonDownMode.Link;
        return ButtonDownMode.Click;
      }
      return ButtonDownMode.Error;
    }
    
    protected override void OnMouseDown(MouseEventArgs e)
    {
      try
      {
        MouseOver(e);
        e.Handled = true;
        _flownOut = false;

        // A press that arrives while another is still in progress is ignored, so the mode from the
        // first press decides what OnMouseUp does.
        if (_buttonDownMode != ButtonDownMode.Unset)
        {
          base.OnMouseDown(e);
          return;
        }

        var buttonDownMode = GetButtonDownMode(e);
        switch (buttonDownMode)
        {
          case ButtonDownMode.Copy:
          case ButtonDownMode.Move:
          case ButtonDownMode.Link:
            // These modes are only recorded; OnMouseUp clears them and runs a macro only for
            // Click.
            _buttonDownMode = buttonDownMode;
            break;

          case ButtonDownMode.Edit:
            _buttonDownMode = ButtonDownMode.Unset;
            Edit();
            break;

          case ButtonDownMode.Flyout:
            CreateFlyout(LinkedToolBar);
            break;

          // Click on a linked item: with no left macro script the flyout opens at once; otherwise
          // holding the button for the timer delay opens it, and releasing sooner runs the macro.
          case ButtonDownMode.Click:
            _buttonDownMode = buttonDownMode;
            var toolBar = LinkedToolBar;
            if (toolBar != null)
            {
              if (string.IsNullOrEmpty(LeftMacro?.Script))
              {
                // Flyout default
                CreateFlyout(toolBar);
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
          default:
            throw new ArgumentOutOfRangeException("_buttonDownMode", "Unknown button down mode");
        }
      }
      catch(Exception)
      {
      }

      base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      try
      {
        // The flyout flag and pending mode are read and cleared first, so the next press starts
        // fresh whatever happens below.
        var flownOut = _flownOut;
        _flownOut = false;
        KillFlyOutTimer();
        var buttonDownMode = _buttonDownMode;
        _buttonDownMode = ButtonDownMode.Unset;

        base.OnMouseUp(e);

        if(flownOut)
        {
          return;
        }

        if (buttonDownMode == ButtonDownMode.Click)
        {
          // The macro runs only when the button is released inside the control, so dragging off
          // the button before release cancels the click.
          var client = RectangleF.FromSides(0, 0, Width, Height);
          if( client.Contains(e.Location) )
          {
            RunScript(this, ToolBarItem, e.Buttons);
          }
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Picks the left or right macro from the released button; any other button leaves the macro
    /// null.
    /// </summary>
    internal static void RunScript(Control fromControl, RuiToolBarItem item, MouseButtons buttons)
    {
      RuiMacro macro = null;

      switch (buttons)
      {
        case MouseButtons.Primary:
          macro = item.LeftMacro;
          break;

        case MouseButtons.Alternate:
          macro = item.RightMacro;
          break;
      }

      // Walks up through consecutive RuiToolBarControl ancestors so the outermost one gets the
      // before and after notifications; if the direct parent is not a RuiToolBarControl, no
      // notifications are sent.
      RuiToolBarControl owningControl = fromControl.Parent as RuiToolBarControl;
      for (var parent = fromControl.Parent?.Parent; owningControl != null && parent is RuiToolBarControl; owningControl = (RuiToolBarControl)parent, parent = parent.Parent)
      {
      }

      var eventArgs = new RuiToolBarControl.RunScriptEventArgs(item, macro);
      if (owningControl != null)
      {
        owningControl.OnWillRunScript(eventArgs);
      }

      RuiControls.RunScript(fromControl, macro, false);

      if (owningControl != null)
      {
        owningControl.OnDidRunScript(eventArgs);
      }
    }

    public RuiToolBarItem ToolBarItem { get; }

    public RuiText ButtonText 
    {
      get { return ToolBarItem?.ButtonText; }
    }

    private RuiFile File
    {
      get { return ToolBarItem?.ToolBar?.ToolBarCollection?.File; }
    }

    public RuiMacro LeftMacro
    {
      get { return ToolBarItem?.LeftMacro; }
    }

    public RuiMacro RightMacro
    {
      get { return ToolBarItem?.RightMacro; }
    }

    /// <summary>
    /// Text falls back in order: the item's own button text, the left macro's button text or its
    /// plain text, and finally the right macro's button text.
    /// </summary>
    public string ButtonTextString
    {
      get
      {
        var text = (ButtonText == null) ? string.Empty : ButtonText.Text;
        if(string.IsNullOrEmpty(text))
        {
          var macro = LeftMacro;
          if(macro != null)
          {
            text = macro.ButtonText?.Text ?? macro.Text.Text;
          }
          if(string.IsNullOrEmpty(text))
          {
            macro = RightMacro;
            if(macro != null)
            {
              text = macro.ButtonText?.Text;
            }
          }
        }
        return text;
      }
    }

    /// <summary>
    /// Joins the left macro's tooltip, or the button text when it has none, with the right macro's
    /// tooltip or text on a new line; the right part is added only when non-empty.
    /// </summary>
    public string ToolTipString
    {
      get
      {
        string text = null;
        var macro = LeftMacro;
        if(macro != null)
        {
          text = macro.ToolTip?.Text ?? ButtonTextString;
        }
        macro = RightMacro;
        if(macro != null)
        {
          var temp = macro.ToolTip?.Text ?? macro.Text?.Text;
          if(!string.IsNullOrEmpty(temp))
          {
            if(text == null)
            {
              text = temp;
            }
            else
            {
              text = text + System.Environment.NewLine + temp;
            }
          }
        }
        return text;
      }
    }

    internal Guid LinkedToolBarId
    {
      get { return ToolBarItem?.LinkedToolBarId ?? Guid.Empty; }
    }
    
    internal RuiToolBar LinkedToolBar
    {
      get { return ToolBarItem?.LinkedToolBar; }
    }
    
    /// <summary>
    /// Set when a flyout opens during a press so that the following mouse up does not also run the
    /// macro.
    /// </summary>
    bool _flownOut = false;

    Image _image;
    object _imageLock = new object();

    /// <summary>
    /// Built on first use from the left macro, or the right macro if there is no left one. It tries
    /// the bitmap resource id first and then a preview rendered from the macro, both at the shared
    /// image size and in the current theme. If both fail, the value stays null and is tried again
    /// on the next read.
    /// </summary>
    public Image Icon
    {
      get
      {
        lock( _imageLock )
        {
          if( _image == null )
          {
            var macro = LeftMacro ?? RightMacro;
            if(macro != null)
            {
              var size = RuiControls.ImageSize; 
              _image = ImageResources.CreateEtoIcon(macro?.BitmapId ?? Guid.Empty, size.Width, size.Height, HostUtils.RunningInDarkMode);
              if(_image == null && macro != null)
              {
                var previewImage = new RuiPreviewImage(macro);
                _image = previewImage.CreateImage(macro.Macros?.File, size.Width, size.Height, HostUtils.RunningInDarkMode);
              }
            }
          }

          return _image;
        }
      }
    }

    /// <summary>
    /// Returns true when an image was cached; it is disposed under the lock so Icon cannot hand it
    /// out while it is being released.
    /// </summary>
    internal bool ClearIconCache()
    {
      lock (_imageLock)
      {
        var dirty = _image != null;
        var tmp = _image;
        _image = null;
        tmp?.Dispose();

        return dirty;
      }
    }

    UITimer _flyOutDelayTimer;
    void StartFlyOutTimer()
    {
      if(_flyOutDelayTimer == null)
      {
        _flyOutDelayTimer = new UITimer();
        // The handler is added once, when the timer is created; later starts reuse the timer.
        _flyOutDelayTimer.Elapsed += OnFlyOutTimerElapsed;
      }
      _flownOut = false;
      // Interval is in seconds: a press must be held 0.75 seconds before the flyout opens instead
      // of the macro running.
      _flyOutDelayTimer.Interval = 0.75;
      _flyOutDelayTimer.Start();
    }

    void OnFlyOutTimerElapsed(object sender, EventArgs e)
    {
      KillFlyOutTimer();
      var toolBar = LinkedToolBar;
      if (toolBar != null)
      {
        CreateFlyout(toolBar);
      }
    }

    void KillFlyOutTimer()
    {
      _flyOutDelayTimer?.Stop();
    }

    /// <summary>
    /// Marks the press as consumed and stops the timer at once, then defers the actual opening with
    /// AsyncInvoke so it happens after the current mouse event has been processed.
    /// </summary>
    void CreateFlyout(RuiToolBar toolBar)
    {
      _buttonDownMode = ButtonDownMode.Unset; // sometimes mouse up does not get called
      _flownOut = true;
      KillFlyOutTimer();

      Application.Instance.AsyncInvoke(() => _CreateFlyout(toolBar));
    }

    void _CreateFlyout(RuiToolBar toolBar)
    {
      if (toolBar == null)
        return;

      // An item linking to the toolbar it is located in is refused with an error message.
      if(toolBar.Id == (ToolBarItem?.ToolBar?.Id ?? Guid.Empty))
      {
      	var message = LOC.STR("Can not link toolbar item to the toolbar it is located in", this);
        MessageBox.Show(this, message, MessageBoxCaption, MessageBoxButtons.OK, MessageBoxType.Error);
        return;
      }

      // The flyout is anchored to this button's bounds in screen coordinates, and
      // OnRunFlyoutScript receives the result from it.
      RuiToolBarFlyoutControl.FlyOutToolBarControl(this.Parent as RuiToolBarControl, toolBar, this.RectangleToScreen(Rectangle.FromSides(0, 0, this.Width, this.Height)), OnRunFlyoutScript);
    }

    /// <summary>
    /// When the flyout reports that nothing ran and this item is unlinked, the item adopts the
    /// chosen entry's left macro ids and drops its cached icon so the new macro's image is drawn.
    /// </summary>
    void OnRunFlyoutScript(object s, RuiToolBarControl.RunScriptEventArgs e, bool didRun)
    {
      if(!didRun)
      {
        // Not run content in flyout
        // only update self if content is unlinked
        if ( (ToolBarItem?.ItemLinkStyle ?? ToolbarItemLinkStyle.Unlinked) == ToolbarItemLinkStyle.Unlinked)
        {
          if( e.Item != null && e.Macro != null )
          {
            ClearIconCache();
            ToolBarItem.LeftLibMacroId = e.Item.LeftLibMacroId;
            ToolBarItem.LeftMacroId = e.Item.LeftMacroId;
            Invalidate();
          }
        }
      }
    }

    /// <summary>
    /// The two labels on each cursor match the primary and alternate actions for that modifier in
    /// GetButtonDownMode; Shift+Control shows only Edit because the alternate button with both keys
    /// is a plain click.
    /// </summary>
    static Cursor ShiftCursor { get { return ValidateCursor(ref _shiftCursor, ref _shiftCursorIsDarkMode, LOC.STR("Move"), LOC.STR("Edit") ); } }
    static Cursor ControlCursor { get { return ValidateCursor(ref _controlCursor, ref _controlCursorIsDarkMode, LOC.STR("Copy"), LOC.STR("Link") ); } }
    static Cursor ShiftControlCursor { get { return ValidateCursor(ref _shiftControlCursor, ref _shiftControlCursorIsDarkMode, LOC.STR("Edit"), null); } }

    /// <summary>
    /// Reuses the cached cursor unless the theme has switched since it was built, in which case it
    /// is disposed and rebuilt with colors for the current mode.
    /// </summary>
    static Cursor ValidateCursor(ref Cursor cursor, ref bool darkMode, string text1, string text2)
    {
      if(null != cursor && HostUtils.RunningInDarkMode != darkMode)
      {
        cursor.Dispose();
        cursor = null;
      }

      if(null == cursor)
      {
       cursor = CreateCursor(text1, text2, out darkMode);
      }
      return cursor;
    }

    static Cursor _shiftCursor;
    static bool _shiftCursorIsDarkMode;
    static Cursor _controlCursor;
    static bool _controlCursorIsDarkMode;
    static Cursor _shiftControlCursor;
    static bool _shiftControlCursorIsDarkMode;
    /// <summary>
    /// Builds a two-frame icon at scales 1 and 2 with the hotspot at the top-left; both frames
    /// write darkMode, so it reflects the theme when the cursor was built.
    /// </summary>
    static Cursor CreateCursor(string text1, string text2, out bool darkMode)
    {
      return new Cursor(
        new Icon(
          new IconFrame(1.0f, CreateCursorBitmap(1.0f, text1, text2, out darkMode)),
          new IconFrame(2.0f, CreateCursorBitmap(2.0f, text1, text2, out darkMode))
        ),
        new PointF(0.0f,0.0f)
      );
    }

    /// <summary>
    /// Draws the first label in a filled box and, if present, the second label in a box below it,
    /// shifted right. With scale 1 inflate is 5: for labels 30x12 and 25x12 the bitmap is 50x39,
    /// the first box spans (0,0)-(40,22) and the second (10,17)-(45,39).
    /// </summary>
    static Bitmap CreateCursorBitmap(float scale, string text, string otherText, out bool darkMode)
    {
      var font = EtoFonts.NormalFont;
      if(scale > 1.0f)
      {
        font = new Font(font.Typeface, font.Size * scale);
      }

      var textBounds = font.MeasureString(text);
      var otherTextBounds = string.IsNullOrEmpty(otherText) ? Size.Empty : font.MeasureString(otherText);

      var sz = textBounds;
      var inflate = 4.0f + scale;
      if(!otherTextBounds.IsEmpty )
      {
        sz.Height += otherTextBounds.Height + inflate;
        sz.Width = Math.Max(textBounds.Width, otherTextBounds.Width + inflate + inflate);
      }
      sz.Width += inflate * 3;
      sz.Height += inflate * 2;

      var answer = new Bitmap((int)sz.Width, (int)sz.Height, PixelFormat.Format32bppRgba);
      darkMode = HostUtils.RunningInDarkMode;
      using(var graph = new Graphics(answer))
      {
        var bgBrush = darkMode ? Brushes.Black : Brushes.White;
        var fgBrush = darkMode ? Brushes.White : Brushes.Black;
        graph.FillRectangle(bgBrush, RectangleF.FromSides(0.0f, 0.0f, textBounds.Width + inflate * 2, textBounds.Height + inflate * 2));
        graph.DrawText(font, fgBrush, new PointF(inflate, inflate), text);
        if(!otherTextBounds.IsEmpty)
        {
          var tl = inflate * 2.0f;
          var offset = textBounds.Height + inflate;
          graph.FillRectangle(bgBrush, RectangleF.FromSides(tl, offset, tl + otherTextBounds.Width + inflate * 2, offset + otherTextBounds.Height + inflate * 2));
          graph.DrawText(font, fgBrush, new PointF(tl + inflate , offset + inflate), otherText);
        }
      }
      return answer;
    }

    /// <summary>
    /// Opens the item editor and applies changes only when the dialog succeeds and reports edits;
    /// the icon cache is cleared only when the bitmap id changed, and the button is repainted in
    /// either case.
    /// </summary>
    void Edit()
    {
      var model = new RuiToolBarControlItemEditorModel(this);
      if (RuiToolBarControlItemEditor.Edit(model, ParentWindow) == Result.Success &&
          model.Modified)
      {
        var oldBitmapId = ToolBarItem.BitmapId;
        model.Apply(ToolBarItem);
        
        if (!ToolBarItem.BitmapId.Equals(oldBitmapId))
        {
          ClearIconCache();
        }

        Invalidate();
       }
    }

    string MessageBoxCaption => LOC.STR("Rhinoceros Toolbars", this);

  }
}
