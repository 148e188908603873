/*
 * Holds the state behind a small vector image editor. It keeps an ordered list of SVG elements
 * drawn in list order, undo and redo stacks of records that add, delete or replace elements by
 * index, the current tool and its active command, and stroke and fill settings bound to an Eto
 * panel. The view's mouse and key handlers feed into it: screen points are mapped into a world of
 * WorldSize units and snapped to half units before they reach the active command or move selected
 * elements. Hit testing paints every element into an offscreen bitmap in a color that encodes its
 * serial number and grip, then reads the pixel under the cursor. Edits that change the list push
 * an undo record and clear the redo stack, and repaints go through the Drawable supplied by
 * SetDrawable.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text;
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.Geometry;
using Rhino.Runtime;
using Rhino.UI;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  /// <summary>
  /// ViewModel supplies the SetProperty and RaisePropertyChanged calls used by the bindable
  /// properties; Dispose only releases the hit-test bitmap.
  /// </summary>
  sealed class SSE_SvgViewModel8: ViewModel, IDisposable
  {
    public static string HelpURL => "toolbarsandmenus/image_editor.htm";

    /// <summary>
    /// Drawing order is list order: index 0 is painted first and so lies at the bottom, and undo
    /// records store indices into this list.
    /// </summary>
    List<SvgElement> _elementList = new List<SvgElement>();
    /// <summary>
    /// DrawObjects sets this to the element it is painting, so SelectionBufferColor can return that
    /// element's hit color; it is null outside a draw pass.
    /// </summary>
    SvgElement _elementBeingDrawn;

    // Undo / Redo
    Stack<UndoRedoRecord> _undoStack = new Stack<UndoRedoRecord>();
    /// <summary>
    /// Any new edit clears this stack, so Redo only applies right after Undo.
    /// </summary>
    Stack<UndoRedoRecord> _redoStack = new Stack<UndoRedoRecord>();

    /// <summary>
    /// Holds serial numbers of other selected elements, queued by a plain click on an already
    /// selected element; OnMouseUp unselects them unless a drag in OnMouseMove cleared the queue
    /// first.
    /// </summary>
    List<uint> _elementsToDeselectOnMouseUp = new List<uint>();
    bool _darkMode = false;
    /// <summary>
    /// World units used by the SVG viewBox and by both screen transforms.
    /// </summary>
    Size _worldSize = new Size(48, 48);
    Bitmap _selectionBuffer; // secret double-buffer for element selection

    // last mouse click point in pixel coords
    PointF _mouseDownPoint;

    Drawable _drawable;

    public SSE_SvgViewModel8(string svg)
    {
    }

    public void SetDrawable(Drawable drawable)
    {
      _drawable = drawable;
    }

    public void Dispose()
    {
      // The bitmap is recreated on the next select-mode click, so disposing it only costs a
      // rebuild.
      _selectionBuffer?.Dispose();
      _selectionBuffer = null;
    }

    /// <summary>
    /// Command for the current drawing tool. It receives snapped world points from the mouse
    /// handlers and draws its preview last in DrawObjects. When it is null, Delete works and Space
    /// or Enter repeats the last tool.
    /// </summary>
    SvgCommand _activeCommand;
    int _statusBarSerialNumber;

    public int StatusBarSerialNumber
    {
      get { return _statusBarSerialNumber; }
      // Works only as a change counter: MouseWorldPoint increments it each time the cursor's world
      // point moves, which gives listeners a property change to react to.
      set { SetProperty(value, ref _statusBarSerialNumber, nameof(StatusBarSerialNumber)); }
    }

    public bool DarkMode
    {
      get { return _darkMode; }
      set
      {
        SetProperty(value, ref _darkMode, nameof(DarkMode));
        InvalidateDrawable();
      }
    }


    // Get the element with a serial number. Serial numbers are handy for identifying elements
    // even after a deep-copy or some other change to their internal state.
    private SvgElement FindBySerialNumber(uint serialNumber)
    {
      // Linear scan that returns the first element with the serial number, or null when none has
      // it.
      foreach (var  element in _elementList)
      {
        if (element.SerialNumber == serialNumber)
          return element;
      }
      return null;
    }

    public string ComposeSvgString()
    {
      // Returns null rather than an empty svg tag, and Export treats that as nothing to save.
      if (_elementList.Count < 1)
        return null;

      var sb = new StringBuilder();
      // The viewBox comes from WorldSize, for example "0 0 48 48" with the default size.
      sb.AppendLine($"<svg viewBox=\"0 0 {WorldSize.Width} {WorldSize.Height}\" xmlns=\"http://www.w3.org/2000/svg\">");
      foreach (var element in _elementList)
      {
        var str = element.ComposeSvgString(this);
        // Elements that compose to blank text are left out of the output.
        if (!string.IsNullOrWhiteSpace(str))
          sb.AppendLine(str);
      }
      sb.AppendLine( "</svg>");
      return sb.ToString();
    }

    #region ViewModel-related methods

    /// <summary>
    /// The Command key on macOS and Control elsewhere, used for the undo and redo shortcuts.
    /// </summary>
    static Keys ModifierKey { get; } = Rhino.Runtime.HostUtils.RunningOnOSX ? Keys.Application : Keys.Control;

    public void OnKeyDown(object sender, KeyEventArgs e)
    {
      if (e.IsKeyDown(Keys.Z, ModifierKey))
        Undo();
      else if (e.IsKeyDown(Keys.Y, ModifierKey))
        Redo();
      else if (e.IsKeyDown(Keys.Escape))
      {
        // Escape clears every selection and ends any running command, which returns the editor to
        // the Select tool.
        foreach (var element in _elementList)
          element.Unselect();
        EndCommand();
        InvalidateDrawable();
      }
      else if (e.IsKeyDown(Keys.Delete))
      {
        // Deletion only happens when no command is active; while one runs, Delete does nothing
        // here.
        if (_activeCommand == null)
        {
          // delete all selected top-level objects
          var toBeDeleted = new List<Tuple<SvgElement, int>>();
          var remainder = new List<SvgElement>();
          // Splits the list in one pass. Selected top-level elements are kept with their original
          // indices in ascending order, and the rest keep their relative order. The ascending
          // order is what lets Undo reinsert them one by one at their old positions.
          for (int i = 0; i < _elementList.Count; i++)
          {
            var element = _elementList[i];
            if (element.IsTopLevelObjectSelected)
            {
              toBeDeleted.Add(Tuple.Create(element, i));
            }
            else
            {
              remainder.Add(element);
            }
          }
          if (toBeDeleted.Count > 0)
          {
            var rr = UndoRedoRecord.CreateDeleteElementsRecord(toBeDeleted);
            _undoStack.Push(rr);
            _redoStack.Clear();
            // The list is replaced by the remainder rather than edited in place, and nothing is
            // recorded when nothing was selected.
            _elementList = remainder;
          }
          InvalidateDrawable();
        }
      }
      else if (e.IsKeyDown(Keys.Space) || e.IsKeyDown(Keys.Enter))
      {
        // Space or Enter finishes the running command; with none running, it restarts the last
        // tool remembered by EndCommand.
        if (_activeCommand != null)
        {
          _activeCommand.EndCommand();
        }
        else
        {
          RepeatCommand();
        }
      }
    }

    /// <summary>
    /// Pops the latest record, moves it to the redo stack and reverses it; an empty stack does
    /// nothing.
    /// </summary>
    public void Undo()
    {
      if (_undoStack.Count < 1)
        return;
      var rr = _undoStack.Pop();
      _redoStack.Push(rr);
      if (rr.IsAddElementRecord)
      {
        var added = rr.ElementsAdded();
        foreach (var t in added)
        {
          var (element, _) = t;
          // Removes by reference, so the exact instance that was added must still be in the list.
          _elementList.Remove(element);
        }
      }
      else if (rr.IsDeleteElementsRecord)
      {
        var removed = rr.ElementsDeleted();
        foreach (var t in removed)
        {
          var (element, index) = t;
          // Records are reinserted in stored order. Example: deleting B at 1 and D at 3 from
          // [A,B,C,D] leaves [A,C]. B goes in at 1, giving [A,B,C]; index 3 is not below the count
          // of 3, so D is appended, giving [A,B,C,D] again.
          if (index < _elementList.Count)
            _elementList.Insert(index, element);
          else
            _elementList.Add(element);
        }
      }
      else if (rr.IsRepleceElementsRecord)
      {
        // For a replace, each slot gets back its original element, and an index past the end of
        // the list is skipped.
        var removed = rr.ElementsDeleted();
        foreach (var t in removed)
        {
          var (element, index) = t;
          if (index < _elementList.Count)
          {
            _elementList[index] = element;
          }
        }
      }
      InvalidateDrawable();
    }

    public void Redo()
    {
      if (_redoStack.Count < 1)
        return;
      // Mirrors Undo with the roles swapped: adds are reinserted, deletes are removed by
      // reference, and replaced slots get the new elements back.
      var rr = _redoStack.Pop();
      _undoStack.Push(rr);
      if (rr.IsAddElementRecord)
      {
        var added = rr.ElementsAdded();
        foreach (var t in added)
        {
          var (element, index) = t;
          // Uses the same insert-or-append rule as Undo uses for deletes, so an element added at
          // the end returns to the end.
          if (index < _elementList.Count)
            _elementList.Insert(index, element);
          else
            _elementList.Add(element);
        }
      }
      else if (rr.IsDeleteElementsRecord)
      {
        var removed =rr.ElementsDeleted();
        foreach (var t in removed)
        {
          var (element, _) = t;
          _elementList.Remove(element);
        }
      }
      else if (rr.IsRepleceElementsRecord)
      {
        var removed = rr.ElementsAdded();
        foreach (var t in removed)
        {
          var (element, index) = t;
          if (index < _elementList.Count)
          {
            _elementList[index] = element;
          }
        }
      }
      InvalidateDrawable();
    }

    public Command NewCommand()
    {
      var cmd = new Command { MenuText = "New" };
      cmd.Executed += (s, e) =>
      {
        // New empties the drawing and both stacks, so New itself cannot be undone.
        _elementList.Clear();
        _undoStack.Clear();
        _redoStack.Clear();
        InvalidateDrawable();
      };
      return cmd;
    }

    public Command ImportCommand(Window window)
    {
      var cmd = new Command { MenuText = "Import..." };
      cmd.Executed += (s, e) =>
      {
        var openFileDialog = new OpenFileDialog();
        openFileDialog.Filters.Add(new FileFilter("supported formats", new[]{".svg", "bmp", "png", "jpg"}));
        var dlgResult = openFileDialog.ShowDialog(window);

        if (dlgResult == DialogResult.Ok)
        {
          var fileName = openFileDialog.FileName;

          // Only the file extension picks the branch: SVG text becomes a file element, and
          // anything else is loaded as a bitmap.
          if (fileName.EndsWith(".svg", StringComparison.OrdinalIgnoreCase))
          {
            var str = System.IO.File.ReadAllText(fileName);
            AddElement(new SvgFileElement(str));
          }
          else
          {
            var bmp = new Bitmap(fileName);
            // Imported bitmaps go to the bottom of the drawing order with an add record at index 0.
            // SVG files go through AddElement, which is undoable.
            var imageElement = new SvgImageElement(bmp);
            _elementList.Insert(0, imageElement);
            _undoStack.Push(UndoRedoRecord.CreateAddElementRecord(imageElement, 0));
            _redoStack.Clear();
          }
          InvalidateDrawable();
        }
      };
      return cmd;
    }

    public Command ExportCommand(Window window)
    {
      var cmd = new Command { MenuText = "Export..." };
      cmd.Executed += (s, e) =>
      {
        // Export does nothing, not even show the dialog, when there is nothing to compose.
        var svgString = ComposeSvgString();
        if (string.IsNullOrWhiteSpace(svgString))
          return;

        var saveFileDialog = new SaveFileDialog();
        saveFileDialog.Filters.Add(new FileFilter("svg", new[]{ ".svg" }));
        var dlgResult = saveFileDialog.ShowDialog(window);

        if (dlgResult == DialogResult.Ok)
        {
          var fileName = saveFileDialog.FileName;

         // Overwrites the chosen file with the composed markup.
         System.IO.File.WriteAllText(fileName, svgString);
        }
      };
      return cmd;
    }

    Size _drawableSize = Size.Empty;
    public Size DrawableSize
    {
      get => _drawableSize;
      set => SetProperty(value, ref _drawableSize, nameof(DrawableSize));
    }

    Rectangle _drawableViewportRect = Rectangle.Empty;

    public Rectangle DrawableViewportRect
    {
      get => _drawableViewportRect;
      set => SetProperty(value, ref _drawableViewportRect, nameof(DrawableViewportRect));
    }

    public Size WorldSize
    {
      get => _worldSize;
      private set => _worldSize = value;
    }

    void InvalidateDrawable()
    {
      // Repaint requests are dropped until SetDrawable has supplied a control.
      _drawable?.Invalidate();
    }

    /// <summary>
    /// Because the field is static, the grid setting is shared by every instance of the view model.
    /// </summary>
    static bool _drawGrid = true;

    public bool DrawGrid
    {
      get => _drawGrid;
      set => SetProperty(value, ref _drawGrid, nameof(DrawGrid));
    }

    /// <summary>
    /// Parses an integer and falls back to a float rounded up: "2" gives 2, "2.3" gives 3 and
    /// "-2.5" gives -2. Blank or unparsable text returns false with value 0.
    /// </summary>
    bool TryGetInt(string s, out int value)
    {
      if (!string.IsNullOrWhiteSpace(s))
      {
        if (int.TryParse(s, out value))
          return true;
        if (float.TryParse(s, out var f))
        {
          value = (int)Math.Ceiling(f);
          return true;
        }
      }
      value = 0;
      return false;
    }

    #endregion

    // ------ Stroke Color ------
    static SvgEditorCommands _selectedTool = SvgEditorCommands.Select;
    /// <summary>
    /// These settings are static, so every instance of the view model shares the current tool,
    /// colors, width, cap and join, and the settings outlive any one instance.
    /// </summary>
    static Color _strokeColor = Colors.Black;
    static float _strokeWidth = 1f;
    static string _lineCap = "Butt";
    static string _lineJoin = "Miter";
    static Color _fillColor = Colors.Transparent;
    static Color _strokeColorDark = Colors.White;
    static Color _fillColorDark = Colors.Transparent;


    /// <summary>
    /// Applies one attribute from this view model's current settings to the selected elements. Each
    /// selected element is cloned with its dynamic transform baked in, and the clone is updated.
    /// Only if at least one clone reports a change are the clones swapped into the list under one
    /// replace record. Elements the active command adds to the dynamic list are updated in place
    /// with no undo record.
    /// </summary>
    void UpdateAttributesForSelectedEements(SvgElementAttributeFlags which)
    {
      var surviving = new List<int>();
      var toBeReplaced = new List<SvgElement>();
      var replaceWith = new List<SvgElement>();

      // also take care of dynamic element
      var dynamicList = new List<SvgElement>();

      for(int i = 0; i < _elementList.Count; i++)
      {
        var element = _elementList[i];
        if (element.IsSelectedOrHasSelectedGrips)
        {
          surviving.Add(i);
          toBeReplaced.Add(element);
          // Cloning leaves the originals intact for the undo record; the entry in surviving pairs
          // each clone with its slot.
          replaceWith.Add(element.CloneWithAppliedTransform());
        }
      }

      if (_activeCommand != null)
        _activeCommand.AddToAttributeUpdateList(dynamicList);

      // With nothing selected and nothing offered by the command, the setter only stores the new
      // value for later use.
      if (replaceWith.Count == 0 && dynamicList.Count == 0)
        return; // absolutely nothing is selected

      bool undoable = false;
      foreach (var element in replaceWith)
      {
        // UpdateAttributes is on the left of the ||, so it runs on every clone even after one has
        // returned true.
        undoable = element.UpdateAttributes(which, this) || undoable;
      }
      foreach (var element in dynamicList)
      {
        element.UpdateAttributes(which, this);
      }

      // When no clone changed, the clones are dropped and the list stays as it was.
      if ((replaceWith.Count > 0) && undoable)
      {
        var rr = UndoRedoRecord.CreateReplaceElementsRecord(surviving, toBeReplaced, replaceWith);
        _undoStack.Push(rr);
        _redoStack.Clear();
        for (int i = 0; i < surviving.Count; i++)
        {
          int index = surviving[i];
          _elementList[index] = replaceWith[i];
        }
      }
    }

    public Color StrokeColor
    {
      get => _strokeColor;
      set
      {
        // The value is stored before the update so that UpdateAttributes, which receives this view
        // model, works from the new setting.
        SetProperty(value, ref _strokeColor, nameof(StrokeColor));
        UpdateAttributesForSelectedEements(SvgElementAttributeFlags.StrokeColor);
        InvalidateDrawable();
      }
    }

    public float StrokeWidth
    {
      get => ClampPenWidth(_strokeWidth);
      set
      {
        // The width is clamped on both store and read, so 0 or a negative width becomes 0.1.
        SetProperty(ClampPenWidth(value), ref _strokeWidth, nameof(StrokeWidth));
        UpdateAttributesForSelectedEements(SvgElementAttributeFlags.StrokeWidth);
        InvalidateDrawable();
      }
    }

    public Color StrokeColorDark
    {
      get => _strokeColorDark;
      set
      {
        SetProperty(value, ref _strokeColorDark, nameof(StrokeColorDark));
        UpdateAttributesForSelectedEements(SvgElementAttributeFlags.StrokeColorDark);
        InvalidateDrawable();
      }
    }

    static float ClampPenWidth(float value) => Math.Max(MinPenWidth, value);
    public static float MinPenWidth => 0.1f;
    public static float MaxPenWidth => 48f;


    // ------ Fill Color ------
    public Color FillColor
    {
      get => _fillColor;
      set
      {
        SetProperty(value, ref _fillColor, nameof(FillColor));
        UpdateAttributesForSelectedEements(SvgElementAttributeFlags.FillColor);
        InvalidateDrawable();
      }
    }
    public Color FillColorDark
    {
      get => _fillColorDark;
      set
      {
        SetProperty(value, ref _fillColorDark, nameof(FillColorDark));
        UpdateAttributesForSelectedEements(SvgElementAttributeFlags.FillColorDark);
      }
    }

    public List<string> LineCapNames
    {
      get
      {
        // Builds a fresh list on each read; after lowercasing, the names match the cases in
        // LineCapStyleFromString.
        var names = new List<string>
        {
          "Butt",
          "Round",
          "Square"
        };
        return names;
      }
    }

    public List<string> LineJoinNames
    {
      get
      {
        var names = new List<string>
        {
          "Miter",
          "Bevel",
          "Round",
        };
        return names;
      }
    }

    /// <summary>
    /// Case-insensitive mapping, so "ROUND" gives Round; any unknown text falls back to Butt, which
    /// is also the initial value.
    /// </summary>
    static PenLineCap LineCapStyleFromString(string s)
    {
      var value = PenLineCap.Butt;
      s = s.ToLowerInvariant();
      switch (s)
      {
        case "butt": value = PenLineCap.Butt; break;
        case "round": value = PenLineCap.Round; break;
        case "square": value = PenLineCap.Square; break;
      }
      return value;
    }

    /// <summary>
    /// Uses the same scheme as the cap mapping; unknown text gives Miter.
    /// </summary>
    static PenLineJoin LineJoinStyleFromString(string s)
    {
      var value = PenLineJoin.Miter;
      s = s.ToLowerInvariant();
      switch (s)
      {
        case "miter": value = PenLineJoin.Miter; break;
        case "bevel": value = PenLineJoin.Bevel; break;
        case "round": value = PenLineJoin.Round; break;
      }
      return value;
    }

    public string LineCap
    {
      get => _lineCap;
      set
      {
        SetProperty(value, ref _lineCap, nameof(LineCap));
        UpdateAttributesForSelectedEements(SvgElementAttributeFlags.LineCap);
        InvalidateDrawable();
      }
    }


    public string LineJoin
    {
      get => _lineJoin;
      set
      {
        SetProperty(value, ref _lineJoin, nameof(LineJoin));
        UpdateAttributesForSelectedEements(SvgElementAttributeFlags.LineJoin);
        InvalidateDrawable();
      }
    }

    /// <summary>
    /// Typed form of LineCap, computed on each read from the stored name.
    /// </summary>
    public PenLineCap LineCapValue
    {
      get { return LineCapStyleFromString(LineCap); }
    }

    public PenLineJoin LineJoinValue
    {
      get { return LineJoinStyleFromString(LineJoin); }
    }



    /// <summary>
    /// Order matters here: Select and LayerStack come first, and the mouse handlers treat any tool
    /// up to LayerStack as select mode.
    /// </summary>
    public enum SvgEditorCommands
    {
      Select,
      LayerStack,
      Line,
      Polyline,
      Curve,
      Point,
      Rectangle,
      Ellipse,
      Text,
    }

    public SvgEditorCommands RunningCommand
    {
      get => _selectedTool;
      set
      {
        // These names match the enabled-flag properties below; for example, Line gives
        // "LineToolEnabled".
        var oldSelectName = _selectedTool.ToString() + "ToolEnabled";
        var newSelectName = value.ToString() + "ToolEnabled";
        // A new command object is made only when the tool actually changes, and ActiveToolPanel is
        // announced only then.
        if (_selectedTool != value)
        {
          _selectedTool = value;
          _activeCommand = SvgCommand.Create(_selectedTool, this);
          RaisePropertyChanged("ActiveToolPanel");
        }
        // Both enabled flags are raised even when the tool did not change, so listeners re-read
        // both states.
        RaisePropertyChanged(oldSelectName);
        RaisePropertyChanged(newSelectName);
      }
    }
    public bool SelectToolEnabled => _selectedTool == SvgEditorCommands.Select;
    public bool LayerStackToolEnabled => _selectedTool == SvgEditorCommands.LayerStack;
    public bool LineToolEnabled => _selectedTool == SvgEditorCommands.Line;
    public bool PolylineToolEnabled => _selectedTool == SvgEditorCommands.Polyline;
    public bool PointToolEnabled => _selectedTool == SvgEditorCommands.Point;
    public bool CurveToolEnabled => _selectedTool == SvgEditorCommands.Curve;
    public bool RectangleToolEnabled => _selectedTool == SvgEditorCommands.Rectangle;
    public bool EllipseToolEnabled => _selectedTool == SvgEditorCommands.Ellipse;
    public bool TextToolEnabled => _selectedTool == SvgEditorCommands.Text;

    public void OnLeftButtonDown(MouseEventArgs e)
    {
      // Clears any deselection left queued from an earlier click.
      _elementsToDeselectOnMouseUp.Clear();
      var mouseLocation = e.Location;
      // Kept in pixel coordinates; OnMouseMove snaps it again to measure the drag distance.
      _mouseDownPoint = mouseLocation;

      // factor in current tool to decide how to handle a left button down event
      var selectMode = RunningCommand <= SvgEditorCommands.LayerStack;
      // In select mode, clicks go to pixel hit testing instead of to a command.
      if (selectMode)
      {
        MouseDownSelect(e);
        return;
      }

      // some other command is already running.
      if (_activeCommand == null)
        return;

      // compute mouse position in world coords, and snap it
      SnapMousePoint(mouseLocation, out var snappedWorldPoint, out var _);

      var newMouseDown = new Point2d(snappedWorldPoint.X, snappedWorldPoint.Y);
      // Shift counts only when it is the sole modifier, because the comparison is an equality.
      var shiftlKey = e.Modifiers == Keys.Shift;
      _activeCommand.OnMouseDown(newMouseDown, shiftlKey);
      InvalidateDrawable();
    }

    /// <summary>
    /// Hit tests by repainting all elements into an offscreen bitmap the size of the drawable, with
    /// each element and grip painted in a color from ColorFromSerialNumber. It then decodes the
    /// pixel under the cursor and changes the selection according to Shift, Control or a plain
    /// click.
    /// </summary>
    void MouseDownSelect(MouseEventArgs e)
    {
      // If nothing is drawn, don't call me
      if (_drawableSize.Width < 1 || _drawableSize.Height < 1)
        return;

      if (_elementList.Count == 0)
        return;

      // The buffer is kept between clicks and rebuilt only when the drawable size has changed,
      // because the pixel lookup uses the click's drawable coordinates.
      if (_selectionBuffer != null && _selectionBuffer.Size != _drawableSize)
      {
        _selectionBuffer.Dispose();
        _selectionBuffer = null;
      }
      if (_selectionBuffer == null)
      {
        _selectionBuffer = new Bitmap(_drawableSize, PixelFormat.Format32bppRgba);
      }

      using (var g = new Graphics(_selectionBuffer))
      {
        // Antialiasing and interpolation are off so that edge pixels keep the exact encoded color
        // instead of a blend that would decode to a different serial number.
        g.AntiAlias = false;
        g.ImageInterpolation = ImageInterpolation.None;
        g.Clear(Colors.Transparent);

        // The flag marks the hit-color pass. Both passes run in the same order as on screen, so
        // selected elements and their grips lie on top and win overlapping hits.
        CreatingSelectionBuffer = true;
        DrawObjects(g, true);
        DrawObjects(g, false);
        CreatingSelectionBuffer = false;
      }

      _elementsToDeselectOnMouseUp.Clear();
      // Records the selection before this click; the Shift branch uses it to decide whether a grip
      // can be picked.
      var savedSelectedElements = new List<uint>();
      foreach(var element in _elementList)
      {
        if (element.IsSelectedOrHasSelectedGrips)
          savedSelectedElements.Add(element.SerialNumber);
      }

      // Retrieve color at expected position
      var location = e.Location;
      var selectColor = _selectionBuffer.GetPixel(new Point(location));
      // A pixel that is not fully opaque decodes to serial 0 and grip 255.
      SerialNumberFromColor(selectColor, out var serialNumber, out var gripId);
      var element2 = FindBySerialNumber(serialNumber);

      // handle hit logic
      if (e.Modifiers == Keys.Shift)
      {
        if (element2 != null)
        {
          // Add grip if an element with existing selected grips is hit
          // Select onlygip if an element with that does not have selected grips
          // is hit.
          byte[] grips = null;
          // A grip id of 255 means the element body, and any lower id means a grip was under the
          // cursor.
          if (gripId < 255)
            grips = new byte[] { gripId };
          // Grips are passed on only when exactly one element was selected before the click and it
          // is the one under the cursor.
          if (savedSelectedElements.Count != 1 || savedSelectedElements[0] != serialNumber)
            grips = null; // only grab grips when this element itself is hit
          element2.Select(grips);
        }
      }
      else if (e.Modifiers == Keys.Control && element2 != null)
      {
        // Toggle selection state of grip or element
        if (element2.IsSelectedOrHasSelectedGrips)
          element2.Unselect();
        else
        {
          element2.Select(null); // selecting a grip only makes sense if grips are already selected
        }
      }
      else
      {
        if (element2 != null)
        {
          // Select grip if element already has selected grips and a grip is
          // hit. Otherwise, treat it as a hit on the element body.
          byte[] grips = null;
          if (gripId < 255)
            grips = new byte[] { gripId };

          // Read before Select, since Select changes the very state being tested.
          var hasSelectedGrips = element2.IsSelectedOrHasSelectedGrips;
          element2.Select(grips);

          if (hasSelectedGrips)
          {
            // This is a special case - hit on an already selected grip. update
            // element's selection state when the mouse is not down. This
            // matches local Rhino behavior.
            foreach(var element in _elementList)
            {
              // Deferring the deselection lets a drag that starts on a selected element move the
              // whole selection. OnMouseMove clears this queue once the drag begins, so only a
              // click without movement narrows the selection.
              if (element.SerialNumber != serialNumber && element.IsSelectedOrHasSelectedGrips)
              {
                _elementsToDeselectOnMouseUp.Add(element.SerialNumber);
              }
            }
          }
          else
          {
            // Deselect all other elements if non-selected element was hit
            foreach (var element in _elementList)
            {
              if (element.SerialNumber != serialNumber)
                element.Unselect();
            }
          }
        }
        else
        {
          // In this case nothing was hit, so deselect everything
          foreach (var element in _elementList)
            element.Unselect();
        }
      }

      InvalidateDrawable();
    }

    /// <summary>
    /// Maps a pixel point to world units, rounds each coordinate to the nearest half unit, and maps
    /// the rounded point back to pixels. Example: at 10 pixels per unit, a world x of 3.26 doubles
    /// to 6.52, rounds to 7 and halves to 3.5, which maps back to 35 pixels right of the viewport's
    /// left edge.
    /// </summary>
    void SnapMousePoint(PointF mouseLocation, out PointF snappedWorldPoint, out PointF snappedMousePoint)
    {
      // compute mouse position in world coords, and snap it
      var xform = ScreenToWorldTransform();
      var point2d = new Point2d(mouseLocation.X, mouseLocation.Y);
      point2d.Transform(xform);
      point2d.X = Math.Round(point2d.X * 2) * .5;
      point2d.Y = Math.Round(point2d.Y * 2) * .5;
      snappedWorldPoint = new PointF((float)point2d.X, (float)point2d.Y);

      // now compute snapped mouse coords.
      xform = WorldToScreenTransform();
      point2d.Transform(xform);
      snappedMousePoint = new PointF((float)point2d.X, (float)point2d.Y);
    }

    public PointF MouseWorldPoint
    {
      get { return _mouseWorldPoint; }
      set
      {
        // Changes of 0.01 world units or less on both axes are ignored, so the counter only
        // advances on a real move; with half-unit snapping, that means a new snap cell.
        if(Math.Abs(value.X - _mouseWorldPoint.X) > 0.01f || Math.Abs(value.Y - _mouseWorldPoint.Y) > 0.01)
        {
          _mouseWorldPoint = value;
          StatusBarSerialNumber++;
        }
      }
    }

    public void OnMouseMove(PointF mouseLocation, bool leftButtonDown, bool shiftKeyPressed)
    {
      // Every move updates the world coordinate, whatever tool is active.
      SnapMousePoint(mouseLocation, out var snappedWorldPoint, out var _);
      MouseWorldPoint = snappedWorldPoint;

      // move selected element(s)

      var selectMode = RunningCommand <= SvgEditorCommands.LayerStack;
      if(selectMode && leftButtonDown)
      {
        // Any drag cancels the deselection deferred by the click.
        _elementsToDeselectOnMouseUp.Clear();
        // find delta movement
        SnapMousePoint(_mouseDownPoint, out var prevPos, out var _);
        // The delta is measured from the snapped mouse-down point rather than the previous move,
        // so each call passes the whole offset since the press. Example: pressed at world x 2.0
        // and now at 3.5, the translation is 1.5.
        Vector3d delta = new Vector3d(snappedWorldPoint.X - prevPos.X, snappedWorldPoint.Y - prevPos.Y, 0);
        foreach (var element in _elementList)
        {
          if (element.IsSelectedOrHasSelectedGrips)
          {
            element.SetDynamicTransform(Transform.Translation(delta));
          }
        }
        InvalidateDrawable();
      }

      // active command
      if (_activeCommand != null)
      {
        // The active command gets every move, whether or not the button is down.
        _activeCommand.OnMouseMove(new Point2d(snappedWorldPoint.X, snappedWorldPoint.Y), shiftKeyPressed);
        InvalidateDrawable();
      }
    }

    /// <summary>
    /// Finishes a click or drag in two steps: it applies any deferred deselection, then bakes the
    /// drag offsets of selected elements into replacement clones recorded for undo.
    /// </summary>
    public void OnMouseUp()
    {
      // all this does is clean up the select/deselect logic for the select command
      bool needToUpdateView = false;
      foreach (var serialNumber in _elementsToDeselectOnMouseUp)
      {
        var element = FindBySerialNumber(serialNumber);
        if (element != null)
        {
          element.Unselect();
          needToUpdateView = true;
        }
      }

      // update any dynamically moved element(s)
      var identityXform = Transform.Identity;
      // Iterates over a snapshot because slots of the live list are replaced during the loop.
      var copyOfElements = _elementList.ToArray();
      var movedIndices = new List<int>();
      var movedOriginals = new List<SvgElement>();
      var movedReplacements = new List<SvgElement>();
      for(int i=0; i<copyOfElements.Length; i++)
      {
        var element = copyOfElements[i];
        if(element.IsSelectedOrHasSelectedGrips && element.HasDynamicTransform)
        {
          // Moved elements are replaced by clones with the drag baked in, and the originals go
          // into the record so Undo can restore them.
          var replacement = element.CloneWithAppliedTransform();
          _elementList[i] = replacement;
          movedIndices.Add(i);
          movedOriginals.Add(element);
          movedReplacements.Add(replacement);
          needToUpdateView = true;
        }
        // Every element's dynamic transform is reset to identity, moved or not, so the originals
        // kept for undo carry no leftover offset.
        element.SetDynamicTransform(identityXform);
      }

      if (movedIndices.Count > 0)
      {
        // All moves from one drag share a single replace record.
        _undoStack.Push(UndoRedoRecord.CreateReplaceElementsRecord(movedIndices, movedOriginals, movedReplacements));
        _redoStack.Clear();
      }

      if (needToUpdateView)
        InvalidateDrawable();
    }

    /// <summary>
    /// Subtracts the viewport's top-left corner, then scales uniformly by world width over viewport
    /// width; only widths set the factor, so both axes use it. Example: a left edge of 10, a
    /// viewport width of 480 and a world width of 48 give 0.1, so pixel x 250 maps to (250-10)*0.1
    /// = 24.
    /// </summary>
    public Transform ScreenToWorldTransform()
    {
      var screenSize = DrawableViewportRect.Size;
      var worldSize = WorldSize;

      double scale = 1.0;
      scale = worldSize.Width / (double)screenSize.Width;

      var translate = Transform.Translation(-DrawableViewportRect.Left, -DrawableViewportRect.Top, 0);
      var scaleXfrom = Transform.Scale(Plane.WorldXY, scale, scale, scale);

      // The product applies the translation first and then the scale.
      var screenToWorld = scaleXfrom * translate;

      return screenToWorld;
    }

    /// <summary>
    /// Inverse of ScreenToWorldTransform: it scales by viewport width over world width, then adds
    /// the corner. Continuing the example, 24 * 10 + 10 = 250.
    /// </summary>
    public Transform WorldToScreenTransform()
    {
      var screenSize = DrawableViewportRect.Size;
      var worldSize = WorldSize;

      double scale = 1.0;
      scale = screenSize.Width / (double)worldSize.Width;

      var translate = Transform.Translation(DrawableViewportRect.Left, DrawableViewportRect.Top, 0);
      var scaleXfrom = Transform.Scale(Plane.WorldXY, scale, scale, scale);

      var worldToScreen = translate * scaleXfrom;

      return worldToScreen;
    }

    public Point2d WorldToScreen(Point2d worldPoint)
    {
      var screenPoint = worldPoint;
      var xform = WorldToScreenTransform();
      screenPoint.Transform(xform);
      return screenPoint;
    }

    /// <summary>
    /// Pixels per world unit, for example 480 / 48 = 10; a world width below 1 returns 1 instead of
    /// dividing.
    /// </summary>
    public double WorldWidthToScreenWidthScale()
    {
      if (WorldSize.Width < 1)
        return 1;

      return DrawableViewportRect.Width / (double)WorldSize.Width;
    }

    /// <summary>
    /// True only while MouseDownSelect paints the hit buffer.
    /// </summary>
    public bool CreatingSelectionBuffer { get; private set; } = false;

    /// <summary>
    /// Hit color of the element DrawObjects is painting, with grip 255 meaning the body;
    /// transparent outside a draw pass.
    /// </summary>
    public Color SelectionBufferColor()
    {
      if ( _elementBeingDrawn == null)
        return Colors.Transparent;
      var serialNumber = _elementBeingDrawn.SerialNumber;
      return ColorFromSerialNumber(serialNumber, 255);
    }

    /// <summary>
    /// Encodes a serial number in base 255 as opaque red and green, with the grip id in blue.
    /// Example: serial 600 gives red 2 and green 90, since 2 * 255 + 90 = 600.
    /// </summary>
    public static Color ColorFromSerialNumber(uint serialNumber, byte gripId = 255)
    {
      return new Color()
      {
        Ab = 255,
        Rb = (int)serialNumber / 255,
        Gb = (int)serialNumber % 255,
        Bb = gripId
      };
    }

    /// <summary>
    /// Reverses ColorFromSerialNumber for fully opaque pixels only, so red 2 and green 90 give 600;
    /// any other pixel leaves serial 0 and grip 255.
    /// </summary>
    static void SerialNumberFromColor(Color color, out uint serialNumber, out byte gripId)
    {
      serialNumber = 0;
      gripId = 255;
      if (color.Ab == 255)
      {
        serialNumber = (uint)(color.Rb * 255 + color.Gb);
        gripId = (byte) color.Bb;
      }
    }

    private PointF _mouseWorldPoint = PointF.Empty;

    /// <summary>
    /// Paints in one of two passes. The middle-ground pass draws unselected elements; the other
    /// draws selected elements with their grips and then the active command's preview. Running the
    /// middle-ground pass first puts the selection and the preview on top.
    /// </summary>
    public void DrawObjects(Graphics graphics, bool middleGround)
    {
      _elementBeingDrawn = null;

      if (middleGround)
      {
        foreach (var element in _elementList)
        {
          // Set before the selection test so that SelectionBufferColor always matches the element
          // in hand.
          _elementBeingDrawn = element;
          if (!element.IsSelectedOrHasSelectedGrips)
            element.Draw(graphics, this);
        }
      }
      else
      {
        foreach (var element in _elementList)
        {
          _elementBeingDrawn = element;
          if(element.IsSelectedOrHasSelectedGrips)
          {
            element.Draw(graphics, this);
            element.DrawGrips(graphics, this);
          }
        }

        if(_activeCommand != null)
        {
          _activeCommand.DynamicDraw(graphics);
        }
      }

      // Cleared so that calls made after the pass get transparent.
      _elementBeingDrawn = null;
    }

    /// <summary>
    /// Builds a fresh stroke and fill panel on each read. Its controls bind to the data context,
    /// which must be this view model for the bindings to resolve.
    /// </summary>
    public Control ActiveToolPanel
    {
      get
      {
        var layout = new TableLayout();

        var s = GetStrokeTable();
        if (s != null)
          layout.Rows.Add(
          new TableRow(
            new TableCell(s)));

        var f = GetFillTable();
        if (f != null)
          layout.Rows.Add(
          new TableRow(
            new TableCell(f)));

        // the extra row is supposed to act like a rubber-band that sucks up extra space
        layout.Rows.Add(null);

        return layout;
      }
    }


    TableLayout GetStrokeTable()
    {
      var strokeTable = new TableLayout
      {
        Padding = new Padding(5, 0, 0, 0),
      };
      strokeTable.Rows.Add(new TableRow("Stroke"));

      var pickerColor = new ColorPicker
      {
        AllowAlpha = true,
      };
      {
        // The binding is two-way: picking a color runs the StrokeColor setter, which also restyles
        // the selected elements.
        pickerColor.BindDataContext<Color>(
                c => c.Value,
                (SSE_SvgViewModel8 vm) => vm.StrokeColor,
                DualBindingMode.TwoWay);
      }

      var pickerDarkColor = new ColorPicker
      {
        AllowAlpha = true,
      };
      {
        pickerDarkColor.BindDataContext<Color>(
              c => c.Value,
              (SSE_SvgViewModel8 vm) => vm.StrokeColorDark,
              DualBindingMode.TwoWay);
      }

      var tb = new NumericStepper();
      {
        tb.DecimalPlaces = 2;
        tb.Increment = 0.1;
        // Width edits go through StrokeWidth, so a typed value below 0.1 comes back clamped.
        tb.BindDataContext(
          c => c.Value,
          (SSE_SvgViewModel8 vm) => vm.StrokeWidth,
          DualBindingMode.TwoWay);
      }

      var capStyle = new DropDown { };
      {
        // Items come from LineCapNames, and the selected value writes LineCap, which restyles the
        // selection.
        capStyle.BindDataContext(
          c => c.DataStore,
          (SSE_SvgViewModel8 vm) => vm.LineCapNames,
          DualBindingMode.TwoWay);

        capStyle.SelectedValueBinding.BindDataContext((SSE_SvgViewModel8 vm) => vm.LineCap);
      }

      var joinStyle = new DropDown { };
      {
        joinStyle.BindDataContext(
          c => c.DataStore,
          (SSE_SvgViewModel8 vm) => vm.LineJoinNames,
          DualBindingMode.TwoWay);

        joinStyle.SelectedValueBinding.BindDataContext((SSE_SvgViewModel8 vm) => vm.LineJoin);
      }

      var table = new TableLayout()
      {
        Padding = new Padding(20, 0, 5, 0),
        Spacing = new Size(20, 4),
        Rows =
         {
          new TableRow( "Color", pickerColor),
          new TableRow( "Color (dark)", pickerDarkColor),
          new TableRow( "Width", tb),
          new TableRow( "Cap", capStyle),
          new TableRow("Join", joinStyle),
        }
      };
      strokeTable.Rows.Add(table);

      return strokeTable;
    }

    TableLayout GetFillTable()
    {
      var layout = new TableLayout
      {
        Padding = new Padding(5, 15, 0, 0),
      };
      layout.Rows.Add(new TableRow("Fill"));

      var pickerColor = new ColorPicker
      {
        AllowAlpha = true,
      };
      {
        pickerColor.BindDataContext<Color>(
                c => c.Value,
                (SSE_SvgViewModel8 vm) => vm.FillColor,
                DualBindingMode.TwoWay);
      }

      var pickerDarkColor = new ColorPicker { };
      {
        pickerDarkColor.BindDataContext<Color>(
                c => c.Value,
                (SSE_SvgViewModel8 vm) => vm.FillColorDark,
                DualBindingMode.TwoWay);
      }

      var table = new TableLayout()
      {
        Padding = new Padding(20, 0, 5, 0),
        Spacing = new Size(20, 4),
        Rows =
         {
          new TableRow( "Color", pickerColor),
          new TableRow( "Color (dark)", pickerDarkColor),
        }
      };
      layout.Rows.Add(table);

      return layout;
    }

    /// <summary>
    /// Appends at the top of the drawing order and records the end index so that Redo appends
    /// again; null is ignored, which also keeps a null record off the stack.
    /// </summary>
    public void AddElement(SvgElement element)
    {
      if (element != null)
      {
        var index = _elementList.Count;
        _elementList.Add(element);
        _undoStack.Push(UndoRedoRecord.CreateAddElementRecord(element, index));
        _redoStack.Clear();
        InvalidateDrawable();
      }
    }


    #region UndoRedo helper

    /// <summary>
    /// One undoable edit, whose kind is set by which lists are non-null: only the added list for an
    /// add, only the removed list for a delete, and both for a replace, where both lists hold the
    /// same indices in the same order.
    /// </summary>
    class UndoRedoRecord
    {
      List<Tuple<SvgElement, int>> _elementsAdded;
      List<Tuple<SvgElement, int>> _elementsRemoved;

      UndoRedoRecord()
      {
      }

      public static UndoRedoRecord CreateAddElementRecord(SvgElement elementBeingAdded, int index)
      {
        if (elementBeingAdded == null)
          return null;

        var urr = new UndoRedoRecord();
        urr._elementsAdded = new List<Tuple<SvgElement, int>> { Tuple.Create(elementBeingAdded, index) };
        return urr;
      }

      public static UndoRedoRecord CreateDeleteElementsRecord(List<Tuple<SvgElement, int>> elementsBeingDeleted)
      {
        // An empty or null list gives no record.
        if (elementsBeingDeleted == null || elementsBeingDeleted.Count < 1)
          return null;

        var urr = new UndoRedoRecord();
        urr._elementsRemoved = elementsBeingDeleted;
        return urr;
      }

      /// <summary>
      /// The three arguments are parallel: entry i of each describes the same slot.
      /// </summary>
      public static UndoRedoRecord CreateReplaceElementsRecord(List<int> indices, List<SvgElement> elementsRemoved, List<SvgElement> elementsAdded)
      {
        var urr = new UndoRedoRecord();
        urr._elementsAdded = new List<Tuple<SvgElement, int>>();
        urr._elementsRemoved =  new List<Tuple<SvgElement, int>>();
        for(int i=0; i<indices.Count; i++)
        {
          urr._elementsAdded.Add(Tuple.Create(elementsAdded[i], indices[i]));
          urr._elementsRemoved.Add(Tuple.Create(elementsRemoved[i], indices[i]));
        }
        return urr;
      }

      public bool IsAddElementRecord
      {
        get { return _elementsAdded != null && _elementsRemoved == null; }
      }
      public bool IsDeleteElementsRecord
      {
        get { return _elementsAdded == null && _elementsRemoved != null; }
      }
      public bool IsRepleceElementsRecord
      {
        get { return _elementsAdded != null && _elementsRemoved != null; }
      }
      /// <summary>
      /// Returns an empty list instead of null so callers can loop without a check.
      /// </summary>
      public IEnumerable<Tuple<SvgElement, int>> ElementsAdded()
      {
        if (_elementsAdded == null)
          return new List<Tuple<SvgElement, int>>();
        return _elementsAdded;
      }
      public IEnumerable<Tuple<SvgElement, int>> ElementsDeleted()
      {
        if (_elementsRemoved == null)
          return new List<Tuple<SvgElement, int>>();
        return _elementsRemoved;
      }
    }

    #endregion

    /// <summary>
    /// Remembers the ending command's tool for RepeatCommand, then switches to Select. The command
    /// is cleared first, and the RunningCommand setter makes a new one only if the tool actually
    /// changes.
    /// </summary>
    public void EndCommand()
    {
      if (_activeCommand != null)
        _repeatTool = _activeCommand.Identity;
      _activeCommand = null;
      RunningCommand = SvgEditorCommands.Select;
    }

    SvgEditorCommands _repeatTool = SvgEditorCommands.Select;

    /// <summary>
    /// Does nothing while a command is active; otherwise it re-selects the remembered tool, which
    /// starts a new command only if that tool differs from the current one.
    /// </summary>
    public void RepeatCommand()
    {
      if (_activeCommand != null)
        return;
      RunningCommand = _repeatTool;
    }
  } // end view model
}
