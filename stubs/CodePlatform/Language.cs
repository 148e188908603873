// Stand-in for the scripting platform's language model: languages, runtimes, status and results.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Rhino.Runtime.Code.Diagnostics;
using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Execution;
using Rhino.Runtime.Code.Serialization;

namespace Rhino.Runtime.Code
{
  public class LanguageException : Exception
  {
    public LanguageException(string message) : base(message) { }
    public LanguageException(string message, Exception inner) : base(message, inner) { }
  }

  public class Result
  {
    public static Result Ok { get; } = new Result(true, string.Empty, null);
    public bool Success { get; }
    public bool Failure => !Success;
    public bool Skipped { get; protected set; }
    public string Message { get; }
    public Exception Exception { get; }
    protected Result(bool success, string message, Exception exception) { Success = success; Message = message ?? string.Empty; Exception = exception; }
    public static Result Succeed(string message) => new Result(true, message, null);
    public static Result Skip(string message) => new Result(true, message, null) { Skipped = true };
    public static Result Fail(string message, Exception exception = null) => new Result(false, message, exception);
    public bool TryGetException(out Exception exception) { exception = Exception; return Failure; }
    public override string ToString() => (Success ? "Success" : "Failure") + (Message.Length > 0 ? ": " + Message : string.Empty);
  }

  public sealed class LanguageIdentity
  {
    public string Name { get; }
    public string Taxonomy { get; }
    public Version Version { get; }
    public LanguageIdentity(string name, string taxonomy, Version version) { Name = name; Taxonomy = taxonomy; Version = version; }
    public override string ToString() => $"{Taxonomy}.{Name}@{Version}";
  }

  public sealed class LanguageSpec
  {
    public static LanguageSpec Python3 { get; } = new LanguageSpec("python", 3);
    public string Name { get; }
    public int Major { get; }
    public LanguageSpec(string name, int major) { Name = name; Major = major; }
    public override string ToString() => $"{Name} {Major}";
  }

  /// <summary>Editor support of a language (lint, completion, format).</summary>
  public interface ISupport { }

  public interface ILanguage
  {
    LanguageIdentity Id { get; }
    IRuntime Runtime { get; }
    IEnvirons Environs { get; }
    ISupport Support { get; }
    ProgressStatus<ILanguage> Status { get; }
    Code CreateCode(string text);
  }

  public abstract class Language<TCode> : ILanguage where TCode : Code
  {
    protected readonly ProgressStatus<ILanguage> m_status;
    protected Language() { m_status = new ProgressStatus<ILanguage>(this); }
    public abstract LanguageIdentity Id { get; }
    public abstract IRuntime Runtime { get; }
    public abstract IEnvirons Environs { get; }
    public abstract ISupport Support { get; }
    public ProgressStatus<ILanguage> Status => m_status;

    /// <summary>Creates the language's code type through its (ILanguage, string, bool) constructor.</summary>
    public virtual Code CreateCode(string text)
      => (TCode)Activator.CreateInstance(typeof(TCode), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { this, text, false }, null);

    public abstract LanguageStoredLibrary CreateLibrary(Uri uri);
    public abstract LanguageSourceLibrary CreateLibrary(string name);
    public override string ToString() => Id.ToString();
  }

  /// <summary>A yes/no question put to the user; the host answers it.</summary>
  public sealed class QueryYesNo
  {
    readonly Action<QueryChoiceYesNo> _callback;
    public QueryYesNo(string message, Action<QueryChoiceYesNo> callback) { _callback = callback; }
    public void Answer(bool yes) => _callback(new QueryChoiceYesNo(yes));
  }

  public sealed class QueryChoiceYesNo
  {
    public bool IsYes { get; }
    public QueryChoiceYesNo(bool yes) { IsYes = yes; }
  }

  /// <summary>Initialization status of a language: a pending query and the diagnostics its end gives.</summary>
  public sealed class ProgressStatus<T>
  {
    readonly List<Diagnostic> _diagnostics = new List<Diagnostic>();
    public QueryYesNo Query { get; private set; }
    public IReadOnlyList<Diagnostic> Diagnostics => _diagnostics;
    public bool HasErrors => _diagnostics.Any(d => d.Severity == DiagnosticSeverity.Error);

    public ProgressStatus(T owner) { }

    public void BeginInit(string message) { }
    public void BeginStep(string message, float progress) { }
    public void BeginQuery(QueryYesNo query) { Query = query; }
    public void EndInit() => EndInit(string.Empty, null);
    public void EndInit(string message, Diagnostic diagnostic)
    {
      Query = null;
      if (diagnostic != null) _diagnostics.Add(diagnostic);
    }
  }

  public interface IRuntime
  {
    CultureInfo CurrentCulture { get; set; }
    string AddPackage(RuntimePackage package);
    void Reload();
    void Reset();
    IEnumerable<Assembly> GetGeneratedAssemblies();
  }

