/*
 * Replays a macOS CoreGraphics path held behind an Eto graphics path into a Display2dPath, using
 * reflection only. TryRead unwraps the path's control object to the CGPath. TryApply then finds
 * the path's Apply method and binds it to a Walker, and the CGPath calls the Walker once per
 * element. The Walker turns each element's Type name and its Point1 to Point3 members into MoveTo,
 * LineTo, Bezier and CloseFigure calls, and one unreadable element marks the whole walk as failed.
 * GetMember and TryNumber are shared helpers: the first reads a public property or field by name,
 * the second coerces a boxed number to double.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;
using Eto.Drawing;
using Rhino.Display;
using Rhino.Geometry;

namespace Rhino.UI
{
  /// <summary>
  /// Reads an <see cref="IGraphicsPath"/> drawn from a macOS CoreGraphics path - the platform Eto
  /// Mac backend hands out - by walking the underlying <c>CGPath</c>. CoreGraphics path segments
  /// are already absolute points, so every element maps directly onto a local path point with no
  /// coordinate transform.
  /// </summary>
  /// <remarks>
  /// The CGPath and its element values live in distinct assemblies per .NET runtime (the classic
  /// MonoMac framework build and the .NET binding), so everything here is reflection based.
  /// </remarks>
  internal static class EtoMacGraphicsPathReader
  {
    /// <summary>Replays <paramref name="path"/> into <paramref name="output"/>.</summary>
    public static bool TryRead(IGraphicsPath path, Display2dPath output)
    {
      if (path is null || output is null)
      {
        return false;
      }

      object? controlObject;
      // ControlObject is read inside a try so that a throwing getter rejects the path instead of
      // letting the exception escape.
      try
      {
        controlObject = path.ControlObject;
      }
      catch (Exception)
      {
        return false;
      }
      if (controlObject is null)
      {
        return false;
      }

      // The platform object must expose the native path through a public Control property or
      // field. A missing member, or an object whose type is a CGPath from neither binding, rejects
      // the path.
      var cgPath = GetMember(controlObject, "Control");
      if (cgPath is null || !IsCGPath(cgPath.GetType()))
      {
        return false;
      }

      // Apply returns nothing, so the Walker keeps the outcome in its own state. Afterwards,
      // Succeeded reports whether every element was understood and at least one of them drew.
      var walker = new Walker(output);
      if (!TryApply(cgPath, walker))
      {
        return false;
      }
      // TryApply returning true only means Apply ran. A path made only of MoveTo elements, or one
      // with any element the Walker could not read, still yields false here.
      return walker.Succeeded;
    }

    static bool IsCGPath(Type? type)
    {
      var name = type?.FullName;
      return string.Equals(name, "CoreGraphics.CGPath", StringComparison.Ordinal)
        || string.Equals(name, "MonoMac.CoreGraphics.CGPath", StringComparison.Ordinal);
    }

    static bool TryApply(object cgPath, Walker walker)
    {
      // Finds the instance Apply taking a single callback delegate and binds it to the Walker's
      // Visit<TElement>, or to VisitByRef<TElement> when the element is passed by reference.
      foreach (var method in cgPath.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
      {
        if (!string.Equals(method.Name, "Apply", StringComparison.Ordinal))
        {
          continue;
        }
        var parameters = method.GetParameters();
        // Overloads of other shapes, such as those with extra parameters or a non-delegate
        // argument, are skipped so that only the single-callback form is bound.
        if (parameters.Length != 1 || !typeof(Delegate).IsAssignableFrom(parameters[0].ParameterType))
        {
          continue;
        }

        var delegateType = parameters[0].ParameterType;
        var invoke = delegateType.GetMethod("Invoke")!;
        if (invoke is null || invoke.ReturnType != typeof(void))
        {
          continue;
        }

        var invokeParameters = invoke.GetParameters();
        if (invokeParameters.Length != 1)
        {
          continue;
        }
        var elementType = invokeParameters[0].ParameterType;
        // The callback may take the element by value or by ref. The ref form is unwrapped to its
        // element type so that the generic Visit method can be closed over the real struct.
        var byRef = elementType.IsByRef;
        if (byRef)
        {
          elementType = elementType.GetElementType()!;
        }
        if (elementType is null || !elementType.IsValueType)
        {
          continue;
        }

        var visitName = byRef ? nameof(Walker.VisitByRef) : nameof(Walker.Visit);
        var visit = typeof(Walker).GetMethod(visitName, BindingFlags.Public | BindingFlags.Instance)!;
        if (visit is null)
        {
          continue;
        }

        Delegate visitor;
        try
        {
          // CreateDelegate throws when the closed Visit method does not fit the delegate's
          // signature, and the search then moves on to the next overload.
          visitor = Delegate.CreateDelegate(delegateType, walker, visit.MakeGenericMethod(elementType));
        }
        catch (Exception)
        {
          continue;
        }

        try
        {
          // The first overload that binds wins. An exception thrown while the walk runs rejects
          // the path rather than trying another overload.
          method.Invoke(cgPath, [visitor]);
        }
        catch (Exception)
        {
          return false;
        }
        return true;
      }
      return false;
    }

    internal static object? GetMember(object instance, string name)
    {
      if (instance is null)
      {
        return null;
      }
      // Lookups are cached per runtime type and name, and a property is preferred over a field of
      // the same name. A name that matches neither is cached as null, so the switch below returns
      // null for it.
      var member = _members.GetOrAdd((instance.GetType(), name), static key =>
        (MemberInfo?)key.Item1.GetProperty(key.Item2, BindingFlags.Public | BindingFlags.Instance)
        ?? (MemberInfo?)key.Item1.GetField(key.Item2, BindingFlags.Public | BindingFlags.Instance))!;
      try
      {
        // A getter or field read that throws yields null, so callers treat it the same as a
        // missing member.
        return member switch
        {
          PropertyInfo property => property.GetValue(instance),
          FieldInfo field => field.GetValue(instance),
          _ => null
        };
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Tries, in order, a direct double or float, then IConvertible, then a wrapped Value member
    /// that is a double or float, and finally a public static op_Explicit or op_Implicit to double.
    /// For example, a boxed int 3 becomes 3.0 through IConvertible.
    /// </summary>
    internal static bool TryNumber(object? value, out double result)
    {
      result = 0;
      switch (value)
      {
        case null:
          return false;
        case double d:
          result = d;
          return true;
        case float f:
          result = f;
          return true;
      }
      if (value is IConvertible convertible)
      {
        try
        {
          result = convertible.ToDouble(CultureInfo.InvariantCulture);
          return true;
        }
        catch (Exception)
        {
          // fall through to the wrapped-member and numeric operator paths
        }
      }
      // A wrapped value exposes a public Value member.
      if (GetMember(value, "Value") is { } inner)
      {
        switch (inner)
        {
          case double innerDouble:
            result = innerDouble;
            return true;
          case float innerFloat:
            result = innerFloat;
            return true;
        }
      }
      // The operator must take exactly this type and return double, so conversions declared here
      // that come from other types are ignored.
      var type = value.GetType();
      foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
      {
        if (method.ReturnType != typeof(double))
        {
          continue;
        }
        if (!string.Equals(method.Name, "op_Explicit", StringComparison.Ordinal) && !string.Equals(method.Name, "op_Implicit", StringComparison.Ordinal))
        {
          continue;
        }
        var parameters = method.GetParameters();
        if (parameters.Length != 1 || parameters[0].ParameterType != type)
        {
          continue;
        }
        try
        {
          result = (double)method.Invoke(null, [value])!;
          return true;
        }
        catch (Exception)
        {
          // try the next operator
        }
      }
      return false;
    }

    /// <summary>
    /// This cache is shared by every caller of GetMember across threads, and its entries are never
    /// removed.
    /// </summary>
    static readonly ConcurrentDictionary<(Type Type, string Name), MemberInfo> _members = new();

    /// <summary>
    /// Holds the state of a single walk. TryRead creates a new instance each time because _failed
    /// and _drew are never reset.
    /// </summary>
    private sealed class Walker
    {
      readonly Display2dPath _output;

      /// <summary>
      /// _failed is sticky: once it is set, Step ignores every remaining element.
      /// </summary>
      bool _failed;
      /// <summary>
      /// Only line, curve and close elements set _drew, so a path made of moves alone is not
      /// treated as drawn.
      /// </summary>
      bool _drew;

      // After a close, the next drawing segment starts a new figure at the last move point.
      bool _open;
      /// <summary>
      /// _closed records that the current figure was closed, and _figureStart is where Reopen
      /// restarts it.
      /// </summary>
      bool _closed;
      Point2d _figureStart;

      public Walker(Display2dPath output)
      {
        _output = output;
      }

      public bool Succeeded
      {
        get
        {
          return !_failed && _drew;
        }
      }

      /// <summary>
      /// The CGPath calls this once per element. The element is boxed into Step so that both
      /// callback shapes share one reading path.
      /// </summary>
      public void Visit<TElement>(TElement element)
      {
        Step(element);
      }

      public void VisitByRef<TElement>(ref TElement element)
      {
        Step(element);
      }

      /// <summary>
      /// Dispatches on the element's Type member rendered as text. An unknown type, a missing
      /// point, a segment before the first move, a close with no open figure, or a thrown exception
      /// all fall out of the switch and mark the walk failed.
      /// </summary>
      void Step(object? element)
      {
        if (_failed || element is null)
        {
          return;
        }
        try
        {
          var type = GetMember(element, "Type")?.ToString();
          switch (type)
          {
            case "MoveToPoint":
              if (TryPoint(element, "Point1", out var move))
              {
                _output.MoveTo(move);
                _figureStart = move;
                _open = true;
                _closed = false;
                return;
              }
              break;
            case "AddLineToPoint":
              // Reopen fails when no MoveTo has been seen yet, so a line at the very start of the
              // path fails the walk.
              if (Reopen() && TryPoint(element, "Point1", out var line))
              {
                _output.LineTo(line);
                _drew = true;
                return;
              }
              break;
            case "AddQuadCurveToPoint":
              if (Reopen() && TryPoint(element, "Point1", out var quadControl) && TryPoint(element, "Point2", out var quadEnd))
              {
                _output.QuadraticBezierTo(quadControl, quadEnd);
                _drew = true;
                return;
              }
              break;
            case "AddCurveToPoint":
              if (Reopen() && TryPoint(element, "Point1", out var cubicControl1) && TryPoint(element, "Point2", out var cubicControl2) && TryPoint(element, "Point3", out var cubicEnd))
              {
                _output.CubicBezierTo(cubicControl1, cubicControl2, cubicEnd);
                _drew = true;
                return;
              }
              break;
            case "CloseSubpath":
              // _open stays true after a close, so a later segment with no move of its own is
              // restarted by Reopen at the same figure start.
              if (_open)
              {
                _output.CloseFigure();
                _closed = true;
                _drew = true;
                return;
              }
              break;
            default:
              break;
          }
        }
        catch (Exception)
        {
          // An unreadable element cannot be drawn part way, so the whole path is rejected.
        }
        _failed = true;
      }

      /// <summary>
      /// Worked example: Move(0,0), Line(10,0), Close, Line(5,5) produces MoveTo(0,0),
      /// LineTo(10,0), CloseFigure, MoveTo(0,0), LineTo(5,5).
      /// </summary>
      bool Reopen()
      {
        if (!_open)
        {
          return false;
        }
        if (_closed)
        {
          _output.MoveTo(_figureStart);
          _closed = false;
        }
        return true;
      }

      /// <summary>
      /// Each point member must expose X and Y values that TryNumber can coerce. On failure, point
      /// is left as Point2d.Unset and the caller fails the element.
      /// </summary>
      static bool TryPoint(object element, string name, out Point2d point)
      {
        point = Point2d.Unset;
        var value = GetMember(element, name);
        if (value is null)
        {
          return false;
        }
        if (!TryNumber(GetMember(value, "X"), out var x) || !TryNumber(GetMember(value, "Y"), out var y))
        {
          return false;
        }
        point = new Point2d(x, y);
        return true;
      }
    }
  }
}
