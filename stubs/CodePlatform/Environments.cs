// Stand-in for the scripting platform's package environments: specs, versions, packages, environs and connections.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Rhino.Runtime.Code.Serialization;

namespace Rhino.Runtime.Code.Environments
{
  public enum VersionCompareRule { NoRule, Exact, Greater, GreaterOrEqual, Less, LessOrEqual }

  public enum PackageAvailability { Available, Installed, Upgradable }

  public enum PackageSiteState { Ok, Corrupt, Garbage, Extraneous }

  public sealed class ProgressReport
  {
    public ProgressReport(float progress, string message, bool isError) { }
  }

  public class EnvironException : Exception
  {
    public EnvironException(string message) : base(message) { }
  }

  public sealed class CorruptEnvironException : EnvironException
  {
    public IEnviron Environ { get; }
    public CorruptEnvironException(IEnviron environ, string message) : base(message) { Environ = environ; }
  }

  /// <summary>A version, or "any" (*). Compared by its dotted numbers.</summary>
  public class PackageVersionSpec : IComparable<PackageVersionSpec>, IEquatable<PackageVersionSpec>
  {
    public static PackageVersionSpec Any { get; } = new PackageVersionSpec("*");
    protected string m_spec;
    public PackageVersionSpec() { m_spec = "*"; }
    public PackageVersionSpec(string spec) { m_spec = spec; }
    public bool IsAny => m_spec == "*";
    public virtual string ToVersionString() => m_spec;
    public override string ToString() => ToVersionString();

    static int[] Numbers(PackageVersionSpec v) => Regex.Matches(v?.ToVersionString() ?? string.Empty, @"\d+").Cast<Match>().Select(m => int.Parse(m.Value)).ToArray();

    public virtual int CompareTo(PackageVersionSpec other)
    {
      var a = Numbers(this); var b = Numbers(other);
      for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
      {
        var x = i < a.Length ? a[i] : 0; var y = i < b.Length ? b[i] : 0;
        if (x != y) return x.CompareTo(y);
      }
      return 0;
    }
    public bool Equals(PackageVersionSpec other) => other is object && string.Equals(ToVersionString(), other.ToVersionString(), StringComparison.OrdinalIgnoreCase);
    public override bool Equals(object obj) => Equals(obj as PackageVersionSpec);
    public override int GetHashCode() => ToVersionString().ToLowerInvariant().GetHashCode();
    public static bool operator ==(PackageVersionSpec a, PackageVersionSpec b) => a is null ? b is null : a.Equals(b);
    public static bool operator !=(PackageVersionSpec a, PackageVersionSpec b) => !(a == b);
    public static bool operator >(PackageVersionSpec a, PackageVersionSpec b) => a.CompareTo(b) > 0;
    public static bool operator <(PackageVersionSpec a, PackageVersionSpec b) => a.CompareTo(b) < 0;
  }

  public class PackageVersion : PackageVersionSpec, ISerializable
  {
    public int Major { get; protected set; }
    public int Minor { get; protected set; }
    public int Patch { get; protected set; }
    public int Build { get; protected set; }
    [DataConstructor] public PackageVersion() { }
    public PackageVersion(string version) : base(version)
    {
      var n = Regex.Matches(version ?? string.Empty, @"\d+").Cast<Match>().Select(m => int.Parse(m.Value)).ToArray();
      Major = n.Length > 0 ? n[0] : 0; Minor = n.Length > 1 ? n[1] : 0; Patch = n.Length > 2 ? n[2] : 0; Build = n.Length > 3 ? n[3] : 0;
    }
    public PackageVersion(Version version) : this(version.ToString()) { }
    protected void ValidateVersion()
    {
      if (string.IsNullOrWhiteSpace(m_spec)) throw new ArgumentException("Empty version");
    }
    public virtual void Read(IReader reader)
    {
      using (var pr = reader.ToPrimitive<string>())
        if (pr.TryRead(out var spec)) m_spec = spec;
    }
    public virtual void Write(IWriter writer) => writer.WritePrimitive(ToVersionString());
  }

