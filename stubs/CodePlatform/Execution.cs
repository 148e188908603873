// Stand-in for the scripting platform's execution types: build/run contexts, caches, errors, params and tracing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Rhino.Runtime.Code.Diagnostics;
using Rhino.Runtime.Code.Text;

namespace Rhino.Runtime.Code.Execution
{
  public enum BuildKind { None = 0, Debug = 1 }

  public enum CachePolicy { None, Cache }

  [Flags]
  public enum ConvertPolicy { None = 0, Python = 1, CustomPython = 2 }

  public enum ConvertDirection { Input = 0, Output = 1, In = Input, Out = Output }

  public enum ResetStreamPolicy { Reset, Previous, Platform }

  public class BuildContext
  {
    public TargetFramework TargetFramework { get; set; } = RhinoCode.GetPreferredTargetFramework();
    public BuildKind BuildKind { get; set; } = BuildKind.None;
  }

  public sealed class LibraryBuildContext : BuildContext
  {
    public string BuildPath { get; set; }
    public LibraryBuildContext(BuildContext context) { TargetFramework = context.TargetFramework; BuildKind = context.BuildKind; }
  }

  /// <summary>Option values of a run, over the defaults the code gives.</summary>
  public class ReadOnlyContextOptions
  {
    protected readonly Dictionary<string, object> m_values;
    public ReadOnlyContextOptions(IDictionary<string, object> values) { m_values = new Dictionary<string, object>(values); }
    public T Get<T>(string key) => m_values.TryGetValue(key, out var v) && v is T t ? t : default;
    public IEnumerable<KeyValuePair<string, object>> Values => m_values;
  }

  public sealed class ContextOptions : ReadOnlyContextOptions
  {
    public ContextOptions() : base(new Dictionary<string, object>()) { }
    public object this[string key] { set => m_values[key] = value; }
    public void SetDefaults(ReadOnlyContextOptions defaults)
    {
      foreach (var kv in defaults.Values)
        if (!m_values.ContainsKey(kv.Key)) m_values[kv.Key] = kv.Value;
    }
  }

  /// <summary>Input or output values of a run, by param name.</summary>
  public sealed class ContextParams
  {
    readonly Dictionary<string, object> _values = new Dictionary<string, object>();
    public ConvertPolicy ConvertPolicy { get; set; } = ConvertPolicy.Python;
    public object this[string name] { get => _values[name]; set => _values[name] = value; }
    public bool TryGet(CodeParam param, out object value) => _values.TryGetValue(param.Name, out value);
    public bool TryGet(string name, out object value) => _values.TryGetValue(name, out value);
    public void Set(string name, object value, bool shouldCopy = false) => _values[name] = value;
    public IEnumerable<string> Names => _values.Keys;
  }

  public class RunContext : BuildContext
  {
    public RunContext() { }
    public RunContext(bool record, bool recompute) { }
    public CachePolicy CachePolicy { get; set; } = CachePolicy.Cache;
    public bool RecordDocumentUndo { get; set; } = true;
    public bool AutoApplyParams { get; set; } = true;
    public ContextParams Inputs { get; } = new ContextParams();
    public ContextParams Outputs { get; } = new ContextParams();
    public ContextOptions Options { get; } = new ContextOptions();
    public Stream OutputStream { get; set; }
    public Stream ErrorStream { get; set; }
    public bool HasOutputStream => OutputStream != null;
    public bool HasErrorStream => ErrorStream != null;
    public ResetStreamPolicy ResetStreamsPolicy { get; set; } = ResetStreamPolicy.Reset;
    /// <summary>When set, print goes to <see cref="TryWrite"/> only.</summary>
    public bool ExclusiveStreams { get; set; }
    public IExecTracer Tracer { get; set; }
    public Exception Error { get; set; }
    readonly System.Text.StringBuilder _written = new System.Text.StringBuilder();
    public string Written => _written.ToString();
    public bool TryWrite(string text) { _written.Append(text); return true; }
  }

  public sealed class RunGroup
  {
    public bool HasContext { get; set; }
    public bool IsTracing { get; set; }
  }

  public abstract class CompileCache<T>
  {
    readonly Code _code;
    public T CachedObject { get; }
    public TargetFramework TargetFramework { get; }
    public BuildKind BuildKind { get; }
    protected CompileCache(Code code, T cached, TargetFramework framework, BuildKind kind) { _code = code; CachedObject = cached; TargetFramework = framework; BuildKind = kind; }
    public bool IsValid(Code code) => ReferenceEquals(code, _code);
    public bool IsValid(Code code, TargetFramework framework, BuildContext context) => IsValid(code) && framework == TargetFramework && context.BuildKind == BuildKind;
  }

