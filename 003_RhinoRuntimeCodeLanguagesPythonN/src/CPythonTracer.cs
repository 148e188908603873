/*
 * Turns Python trace events into ExecFrames for the tracer registered under a code id. Trace exits
 * without output unless a tracer exists and can trace, the code is tracked, the file path converts
 * to a URI, and the line maps to a positive number. The call, line and return events carry a
 * PyExecScope that fetches variables lazily through a VariableProvider. Exception events carry the
 * exception text instead. PyExecVariable expands Python objects by invoking a dynamic expander and
 * caches the children on the first Expand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Runtime.Code.Execution;
using Rhino.Runtime.Code.Storage;
using Rhino.Runtime.Code.Text;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  /// <summary>
  /// Represents tracer interface for CPython.
  /// </summary>
  public sealed class CPythonTracer
  {
    /// <summary>
    /// PyExecScope.GetSlots calls this each time slots are requested, so variables are collected on
    /// demand rather than on every event.
    /// </summary>
    public delegate IEnumerable<ExecSlot> VariableProvider();

    public void Trace(Guid id, long pythonThreadId,
                      string filePath, int lineNumber,
                      string execEvent, string pythonFrameId,
                      VariableProvider variableProvider,
                      TransformerStack transformerStack,
                      string exceptId, string exceptMessage, string exceptTrace)
    {
      if (!Tracker.TryGetTracer(id, out var tracer) || !tracer.CanTrace)
      {
        return;
      }

      if (!Tracker.TryGetCode(id, out var code))
      {
        return;
      }

      var context = code.ContextTracker.CurrentContextId;
      var path = filePath.ToUri();
      if (path == null)
      {
        return;
      }

      var position = new TextPosition(lineNumber);
      // Maps the reported line through the transformer stack into the Normal source group. A
      // result of 0 or less is treated as having no usable line, and the event is dropped.
      lineNumber = transformerStack.ConvertPosition(SourceGroup.Normal, position).LineNumber;
      if (lineNumber <= 0)
      {
        return;
      }

      // Frames point at a whole line, so the column is always 0.
      var reference = new CodeReference(path, lineNumber, 0);

      ExecFrame frame;
      // Converts Python's thread id and frame id into the context's own ids before a frame is
      // built.
      var threadId = context.GetThreadIdNative(pythonThreadId);
      var frameId = context.GetFrameId(pythonFrameId);
      switch (execEvent)
      {
        case "call":
          frame = ExecFrame.OnCall(context, threadId, frameId, reference, new PyExecScope(variableProvider));
          break;
        case "line":
          frame = ExecFrame.OnLine(context, threadId, frameId, reference, new PyExecScope(variableProvider));
          break;
        case "return":
          frame = ExecFrame.OnReturn(context, threadId, frameId, reference, new PyExecScope(variableProvider));
          break;
        case "exception":
          // Exception frames carry the exception id, message and trace instead of a variable
          // scope.
          frame = ExecFrame.OnException(context, threadId, frameId, reference, exceptId, exceptMessage, exceptTrace);
          break;
        // Opcode events are ignored, just like any unrecognized event name.
        case "opcode":
          return;
        default:
          return;
      }

      tracer.Trace(frame);
    }

    public TracerTrackerByCodeId Tracker { get; } = new TracerTrackerByCodeId();

    public sealed class PyExecScope : ExecFrameScope
    {
      private readonly VariableProvider _provider;

      public PyExecScope(VariableProvider provider) => _provider = provider;
      public override IEnumerable<ExecSlot> GetSlots() => _provider();
      /// <summary>
      /// Expression evaluation is not supported in this scope: it always returns false with a null
      /// result.
      /// </summary>
      public override bool TryEval(ExecExpression expression, out ExecValue result)
      {
        result = null;
        return false;
      }
    }

    public sealed class PyExecVariable : ExecSlot
    {
      private readonly CPythonTracer _tracer;
      /// <summary>
      /// Invoked dynamically with the wrapped value, and the result is enumerated as ExecSlot
      /// items.
      /// </summary>
      private readonly dynamic _expander;
      private readonly bool _pyType;

      public PyExecVariable(CPythonTracer tracer, bool expandable, object expander, ExecExpression expression, object value, string slotId, string valueTypeRepr, string valueRepr, bool pytype, bool global = false, bool nonpublic = false)
        : base(new PyExecSlotId(global, nonpublic, slotId), expression, valueTypeRepr, valueRepr, value, expandable)
      {
        if (tracer == null)
        {
          throw new ArgumentNullException(nameof(tracer));
        }

        _tracer = tracer;
        _expander = expander;
        _pyType = pytype;
      }

      public override ExecSlot[] Expand(bool unrollSeqs)
      {
        // Returns an empty array when the value cannot be expanded or the tracker is tracking
        // nothing.
        if (!CanExpand || !_tracer.Tracker.IsTrackingAny)
        {
          return Array.Empty<ExecSlot>();
        }

        if (m_expanded)
        {
          return m_slots.Values.ToArray();
        }

        // On the first success, the children are stored in m_slots keyed by expression and
        // m_expanded is set, so later calls return the cache without calling the expander again. A
        // failure is logged and rethrown.
        try
        {
          foreach (ExecSlot slot in _expander(m_value))
          {
            m_slots[slot.Expression] = slot;
          }

          m_expanded = true;
          m_unrolledSeqs = CanUnroll;
          return m_slots.Values.ToArray();
        }
        catch (Exception ex)
        {
          RhinoCode.Logger.Error($"Error expanding py3 object | {ex}");
          throw;
        }
      }
      /// <summary>
      /// Both element and member lookups first search the expander output for a matching token,
      /// then fall back to base.TryEvalMember.
      /// </summary>
      protected override bool TryEvalElement(ExecExpressionToken token, out ExecSlot slot) =>
        TryExpander(token, out slot) || base.TryEvalMember(token, out slot);
      protected override bool TryEvalMember(ExecExpressionToken token, out ExecSlot slot) =>
        TryExpander(token, out slot) || base.TryEvalMember(token, out slot);
      public override string GetTypeRepr(bool full) => _pyType ? TypeIdentifier : base.GetTypeRepr(full);

      /// <summary>
      /// Calls the expander again on every lookup instead of reading the m_slots cache. Unlike
      /// Expand, errors here are logged and treated as no match rather than rethrown.
      /// </summary>
      private bool TryExpander(ExecExpressionToken token, out ExecSlot slot)
      {
        try
        {
          foreach (ExecSlot item in _expander(m_value))
          {
            if (!token.Matches(item))
            {
              continue;
            }

            slot = item;
            return true;
          }
        }
        catch (Exception ex)
        {
          RhinoCode.Logger.Error($"Error expanding py3 object | {ex}");
        }

        slot = null;
        return false;
      }
    }

    private sealed class PyExecSlotId : ExecSlotIdentity
    {
      /// <summary>
      /// The identity's type text is fixed as "untyped". Kind is Global or Local, and access is
      /// NonPublic or None.
      /// </summary>
      public PyExecSlotId(bool global, bool nonpublic, string id)
        : base(GetKind(global), GetAccess(nonpublic), "untyped", id)
      { }

      public override string GetTypeRepr(bool _) => TypeIdentifier;

      private static ExecSlotKind GetKind(bool global) => global ? ExecSlotKind.Global : ExecSlotKind.Local;
      private static ExecSlotAccess GetAccess(bool nonpublic) => nonpublic ? ExecSlotAccess.NonPublic : ExecSlotAccess.None;
    }
  }
}