  public interface IPackageInfo
  {
    string Id { get; }
    PackageVersion Version { get; }
    string Description { get; }
  }

  public interface IPackage : IPackageInfo { }

  public abstract class PackageInfo : IPackageInfo
  {
    public virtual string Id { get; protected set; }
    public virtual PackageVersion Version { get; protected set; }
    public virtual TargetArchitecture Architecture { get; protected set; }
    public virtual PackageAvailability Availability { get; protected set; }
    public virtual string Title { get; protected set; }
    public virtual string Description { get; protected set; }
    public virtual string Authors { get; protected set; }
    public virtual string License { get; protected set; }
    public virtual string Copyright { get; protected set; }
    public virtual string Tags { get; protected set; }
    public override string ToString() => $"{Id}=={Version}";
  }

  public abstract class PythonPackage : IPackage
  {
    public string Id { get; }
    public PackageVersion Version { get; }
    public abstract string Description { get; }
    public abstract string Authors { get; }
    public abstract string License { get; }
    protected PythonPackage(string id, PackageVersion version) { Id = id; Version = version; }
    public abstract IEnumerable<string> GetLibraries(TargetFramework framework, TargetArchitecture architecture);
    public abstract IEnumerable<string> GetFiles();
    public abstract IEnumerable<string> GetFiles(string path);
    public override bool Equals(object obj) => obj is PythonPackage p && p.Id == Id && p.Version == Version;
    public override int GetHashCode() => Id.GetHashCode();
    public override string ToString() => $"{Id}=={Version}";
  }

  public interface IPathResolver
  {
    bool TryGet(string path, out string resolvedPath);
  }

  /// <summary>A package requirement: id, version and how the version compares.</summary>
  public class PackageSpec : IEquatable<PackageSpec>, ISerializable
  {
    public string Id { get; protected set; }
    public PackageVersionSpec Version { get; protected set; } = PackageVersionSpec.Any;
    public VersionCompareRule CompareRule { get; protected set; } = VersionCompareRule.NoRule;
    public bool HasVersion => !(Version is null) && !Version.IsAny;

    [DataConstructor] protected PackageSpec() { }
    public PackageSpec(string id) { Id = id; }
    public PackageSpec(string id, string version, VersionCompareRule rule) : this(id, new PackageVersion(version), rule) { }
    public PackageSpec(string id, PackageVersionSpec version, VersionCompareRule rule) { Id = id; Version = version; CompareRule = rule; }
    public PackageSpec(PackageSpec spec) { Id = spec.Id; Version = spec.Version; CompareRule = spec.CompareRule; }

    public static VersionCompareRule GetCompareRule(string op)
      => op switch
      {
        "==" => VersionCompareRule.Exact,
        ">" => VersionCompareRule.Greater,
        ">=" => VersionCompareRule.GreaterOrEqual,
        "<" => VersionCompareRule.Less,
        "<=" => VersionCompareRule.LessOrEqual,
        _ => VersionCompareRule.NoRule,
      };

    static string RuleText(VersionCompareRule rule)
      => rule switch
      {
        VersionCompareRule.Exact => "==",
        VersionCompareRule.Greater => ">",
        VersionCompareRule.GreaterOrEqual => ">=",
        VersionCompareRule.Less => "<",
        VersionCompareRule.LessOrEqual => "<=",
        _ => string.Empty,
      };

    public bool Matches(PackageVersionSpec version)
    {
      if (Version is null || Version.IsAny || CompareRule == VersionCompareRule.NoRule) return true;
      var c = version.CompareTo(Version);
      return CompareRule switch
      {
        VersionCompareRule.Exact => c == 0,
        VersionCompareRule.Greater => c > 0,
        VersionCompareRule.GreaterOrEqual => c >= 0,
        VersionCompareRule.Less => c < 0,
        VersionCompareRule.LessOrEqual => c <= 0,
        _ => true,
      };
    }

