// Stand-in for the scripting platform's code model: a script's text, params, storage and its run pipeline.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Rhino.Runtime.Code.Diagnostics;
using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Execution;
using Rhino.Runtime.Code.Registry;
using Rhino.Runtime.Code.Text;

namespace Rhino.Runtime.Code
{
  public interface ICode
  {
    Guid Id { get; }
    Code.TextContainer Text { get; }
    ILanguage Language { get; }
  }

  public sealed class CodeParam : IEquatable<CodeParam>
  {
    public string Name { get; }
    public bool AutoDeclare { get; set; } = true;
    public CodeParam(string name) { Name = name; }
    public bool Equals(CodeParam other) => other != null && other.Name == Name;
    public override bool Equals(object obj) => Equals(obj as CodeParam);
    public override int GetHashCode() => Name.GetHashCode();
    public override string ToString() => Name;
  }

  public sealed class CodeParams : IEnumerable<CodeParam>
  {
    readonly List<CodeParam> _params = new List<CodeParam>();
    public IEnumerable<string> Names => _params.Select(p => p.Name);
    public CodeParam Add(string name) { var p = new CodeParam(name); _params.Add(p); return p; }
    public IEnumerator<CodeParam> GetEnumerator() => _params.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  /// <summary>Assemblies and folders a code references.</summary>
  public sealed class CodeReferences
  {
    readonly List<CompileReference> _refs = new List<CompileReference>();
    public void Add(CompileReference reference) => _refs.Add(reference);
    public IEnumerable<CompileReference> GetReferences(TargetFramework framework) => _refs.Where(r => r.IsLibrary).ToArray();
    public IEnumerable<CompileReference> GetPathReferences() => _refs.Where(r => !r.IsLibrary).ToArray();
  }

  /// <summary>Script libraries a code uses; building them yields their references.</summary>
  public sealed class CodeLibraries
  {
    public string BuildPath { get; set; } = string.Empty;
    public IEnumerable<CompileReference> Build(LibraryBuildContext context) => Enumerable.Empty<CompileReference>();
  }

  public class CodeStorage
  {
    public Uri Uri { get; }
    public CodeStorage(Uri uri) { Uri = uri; }
  }

  public sealed class CodeStorageSetEventArgs : EventArgs
  {
    public CodeStorage Storage { get; }
    public CodeStorageSetEventArgs(CodeStorage storage) { Storage = storage; }
  }

  /// <summary>
  /// A script. The platform's run pipeline (TryRun/Run) builds it when its cache is not valid,
  /// redirects streams, traces when asked, executes it and turns errors into ExecuteException.
  /// </summary>
  public abstract class Code : ICode
  {
    /// <summary>The text of a code, its transformers and the package specifier that reads it.</summary>
    public class TextContainer
    {
      readonly Code _code;
      string _text = string.Empty;
      public PackageSpecifierByText Specifier { get; }
      public bool IsReadOnly { get; set; }
      public TransformerStack Transformers { get; } = new TransformerStack();
      public TextContainer(Code code, PackageSpecifierByText specifier) { _code = code; Specifier = specifier; }
      public void Set(string text) { _text = text ?? string.Empty; }
      public ExecSpecifierResult GetExecSpecs() => ExecSpecifierResult.NotSpecified;
      public PackageSpecifierResult GetPackageSpecs() => Specifier?.Specify(_code);
      public override string ToString() => _text;
      public static implicit operator string(TextContainer text) => text?._text;
    }

    static int s_counter;
    TextContainer _text;
    CodeStorage _storage;
    CodeStorage _stage;
    RunContext _current;
    protected bool m_inRunGroup;
    protected RunGroup m_runGroup;

    protected Code(ILanguage language)
    {
      Language = language;
      Id = Guid.NewGuid();
      DefaultTitle = "script" + System.Threading.Interlocked.Increment(ref s_counter);
    }

    public Guid Id { get; }
    public ILanguage Language { get; }
    public TextContainer Text => _text ?? (_text = CreateTextContainer());
    public string Title { get; set; }
    public string DefaultTitle { get; }
    public CodeParams Inputs { get; } = new CodeParams();
    public CodeParams Outputs { get; } = new CodeParams();
    public CodeReferences References { get; } = new CodeReferences();
    public CodeLibraries Libraries { get; } = new CodeLibraries();
    public object Environ { get; set; }
    public ExecContextTracker ContextTracker { get; } = new ExecContextTracker();
    /// <summary>The object scripts see as __this__.</summary>
    public Code This => this;

