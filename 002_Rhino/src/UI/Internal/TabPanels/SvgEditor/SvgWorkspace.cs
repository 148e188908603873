/*
 * Turns pointer and key input on a square SVG canvas into selection, box selection, moving, grip
 * editing, shape creation and zoom, and paints the document with its grid, previews, grips and
 * cursor. The workspace forwards every move, key, wheel and press event to six nested handler
 * objects in a fixed order, and calls each handler's Reset right after its MouseUp. Per-gesture
 * state therefore lives in the handlers, while anything lasting goes through the view model.
 * Handlers show work in progress by filling the model's TemporaryElements and commit it with
 * OnDocumentUpdate or OnDocumentUpdateMany. Hit testing reads an off-screen bitmap in which every
 * element and grip is painted in a colour that encodes its unique id and grip index; the bitmap is
 * rebuilt lazily after document changes and after zoom. Control pixels become canvas units through
 * the drawing area, whose size depends on the control bounds, a fixed inset and the zoom scale.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;
using System.Runtime.InteropServices;
using Rhino.Runtime;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  /// <summary>
  /// Every handler property below is built in the constructor with this workspace and the same view
  /// model. The handlers share no fields with each other; they interact only through the model's
  /// selection and temporary elements and through the workspace's hit-testing and coordinate
  /// helpers.
  /// </summary>
  internal class SvgWorkspace : SvgDrawable
  {
    /// <summary>
    /// Common contract for the input handlers. The workspace constructor subscribes every member to
    /// the matching control event, ignores the value MouseDown returns, and calls Reset immediately
    /// after each MouseUp.
    /// </summary>
    private interface ISvgClickHandler
    {
      /// <summary>
      /// Returns true when the handler accepted the press as the start of its own gesture. The
      /// workspace wiring does not read this value, so every handler still sees every press.
      /// </summary>
      bool MouseDown(object sender, MouseEventArgs e);

      void MouseMove(object sender, MouseEventArgs e);

      void MouseUp(object sender, MouseEventArgs e);

      void MouseWheel(object sender, MouseEventArgs e);

      void Key(object sender, KeyEventArgs e);

      /// <summary>
      /// Runs after every MouseUp. State that has to outlive a single release, such as points
      /// clicked while building a polyline, must not be cleared here, which is why some
      /// implementations leave it empty.
      /// </summary>
      void Reset();
    }

    /// <summary>
    /// Extends the workspace to add logic for interpreting clicks on the canvas and using them to handle selection logic.
    /// </summary>
    internal sealed class SvgClickHandler : ISvgClickHandler
    {
      private SvgWorkspace Workspace { get; }

      private SvgViewModel Model { get; }

      /// <summary>
      /// Press location in control pixels. PointF.Empty means no plain click is pending.
      /// </summary>
      public PointF Start { get; private set; }

      /// <summary>
      /// Set when the press hit a grip, when another tool is active, or once the pointer moved far
      /// enough to count as a drag. It keeps MouseUp from changing the element selection.
      /// </summary>
      private bool Disabled { get; set; }

      private InteractiveSvgElement SelectedElement { get; set; }

      /// <summary>
      /// -1 means no grip. Indexes 0 to 254 are grips; 255 is the grip byte that the selection
      /// buffer uses for element body pixels, so it never counts as a grip here.
      /// </summary>
      private int GripIndex { get; set; } = -1;

      public SvgClickHandler(SvgWorkspace workspace, SvgViewModel model)
      {
        Workspace = workspace;
        Model = model;
      }

      public void Key(object sender, KeyEventArgs e) { }

      public bool MouseDown(object sender, MouseEventArgs e)
      {
        // Only an exact primary-button press counts. A primary press combined with another button
        // is also ignored.
        if (e.Buttons != MouseButtons.Primary)
          return false;

        // Selection clicks only work in the vector view. In the pixel-size previews the canvas is
        // a rendered bitmap, and the selection buffer does not match it.
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return false;

        // State from the previous gesture is cleared before the tool check, so a stale element
        // cannot leak into the next release.
        Disabled = false;
        SelectedElement = default;

        // With a creation tool active, this handler stays out of the whole gesture until the next
        // press.
        if (Model?.ActiveTool != AvailableTool.Select)
        {
          Reset();
          Disabled = true;
          return false;
        }

        // Marks the element selected at once so it draws as selected while the button is still
        // held. The final selection change with modifiers happens on release.
        if (Workspace.TryGetSelectedAtPixel((Point)e.Location, out InteractiveSvgElement element, out int gripIndex))
        {
          SelectedElement = element;
          element.Selected = true;
        }

        // A press on a grip is passed to grip selection on release instead of element selection.
        // The index is taken from the buffer even when no element resolved, but MouseUp only acts
        // on it together with an element.
        if (gripIndex >= 0 && gripIndex != 255)
        {
          Disabled = true;
          GripIndex = gripIndex;
          return false;
        }

        // The start point is recorded only for plain clicks, so MouseMove can tell a click from a
        // drag.
        this.Start = e.Location;

        return true;
      }

      /// <summary>
      /// Turns a click into a drag once the pointer leaves the drag tolerance. After that, box
      /// selection or moving owns the gesture and the release here does nothing.
      /// </summary>
      public void MouseMove(object sender, MouseEventArgs e)
      {
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return;

        if (Model?.ActiveTool != AvailableTool.Select)
          return;

        if (Disabled)
          return;

        // Without a recorded press there is nothing to compare the pointer against.
        if (Start == PointF.Empty)
          return;

        if (e.Location == PointF.Empty)
          return;

        if (e.Buttons != MouseButtons.Primary)
          return;

        if (!SvgDragSelectHandler.MouseIsDragging(Start, e.Location))
          return;

        Disabled = true;
        SelectedElement = default;
      }

      /// <summary>
      /// Order matters: the grip branch runs before the button and Disabled checks, because
      /// MouseDown sets Disabled precisely when it records a grip.
      /// </summary>
      public void MouseUp(object sender, MouseEventArgs e)
      {
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return;

        if (Model?.ActiveTool != AvailableTool.Select)
          return;

        // GripIndex is set to -1 by Reset after each release, so this branch only fires for the
        // press that actually hit a grip.
        if (GripIndex >= 0 && GripIndex != 255)
        {
          if (SelectedElement != default)
            Model.HandleGripSelection(SelectedElement, [GripIndex], e.Modifiers);

          return;
        }

        if (e.Buttons != MouseButtons.Primary)
          return;

        if (Disabled)
          return;

        // A click on empty canvas clears the selection unless Shift alone is held. Shift combined
        // with another modifier still clears it.
        if (SelectedElement == default)
        {
          if (e.Modifiers != Keys.Shift)
            Model.DeSelectAll();
        }
        else if (!Disabled)
        {
          // The model decides from the modifiers whether to replace, add to or toggle the
          // selection.
          Model.HandleSelection([SelectedElement], e.Modifiers);
        }

        if (Disabled)
          return;

        // Clears the press so a later move without a new press cannot count as a drag from an old
        // point.
        SelectedElement = null;
        Start = PointF.Empty;
      }

      public void MouseWheel(object sender, MouseEventArgs e) { }

      public void Reset()
      {
        Start = PointF.Empty;
        Disabled = false;
        GripIndex = -1;
      }
    }

    /// <summary>
    /// Tries to get the mose common source from the provided sequence. 
    /// We use this to "round" the result of inaccurate assigned pixels in the selection image.
    /// Might be unneccesary in most cases.
    /// </summary>
    private static TValue GetMostCommon<TValue>(IReadOnlyList<TValue> values)
    {
      // Counts votes while tracking the leader. Because the comparison is strict, the first value
      // to reach the top count wins a tie. Example: [3, 5, 5, 3] gives 3 count 1 (leader), 5 count
      // 1 (no change), 5 count 2 (leader), 3 count 2 (not greater), so 5 is returned.
      Dictionary<TValue, int> votes = new(values.Count);
      // Reading values[0] requires a non-empty list; both callers check Count first.
      TValue mostVoted = values[0];
      int mostCount = 0;
      foreach (TValue value in values)
      {
        int count = votes.TryGetValue(value, out int oldCount) ? oldCount + 1 : 1;
        votes[value] = count;
        if (count > mostCount)
        {
          mostCount = count;
          mostVoted = value;
        }
      }
      return mostVoted;
    }

    /// <summary>
    /// Preserves the position of the mouse, so we can know where the next new element should go.
    /// </summary>
    private PointF MouseLocation { get; set; }

    /// <summary>
    /// Modifiers specific to element creation.
    /// </summary>
    internal enum CreateModifier
    {
      /// <summary>
      /// The members are numbered 0 to 3 with no Flags attribute, but HasFlag still tests bits.
      /// HasFlag(Square) is true for Square and FromCenterSquare (3 &amp; 1), and
      /// HasFlag(FromCenter) is true for FromCenter and FromCenterSquare (3 &amp; 2).
      /// </summary>
      None,
      Square,
      FromCenter,
      FromCenterSquare
    }

    /// <summary>
    /// Extends the workspace to add logic for interpreting mouse on the canvas and using them to handle discrete element creation logic.
    /// </summary>
    internal sealed class SvgElementCreationHandler : ISvgClickHandler
    {
      private SvgWorkspace Workspace { get; }

      private SvgViewModel Model { get; }

      /// <summary>
      /// Set when the Select tool is active at press time, so moves and releases of that gesture
      /// are ignored.
      /// </summary>
      private bool Disabled { get; set; }

      /// <summary>
      /// The last element that built successfully. During moves it includes the live pointer point;
      /// after a release it holds only clicked points.
      /// </summary>
      private InteractiveSvgElement ValidElement { get; set; }

      /// <summary>
      /// Snapped canvas-unit points clicked so far. They outlive individual releases because this
      /// handler's Reset is empty, and only TotalReset clears them.
      /// </summary>
      private List<PointF> EditPoints { get; set; } = new List<PointF>();

      public SvgElementCreationHandler(SvgWorkspace workspace, SvgViewModel model)
      {
        Workspace = workspace;
        Model = model;

        // Switching tools discards a half-built shape and its preview, so points from one tool
        // never feed another.
        model.PropertyChanged += (s, e) =>
        {
          if (e.PropertyName == nameof(SvgViewModel.ActiveTool))
            TotalReset();
        };
      }

      public void Key(object sender, KeyEventArgs e)
      {
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return;

        // Escape drops the shape in progress. The workspace's own Escape handlers also see this
        // key.
        if (e.Key == Keys.Escape)
        {
          Reset();
          TotalReset();
          e.Handled = true;
          return;
        }

        // Space or Enter without modifiers tries to finish an open polyline or curve. The key data
        // is passed as the modifier set, which counts as a forced end.
        if (e.KeyData is Keys.Space or Keys.Enter)
        {
          if (TryFinishElementEdit(e.KeyData))
          {
            e.Handled = true;
            // Setting the counter to 2 makes the next Escape release switch to the Select tool:
            // OnEscUp raises it to 3, which reaches the threshold.
            Workspace.EscCount = 2;
          }
        }
      }

      /// <summary>
      /// Each primary press appends one snapped point. Multi-click shapes such as polylines,
      /// ellipses and rectangles accumulate their points over several press and release cycles.
      /// </summary>
      public bool MouseDown(object sender, MouseEventArgs e)
      {
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return false;

        Disabled = false;

        if (Model?.ActiveTool == AvailableTool.Select)
        {
          Disabled = true;
          return false;
        }

        if (e.Buttons != MouseButtons.Primary)
          return false;

        // Points are kept in canvas units after snapping, not in control pixels, so zoom changes
        // do not move points already placed.
        var point = Workspace.GetSnappedLocation(e.Location);
        EditPoints.Add(point);

        // PointF.Empty as the active point makes the builders use only the clicked points.
        bool found = TryGetElement(EditPoints, PointF.Empty, e.Modifiers, out InteractiveSvgElement element);
        ValidElement = element;
        e.Handled = true;
        return found;
      }

      public void MouseMove(object sender, MouseEventArgs e)
      {
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return;

        if (Model?.ActiveTool == AvailableTool.Select)
          return;

        if (Disabled)
          return;

        // Nothing is previewed until the first point has been placed.
        if (EditPoints == null || EditPoints.Count <= 0)
          return;

        // Repaints even when no preview can be built, so the snapping cursor follows the pointer.
        Workspace.Invalidate(true);

        // A build failure with the live point means the current tool cannot produce a shape, so
        // all points are discarded.
        if (!TryGetElement(EditPoints, Workspace.GetSnappedLocation(e.Location), e.Modifiers, out InteractiveSvgElement prevElement))
        {
          TotalReset();
          return;
        }

        // The preview is rebuilt from scratch on every move; only one temporary element exists at
        // a time.
        Model?.TemporaryElements.Clear();

        if (!TryGetElement(EditPoints, Workspace.GetSnappedLocation(e.Location), e.Modifiers, out InteractiveSvgElement element))
          return;

        ValidElement = element;
        Model?.TemporaryElements.Add(element);

        // Drawing activity resets the Escape counter, so the first Escape cancels the shape and a
        // second one is needed to reach the Select tool.
        Workspace.EscCount = 0;
        Workspace.Invalidate(true);
      }

      /// <summary>
      /// A secondary-button release never adds a point, because MouseDown rejects it, but it still
      /// reaches here and counts as a forced end for polylines and curves.
      /// </summary>
      public void MouseUp(object sender, MouseEventArgs e)
      {
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return;

        if (Model?.ActiveTool == AvailableTool.Select)
          return;

        if (Disabled)
          return;

        if (EditPoints == null || EditPoints.Count <= 0)
          return;

        // Each tool has its own completion rule. For example, a rectangle needs two clicked
        // points, so its first press and release only store the corner.
        if (!ElementIsConcluded(e.Buttons, e.Modifiers, ValidElement))
          return;

        if (ValidElement == null)
          return;

        // The final build ignores the pointer position, so the committed shape contains exactly
        // the clicked points.
        if (!TryGetElement(EditPoints, PointF.Empty, e.Modifiers, out InteractiveSvgElement finalElement))
        {
          TotalReset();
          return;
        }

        ValidElement = finalElement;

        Model?.OnDocumentUpdate(Modification.Add, ValidElement);
        // After a commit, one Escape release is enough to return to the Select tool.
        Workspace.EscCount = 2;

        TotalReset();

      }

      public void MouseWheel(object sender, MouseEventArgs e) { }

      public void Reset() { }

      /// <summary>
      /// Resets all temporary data from this handler.
      /// </summary>
      private void TotalReset()
      {
        EditPoints?.Clear();
        // Guards against a null list so later Add calls always have a list.
        EditPoints ??= [];

        Model.TemporaryElements.Clear();
        ValidElement = null;
      }

      /// <summary>
      /// Checks to see whether the element can be concluded and added to the canvas.
      /// </summary>
      private bool TryFinishElementEdit(Keys modifiers = Keys.None)
      {
        // Used by the Space and Enter keys. It commits ValidElement as last built, which after a
        // pointer move includes the live pointer point as a final vertex.
        if (ValidElement == null)
          return false;

        if (Model.ActiveTool is not AvailableTool.Polyline and not AvailableTool.Curve)
          return false;

        if (EditPoints.Count < 1)
          return false;

        // Passing the secondary button forces the end condition for polylines and paths, whether
        // or not they are closed.
        if (!ElementIsConcluded(MouseButtons.Alternate, modifiers, ValidElement))
          return false;

        Model.OnDocumentUpdate(Modification.Add, ValidElement);
        TotalReset();
        return true;
      }

      /// <summary>
      /// Creates and modifies an element based on the chosen tool and the modifiers pressed.
      /// </summary>
      private bool TryGetElement(List<PointF> chosenPoints, PointF activePoint, Keys modifiers, [NotNullWhen(true)] out InteractiveSvgElement element)
      {
        // Only the exact combinations map to a modifier. Shift+Alt, for example, falls through to
        // None.
        CreateModifier mods = modifiers switch
        {
          Keys.Shift => CreateModifier.Square,
          Keys.Control => CreateModifier.FromCenter,
          _ when modifiers == (Keys.Shift | Keys.Control) => CreateModifier.FromCenterSquare,
          _ => CreateModifier.None,
        };

        // Unhandled tools still yield an element of the unknown kind, so the method reports
        // success for them.
        InteractiveSvgElement newElement = Model.ActiveTool switch
        {
          AvailableTool.Line => CreateLineElement(chosenPoints, activePoint),
          AvailableTool.Rectangle => CreateRectangleElement(chosenPoints, activePoint, mods),
          AvailableTool.Circle => CreateCircleElement(chosenPoints, activePoint),
          AvailableTool.Ellipse => CreateEllipseElement(chosenPoints, activePoint, mods),
          AvailableTool.Polyline => CreatePolylineElement(chosenPoints, activePoint),
          AvailableTool.Curve => CreatePathElement(chosenPoints, activePoint),
          AvailableTool.Text => CreateTextElement(chosenPoints, activePoint, mods),
          _ => new InteractiveSvgUnknownElement(Shapes.UnknownElement.Err)
        };

        element = newElement;

        // A null result from a builder means no element, and no style is applied.
        if (element == null)
          return false;

        // New elements take the first selected light and dark fill and stroke from the panel, and
        // fall back to no fill when nothing is chosen.
        element.Fill = Model.SelectedFillColors.FirstOrDefault() ?? new NoFill();
        element.FillDark = Model.SelectedDarkFillColors.FirstOrDefault() ?? new NoFill();
        element.Stroke = Model.SelectedStrokeColors.FirstOrDefault() ?? new NoFill();
        element.StrokeDark = Model.SelectedDarkStrokeColors.FirstOrDefault() ?? new NoFill();

        // With no stroke selected, FirstOrDefault yields the element type's default before the
        // cast.
        element.StrokeWidth = (NumericValue)Model.SelectedStrokes.FirstOrDefault();
        element.StrokeLineCap = Model.SelectedCaps.FirstOrDefault();
        element.StrokeLineJoin = Model.SelectedJoins.FirstOrDefault();
        element.Visible = true;

        // Text ignores the chosen fills and always gets black for light and white for dark.
        if (element is InteractiveSvgTextElement text)
        {
          text.Fill = new ColorFill(Colors.Black);
          text.FillDark = new ColorFill(Colors.White);
        }

        // Runs on every successful build, including each preview during pointer moves.
        Model.SetPasteToOrigin();
        return true;
      }

      private InteractiveSvgTextElement CreateTextElement(List<PointF> chosenPoints, PointF activePoint, CreateModifier mods)
      {
        // Text uses only the first click; the pointer position and modifiers have no effect.
        PointF firstPoint = chosenPoints.FirstOrDefault();

        SText element = new SText("Aa")
        {
          X = firstPoint.X,
          Y = firstPoint.Y
        };

        InteractiveSvgTextElement creationElement = new InteractiveSvgTextElement(element);

        // manually offset the element to have it stay where the mouse clicked
        // this is unavoidable because text elements anchor
        // at their bottom left corners
        element.Y = element.Y + creationElement.GetBoundingBox().Height;

        creationElement.Element = element;

        return creationElement;
      }

      internal static InteractiveSvgLineElement CreateLineElement(List<PointF> chosenPoints, PointF activePoint)
      {
        // Every shape builder takes the first point as the anchor and uses the live point when one
        // is given, otherwise the last clicked point. A live point exactly at (0,0) equals
        // PointF.Empty and is treated as absent.
        PointF firstPoint = chosenPoints.FirstOrDefault();
        PointF lastPoint = activePoint == PointF.Empty ? chosenPoints.LastOrDefault() : activePoint;

        return new InteractiveSvgLineElement(new SLine(firstPoint.X, firstPoint.Y, lastPoint.X, lastPoint.Y));
      }

      internal static InteractiveSvgRectangleElement CreateRectangleElement(List<PointF> chosenPoints, PointF activePoint, CreateModifier mods)
      {
        PointF firstPoint = chosenPoints.FirstOrDefault();
        PointF lastPoint = activePoint == PointF.Empty ? chosenPoints.LastOrDefault() : activePoint;
        // Normalises the two corners into a rectangle with non-negative width and height, whatever
        // the drag direction.
        RectangleF creationArea = ShapeUtils.GetPositiveRectangle(firstPoint, lastPoint);

        // Example: first point (10,10), last point (4,30) gives X 4, Y 10, width 6, height 20. The
        // larger side is 20, and since the drag went left, X moves by 14 to -10. The square is
        // (-10,10,20,20), and its right edge stays at the first point.
        if (mods.HasFlag(CreateModifier.Square))
        {
          float largestSize = Math.Max(creationArea.Width, creationArea.Height);

          // anchor the top if it's going left to right
          if (creationArea.Width < largestSize && firstPoint.X > lastPoint.X)
            creationArea.X -= largestSize - creationArea.Width;

          if (creationArea.Height < largestSize && firstPoint.Y > lastPoint.Y)
            creationArea.Y -= largestSize - creationArea.Height;

          creationArea.Width = largestSize;
          creationArea.Height = largestSize;
        }

        // The first point becomes the centre and the drag distance a half-size. Example: (10,10)
        // to (14,13) gives width 4 and height 3, doubled to 8 and 6, placed at X 6, Y 7. This step
        // runs after the square step, so FromCenterSquare gives a centred square.
        if (mods.HasFlag(CreateModifier.FromCenter))
        {
          creationArea.Width *= 2;
          creationArea.Height *= 2;

          creationArea.X = firstPoint.X - creationArea.Width / 2;
          creationArea.Y = firstPoint.Y - creationArea.Height / 2;
        }

        return new InteractiveSvgRectangleElement(new SRectangle(creationArea.Width, creationArea.Height, creationArea.X, creationArea.Y));
      }

      internal static InteractiveSvgCircleElement CreateCircleElement(List<PointF> chosenPoints, PointF activePoint)
      {
        PointF firstPoint = chosenPoints.FirstOrDefault();
        PointF lastPoint = activePoint == PointF.Empty ? chosenPoints.LastOrDefault() : activePoint;

        // The centre is the first point and the radius is the straight distance to the second
        // point.
        return new InteractiveSvgCircleElement(new SCircle(lastPoint.Distance(firstPoint), firstPoint.X, firstPoint.Y));
      }

      private static InteractiveSvgEllipseElement CreateEllipseElement(List<PointF> chosenPoints, PointF activePoint, CreateModifier mods)
      {
        // The ellipse is built from three clicks: the centre, a point whose horizontal offset sets
        // rx, and a point whose vertical offset sets ry. Points not clicked yet are taken from the
        // live pointer.
        PointF firstPoint = chosenPoints.FirstOrDefault();
        PointF secondPoint = activePoint;
        PointF thirdPoint = activePoint;

        if (chosenPoints.Count > 1)
          secondPoint = chosenPoints.ElementAtOrDefault(1);

        // With Shift, a third point is derived straight below the centre at the horizontal offset,
        // so no third click is needed; ElementIsConcluded accepts two points in that case.
        if (mods.HasFlag(CreateModifier.Square))
          thirdPoint = new PointF(firstPoint.X, firstPoint.Y + Math.Abs(secondPoint.X - firstPoint.X));
        else
          if (chosenPoints.Count > 2)
            thirdPoint = chosenPoints.ElementAtOrDefault(2);

        float rx = Math.Abs(secondPoint.X - firstPoint.X);
        float ry = Math.Abs(thirdPoint.Y - firstPoint.Y);

        // Square forces a circle whose radius is the larger of the straight distance and the
        // derived ry. Example: centre (0,0) and second point (3,4) give a distance of 5 and ry 3,
        // so both radii become 5.
        if (mods.HasFlag(CreateModifier.Square))
        {
          rx = firstPoint.Distance(secondPoint);
          rx = ry = Math.Max(rx, ry);
        }

        return new InteractiveSvgEllipseElement(new SEllipse(firstPoint.X, firstPoint.Y, rx, ry));
      }

      private static InteractiveSvgPolylineElement CreatePolylineElement(List<PointF> chosenPoints, PointF activePoint)
      {
        // All clicked points in order, plus the live point while previewing.
        List<SPoint> points = chosenPoints.Select(c => new SPoint(c.X, c.Y)).ToList();

        if (activePoint != PointF.Empty)
          points.Add(new SPoint(activePoint.X, activePoint.Y));

        return new InteractiveSvgPolylineElement(new SPolyline([.. points]));
      }

      private static InteractiveSvgPathElement CreatePathElement(List<PointF> chosenPoints, PointF activePoint)
      {
        List<SPoint> points = chosenPoints.Select(c => new SPoint(c.X, c.Y)).ToList();

        if (activePoint != PointF.Empty)
          points.Add(new SPoint(activePoint.X, activePoint.Y));

        return InteractiveSvgPathElement.CreateFromPoints(points);
      }

      /// <summary>
      /// Checks to see if the element can be concluded based on the current variables.
      /// Since creation logic differs so much depending on the tool, we just make a bunch of case-specific checks
      /// instead of trying to do subscription events or something.
      /// </summary>
#pragma warning disable IDE0078
      private bool ElementIsConcluded(MouseButtons button, Keys modifiers, InteractiveSvgElement element)
      {
        if (EditPoints == null)
          return false;

        if (EditPoints.Count == 0)
          return false;

        // A secondary-button release, or a Space or Enter finish, counts as a forced end.
        bool forceEnd = button == MouseButtons.Alternate;

        // Polylines and paths finish when closed with a non-empty area, or when forced. Ellipses
        // finish after three points, or after two with Shift held, including Shift combined with
        // other keys. Rectangles need two points and a non-zero area. Text finishes at once.
        // Lines, circles and anything else finish after two points.
        bool result = element switch
        {
          null => false,
          InteractiveSvgPolylineElement polyline => (!IsEmpty(polyline) && polyline.IsClosed) || forceEnd,
          InteractiveSvgPathElement path => (!IsEmpty(path) && path.IsClosed) || forceEnd,
          InteractiveSvgEllipseElement => EditPoints.Count >= 3 || (EditPoints.Count < 3 && EditPoints.Count > 1 && modifiers.HasFlag(Keys.Shift)),
          InteractiveSvgRectangleElement rect => !IsEmpty(rect) && !(EditPoints.Count < 2),
          InteractiveSvgTextElement => true,
          _ => EditPoints.Count >= 2
        };
        return result;
      }
#pragma warning restore IDE0078

      /// <summary>
      /// Determines whether the element's render will be empty.
      /// </summary>
      private bool IsEmpty(InteractiveSvgElement element)
      {
        if (element == null)
          return true;

        // An element whose bounding box has zero width or height counts as empty. A polyline whose
        // points all lie on one horizontal or vertical line therefore never concludes on its own.
        RectangleF boundingBox = element.GetBoundingBox();
        if (boundingBox.Width == 0)
          return true;

        if (boundingBox.Height == 0)
          return true;

        return false;
      }
    }

    internal sealed class SvgDragSelectHandler : ISvgClickHandler
    {
      private SvgWorkspace Workspace { get; }

      private SvgViewModel Model { get; }

      /// <summary>
      /// The distance in control pixels that the pointer must move before a press counts as a drag.
      /// It is static, so every handler that calls MouseIsDragging uses the same value.
      /// </summary>
      public static float DragTolerance { get; private set; } = 1.6f;

      public PointF Start { get; private set; }

      public PointF End { get; private set; }

      private bool Disabled { get; set; }

      public SvgDragSelectHandler(SvgWorkspace workspace, SvgViewModel model)
      {
        Workspace = workspace;
        Model = model;
      }

      /// <summary>
      /// Strictly greater than the tolerance. Example: (0,0) to (1,1) is about 1.41 and still a
      /// click, while (0,0) to (2,0) is a drag.
      /// </summary>
      public static bool MouseIsDragging(PointF start, PointF end) => start.Distance(end) > DragTolerance;

      public void Key(object sender, KeyEventArgs e)
      {
        if (e.Key == Keys.Escape)
          Reset();
      }

      public bool MouseDown(object sender, MouseEventArgs e)
      {
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return false;

        Disabled = false;
        if (Model?.ActiveTool != AvailableTool.Select)
          return false;

        if (e.Buttons != MouseButtons.Primary)
          return false;

        // Pressing on an element disables box selection, so the move handler can drag that element
        // instead.
        Disabled = Workspace.TryGetSelectedAtPixel((Point)e.Location, out InteractiveSvgElement element, out int gripIndex);

        // we clicked on an element's grip instead
        if (element != null && gripIndex >= 0 && gripIndex < 255)
        {
          Disabled = true;
          return false;
        }

        // Start is recorded even when an element was hit, but Disabled then blocks MouseMove and
        // MouseUp.
        Start = e.Location;

        return true;
      }

      public void MouseMove(object sender, MouseEventArgs e)
      {
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return;

        if (Model?.ActiveTool != AvailableTool.Select)
          return;

        if (e.Buttons != MouseButtons.Primary)
          return;

        if (Disabled)
          return;

        if (!MouseIsDragging(Start, e.Location))
          return;

        // End only moves once a real drag began, so DrawSelectionBox shows nothing for a click.
        End = e.Location;
        Workspace?.Invalidate(true);
      }

      public void MouseUp(object sender, MouseEventArgs e)
      {
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return;

        try
        {
          if (Model?.ActiveTool != AvailableTool.Select)
            return;

          if (e.Buttons != MouseButtons.Primary)
            return;

          if (Disabled)
            return;

          // When no drag happened, End is still PointF.Empty from Reset, and HandleDragSelect
          // rejects it.
          if (Start.Equals(End))
            return;

          End = e.Location;
          Workspace?.Invalidate(true);

          HandleDragSelect(e.Modifiers);
        }
        catch { }
      }

      public void MouseWheel(object sender, MouseEventArgs e) { }

      public void Reset()
      {
        Start = PointF.Empty;
        End = PointF.Empty;
        // Disabled stays true after every release, because Reset follows MouseUp. Only a new
        // MouseDown turns box selection back on.
        Disabled = true;
      }

      private void HandleDragSelect(Keys modifiers)
      {
        if (Start == PointF.Empty)
          return;

        if (End == PointF.Empty)
          return;

        if (!MouseIsDragging(Start, End))
          return;

        if (Model.ActiveTool != AvailableTool.Select)
          return;

        List<InteractiveSvgElement> allElements = Model.GetAllElements<InteractiveSvgElement>();
        List<InteractiveSvgElement> foundElements = new();

        // Element bounding boxes are in canvas units, so the box is converted before the
        // containment test.
        PointF start = Workspace.GetDrawingCoordinate(Start);
        PointF end = Workspace.GetDrawingCoordinate(End);
        RectangleF fixedSelection = ShapeUtils.GetPositiveRectangle(start, end);

        bool gripSelect = false;

        // Dragging to the right selects elements fully inside the box; dragging to the left
        // selects anything the box touches, read from the selection buffer. DrawSelectionBox uses
        // the same direction test to pick a solid or dashed outline.
        if (End.X > Start.X) // full object selection
        {
          foreach (InteractiveSvgElement element in allElements)
          {
            RectangleF elementArea = element.GetBoundingBox();
            if (fixedSelection.Contains(elementArea))
              foundElements.Add(element);
            else if (element.Selected)
            {
              List<int> gripIndexes = [];
              for (int i = 0; i < element.Grips.Count; i++)
              {
                RectangleF gripArea = element.Grips[i].GetGripBounds();
                if (fixedSelection.Contains(gripArea))
                  gripIndexes.Add(i);
              }
              // The flag is reassigned, not accumulated, for each partly covered selected element.
              gripSelect = gripIndexes.Count > 0;
              Model.HandleGripSelection(element, gripIndexes, modifiers);
            }
          }
        }
        else
        {
          // The selection buffer is in control pixels, so the crossing test uses the raw press and
          // release points.
          RectangleF fixedPixel = ShapeUtils.GetPositiveRectangle(Start, End);

          HashSet<int> uniqueIds = [];
          using (var buffer = Workspace.SelectionBuffer.Lock())
          {
            // Samples every second pixel in each direction, about a quarter of the pixels in the
            // box.
            for (float x = fixedPixel.Left; x < fixedPixel.Right; x += 2)
            {
              if (x < 0 || x > Workspace.SelectionBuffer.Width)
                continue;

              for (float y = fixedPixel.Top; y < fixedPixel.Bottom; y += 2)
              {
                if (y < 0 || y > Workspace.SelectionBuffer.Height)
                  continue;

                if (!GraphicsUtils.TryGetUniqueIdFromColor(buffer.GetPixel(new((int)x, (int)y)), out int id, out byte gripId))
                  continue;

                if (id < 0)
                  continue;

                // Only element body pixels count. Grip pixels, which carry a grip byte other than
                // 255, are skipped in crossing selection.
                if (gripId != 255)
                  continue;

                uniqueIds.Add(id);
              }
            }
          }

          // Ids are collected in a set first, so each element is looked up once however many
          // pixels it covers.
          foreach (int uniqueId in uniqueIds)
          {
            InteractiveSvgElement foundElement = allElements.FirstOrDefault(s => s.UniqueId == uniqueId);
            if (foundElement != null)
              foundElements.Add(foundElement);
          }

        }

        // An empty box clears the selection unless exactly one element is selected or Shift alone
        // is held.
        if (foundElements.Count == 0 && Model.GetAllSelected().Count != 1 && modifiers != Keys.Shift)
        {
          Model.DeSelectAll();
          return;
        }

        // When grips were picked, the element selection is left alone so grip editing can
        // continue.
        if (!gripSelect)
          Model.HandleSelection(foundElements.OfType<InteractiveSvgObject>(), modifiers);
      }

      internal void DrawSelectionBox(Graphics graphics)
      {
        if (Start == PointF.Empty)
          return;

        if (End == PointF.Empty)
          return;

        if (Model.ActiveTool != AvailableTool.Select)
          return;

        // OnPaint has already translated to the drawing area's top-left corner, so the
        // control-pixel points are shifted the same way.
        PointF start = Workspace.GetRelativeLocation(Start);
        PointF end = Workspace.GetRelativeLocation(End);
        graphics.ResetClip();

        // A solid outline for a left-to-right drag, which selects fully enclosed elements, and a
        // dashed one for a right-to-left drag, which selects touched elements.
        Pen pen = start.X < end.X ?
                                SvgStyles.Instance.GetPen(SvgStyles.Instance.SvgEdit, 2)
                              : SvgStyles.Instance.GetPen(SvgStyles.Instance.SvgEdit, 2, dashes: SvgStyles.Instance.SvgEditDash.DashStyle.Dashes);
        RectangleF rect = ShapeUtils.GetPositiveRectangle(start, end);
        graphics.DrawRectangle(pen, rect);
      }
    }

    /// <summary>
    /// Extends the workspace to add dragging inside the workspace with the primary mouse button specifically with the select tool, making it drag all the selected elements around.
    /// </summary>
    private sealed class SvgTransformElementHandler : ISvgClickHandler
    {
      private SvgWorkspace Workspace { get; }

      private SvgViewModel Model { get; }

      /// <summary>
      /// The originals being moved. Previews are copies in TemporaryElements, and the originals are
      /// only replaced on release.
      /// </summary>
      private List<InteractiveSvgElement> SelectedElements { get; set; }

      public PointF Start { get; private set; }

      public PointF End { get; private set; }

      public SvgTransformElementHandler(SvgWorkspace workspace, SvgViewModel model)
      {
        Workspace = workspace;
        Model = model;
        SelectedElements = [];
      }

      public void Key(object sender, KeyEventArgs e)
      {
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return;

        if (e.Key == Keys.Escape)
          Reset();
      }

      /// <summary>
      /// A move gesture needs the Select tool, at least one element, a press and a current point
      /// that differ, and a primary button held beyond the drag tolerance.
      /// </summary>
      private bool CanHandle(MouseEventArgs e)
      {
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return false;

        if (Model?.ActiveTool != AvailableTool.Select)
          return false;

        if (SelectedElements == null)
          return false;

        if (SelectedElements.Count == 0)
          return false;

        // End is updated on every move before this check, so it only fails while the pointer is
        // still on the press point.
        if (Start.Equals(End))
          return false;

        if (Start == PointF.Empty)
          return false;

        if (End == PointF.Empty)
          return false;

        if (e.Buttons != MouseButtons.Primary)
          return false;

        if (!SvgDragSelectHandler.MouseIsDragging(Start, e.Location))
          return false;

        return true;
      }

      public bool MouseDown(object sender, MouseEventArgs e)
      {
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return false;

        if (Model?.ActiveTool != AvailableTool.Select)
          return false;

        if (e.Buttons != MouseButtons.Primary)
          return false;

        // Starts from the current selection, so pressing on one selected element moves all
        // selected ones together.
        List<InteractiveSvgElement> elements = Model.GetAllSelected<InteractiveSvgElement>();
        if (Workspace.TryGetSelectedAtPixel((Point)e.Location, out InteractiveSvgElement element, out int gripIndex))
        {
          // we clicked on an element's grip instead
          if (gripIndex >= 0 && gripIndex < 255)
            return false;

          // Pressing on an unselected element moves only that element, or adds it to the group
          // when Shift alone is held.
          if (!elements.Contains(element))
          {
            // raise the clear flag if not shift
            if (e.Modifiers != Keys.Shift)
              elements.Clear();

            elements.Add(element);
          }
        }

        // A press on empty canvas leaves the gesture to box selection.
        if (element == null)
          return false;

        if (elements.Count == 0)
          return false;

        SelectedElements = elements;
        Start = e.Location;
        return true;
      }

      public void MouseMove(object sender, MouseEventArgs e)
      {
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return;

        // End is recorded before the checks because CanHandle rejects a gesture whose start equals
        // its end.
        End = e.Location;

        if (!CanHandle(e))
          return;

        // Previews are rebuilt from the originals on every move, so the translation is always
        // measured from the press point and never adds up across moves.
        Model.TemporaryElements.Clear();

        foreach (InteractiveSvgElement element in SelectedElements)
        {
          // The original stops drawing as selected and is flagged as being moved, which keeps
          // DrawGrips from showing its grips alongside the copy's.
          element.Selected = false;
          element.IsTransformActive = true;

          InteractiveSvgElement toHandle = InteractivityHandler.Copy(element, false);
          toHandle.Selected = true;
          toHandle.IsTransformActive = false;
          // Both ends are snapped, so a move is a whole number of snap steps.
          PointF start = Workspace.GetSnappedLocation(Start);
          PointF end = Workspace.GetSnappedLocation(End);

          toHandle.Translate(start, end);
          // Grips are rebuilt at the moved position so the single-element grip display follows the
          // copy.
          toHandle.Grips = toHandle.GenerateGrips();
          Model.TemporaryElements.Add(toHandle);
        }
      }

      public void MouseUp(object sender, MouseEventArgs e)
      {
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return;

        if (!CanHandle(e))
        {
          // A release back near the press point ends a started move without changes.
          if (SelectedElements != null && SelectedElements.Any(el => el.IsTransformActive))
          {
            foreach (InteractiveSvgElement element in SelectedElements)
              element.IsTransformActive = false;

            Model.HandleSelection(SelectedElements.ToList(), e.Modifiers);
            Model.TemporaryElements.Clear();
          }
          return;
        }

        // Preview-only flags are cleared before the copies go into the document.
        foreach (InteractiveSvgElement temp in Model.TemporaryElements)
        {
          temp.Selected = false;
          temp.IsTransformActive = false;
        }

        List<InteractiveSvgElement> transformables = Model.TemporaryElements.ToList();
        // With Alt, the previews are copied again and added as new elements, leaving the originals
        // in place. Otherwise the previews are committed as modifications.
        if (e.Modifiers.HasFlag(Keys.Alt))
        {
          transformables = Model.TemporaryElements.Select(te => InteractivityHandler.Copy(te, true)).ToList();
          Model.OnDocumentUpdateMany(Modification.Add, transformables);
        }
        else
          Model.OnDocumentUpdateMany(Modification.Modify, transformables);

        // The selection moves to the committed elements so they keep their highlight.
        Model.HandleSelection(transformables, e.Modifiers);
        Model.TemporaryElements.Clear();
      }

      public void MouseWheel(object sender, MouseEventArgs e) { }

      public void Reset()
      {
        if (SelectedElements != null)
          SelectedElements.Clear();

        // Guards against a null list so MouseDown and CanHandle always see a list.
        SelectedElements ??= [];
      }
    }

    /// <summary>
    /// Extends the workspace to add logic for dragging element grips around and modifying them.
    /// </summary>
    internal sealed class SvgModifyElementHandler : ISvgClickHandler
    {
      private SvgWorkspace Workspace { get; }

      private SvgViewModel Model { get; }

      private bool Disabled { get; set; }

      private InteractiveSvgElement SelectedElement { get; set; }

      private PointF Start { get; set; }
      /// <summary>
      /// -1 means no grip is being edited. Valid indexes are 0 to 254; 255 is the buffer's element
      /// body marker.
      /// </summary>
      private int GripIndex { get; set; } = -1;

      /// <summary>
      /// Extends the workspace to add logic for grip modification of an element. Separates the process from interpreting clicks to maintain a more discrete process.
      /// </summary>
      public SvgModifyElementHandler(SvgWorkspace workspace, SvgViewModel model)
      {
        Workspace = workspace;
        Model = model;
      }

      /// <summary>
      /// A press only starts grip editing when it lands on a grip pixel of an already selected
      /// element. Any other press disables this handler until the next press.
      /// </summary>
      public bool MouseDown(object sender, MouseEventArgs e)
      {
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return false;

        if (e.Buttons != MouseButtons.Primary)
        {
          Disabled = true;
          return false;
        }

        List<InteractiveSvgObject> toCheck = Model.GetAllSelected();
        if (toCheck == null || toCheck.Count <= 0)
        {
          Disabled = true;
          return false;
        }

        if (!Workspace.TryGetSelectedAtPixel((Point)e.Location, out InteractiveSvgElement element, out int gripIndex) || !toCheck.Contains(element))
        {
          Disabled = true;
          return false;
        }

        if (gripIndex < 0 || gripIndex >= 255)
        {
          Disabled = true;
          return false;
        }

        // ElementAtOrDefault returns null when the buffer's grip index is past the end of the grip
        // list.
        InteractiveSvgGrip grip = element.Grips.ElementAtOrDefault(gripIndex);
        if (grip == null)
        {
          Disabled = true;
          return false;
        }

        // Deselect everything that isn't this thing if not shift key
        if (grip.Selected == SvgGripSelectState.UnSelected && e.Modifiers != Keys.Shift)
          DeselectAllGrips(element);

        grip.Selected = SvgGripSelectState.Selected;
        // Shift adds a state bit alongside Selected. Later checks test only the Selected bit, so
        // such grips still move.
        if (e.Modifiers == Keys.Shift)
          grip.Selected |= SvgGripSelectState.Shift;

        SelectedElement = element;
        GripIndex = gripIndex;
        Start = e.Location;
        Workspace.Invalidate(true);
        return true;
      }

      private void DeselectAllGrips(InteractiveSvgElement selectedElement)
      {
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return;

        if (selectedElement.Grips == null)
          return;

        foreach (InteractiveSvgGrip grip in selectedElement.Grips)
          grip.Selected = SvgGripSelectState.UnSelected;
      }

      /// <summary>
      /// Together with SetSelectedGripIndicies, this carries the grip selection across
      /// GenerateGrips, which replaces the grip objects.
      /// </summary>
      private List<int> GetSelectedGripIndicies(InteractiveSvgElement element)
      {
        var indexes = new List<int>();
        for (int i = 0; i < element.Grips.Count; i++)
        {
          if (element.Grips[i].Selected.HasFlag(SvgGripSelectState.Selected))
            indexes.Add(i);
        }
        return indexes;
      }

      private void SetSelectedGripIndicies(InteractiveSvgElement element, List<int> selectedGripIndexes)
      {
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
        return;

        foreach (int index in selectedGripIndexes)
        {
          // Indexes past the end of the rebuilt list are skipped, in case regenerating yields
          // fewer grips.
          if (index < element.Grips.Count)
            element.Grips[index].Selected = SvgGripSelectState.Selected;
        }
      }

      public void MouseMove(object sender, MouseEventArgs e)
      {
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return;

        if (Disabled)
          return;

        if (e.Location == PointF.Empty)
          return;

        if (SelectedElement == null)
          return;

        if (GripIndex < 0 || GripIndex >= 255)
          return;

        if (e.Buttons != MouseButtons.Primary)
          return;

        // As with moving, the preview is rebuilt from a copy of the original on every move, so
        // each drag is measured from the press.
        Model.TemporaryElements.Clear();

        InteractiveSvgElement toEdit = InteractivityHandler.Copy(SelectedElement, false);
        toEdit.Selected = true;
        // Hides the original's selection so only the edited copy draws as selected.
        SelectedElement.Selected = false;

        InteractiveSvgGrip gripCopy = toEdit.Grips.ElementAtOrDefault(GripIndex);
        if (gripCopy != null)
          gripCopy.Selected = SvgGripSelectState.Selected;

        // For lines, polylines and paths, every selected grip on the copy moves by the same
        // snapped offset. Example: press snapped to (10,10) and pointer snapped to (13,14) give an
        // offset of (3,4), so a grip at (20,20) is moved from (20,20) to (23,24).
        switch (SelectedElement)
        {
          case InteractiveSvgLineElement:
          case InteractiveSvgPolylineElement:
          case InteractiveSvgPathElement:
            foreach (InteractiveSvgGrip selectedGrip in toEdit.Grips.Where(g => g.Selected.HasFlag(SvgGripSelectState.Selected)))
            {
              PointF start = Workspace.GetSnappedLocation(Start);
              PointF end = Workspace.GetSnappedLocation(e.Location);
              PointF move = end - start;

              start = selectedGrip.CurrentLocation;
              end = selectedGrip.CurrentLocation + move;

              InvokeGrip(selectedGrip, toEdit, start, end, e.Modifiers);
            }
            break;
          // Other shapes edit only the pressed grip and pass it the snapped press and current
          // points.
          default:
            // invoke default translate, makes editing more streamlined, will be overridden by some paths
            PointF snappedStart = Workspace.GetSnappedLocation(Start);
            PointF snappedEnd = Workspace.GetSnappedLocation(e.Location);
            InvokeGrip(gripCopy, toEdit, snappedStart, snappedEnd, e.Modifiers);
            break;
        }

        List<int> selectedGripIndicies = GetSelectedGripIndicies(toEdit);
        toEdit.Grips = toEdit.GenerateGrips();
        SetSelectedGripIndicies(toEdit, selectedGripIndicies);


        Model.TemporaryElements.Add(toEdit);
        Workspace.Invalidate(true);
      }

      private void InvokeGrip(InteractiveSvgGrip grip, InteractiveSvgElement element, PointF start, PointF end, Keys modifiers)
      {
        if (grip == null)
          return;

        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return;

        // A grip with no Modify callback moves the whole element.
        if (grip?.Modify == null)
        {
          element.Translate(start, end);
          return;
        }

        grip?.Modify?.Invoke(start, end, modifiers);
      }

      public void MouseUp(object sender, MouseEventArgs e)
      {
        if (Model.PixelTabSize != SvgPixelEquivalent.Svg)
          return;

        if (Disabled)
          return;

        if (e.Location == PointF.Empty)
          return;

        if (SelectedElement == null)
          return;

        if (GripIndex < 0 || GripIndex >= 255)
          return;

        if (e.Buttons != MouseButtons.Primary)
          return;

        // A press and release on a grip without moving leaves no preview, so nothing is committed.
        if (Model.TemporaryElements.Count == 0)
        {
          Reset();
          return;
        }

        // Commits the edited copy. The original is left unselected, and later edits start from the
        // committed element.
        Model.OnDocumentUpdateMany(Modification.Modify, Model.TemporaryElements);
        Model.TemporaryElements.Clear();
        Reset();
      }

      public void Key(object sender, KeyEventArgs e)
      {
        if (e.Key == Keys.Escape)
          Reset();
      }

      public void MouseWheel(object sender, MouseEventArgs e) { }

      public void Reset()
      {
        GripIndex = -1;
        SelectedElement = null;
        Disabled = false;
      }
    }

    internal sealed class SvgZoomHandler : ISvgClickHandler
    {
      /// <summary>
      /// The scale range that wheel zoom clamps to. Scale 1 means the drawing area fills the inset
      /// square.
      /// </summary>
      public const float MinimumZoom = 0.25f;
      public const float MaximumZoom = 5f;

      /// <summary>
      /// Builds a list of zooms and keeps them over time.
      /// This is needed because you might want to zoom into different parts of the canvas,
      /// which required consistent zoom location tracking, if we reset the list each time the user zooms in/out
      /// that would no longer be possible.
      /// </summary>
      private List<ZoomRecord> Zooms { get; set; }

      /// <summary>
      /// Gets the percentage that the workspace will be zoomed in/out in terms of percent.
      /// </summary>
      public float CurrentZoomScale => Zooms.Select(z => z.Scale).Sum();

      public List<int> SnappableZoomLevels => [25, 50, 100, 250, 500];

      private SvgWorkspace Workspace { get; }

      private SvgViewModel Model { get; }

      /// <summary>
      /// Extends the workspace to add dragging zoom of one or more units when the user scrolls with the mouse.
      /// </summary>
      public SvgZoomHandler(SvgWorkspace workspace, SvgViewModel model)
      {
        Workspace = workspace;
        Model = model;
        // A location of (-1,-1) marks a record that zooms about the centre of the drawing area.
        Zooms = [new(1, new PointF(-1, -1))];
      }

      public void Key(object sender, KeyEventArgs e) { }

      public bool MouseDown(object sender, MouseEventArgs e) => false;

      public void MouseMove(object sender, MouseEventArgs e) { }

      public void MouseUp(object sender, MouseEventArgs e) { }

      public event EventHandler<float> OnMouseWheel;

      public void MouseWheel(object sender, MouseEventArgs e)
      {
        // The model options can switch zoom off entirely.
        if (!Model.Options.IncludeZoom())
          return;

        // The wheel delta is divided by 50 to get the scale change. Example: from scale 1, a
        // change of 0.02 gives 1.02.
        float change = (float)(e.Delta.Height / 50);
        float newScale = change + CurrentZoomScale;

        // Clamps so the new scale lands on the limit. Example: at scale 0.26, a change of -0.05
        // would give 0.21, so the change becomes -0.01 and the scale becomes exactly 0.25.
        if (newScale <= MinimumZoom)
          change = (float)(MinimumZoom - CurrentZoomScale);

        if (newScale > MaximumZoom)
          change = MaximumZoom - CurrentZoomScale;

        change = SnapNewChange(change);

        // The last record's scale plus the change becomes the single remaining record, always
        // centred.
        ZoomRecord newRecord = Zooms.Last();
        Zooms.Clear();
        Zooms.Add(new(change + newRecord.Scale, new PointF(-1, -1)));
        OnMouseWheel?.Invoke(this, CurrentZoomScale);

        Workspace?.Invalidate(true);
        // The drawing area shrinks or grows with zoom, so the hit-test bitmap must be redrawn to
        // match the screen.
        Workspace?.RecalcSelectionBuffer();
      }

      private float SnapNewChange(float change)
      {
        return change;
      }

      /// <summary>
      /// Reperforms all previous zooms/scales them.
      /// </summary>
      public void PerformZoomAndScale(Graphics g)
      {
        if (!Model.Options.IncludeZoom())
          return;

        RectangleF drawingArea = Workspace?.GetDrawingArea() ?? RectangleF.Empty;
        // Applies each record as a scale about its own centre: translate to the centre, scale,
        // then translate back. A negative location means the centre of the drawing area.
        foreach (ZoomRecord record in Zooms)
        {
          float centerX = 0;
          float centerY = 0;
          if (record.Location.X >= 0 && record.Location.Y >= 0)
          {
            centerX = record.Location.X;
            centerY = record.Location.Y;
          }
          else
          {
            centerX = drawingArea.Width / 2;
            centerY = drawingArea.Height / 2;
          }
          g.TranslateTransform(centerX, centerY);
          g.ScaleTransform(record.Scale);
          g.TranslateTransform(-centerX, -centerY);
        }
      }

      public void Reset() { }

      internal void AddZoom(float v)
      {
        if (!Model.Options.IncludeZoom())
          return;

        // Replaces the zoom with the absolute scale given. No clamping to the min or max is done
        // here.
        Zooms.Clear();
        ZoomRecord record = new(v, new PointF(-1, -1));
        Zooms.Add(record);
      }

      private record struct ZoomRecord(float Scale, PointF Location);
    }

    public SvgZoomHandler ZoomHandler { get; }

    private SvgWorkspace.SvgClickHandler ClickHandler { get; }

    private SvgWorkspace.SvgDragSelectHandler DragSelectHandler { get; }

    /// <summary>
    /// Handles creation of discrete elements, occurs after tool specific logic and panel properties are already defined
    /// </summary>
    private SvgWorkspace.SvgElementCreationHandler CreationHandler { get; }

    /// <summary>
    /// Handles modification of discrete elements by dragging the grips
    /// </summary>
    private SvgWorkspace.SvgModifyElementHandler ModifyElementHandler { get; }

    /// <summary>
    /// Handles translating of discrete elements by dragging them with the select tool and primary mouse button.
    /// </summary>
    private SvgWorkspace.SvgTransformElementHandler TransformElementHandler { get; }

    /// <summary>
    /// Preserves the model contained in this object, because the contained object 
    /// does not refresh intelligently, re-initializes and nuls on change of model, 
    /// so we use this variable to store information and then use it in the draw calls.
    /// </summary>
    private SvgViewModel Model => (SvgViewModel)DataContext;

    private bool RequestCancel { get; set; }

    private float DrawingAreaInset { get; } = 8;

    private List<InteractiveSvgElement> CurrentTransforms { get; } = new List<InteractiveSvgElement>();

    /// <summary>
    /// Extends the base SvgDrawable class, adding mouse responsiveness, zoom,
    /// and drag zooming.
    /// </summary>
    internal SvgWorkspace(SvgView svgView)
    {
      // This is our custom draw, matches the internal canvas res. Do not use Size as Eto sometimes tries to upscale that.
      PixelSize = svgView.Model.CanvasSize;

      // Click setup
      ClickHandler = new SvgClickHandler(this, svgView.Model);
      // Construction order does not matter; the order that matters is the list used for event
      // wiring below.
      TransformElementHandler = new SvgTransformElementHandler(this, svgView.Model);
      DragSelectHandler = new SvgDragSelectHandler(this, svgView.Model);
      ModifyElementHandler = new SvgModifyElementHandler(this, svgView.Model);
      CreationHandler = new SvgElementCreationHandler(this, svgView.Model);

      // Zoom setup
      ZoomHandler = new SvgZoomHandler(this, svgView.Model);

      // Mouse setup
      this.MouseMove += OnSelectionMove;

      // Presses reach the handlers in this order, and every handler gets every event whatever the
      // others return. Each handler checks the tool and mode itself to decide whether the gesture
      // is its own.
      List<ISvgClickHandler> clickHandlers = [ClickHandler, TransformElementHandler, DragSelectHandler, ModifyElementHandler, CreationHandler, ZoomHandler];
      foreach (ISvgClickHandler handler in clickHandlers)
      {
        MouseMove += handler.MouseMove;
        KeyDown += handler.Key;
        // Reset runs right after each handler's own MouseUp, which clears that handler's
        // per-gesture state before the next press.
        MouseUp += (s, e) =>
        {
          handler.MouseUp(s, e);
          handler.Reset();
        };
        MouseWheel += handler.MouseWheel;
      }

      // allow handlers to detect whether the mouse has been 
      // clicked we differentiate between left and right clicking
      // because we want to make sure we *do not* let 
      // the right click cause a common action.
      MouseDown += (s, e) =>
      {
        foreach (ISvgClickHandler handler in clickHandlers)
          handler.MouseDown(s, e);
      };

      // we need these because eto won't tell us when space is 
      // released and I refuse to let the bool go up on space down events.
      KeyUp += OnEscUp;
      // The workspace's Escape handling is subscribed after the handlers' Key methods, so the
      // handlers see the key first.
      KeyDown += OnEscDown;

      // slam in dragging
      DragOver += OnDragOver;
      DragDrop += OnDragDrop;

      // Any document change drops the cached hit-test bitmap; it is rebuilt lazily the next time
      // it is read.
      svgView.Model.OnElementChange += (o, s) =>
      {
        InvalidateSelectionBuffer();
        Invalidate(true);
      };

      // Display properties
      BackgroundColor = Colors.Transparent;
      this.UseRhinoStyle();

      // Drag zoom setup
      AllowDrop = true;

      // Focus changes tell the model to refresh its menu bindings.
      GotFocus += (s, e) => Model.RaisePropertyChanged(nameof(Model.MenuBindingUpdate));
      LostFocus += (s, e) => Model.RaisePropertyChanged(nameof(Model.MenuBindingUpdate));
    }

    private ContextMenu GetContextMenu()
    {
      ContextMenu result = new ContextMenu();
      result.Items.Clear();
      // With nothing selected, the menu offers select all and paste; otherwise it offers delete,
      // copy, cut and deselect.
      if (Model?.GetSelectedWithoutDocuments().Count == 0)
      {
        result.Items.Add(SvgCommands.RegisteredCommands.SelectAll);
        result.Items.Add(new SeparatorMenuItem());
        result.Items.Add(SvgCommands.RegisteredCommands.Paste);
      }
      else
      {
        result.Items.Add(SvgCommands.RegisteredCommands.DeleteSelected);
        result.Items.Add(SvgCommands.RegisteredCommands.CopySelected);
        result.Items.Add(SvgCommands.RegisteredCommands.CutSelected);
        result.Items.Add(new SeparatorMenuItem());
        result.Items.Add(SvgCommands.RegisteredCommands.DeSelectAll);
      }
      return result;
    }

    private void OnDragOver(object sender, DragEventArgs e) => e.Effects = DragEffects.Copy;

    private void OnDragDrop(object sender, DragEventArgs e)
    {
      // Only dropped file URIs are handled. They are imported as local paths, and only when the
      // parent window is the editor view.
      if (!e.Data.ContainsUris)
        return;

      if (ParentWindow is SvgView view)
        view.ImportFiles(e.Data.Uris.Select(u => u.LocalPath), true);

      Invalidate(true);
    }

    private void OnDragEnter(object sender, DragEventArgs e) { }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      // Moves the stored pointer far outside the canvas so the snapping cursor is no longer drawn
      // once the pointer leaves.
      CurrentMouseLocation = new PointF(-10000, -10000);
      Invalidate(true);
      base.OnMouseLeave(e);
    }

    /// <summary>
    /// Returns a rectangle sized to be a square within the parent, represents the drawing area of the editor.
    /// </summary>
    internal override RectangleF GetDrawingArea()
    {
      // Example: bounds of 400 by 300 give a 300 square at X 50. The inset of 8 makes it
      // (58,8,284,284). At zoom 0.5 it is inset by a further (284 - 142) / 2 = 71, giving
      // (129,79,142,142). At zoom above 1 the inset is negative and the area grows past the
      // control.
      Rectangle workspaceRectangle = Bounds;
      float smallestSize = workspaceRectangle.Width < workspaceRectangle.Height ? workspaceRectangle.Width : workspaceRectangle.Height;
      float workspaceRelativeX = (workspaceRectangle.Width - smallestSize) / 2;
      RectangleF drawingArea = new(workspaceRelativeX, 0, smallestSize, smallestSize);
      drawingArea.Inset(new Padding((int)DrawingAreaInset, (int)DrawingAreaInset));
      drawingArea.Inset((drawingArea.Width - drawingArea.Width * ZoomHandler.CurrentZoomScale) / 2);
      return drawingArea;
    }

    internal PointF GetRelativeLocation(PointF point)
    {
      RectangleF drawingArea = GetDrawingArea();
      float relativeX = drawingArea.Left;
      float relativeY = drawingArea.Top;

      // Control pixels relative to the drawing area's top-left corner. This is the space OnPaint
      // draws in after its translation.
      return new PointF(point.X - relativeX, point.Y - relativeY);
    }

    internal PointF GetDrawingCoordinate(PointF point)
    {
      PointF location = GetRelativeLocation(point);
      // Divides by control pixels per canvas unit. Example: an area 284 wide over a canvas of 256
      // gives a scale of about 1.109, so 142 relative pixels become 128 canvas units.
      float scale = GetWorkspaceScale(SvgPixelEquivalent.Svg);
      location.X /= scale;
      location.Y /= scale;

      return location;
    }

    internal PointF GetSnappedLocation(PointF point)
    {
      PointF relPoint = GetRelativeLocation(point);
      // pixelSize is the control-pixel width of one grid cell, and uniCanvasScale is the
      // canvas-unit width of one cell. The int cast truncates toward zero, so points left of or
      // above the area fall into cell 0.
      float pixelSize = GetDrawingArea().Width / Model.GetPixelTabSize();
      float uniCanvasScale = Model.CanvasSize / Model.GetPixelTabSize();
      float gridX = (int)((relPoint.X + 0) / pixelSize) * uniCanvasScale;
      float gridY = (int)((relPoint.Y + 0) / pixelSize) * uniCanvasScale;
      PointF nextPoint = new(gridX, gridY);

      // Example: width 284, canvas 256 and a pixel tab size of 32 give cells 8.875 pixels and 8
      // units wide. A relative point (20,5) lies in cell (2,0), which is (16,0); full-pixel
      // snapping adds half a cell and gives (20,4).
      if (Model.SnapSize == SvgSnappingStatus.FullPixel)
      {
        nextPoint.X = (int)nextPoint.X + uniCanvasScale / 2;
        nextPoint.Y = (int)nextPoint.Y + uniCanvasScale / 2;
      }
      else if (Model.SnapSize == SvgSnappingStatus.HalfPixel)
      {
        // Half-pixel snapping splits each cell into thirds and picks its start, middle or end. In
        // the same example, 20 % 8.875 = 2.25 is in the first third, so X stays 16, while 5 is in
        // the middle third, so Y becomes 4, giving (16,4).
        float relX = relPoint.X % pixelSize;
        float relY = relPoint.Y % pixelSize;

        var thirdXMid = pixelSize / 3;
        var thirdXUp = thirdXMid * 2;

        float modX = 0;
        float modY = 0;

        if (relX > thirdXUp)
          modX = uniCanvasScale;
        else if (relX > thirdXMid)
          modX = uniCanvasScale / 2;

        if (relY > thirdXUp)
          modY = uniCanvasScale;
        else if (relY > thirdXMid)
          modY = uniCanvasScale / 2;

        nextPoint.X += modX;
        nextPoint.Y += modY;
      }
      else if (Model.SnapSize == SvgSnappingStatus.NoSnap)
      {
        // Without snapping, the point is only converted. In the same example, (20,5) becomes about
        // (18.03,4.51).
        nextPoint = relPoint / pixelSize * uniCanvasScale;
      }

      return nextPoint;
    }

    protected override float GetWorkspaceScale(SvgPixelEquivalent equivalent = SvgPixelEquivalent.Svg)
    {
      RectangleF drawingArea = GetDrawingArea();

      // For Svg the canvas size is the pixel width; any other equivalent's numeric value is used
      // as its pixel width.
      float pixelWidth = equivalent == SvgPixelEquivalent.Svg
                             ? Model.CanvasSize : (int)equivalent;
      return drawingArea.Width / pixelWidth;
    }

    private PointF CurrentMouseLocation { get; set; }

    private void OnSelectionMove(object sender, MouseEventArgs e)
    {
      // Publishes the snapped canvas-unit location of the pointer to the model for display.
      CurrentMouseLocation = e.Location;
      Model.PixelLocation = GetSnappedLocation(e.Location);
      Model.RaisePropertyChanged(nameof(Model.PixelLocation));
      Invalidate(true);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      if (!Loaded)
        return;

      // Passes this control and the current mode to the drawing code through the graphics
      // properties.
      e.Graphics.Properties.Add("Drawable", this);
      e.Graphics.Properties.Remove("CurrentMode");
      e.Graphics.Properties.Add("CurrentMode", Model.Mode.ToString());

      RectangleF drawingArea = GetDrawingArea();

      // The fade covers everything outside the drawing area and is drawn before the transform
      // change, in control pixels.
      DrawExternalFade(e.Graphics);
      e.Graphics.FillRectangle(SvgStyles.Instance.WorkspaceBackground, drawingArea);

      // Get a pin on the graphics so we can reset what we've done.
      e.Graphics.SaveTransform();

      // Translate scale to match the drawing area precisely
      e.Graphics.TranslateTransform(drawingArea.Left, drawingArea.Top);

      // Draw grid behind everything else
      DrawBackgroundGrid(e.Graphics);

      // Draw the preview of the works
      DrawElementPreview(e.Graphics);

      // Draw grips on top 
      DrawGrips(e.Graphics);

      // Draw "cursor" for currently selected creation mode
      DrawSnappingCursor(e);

      // Draw the dragselect dotted line, if we aren't dragging it wont try to draw
      DragSelectHandler?.DrawSelectionBox(e.Graphics);

      // Remove pin
      e.Graphics.RestoreTransform();

      // The border is drawn after the transform is restored, so it uses control-pixel coordinates.
      DrawWorkspaceBorder(e.Graphics);
    }

    /// <summary>
    /// Gets the scale that all canvas layers must be scaled by to fit in the drawing area.
    /// </summary>
    private float GetUniversalCanvasScale() => GetDrawingArea().Width / Model.CanvasSize;

    private void DrawBackgroundGrid(Graphics graphics)
    {
      RectangleF drawingArea = GetDrawingArea();
      float gridScale = Model.GetPixelTabSize();
      var opacityPen = SvgStyles.Instance.GetPen(new Color(SvgStyles.Instance.WorkspaceForeground, 0.2f));
      var opacityMediumPen = SvgStyles.Instance.GetPen(new Color(SvgStyles.Instance.WorkspaceForeground, 0.3f));
      var opacityPenHigh = SvgStyles.Instance.GetPen(new Color(SvgStyles.Instance.WorkspaceForeground, 0.4f));

      // A bleed above zero would extend the loops and line ends past the area's edges.
      int bleed = 0;

      for (int i = -bleed; i < gridScale + bleed; i++)
      {
        float xVal = drawingArea.Width / gridScale * i;
        var pen = opacityPen;
        if (i == gridScale / 2)
          pen = opacityPenHigh;
        else if (i % (gridScale / 4) == 0)
          pen = opacityMediumPen;

        // The drawing area is square, so its width is used as the length for both directions.
        graphics.DrawLine(pen, new PointF(xVal, -bleed), new PointF(xVal, drawingArea.Width + bleed));
      }

      for (int i = -bleed; i < gridScale + bleed; i++)
      {
        float yVal = drawingArea.Width / gridScale * i;
        var pen = opacityPen;
        if (i == gridScale / 2)
          pen = opacityPenHigh;
        else if (i % (gridScale / 4) == 0)
          pen = opacityMediumPen;

        graphics.DrawLine(pen, new PointF(-bleed, yVal), new PointF(drawingArea.Height + bleed, yVal));
      }
    }

    private void DrawElementPreview(Graphics graphics)
    {
      graphics.SaveTransform();
      // Scales so that canvas units map onto the drawing area's pixels.
      float scale = GetUniversalCanvasScale();
      graphics.ScaleTransform(scale);

      ControlUtils.TrySetProperty(graphics, "DebugInfo", Model.Options.IncludeDebugInfo());
      if (Model.PixelTabSize == SvgPixelEquivalent.Svg)
      {
        // Layer order: the document first, then elements in CurrentTransforms, then the model's
        // temporary previews on top.
        Display?.DrawElementsPass(Model.CurrentDocument, graphics, scale);

        Display?.DrawElementsPass(Model.CurrentDocument, graphics, CurrentTransforms);

        Display?.DrawElementsPass(Model.CurrentDocument, graphics, Model.TemporaryElements);
      }
      else
      {
        // The pixel-size preview renders the model at the tab's pixel size and enlarges it by
        // canvas size over pixel size. Example: 256 / 32 draws each rendered pixel 8 units wide.
        float pScale = Model.CanvasSize / Model.GetPixelTabSize();
        Bitmap bmp = ImageUtils.RenderImage(Model, (int)Model.GetPixelTabSize());
        ImageUtils.RenderImagePixelPerfect(graphics, bmp, pScale);
      }

      graphics.RestoreTransform();
    }

    private void DrawGrips(Graphics graphics)
    {
      graphics.SaveTransform();
      float scale = GetUniversalCanvasScale();
      graphics.ScaleTransform(scale);
      // Grips of elements being moved are skipped and the previews are added, so while a drag is
      // in progress the copy's grips are shown instead of the original's.
      List<InteractiveSvgElement> toDisplayGrips = Model.GetSelectedWithoutDocuments().OfType<InteractiveSvgElement>().Where(e => !e.IsTransformActive).ToList();
      toDisplayGrips.AddRange(Model.TemporaryElements);
      // Grips are only drawn when exactly one element qualifies.
      if (toDisplayGrips.Count == 1)
        Display?.DrawGripsPass(graphics, toDisplayGrips[0]);

      graphics.RestoreTransform();
    }

    private void DrawSnappingCursor(PaintEventArgs e)
    {
      // The snapping cursor is drawn only for creation tools.
      if (Model.ActiveTool == AvailableTool.Select)
        return;

      e.Graphics.SaveTransform();
      float scale = GetUniversalCanvasScale();
      e.Graphics.ScaleTransform(scale);
      Display?.DrawSnppingCursorPass(e, GetSnappedLocation(CurrentMouseLocation));
      e.Graphics.RestoreTransform();
    }

    private void DrawExternalFade(Graphics graphics)
    {
      Color colour = SvgStyles.Instance.GetColourFromKey("Content.Background", false);
      // Alpha 200 out of 255 lets the area outside the canvas show through slightly.
      colour.Ab = 200;

      RectangleF drawingArea = GetDrawingArea();
      GraphicsPath highlightArea = new();
      highlightArea.AddRectangle(0, 0, drawingArea.Left, Height);
      highlightArea.AddRectangle(drawingArea.Right, 0, Width - drawingArea.Right, Height);
      // The top band is added only when the area starts at or below the control's top edge; at
      // high zoom the area can start above it.
      if (drawingArea.Top >= 0)
        highlightArea.AddRectangle(drawingArea.Left, 0, drawingArea.Width, drawingArea.Top);

      highlightArea.AddRectangle(drawingArea.Left, drawingArea.Bottom, drawingArea.Width, Height - drawingArea.Bottom);

      graphics.FillPath(colour, highlightArea);
    }

    private void DrawWorkspaceBorder(Graphics graphics)
    {
      var brushColour = SvgStyles.Instance.GetColourFromKey("Content.Background", true);
      Pen pen = SvgStyles.Instance.GetPen(brushColour, 2);
      graphics.DrawRectangle(pen, GetDrawingArea());
    }

    /// <summary>
    /// This bitmap buffer is the storage class for all selectable elements,
    /// it stores them as uniquely colored pixels and is extremely fast at figuring out which pixel you're clicking with a simple color lookup.
    /// </summary>
    private Bitmap PrivateSelectionBuffer { get; set; }

    /// <summary>
    /// Holds the current selection buffer for this current canvas before it was scaled/zoomed.
    /// </summary>
    private Bitmap SelectionBuffer
    {
      get
      {
        if (PrivateSelectionBuffer == null)
          RecalcSelectionBuffer();
        // This can still be null when the control has no size yet, because RecalcSelectionBuffer
        // then returns early.
        return PrivateSelectionBuffer;
      }
      set { PrivateSelectionBuffer = value; }
    }

    /// <summary>
    /// Tries to get a selected object from the cached selection bitmap
    /// </summary>
    internal bool TryGetSelectedAtPixel(Point point, [NotNullWhen(true)] out InteractiveSvgElement element, out int gripIndex)
    {
      element = null;
      gripIndex = -1;

      if (SelectionBuffer == null)
        RecalcSelectionBuffer();

      if (SelectionBuffer == null)
        return false;

      // Scans a square from -6 to 5 around the point and keeps pixels within a radius of 6. Each
      // element pixel votes for its id once per whole step of closeness. Example: distance 0 gives
      // 6 votes, distance 2.5 gives 4 and distance 5.5 gives 1.
      List<int> ids = new List<int>(128);
      List<byte> grips = new List<byte>(32);

      using (var buffer = SelectionBuffer.Lock())
      {
        for (int x = -PixelTolerance; x < PixelTolerance; x++)
        {
          for (int y = -PixelTolerance; y < PixelTolerance; y++)
          {
            Point adjParam = new(point.X + x, point.Y + y);
            if (adjParam.X < 0)
              continue;
            if (adjParam.X >= SelectionBuffer.Width)
              continue;
            if (adjParam.Y < 0)
              continue;
            if (adjParam.Y >= SelectionBuffer.Height)
              continue;

            float distance = point.Distance(adjParam);

            if (distance > PixelTolerance)
              continue;

            Color col = buffer.GetPixel(adjParam);
            if (!GraphicsUtils.TryGetUniqueIdFromColor(col, out int id, out byte gripId))
              continue;

            if (id >= 0)
            {
              // Biases the search for elements that have the mouse nearer to them,
              // we also skip over -1, which is a terminal point and not an element.
              float increase = PixelTolerance - distance;
              for (int i = 0; i < increase; i++)
                ids.Add(id);
            }


            // Grip byte 255 marks an element body pixel; any other byte is a grip index and gets
            // one vote.
            if (gripId != 255)
              grips.Add(gripId);
          }
        }
      }

      // The element and the grip are decided by separate majority votes, so the winning grip may
      // come from a different element than the winning id.
      int result = ids.Count > 0 ? GetMostCommon(ids) : -1;
      byte gripResult = grips.Count > 0 ? GetMostCommon(grips) : (byte)255;

      // The grip index is reported even when no element resolves below.
      gripIndex = gripResult;

      // The id is looked up in the current document's tree, so pixels from elements no longer in
      // the document resolve to nothing.
      if (result < 0 || !Model.CurrentDocument.Tree.TryGetElementById<InteractiveSvgElement>(result, out InteractiveSvgElement outElem))
      {
        element = null;
        return false;
      }

      element = outElem;
      return true;
    }

    /// <summary>
    /// Gets the color from the selection image that represents the color of the selected element.
    /// </summary>
    private Color GetSelectionColor(InteractiveSvgElement element)
    {
      // Element bodies use grip byte 255 in their colour. An id that cannot be encoded draws
      // transparent and cannot be hit.
      if (!GraphicsUtils.TryGetColorFromUniqueId(element.UniqueId, 255, out Color newColour))
        return Colors.Transparent;

      return newColour;
    }

    /// <summary>
    /// Returns whether p1 or p2 are within 0.1 in distance of each other.
    /// </summary>
    private bool PointEquals(PointF p1, PointF p2)
    {
      return Math.Abs(p1.Distance(p2)) < 0.1;
    }

    /// <summary>
    /// Gets the color from the selection image that represents the color of the selected grip.
    /// </summary>
    internal Color GetSelectionColor(InteractiveSvgGrip grip)
    {
      if (grip.Host == null)
        return Colors.Transparent;

      // The grip's index is found by location within 0.1, so grips sharing a location all encode
      // the index of the first one.
      int gripIndex = grip.Host.Grips.FindIndex(g => PointEquals(g.CurrentLocation, grip.CurrentLocation));
      if (gripIndex < 0 || gripIndex > 255)
        return Colors.Transparent;

      if (!GraphicsUtils.TryGetColorFromUniqueId(grip.Host.UniqueId, (byte)gripIndex, out Color newColour))
        return Colors.Transparent;

      return newColour;
    }

    private void InvalidateSelectionBuffer()
    {
      // Releases the bitmap; the next read of SelectionBuffer rebuilds it.
      PrivateSelectionBuffer?.Dispose();
      PrivateSelectionBuffer = null;
    }

    internal void RecalcSelectionBuffer()
    {
      // A control without a size cannot hold a bitmap, and the buffer stays as it was.
      if (Width < 1 || Height < 1)
        return;

      PrivateSelectionBuffer?.Dispose();
      // One buffer pixel per control pixel, so pointer locations can index it directly.
      PrivateSelectionBuffer = new Bitmap(new Size(Width, Height), PixelFormat.Format32bppRgba);

      using (Graphics selectGraphics = new Graphics(PrivateSelectionBuffer))
      {
        // Drawing is scaled by Scale, and the area's size is divided by it, so after the
        // translation the drawn area lines up with the painted area in buffer pixels.
        selectGraphics.ScaleTransform(Scale);

        RectangleF selectDrawingArea = GetDrawingArea();
        selectDrawingArea.Width /= Scale;
        selectDrawingArea.Height /= Scale;

        var controlWidth = (float)Width / Scale;
        var controlHeight = (float)Height / Scale;

        float workspaceRelativeX = (controlWidth - selectDrawingArea.Width) / 2;
        // The area is centred horizontally across the control and vertically within the largest
        // square that fits, matching how GetDrawingArea places it.
        float workspaceRelativeY = (Math.Min(controlWidth, controlHeight) - selectDrawingArea.Height) / 2;

        selectGraphics.TranslateTransform(workspaceRelativeX, workspaceRelativeY);

        // Antialiasing and interpolation are off so edge pixels keep exact encoded colours;
        // blended colours would decode to other ids.
        selectGraphics.AntiAlias = false;
        selectGraphics.ImageInterpolation = ImageInterpolation.None;
        selectGraphics.Clear(Colors.Transparent);

        // Both GetSelectionColor overloads are passed, one colouring element bodies and one
        // colouring grips.
        Display.DrawSelectionPass(Model.CurrentDocument, selectGraphics, GetSelectionColor, GetSelectionColor);
      }
    }

    /// <summary>
    /// Radius in control pixels that hit testing searches around the pointer.
    /// </summary>
    private static int PixelTolerance { get; set; } = 6;

    /// <summary>
    /// Counts Escape releases. The creation handler sets it to 0 while a shape is previewed and to
    /// 2 after a commit.
    /// </summary>
    private int EscCount { get; set; }

    private void OnEscDown(object sender, KeyEventArgs e)
    {
      // Escape clears the selection. On macOS, Backspace alone or with the Application modifier
      // deletes the selection.
      if (e.KeyData == Keys.Escape)
      {
        e.Handled = true;
        Model.DeSelectAll();
      }
      else if (HostUtils.RunningOnOSX && (e.KeyData == Keys.Backspace || e.KeyData == (Keys.Application | Keys.Backspace)))
      {
        Model.DeleteSelected();
        e.Handled = true;
      }
    }

    /// <summary>
    /// Makes two Esc > NoFocus > Select because eto has no focus logic.
    /// This allows us to Esc while creating a poly, gets us back in the loop to try again,
    /// but prevents infinitely bouncing back and forth between focusing and not focusing.
    /// </summary>
    private void OnEscUp(object sender, KeyEventArgs e)
    {
      if (e.Key != Keys.Escape)
        return;

      // Example: after a commit the counter is 2, so one release raises it to 3 and switches to
      // Select. While drawing it starts at 0, so it takes two releases.
      EscCount++;
      if (EscCount >= 2)
      {
        Model.ActiveTool = AvailableTool.Select;
        EscCount = 0;
      }

      // Model properties are refreshed on every Escape release, whether or not the tool changed.
      Model.InvalidateProperties();
    }
  }
}