    static string Normalize(string id) => Regex.Replace(id ?? string.Empty, "[-_.]+", "-").ToLowerInvariant();
    public virtual bool Matches(IPackage package) => Normalize(package.Id) == Normalize(Id) && Matches(package.Version);
    public virtual bool Matches(PackageSpec other) => Normalize(other.Id) == Normalize(Id) && Matches(other.Version);
    public virtual bool Equals(PackageSpec other) => other is object && Normalize(other.Id) == Normalize(Id) && Version == other.Version && CompareRule == other.CompareRule;
    public override bool Equals(object obj) => Equals(obj as PackageSpec);
    public override int GetHashCode() => Normalize(Id).GetHashCode();

    public virtual string ToPackageString() => HasVersion && CompareRule != VersionCompareRule.NoRule ? Id + RuleText(CompareRule) + Version : Id;
    public virtual string ToPackageSpecString() => ToPackageString();
    public virtual bool TryResolvePath(IPathResolver resolver, out PackageSpec resolvedSpec) { resolvedSpec = null; return false; }
    public virtual bool TryGetPath(out string path) { path = null; return false; }
    public override string ToString() => ToPackageString();

    public virtual void Read(IReader reader) { Id = reader.ReadString("id"); }
    public virtual void Write(IWriter writer) { writer.WriteString("id", Id); }
  }

  public class PythonPackageSpec : PackageSpec
  {
    [DataConstructor] protected PythonPackageSpec() { }
    public PythonPackageSpec(string id) : base(id) { }
    public PythonPackageSpec(string id, string version, VersionCompareRule rule) : base(id, version, rule) { }
    public PythonPackageSpec(string id, PackageVersionSpec version, VersionCompareRule rule) : base(id, version, rule) { }
    public PythonPackageSpec(PackageSpec spec) : base(spec) { }
  }

  public sealed class EnvironsIdentity
  {
    public string Name { get; }
    public string Id { get; }
    public EnvironsIdentity(string name, string id) { Name = name; Id = id; }
    public override string ToString() => $"{Name} ({Id})";
  }

  /// <summary>Names a package registry, e.g. "pip".</summary>
  public sealed class EnvironsSpec
  {
    public string Name { get; }
    public EnvironsSpec(string name) { Name = name; }
    public bool Matches(EnvironsSpec other) => other != null && string.Equals(other.Name, Name, StringComparison.OrdinalIgnoreCase);
    public override string ToString() => Name;
  }

  public sealed class PackageSpecSet
  {
    public EnvironsSpec EnvironsSpec { get; }
    public IReadOnlyList<PackageSpec> Specs { get; }
    public PackageSpecSet(EnvironsSpec spec, IEnumerable<PackageSpec> specs) { EnvironsSpec = spec; Specs = specs.ToArray(); }
  }

  /// <summary>Package requirements of a script, as written in its text, for one set of environs.</summary>
  public sealed class PackageSpecDirective
  {
    public IEnvirons Environs { get; }
    public PackageSpecSet Specs { get; }
    public string Text { get; }
    public PackageSpecDirective(IEnvirons environs, PackageSpecSet specs, string text) { Environs = environs; Specs = specs; Text = text; }
    public override string ToString() => Text;
  }

  public sealed class PackagesEventArgs : EventArgs
  {
    public IReadOnlyList<IPackage> Packages { get; }
    public PackagesEventArgs(IEnumerable<IPackage> packages) { Packages = packages.ToArray(); }
  }

  public delegate void EnvironEventHandler<T>(IEnviron sender, T args);

  public sealed class ConnectionContext
  {
    public static ConnectionContext Default { get; } = new ConnectionContext();
  }

  public sealed class EnvironQueryOptions
  {
    public int? Limit { get; set; }
  }

  public interface IEnviron
  {
    string Id { get; }
    string Location { get; }
  }

  public interface IEnvirons
  {
    EnvironsIdentity Id { get; }
  }