  public abstract class Runtime : IRuntime
  {
    public virtual CultureInfo CurrentCulture { get; set; } = CultureInfo.InvariantCulture;
    public abstract string AddPackage(RuntimePackage package);
    public abstract void Reload();
    public abstract void Reset();
    public abstract IEnumerable<Assembly> GetGeneratedAssemblies();
    public virtual IEnumerable<CompileReference> GetReferences(TargetFramework framework) => Enumerable.Empty<CompileReference>();

    public abstract IEnumerable<PackageSpec> GetPackageDependencies(PackageSpec pkgSpec);
    public abstract IEnumerable<string> GetPackageLibraries(PackageSpec pkgSpec, TargetFramework framework, TargetArchitecture architecture);
    public abstract IEnumerable<string> GetPackageFiles(PackageSpec pkgSpec);
    public abstract IEnumerable<string> GetPackageFiles(PackageSpec pkgSpec, string path);
    public abstract PackageSiteState SiteState { get; }
    public abstract bool Contains(PackageSpec pkgSpec);
    public abstract IPackage QueryPackage(PackageSpec pkgSpec);
    public abstract IEnumerable<IPackage> QueryPackages();
    public abstract IEnumerable<IPackage> AddPackages(IEnumerable<PackageSpec> pkgSpecs);
    public abstract IEnumerable<IPackage> AddPackages(IEnumerable<PackageSpec> pkgSpecs, IProgress<ProgressReport> progress);
    public abstract IEnumerable<IPackage> RemovePackages(IEnumerable<PackageSpec> pkgSpecs);
    public abstract IEnumerable<IPackage> RemovePackages(IEnumerable<PackageSpec> pkgSpecs, IProgress<ProgressReport> progress);
  }

  public class RuntimeInfo : ISerializable
  {
    public TargetArchitecture Architecture { get; protected set; } = RhinoCode.TargetArchitecture;
    public virtual void Read(IReader reader) => Architecture = (TargetArchitecture)Enum.Parse(typeof(TargetArchitecture), reader.ReadString("arch"));
    public virtual void Write(IWriter writer) => writer.WriteString("arch", Architecture.ToString());
  }

  public sealed class RuntimePackageInfo : ISerializable
  {
    public string Id { get; private set; }
    public TargetArchitecture Architecture { get; private set; }
    public PackageVersionSpec Version { get; private set; }
    [DataConstructor] RuntimePackageInfo() { }
    public RuntimePackageInfo(string id, TargetArchitecture architecture, PackageVersion version) { Id = id; Architecture = architecture; Version = version; }
    public void Read(IReader reader)
    {
      Id = reader.ReadString("id");
      Architecture = (TargetArchitecture)Enum.Parse(typeof(TargetArchitecture), reader.ReadString("arch"));
      Version = new PackageVersion(reader.ReadString("version"));
    }
    public void Write(IWriter writer)
    {
      writer.WriteString("id", Id);
      writer.WriteString("arch", Architecture.ToString());
      writer.WriteString("version", Version?.ToString());
    }
  }

  /// <summary>Runtime configs file: the runtime info and the installed runtime packages.</summary>
  public abstract class RuntimeConfigs<TInfo, TPackage> : ISerializable
    where TInfo : RuntimeInfo, new() where TPackage : ISerializable
  {
    public TInfo RuntimeInfo { get; protected set; } = new TInfo();
    public ICollection<TPackage> Packages { get; protected set; } = new List<TPackage>();
    public virtual void Read(IReader reader)
    {
      RuntimeInfo = reader.ReadObject<TInfo>("runtime");
      if (reader.TryReadArray("packages", out TPackage[] packages)) Packages = new List<TPackage>(packages);
    }
    public virtual void Write(IWriter writer)
    {
      writer.WriteObject("runtime", RuntimeInfo);
      writer.WriteArray("packages", Packages);
    }
  }

  /// <summary>A zip package another part of the host hands to a runtime.</summary>
  public sealed class RuntimePackage
  {
    public Assembly Assembly { get; }
    public string Id { get; }
    public string ResourceKey { get; }
    public TargetArchitecture Architecture { get; }
    public RuntimePackage(Assembly assembly, string id, string resourceKey, TargetArchitecture architecture = TargetArchitecture.None)
    { Assembly = assembly; Id = id; ResourceKey = resourceKey; Architecture = architecture; }
    public override string ToString() => $"{Id} ({ResourceKey})";
  }

  /// <summary>Language configs: values the host keeps for a language, read with defaults.</summary>
  public class LanguageConfigs
  {
    public static IDictionary<string, object> Values { get; } = new Dictionary<string, object>();
    public T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
  }

  /// <summary>Settings of the language server process.</summary>
  public sealed class LanguageServerConfigs
  {
    public bool Enabled { get; set; } = true;
  }

  public sealed class PythonLanguageConfigs : LanguageConfigs
  {
    public LanguageServerConfigs Server { get; } = new LanguageServerConfigs();
  }
}
