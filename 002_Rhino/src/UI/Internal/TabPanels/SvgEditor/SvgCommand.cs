/*
 * Implements the SVG editor's drawing tools as interchangeable command objects, which Create picks
 * from the view model's SvgEditorCommands value. The caller feeds a command mouse-down and
 * mouse-move events in world coordinates and calls DynamicDraw to paint the element being built. A
 * tool creates its element from the view model's current stroke and fill settings on the first
 * click and updates it as the mouse moves. On completion the tool hands the element to the view
 * model with AddElement before calling the view model's EndCommand. Rectangle and ellipse tools
 * square up their second corner while Shift is held, through ShiftKeyPoint.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Rhino;
using Rhino.Geometry;
using Rhino.Display;
using Eto.Forms;
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  /// <summary>
  /// Base of the interactive drawing tools; each subclass holds the element it is building and the
  /// shared view model it reads styles from and adds finished elements to.
  /// </summary>
  internal abstract class SvgCommand
  {
    protected SSE_SvgViewModel8 _viewmodel;

    /// <summary>
    /// Returns null for any command value without a case here, so a null result means there is no
    /// tool to run.
    /// </summary>
    public static SvgCommand Create(SSE_SvgViewModel8.SvgEditorCommands command, SSE_SvgViewModel8 vm)
    {
      switch( command )
      {
        case SSE_SvgViewModel8.SvgEditorCommands.Line:
          return new SvgLineCommand(vm);
        case SSE_SvgViewModel8.SvgEditorCommands.Polyline:
          return new SvgPolylineCommand(vm);
        case SSE_SvgViewModel8.SvgEditorCommands.Curve:
          return new SvgCurveCommand(vm);
        case SSE_SvgViewModel8.SvgEditorCommands.Point:
          return new SvgPointCommand(vm);
        case SSE_SvgViewModel8.SvgEditorCommands.Rectangle:
          return new SvgRectangleCommand(vm);
        case SSE_SvgViewModel8.SvgEditorCommands.Ellipse:
          return new SvgEllipseCommand(vm);
        case SSE_SvgViewModel8.SvgEditorCommands.Text:
          return new SvgTextCommand(vm);

      }
      return null;
    }

    protected SvgCommand(SSE_SvgViewModel8 vm)
    {
      _viewmodel = vm;
    }

    public abstract void OnMouseDown(Rhino.Geometry.Point2d worldLocation, bool shiftKeyDown);
    public abstract void OnMouseMove(Rhino.Geometry.Point2d worldLocation, bool shiftKeyDown);
    public abstract void DynamicDraw(Eto.Drawing.Graphics g);
    /// <summary>
    /// Finishes a command from outside the mouse flow; only the multi-click tools, polyline and
    /// curve, override it.
    /// </summary>
    public virtual void EndCommand(){}
    /// <summary>
    /// Adds the element under construction, if one exists, to the caller's list; the base adds
    /// nothing.
    /// </summary>
    public virtual void AddToAttributeUpdateList(List<SvgElement> svgElements) { }

    public abstract SSE_SvgViewModel8.SvgEditorCommands Identity { get;}

    /// <summary>
    /// Moves end so that its horizontal and vertical distances from start are equal, using the
    /// larger of the two and keeping the direction. Start (0,0), end (10,3): x=10 &gt; y=3 and
    /// end.Y &gt;= start.Y, so the result is (10,10). Start (0,0), end (2,-7): y wins and end.X
    /// &gt;= start.X, so the result is (7,-7).
    /// </summary>
    protected static Rhino.Geometry.Point2d ShiftKeyPoint(Rhino.Geometry.Point2d start, Rhino.Geometry.Point2d end)
    {
      Rhino.Geometry.Point2d pt = end;
      double x = Math.Abs(end.X - start.X);
      double y = Math.Abs(end.Y - start.Y);
      // Ties (x == y) take the else branch, which leaves the point where it is.
      if( x > y )
      {
        if( end.Y < start.Y )
          pt.Y = start.Y - x;
        else
          pt.Y = start.Y + x;
      }
      else
      {
        if( end.X < start.X)
          pt.X = start.X - y;
        else
          pt.X = start.X + y;
      }
      return pt;
    }
  }

  /// <summary>
  /// Two-click line: the first click fixes Start, and the second fixes End, adds the line to the
  /// view model and ends the command; Shift is ignored.
  /// </summary>
  internal class SvgLineCommand : SvgCommand
  {
    private SvgLineElement _line;

    public SvgLineCommand(SSE_SvgViewModel8 vm) : base(vm) { }

    public override SSE_SvgViewModel8.SvgEditorCommands Identity
    {
      get { return SSE_SvgViewModel8.SvgEditorCommands.Line; }
    }

    public override void OnMouseDown(Rhino.Geometry.Point2d worldLocation, bool shiftKeyDown)
    {
      if( _line == null )
      {
        _line = new SvgLineElement(_viewmodel.StrokeColor, _viewmodel.StrokeWidth, _viewmodel.FillColor, _viewmodel.StrokeColorDark, _viewmodel.FillColorDark);
        _line.Start = worldLocation;
        // End stays Unset until the mouse moves or the second click arrives, and DynamicDraw draws
        // only while IsValid is true.
        _line.End = Point2d.Unset;
      }
      else
      {
        // The click position overrides whatever the last mouse move set, so the finished end is
        // exactly where the user clicked.
        _line.End = worldLocation;
        _viewmodel.AddElement(_line);
        _viewmodel.EndCommand();
      }
    }

    public override void OnMouseMove(Rhino.Geometry.Point2d worldLocation, bool shiftKeyDown)
    {
      if( _line != null )
      {
        _line.End = worldLocation;
      }
    }

    public override void DynamicDraw(Eto.Drawing.Graphics g)
    {
      if( _line != null && _line.IsValid )
      {
        _line.Draw(g, _viewmodel);
      }
    }

    public override void AddToAttributeUpdateList(List<SvgElement> svgElements)
    {
      if( _line != null)
        svgElements.Add(_line);
    }
  }

  /// <summary>
  /// Multi-click polyline: every click appends a vertex. The command ends itself when IsClosed
  /// reports true, and otherwise waits for an outside call to EndCommand.
  /// </summary>
  internal class SvgPolylineCommand : SvgCommand
  {
    private SvgPolylineElement _polyline;
    /// <summary>
    /// Latest cursor position after the first click, handed to Draw along with the polyline; Unset
    /// until then.
    /// </summary>
    private Point2d _dynamicPoint = Point2d.Unset;

    public SvgPolylineCommand(SSE_SvgViewModel8 vm) : base(vm) { }

    public override SSE_SvgViewModel8.SvgEditorCommands Identity
    {
      get { return SSE_SvgViewModel8.SvgEditorCommands.Polyline; }
    }

    public override void OnMouseDown(Rhino.Geometry.Point2d worldLocation, bool shiftKeyDown)
    {
      if( _polyline == null )
      {
        _polyline = new SvgPolylineElement(_viewmodel.StrokeColor, _viewmodel.StrokeWidth, _viewmodel.FillColor, _viewmodel.StrokeColorDark, _viewmodel.FillColorDark);
      }
      _polyline.AddPoint(worldLocation);
      if( _polyline.IsClosed() )
        EndCommand();
    }

    public override void OnMouseMove(Rhino.Geometry.Point2d worldLocation, bool shiftKeyDown)
    {
      if( _polyline != null )
      {
        _dynamicPoint = worldLocation;
      }
    }

    public override void DynamicDraw(Eto.Drawing.Graphics g)
    {
      if( _polyline != null )
      {
        _polyline.Draw(g, _viewmodel, _dynamicPoint);
      }
    }

    /// <summary>
    /// Adds the polyline only if it exists and is valid, but ends the view model's command in every
    /// case, so an invalid polyline is dropped.
    /// </summary>
    public override void EndCommand()
    {
      if( _polyline != null && _polyline.IsValid )
      {
        _viewmodel.AddElement(_polyline);
      }
      _viewmodel.EndCommand();
    }

    public override void AddToAttributeUpdateList(List<SvgElement> svgElements)
    {
      if( _polyline != null )
        svgElements.Add(_polyline);
    }
  }


  /// <summary>
  /// Two-click rectangle from opposite corners Point1 and Point2. While Shift is held, the second
  /// corner is squared through ShiftKeyPoint, in the preview and on the final click.
  /// </summary>
  internal class SvgRectangleCommand : SvgCommand
  {
    private SvgRectElement _rect;

    public SvgRectangleCommand(SSE_SvgViewModel8 vm) : base(vm) { }

    public override SSE_SvgViewModel8.SvgEditorCommands Identity
    {
      get { return SSE_SvgViewModel8.SvgEditorCommands.Rectangle; }
    }

    public override void OnMouseDown(Rhino.Geometry.Point2d worldLocation, bool shiftKeyDown)
    {
      if( _rect == null )
      {
        _rect = new SvgRectElement(_viewmodel.StrokeColor, _viewmodel.StrokeWidth, _viewmodel.FillColor, _viewmodel.StrokeColorDark, _viewmodel.FillColorDark);
        _rect.Point1 = worldLocation;
        _rect.Point2 = Point2d.Unset;
      }
      else
      {
        // The Shift constraint is applied again on the click itself, since the click position can
        // differ from the last previewed one.
        if( shiftKeyDown ) worldLocation = ShiftKeyPoint(_rect.Point1, worldLocation);
        _rect.Point2 = worldLocation;
        _viewmodel.AddElement(_rect);
        _viewmodel.EndCommand();
      }
    }

    public override void OnMouseMove(Rhino.Geometry.Point2d worldLocation, bool shiftKeyDown)
    {
      if( _rect != null )
      {
        if( shiftKeyDown ) worldLocation = ShiftKeyPoint(_rect.Point1, worldLocation);
        _rect.Point2 = worldLocation;
      }
    }

    public override void DynamicDraw(Eto.Drawing.Graphics g)
    {
      if( _rect != null && _rect.IsValid )
      {
        _rect.Draw(g, _viewmodel);
      }
    }

    public override void AddToAttributeUpdateList(List<SvgElement> svgElements)
    {
      if( _rect != null) svgElements.Add(_rect);
    }
  }

  /// <summary>
  /// Same two-click flow as the rectangle, with the ellipse spanned between Point1 and Point2.
  /// </summary>
  internal class SvgEllipseCommand : SvgCommand
  {
    private SvgEllipseElement _ellipse;

    public SvgEllipseCommand(SSE_SvgViewModel8 vm) : base(vm) { }

    public override SSE_SvgViewModel8.SvgEditorCommands Identity
    {
      get { return SSE_SvgViewModel8.SvgEditorCommands.Ellipse; }
    }

    public override void OnMouseDown(Rhino.Geometry.Point2d worldLocation, bool shiftKeyDown)
    {
      if( _ellipse == null )
      {
        _ellipse = new SvgEllipseElement(_viewmodel.StrokeColor, _viewmodel.StrokeWidth, _viewmodel.FillColor, _viewmodel.StrokeColorDark, _viewmodel.FillColorDark);
        _ellipse.Point1 = worldLocation;
        _ellipse.Point2 = Point2d.Unset;
      }
      else
      {
        if( shiftKeyDown ) worldLocation = ShiftKeyPoint(_ellipse.Point1, worldLocation);
        _ellipse.Point2 = worldLocation;
        _viewmodel.AddElement(_ellipse);
        _viewmodel.EndCommand();
      }
    }

    public override void OnMouseMove(Rhino.Geometry.Point2d worldLocation, bool shiftKeyDown)
    {
      if( _ellipse != null )
      {
        if( shiftKeyDown ) worldLocation = ShiftKeyPoint(_ellipse.Point1, worldLocation);
        _ellipse.Point2 = worldLocation;
      }
    }

    public override void DynamicDraw(Eto.Drawing.Graphics g)
    {
      if( _ellipse != null && _ellipse.IsValid )
      {
        _ellipse.Draw(g, _viewmodel);
      }
    }

    public override void AddToAttributeUpdateList(List<SvgElement> svgElements)
    {
      if( _ellipse != null) svgElements.Add(_ellipse);
    }
  }

  /// <summary>
  /// One click creates the point, adds it and ends the command; there is no preview, so mouse moves
  /// and DynamicDraw do nothing.
  /// </summary>
  internal class SvgPointCommand : SvgCommand
  {
    private SvgPointElement _point;

    public SvgPointCommand(SSE_SvgViewModel8 vm) : base(vm) { }

    public override SSE_SvgViewModel8.SvgEditorCommands Identity
    {
      get { return SSE_SvgViewModel8.SvgEditorCommands.Point; }
    }

    public override void OnMouseDown(Rhino.Geometry.Point2d worldLocation, bool shiftKeyDown)
    {
      // StrokeColor is passed for both the stroke and the fill argument, while the dark fill still
      // comes from FillColorDark.
      _point = new SvgPointElement(_viewmodel.StrokeColor, _viewmodel.StrokeWidth, _viewmodel.StrokeColor, _viewmodel.StrokeColorDark, _viewmodel.FillColorDark);
      _point.Location = worldLocation;
      _viewmodel.AddElement(_point);
      _viewmodel.EndCommand();
    }

    public override void OnMouseMove(Rhino.Geometry.Point2d worldLocation, bool shiftKeyDown)
    {
    }

    public override void DynamicDraw(Eto.Drawing.Graphics g)
    {
    }

    public override void AddToAttributeUpdateList(List<SvgElement> svgElements)
    {
      if( _point != null )
        svgElements.Add(_point);
    }
  }


  /// <summary>
  /// Multi-click curve built like the polyline, but its preview also draws the grips and a wire
  /// from the last placed point to the cursor.
  /// </summary>
  internal class SvgCurveCommand : SvgCommand
  {
    private SvgCurveElement _curve;
    private Point2d _dynamicPoint = Point2d.Unset;

    public SvgCurveCommand(SSE_SvgViewModel8 vm) : base(vm) { }

    public override SSE_SvgViewModel8.SvgEditorCommands Identity
    {
      get { return SSE_SvgViewModel8.SvgEditorCommands.Curve; }
    }

    public override void OnMouseDown(Rhino.Geometry.Point2d worldLocation, bool shiftKeyDown)
    {
      if( _curve == null )
      {
        _curve = new SvgCurveElement(_viewmodel.StrokeColor, _viewmodel.StrokeWidth, _viewmodel.FillColor, _viewmodel.StrokeColorDark, _viewmodel.FillColorDark);
      }
      _curve.AddPoint(worldLocation);
      if( _curve.IsClosed() )
      {
        EndCommand();
      }
    }

    public override void OnMouseMove(Rhino.Geometry.Point2d worldLocation, bool shiftKeyDown)
    {
      if( _curve != null )
      {
        _dynamicPoint = worldLocation;
      }
    }

    public override void DynamicDraw(Eto.Drawing.Graphics g)
    {
      if( _curve != null )
      {
        _curve.Draw(g, _viewmodel, _dynamicPoint);
        _curve.DrawGrips(g, _viewmodel);
        Point2d[] points = _curve.Points();
        // The grip wire is drawn only once at least two points exist.
        if( points.Length > 1 )
        {
          _curve.DrawGripWire(g, points[points.Length-1], _dynamicPoint, SvgElement.GripColor, _viewmodel);
        }
      }
    }

    /// <summary>
    /// As with the polyline, an invalid curve is discarded while the view model's command still
    /// ends.
    /// </summary>
    public override void EndCommand()
    {
      if( _curve != null && _curve.IsValid )
      {
        _viewmodel.AddElement(_curve);
      }
      _viewmodel.EndCommand();
    }

    public override void AddToAttributeUpdateList(List<SvgElement> svgElements)
    {
      if( _curve != null )
        svgElements.Add(_curve);
    }
  }

  /// <summary>
  /// The text tool has no element of its own, so any click just ends the command.
  /// </summary>
  internal class SvgTextCommand : SvgCommand
  {
    public SvgTextCommand(SSE_SvgViewModel8 vm) : base(vm) { }

    public override SSE_SvgViewModel8.SvgEditorCommands Identity
    {
      get { return SSE_SvgViewModel8.SvgEditorCommands.Text; }
    }

    public override void OnMouseDown(Rhino.Geometry.Point2d worldLocation, bool shiftKeyDown)
    {
      _viewmodel.EndCommand();
    }

    public override void OnMouseMove(Rhino.Geometry.Point2d worldLocation, bool shiftKeyDown)
    {
    }

    public override void DynamicDraw(Eto.Drawing.Graphics g)
    {
    }

    /// <summary>
    /// Nothing is added because this command never builds an element.
    /// </summary>
    public override void AddToAttributeUpdateList(List<SvgElement> svgElements)
    {
    }
  }
}
