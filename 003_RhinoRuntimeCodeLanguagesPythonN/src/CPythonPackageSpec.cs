/*
 * Turns pip-style requirement text into package specifications and matches them against installed
 * packages. Parse has the runtime split the text into option arguments and package arguments. It
 * converts each package argument by kind (VCS link, local path or requirement) and wraps results
 * in CPythonPackageArgsSpec when pip needs the raw text. A spec is one of three forms: an id with
 * a version rule, a URL-backed spec carrying CPythonPackageUrlMeta, or a path spec whose Id is the
 * path. String forms, matching and equality each branch on that form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Execution;
using Rhino.Runtime.Code.Serialization;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public class CPythonPackageSpec : PythonPackageSpec
  {
    /// <summary>
    /// Set by FromPathSpec and the copy constructor; when true, Id holds a filesystem path rather
    /// than a package name.
    /// </summary>
    protected bool m_isPathSpec;

    /// <summary>
    /// Parses package specification from text, this may resolve in multiple returned package specifications depending
    /// on the version range supplied to a package, if the version range is not available on the feed, "pip" will
    /// resolve what is best supported by "pip". Use CPythonPackageArgsSpec to represent how "pip" resolves into 
    /// individual package specifications. 
    /// </summary>
    public static IEnumerable<CPythonPackageSpec> Parse(CPythonRuntime runtime, string specText)
    {
      if (!runtime.TryParsePipArguments(specText, out var args, out var pargs))
      {
        throw new ArgumentException($"Can not parse package specs \"{specText}\"");
      }

      var specs = new List<CPythonPackageSpec>();
      var specArgs = new List<string>();
      foreach (var parg in pargs)
      {
        var spec = ParsePipArgument(runtime, parg, out var specArg);
        specs.Add(spec);
        specArgs.Add(specArg);
      }

      // Any option argument turns the whole text into one args spec holding every parsed spec, so
      // options stay together with their packages.
      if (args.Length > 0)
      {
        return new[] { new CPythonPackageArgsSpec(specText, specs) };
      }

      // Otherwise each spec stands alone and is wrapped only when its parser produced pip text.
      // For example, "numpy==1.26" stays a plain spec when the runtime reports no marker or
      // comment.
      return specs.Select((s, i) => specArgs[i] is { } _ 
        ? new CPythonPackageArgsSpec(specArgs[i], s) 
        : s).ToArray();

    }

    protected static CPythonPackageSpec ParsePipArgument(CPythonRuntime runtime, CPythonPipArgument argument, out string args)
    {
      args = null;

      switch (argument.Kind)
      {
        case CPythonPipArgumentKind.Link:

          if (!runtime.TryParsePackageLink(
                argument.Text, out var linkId, out var urlVcs,
                out var vcsPath, out var vcsCommit))
          {
            throw new ArgumentException($"Can not parse package link \"{argument.Text}\"");
          }

          // A link without a VCS scheme becomes a plain path spec and produces no pip text.
          if (string.IsNullOrEmpty(urlVcs))
          {
            return FromPathSpec(argument.Text);
          }
          
          //  if old-style spec e.g. {vcs}+{repo-url}@{commit}#egg={id-ver-spec} (meta: PEP-508+440,
          //  integrate PEP-440 into PEP-508 string) then id-ver-spec is "name-version-specifier"
          var spec = ParseVCSUrlSpec(linkId, urlVcs, vcsPath, vcsCommit, argument.Editable);
          // The original link text is kept as this spec's pip text, prefixed with --editable when
          // requested.
          args = argument.Editable 
            ? $"--editable {argument.Text}" 
            : argument.Text;
          return spec;

        case CPythonPipArgumentKind.Path:

          if (argument.Editable)
          {
            // An editable path uses its parent directory path as id and the path itself as an
            // editable URL. Its spec string, "--editable " followed by the path, becomes the pip
            // text.
            var editableSpec = FromUrlSpec(Path.GetDirectoryName(argument.Text), argument.Text);
            args = ((PackageSpec) editableSpec).ToPackageSpecString();
            return editableSpec;
          }

          return FromPathSpec(argument.Text);
        
        default:
          return ParseRequirementSpec(runtime, argument.Text, out args);
      }
    }

    protected static CPythonPackageSpec ParseVCSUrlSpec(
      string id, string vcs, string url, string commit, 
      bool editable)
    {
      // Each of these checks throws ArgumentException. A missing commit is allowed and stored as
      // an empty string.
      if (string.IsNullOrWhiteSpace(vcs))
      {
        throw new ArgumentException(
          "Can not determine version control system (e.g. git+) from url");
      }
      if (string.IsNullOrWhiteSpace(url))
      {
        throw new ArgumentException("Url can not be empty");
      }
      if (string.IsNullOrWhiteSpace(id))
      {
        throw new ArgumentException(
          "Can not determine package identifier from url");
      }

      var dirMeta = new CPythonPackageDirMeta(editable);
      var vcsMeta = new CPythonPackageVCSMeta(vcs, commit ?? string.Empty);
      var meta = new CPythonPackageUrlMeta(url, dirMeta, vcsMeta);
      return new CPythonPackageSpec(id, meta);
    }

    protected static CPythonPackageSpec ParseRequirementSpec(CPythonRuntime runtime, string specText, out string args)
    {
      args = null;
      if (!runtime.TryParsePackageSpec(specText, 
            out var id, out var idVer, 
            out var idExt, out var idVerSpecs, 
            out var envMark, out var comment))
      {
        throw new ArgumentException($"Can not parse package spec \"{specText}\"");
      }

      // Extras are folded into the id, e.g. requests with extras security and socks gives
      // "requests[security,socks]".
      var idVerExtSpec = idExt.Length > 0
        ? $"{id}[{string.Join(",", idExt)}]"
        : id;
      // Only specs without marker or comment, and with zero or one simple specifier, stay
      // structured; anything else falls through below.
      if (envMark is null && comment is null)
      {
        if (idVerSpecs.Length == 0)
        {
          return new CPythonPackageSpec(idVerExtSpec);
        }
        
        if (idVerSpecs.Length == 1 && 
            TrySplitSpecifier(idVerSpecs[0], out var compareRule, out string version))
        {
          return new CPythonPackageSpec(idVerExtSpec, 
            new CPythonPackageVersion(version), compareRule);
        }
      }

      // The full requirement is quoted for pip with inner quotes escaped. For example,
      // requests>=2,<3 is passed quoted, while the returned spec carries only the id with no
      // version rule.
      args = $"\"{specText.Replace("\"", "\\\"")}\"";
      return new CPythonPackageSpec(idVerExtSpec);
    }

    protected static bool TrySplitSpecifier(
      string specifier, out VersionCompareRule compareRule,
      out string version)
    {
      compareRule = VersionCompareRule.NoRule;
      version = null;

      // Longer operators are tried first, so "===" is not read as "==" and ">=" is not read as
      // ">".
      foreach (var variableSpecifier in new[] {"===", "~=", "!=", "==", ">=", "<=", ">", "<"})
      {
        if (specifier.StartsWith(variableSpecifier, StringComparison.Ordinal))
        {
          version = specifier.Substring(variableSpecifier.Length).Trim();

          // '*' not supported
          if (variableSpecifier == "===" || 
              variableSpecifier == "~=" || 
              variableSpecifier == "!=" ||
              version.EndsWith(".*"))
          {
            return false;
          }

          compareRule = GetCompareRule(variableSpecifier);
          return true;
        }
      }

      // Text with none of the listed operators also fails.
      return false;
    }

    protected static CPythonPackageSpec FromUrlSpec(string id, string link)
    {
      // URL specs built here are always marked editable.
      var dirMeta = new CPythonPackageDirMeta(true);
      var urlMeta = new CPythonPackageUrlMeta(link, dirMeta, CPythonPackageVCSMeta.Empty);
      return new CPythonPackageSpec(id, urlMeta);
    }

    protected static CPythonPackageSpec FromPathSpec(string path)
    {
      // The object initializer sets protected members directly. HasUrlMeta false makes both string
      // forms return the path itself.
      return new CPythonPackageSpec()
      {
        m_isPathSpec = true,
        m_urlMeta = CPythonPackageUrlMeta.Empty,
        Id = path,
        CompareRule = VersionCompareRule.NoRule,
        Version = PackageVersionSpec.Any,
        HasUrlMeta = false
      };
    }

    public bool HasUrlMeta { get; protected set; }
    protected CPythonPackageUrlMeta m_urlMeta = CPythonPackageUrlMeta.Empty;

    [DataConstructor]
    protected CPythonPackageSpec() { }
    protected CPythonPackageSpec(string id, CPythonPackageUrlMeta urlMeta)
      : base(id, PackageVersionSpec.Any, VersionCompareRule.NoRule)
    {
      m_urlMeta = urlMeta;
      // The == here compares references against the shared Empty instance, since
      // CPythonPackageUrlMeta declares no operator.
      HasUrlMeta = !(m_urlMeta == CPythonPackageUrlMeta.Empty);
    }
    public CPythonPackageSpec(string id)
      : base(id)
    { }
    public CPythonPackageSpec(string id, string version, VersionCompareRule compareRule)
      : base(id, version, compareRule)
    { }
    public CPythonPackageSpec(string id, PackageVersionSpec version, VersionCompareRule compareRule)
      : base(id, version, compareRule)
    { }
    public CPythonPackageSpec(CPythonPackageSpec spec)
      : base(spec)
    {
      m_isPathSpec = spec.m_isPathSpec;
      m_urlMeta = spec.m_urlMeta;
      HasUrlMeta = spec.HasUrlMeta;
    }
    /// <summary>
    /// Pins the spec to the installed package's exact version.
    /// </summary>
    public CPythonPackageSpec(IPackageInfo info)
      : base(info.Id, info.Version, VersionCompareRule.Exact)
    { }

    public override bool TryResolvePath(IPathResolver resolver, out PackageSpec resolvedSpec)
    {
      resolvedSpec = null;
      // Only path specs are resolved. The resolved path yields a new path spec, and this one is
      // left unchanged.
      if (m_isPathSpec && 
        resolver.TryGet(Id, out var resolvedPath))
      {
        resolvedSpec = FromPathSpec(resolvedPath);
        return true;
      }
      return false;
    }

    public override bool TryGetPath(out string path)
    {
      path = m_isPathSpec ? Id : null;
      return m_isPathSpec;
    }

    public override string ToPackageSpecString()
    {
      // URL metadata takes priority over the path form, which takes priority over the base id and
      // version text.
      return HasUrlMeta 
        ? m_urlMeta.ToString() 
        : m_isPathSpec ? Id : base.ToPackageSpecString();
    }

    public override string ToPackageString()
    {
      return HasUrlMeta 
        ? m_urlMeta.ToString() 
        : m_isPathSpec ? Id : base.ToPackageString();
    }
    public override bool Matches(IPackage package)
    {
      if (package is CPythonPackage pypkg)
      {
        // Ids compare case-insensitively and URL metadata must be equal. A URL-backed spec
        // therefore does not match an installed package that has no direct_url.json, even with the
        // same name and version.
        return EqualsIdAndMeta(pypkg.Id, pypkg.GetMeta().UrlMeta) && Matches(pypkg.Version);
      }
      return base.Matches(package);
    }
    public override bool Matches(PackageSpec other)
    {
      if (other is CPythonPackageSpec pyspec)
      {
        return EqualsIdAndMeta(pyspec.Id, pyspec.m_urlMeta) && Matches(pyspec.Version);
      }
      return base.Matches(other);
    }
    public override bool Equals(PackageSpec other)
    {
      if (other is CPythonPackageSpec pyspec)
      {
        // Between two CPython specs the version must be equal, rather than going through the
        // version-matching overload used by Matches.
        return EqualsIdAndMeta(pyspec.Id, pyspec.m_urlMeta) && Version.Equals(other.Version);
      }
      // Against another spec type, a URL-backed spec compares by its package string.
      if (HasUrlMeta)
      {
        return ToPackageString().Equals(other.ToPackageString());
      }
      return base.Equals(other);
    }
    protected bool EqualsIdAndMeta(string id, CPythonPackageUrlMeta meta)
    {
      var cmp = Id.Equals(id, StringComparison.OrdinalIgnoreCase);
      // URL meta equality compares only the Url and the commit id, ignoring the editable flag and
      // the VCS name.
      var umt = m_urlMeta.Equals(meta);
      return cmp && umt;
    }
  }
}