    public bool HasStorage => _storage != null;
    public Uri Uri => (_storage ?? StageStorage).Uri;
    public CodeStorage StageStorage => _stage ?? (_stage = new CodeStorage(new Uri(Path.Combine(RhinoCode.Stage.Directory ?? Path.GetTempPath(), Id.ToString("N"), Title ?? DefaultTitle))));
    public string StageText { get; private set; }

    public virtual bool CanMarsh { get; } = false;
    public virtual bool CanMarshLists { get; } = false;

    protected virtual TextContainer CreateTextContainer() => new TextContainer(this, null);

    protected virtual void OnStorageSet(CodeStorageSetEventArgs args) { }

    public string GetAbsoluteStoragePath() => Uri.IsFile ? Uri.LocalPath : Uri.ToString();

    /// <summary>Writes the current text to the stage file.</summary>
    public void Stage()
    {
      var path = StageStorage.Uri.LocalPath;
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      StageText = Text;
      File.WriteAllText(path, StageText);
    }

    /// <summary>Reads the stage file back into the text.</summary>
    public void UnStage()
    {
      StageText = File.ReadAllText(StageStorage.Uri.LocalPath);
      Text.Set(StageText);
    }

    public PackageSpecifierResult QueryPackages(BuildContext context) => Text.GetPackageSpecs();

    public virtual bool IsCached() => false;
    public virtual bool IsCached(BuildContext context) => false;
    public virtual void ExpireCache() { }

    public virtual ReadOnlyContextOptions GetContextOptionsDefaults() => new ReadOnlyContextOptions(new Dictionary<string, object>());

    protected virtual string TransformText(BuildContext context) => Text;

    public void Build(BuildContext context) => Compile(context);

    protected abstract void Compile(BuildContext context);
    protected abstract void Execute(RunContext context);
    protected virtual Task ExecuteAsync(RunContext context) => Task.Run(() => Execute(context));
    protected virtual void BeginStreams(RunContext context) { }
    protected virtual void EndStreams(RunContext context) { }
    protected virtual void BeginTrace(IExecTracer tracer) { }
    protected virtual void EndTrace() { }
    protected virtual void BeginRunGroup(RunGroup runGroup) { m_inRunGroup = true; m_runGroup = runGroup; }
    protected virtual void EndRunGroup(RunGroup runGroup) { m_inRunGroup = false; m_runGroup = null; }
    protected virtual ExecuteException ParseException(RunContext context, Exception exception) => new ExecuteException(exception.Message, exception);

    protected bool TryParseKnownException(RunContext context, Exception exception, out ExecuteException result)
    {
      result = exception as ExecuteException;
      return result != null;
    }

    public virtual object Marsh(ConvertDirection direction, object data) => data;
    public virtual IParamValueMarshaller CreateListMarshaller() => null;
    public virtual IParamValueMarshaller CreateListMarshaller(IParamValueConverter itemConverter) => null;

    /// <summary>The run context of the run in progress, for scripts (print) and callbacks.</summary>
    public bool TryGetContext(out RunContext context) { context = _current; return context != null; }

    /// <summary>Runs the code; returns false when it failed (the error is kept on the context).</summary>
    public bool TryRun(RunContext context)
    {
      try { Run(context); return true; }
      catch (Exception e) { context.Error = e; RhinoCode.Logger.Error($"Error running {Title} | {e.Message}"); return false; }
    }

    public void Run(RunContext context)
    {
      context.Options.SetDefaults(GetContextOptionsDefaults());
      if (!IsCached(context))
        Compile(context);
      _current = context;
      try
      {
        BeginStreams(context);
        if (context.Tracer != null) BeginTrace(context.Tracer);
        try { Execute(context); }
        catch (Exception e) { throw ParseException(context, e); }
        finally
        {
          if (context.Tracer != null) EndTrace();
          EndStreams(context);
        }
      }
      finally { _current = null; }
    }

    /// <summary>Runs the code several times with one set-up (a loop, a debug session).</summary>
    public void RunGroup(RunGroup group, IEnumerable<RunContext> contexts)
    {
      BeginRunGroup(group);
      try { foreach (var c in contexts) Run(c); }
      finally { EndRunGroup(group); }
    }
  }

  /// <summary>Text-wide extensions the platform offers to languages.</summary>
  public static class CodeExtensions
  {
    public static ExecuteException ToPythonExecuteException(this CompileException exception)
      => new ExecuteException(exception.Message, exception);

    public static bool TryGetSearchPaths(this ExecSpecifierResult specs, out IEnumerable<string> paths)
    {
      paths = specs?.SearchPaths ?? Enumerable.Empty<string>();
      return paths.Any();
    }

    public static bool TryGetReferences(this PackageSpecifierResult result, TargetFramework framework, out IEnumerable<CompileReference> references)
    {
      references = Enumerable.Empty<CompileReference>();
      return false;
    }
  }
}