  /// <summary>An assembly (IsLibrary) or a folder a code refers to.</summary>
  public sealed class CompileReference
  {
    public string Name { get; }
    public string Path { get; }
    public bool IsLibrary { get; }
    public CompileReference(string name, string path, bool isLibrary) { Name = name; Path = path; IsLibrary = isLibrary; }
    public bool TryLoad() => TryLoad(out _);
    public bool TryLoad(out Assembly assembly)
    {
      assembly = null;
      if (!IsLibrary) return false;
      try
      {
        assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == Name)
          ?? (File.Exists(Path) ? Assembly.LoadFrom(Path) : Assembly.Load(Name));
        return true;
      }
      catch { return false; }
    }
  }

  public sealed class CompileException : Exception
  {
    public Diagnostic Diagnostic { get; }
    public CompileException(Diagnostic diagnostic) : base(diagnostic.Message) { Diagnostic = diagnostic; }
  }

  public sealed class ExecuteTrace
  {
    static readonly Regex s_line = new Regex(@"File ""(?<file>[^""]+)"", line (?<line>\d+)");
    public IReadOnlyList<CodeReference> Frames { get; }
    ExecuteTrace(IReadOnlyList<CodeReference> frames) { Frames = frames; }

    /// <summary>Reads the "File "...", line N" entries of a Python traceback.</summary>
    public static bool TryParsePythonTrace(Code code, BuildKind kind, string message, out ExecuteTrace trace)
    {
      var frames = s_line.Matches(message ?? string.Empty).Cast<Match>()
        .Select(m => new CodeReference(m.Groups["file"].Value.ToUri() ?? code.Uri, int.Parse(m.Groups["line"].Value))).ToList();
      trace = frames.Count > 0 ? new ExecuteTrace(frames) : null;
      return trace != null;
    }
  }

  public class ExecuteException : Exception
  {
    public ExecuteTrace Trace { get; }
    public ExecuteException(string message) : base(message) { }
    public ExecuteException(string message, Exception inner) : base(message, inner) { }
    public ExecuteException(string message, ExecuteTrace trace, Exception inner) : base(message, inner) { Trace = trace; }
  }

  /// <summary>Search paths and other execution specs a script declares.</summary>
  public sealed class ExecSpecifierResult
  {
    public static ExecSpecifierResult NotSpecified { get; } = new ExecSpecifierResult();
    public IEnumerable<string> SearchPaths { get; } = Enumerable.Empty<string>();
  }

  /// <summary>The platform's own output streams (the host's console).</summary>
  public static class PlatformStream
  {
    public static Stream CreateOutput() => Console.OpenStandardOutput();
    public static Stream CreateError() => Console.OpenStandardError();
  }

  // params

  public sealed class ParamConverterIdentity
  {
    public Guid Id { get; }
    public string Name { get; }
    public string Domain { get; }
    public ParamConverterIdentity(Guid id, string name, string domain) { Id = id; Name = name; Domain = domain; }
  }

  public sealed class ParamType
  {
    public static ParamType Any { get; } = new ParamType(typeof(object));
    public Type Type { get; }
    public ParamType(Type type) { Type = type; }
    public static bool IsGenericType(Type type, Type genericDefinition) => type.IsGenericType && type.GetGenericTypeDefinition() == genericDefinition;
  }

  public interface IParamValueConverter
  {
    ParamConverterIdentity Id { get; }
    bool Cast(ConvertDirection direction, object data, out object target);
  }

  public interface IParamValueMarshaller { }

  public abstract class ParamValueCollectionConverter : IParamValueConverter
  {
    public ParamConverterIdentity Id { get; }
    public string Category { get; set; }
    public string Description { get; set; }
    protected ParamValueCollectionConverter(ParamConverterIdentity id, ParamType input, ParamType output) { Id = id; }
    public abstract bool Cast(ConvertDirection direction, object data, out object target);
  }

  public sealed class ParamConvertException : Exception
  {
    public ParamConvertException(Type type, IParamValueConverter converter)
      : base($"\"{converter.Id.Name}\" can not convert {type?.FullName ?? "null"}") { }
  }

  // tracing

  public interface IExecTracer
  {
    bool CanTrace { get; }
    void Trace(ExecFrame frame);
  }

  /// <summary>Ids of the run in progress: native thread ids and frame ids mapped to small numbers.</summary>
  public sealed class ExecContextId
  {
    readonly Dictionary<string, int> _frames = new Dictionary<string, int>();
    readonly Dictionary<long, int> _threads = new Dictionary<long, int>();
    public int GetThreadIdNative(long nativeId) { lock (_threads) { if (!_threads.TryGetValue(nativeId, out var id)) _threads[nativeId] = id = _threads.Count + 1; return id; } }
    public int GetFrameId(string frameId) { lock (_frames) { if (!_frames.TryGetValue(frameId, out var id)) _frames[frameId] = id = _frames.Count + 1; return id; } }
  }

  public sealed class ExecContextTracker
  {
    public ExecContextId CurrentContextId { get; } = new ExecContextId();
  }

  public enum ExecEvent { Call, Line, Return, Exception }

  public sealed class ExecFrame
  {
    public ExecEvent Event { get; }
    public CodeReference Reference { get; }
    public ExecFrameScope Scope { get; }
    ExecFrame(ExecEvent e, CodeReference r, ExecFrameScope s) { Event = e; Reference = r; Scope = s; }
    public static ExecFrame OnCall(ExecContextId c, int t, int f, CodeReference r, ExecFrameScope s) => new ExecFrame(ExecEvent.Call, r, s);
    public static ExecFrame OnLine(ExecContextId c, int t, int f, CodeReference r, ExecFrameScope s) => new ExecFrame(ExecEvent.Line, r, s);
    public static ExecFrame OnReturn(ExecContextId c, int t, int f, CodeReference r, ExecFrameScope s) => new ExecFrame(ExecEvent.Return, r, s);
    public static ExecFrame OnException(ExecContextId c, int t, int f, CodeReference r, string id, string message, string trace) => new ExecFrame(ExecEvent.Exception, r, null);
  }

  public abstract class ExecFrameScope
  {
    public abstract IEnumerable<ExecSlot> GetSlots();
    public abstract bool TryEval(ExecExpression expression, out ExecValue result);
  }

  public sealed class ExecExpression : IEquatable<ExecExpression>
  {
    public string Text { get; }
    public ExecExpression(string text) { Text = text; }
    public bool Equals(ExecExpression other) => other != null && other.Text == Text;
    public override bool Equals(object obj) => Equals(obj as ExecExpression);
    public override int GetHashCode() => Text?.GetHashCode() ?? 0;
    public override string ToString() => Text;
  }

  public sealed class ExecExpressionToken
  {
    public string Text { get; }
    public ExecExpressionToken(string text) { Text = text; }
    public bool Matches(ExecSlot slot) => slot.Id.Id == Text;
  }

  public sealed class ExecValue
  {
    public object Value { get; }
    public ExecValue(object value) { Value = value; }
  }

  public enum ExecSlotKind { Local, Global }

  public enum ExecSlotAccess { None, NonPublic }

  public class ExecSlotIdentity
  {
    public ExecSlotKind Kind { get; }
    public ExecSlotAccess Access { get; }
    public string TypeIdentifier { get; }
    public string Id { get; }
    public ExecSlotIdentity(ExecSlotKind kind, ExecSlotAccess access, string typeId, string id) { Kind = kind; Access = access; TypeIdentifier = typeId; Id = id; }
    public virtual string GetTypeRepr(bool full) => TypeIdentifier;
  }

  /// <summary>A variable shown by a debugger; it may expand into child slots.</summary>
  public abstract class ExecSlot
  {
    protected readonly Dictionary<ExecExpression, ExecSlot> m_slots = new Dictionary<ExecExpression, ExecSlot>();
    protected readonly object m_value;
    protected bool m_expanded;
    protected bool m_unrolledSeqs;
    public ExecSlotIdentity Id { get; }
    public ExecExpression Expression { get; }
    public string TypeIdentifier { get; }
    public bool CanExpand { get; }
    public bool CanUnroll => m_value is System.Collections.IEnumerable && !(m_value is string);
    protected ExecSlot(ExecSlotIdentity id, ExecExpression expression, string typeRepr, string valueRepr, object value, bool expandable)
    { Id = id; Expression = expression; TypeIdentifier = typeRepr; m_value = value; CanExpand = expandable; }
    public virtual ExecSlot[] Expand(bool unrollSeqs) => m_slots.Values.ToArray();
    protected virtual bool TryEvalElement(ExecExpressionToken token, out ExecSlot slot) { slot = null; return false; }
    protected virtual bool TryEvalMember(ExecExpressionToken token, out ExecSlot slot) { slot = m_slots.Values.FirstOrDefault(token.Matches); return slot != null; }
    public virtual string GetTypeRepr(bool full) => Id.GetTypeRepr(full);
  }

  /// <summary>Which tracer follows which running code, by code id.</summary>
  public sealed class TracerTrackerByCodeId
  {
    readonly Dictionary<Guid, (Code code, IExecTracer tracer)> _tracked = new Dictionary<Guid, (Code, IExecTracer)>();
    public bool IsTrackingAny { get { lock (_tracked) return _tracked.Count > 0; } }
    public void BeginTrack(Code code, IExecTracer tracer) { lock (_tracked) _tracked[code.Id] = (code, tracer); }
    public void EndTrack(Code code) { lock (_tracked) _tracked.Remove(code.Id); }
    public bool TryGetTracer(Guid id, out IExecTracer tracer) { lock (_tracked) { var ok = _tracked.TryGetValue(id, out var t); tracer = t.tracer; return ok; } }
    public bool TryGetCode(Guid id, out Code code) { lock (_tracked) { var ok = _tracked.TryGetValue(id, out var t); code = t.code; return ok; } }
  }
}
