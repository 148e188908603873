/*
 * Answers package queries for one Python environment by combining the installed packages that the
 * environment reports with the package index at pypi.org. The first query of a connection loads
 * the full list of project names and takes a snapshot of the installed packages. The names come
 * from a pip.cache JSON file in the stage directory when that file is recent, and from the PyPI
 * simple API otherwise. Later queries reuse the names and the snapshot until the connection is
 * disposed. Local queries filter the installed snapshot. Remote queries filter the project names,
 * fetch each candidate's latest metadata through a locked per-connection cache, and mark a package
 * upgradable when an older version of it is installed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;

using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Text;
using Rhino.Runtime.Code.Storage;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public class CPythonEnvironConnection : EnvironConnection<CPythonEnviron>
  {
    /// <summary>
    /// Number of results yielded per spec by Query when the options give no Limit.
    /// </summary>
    protected static readonly int s_defaultLimit = 25;
    /// <summary>
    /// Shared empty result; its empty Packages list is what makes EnsurePyPICache try loading again
    /// on the next query.
    /// </summary>
    protected static readonly PyPISimpleInfo s_emptyInfo = new PyPISimpleInfo();

    /// <summary>
    /// Set by Dispose; once it is true EnsurePyPICache returns false, so every query yields
    /// nothing.
    /// </summary>
    protected bool m_disposed = false;
    /// <summary>
    /// Project names from the simple index; these entries carry only an Id, with no version until
    /// fetched through m_cache.
    /// </summary>
    protected PyPISimpleInfo m_projects = s_emptyInfo;
    protected PyPIPackageInfoCache m_cache = new PyPIPackageInfoCache();
    protected CPythonPackage[] m_installed = Array.Empty<CPythonPackage>();
    /// <summary>
    /// Installed versions keyed by package id, looked up by Query to decide whether a package is
    /// upgradable.
    /// </summary>
    protected Dictionary<string, PackageVersion> m_installedIds = new Dictionary<string, PackageVersion>();

    public CPythonEnvironConnection(CPythonEnviron environ, ConnectionContext context) : base(environ, context) { }

    #region Query Operations
    /// <summary>
    /// Yields the snapshot taken by EnsurePyPICache, so packages installed after a non-empty
    /// project list was loaded are not seen by this connection.
    /// </summary>
    public override IEnumerable<IPackageInfo> QueryLocal(CancellationToken token)
    {
      if (EnsurePyPICache(token) == false)
        yield break;

      foreach (var pkg in m_installed)
      {
        if (token.IsCancellationRequested)
          yield break;

        yield return pkg;
      }
    }

    /// <summary>
    /// For each spec in turn, yields the installed packages that pass the spec's filter, best name
    /// match first; a package matching several specs is yielded once per spec.
    /// </summary>
    public override IEnumerable<IPackageInfo> QueryLocal(IEnumerable<PackageSpec> specs, CancellationToken token)
    {
      if (EnsurePyPICache(token) == false)
        yield break;
      foreach (var spec in specs)
      {
        var proc = new RelevanceProcessor(spec, token);
        foreach (var pkg in m_installed.Where(proc.Filter).OrderBy(proc.Sorter))
        {
          if (token.IsCancellationRequested)
            yield break;

          yield return pkg;
        }
      }
    }

    /// <summary>
    /// Yields at most limit packages per spec from the PyPI project list; each one costs a metadata
    /// fetch the first time m_cache sees its id.
    /// </summary>
    public override IEnumerable<IPackageInfo> Query(IEnumerable<PackageSpec> specs, EnvironQueryOptions options, CancellationToken token)
    {
      if (EnsurePyPICache(token) == false)
        yield break;

      if (token.IsCancellationRequested)
        yield break;

      int limit = options.Limit ?? s_defaultLimit;
      foreach (var spec in specs)
      {
        // counter rises only for yielded packages, so ids whose metadata fetch failed do not use
        // up the limit; e.g. with limit 25, if three of the first 28 candidates fail, those 28
        // fill the 25 slots.
        int counter = 0;
        var proc = new PyPIRelevanceProcessor(spec, m_cache, token);
        foreach (var pypi in m_projects.Packages.Where(proc.Filter).OrderBy(proc.Sorter))
        {
          if (token.IsCancellationRequested)
            yield break;

          // A package is marked Upgradable only when it is installed and the PyPI version is
          // strictly greater, e.g. installed 1.2.0 against 1.3.0; an equal or older PyPI version
          // yields the entry as fetched, with its default Available.
          if (m_cache.TryQueryPackageInfo(pypi.Id, out var pypiPackage) == false)
            continue;
          else if (m_installedIds.TryGetValue(pypi.Id, out var pypiVersion) && pypiPackage.Version > pypiVersion)
            yield return pypiPackage.WithAvailability(PackageAvailability.Upgradable);
          else
            yield return pypiPackage;

          if (++counter >= limit)
            break;
        }
      }
    }
    #endregion

    /// <summary>
    /// Loads the project list and the installed snapshot, and returns true at once when the list is
    /// already non-empty. A cancel during loading returns false and leaves the fields unchanged, so
    /// the next call starts over. An empty list, e.g. from a failed download, is stored and returns
    /// true, but its zero count makes the next call load again.
    /// </summary>
    protected bool EnsurePyPICache(CancellationToken token)
    {
      if (m_disposed)
        return false;

      if (m_projects.Packages.Count > 0)
        return true;

      PyPISimpleInfo projects;
      if (TryReadCachedPipData(out var cachedSimple))
      {
        projects = cachedSimple;

        if (token.IsCancellationRequested)
          return false;
      }
      else
      {
        projects = QueryPyPIPackageNames();

        if (token.IsCancellationRequested)
          return false;

        // Only a non-empty list is written to the cache file, so a failed fetch is retried later.
        if (projects.Packages.Count > 0)
          TryCachePipData(projects);
        if (token.IsCancellationRequested)
          return false;
      }

      m_projects = projects;
      // The installed snapshot is taken only after the names are in hand and only when the load
      // was not cancelled.
      m_installed = m_environ.QueryPackages().ToArray();
      // ToDictionary needs distinct ids; two installed packages with the same Id would throw here.
      m_installedIds = m_installed.ToDictionary(p => p.Id, p => p.Version);
      return true;
    }

    /// <summary>
    /// Reads pip.cache when it exists and is fresh. TimeSpan.Days truncates, so the check passes
    /// for any write after the start of yesterday. Written today at 09:00 gives a negative span and
    /// Days 0; written yesterday at 23:00 gives 1 hour and Days 0; written two days ago gives Days
    /// 1 or more and is fetched again. Unreadable or invalid JSON is logged and returns false, and
    /// so does JSON that deserializes to null.
    /// </summary>
    protected static bool TryReadCachedPipData(out PyPISimpleInfo pipSimple)
    {
      pipSimple = null;

      var fi = new FileInfo(GetPipCacheFile());
      if (fi.Exists && (DateTime.Today - fi.LastWriteTime).Days <= 0)
      {
        try
        {
          var data = JsonSerializer.Deserialize<PyPISimpleInfo>(File.ReadAllText(fi.FullName));
          if (data == null)
            return false;

          pipSimple = data;
          return true;
        }
        catch (Exception ex)
        {
          RhinoCode.Logger.Error($"Error loading pip cache data from {fi.FullName} | {ex}");
        }
      }

      return false;
    }

    /// <summary>
    /// Overwrites pip.cache with the serialized list, each entry written as its name plus version
    /// and summary when those are not null. Failures are logged and return false, and the caller
    /// carries on with the in-memory list.
    /// </summary>
    protected static bool TryCachePipData(PyPISimpleInfo pipSimple)
    {
      var filepath = GetPipCacheFile();
      try
      {
        var json = JsonSerializer.Serialize(pipSimple);
        File.WriteAllText(filepath, json);
        return true;
      }
      catch(Exception ex)
      {
        RhinoCode.Logger.Error($"Error writing pip cache data to {filepath} | {ex}");
      }

      return false;
    }

    /// <summary>
    /// The path is static, so every connection reads and writes the same cache file in the stage
    /// directory.
    /// </summary>
    protected static string GetPipCacheFile() => Path.Combine(RhinoCode.Stage.Directory, "pip.cache");

    /// <summary>
    /// Marks the connection disposed and drops the loaded lists and the metadata cache before the
    /// base disposal runs.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        m_disposed = true;
        m_installedIds = new Dictionary<string, PackageVersion>();
        m_installed = Array.Empty<CPythonPackage>();
        m_projects = new PyPISimpleInfo();
        m_cache = new PyPIPackageInfoCache();
      }

      base.Dispose(disposing);
    }

    #region Container Classes
    /// <summary>
    /// Fetches the full project list from the PyPI simple index, asking for its JSON form through
    /// the Accept header, with a 30 second timeout. A non-OK status or any exception returns the
    /// shared empty instance, which the caller treats as not loaded.
    /// </summary>
    protected static PyPISimpleInfo QueryPyPIPackageNames()
    {
      var request = (HttpWebRequest)WebRequest.Create("https://pypi.org/simple/");
      request.Headers.Add("Accept", "application/vnd.pypi.simple.v1+json");
      request.KeepAlive = false;
      request.Timeout = 30000;

      try
      {
        var response = (HttpWebResponse)request.GetResponse();
        if (response.StatusCode == HttpStatusCode.OK)
        {
          using (var reader = new StreamReader(response.GetResponseStream()))
            return JsonSerializer.Deserialize<PyPISimpleInfo>(reader.ReadToEnd());
        }
      }
      catch (Exception ex)
      {
        RhinoCode.Logger.Error($"Error fetching pip simple data | {ex}");
      }

      return s_emptyInfo;
    }

    /// <summary>
    /// Maps the simple index JSON, whose projects array holds objects with a name that becomes each
    /// entry's Id.
    /// </summary>
    protected class PyPISimpleInfo
    {
      [JsonPropertyName("projects")]
      public List<PyPIPackageInfo> Packages { get; set; } = new List<PyPIPackageInfo>();
    }

    /// <summary>
    /// Maps the per-package JSON document, whose info object holds the latest release's name,
    /// version and summary.
    /// </summary>
    protected class PyPIPackageData
    {
      [JsonPropertyName("info")]
      public PyPIPackageInfo Info { get; set; }
    }

    /// <summary>
    /// Package entry filled from PyPI JSON. The inherited properties are excluded from
    /// serialization, and only the lowercase name, version and summary properties read and write
    /// them, so the cache file and the API share one shape.
    /// </summary>
    protected class PyPIPackageInfo : PackageInfo
    {
      /// <summary>
      /// Turns the JSON version string into a CPythonPackageVersion and writes it back through
      /// ToString.
      /// </summary>
      protected class VersionConverter : JsonConverter<PackageVersion>
      {
        public override PackageVersion Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
          => new CPythonPackageVersion(JsonSerializer.Deserialize<string>(ref reader, options));

        public override void Write(Utf8JsonWriter writer, PackageVersion value, JsonSerializerOptions options)
        {
          if (value is null)
            return;

          writer.WriteStringValue(value.ToString());
        }
      }

      /// <summary>
      /// Sentinel stored in the metadata cache for a failed fetch; it is compared by reference, so
      /// a real entry never equals it.
      /// </summary>
      public static PyPIPackageInfo Failed { get; } = new PyPIPackageInfo();

      [JsonIgnore]
      public override string Id { get; protected set; }
      [JsonIgnore]
      public override PackageVersion Version { get; protected set; }

      [JsonIgnore]
      public override TargetArchitecture Architecture { get; protected set; }
      [JsonIgnore]
      public override PackageAvailability Availability { get; protected set; } = PackageAvailability.Available;
      [JsonIgnore]
      public override string Title { get; protected set; } = string.Empty;
      [JsonIgnore]
      public override string Description { get; protected set; }
      [JsonIgnore]
      public override string Authors { get; protected set; } = string.Empty;
      [JsonIgnore]
      public override string License { get; protected set; } = string.Empty;
      [JsonIgnore]
      public override string Copyright { get; protected set; } = string.Empty;
      [JsonIgnore]
      public override string Tags { get; protected set; } = string.Empty;
      [JsonPropertyName("name")]
      public string name
      {
        get => Id;
        set => Id = value;
      }
      [JsonPropertyName("version")]
      [JsonConverter(typeof(VersionConverter))]
      [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
      public PackageVersion version
      {
        get => Version;
        set => Version = value;
      }
      [JsonPropertyName("summary")]
      [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
      public string summary
      {
        get => Description;
        set => Description = value;
      }

      /// <summary>
      /// Returns a copy that carries only Id, Version and Description plus the given availability;
      /// title, authors and the other strings take their empty defaults.
      /// </summary>
      public PyPIPackageInfo WithAvailability(PackageAvailability availability)
      {
        return new PyPIPackageInfo
        {
          Id = this.Id,
          Version = this.Version,
          Description = this.Description,
          Availability = availability,
        };
      }
    }
    #endregion

    #region Relevance Processors
    /// <summary>
    /// Filters and ranks packages against one spec; Filter and Sorter are passed to LINQ as
    /// delegates.
    /// </summary>
    protected class RelevanceProcessor
    {
      protected readonly PackageSpec m_spec;
      protected readonly CancellationToken m_token;
      protected readonly bool m_isVersionedSpec;

      public RelevanceProcessor(PackageSpec spec, CancellationToken token)
      {
        m_spec = spec;
        m_token = token;
        m_isVersionedSpec = spec.HasVersion;
      }

      /// <summary>
      /// A versioned spec needs the exact id, ignoring case, and a matching version. Otherwise a
      /// package passes when its id contains the spec id, or when the spec id contains a package id
      /// longer than four characters, e.g. spec numpy-stubs matches numpy, but spec sixteen does
      /// not match six. A cancelled token rejects every item, so the enumeration ends quickly.
      /// </summary>
      public bool Filter(IPackageInfo pinfo)
      {
        if (m_token.IsCancellationRequested)
          return false;
        else if (m_isVersionedSpec)
          return pinfo.Id.Equals(m_spec.Id, StringComparison.OrdinalIgnoreCase) &&
              MatchesVersion(pinfo);

        return pinfo.Id.ContainsIgnoreCase(m_spec.Id) ||
          ((pinfo.Id.Length > 4) && m_spec.Id.ContainsIgnoreCase(pinfo.Id));
      }

      /// <summary>
      /// Ranks an exact id 0, a prefix 1, a suffix 2, a substring 3 and anything else last, using
      /// case-sensitive comparisons unlike Filter; e.g. for spec req, requests ranks 1 and Req
      /// ranks last. OrderBy is stable, so equal ranks keep their list order.
      /// </summary>
      public int Sorter(IPackageInfo pinfo)
      {
        string id = pinfo.Id;
        if (id.Equals(m_spec.Id))
          return 0;
        else if (id.StartsWith(m_spec.Id))
          return 1;
        else if (id.EndsWith(m_spec.Id))
          return 2;
        else if (id.Contains(m_spec.Id))
          return 3;

        return int.MaxValue;
      }

      protected virtual bool MatchesVersion(IPackageInfo pinfo)
      {
        return m_spec.Matches(pinfo.Version);
      }
    }

    /// <summary>
    /// Variant for PyPI name entries, whose Version stays empty until fetched; version matching
    /// looks up the package's metadata instead.
    /// </summary>
    protected class PyPIRelevanceProcessor : RelevanceProcessor
    {
      protected readonly PyPIPackageInfoCache m_cache;

      public PyPIRelevanceProcessor(PackageSpec spec, PyPIPackageInfoCache cache,CancellationToken token) : base(spec, token)
      {
        m_cache = cache;
      }

      /// <summary>
      /// Runs only after the exact id test in Filter passes, so at most the spec's own package is
      /// fetched; a failed fetch counts as no match.
      /// </summary>
      protected override bool MatchesVersion(IPackageInfo pinfo)
      {
        return m_cache.TryQueryPackageInfo(pinfo.Id, out var pypi) &&
          m_spec.Matches(pypi.Version);
      }
    }
    #endregion

    /// <summary>
    /// Per-connection memo of PyPI metadata, keyed by the id exactly as given, since the dictionary
    /// uses the default case-sensitive comparer.
    /// </summary>
    protected class PyPIPackageInfoCache
    {
      protected readonly object m_lock = new object();
      protected readonly IDictionary<string, PyPIPackageInfo> m_cache = new Dictionary<string, PyPIPackageInfo>();

      /// <summary>
      /// Returns the cached entry, or fetches and stores it. The fetch happens inside the lock, so
      /// concurrent callers wait on each other. A failure is stored as Failed, so that id is not
      /// retried until the cache is replaced.
      /// </summary>
      public bool TryQueryPackageInfo(string id, out PyPIPackageInfo packageInfo)
      {
        lock (m_lock)
        {
          packageInfo = null;
          if (m_cache.TryGetValue(id, out var entry) == false)
          {
            entry = QueryPyPIPackageInfo(id);
            m_cache.Add(id, entry);
          }

          if (entry == PyPIPackageInfo.Failed)
            return false;

          packageInfo = entry;
          return true;
        }
      }

      /// <summary>
      /// Downloads the package's JSON document with a 30 second timeout. Web errors, such as a 404
      /// for an unknown name, and timeouts return Failed; other exceptions, such as malformed JSON,
      /// reach the caller.
      /// </summary>
      public PyPIPackageInfo QueryPyPIPackageInfo(string identifier)
      {
        try
        {
          var request = (HttpWebRequest)WebRequest.Create($"https://pypi.org/pypi/{identifier}/json");
          request.KeepAlive = false;
          request.Timeout = 30000;

          var response = (HttpWebResponse)request.GetResponse();
          if(response.StatusCode == HttpStatusCode.OK)
          {
            using(var reader = new StreamReader(response.GetResponseStream()))
              return JsonSerializer.Deserialize<PyPIPackageData>(reader.ReadToEnd()).Info;
          }
        }
        catch (WebException)
        {
        }
        catch (TimeoutException)
        {
        }

        return PyPIPackageInfo.Failed;
      }
    }
  }
}
