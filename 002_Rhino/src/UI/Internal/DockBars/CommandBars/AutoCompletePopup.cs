/*
 * Shows a borderless list of command completions under or above a text box and keeps it in step
 * with what is typed. Show asks the native layer for entries matching the text before the caret,
 * writes the best match into the box with its untyped tail selected, and arms a 0.2 second timer.
 * When the timer elapses, or ShowWithoutDelay is called, ShowForReal sizes, places and displays
 * the list. Arrow keys, the wheel and the mouse move the grid selection, which is copied back into
 * the box unless suppressed. Several skip flags shared by these paths stop text the popup writes
 * itself from starting another query or write-back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Eto.Drawing;
using Eto.Forms;
using Range = Eto.Forms.Range;

using Rhino.Runtime;
using Rhino.Runtime.InteropWrappers;

namespace Rhino.UI.Internal.DockBars.CommandBars;

class AutoCompletePopup : FloatingForm
{
  // 200 was copied from RhUiWindows, seems reasonable though now not really pixel sizes.
  private const int MIN_HEIGHT_FOR_SHOWING_BELOW = 200;

  /// <summary>
  /// Added to the Windows width estimate only when the rows are taller than the space available,
  /// leaving room for a vertical scrollbar.
  /// </summary>
  private const float WINDOWS_VERTICAL_SCROLLBAR_WIDTH = 18;

  private GridView _grid;
  private TextBox _input;
  /// <summary>
  /// False while UpdatePopup rebuilds the grid, so the selection reset and data swap do not write
  /// into the input.
  /// </summary>
  private bool _enableItemChange;
  /// <summary>
  /// Text before the caret used in the last native query; UpdateList does not query again while it
  /// is unchanged and the popup is visible, and Suppress clears it to force a new query.
  /// </summary>
  private string _lastAutocompleteText;
  /// <summary>
  /// Set by SetInput when the popup writes the input; the next Show clears it and returns, and
  /// UpdateList does nothing while it is set.
  /// </summary>
  private bool _skipUpdate;
  /// <summary>
  /// While set, the best match is not written into the input and grid selection changes are not
  /// copied to it.
  /// </summary>
  private bool _skipNextTextUpdate;
  /// <summary>
  /// Carries the skip request from Show across the timer delay to ShowForReal.
  /// </summary>
  private bool _skipNextPopupUpdate;
  private UITimer _timer;
  private List<string> _items;
  /// <summary>
  /// Index into _items of the native best match, or -1; it is mirrored whenever _items is reversed.
  /// </summary>
  private int _indexOfBestCandidate = -1;
  private bool _isWaitingForTimer;
  /// <summary>
  /// Row under the last primary press, or -1 if the press missed every row.
  /// </summary>
  private int _clickedRow = -1;
  /// <summary>
  /// When true, _items is kept reversed so the first entries sit nearest the input.
  /// </summary>
  private bool _showAbove;
  private static float? s_plainTextInset;
  private readonly Func<Font> _getFont;
  private Font _font;

  /// <summary>
  /// Gets or sets a value indicating whether this <see cref="AutoCompletePopup"/> is enabled.
  /// </summary>
  public bool Enabled { get; set; }

  internal GridView Grid => _grid;
  internal IReadOnlyList<string> Items => _items;

  public event EventHandler Click;

  public AutoCompletePopup(TextBox input, Func<Font> getFont)
  {
    _getFont = getFont;
    _font    = getFont();

    EtoExtensions.UseRhinoStyle(this);
    EtoExtensions.ApplyTheme(this, this, t => t.BackgroundColor = ThemeSettings.Content.List.Enabled.Background);

    _input = input;
    _input.KeyDown   += OnInputKeyDown;
    _input.LostFocus += OnInputLostFocus;

    WindowStyle = WindowStyle.None;
    Resizable   = false;
    ShowInTaskbar = false;
    Padding = Padding.Empty;
    ShowActivated = false;

    if (Platform.IsGtk)
      CanFocus = false;

    Topmost = false;
    _grid = new GridView
    {
      Border     = BorderType.None,
      ShowHeader = false,
    };
    _grid.BackgroundColor = Colors.Transparent;
    // Each cell draws with the current _font, which UpdateFont refreshes before each display.
    _grid.CellFormatting += (s, e) => { e.Font = _font; };


    UpdateFont();

    _grid.Columns.Add(new GridColumn
    {
      DataCell = new TextBoxCell
      {
        Binding = Binding.Property<string, string>(s => s),
      },
      Expand   = true,
      AutoSize = true
    });

    _grid.SelectedItemsChanged += OnItemChanged;
    _grid.MouseDown            += OnGridMouseDown;
    _grid.MouseUp              += OnGridMouseUp;
    _grid.MouseMove            += OnGridMouseMove;
    _grid.MouseWheel           += OnGridMouseWheel;

    // Show only arms this timer; the list appears when it elapses unless Finish, Hide or
    // ShowWithoutDelay stops it first.
    _timer = new UITimer { Interval = 0.2 };
    _timer.Elapsed += OnTimerElapsed;

    Content = _grid;
  }

  /// <summary>
  /// Detaches from the input, timer and owner window so their events no longer reach this popup.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      _input.KeyDown   -= OnInputKeyDown;
      _input.LostFocus -= OnInputLostFocus;
      _timer.Stop();
      _timer.Elapsed -= OnTimerElapsed;

      this.HookOwner(false);
    }

    base.Dispose(disposing);
  }

  /// <summary>
  /// Left inset of a borderless TextBox, measured once with a throwaway box and shared by every
  /// popup.
  /// </summary>
  static float PlainTextInset
  {
    get
    {
      if (!s_plainTextInset.HasValue)
      {
        using var tb = new TextBox { ShowBorder = false };
        s_plainTextInset = tb.TextInset.Left;
      }
      return s_plainTextInset.Value;
    }
  }

  void UpdateFont()
  {
    _font = _getFont();
    // "Xg" spans ascender and descender; a measured height of 20.1 gives 21 + 2 = 23, while
    // anything up to 16 gives the 18 minimum.
    _grid.RowHeight = Math.Max(18, (int)Math.Ceiling(_font.MeasureString("Xg").Height) + 2);

    // The input's extra inset over a plain box is padded on both sides so list text lines up with
    // typed text; a negative difference becomes 0.
    int padding = (int)Math.Round(Math.Max(0, _input.TextInset.Left - PlainTextInset));
    Padding = new Padding(padding, 0, padding, 0);
  }

  void OnInputLostFocus(object sender, EventArgs e)
  {
    // Stays open when focus moved into the popup itself, as on a click in the list.
    if (!HasFocus)
      Hide();
  }

  void OnGridMouseWheel(object sender, MouseEventArgs e)
  {
    // On macOS only Alt+wheel steps the selection, elsewhere only an unmodified wheel; other
    // combinations scroll the grid normally.
    if (e.Modifiers == Keys.Alt && HostUtils.RunningOnOSX || e.Modifiers == Keys.None && !HostUtils.RunningOnOSX)
    {
      if (e.Delta.Height > 0)
        NavigatePrev();
      else
        NavigateNext();
      e.Handled = true;
    }
  }

  void OnGridMouseMove(object sender, MouseEventArgs e)
  {
    // Dragging with the primary button after a press on a row moves the selection with the
    // pointer.
    if (e.Buttons != MouseButtons.Primary)
      return;

    var cell = _grid.GetCellAt(e.Location);
    if (_clickedRow >= 0 && cell is {Item: not null, ColumnIndex: >= 0})
    {
      _grid.SelectedRow = cell.RowIndex;
      _grid.ScrollToRow(cell.RowIndex);
      e.Handled = true;
    }
  }

  void OnGridMouseUp(object sender, MouseEventArgs e)
  {
    if (_grid.SelectedRow < 0)
      return;

    var cell = _grid.GetCellAt(e.Location);
    // Click fires only when the release is over the pressed row, so a drag that ends elsewhere
    // selects without clicking.
    if (_clickedRow >= 0 && cell != null && cell.RowIndex == _clickedRow)
    {
      Click?.Invoke(this, EventArgs.Empty);
    }
  }

  void OnGridMouseDown(object sender, MouseEventArgs e)
  {
    if (e.Buttons != MouseButtons.Primary)
      return;

    // Reset on every primary press so a press outside the rows cannot reuse an earlier row.
    _clickedRow = -1;
    var cell    = _grid.GetCellAt(e.Location);
    if (cell is {Item: not null, ColumnIndex: >= 0})
    {
      _grid.SelectedRow = cell.RowIndex;
      _grid.ScrollToRow(cell.RowIndex);
      _clickedRow       = cell.RowIndex;
      e.Handled         = true;
    }
  }

  void OnInputKeyDown(object sender, KeyEventArgs e)
  {
    if (!Enabled)
      return;
    if (e.Handled)
      return;

    switch (e.Key)
    {
      case Keys.Down:
        // Arrows are consumed only when the popup is visible with items; otherwise the box handles
        // them itself.
        if (NavigateNext())
          e.Handled = true;
        break;
      case Keys.Up:
        if (NavigatePrev())
          e.Handled = true;
        break;
      case Keys.Backspace:
      case Keys.Delete:
        // While the popup is Enabled, Backspace and Delete not already handled are consumed here,
        // replacing the box's own editing.
        DeleteAtCaret(e.Key == Keys.Delete);
        e.Handled = true;
        break;
    }
  }

  public void DeleteAtCaret(bool forward)
  {
    // A Show reached while the text is replaced skips writing the best match back, so the deletion
    // is not refilled at once.
    _skipNextTextUpdate = true;
    // Drops everything from the caret on; for "LI|NE", Backspace leaves "L" and Delete leaves
    // "LI", and Backspace at position 0 leaves "".
    string text = _input.Text.Substring(0, Math.Max(0, _input.Selection.Start - (forward ? 0 : 1)));
    _input.Text = text;
    _input.Selection = Range.FromLength(text.Length, _input.Text.Length - text.Length);
    _skipNextTextUpdate = false;
  }

  #region Set TextBox Input from Popup

  private void OnItemChanged(object sender, EventArgs e)
  {
    if (_enableItemChange && !_skipNextTextUpdate)
      SetInput(SelectedText);
  }

  private bool SetInput(string value)
  {
    string txt    = _input.Text;
    int    cursor = _input.Selection.Start;
    string str2   = value;
    // Empty values are refused; identical text counts as success without touching the box.
    if (string.IsNullOrEmpty(str2)) return false;
    if (txt == str2) return true;

    // Makes the next Show ignore this change so the popup does not react to its own write.
    _skipUpdate = true;
    _input.Text = str2;

    if (cursor > str2.Length)
      cursor = str2.Length;

    // Keeps the typed part and selects the completion: "LI" with the caret at 2 and value "Line"
    // selects "ne".
    _input.Selection = Range.FromLength(cursor, _input.Text.Length - cursor);
    return true;
  }

  public string SelectedText => (_grid.SelectedItem as string) ?? string.Empty;

  #endregion

  #region Navigation

  public bool NavigateNext()
  {
    if (!Visible || _items == null)
      return false;

    // Wraps around; with no selection (-1) the first row is chosen, and each move fires
    // OnItemChanged.
    if (_grid.SelectedRow < _items.Count - 1)
      _grid.SelectedRow++;
    else
      _grid.SelectedRow = 0;

    _grid.ScrollToRow(_grid.SelectedRow);
    return true;
  }

  public bool NavigatePrev()
  {
    if (!Visible || _items == null)
      return false;

    // From the first row or from no selection, this wraps to the last row.
    if (_grid.SelectedRow > 0)
      _grid.SelectedRow--;
    else
      _grid.SelectedRow = _items.Count - 1;

    _grid.ScrollToRow(_grid.SelectedRow);
    return true;
  }
  #endregion Navigation

  #region Popup Window handling

  public void Hide()
  {
    if (IsDisposed)
      return;

    // Stops a pending delayed show so a hidden popup does not reappear when the timer elapses.
    _timer.Stop();

    // Handlers are removed before Owner is cleared because HookOwner works on the current Owner.
    HookOwner(false);
    Owner = null;

    if (Visible)
      Visible = false;
  }

  public bool AutoSelectBestCandidate { get; set; }

  public void Suppress()
  {
    // Clears every skip flag and the last prefix so the next Show starts a fresh query even for
    // the same text.
    _isWaitingForTimer = false;
    _skipUpdate = false;
    _skipNextTextUpdate = false;
    _skipNextPopupUpdate = false;
    _lastAutocompleteText = null;
    Hide();
  }

  protected override void OnGotFocus(EventArgs e)
  {
    base.OnGotFocus(e);
  }

  protected override void OnLostFocus(EventArgs e)
  {
    if (IsDisposed)
      return;

    base.OnLostFocus(e);
    Hide();
  }

  /// <summary>
  /// True from a SetInput write until the next Show consumes it.
  /// </summary>
  public bool IsUpdating => _skipUpdate;

  public void Show()
  {
    if (!Enabled)
    {
      Visible = false;
      return;
    }

    // The native autocomplete-commands setting can switch the popup off.
    if (UnsafeNativeMethods.CRhinoAppSettings_GetAutocompleteCommands(false) == false)
    {
      Visible = false;
      return;
    }

    if (_skipUpdate)
    {
      _skipUpdate = false;
      return;
    }

    UpdateList();
    SetInputText();
    // The skip request outlives this call by passing to ShowForReal through _skipNextPopupUpdate.
    _skipNextPopupUpdate = _skipNextTextUpdate;
    _skipNextTextUpdate = false;

    // With empty input the timer is not armed, so no list appears.
    if (string.IsNullOrEmpty(_input.Text))
      return;

    _timer.Start();
    _isWaitingForTimer = true;
  }

  private void SetInputText()
  {
    if (_skipNextTextUpdate)
      return;

    // The best match is written only when it indexes an existing entry.
    if (_indexOfBestCandidate != -1 && _indexOfBestCandidate < _items?.Count)
      SetInput(_items[_indexOfBestCandidate]);
  }

  internal void ShowWithoutDelay()
  {
    _timer.Stop();
    _isWaitingForTimer = false;
    ShowForReal();
  }

  void OnTimerElapsed(object sender, EventArgs e)
  {
    _isWaitingForTimer = false;
    _timer.Stop();
    ShowForReal();
  }

  void ShowForReal()
  {
    // The skip request captured by Show applies during the list and popup refresh, then is
    // cleared.
    _skipNextTextUpdate = _skipNextPopupUpdate;
    _skipNextPopupUpdate = false;
    UpdateList();
    // An empty result hides the popup instead of showing an empty list.
    if (_items == null || _items.Count == 0)
    {
      _skipNextTextUpdate = false;
      Hide();
      return;
    }

    UpdateFont();
    UpdatePopup();
    _skipNextTextUpdate = false;

    // Moves the move/resize handlers from any previous owner to the input's window before showing.
    HookOwner(false);
    Owner = _input.ParentWindow;
    HookOwner(true);
    base.Show();
  }

  void HookOwner(bool hook)
  {
    if (Platform.IsMac)
      return; // no need and it makes it worse on Mac

    var owner = Owner;

    if (owner == null || owner.IsDisposed)
      return;

    // Removing first means hooking twice does not subscribe the handlers twice.
    owner.LocationChanged -= OnOwnerLocationChanged;
    owner.SizeChanged -= OnOwnerSizeChanged;

    if (!hook)
      return;

    owner.LocationChanged += OnOwnerLocationChanged;
    owner.SizeChanged += OnOwnerSizeChanged;
  }

  void SetPopupLocation()
  {
    // Owner moves before the first display are ignored; ShowForReal sizes and places the popup
    // then.
    if (!Visible)
      return;

    SetLocation();
  }

  void OnOwnerSizeChanged(object sender, EventArgs e)=> SetPopupLocation();
  void OnOwnerLocationChanged(object sender, EventArgs e)=> SetPopupLocation();

#endregion Popup Window handling

  protected override void OnLoad(EventArgs e)
  {
    // Setup Eto Style
    // If Style is initialized in the ctor, then Eto sets both from CheckStyle and then from
    // CallInitializeFirst (essentially) at the same time and in wrong order.
    base.OnLoad(e);
    _grid.Style = "rhino-autocomplete-gridview";
  }

  protected override void OnLoadComplete(EventArgs e)
  {
    base.OnLoadComplete(e);
    // UpdatePopup sizes the form only once Loaded, so the first display is sized here.
    SetPreferredSize();
  }

  RectangleF InputRect => _input.RectangleToScreen(new Rectangle(_input.Size));

  /// <summary>
  /// Falls back to the primary screen when no screen is found for the input.
  /// </summary>
  RectangleF WorkingArea => (Screen.FromRectangle(this.InputRect) ?? Screen.PrimaryScreen).WorkingArea;

  void SetLocation()
  {
    var bounds = this.InputRect;
    // Top-left goes at the input's bottom-left, or the popup's bottom edge goes at the input's top
    // when above.
    var rect   = new RectangleF(bounds.BottomLeft, this.Size);
    if (_showAbove) rect.Y = (float)bounds.Top - rect.Height;
    this.Location = (Point)rect.Location;
  }

  void SetPreferredSize()
  {
    var bounds = this.InputRect;
    var wa = this.WorkingArea;

    // Space between the input and the working area edge on the chosen side.
    var availableHeight = _showAbove
      ? bounds.Top - wa.Top
      : wa.Bottom - bounds.Bottom;

    var rect = new RectangleF(bounds.BottomLeft, this.GetSizeOfPopup(availableHeight));
    if (_showAbove)//move on top of the box
      rect.Y = (float)bounds.Top - rect.Height;

    // Clips the popup to the working area so it never extends off screen.
    rect.Intersect(wa);

    Bounds = (Rectangle)rect;
  }

  SizeF GetSizeOfPopup(float availableHeight)
  {
    // Other platforms let the grid report its own size, unbounded in width.
    if (!HostUtils.RunningOnWindows)
    {
      return
        this.Content.GetPreferredSize(new SizeF(float.PositiveInfinity, availableHeight)) +
        this.Padding.Size;
    }

    if (_items == null)
      return SizeF.Empty;

    var font = _font;

    // Based on RhUiWindows::IsItemAppearanceTheSame from this very hellish C++ file
    var itemsSize = SizeF.Empty;
    foreach (var item in _items)
    {
      var s = font.MeasureString(item);
      itemsSize.Width = Math.Max(itemsSize.Width, s.Width);
    }
    itemsSize.Width = (float)Math.Ceiling(itemsSize.Width);

    // Ten rows of height 20 give 200 + 5 = 205; if only 150 is available, the scrollbar width is
    // added to the width.
    itemsSize.Height = _items.Count * _grid.RowHeight;

    itemsSize += new SizeF(8, 5);

    if (itemsSize.Height > availableHeight)
      itemsSize.Width += WINDOWS_VERTICAL_SCROLLBAR_WIDTH;

    return itemsSize;
  }

  bool UpdateList()
  {
    if (_skipUpdate)
      return false;

    string text = _input.Text;
    var range = _input.Selection;
    // Only text before the caret is matched, so a selected completion tail is ignored.
    string autocompleteText = text.Substring(0, range.Start);

    if (autocompleteText == _lastAutocompleteText && Visible)
      return false;

    _lastAutocompleteText = autocompleteText;
    using var items = new ClassArrayString();

    _indexOfBestCandidate = -1;
    // Fills items and sets the best index, which stays -1 when no best match is reported.
    UnsafeNativeMethods.RHC_GetAutocmpleteEntries(autocompleteText, items.NonConstPointer(), ref _indexOfBestCandidate);

    if (items.Count == 0)
    {
      _items = null;
      return false;
    }

    string[] arr = items.ToArray();
    for (int i = 0; i < arr.Length; i++)
    {
      // Null entries become empty strings before binding.
      if (arr[i] == null)
        arr[i] = string.Empty;
    }

    _items = arr.ToList();

    if (_showAbove)
    {
      // Mirrors the best index: with 5 items, index 1 becomes 3.
      _items.Reverse();
      if (_indexOfBestCandidate >= 0)
        _indexOfBestCandidate = (_items.Count - 1) - _indexOfBestCandidate;
    }

    return true;
  }

  void UpdatePopup()
  {
    var rect = InputRect;
    var screenRect = WorkingArea;

    // Shows above when fewer than 200 units remain below, e.g. input bottom 900 and area bottom
    // 1040 gives 1100 > 1040.
    var noSpaceOnFloor = rect.BottomLeft.Y + MIN_HEIGHT_FOR_SHOWING_BELOW > screenRect.Bottom;
    if (_showAbove != noSpaceOnFloor)
    {
      _showAbove = noSpaceOnFloor;

      if (_showAbove && _items != null)
      {
        _items.Reverse();
        if (_indexOfBestCandidate >= 0)
          _indexOfBestCandidate = (_items.Count - 1) - _indexOfBestCandidate;
      }
    }

    _enableItemChange = false;
    _grid.SelectedRow = -1;
    _grid.DataStore   = _items;

    // A row selected before the window is visible is scrolled to after it appears, through
    // AsyncInvoke.
    if (AutoSelectBestCandidate && _indexOfBestCandidate >= 0)
    {
      _grid.SelectedRow = _indexOfBestCandidate;
      if (Visible)
      {
        _grid.ScrollToRow(_indexOfBestCandidate);
      }
      else
      {
        Application.Instance.AsyncInvoke(() => _grid.ScrollToRow(_indexOfBestCandidate));
      }

    }
    else if (_showAbove)
    {
      if (_items?.Count > 0)
      {
        if (Visible)
        {
          _grid.ScrollToRow(_items.Count - 1);
        }
        else
        {
          // on Mac, the selected row is not visible until the window is visible, so we need to
          // scroll the grid after it is made visible
          Application.Instance.AsyncInvoke(() => _grid.ScrollToRow(_items.Count - 1));
        }
      }
    }

    _enableItemChange = true;

    if (Loaded)
    {
      SetPreferredSize();
    }
    _skipNextTextUpdate = false;
  }

  public void Finish()
  {
    // Cancels a pending show but still applies the best match to the input without displaying the
    // list.
    if (_isWaitingForTimer)
    {
      _isWaitingForTimer = false;
      _timer.Stop();
      UpdateList();
      SetInputText();
    }
  }
}

/// <summary>
/// The served Eto.Forms (2.13) has no TextBox.TextInset; every box reports no inset, so the list
/// gets no extra padding.
/// </summary>
file static class TextBoxInset
{
  extension(TextBox textBox)
  {
    public Padding TextInset => Padding.Empty;
  }
}
