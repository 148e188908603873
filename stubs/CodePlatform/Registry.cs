// Stand-in for the scripting platform's package specifiers (reading package requirements from a script's text) and libraries.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Registry;
using Rhino.Runtime.Code.Text;

namespace Rhino.Runtime.Code.Registry
{
  public sealed class PackageSpecEntry
  {
    public TextRange Range { get; }
    public PackageSpecDirective Directive { get; }
    public PackageSpecEntry(TextRange range, PackageSpecDirective directive) { Range = range; Directive = directive; }
  }

  public sealed class PackageSpecifierResult
  {
    public ICode Code { get; }
    public IReadOnlyList<PackageSpecEntry> Entries { get; }
    public IReadOnlyList<Exception> Errors { get; }
    public PackageSpecifierResult(ICode code, IEnumerable<PackageSpecEntry> entries, IEnumerable<Exception> errors = null)
    { Code = code; Entries = entries.ToArray(); Errors = (errors ?? Enumerable.Empty<Exception>()).ToArray(); }
    public PackageSpecifierResult(PackageSpecifierResult other, IEnumerable<PackageSpecEntry> entries) : this(other.Code, entries, other.Errors) { }
  }

  /// <summary>
  /// Reads package requirements from the first lines of a script: each comment line a language
  /// accepts as a directive becomes an entry. The generic form is "# packages(registry): text".
  /// </summary>
  public abstract class PackageSpecifierByText
  {
    static readonly Regex s_generic = new Regex(@"^#\s*packages\((?<reg>[A-Za-z0-9_-]+)\)\s*:\s*(?<text>.+)$", RegexOptions.IgnoreCase);

    public int MaxLines { get; }
    protected PackageSpecifierByText() : this(64) { }
    protected PackageSpecifierByText(int maxLines) { MaxLines = maxLines; }

    public PackageSpecifierResult Specify(ICode code) => Parse(code);

    public virtual PackageSpecifierResult Specify(ICode code, PackageSpecSet pkgSpecSet)
      => new PackageSpecifierResult(code, Enumerable.Empty<PackageSpecEntry>());

    protected virtual PackageSpecifierResult Parse(ICode code)
    {
      string text = code.Text;
      var entries = new List<PackageSpecEntry>();
      var errors = new List<Exception>();
      var lines = (text ?? string.Empty).Split('\n');
      for (int i = 0; i < lines.Length && i < MaxLines; i++)
      {
        var line = lines[i].TrimEnd('\r');
        if (TryParsePackageSpecsDirective(line, out var directive, out var ex) && directive != null)
          entries.Add(new PackageSpecEntry(new TextRange(new TextPosition(i + 1, 0), new TextPosition(i + 1, line.Length)), directive));
        else if (ex != null)
          errors.Add(ex);
      }
      return new PackageSpecifierResult(code, entries, errors);
    }

    protected virtual bool TryParsePackageSpecsDirective(string line, out PackageSpecDirective directive, out Exception parseEx)
    {
      directive = null;
      parseEx = null;
      return false;
    }

    protected static bool TryParsePackageSpecsText(string line, out EnvironsSpec registry, out string text)
    {
      var m = s_generic.Match(line ?? string.Empty);
      registry = m.Success ? new EnvironsSpec(m.Groups["reg"].Value) : null;
      text = m.Success ? m.Groups["text"].Value : null;
      return m.Success;
    }

    /// <summary>Directives for registries the platform itself knows; it knows none beyond the languages'.</summary>
    protected static bool TryParsePackageSpecsDirective(EnvironsSpec registry, string text, ref PackageSpecDirective directive, ref Exception parseEx)
    {
      parseEx = new NotSupportedException($"Unknown package registry \"{registry}\"");
      return false;
    }

    protected bool TryCreatePackageSpecEntry(IEnvirons environs, ICode code, PackageSpecSet pkgSpecSet, out IEnumerable<PackageSpecEntry> entries)
    {
      var text = string.Join(" ", pkgSpecSet.Specs.Select(s => s.ToPackageString()));
      entries = new[] { new PackageSpecEntry(new TextRange(new TextPosition(1), new TextPosition(1)), new PackageSpecDirective(environs, pkgSpecSet, "# r: " + text)) };
      return true;
    }
  }
}

namespace Rhino.Runtime.Code
{
  public interface ILanguageLibrary
  {
    LanguageSpec LanguageSpec { get; }
    string Name { get; }
  }

  /// <summary>A script library stored on disk (a folder or a package file).</summary>
  public abstract class LanguageStoredLibrary : ILanguageLibrary
  {
    public LanguageSpec LanguageSpec { get; }
    public string Name { get; }
    protected LanguageStoredLibrary(LanguageSpec spec, Uri uri, PackageSpecifierByText specifier)
    {
      LanguageSpec = spec;
      Name = System.IO.Path.GetFileNameWithoutExtension(uri.IsFile ? uri.LocalPath.TrimEnd('/', '\\') : uri.ToString());
    }
    public abstract LanguageSourceLibrary CreateSourceLibrary();
    /// <summary>The host calls this when the library's files change.</summary>
    public void NotifyChanged() => OnLibraryChanged();
    protected virtual void OnLibraryChanged() { }
  }

  /// <summary>A script library being edited (sources in memory).</summary>
  public abstract class LanguageSourceLibrary : ILanguageLibrary
  {
    public LanguageSpec LanguageSpec { get; }
    public string Name { get; }
    protected LanguageSourceLibrary(LanguageSpec spec, string name, PackageSpecifierByText specifier) { LanguageSpec = spec; Name = name; }
    public void NotifyChanged() => OnLibraryChanged();
    protected virtual void OnLibraryChanged() { }
  }

  public abstract class PythonModule : LanguageStoredLibrary
  {
    protected PythonModule(LanguageSpec spec, Uri uri, PackageSpecifierByText specifier) : base(spec, uri, specifier) { }
  }

  public abstract class PythonSourceModule : LanguageSourceLibrary
  {
    protected PythonSourceModule(LanguageSpec spec, string name, PackageSpecifierByText specifier) : base(spec, name, specifier) { }
    protected PythonSourceModule(LanguageSpec spec, ILanguageLibrary library, PackageSpecifierByText specifier) : base(spec, library.Name, specifier) { }
  }
}
