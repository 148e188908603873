/*
 * Reads a package's dist-info directory. The constructor scans METADATA header lines for summary,
 * author and license, and loads direct_url.json into URL metadata when that file exists. Equality,
 * hashing and text form depend only on the URL metadata. As a result, two dist-infos without
 * direct_url.json share the Empty URL meta and compare equal.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  /// <remarks>
  /// Immutable.
  /// </remarks>
  public class CPythonPackageDistInfo : IEquatable<CPythonPackageDistInfo>
  {
    public static CPythonPackageDistInfo Empty { get; } = new CPythonPackageDistInfo();
    public CPythonPackageUrlMeta UrlMeta { get; protected set; }
    public string Summary { get; protected set; } = string.Empty;
    public string Author { get; protected set; } = string.Empty;
    public string License { get; protected set; } = string.Empty;
    protected const string SUMMARY_KEY = "Summary: ";
    protected const string AUTHOR_KEY = "Author: ";
    protected const string LICENSE_KEY = "License: ";
    protected readonly string m_location;

    protected CPythonPackageDistInfo()
    {
      UrlMeta = CPythonPackageUrlMeta.Empty;
    }

    public CPythonPackageDistInfo(string location)
    {
      m_location = location;

      using (var reader = File.OpenText(Path.Combine(location, "METADATA")))
      {
        var line = reader.ReadLine();
        // Reading stops at the first empty line or at end of file, so only the header block is
        // scanned.
        while (!string.IsNullOrEmpty(line))
        {
          if (line.StartsWith(SUMMARY_KEY))
          {
            // A later line with the same key overwrites the earlier value.
            Summary = line.Replace(SUMMARY_KEY, string.Empty);
          }
          if (line.StartsWith(AUTHOR_KEY))
          {
            Author = line.Replace(AUTHOR_KEY, string.Empty);
          }
          if (line.StartsWith(LICENSE_KEY))
          {
            License = line.Replace(LICENSE_KEY, string.Empty);
          }
          line = reader.ReadLine();
        }
      }

      const string urlMetaFileName = "direct_url.json";
      var urlMeta = Path.Combine(location, urlMetaFileName);
      if (File.Exists(urlMeta))
      {
        // Deserialization maps the url, dir_info and vcs_info JSON names declared on the meta
        // types.
        UrlMeta = System.Text.Json.JsonSerializer.Deserialize<CPythonPackageUrlMeta>(File.ReadAllText(urlMeta));
      }
      else
      {
        UrlMeta = CPythonPackageUrlMeta.Empty;
      }
    }

    public virtual IEnumerable<string> GetFiles()
    {
      foreach (var file in Directory.GetFiles(m_location, "*.*", SearchOption.AllDirectories))
      {
        yield return file;
      }
    }

    public static bool operator !=(CPythonPackageDistInfo left, CPythonPackageDistInfo right) => !(left == right);
    /// <summary>
    /// A null left side equals only a null right side; otherwise the virtual Equals decides.
    /// </summary>
    public static bool operator ==(CPythonPackageDistInfo left, CPythonPackageDistInfo right) => left?.Equals(right) ?? right is null;
    public virtual bool Equals(CPythonPackageDistInfo other)
    {
      if (other is null) return false;
      return UrlMeta.Equals(other.UrlMeta);
    }
    public override bool Equals(object obj) => Equals(obj as CPythonPackageDistInfo);
    /// <summary>
    /// The hash follows UrlMeta, in step with Equals.
    /// </summary>
    public override int GetHashCode() => UrlMeta.GetHashCode();
    public override string ToString() => UrlMeta.ToString();
  }
}
