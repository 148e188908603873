/*
 * Compiles Python script text into a cache and runs it in a Python scope, all under the engine
 * GIL. Compile transforms the text and compiles it along with the begin and end trace scripts. It
 * also builds library references and prepares a scope, then stores them through SetCache, which
 * first disposes the previous scope and compiled object. Execute picks either the cached scope or
 * a new one and sets the context globals and the declared inputs and outputs. It runs the compiled
 * code between optional trace scripts, then copies outputs back and disposes a scope it created
 * for this run. Static flags and locks are shared by all instances: the stream fields let only one
 * instance redirect stdout and stderr at a time, and s_scopeLock serializes search path updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IO = System.IO;

using Rhino.Runtime.Code;
using Rhino.Runtime.Code.Serialization;
using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Execution;
using Rhino.Runtime.Code.Diagnostics;
using Rhino.Runtime.Code.Text;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  /// <summary>
  /// Abstract base: subclasses can add work around the main run by overriding BeginRun and EndRun,
  /// which run inside the same GIL block and scope as the script.
  /// </summary>
  public abstract class CPythonCode : Code
  {
    /// <summary>
    /// Cast from the language's runtime in the constructor, so construction throws
    /// InvalidCastException if that runtime is not a CPythonRuntime.
    /// </summary>
    protected readonly CPythonRuntime m_runtime;

    /// <summary>
    /// Null until Compile succeeds or after ExpireCache; replace it only through SetCache so the
    /// old scope and compiled object get disposed.
    /// </summary>
    protected CPythonCodeCache m_cache;

    // Must lock around any access to any scope
    protected static readonly ReaderWriterLockSlim s_scopeLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

    /// <summary>
    /// Module name handed to CreateScope when PrepareScope builds a scope.
    /// </summary>
    protected string m_scopeName = "__main__";

    /// <summary>
    /// Whatever SetStdOut returned in BeginStreams; EndStreams either reinstates it (Previous
    /// policy) or disposes it.
    /// </summary>
    protected object m_stdout_prev;

    protected object m_stderr_prev;

    // Must lock around any access to any stream variables
    protected static readonly object s_iolock = new object();

    /// <summary>
    /// Static, so it is shared by all instances: while one instance has redirected the streams,
    /// BeginStreams on any other instance returns early and leaves that redirect in place.
    /// </summary>
    protected static bool s_hasStreams = false;

    /// <summary>
    /// Set only on the instance whose BeginStreams set s_hasStreams, so EndStreams on every other
    /// instance does nothing.
    /// </summary>
    protected bool m_ownsStreams = false;

    public override bool CanMarsh { get; } = true;

    public override bool CanMarshLists { get; } = true;

    //
    // Python-specific
    //
    protected const string PYTHONNET_KEEP_SCOPE = "python.keepScope"; // bool
    /// <summary>
    /// These option keys are read by Execute and GetExecuteScope; callers must use these exact
    /// strings, and GetContextOptionsDefaults sets all three to false.
    /// </summary>
    protected const string PYTHONNET_PURE_SCOPE = "pythonnet.pureScope"; // bool
    protected const string PYTHONNET_RELOAD_ENGINE = "python.reloadEngine"; // bool

    public CPythonCode(ILanguage lang, string text, bool readOnly) : base(lang)
    {
      m_runtime = (CPythonRuntime)lang.Runtime;
      Text.Set(text);
      Text.IsReadOnly = readOnly;
      Title = $"{DefaultTitle}.py";
    }

    protected override Code.TextContainer CreateTextContainer()
    {
      return new Code.TextContainer(this, new CPythonPackageSpecifier((CPythonEnvirons)Language.Environs));
    }

    public override bool IsCached()
    {
      // With no cache yet, nothing is valid, so the result is false.
      return m_cache?.IsValid(this) ?? false;
    }

    public override bool IsCached(BuildContext context)
    {
      return m_cache?.IsValid(this, context.TargetFramework, context) ?? false;
    }

    /// <summary>
    /// The GIL is taken because clearing the cache disposes Python scope and code objects.
    /// </summary>
    public sealed override void ExpireCache()
    {
      var engine = GetEngine();
      using (engine.GIL())
      {
        SetCache(engine, null);
      }
    }

    public object GetScope()
    {
      return m_cache?.Scope;
    }

    protected override void OnStorageSet(CodeStorageSetEventArgs args)
    {
      base.OnStorageSet(args);

      // New storage makes the compiled code stale, so the cache is dropped and the next build
      // recompiles.
      ExpireCache();
    }

    /// <summary>
    /// Disposes the old scope and compiled object before storing the new cache; passing null just
    /// clears it.
    /// </summary>
    private void SetCache(CPythonEngine engine, CPythonCodeCache cache)
    {
      if (m_cache != null)
      {
        engine.DisposeScope(m_cache.Scope);
        engine.DisposeCode(m_cache.CachedObject);
      }

      m_cache = cache;
    }

    protected override void BeginStreams(RunContext context)
    {
      lock (s_iolock)
      {
        // A redirect already made by another run stays in place, and this instance stays a
        // non-owner.
        if (s_hasStreams) return;

        var engine = this.GetEngine();
        using (engine.GIL())
        {
          if (context.HasOutputStream)
          {
            m_stdout_prev = engine.SetStdOut(CPythonStream.CreateOutput(context.OutputStream));
          }

          if (context.HasErrorStream)
          {
            m_stderr_prev = engine.SetStdErr(CPythonStream.CreateError(context.ErrorStream));
          }
        }

        // If the context has neither stream, nothing was redirected, so the flag stays false and
        // EndStreams on this instance skips all work.
        s_hasStreams = context.HasOutputStream || context.HasErrorStream;
        m_ownsStreams = s_hasStreams;
      }
    }

    protected override void EndStreams(RunContext context)
    {
      lock (s_iolock)
      {
        // Only the code that redirected the streams puts them back.
        if (!m_ownsStreams) return;

        var engine = this.GetEngine();
        using (engine.GIL())
        {
          // Platform disposes the saved wrappers and installs fresh platform streams; Previous
          // reinstates the saved objects without disposing them; Reset and any other value dispose
          // them and let the engine reset its stream.
          switch (context.ResetStreamsPolicy)
          {
            case ResetStreamPolicy.Platform:
              if (context.HasOutputStream)
              {
                DisposeStream(m_stdout_prev);
                m_stdout_prev = null;
                engine.SetStdOut(CPythonStream.CreateOutput(PlatformStream.CreateOutput()));
              }

              if (context.HasErrorStream)
              {
                DisposeStream(m_stderr_prev);
                m_stderr_prev = null;
                engine.SetStdErr(CPythonStream.CreateError(PlatformStream.CreateError()));
              }

              break;

            case ResetStreamPolicy.Previous:
              if (context.HasOutputStream)
              {
                engine.SetStdOut(m_stdout_prev);
              }

              if (context.HasErrorStream)
              {
                engine.SetStdErr(m_stderr_prev);
              }

              break;

            case ResetStreamPolicy.Reset:
            default:
              if (context.HasOutputStream)
              {
                DisposeStream(m_stdout_prev);
                m_stdout_prev = null;
                engine.ResetStdOut();
              }

              if (context.HasErrorStream)
              {
                DisposeStream(m_stderr_prev);
                m_stderr_prev = null;
                engine.ResetStdErr();
              }

              break;
          }
        }

        s_hasStreams = false;
        m_ownsStreams = false;
      }
    }

    /// <summary>
    /// Disposes a stream only when the managed object behind the Python value is a CPythonStream;
    /// any other value is left alone.
    /// </summary>
    protected void DisposeStream(object stream)
    {
      var engine = this.GetEngine();
      var managedObject = engine.GetManagedObject(stream);
      (managedObject as CPythonStream)?.Dispose();
    }

    protected override void BeginTrace(IExecTracer tracer)
    {
      // Registers this code with the runtime tracer's tracker; EndTrace removes it again.
      m_runtime.Tracer.Tracker.BeginTrack(this, tracer);
    }

    protected override void EndTrace()
    {
      m_runtime.Tracer.Tracker.EndTrack(this);
    }

    public override ReadOnlyContextOptions GetContextOptionsDefaults()
    {
      return new ReadOnlyContextOptions(new Dictionary<string, object>()
      {
        { PYTHONNET_PURE_SCOPE, false },
        { PYTHONNET_RELOAD_ENGINE, false },
        { PYTHONNET_KEEP_SCOPE, false }
      });
    }

    protected override void Compile(BuildContext context)
    {
      try
      {
        // The transformed text is what gets compiled; the code's absolute Uri is passed as the
        // file name, and the trace scripts get an empty one.
        var code = TransformText(context);
        var engine = GetEngine();
        using (engine.GIL())
        {
          var compiledCode = engine.CompileCode(code, this.Uri.AbsoluteUri);
          var beginTraceCode = engine.CompileCode(m_runtime.BEGIN_TRACE_SCRIPT, string.Empty);
          var endTraceCode = engine.CompileCode(m_runtime.END_TRACE_SCRIPT, string.Empty);
          var libBuildContext = new LibraryBuildContext(context) { BuildPath = Libraries.BuildPath };
          var libraryRefereneces = Libraries.Build(libBuildContext).ToArray();
          // ScriptBefore is empty and ScriptAfter resets the injected globals; the scope is also
          // prepared at this point, so a kept scope already holds the references and the print
          // wrapper.
          SetCache(engine, new CPythonCodeCache(this, compiledCode, context, string.Empty, GetScriptAfter(), beginTraceCode, endTraceCode, PrepareScope(context), libraryRefereneces));
        }
      }
      catch (Exception e)
      {
        // Any failure, including a failure in library building or scope preparation, becomes a
        // CompileException with diagnostic CPYC01.
        throw ParseException(context, e);
      }
    }

    protected override Task ExecuteAsync(RunContext context)
    {
      // The work runs on a thread-pool thread, and Execute takes the GIL itself.
      return Task.Run(() => Execute(context));
    }

    protected override void Execute(RunContext context)
    {
      if (!m_runtime.IsReady)
      {
        throw new ExecuteException("Runtime is not configured");
      }

      var cpyEnviron = this.Environ as CPythonEnviron;
      cpyEnviron?.ThrowIfCorrupt();

      // Any build kind above None turns on tracing; the tracer globals are set in the scope.
      var trace = context.BuildKind > BuildKind.None;
      // Inputs are marshalled only when the convert policy has the Python or CustomPython flag;
      // marshOut makes the same check for outputs.
      var marshIn = context.Inputs.ConvertPolicy.HasFlag(ConvertPolicy.Python) || context.Inputs.ConvertPolicy.HasFlag(ConvertPolicy.CustomPython);
      var marshOut = context.Outputs.ConvertPolicy.HasFlag(ConvertPolicy.Python) || context.Outputs.ConvertPolicy.HasFlag(ConvertPolicy.CustomPython);
      var pureScope = context.Options.Get<bool>(PYTHONNET_PURE_SCOPE);

      var engine = this.GetEngine();
      using (engine.GIL())
      {
        // Inside a run group, BeginRunGroup updates search paths for groups without context. This
        // call runs before the scope is chosen so any sys.path entries come first.
        if (!m_inRunGroup)
        {
          // By default, script code (main root document code) runs at the module global scope. We need
          // to update sys.path so that we can properly import relative modules/packages
          // Update all relevant search paths before scope context switch, in case it results in
          // insertion of an entry at sys.path[0] and we need to remove it when the scope is destroyed.
          UpdateSearchPaths();
        }

        // dispose is true only for a scope created for this run; a kept cached scope must outlive
        // it.
        var scope = GetExecuteScope(context, out var dispose);
        // __this__ is set before the script runs because the print wrapper in the prepared scope
        // reads it.
        SetContext(engine, scope);

        if (trace)
        {
          // Set tracer variables
          engine.ScopeSet(scope, "__pynet_tracer__", m_runtime.Tracer);
          engine.ScopeSet(scope, "__transformers__", Text.Transformers);
        }

        // Declare Input and Output variables
        foreach (var param in Inputs)
        {
          // Parameters that are not auto-declared are never written to the scope; missing inputs
          // are set to None.
          if (param.AutoDeclare)
          {
            if (context.Inputs.TryGet(param, out var var))
            {
              if (marshIn)
              {
                engine.ScopeSet(scope, param.Name, engine.MarshInput(var));
              }
              else
              {
                engine.ScopeSet(scope, param.Name, var);
              }
            }
            else
            {
              engine.ScopeSet(scope, param.Name, null); // value from build context, or code itself.
            }
          }
        }

        // Parameters listed as both input and output are skipped here so the input value set above
        // is not overwritten.
        foreach (var param in Outputs.Except(Inputs))
        {
          if (param.AutoDeclare)
          {
            if (context.Outputs.TryGet(param, out var var))
            {
              engine.ScopeSet(scope, param.Name, var);
            }
            else
            {
              engine.ScopeSet(scope, param.Name, null); // value from build context, or code itself.
            }
          }
        }

        // Execute
        var nativeTrace = trace && !pureScope;
        // Native tracing is skipped in pure-scope mode. Pure scope also drops ScriptBefore and
        // ScriptAfter, so the injected globals are not reset after the run.
        try
        {
          if (nativeTrace)
          {
            engine.RunScope(scope, m_cache.BeginTraceCode, GetAbsoluteStoragePath());
            m_runtime.SetTracing(engine, scope, true);
          }

          BeginRun(context, scope);
          // Begin and end trace scripts wrap BeginRun, the script and EndRun; if the script
          // throws, EndRun is skipped.
          engine.RunScope(scope, m_cache.CachedObject, GetAbsoluteStoragePath(), pureScope ? string.Empty : m_cache.ScriptBefore, pureScope ? string.Empty : m_cache.ScriptAfter);
          EndRun(context, scope);
        }
        finally
        {
          // The finally block turns tracing off and runs the end trace script even when the script
          // throws; the exception then propagates, and no outputs are read.
          if (nativeTrace)
          {
            m_runtime.SetTracing(engine, scope, false);
            engine.RunScope(scope, m_cache.EndTraceCode, GetAbsoluteStoragePath());
          }
        }

        // Retreive Output variables
        foreach (var param in Outputs)
        {
          // An auto-declared output missing from the scope leaves the context's output unchanged,
          // with no error.
          if (param.AutoDeclare)
          {
            if (engine.ScopeTryGet(scope, param.Name, out var var))
            {
              if (marshOut)
              {
                // Outputs are stored with shouldCopy set to true whether marshalled or not.
                context.Outputs.Set(param.Name, engine.MarshOutput(var), shouldCopy: true);
              }
              else
              {
                context.Outputs.Set(param.Name, var, shouldCopy: true);
              }
            }
          }
        }

        // Clean up
        if (dispose)
          engine.DisposeScope(scope);
      }
    }

    /// <summary>
    /// Known exceptions come first, then compile errors. Anything else is normalized by the engine;
    /// if its text parses as a Python trace, the result keeps the short message plus that trace,
    /// otherwise it keeps the full text.
    /// </summary>
    protected override ExecuteException ParseException(RunContext context, Exception exception)
    {
      if (TryParseKnownException(context, exception, out var result))
        return result;

      if (exception is CompileException compileException)
        return compileException.ToPythonExecuteException();

      exception = this.GetEngine().ParseException(exception);
      string error_message = exception.ToString();
      if (ExecuteTrace.TryParsePythonTrace(this, context.BuildKind, error_message, out var trace))
        return new ExecuteException(exception.Message, trace, exception);

      return new ExecuteException(error_message, exception);
    }

    private CompileException ParseException(BuildContext context, Exception exception)
    {
      if (this.GetEngine().TryGetExceptionReference(exception, out var path, out var line))
      {
        // The engine reports a line in the transformed text; the transformers map it back to a
        // position in the user's text for this build kind.
        var position = Text.Transformers.ConvertPosition(context.BuildKind, new TextPosition(line));
        return new CompileException(new Diagnostic("CPYC01", DiagnosticSeverity.Error, exception.Message, new CodeReference(Uri, position)));
      }

      return new CompileException(new Diagnostic("CPYC01", DiagnosticSeverity.Error, exception.Message));
    }

    /// <summary>
    /// Reloading the engine always yields a fresh scope, even with keepScope set. For example,
    /// reload=false, keepScope=true and a compiled cache return the cached scope with
    /// dispose=false. Without a cache, or with keepScope=false, a new scope is built, and the
    /// caller disposes it.
    /// </summary>
    private object GetExecuteScope(RunContext context, out bool dispose)
    {
      bool reuse = true;

      if (context.Options.Get<bool>(PYTHONNET_RELOAD_ENGINE))
      {
        m_runtime.Reload();
        reuse = false;
      }

      if (reuse && context.Options.Get<bool>(PYTHONNET_KEEP_SCOPE) && m_cache != null)
      {
        dispose = false;
        return m_cache.Scope;
      }

      dispose = true;
      return PrepareScope(context);
    }

    /// <summary>
    /// The direction maps crosswise: Input calls MarshOutput, while Output and any other value call
    /// MarshInput, each under the GIL.
    /// </summary>
    public override object Marsh(ConvertDirection direction, object data)
    {
      var engine = this.GetEngine();

      switch (direction)
      {
        case ConvertDirection.Input:
          using (engine.GIL())
          {
            return engine.MarshOutput(data); // <-- In
          }

        case ConvertDirection.Output:
        default:

          using (engine.GIL())
          {
            return engine.MarshInput(data); // <-- Out
          }
      }
    }

    public override IParamValueMarshaller CreateListMarshaller()
    {
      // The list marshaller is bound to whichever engine GetEngine returns at creation time.
      return new CPythonListMarsh(this.GetEngine());
    }

    public override IParamValueMarshaller CreateListMarshaller(IParamValueConverter itemConverter)
    {
      return new CPythonListMarsh(this.GetEngine(), itemConverter);
    }

    /// <summary>
    /// Does nothing unless this code is in a tracing run group and a cached scope exists.
    /// </summary>
    public void SetTracing(bool enabled)
    {
      if (!m_inRunGroup) return;
      if (!m_runGroup.IsTracing) return;

      var scope = m_cache?.Scope;
      if (scope == null) return;

      var engine = this.GetEngine();
      using (engine.GIL())
      {
        m_runtime.SetTracing(engine, scope, enabled);
      }
    }

    /// <summary>
    /// With context, the cached scope is used for the whole group, so m_cache must be set. Context
    /// globals are set once, and when tracing, the begin trace script runs once for the group
    /// instead of once per run. Without context, only the search paths are updated.
    /// </summary>
    protected override void BeginRunGroup(RunGroup runGroup)
    {
      base.BeginRunGroup(runGroup);

      if (runGroup.HasContext)
      {
        var scope = m_cache.Scope;
        if (scope != null)
        {
          // Names the same object as scope; nothing is copied.
          var loopScope = scope;

          if (runGroup.IsTracing)
          {
            var scriptPath = GetAbsoluteStoragePath();

            var engine = this.GetEngine();
            using (engine.GIL())
            {
              SetContext(engine, loopScope);

              engine.ScopeSet(scope, "__pynet_tracer__", m_runtime.Tracer);
              engine.ScopeSet(scope, "__transformers__", Text.Transformers);

              engine.RunScope(scope, m_cache.BeginTraceCode, scriptPath);
              m_runtime.SetTracing(engine, scope, true);
            }
          }
          else
          {
            var engine = this.GetEngine();
            using (engine.GIL())
            {
              SetContext(engine, loopScope);
            }
          }
        }
      }
      else
      {
        var engine = this.GetEngine();
        using (engine.GIL())
        {
          UpdateSearchPaths();
        }
      }
    }

    protected override void EndRunGroup(RunGroup runGroup)
    {
      // Mirrors BeginRunGroup: tracing is switched off and the end trace script runs on the cached
      // scope before the base cleanup.
      if (runGroup.HasContext)
      {
        var scope = m_cache.Scope;
        if (scope != null)
        {
          if (runGroup.IsTracing)
          {
            var scriptPath = GetAbsoluteStoragePath();
            var engine = this.GetEngine();
            using (engine.GIL())
            {
              m_runtime.SetTracing(engine, scope, false);
              engine.RunScope(scope, m_cache.EndTraceCode, scriptPath);
            }
          }
        }
      }

      base.EndRunGroup(runGroup);
    }

    protected virtual void BeginRun(RunContext context, object scope)
    {
    }

    protected virtual void EndRun(RunContext context, object scope)
    {
    }

    /// <summary>
    /// Does not take the GIL itself; calls from BeginRun or EndRun already run inside the GIL held
    /// by Execute.
    /// </summary>
    protected void RunInScope(object scope, string script)
    {
      this.GetEngine().RunScope(scope, script);
    }

    private void SetContext(CPythonEngine engine, object scope)
    {
      engine.ScopeSet(scope, "__id__", Id);
      engine.ScopeSet(scope, "__this__", This);
    }

    public CPythonEngine GetEngine()
    {
      // A virtual environ's engine wins; if the environ is not virtual or returns null, the
      // runtime's engine is used.
      return (Environ as CPythonEnvironVirtual)?.GetEngine() ?? m_runtime.GetEngine();
    }

    /// <summary>
    /// Builds one Python prelude and runs it in a new scope. It imports helper modules under
    /// __pynet_ aliases and adds CLR references for SDK libraries, platform, package and loadable
    /// code references. It reloads stale library modules and wraps print.
    /// </summary>
    private object PrepareScope(BuildContext context)
    {
      var scopePrep = new StringBuilder(); ;

      scopePrep.AppendLine
      (@"
import sys as __pynet_sys__
import importlib as __pynet_importlib__
import pathlib as __pynet_pathlib__
import locale as __pynet_locale__

import clr as __pynet_clr__
__pynet_clr__.AddReference('System')
__pynet_clr__.AddReference('Rhino.Runtime.Code')
__pynet_clr__.AddReference('Rhino.Runtime.Code.Languages.PythonNet')
");

      // The name is inserted between single quotes without escaping.
      void AddClrReference(string n) => scopePrep.AppendLine(@"__pynet_clr__.AddReference('" + n + "')");

      // Load sdk references
      var sdk_references = this.m_runtime.GetReferences(context.TargetFramework).Where(r => r.IsLibrary);
      foreach (var reference in sdk_references)
      {
        AddClrReference(reference.Name);
      }

      // Load platform references
      var plt_references = RhinoCode.Platforms.GetReferences(context.TargetFramework);
      foreach (var reference in plt_references)
      {
        AddClrReference(reference.Name);
      }

      // Load package references
      if (this.QueryPackages(context).TryGetReferences(context.TargetFramework, out var pkg_references))
      {
        foreach (var reference in pkg_references)
        {
          AddClrReference(reference.Name);
        }
      }

      // Load code references
      var code_references = this.References.GetReferences(context.TargetFramework);
      foreach (var reference in code_references)
      {
        // Only code references that load get a CLR reference; the others are silently skipped.
        if (reference.TryLoad())
          AddClrReference(reference.Name);
      }

      // Reload libraries
      scopePrep.AppendLine
(@"
__pynet_libpaths__ = [
");
      var libPathRefs = this.References.GetPathReferences();
      foreach (var reference in libPathRefs)
      {
        scopePrep.Append("  __pynet_pathlib__.Path('");
        // Escapes the directory for a Python single-quoted literal: a path reference in C:\libs
        // gives the entry '  __pynet_pathlib__.Path('C:\\libs'),'.
        scopePrep.Append(IO.Path.GetDirectoryName(reference.Path).Replace("\\", "\\\\").Replace("'", "\\'"));
        scopePrep.AppendLine("'),");
      }
      // The module list is copied with list() because reload can change sys.modules. Every loaded
      // module whose spec origin lies under a library directory is reloaded, so edited library
      // files take effect in the new scope.
      scopePrep.AppendLine
(@"
]

for __pynet_module__ in list(__pynet_sys__.modules.values()):
  __pynet_module_reloaded__ = False
  if getattr(__pynet_module__, '__spec__', None) and __pynet_module__.__spec__.origin:
    __pynet_modulepath__ = __pynet_pathlib__.Path(__pynet_module__.__spec__.origin)
    for __pynet_libpath__ in __pynet_libpaths__:
      if __pynet_modulepath__.is_relative_to(__pynet_libpath__):
        __pynet_importlib__.reload(__pynet_module__)
        __pynet_module_reloaded__ = True

del(__pynet_libpaths__)
");

      // Wrap print, to support Output Delegates if they are defined
      scopePrep.AppendLine
(@"
def __pynet_context_print__(*objects, sep=' ', end='\n', file=None, flush=False):
  # __this__ is None once the script has finished (e.g. print from a dialog handler)
  __res__, __ctx__ = __this__.TryGetContext() if __this__ is not None else (False, None)
  if not file and __res__ and __ctx__.ExclusiveStreams:
    __ctx__.TryWrite(sep.join(str(o) for o in objects) + end)
  else:
    __print__(*objects, sep=sep, end=end, file=file or __pynet_sys__.stdout, flush=flush)
__print__, print = print, __pynet_context_print__
");

      // Create a scope
      var engine = this.GetEngine();
      var scope = engine.CreateScope(m_scopeName, GetAbsoluteStoragePath());
      // After this runs, print goes to the context's TryWrite when no file is given and the
      // context has ExclusiveStreams. Otherwise, or once __this__ is None, it falls back to the
      // original print on sys.stdout.
      engine.RunScope(scope, scopePrep.ToString());

      // Return the scope
      return scope;
    }

    /// <summary>
    /// Runs after each script and sets the injected globals to None, which also makes the print
    /// wrapper fall back to plain print.
    /// </summary>
    private static string GetScriptAfter()
    {
      var scriptAfter = new StringBuilder();
      scriptAfter.AppendLine
      (@"
__pynet_tracer__ = None
__id__ = None
__this__ = None
__transformers__ = None
");

      return scriptAfter.ToString();
    }

    /// <summary>
    /// Order sets priority: script folder, exec-spec paths, environ paths, path-reference folders
    /// and non-library reference folders, then environs and runtime paths. Distinct keeps the first
    /// occurrence of each duplicate.
    /// </summary>
    private void UpdateSearchPaths()
    {
      // The write lock is static, so concurrent updates from any instance are serialized.
      s_scopeLock.EnterWriteLock();

      try
      {
        var searchPaths = new List<string>();

        if (HasStorage && Uri.IsFile)
        {
          searchPaths.Add(IO.Path.GetDirectoryName(Uri.LocalPath));
        }

        // After a compile, the specs stored with the cache are used; before one, they are parsed
        // from the current text.
        var specs = this.m_cache?.ExecSpecs ?? this.Text.GetExecSpecs();
        if (specs.TryGetSearchPaths(out var additionalPaths))
        {
          searchPaths.AddRange(additionalPaths);
        }

        if (this.Environ is CPythonEnviron environ)
        {
          searchPaths.AddRange(environ.GetSearchPaths());
        }

        var pathReferences = this.References.GetPathReferences();
        foreach (var r in pathReferences)
        {
          searchPaths.Add(IO.Path.GetDirectoryName(r.Path));
        }

        var libs = m_cache?.LibraryReferences ?? Array.Empty<CompileReference>();
        foreach (var l in libs)
        {
          // Library references are loaded into the process instead of being added as folders.
          if (l.IsLibrary)
          {
            l.TryLoad();
            continue;
          }

          searchPaths.Add(IO.Path.GetDirectoryName(l.Path));
        }

        searchPaths.AddRange(m_runtime.Environs.SearchPaths);
        searchPaths.AddRange(m_runtime.SearchPaths);

        GetEngine().SetSearchPaths(searchPaths.Distinct());
      }
      finally
      {
        // Checked so the finally block releases only a lock this thread holds.
        if (s_scopeLock.IsWriteLockHeld)
          s_scopeLock.ExitWriteLock();
      }
    }
  }
}
