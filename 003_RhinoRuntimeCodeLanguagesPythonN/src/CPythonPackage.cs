/*
 * Discovers installed CPython packages from freeze-style text and site directories. Parse matches
 * each name/version pair with s_specParser and builds a case-insensitive dist-info directory
 * pattern for it. It then scans each site path and yields one package per root where a match is
 * found. Each package reads its dist-info metadata once, at construction. Description, authors and
 * license come from that metadata, and file listings walk the package location recursively.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Rhino.Runtime.Code.Environments;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public class CPythonPackage : PythonPackage
  {
    /// <summary>
    /// Parses package specification in text: [package_1_spec], [package_2_spec]...
    /// each specification in a format: [package_name]==[package_version], this format
    /// is used by "pip freeze" command to generate \[requirements_txt\].
    /// </summary>
    /// <param name="sitePaths">
    /// One or multiple paths of a location containing \[dist-info\] and \[data\] directories of a package.
    /// Normally it matches to the location where packages are installed e.g. Lib/site-packages
    /// </param>
    public static IEnumerable<CPythonPackage> Parse(IEnumerable<string> sitePaths, string spec)
    {
      // Each regex match is one entry, e.g. "numpy==1.26.0" gives id numpy and version 1.26.0; an
      // entry without a version group is skipped.
      foreach (Match match in s_specParser.Matches(spec))
      {
        if (match.Groups["id"].Value is { } identifier &&
            !string.IsNullOrWhiteSpace(identifier))
        {
          identifier = identifier.Trim();

          if (match.Groups["version"].Value is { } text &&
              !string.IsNullOrWhiteSpace(text))
          {
            text = text.Trim();

            var cver = new CPythonPackageVersion(text);
            foreach (var root in sitePaths)
            {
              var distinfoMatcher = GetDistInfoFileName(identifier, cver);
              if (Directory.Exists(root))
              {
                // Only the first matching directory in each root is used, and a root that does not
                // exist is skipped silently.
                var distinfo = Directory.GetDirectories(root)
                  .FirstOrDefault(d => distinfoMatcher.IsMatch(Path.GetFileName(d)));
                if (distinfo is { })
                {
                  // A directory named exactly after the identifier is preferred as the package
                  // location; otherwise the dist-info directory itself is used.
                  var hopeDir = Path.Combine(root, identifier);
                  var location = Directory.Exists(hopeDir) ? hopeDir : distinfo;
                  // A package present in several site paths is yielded once per path.
                  yield return new CPythonPackage(location, distinfo, identifier, cver);
                }
              }
            }
          }
        }
      }
    }

    public override string Description => m_distInfo.Summary;
    public override string Authors => m_distInfo.Author;
    public override string License => m_distInfo.License;
    protected readonly string m_location;
    protected readonly CPythonPackageDistInfo m_distInfo;

    protected CPythonPackage(string location, string distinfoDir, string id, CPythonPackageVersion version)
      : base(id, version)
    {
      m_location = location;
      // METADATA is read now, so File.OpenText throws from this constructor if that file is
      // missing.
      m_distInfo = new CPythonPackageDistInfo(distinfoDir);
    }

    public virtual CPythonPackageDistInfo GetMeta()
    {
      return m_distInfo;
    }

    public override IEnumerable<string> GetLibraries(TargetFramework framework, TargetArchitecture architecture)
    {
      // No native libraries are reported for any framework or architecture.
      return Enumerable.Empty<string>();
    }

    public override IEnumerable<string> GetFiles()
    {
      foreach (var file in Directory.GetFiles(m_location, "*.*", SearchOption.AllDirectories))
      {
        yield return file;
      }
    }

    /// <summary>
    /// path is relative to the package location. Because this is an iterator, a missing directory
    /// throws only when enumeration starts.
    /// </summary>
    public override IEnumerable<string> GetFiles(string path)
    {
      foreach (var file in Directory.GetFiles(Path.Combine(m_location, path), "*.*", SearchOption.AllDirectories))
      {
        yield return file;
      }
    }

    protected static Regex GetDistInfoFileName(string id, CPythonPackageVersion version)
    {
      // Separators in the id become a [-_.]+ class. For example, "zope.interface" becomes
      // zope[-_.]+interface, so a directory using an underscore or hyphen there still matches. The
      // escaped version and any suffix must then precede .dist-info.
      var escapedIdentifier = string.Join("[-_.]+", Regex.Split(id, "[-_.]+").Select(Regex.Escape));
      return new Regex(
        $"^{escapedIdentifier}" +
        $"-{Regex.Escape(version.ToString())}" +
        ".*\\.dist-info$", RegexOptions.IgnoreCase);
    }

    public override string ToString()
    {
      var sb = new System.Text.StringBuilder(base.ToString());
      // The dist-info operator compares only URL metadata. A package without direct_url.json
      // therefore equals Empty and prints no suffix.
      if (m_distInfo != CPythonPackageDistInfo.Empty)
      {
        sb.Append(" @ ");
        sb.Append(m_distInfo.ToString());
      }
      return sb.ToString();
    }

    #region specifier matching

    // minimum length is 2
    protected static readonly Regex s_specParser = new Regex(
      @"(?<id>[A-Z0-9][A-Z0-9._-]*[A-Z0-9])\s*(?:==|-(?=\d))\s*(?<version>[\d.a-z]+)?",
      RegexOptions.IgnoreCase);

    #endregion
  }
}