  public abstract class Environ<TPackage, TConnection> : IEnviron
    where TPackage : IPackage where TConnection : IDisposable
  {
    public abstract string Id { get; }
    public abstract string Location { get; }
    public abstract event EnvironEventHandler<PackagesEventArgs> PackagesAdded;
    public abstract event EnvironEventHandler<PackagesEventArgs> PackagesRemoved;
    public abstract PackageSiteState SiteState { get; }
    public abstract bool Contains(PackageSpec pkgSpec);
    public abstract TPackage QueryPackage(PackageSpec pkgSpec);
    public abstract IEnumerable<TPackage> QueryPackages();
    public abstract IEnumerable<TPackage> AddPackages(IEnumerable<PackageSpec> pkgSpecs);
    public abstract IEnumerable<TPackage> AddPackages(IEnumerable<PackageSpec> pkgSpecs, IProgress<ProgressReport> progress);
    public abstract IEnumerable<TPackage> RemovePackages(IEnumerable<PackageSpec> pkgSpecs);
    public abstract IEnumerable<TPackage> RemovePackages(IEnumerable<PackageSpec> pkgSpecs, IProgress<ProgressReport> progress);
    public abstract IEnumerable<PackageSpec> GetPackageDependencies(PackageSpec pkgSpec);
    public abstract IEnumerable<string> GetPackageLibraries(PackageSpec pkgSpec, TargetFramework framework, TargetArchitecture architecture);
    public abstract IEnumerable<string> GetPackageFiles(PackageSpec pkgSpec);
    public abstract IEnumerable<string> GetPackageFiles(PackageSpec pkgSpec, string path);
    public abstract TConnection Connect(ConnectionContext context);
    public override string ToString() => $"{Id} @ {Location}";
  }

  public abstract class Environs<TEnviron, TSpec, TPackage, TConnection> : IEnvirons
    where TEnviron : IEnviron where TSpec : PackageSpec where TPackage : IPackage
  {
    public abstract EnvironsIdentity Id { get; }
    public abstract TEnviron Shared { get; }
    public abstract IEnumerable<TEnviron> QueryEnvirons();
    public abstract TEnviron OfIdentity(string environId);
    public abstract TEnviron CreateEnviron(string environId);
    public abstract bool DeleteEnviron(TEnviron environ);
    public abstract IEnumerable<PackageSpecDirective> GetDirectives(string directiveText);
    public abstract IEnumerable<PackageSpecDirective> GetDirectives(IEnumerable<IPackageInfo> pkgInfos);
    public abstract IEnumerable<PackageSpecDirective> GetDirectives(IEnumerable<PackageSpec> pkgSpecs);
    public abstract TConnection Connect(ConnectionContext context);
    public virtual IEnumerable<PackageSpec> GetPackageDependencies(PackageSpec pkgSpec) => Enumerable.Empty<PackageSpec>();
    public virtual IEnumerable<string> GetPackageLibraries(PackageSpec pkgSpec, TargetFramework framework, TargetArchitecture architecture) => Enumerable.Empty<string>();
    public virtual IEnumerable<string> GetPackageFiles(PackageSpec pkgSpec) => Enumerable.Empty<string>();
    public virtual IEnumerable<string> GetPackageFiles(PackageSpec pkgSpec, string path) => Enumerable.Empty<string>();
    protected PackageSpecDirective CreateDirectiveOfFamily(IEnumerable<PackageSpec> specs, string text)
      => new PackageSpecDirective(this, new PackageSpecSet(new EnvironsSpec("pip"), specs), text);
  }

  /// <summary>A connection to an environ's package source, for a package manager UI.</summary>
  public abstract class EnvironConnection<TEnviron> : IDisposable
  {
    protected readonly TEnviron m_environ;
    protected EnvironConnection(TEnviron environ, ConnectionContext context) { m_environ = environ; }
    public abstract IEnumerable<IPackageInfo> QueryLocal(CancellationToken token);
    public abstract IEnumerable<IPackageInfo> QueryLocal(IEnumerable<PackageSpec> specs, CancellationToken token);
    public abstract IEnumerable<IPackageInfo> Query(IEnumerable<PackageSpec> specs, EnvironQueryOptions options, CancellationToken token);
    protected virtual void Dispose(bool disposing) { }
    public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
  }
}
