/*
 * Backs an Eto-based vector image editor. It keeps an ordered list of SvgElement objects, drawn
 * bottom to top. Keyboard and mouse input goes either to selection logic or to the active
 * SvgCommand, and additions, deletions and replacements are recorded on undo and redo stacks.
 * Mouse positions are mapped from the drawable's viewport into world space and snapped to half
 * units; dragging moves the selection through dynamic transforms, which are baked into cloned
 * elements on mouse up. Picking draws every element into an off-screen bitmap in a color that
 * encodes its serial number and grip, then reads the pixel under the cursor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Eto.Forms;
using Eto.Drawing;

using Rhino.Geometry;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  /// <summary>
  /// View model for one editor instance. Until SetDrawable is called, InvalidateDrawable does
  /// nothing, so changes are recorded but nothing is redrawn.
  /// </summary>
  sealed class SvgViewModel8 : ViewModel, IDisposable
  {
    public static string HelpURL { get => @"toolbarsandmenus/image_editor.htm"; }

    #region member data
    /// <summary>
    /// Tool and style fields are static, so the chosen tool and pen settings carry over to every
    /// instance of this view model. The element list, history and selection state belong to each
    /// instance.
    /// </summary>
    static SvgEditorCommands _selectedTool = SvgEditorCommands.Select;
    static Color _strokeColor = Colors.Black;
    static float _strokeWidth = 1f;
    static Color _fillColor = Colors.Transparent;
    static Color _strokeColorDark = Colors.White;
    static Color _fillColorDark = Colors.Transparent;
    static string _lineCap = "Butt";
    static string _lineJoin = "Miter";
    /// <summary>
    /// Undo and redo shortcuts use the Command key on macOS and Control elsewhere.
    /// </summary>
    static Keys ModifierKey { get; } = Rhino.Runtime.HostUtils.RunningOnOSX ? Keys.Application : Keys.Control;

    /// <summary>
    /// Draw order is list order: index 0 is painted first and sits at the bottom. Undo records
    /// store positions in this list, so code that reorders it must keep those indices meaningful.
    /// </summary>
    List<SvgElement> _elementList = new List<SvgElement>();
    /// <summary>
    /// Every new edit pushes here and clears _redoStack, so redo only replays actions undone since
    /// the last edit.
    /// </summary>
    readonly Stack<UndoRedoRecord> _undoStack = new Stack<UndoRedoRecord>();
    readonly Stack<UndoRedoRecord> _redoStack = new Stack<UndoRedoRecord>();

    /// <summary>
    /// Set by DrawObjects before each element draws, so SelectionBufferColor can report that
    /// element's picking color. It is null outside a draw pass.
    /// </summary>
    SvgElement _elementBeingDrawn;
    SvgCommand _activeCommand;

    bool _darkMode = false;

    /// <summary>
    /// World units are the coordinate system of the exported viewBox; the screen transforms scale
    /// between this width and the viewport width.
    /// </summary>
    Size _worldSize = new Size(48, 48);
    PointF _mouseWorldPoint = PointF.Empty;

    /// <summary>
    /// Captured by EndCommand and restored by RepeatCommand when Space or Enter is pressed with no
    /// active command.
    /// </summary>
    SvgEditorCommands _repeatTool = SvgEditorCommands.Select;

    /// <summary>
    /// Off-screen picking bitmap. It is reallocated whenever the drawable size changes and released
    /// in Dispose.
    /// </summary>
    Bitmap _selectionBuffer;
    /// <summary>
    /// Serial numbers of other selected elements that a plain click on an already selected element
    /// would deselect. This is deferred so that a drag can still move the whole selection.
    /// </summary>
    List<uint> _elementsToDeselectOnMouseUp = new List<uint>();
    /// <summary>
    /// Stored in raw screen coordinates; OnMouseMove snaps it again on each move to compute the
    /// drag delta.
    /// </summary>
    PointF _mouseDownPoint;
    static bool _drawGrid = true;

    Size _drawableSize = Size.Empty;
    public Size DrawableSize
    {
      get => _drawableSize;
      set {
        SetProperty(value, ref _drawableSize);
      }
    }

    Rectangle _drawableViewportRect = Rectangle.Empty;
    public Rectangle DrawableViewportRect
    {
      get => _drawableViewportRect;
      set {
        SetProperty(value, ref _drawableViewportRect);
      }
    }

    public Size WorldSize
    {
      get => _worldSize;
      private set { _worldSize = value; }
    }

    public bool DrawGrid
    {
      get => _drawGrid;
      set => SetProperty(value, ref _drawGrid);
    }

    /// <summary>
    /// Takes integer text as is and otherwise rounds a decimal up, so "2.1" gives 3 and "-2.5"
    /// gives -2. Blank or unparsable text yields 0 and false.
    /// </summary>
    private bool TryGetInt(string s, out int value)
    {
      if (!string.IsNullOrWhiteSpace(s) )
      {
        if (int.TryParse(s, out value))
          return true;
        if(float.TryParse(s, out float f))
        {
          value = (int)Math.Ceiling(f);
          return true;
        }
      }
      value = 0;
      return false;
    }

    /// <summary>
    /// Applies one style attribute to the selection without changing elements in place. Each
    /// selected element is cloned with its pending transform applied, and the clone is updated.
    /// Only if at least one clone reports a change are the clones swapped into the list, under a
    /// single replace record, so one undo restores every original.
    /// </summary>
    private void UpdateAttributesForSelectedEements(SvgElementAttributeFlags which)
    {
      var indices = new List<int>();
      var elementsToModify = new List<SvgElement>();
      var replacementElements = new List<SvgElement>();
      var nonUndoElements = new List<SvgElement>();

      for (int i = 0; i < _elementList.Count; i++)
      {
        var element = _elementList[i];
        if (element.IsSelectedOrHasSelectedGrips)
        {
          indices.Add(i);
          elementsToModify.Add(element);
          replacementElements.Add(element.CloneWithAppliedTransform());
        }
      }

      // Elements supplied by the active command, such as a shape still being drawn, are updated
      // directly and get no undo record.
      _activeCommand?.AddToAttributeUpdateList(nonUndoElements);

      // Nothing is selected and the command supplied nothing, so there is no work and no history
      // entry.
      if (replacementElements.Count == 0 && nonUndoElements.Count == 0)
        return;

      bool changed = false;
      for (int i = 0; i < replacementElements.Count; i++)
      {
        // The |= operator does not short-circuit, so every clone is updated even after the first
        // change is found.
        changed |= replacementElements[i].UpdateAttributes(which, this);
      }

      for (int i = 0; i < nonUndoElements.Count; i++)
      {
        nonUndoElements[i].UpdateAttributes(which, this);
      }

      // If no clone changed, the clones are discarded and the list and both stacks stay as they
      // were.
      if (replacementElements.Count > 0 && changed)
      {
        var record = UndoRedoRecord.CreateReplaceElementsRecord(indices, elementsToModify, replacementElements);
        _undoStack.Push(record);
        _redoStack.Clear();
        // The indices, originals and clones are parallel lists built in the same loop, so position
        // i refers to the same element in each.
        for (int i = 0; i < indices.Count; i++)
        {
          int whichElement = indices[i];
          _elementList[whichElement] = replacementElements[i];
        }
      }
    }

    /// <summary>
    /// Used on the SvgRoot node
    /// </summary>
    public Color StrokeColor
    {
      get => _strokeColor;
      set
      {
        SetProperty(value, ref _strokeColor);
        UpdateAttributesForSelectedEements(SvgElementAttributeFlags.StrokeColor);
        InvalidateDrawable();
      }
    }

    /// <summary>
    /// Used on the SvgRoot node
    /// </summary>
    public float StrokeWidth
    {
      // Clamped on both read and write, so a stored 0 reads back as 0.1. ClampPenWidth applies
      // only the lower bound.
      get => ClampPenWidth(_strokeWidth);
      set
      {
        SetProperty(ClampPenWidth(value), ref _strokeWidth);
        UpdateAttributesForSelectedEements(SvgElementAttributeFlags.StrokeWidth);
        InvalidateDrawable();
      }
    }

    /// <summary>
    /// Used on the SvgRoot node
    /// </summary>
    public Color StrokeColorDark
    {
      get => _strokeColorDark;
      set
      {
        SetProperty(value, ref _strokeColorDark);
        UpdateAttributesForSelectedEements(SvgElementAttributeFlags.StrokeColorDark);
        InvalidateDrawable();
      }
    }

    /// <summary>
    /// Example: 0.05 becomes 0.1, while 60 passes through unchanged.
    /// </summary>
    static float ClampPenWidth(float value) => Math.Max(MinPenWidth, value);
    /// <summary>
    /// Used on the SvgRoot node
    /// </summary>
    public static float MinPenWidth { get => 0.1f; }
    /// <summary>
    /// Used on the SvgRoot node
    /// </summary>
    public static float MaxPenWidth { get => 48f; }

    /// <summary>
    /// Used on the SvgRoot node
    /// </summary>
    public Color FillColor
    {
      get => _fillColor;
      set
      {
        SetProperty(value, ref _fillColor);
        UpdateAttributesForSelectedEements(SvgElementAttributeFlags.FillColor);
        InvalidateDrawable();
      }
    }
    /// <summary>
    /// Used on the SvgRoot node
    /// </summary>
    public Color FillColorDark
    {
      get => _fillColorDark;
      set
      {
        SetProperty(value, ref _fillColorDark);
        UpdateAttributesForSelectedEements(SvgElementAttributeFlags.FillColorDark);
      }
    }

    /// <summary>
    /// Used on the SvgRoot node
    /// </summary>
    public List<string> LineCapNames { get => new List<string> { "Butt", "Round", "Square" }; }
    /// <summary>
    /// Used on the SvgRoot node
    /// </summary>
    public List<string> LineJoinNames { get => new List<string> { "Miter", "Bevel", "Round" }; }

    /// <summary>
    /// Matching is case-insensitive, and any unrecognized name falls back to Butt: "ROUND" gives
    /// Round, while "dotted" gives Butt.
    /// </summary>
    static PenLineCap LineCapStyleFromString(string s)
    {
      PenLineCap cap = PenLineCap.Butt;
      s = s.ToLowerInvariant();
      switch (s)
      {
        case "butt": cap = PenLineCap.Butt; break;
        case "round": cap = PenLineCap.Round; break;
        case "square": cap = PenLineCap.Square; break;
      }
      return cap;
    }

    /// <summary>
    /// Matching is case-insensitive, and any unrecognized name falls back to Miter.
    /// </summary>
    static PenLineJoin LineJoinStyleFromString(string s)
    {
      PenLineJoin join = PenLineJoin.Miter;
      s = s.ToLowerInvariant();
      switch (s)
      {
        case "miter": join = PenLineJoin.Miter; break;
        case "bevel": join = PenLineJoin.Bevel; break;
        case "round": join = PenLineJoin.Round; break;
      }
      return join;
    }

    /// <summary>
    /// Used on the SvgRoot node
    /// </summary>
    public string LineCap
    {
      get => _lineCap;
      set
      {
        SetProperty(value, ref _lineCap);
        UpdateAttributesForSelectedEements(SvgElementAttributeFlags.LineCap);
        InvalidateDrawable();
      }
    }

    /// <summary>
    /// Used on the SvgRoot node
    /// </summary>
    public string LineJoin
    {
      get => _lineJoin;
      set
      {
        SetProperty(value, ref _lineJoin);
        UpdateAttributesForSelectedEements(SvgElementAttributeFlags.LineJoin);
        InvalidateDrawable();
      }
    }

    /// <summary>
    /// Wrapper for LineCap string used by SvgElements when drawing themselves
    /// </summary>
    public PenLineCap LineCapValue
    {
      get
      {
        // Recomputed from the stored string on every read, so it always follows the current
        // LineCap text.
        return LineCapStyleFromString(LineCap);
      }
    }

    /// <summary>
    /// Wrapper for LineJoin string used by SvgElements when drawing themselves
    /// </summary>
    public PenLineJoin LineJoinValue
    {
      get
      {
        return LineJoinStyleFromString(LineJoin);
      }
    }
#endregion

    /// <summary>
    /// Declaration order matters. Code tests RunningCommand &lt;= LayerStack to treat Select and
    /// LayerStack as the selection modes and every later value as a drawing tool, so new selection
    /// modes must come before Line.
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

    public SvgViewModel8(string svg)
    {
    }

    #region fundamentals
    Drawable _drawable;
    /// <summary>
    /// Needed before redraws can be requested; the view model keeps the reference only to call
    /// Invalidate.
    /// </summary>
    public void SetDrawable(Drawable drawable)
    {
      _drawable = drawable;
    }

    /// <summary>
    /// Releases the picking bitmap. It is recreated on the next click, so MouseDownSelect still
    /// works afterwards.
    /// </summary>
    public void Dispose()
    {
      _selectionBuffer?.Dispose();
      _selectionBuffer = null;
    }

    int _statusBarSerialNumber;
    /// <summary>
    /// Incremented by MouseWorldPoint on each meaningful cursor move. Its setter goes through
    /// SetProperty, like the other bound properties.
    /// </summary>
    public int StatusBarSerialNumber
    {
      get {
        return _statusBarSerialNumber;
      }
      set
      {
        SetProperty(value, ref _statusBarSerialNumber);
      }
    }

    public bool DarkMode
    {
      get
      {
        return _darkMode;
      }
      set
      {
        SetProperty(value, ref _darkMode);
        InvalidateDrawable();
      }
    }
    #endregion

    #region public methods
    void InvalidateDrawable()
    {
      _drawable?.Invalidate();
    }

    /// <summary>
    /// Linear scan in draw order that returns the first match, or null when no element has that
    /// serial number.
    /// </summary>
    SvgElement FindBySerialNumber(uint serialNumber)
    {
      foreach (var element in _elementList)
      {
        if (element.SerialNumber == serialNumber)
          return element;
      }
      return null;
    }

    /// <summary>
    /// Returns null for an empty list, which ExportCommand treats as nothing to save. Each element
    /// writes its own markup, and blank results are skipped.
    /// </summary>
    public string ComposeSvgString()
    {
      if (_elementList.Count < 1)
        return null;

      var sb = new StringBuilder();
      // With the default 48 by 48 world, the header reads viewBox="0 0 48 48".
      sb.AppendLine($"<svg viewBox=\"0 0 {WorldSize.Width} {WorldSize.Height}\" xmlns=\"http://www.w3.org/2000/svg\">");

      foreach (var element in _elementList)
      {
        string s = element.ComposeSvgString(this);
        if (!string.IsNullOrWhiteSpace(s))
          sb.AppendLine(s);
      }

      sb.AppendLine("</svg>");

      return sb.ToString();
    }
    #endregion

    #region event handlers
    /// <summary>
    /// Checked in order: undo, redo, Escape, Delete, then Space or Enter. Only the first matching
    /// branch runs.
    /// </summary>
    public void OnKeyDown(object sender, Eto.Forms.KeyEventArgs e)
    {
      if (e.IsKeyDown(Keys.Z, ModifierKey))
        Undo();
      else if (e.IsKeyDown(Keys.Y, ModifierKey))
        Redo();
      else if (e.IsKeyDown(Keys.Escape))
      {
        // Escape clears every selection, then ends any running command and returns to the Select
        // tool.
        foreach (var element in _elementList)
          element.Unselect();
        EndCommand();
        InvalidateDrawable();
      }
      else if (e.IsKeyDown(Keys.Delete))
      {
        // Deletion is ignored while a drawing command runs. One pass splits the list into
        // survivors and (element, original index) pairs in ascending index order; Undo relies on
        // that order to reinsert them at their old positions.
        if (_activeCommand == null)
        {
          var deleted = new List<Tuple<SvgElement, int>>();
          var newList = new List<SvgElement>();

          for (int i = 0; i < _elementList.Count; i++)
          {
            var element = _elementList[i];
            if (element.IsTopLevelObjectSelected)
              deleted.Add(Tuple.Create(element, i));
            else
              newList.Add(element);
          }
          // When nothing was selected, no record is pushed and the redo stack is kept.
          if (deleted.Count > 0)
          {
            var record = UndoRedoRecord.CreateDeleteElementsRecord(deleted);
            _undoStack.Push(record);
            _redoStack.Clear();
            _elementList = newList;
          }
          InvalidateDrawable();
        }
      }
      else if (e.IsKeyDown(Keys.Space) || e.IsKeyDown(Keys.Enter))
      {
        // Space or Enter finishes the running command; with none running, the last tool is started
        // again.
        if(_activeCommand != null)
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
    /// Moves the top record to the redo stack before applying its inverse, so Redo can replay it.
    /// An empty stack is a no-op.
    /// </summary>
    public void Undo()
    {
      if (_undoStack.Count < 1)
        return;
      var record = _undoStack.Pop();
      _redoStack.Push(record);

      // An added element is removed by reference, so its stored index is not needed here.
      if (record.IsAddElementRecord)
      {
        var elementsAdded = record.ElementsAdded();
        foreach (var(element, index) in elementsAdded)
        {
          _elementList.Remove(element);
        }
      }
      else if (record.IsDeleteElementsRecord)
      {
        // Reinserting in ascending order restores positions. Example: [A,B,C,D] with B at 1 and D
        // at 3 deleted leaves [A,C]; inserting B at 1 gives [A,B,C], and D's index 3 equals Count,
        // so it is appended to give [A,B,C,D].
        var elementsDeleted = record.ElementsDeleted();
        foreach (var (element, index) in elementsDeleted)
        {
          if (index < _elementList.Count)
            _elementList.Insert(index, element);
          else
            _elementList.Add(element);
        }
      } 
      else if (record.IsRepleceElementsRecord)
      {
        // For a replace record, the removed list holds the originals, which are put back at their
        // indices. An index past the end is skipped.
        var elementsRemoved = record.ElementsDeleted();
        foreach (var (element, index) in elementsRemoved)
        {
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
      // Mirrors Undo: the record moves back to the undo stack and its action is reapplied.
      if (_redoStack.Count < 1)
        return;
      var record = _redoStack.Pop();
      _undoStack.Push(record);



      // Re-adding goes to the recorded index, or to the end when the list has since become
      // shorter.
      if (record.IsAddElementRecord)
      {
        var elementsAdded = record.ElementsAdded();
        foreach (var (element, index) in elementsAdded)
        {
          if (index < _elementList.Count)
            _elementList.Insert(index, element);
          else
            _elementList.Add(element);
        }
      }
      else if (record.IsDeleteElementsRecord)
      {
        // Deleted elements are removed again by reference.
        var elementsDeleted = record.ElementsDeleted();
        foreach (var (element, index) in elementsDeleted)
        {
          _elementList.Remove(element);
        }
      }
      else if (record.IsRepleceElementsRecord)
      {
        // For a replace record, the added list holds the updated clones, which go back into their
        // slots.
        var elementsAdded = record.ElementsAdded();
        foreach (var (element, index) in elementsAdded)
        {
          if (index < _elementList.Count)
          {
            _elementList[index] = element;
          }
        }
      }
      InvalidateDrawable();
    }
    #endregion

    #region menu items
    /// <summary>
    /// Clears the drawing and both history stacks, so the reset itself cannot be undone. The tool
    /// and style settings are kept.
    /// </summary>
    public Command NewCommand()
    {
      Command cmd = new Command { MenuText = "New" };
      cmd.Executed += (s, e) =>
      {
        _elementList.Clear();
        _undoStack.Clear();
        _redoStack.Clear();
        InvalidateDrawable();
      };
      return cmd;
    }
    /// <summary>
    /// Imported files become one element each and are added with an undo record, so Undo removes
    /// the import.
    /// </summary>
    public Command ImportCommand(Window window)
    {
      Command cmd = new Command { MenuText = "Import..." };
      cmd.Executed += (s, e) =>
      {
        var dlg = new OpenFileDialog();
        dlg.Filters.Add(new FileFilter("supported formats", ".svg", "bmp", "png", "jpg"));
        if (dlg.ShowDialog(window) == DialogResult.Ok)
        {
          string filename = dlg.FileName;
          // SVG text is wrapped whole in an SvgFileElement and appended on top through AddElement.
          if (filename.EndsWith(".svg", StringComparison.OrdinalIgnoreCase))
          {
            string fileContents = System.IO.File.ReadAllText(filename);
            AddElement(new SvgFileElement(fileContents));
          }
          else
          {
            // A raster is inserted at index 0 directly instead of through AddElement, which
            // appends on top. Its add record stores index 0, so Redo puts it back at the bottom.
            var bmp = new Bitmap(filename);
            // insert raster at the bottom
            _elementList.Insert(0, new SvgImageElement(bmp));
            _undoStack.Push(UndoRedoRecord.CreateAddElementRecord(_elementList[0], 0));
            _redoStack.Clear();
          }
          InvalidateDrawable();
        }
      };
      return cmd;
    }
    public Command ExportCommand(Window window)
    {
      Command cmd = new Command { MenuText = "Export..." };
      cmd.Executed += (s, e) =>
      {
        // An empty drawing produces no dialog at all.
        string svgToSave = ComposeSvgString();
        if (string.IsNullOrWhiteSpace(svgToSave))
          return;
        
        var dlg = new SaveFileDialog();
        dlg.Filters.Add(new FileFilter("svg", ".svg"));
        if (dlg.ShowDialog(window) == DialogResult.Ok)
        {
          string filename = dlg.FileName;
          System.IO.File.WriteAllText(filename, svgToSave);
        }
      };
      return cmd;
    }
#endregion

    #region Coordinate Transforms
    /// <summary>
    /// Moves the viewport's top-left corner to the origin, then scales uniformly by world width
    /// over viewport width. Example: a viewport at (10,20) that is 480 pixels wide with a 48-unit
    /// world gives a scale of 0.1, so screen (250,140) maps to world (24,12).
    /// </summary>
    public Transform ScreenToWorldTransform()
    {
      var drawableSize = DrawableViewportRect.Size;
      var worldSize = WorldSize;

      double scaleDown = 1.0;
      scaleDown = (double)worldSize.Width / (double)drawableSize.Width;

      var toOrigin = Transform.Translation(-DrawableViewportRect.Left, -DrawableViewportRect.Top, 0);
      var scaleToWorld = Transform.Scale(Plane.WorldXY, scaleDown, scaleDown, scaleDown);

      // In a RhinoCommon product, the right-hand transform is applied first, so the translation
      // happens before the scale.
      return scaleToWorld * toOrigin;
    }

    /// <summary>
    /// Inverse of ScreenToWorldTransform: scale world units up to pixels, then offset by the
    /// viewport's top-left corner.
    /// </summary>
    public Transform WorldToScreenTransform()
    {
      var drawableSize = DrawableViewportRect.Size;
      var worldSize = WorldSize;

      double scaleUp = 1.0;
      scaleUp = (double)drawableSize.Width / (double)worldSize.Width;

      var scaleToScreen = Transform.Scale(Plane.WorldXY, scaleUp, scaleUp, scaleUp);
      var translateToScreenLocation = Transform.Translation(DrawableViewportRect.Left, DrawableViewportRect.Top, 0);

      return translateToScreenLocation * scaleToScreen;
    }

    public Rhino.Geometry.Point2d WorldToScreen(Rhino.Geometry.Point2d worldPoint) 
    {
      var p = worldPoint;
      var transform = WorldToScreenTransform();
      p.Transform(transform);
      return p;
    }

    /// <summary>
    /// Pixels per world unit, used for line widths and similar sizes. A world narrower than one
    /// unit falls back to 1.0.
    /// </summary>
    public double WorldWidthToScreenWidthScale()
    {
      if (WorldSize.Width < 1)
        return 1.0;

      return (double)DrawableViewportRect.Width / (double)WorldSize.Width;
    }
#endregion
    #region control serial number
    public PointF MouseWorldPoint
    {
      get {
        return _mouseWorldPoint;
      }
      set
      {
        // Ignores moves of 0.01 world units or less on both axes, so the status bar updates only
        // for real motion.
        if (Math.Abs(value.X - _mouseWorldPoint.X) > 0.01f ||
            Math.Abs(value.Y - _mouseWorldPoint.Y) > 0.01)
        {
          _mouseWorldPoint = value;
          StatusBarSerialNumber++;
        }
      }
    }
    /// <summary>
    /// Produces both a world point snapped to the half-unit lattice and the screen pixel of that
    /// same snapped point.
    /// </summary>
    void SnapMousePoint(PointF mouseLocation, out PointF snappedWorldPoint, out PointF snappedMousePoint)
    {
      var screenToWorld = ScreenToWorldTransform();
      var mp = new Rhino.Geometry.Point2d(mouseLocation.X, mouseLocation.Y);
      mp.Transform(screenToWorld);

      // round to nearest half-world unit
      mp.X = Math.Round(mp.X * 2.0) * 0.5;
      // Math.Round sends midpoints to the even value. For example, 3.3 doubles to 6.6, rounds to 7
      // and halves to 3.5, while 3.25 doubles to 6.5, rounds to 6 and gives 3.0.
      mp.Y = Math.Round(mp.Y * 2.0) * 0.5;

      snappedWorldPoint = new PointF((float)mp.X, (float)mp.Y);

      // Transforming back to screen makes snappedMousePoint sit exactly on a snapped world
      // position.
      var toScreen = WorldToScreenTransform();
      mp.Transform(toScreen);

      snappedMousePoint = new PointF((float)mp.X, (float)mp.Y);
    }
    /// <summary>
    /// Handles both a selection drag and forwarding to an active drawing command. Both can happen
    /// in the same call.
    /// </summary>
    public void OnMouseMove(PointF mouseLocation, bool leftButtonDown, bool shiftKeyPressed)
    {
      SnapMousePoint(mouseLocation, out var biasedWorldPoint, out var snappedMousePoint);
      MouseWorldPoint = biasedWorldPoint;

      // Select or LayerStack mode with the button held is treated as a drag of the current
      // selection.
      if (RunningCommand <= SvgEditorCommands.LayerStack && leftButtonDown)
      {
        // A drag cancels the deferred deselection from the click, so every selected element moves
        // together.
        _elementsToDeselectOnMouseUp.Clear();
        SnapMousePoint(_mouseDownPoint, out var snappedDownPoint, out var _);

        // Measured from the snapped mouse-down point. Example: pressing at world (2,3) and moving
        // to (4.5,3) gives a delta of (2.5,0,0).
        var delta = new Vector3d(biasedWorldPoint.X - snappedDownPoint.X, biasedWorldPoint.Y - snappedDownPoint.Y, 0.0);

        // set all selected to be transformed by dynamic delta
        foreach (var element in _elementList)
        {
          if (element.IsSelectedOrHasSelectedGrips)
          {
            // Replaced on each move, not accumulated, because the delta is always measured from
            // the press point. OnMouseUp bakes the final value.
            element.SetDynamicTransform(Transform.Translation(delta));
          }
        }
        InvalidateDrawable();
      }
      if (_activeCommand != null)
      {
        _activeCommand.OnMouseMove(new Point2d(biasedWorldPoint.X, biasedWorldPoint.Y), shiftKeyPressed);

        InvalidateDrawable();
      }
    }

    /// <summary>
    /// Stores the raw press position for later drag deltas, then either picks elements or forwards
    /// a snapped world point to the running command.
    /// </summary>
    public void OnLeftButtonDown(MouseEventArgs e)
    {
      _elementsToDeselectOnMouseUp.Clear();
      PointF mouseDownPoint = e.Location;
      _mouseDownPoint = mouseDownPoint;

      if (RunningCommand <= SvgEditorCommands.LayerStack) 
      {
        MouseDownSelect(e);
      }
      else
      {
        if (_activeCommand == null)
          return;

        SnapMousePoint(mouseDownPoint, out var biasedWorldPoint, out var _);
        // Shift counts only when it is the only modifier held.
        _activeCommand.OnMouseDown(new Point2d(biasedWorldPoint.X, biasedWorldPoint.Y), e.Modifiers == Keys.Shift);
        InvalidateDrawable();
      }
    }

    /// <summary>
    /// Picks the element under the cursor by rendering into the off-screen buffer and decoding the
    /// pixel, then updates the selection according to Shift, Control or a plain click.
    /// </summary>
    void MouseDownSelect(MouseEventArgs e)
    {
      // A zero-sized drawable cannot host a buffer, and an empty list has nothing to hit.
      if (_drawableSize.Width < 1 || _drawableSize.Height < 1)
        return;

      if (_elementList.Count == 0)
        return;

      // The buffer must match the drawable pixel for pixel for the mouse location to index it.
      if (_selectionBuffer != null && _selectionBuffer.Size != _drawableSize)
      {
        _selectionBuffer.Dispose();
        _selectionBuffer = null;
      }

      if (_selectionBuffer == null)
      {
        _selectionBuffer = new Bitmap(_drawableSize, PixelFormat.Format32bppRgba);
      }

      using (var gs = new Graphics(_selectionBuffer))
      {
        // Antialiasing and interpolation are off so that edge pixels keep the exact encoded color
        // instead of a blend that would decode to the wrong serial number.
        gs.AntiAlias = false;
        gs.ImageInterpolation = ImageInterpolation.None;
        gs.Clear(Colors.Transparent);
        // Set for the duration of both passes so drawing code can tell a picking render from a
        // screen render.
        CreatingSelectionBuffer = true;
        // The same two passes as on screen, unselected first and then selected with grips, so the
        // pixel belongs to whatever is visually on top.
        DrawObjects(gs, true);
        DrawObjects(gs, false);
        CreatingSelectionBuffer = false;
      }

      _elementsToDeselectOnMouseUp.Clear();
      // Captured before any selection changes, so the Shift branch can tell whether exactly one
      // element was selected.
      var alreadySelected = new List<uint>();
      foreach (var element in _elementList)
      {
        if (element.IsSelectedOrHasSelectedGrips)
          alreadySelected.Add(element.SerialNumber);
      }

      var mp = e.Location;
      var color = _selectionBuffer.GetPixel(new Eto.Drawing.Point(mp));
      // A transparent pixel decodes to serial 0 and grip 255.
      SerialNumberFromColor(color, out uint serialNumber, out byte gripId);
      var hitElement = FindBySerialNumber(serialNumber);

      if (e.Modifiers == Keys.Shift)
      {
        if (hitElement != null)
        {
          byte[] grip = null;
          if (gripId < 255)
            grip = new byte[] { gripId };
          // A grip is passed only when the hit element is already the sole selection; otherwise
          // Shift adds the whole element.
          if (alreadySelected.Count != 1 || alreadySelected[0] != serialNumber)
            grip = null;
          hitElement.Select(grip);
        }
      }
      else if (e.Modifiers == Keys.Control && hitElement != null) 
      {
        // Control toggles the hit element and leaves the rest of the selection alone.
        if (hitElement.IsSelectedOrHasSelectedGrips)
          hitElement.Unselect();
        else
        {
          hitElement.Select();
        }
      }
      else
      {
        if (hitElement != null)
        {
          byte[] grip = null;
          if (gripId < 255)
            grip = new byte[] { gripId };

          // Plain click. A grip id of 255 means the pixel belongs to the element body, not to a
          // grip.
          bool selected = hitElement.IsSelectedOrHasSelectedGrips;
          hitElement.Select(grip);
          // Clicking an already selected element keeps the others selected until mouse up, so a
          // drag can move the whole group. Without a drag, they are deselected then.
          if (selected)
          {
            foreach (var s in _elementList)
            {
              if (s.SerialNumber != serialNumber && s.IsSelectedOrHasSelectedGrips)
              {
                _elementsToDeselectOnMouseUp.Add(s.SerialNumber);
              }
            }
          }
          else
          {
            // Clicking an unselected element makes it the only selection immediately.
            foreach (var s in _elementList)
            {
              if (s.SerialNumber != serialNumber)
                s.Unselect();
            }
          }
        }
        else
        {
          // Clicking empty space clears the whole selection.
          foreach (var s in _elementList)
            s.Unselect();
        }
      }
      InvalidateDrawable();
    }

    /// <summary>
    /// Finishes a click or drag: applies deferred deselection, then bakes each drag offset into a
    /// cloned element and resets every dynamic transform to identity.
    /// </summary>
    public void OnMouseUp()
    {
      bool changedList = false;
      foreach (var serialNumber in _elementsToDeselectOnMouseUp)
      {
        var element = FindBySerialNumber(serialNumber);
        if(element!=null)
        {
          element.Unselect();
          changedList = true;
        }
      }

      // bake any dynamic changes from moving unmodified elements
      var identity = Transform.Identity;
      // Iterates a copy so list slots can be replaced during the loop while indices stay aligned
      // with the snapshot.
      var currentList = _elementList.ToArray();
      for (int i = 0; i < currentList.Length; i++)
      {
        var element = currentList[i];
        if(element.IsSelectedOrHasSelectedGrips && element.HasDynamicTransform)
        {
          // The clone carries the moved geometry and takes the original's slot.
          var transformed = element.CloneWithAppliedTransform();
          _elementList[i] = transformed;
          changedList = true;
        }
        // Resets the element from the snapshot, including unselected ones, so no stale offset
        // survives into the next drag.
        element.SetDynamicTransform(identity);
      }
      if (changedList)
        InvalidateDrawable();
    }

    public bool CreatingSelectionBuffer { get; private set; }
    /// <summary>
    /// Picking color for the element currently inside a DrawObjects pass, or transparent between
    /// elements.
    /// </summary>
    public Color SelectionBufferColor()
    {
      if (_elementBeingDrawn == null)
        return Colors.Transparent;

      uint serialNumber = _elementBeingDrawn.SerialNumber;
      return ColorFromSerialNumber(serialNumber);

    }

    /// <summary>
    /// Packs the serial number into red and green in base 255, with the grip in blue and 255
    /// meaning no grip. Example: serial 600 gives red 2 and green 90.
    /// </summary>
    public static Color ColorFromSerialNumber(uint serialNumber, byte gripId = 255)
    {
      return new Color
      {
        Ab = 255,
        Rb = (int)serialNumber / 255,
        Gb = (int)serialNumber % 255,
        Bb = gripId
      };
    }
    /// <summary>
    /// Reverses ColorFromSerialNumber: red 2 and green 90 give 2*255+90 = 600. Any pixel whose
    /// alpha is not 255 decodes to serial 0 and grip 255.
    /// </summary>
    private static void SerialNumberFromColor(Color color, out uint serialNumber, out byte gripId)
    {
      serialNumber = 0;
      gripId = 255;
      if (color.Ab == 255)
      {
        serialNumber = (uint)(color.Rb * 255 + color.Gb);
        gripId = (byte)(color.Bb);
      }
    }

    /// <summary>
    /// Two passes. The middle-ground pass draws unselected elements; the other pass draws selected
    /// elements with their grips and then the command's preview. Callers run them in that order so
    /// selections and previews appear on top.
    /// </summary>
    public void DrawObjects(Graphics graphics, bool middleGround)
    {
      _elementBeingDrawn = null;
      if (middleGround)
      {
        foreach (var element in _elementList)
        {
          _elementBeingDrawn = element;
          if (!element.IsSelectedOrHasSelectedGrips)
            element.Draw(graphics, this);

        }
      }
      else
      {
        // Selected elements draw after all unselected ones, even if they come earlier in the list.
        foreach (var element in _elementList)
        {
          _elementBeingDrawn = element;
          if (element.IsSelectedOrHasSelectedGrips)
          {
            element.Draw(graphics, this);
            element.DrawGrips(graphics, this);
          }
        }

        if (_activeCommand != null)
        {
          // The active command can draw on top of everything else
          _activeCommand.DynamicDraw(graphics);
        }
      }
      _elementBeingDrawn = null;
    }
#endregion

    #region  UI Layout
    /// <summary>
    /// Builds the stroke section, with every control bound to this view model through the data
    /// context.
    /// </summary>
    TableLayout GetStrokeTable()
    {
      var strokeTable = new TableLayout
      {
        Padding = new Padding(5, 0, 0, 0)
      };
      strokeTable.Rows.Add("Stroke");

      var strokeColor = new ColorPicker { AllowAlpha = true };
      strokeColor.BindDataContext(c => c.Value, (SvgViewModel8 vm) => vm.StrokeColor);
      var strokeColorDark = new ColorPicker { AllowAlpha = true };
      strokeColorDark.BindDataContext(c => c.Value, (SvgViewModel8 vm) => vm.StrokeColorDark);
      // Two decimals and a 0.1 step match MinPenWidth.
      var strokeWidth = new NumericStepper();
      strokeWidth.DecimalPlaces = 2;
      strokeWidth.Increment = 0.1;
      strokeWidth.BindDataContext(c => c.Value, (SvgViewModel8 vm) => vm.StrokeWidth);

      var lineCapCombo = new DropDown();
      // The drop-down lists the cap names, and its selected value writes the chosen string back to
      // LineCap.
      lineCapCombo.BindDataContext(c => c.DataStore, (SvgViewModel8 vm) => vm.LineCapNames);
      lineCapCombo.SelectedValueBinding.BindDataContext((SvgViewModel8 vm) => vm.LineCap);

      var lineJoinCombo = new DropDown();
      lineJoinCombo.BindDataContext(c => c.DataStore, (SvgViewModel8 vm) => vm.LineJoinNames);
      lineJoinCombo.SelectedValueBinding.BindDataContext((SvgViewModel8 vm) => vm.LineJoin);

      var pars = new TableLayout
      {
        Padding = new Padding(20, 0, 5, 0),
        Spacing = new Size(20, 4),
        Rows = {
          new TableRow("Color", strokeColor),
          new TableRow("Color (dark)", strokeColorDark),
          new TableRow("Width", strokeWidth),
          new TableRow("Cap", lineCapCombo),
          new TableRow("Join", lineJoinCombo),
        }
      };
      strokeTable.Rows.Add(pars);
      return strokeTable;
    }

    TableLayout GetFillTable()
    {
      var fillTable = new TableLayout
      {
        Padding = new Padding(5, 15, 0, 0)
      };
      fillTable.Rows.Add("Fill");

      var fillColor = new ColorPicker { AllowAlpha = true };
      fillColor.BindDataContext(c => c.Value, (SvgViewModel8 vm) => vm.FillColor);
      var fillColorDark = new ColorPicker();
      fillColorDark.BindDataContext(c => c.Value, (SvgViewModel8 vm) => vm.FillColorDark);

      var pars = new TableLayout
      {
        Padding = new Padding(20, 0, 5, 0),
        Spacing = new Size(20, 4),
        Rows = {
          new TableRow("Color", fillColor),
          new TableRow("Color (dark)", fillColorDark)
        }
      };
      fillTable.Rows.Add(pars);
      return fillTable;
    }

    /// <summary>
    /// A new layout is built on every read. RunningCommand raises a change notification for this
    /// property when the tool changes.
    /// </summary>
    public Control ActiveToolPanel
    {
      get {
        var layout = new TableLayout();

        //----Stroke----
        var strokeTable = GetStrokeTable();
        if (strokeTable != null)
          layout.Rows.Add(new TableRow(strokeTable));

        //----Fill----
        var fillTable = GetFillTable();
        if (fillTable != null)
          layout.Rows.Add(new TableRow(fillTable));

        // The null row absorbs extra height so the sections stay at the top.
        layout.Rows.Add(null); // stretch
        return layout;
      }
    }
    #endregion

    #region child dispatchers
    /// <summary>
    /// Changing the tool creates a new SvgCommand through SvgCommand.Create and announces a new
    /// tool panel.
    /// </summary>
    public SvgEditorCommands RunningCommand
    {
      get => _selectedTool;
      set
      {
        // Notification names are built from enum names. For example, switching Line to Select
        // raises LineToolEnabled and SelectToolEnabled, matching the properties below.
        string oldToolName = _selectedTool.ToString() + "ToolEnabled";
        string newToolName = value.ToString() + "ToolEnabled";

        if (_selectedTool != value)
        {
          _selectedTool = value;
          _activeCommand = SvgCommand.Create(_selectedTool, this);
          RaisePropertyChanged(nameof(ActiveToolPanel));
        }

        // Both notifications are raised even when the tool did not change, so bound toggle buttons
        // resync after a click on the already active tool.
        RaisePropertyChanged(oldToolName);
        RaisePropertyChanged(newToolName);
      }
    }

    /// <summary>
    /// UI Commands when there is no active command
    /// </summary>
    public bool SelectToolEnabled => _selectedTool == SvgEditorCommands.Select;
    public bool LayerStackToolEnabled => _selectedTool == SvgEditorCommands.LayerStack;

    /// <summary>
    /// UI Commands that invoke implementations of SvgCommand
    /// </summary>
    public bool LineToolEnabled => _selectedTool == SvgEditorCommands.Line;
    public bool PolylineToolEnabled => _selectedTool == SvgEditorCommands.Polyline;
    public bool PointToolEnabled => _selectedTool == SvgEditorCommands.Point;
    public bool CurveToolEnabled => _selectedTool == SvgEditorCommands.Curve;
    public bool RectangleToolEnabled => _selectedTool == SvgEditorCommands.Rectangle;
    public bool EllipseToolEnabled => _selectedTool == SvgEditorCommands.Ellipse;
    public bool TextToolEnabled => _selectedTool == SvgEditorCommands.Text;

    /// <summary>
    /// Appends on top of the draw order and records the index it had before the append. A null
    /// element is ignored.
    /// </summary>
    public void AddElement(SvgElement element)
    {
      if (element != null)
      {
        int whichIndex = _elementList.Count;
        _elementList.Add(element);
        _undoStack.Push(UndoRedoRecord.CreateAddElementRecord(element, whichIndex));
        _redoStack.Clear();
        InvalidateDrawable();
      }
    }
    #endregion

    #region Command Processing
    /// <summary>
    /// The ending command's Identity is captured as the repeat tool before the command is dropped,
    /// then the tool returns to Select.
    /// </summary>
    public void EndCommand()
    {
      if(_activeCommand != null)
        _repeatTool = _activeCommand.Identity;
      _activeCommand = null;
      RunningCommand = SvgEditorCommands.Select;
    }
    /// <summary>
    /// Does nothing while a command is running; otherwise it re-selects the tool remembered by
    /// EndCommand.
    /// </summary>
    public void RepeatCommand()
    {
      if (_activeCommand != null)
        return;

      RunningCommand = _repeatTool;
    }
    #endregion

    #region class UndoRedoRecord
    /// <summary>
    /// One undoable step. Its kind comes from which lists are set: only added means add, only
    /// removed means delete, and both mean replace, with each entry pairing an element with its
    /// list index.
    /// </summary>
    class UndoRedoRecord
    {
      List<Tuple<SvgElement, int>> _elementsAdded;
      List<Tuple<SvgElement, int>> _elementsRemoved;

      /// <summary>
      /// Returns null for a null element instead of building a record.
      /// </summary>
      public static UndoRedoRecord CreateAddElementRecord(SvgElement elementBeingAdded, int index)
      {
        if (elementBeingAdded == null)
          return null;

        var rec = new UndoRedoRecord();
        rec._elementsAdded = new List<Tuple<SvgElement, int>> {
          Tuple.Create(elementBeingAdded, index) };
        return rec;
      }

      /// <summary>
      /// Returns null for a null or empty list. The caller's list is kept as is, so its ascending
      /// index order is preserved for Undo.
      /// </summary>
      public static UndoRedoRecord CreateDeleteElementsRecord(List<Tuple<SvgElement, int>> elementsBeingDeleted)
      {
        if (elementsBeingDeleted == null ||
            elementsBeingDeleted.Count < 1)
          return null;

        var rec = new UndoRedoRecord();
        rec._elementsRemoved = elementsBeingDeleted;
        return rec;
      }

      /// <summary>
      /// The three lists must be parallel and at least as long as indices. Position i pairs the
      /// original and the replacement for the same slot.
      /// </summary>
      public static UndoRedoRecord CreateReplaceElementsRecord(List<int> indices, List<SvgElement> elementsRemoved, List<SvgElement> elementsAdded)
      {
        var rec = new UndoRedoRecord();
        rec._elementsAdded = new List<Tuple<SvgElement, int>>();
        rec._elementsRemoved = new List<Tuple<SvgElement, int>>();
        for (int i = 0; i < indices.Count; i++)
        {
          rec._elementsAdded.Add(Tuple.Create(elementsAdded[i], indices[i]));
          rec._elementsRemoved.Add(Tuple.Create(elementsRemoved[i], indices[i]));
        }
        return rec;
      }

      /// <summary>
      /// The three kinds are mutually exclusive; a record with neither list set matches none, and
      /// Undo and Redo would only trigger a redraw.
      /// </summary>
      public bool IsAddElementRecord { get { return _elementsAdded != null && _elementsRemoved == null; } }
      public bool IsDeleteElementsRecord { get { return _elementsAdded == null && _elementsRemoved != null; } }
      public bool IsRepleceElementsRecord { get { return _elementsAdded != null && _elementsRemoved != null; } }

      /// <summary>
      /// Returns an empty list instead of null, so callers can always loop.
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

      /// <summary>
      /// Private, so records can only be built through the factories, which set the lists that
      /// define the kind.
      /// </summary>
      private UndoRedoRecord() { }
    }
    #endregion
  }
}
