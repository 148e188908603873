/*
 * Collects timing and counter statistics for Eto drawing while profiling is on, and writes them
 * out as a hand-built JSON report. Callers wrap timed work in a Scope obtained from Op or Stage.
 * When a scope is disposed, it adds its inclusive and self time to a shared bucket, and a
 * per-thread accumulator removes the time of nested scopes from the parent's self time. Route,
 * Count, HandlerCreated and HandlerFinished add counters under one shared lock, and the Enabled
 * setter sums the wall-clock window across on and off periods. ReportJson reads every accumulator
 * under that same lock, ranks the rows and emits them, while Reset zeroes everything and restarts
 * the window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Rhino.Display;
using Rhino.UI;

namespace Rhino.UI
{
  /// <summary>
  /// Measurement of the Eto drawing backend. Each stopwatch scope releases
  /// its own child time, so nested work is reported once. Callers contribute
  /// handler, route, pixel, and refusal tallies.
  /// </summary>
  internal static class EtoDisplayPipelineProfiler
  {
    /// <summary>
    /// Holds, for one op or stage, the call count, inclusive ticks, exclusive ticks and the longest
    /// single inclusive duration; Scope.Dispose and Reset change it only while holding _lock.
    /// </summary>
    internal sealed class Bucket
    {
      public long Count;
      public long TotalTicks;
      public long SelfTicks;
      public long MaxTicks;

      public void Add(long total, long self)
      {
        Count++;
        TotalTicks += total;
        SelfTicks += self;
        // The maximum tracks inclusive time rather than self time, so a call whose nested children
        // took most of the time can still set it.
        if (total > MaxTicks)
          MaxTicks = total;
      }

      public void Clear()
      {
        Count = 0;
        TotalTicks = 0;
        SelfTicks = 0;
        MaxTicks = 0;
      }
    }

    /// <summary>
    /// Count(e) adds 1, so Sum equals Count for plain counters; Count(e, value) lets Sum and Max
    /// carry a size such as a pixel count.
    /// </summary>
    private sealed class Tally
    {
      public long Count;
      public long Sum;
      public long Max;

      public void Add(long value)
      {
        Count++;
        Sum += value;
        if (value > Max)
          Max = value;
      }

      public void Clear()
      {
        Count = 0;
        Sum = 0;
        Max = 0;
      }
    }

    private static readonly object _lock = new object();

    /// <summary>
    /// Each array is sized from its enum's name count and indexed by (int)value, which only lines
    /// up when the enum's values run from zero with no gaps.
    /// </summary>
    private static readonly int OpCount =
      Enum.GetNames(typeof(EtoProfileOp)).Length;
    private static readonly int StageCount =
      Enum.GetNames(typeof(EtoProfileStage)).Length;
    private static readonly int EventCount =
      Enum.GetNames(typeof(EtoProfileEvent)).Length;
    private static readonly int RouteCount =
      Enum.GetNames(typeof(EtoProfileRoute)).Length;

    private static readonly Bucket[] _ops = NewBuckets(OpCount);
    private static readonly Bucket[] _stages = NewBuckets(StageCount);
    private static readonly Tally[] _events = NewTallies(EventCount);
    /// <summary>
    /// Flattened op-by-route matrix stored row by op at index op * RouteCount + route; for example,
    /// if RouteCount were 4, op 2 with route 1 would land in slot 9.
    /// </summary>
    private static readonly long[] _routes = new long[OpCount * RouteCount];
    /// <summary>
    /// Engine names are kept in the order they were first seen, with no duplicates.
    /// </summary>
    private static readonly List<string> _engines = new List<string>();

    private static long _handlers;
    private static long _handlerTicks;
    /// <summary>
    /// _enabledAt marks the start of the open enabled period, while _windowTicks sums the periods
    /// already closed.
    /// </summary>
    private static long _enabledAt;
    private static long _windowTicks;
    private static bool _enabled;
    /// <summary>
    /// Per-thread ticks spent in finished child scopes of the innermost open scope; scopes open on
    /// one thread do not affect scopes on another.
    /// </summary>
    [ThreadStatic]
    private static long _childTicks;

    private const string Schema = "eto-display-pipeline-profile/2";

    private static Bucket[] NewBuckets(int count)
    {
      Bucket[] values = new Bucket[count];
      for (int i = 0; i < count; i++)
        values[i] = new Bucket();
      return values;
    }

    private static Tally[] NewTallies(int count)
    {
      Tally[] values = new Tally[count];
      for (int i = 0; i < count; i++)
        values[i] = new Tally();
      return values;
    }

    /// <summary>
    /// The getter reads the flag without the lock. The setter ignores a repeated value, so setting
    /// true twice does not restart the open period.
    /// </summary>
    internal static bool Enabled
    {
      get { return _enabled; }
      set
      {
        lock (_lock)
        {
          if (value == _enabled)
            return;
          _enabled = value;
          // Disabling folds the open period into the window: enabled at 1000 and disabled at 4000
          // adds 3000 ticks.
          if (value)
            _enabledAt = Stopwatch.GetTimestamp();
          else
            _windowTicks += Stopwatch.GetTimestamp() - _enabledAt;
        }
      }
    }

    /// <summary>
    /// Zeroes every accumulator and restarts the window from now without changing Enabled. A scope
    /// that is still open when this runs still adds its time to the cleared bucket when it is
    /// disposed.
    /// </summary>
    internal static void Reset()
    {
      lock (_lock)
      {
        for (int i = 0; i < _ops.Length; i++)
          _ops[i].Clear();
        for (int i = 0; i < _stages.Length; i++)
          _stages[i].Clear();
        for (int i = 0; i < _events.Length; i++)
          _events[i].Clear();
        Array.Clear(_routes, 0, _routes.Length);
        _handlers = 0;
        _handlerTicks = 0;
        _windowTicks = 0;
        _engines.Clear();
        _enabledAt = Stopwatch.GetTimestamp();
      }
    }

    /// <summary>
    /// Only handlers and op calls count as data; recorded stages or events alone leave this false.
    /// </summary>
    internal static bool HasData
    {
      get
      {
        lock (_lock)
        {
          if (_handlers > 0)
            return true;
          for (int i = 0; i < _ops.Length; i++)
          {
            if (_ops[i].Count > 0)
              return true;
          }
          return false;
        }
      }
    }

    /// <summary>
    /// When profiling is off this returns a scope with a null bucket whose Dispose does nothing, so
    /// callers can always use it in a using block; being a struct, it needs no heap allocation.
    /// </summary>
    internal static Scope Op(EtoProfileOp op)
    {
      return new Scope(_enabled ? _ops[(int)op] : null);
    }

    internal static Scope Stage(EtoProfileStage stage)
    {
      return new Scope(_enabled ? _stages[(int)stage] : null);
    }

    internal static void Route(EtoProfileOp op, EtoProfileRoute route)
    {
      if (!_enabled)
        return;
      lock (_lock)
        _routes[((int)op) * RouteCount + (int)route]++;
    }

    internal static void Count(EtoProfileEvent e)
    {
      if (!_enabled)
        return;
      lock (_lock)
        _events[(int)e].Add(1);
    }

    internal static void Count(EtoProfileEvent e, long value)
    {
      if (!_enabled)
        return;
      lock (_lock)
        _events[(int)e].Add(value);
    }

    /// <summary>
    /// The engine name is worked out before taking the lock; a null pipeline still counts as a
    /// handler but adds no engine.
    /// </summary>
    internal static void HandlerCreated(DisplayPipeline pipeline)
    {
      if (!_enabled)
        return;
      string engineName = pipeline != null ? EngineName(pipeline.Technology) : null;
      lock (_lock)
      {
        _handlers++;
        if (!String.IsNullOrEmpty(engineName) && !_engines.Contains(engineName))
          _engines.Add(engineName);
      }
    }

    private static string EngineName(DisplayTechnology technology)
    {
      switch (technology)
      {
        case DisplayTechnology.None:
          return "None";
        case DisplayTechnology.OpenGL:
          return "OpenGL";
        case DisplayTechnology.Metal:
          return "Metal";
        case DisplayTechnology.Direct3d11:
          return "Direct3d11";
        case DisplayTechnology.Software:
          return "Software";
        case DisplayTechnology.Vulkan:
          return "Vulkan";
        case DisplayTechnology.Direct3d12:
          return "Direct3d12";
        default:
          // Unknown technology values keep their number, for example "Unknown(9)", so they stay
          // distinguishable in the report.
          return "Unknown(" +
            ((int)technology).ToString(CultureInfo.InvariantCulture) + ")";
      }
    }

    /// <summary>
    /// Pairs with Timestamp(): a start of 0 means Timestamp ran while profiling was off, and in
    /// that case, or when profiling is off now, the handler time is dropped.
    /// </summary>
    internal static void HandlerFinished(long startTimestamp)
    {
      if (!_enabled || startTimestamp == 0)
        return;
      long ticks = Stopwatch.GetTimestamp() - startTimestamp;
      lock (_lock)
        _handlerTicks += ticks;
    }

    internal static long Timestamp()
    {
      if (!_enabled)
        return 0;
      return Stopwatch.GetTimestamp();
    }

    /// <summary>
    /// Converts ticks using the stopwatch frequency: at 10,000,000 ticks per second, 25,000 ticks
    /// is 2.5 ms.
    /// </summary>
    private static double Ms(long ticks)
    {
      return ticks * 1000.0 / Stopwatch.Frequency;
    }

    private static double Us(long ticks)
    {
      return ticks * 1000000.0 / Stopwatch.Frequency;
    }

    private static string Name(object value)
    {
      // Turns enum names like "Raster_Total" into dotted names like "Raster.Total" for the
      // report.
      return value.ToString().Replace('_', '.');
    }

    /// <summary>JSON profile report.</summary>
    internal static string ReportJson()
    {
      lock (_lock)
      {
        // The window includes the still-open period when profiling is on, so a report taken
        // mid-session covers time up to now.
        long window = _windowTicks +
          (_enabled ? Stopwatch.GetTimestamp() - _enabledAt : 0);
        long calls = 0;
        long opTicks = 0;
        for (int i = 0; i < _ops.Length; i++)
        {
          calls += _ops[i].Count;
          opTicks += _ops[i].TotalTicks;
        }

        StringBuilder sb = new StringBuilder(16 * 1024);
        sb.Append("{\n");
        Member(sb, 1, "schema", Schema);
        // Round-trip "o" format gives an ISO 8601 UTC timestamp that does not depend on the
        // current culture.
        Member(sb, 1, "written",
          DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture));
        Member(sb, 1, "profiling", _enabled);
        AppendEngines(sb);
        Member(sb, 1, "stopwatchFrequency", Stopwatch.Frequency);
        Member(sb, 1, "windowMs", Ms(window));
        Member(sb, 1, "handlers", _handlers);
        Member(sb, 1, "handlerMs", Ms(_handlerTicks));
        Member(sb, 1, "calls", calls);
        AppendSummary(sb, calls, opTicks);
        AppendOps(sb);
        AppendStages(sb);
        AppendEvents(sb);
        // Removes trailing whitespace and any dangling comma left by the last section before the
        // object is closed.
        TrimComma(sb);
        sb.Append("\n}\n");
        return sb.ToString();
      }
    }

    /// <summary>
    /// The summary compares the Raster_Total stage with all op time: 200 ms of ops with 50 ms
    /// rasterized gives rasterizedPercent 25 and otherMs 150. Any ratio whose divisor is zero is
    /// written as 0.
    /// </summary>
    private static void AppendSummary(
      StringBuilder sb, long calls, long opTicks)
    {
      long rasterTicks = _stages[(int)EtoProfileStage.Raster_Total].TotalTicks;
      long rasterCalls = _stages[(int)EtoProfileStage.Raster_Total].Count;
      Indent(sb, 1);
      sb.Append("\"summary\": {\n");
      Member(sb, 2, "drawingCallsMs", Ms(opTicks));
      Member(sb, 2, "rasterizedMs", Ms(rasterTicks));
      Member(sb, 2, "rasterizedPercent",
        opTicks > 0 ? 100.0 * rasterTicks / opTicks : 0);
      Member(sb, 2, "rasterizedCalls", rasterCalls);
      Member(sb, 2, "rasterizedUsPerCall",
        rasterCalls > 0 ? Us(rasterTicks) / rasterCalls : 0);
      Member(sb, 2, "otherMs", Ms(opTicks - rasterTicks));
      Member(sb, 2, "callsPerHandler",
        _handlers > 0 ? ((double)calls) / _handlers : 0);
      Member(sb, 2, "rasterizedCallsPerHandler",
        _handlers > 0 ? ((double)rasterCalls) / _handlers : 0);
      Member(sb, 2, "msPerHandler", _handlers > 0 ? Ms(_handlerTicks) / _handlers : 0);
      Tally pixels = _events[(int)EtoProfileEvent.Raster_Pixels];
      Indent(sb, 2);
      sb.Append("\"rasterizedPixels\": { ");
      sb.Append("\"count\": ").Append(Num(pixels.Count)).Append(", ");
      sb.Append("\"sum\": ").Append(Num(pixels.Sum)).Append(", ");
      sb.Append("\"max\": ").Append(Num(pixels.Max)).Append(", ");
      sb.Append("\"average\": ").Append(Num(pixels.Count > 0
        ? ((double)pixels.Sum) / pixels.Count : 0));
      sb.Append(" },\n");

      var rankedStages = new List<KeyValuePair<string, long>>();
      for (int i = 0; i < _stages.Length; i++)
      {
        if (_stages[i].SelfTicks > 0)
        {
          rankedStages.Add(
            new KeyValuePair<string, long>(Name((EtoProfileStage)i), _stages[i].SelfTicks));
        }
      }
      // Stages are sorted by descending self ticks, and only the three largest are written.
      rankedStages.Sort((a, b) => b.Value.CompareTo(a.Value));
      Indent(sb, 2);
      sb.Append("\"dearestStages\": [");
      for (int i = 0; i < rankedStages.Count && i < 3; i++)
      {
        sb.Append(i > 0 ? ", " : " ");
        sb.Append("{ \"stage\": ").Append(Quote(rankedStages[i].Key));
        sb.Append(", \"selfMs\": ").Append(Num(Ms(rankedStages[i].Value))).Append(" }");
      }
      // Keeps the spacing inside the brackets symmetric: " ]" after items, "]" when the list is
      // empty.
      sb.Append(rankedStages.Count > 0 ? " ],\n" : "],\n");

      var refusals = new List<KeyValuePair<string, long>>();
      for (int i = 0; i < _events.Length; i++)
      {
        // Refusals are the events whose enum name begins with "Reason_"; they are ranked by how
        // many times they occurred, not by their summed value.
        if (((EtoProfileEvent)i).ToString().StartsWith("Reason_", StringComparison.Ordinal) &&
            _events[i].Count > 0)
          refusals.Add(new KeyValuePair<string, long>(Name((EtoProfileEvent)i), _events[i].Count));
      }
      refusals.Sort((a, b) => b.Value.CompareTo(a.Value));
      Indent(sb, 2);
      sb.Append("\"commonestRefusals\": [");
      for (int i = 0; i < refusals.Count && i < 3; i++)
      {
        sb.Append(i > 0 ? ", " : " ");
        sb.Append("{ \"event\": ").Append(Quote(refusals[i].Key));
        sb.Append(", \"count\": ").Append(Num(refusals[i].Value)).Append(" }");
      }
      sb.Append(refusals.Count > 0 ? " ]\n" : "]\n");
      Indent(sb, 1);
      sb.Append("},\n");
    }

    /// <summary>
    /// Returns the indices of buckets that have at least one call, sorted from largest to smallest
    /// total or self ticks; List.Sort does not keep the order of ties.
    /// </summary>
    private static List<int> Ranked(Bucket[] buckets, bool byTotal)
    {
      List<int> rows = new List<int>();
      for (int i = 0; i < buckets.Length; i++)
      {
        if (buckets[i].Count > 0)
          rows.Add(i);
      }
      if (byTotal)
        rows.Sort((a, b) => buckets[b].TotalTicks.CompareTo(buckets[a].TotalTicks));
      else
        rows.Sort((a, b) => buckets[b].SelfTicks.CompareTo(buckets[a].SelfTicks));
      return rows;
    }

    private static void AppendTimes(StringBuilder sb, Bucket bucket)
    {
      sb.Append("\"calls\": ").Append(Num(bucket.Count));
      sb.Append(", \"totalTicks\": ").Append(Num(bucket.TotalTicks));
      sb.Append(", \"selfTicks\": ").Append(Num(bucket.SelfTicks));
      sb.Append(", \"maxTicks\": ").Append(Num(bucket.MaxTicks));
      sb.Append(", \"totalMs\": ").Append(Num(Ms(bucket.TotalTicks)));
      sb.Append(", \"selfMs\": ").Append(Num(Ms(bucket.SelfTicks)));
      // Count is nonzero here because Ranked passes only buckets that have calls.
      sb.Append(", \"avgUs\": ").Append(Num(Us(bucket.TotalTicks) / bucket.Count));
      sb.Append(", \"maxUs\": ").Append(Num(Us(bucket.MaxTicks)));
    }

    private static void AppendEngines(StringBuilder sb)
    {
      Indent(sb, 1);
      sb.Append("\"engines\": [");
      for (int i = 0; i < _engines.Count; i++)
      {
        sb.Append(i > 0 ? ", " : " ");
        sb.Append(Quote(_engines[i]));
      }
      sb.Append(_engines.Count > 0 ? " ],\n" : "],\n");
    }

    private static void AppendOps(StringBuilder sb)
    {
      // Ops are ranked by inclusive time, whereas stages below are ranked by self time.
      List<int> rows = Ranked(_ops, true);
      Indent(sb, 1);
      sb.Append("\"ops\": [\n");
      for (int i = 0; i < rows.Count; i++)
      {
        int op = rows[i];
        Indent(sb, 2);
        sb.Append("{ \"op\": ").Append(Quote(Name((EtoProfileOp)op))).Append(", ");
        AppendTimes(sb, _ops[op]);
        sb.Append(", \"routes\": {");
        bool first = true;
        for (int route = 0; route < RouteCount; route++)
        {
          // Only nonzero routes are written; route keys use the raw enum name, without the
          // underscore-to-dot renaming.
          long count = _routes[op * RouteCount + route];
          if (count == 0)
            continue;
          sb.Append(first ? " " : ", ");
          first = false;
          sb.Append(Quote(((EtoProfileRoute)route).ToString()))
            .Append(": ").Append(Num(count));
        }
        sb.Append(first ? "}" : " }");
        // Only the last row leaves out the comma, which keeps the array valid JSON.
        sb.Append(i < rows.Count - 1 ? " },\n" : " }\n");
      }
      Indent(sb, 1);
      sb.Append("],\n");
    }

    private static void AppendStages(StringBuilder sb)
    {
      List<int> rows = Ranked(_stages, false);
      Indent(sb, 1);
      sb.Append("\"stages\": [\n");
      for (int i = 0; i < rows.Count; i++)
      {
        int stage = rows[i];
        Indent(sb, 2);
        sb.Append("{ \"stage\": ").Append(Quote(Name((EtoProfileStage)stage))).Append(", ");
        AppendTimes(sb, _stages[stage]);
        sb.Append(i < rows.Count - 1 ? " },\n" : " }\n");
      }
      Indent(sb, 1);
      sb.Append("],\n");
    }

    private static void AppendEvents(StringBuilder sb)
    {
      List<int> rows = new List<int>();
      for (int i = 0; i < _events.Length; i++)
      {
        if (_events[i].Count > 0)
          rows.Add(i);
      }
      // Events are ordered by descending occurrence count.
      rows.Sort((a, b) => _events[b].Count.CompareTo(_events[a].Count));
      Indent(sb, 1);
      sb.Append("\"events\": [\n");
      for (int i = 0; i < rows.Count; i++)
      {
        Tally tally = _events[rows[i]];
        Indent(sb, 2);
        sb.Append("{ \"event\": ").Append(Quote(Name((EtoProfileEvent)rows[i])));
        sb.Append(", \"count\": ").Append(Num(tally.Count));
        sb.Append(", \"sum\": ").Append(Num(tally.Sum));
        sb.Append(", \"max\": ").Append(Num(tally.Max));
        sb.Append(i < rows.Count - 1 ? " },\n" : " }\n");
      }
      Indent(sb, 1);
      sb.Append("]\n");
    }

    /// <summary>
    /// Two spaces per depth level.
    /// </summary>
    private static void Indent(StringBuilder sb, int depth)
    {
      sb.Append(' ', depth * 2);
    }

    private static void Member(StringBuilder sb, int depth, string name, string value)
    {
      Indent(sb, depth);
      sb.Append(Quote(name)).Append(": ").Append(Quote(value)).Append(",\n");
    }
    private static void Member(StringBuilder sb, int depth, string name, bool value)
    {
      Indent(sb, depth);
      sb.Append(Quote(name)).Append(": ").Append(value ? "true" : "false").Append(",\n");
    }
    private static void Member(StringBuilder sb, int depth, string name, long value)
    {
      Indent(sb, depth);
      sb.Append(Quote(name)).Append(": ").Append(Num(value)).Append(",\n");
    }
    private static void Member(StringBuilder sb, int depth, string name, double value)
    {
      Indent(sb, depth);
      sb.Append(Quote(name)).Append(": ").Append(Num(value)).Append(",\n");
    }

    /// <summary>
    /// Drops trailing newlines and spaces first, then at most one comma, so "x,\n" becomes "x".
    /// </summary>
    private static void TrimComma(StringBuilder sb)
    {
      while (sb.Length > 0 && (sb[sb.Length - 1] == '\n' || sb[sb.Length - 1] == ' '))
        sb.Length--;
      if (sb.Length > 0 && sb[sb.Length - 1] == ',')
        sb.Length--;
    }

    private static string Num(long value)
    {
      return value.ToString(CultureInfo.InvariantCulture);
    }

    private static string Num(double value)
    {
      // NaN and infinity are not valid JSON numbers, so they are written as 0. Other values keep
      // at most four decimals, so 2.50001 becomes "2.5".
      if (Double.IsNaN(value) || Double.IsInfinity(value))
        return "0";
      return value.ToString("0.####", CultureInfo.InvariantCulture);
    }

    private static string Quote(string value)
    {
      if (value == null)
        return "null";
      StringBuilder sb = new StringBuilder(value.Length + 2);
      sb.Append('"');
      foreach (char c in value)
      {
        switch (c)
        {
          case '"':
            sb.Append("\\\"");
            break;
          case '\\':
            sb.Append("\\\\");
            break;
          case '\b':
            sb.Append("\\b");
            break;
          case '\f':
            sb.Append("\\f");
            break;
          case '\n':
            sb.Append("\\n");
            break;
          case '\r':
            sb.Append("\\r");
            break;
          case '\t':
            sb.Append("\\t");
            break;
          default:
            if (c < 0x20)
              sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
            else
              sb.Append(c);
            break;
        }
      }
      sb.Append('"');
      return sb.ToString();
    }

    /// <summary>
    /// Timing scopes must be disposed on the thread that created them and in reverse order of
    /// creation, because each one saves and restores that thread's child accumulator.
    /// </summary>
    internal struct Scope : IDisposable
    {
      private readonly Bucket _bucket;
      private readonly long _start;
      private readonly long _savedChildTicks;

      internal Scope(Bucket bucket)
      {
        _bucket = bucket;
        if (bucket == null)
        {
          _start = 0;
          _savedChildTicks = 0;
          return;
        }
        // Saves the parent's child total and starts a fresh one, so only this scope's own children
        // add to it.
        _savedChildTicks = _childTicks;
        _childTicks = 0;
        _start = Stopwatch.GetTimestamp();
      }

      public void Dispose()
      {
        if (_bucket == null)
          return;
        long total = Stopwatch.GetTimestamp() - _start;
        // Self time is inclusive time minus children: an outer scope of 100 ticks with a 30-tick
        // child records self 70.
        long self = total - _childTicks;
        // Clamps to zero so a negative self time is never recorded.
        if (self < 0)
          self = 0;
        // Hands the parent back its saved child total plus this scope's whole duration, so the
        // parent will subtract all of it from its own self time.
        _childTicks = _savedChildTicks + total;
        lock (_lock)
          _bucket.Add(total, self);
      }
    }
  }
}
