/*
 * Keeps the set of Python environments for one runtime. The constructor creates the site-envs
 * folder, builds the site-packages and site-support environments, and loads one environment per
 * subfolder, deleting any that report themselves corrupt. The default environment is created on
 * first use of Shared and backs every connection. Directives join the given specs into one package
 * string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Storage;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public class CPythonEnvirons : Environs<CPythonEnviron,CPythonPackageSpec,CPythonPackage,CPythonEnvironConnection>
  {
    /// <summary>
    /// Registered environments; site-packages is included but hidden by QueryEnvirons, and the
    /// SiteSupport instance is not added here.
    /// </summary>
    protected readonly HashSet<CPythonEnviron> m_envs = new HashSet<CPythonEnviron>();
    protected readonly CPythonRuntime m_runtime;

    /// <summary>
    /// Backs None: with no runtime, Shared returns the default placeholder and EnsureReady throws
    /// on create calls.
    /// </summary>
    private CPythonEnvirons()
    {
      m_runtime = null;
      Location = string.Empty;
      SitePackages = CPythonEnvironSitePackages.None;
      SiteSupport = CPythonEnvironSiteSupport.None;
    }

    public CPythonEnvirons(CPythonRuntime runtime)
    {
      m_runtime = runtime;
      Location = Path.Combine(m_runtime.RuntimeDirectory, "site-envs");
      Location.EnsureDirectory();

      SitePackages = new CPythonEnvironSitePackages(m_runtime);
      SiteSupport = new CPythonEnvironSiteSupport(m_runtime);
      m_envs.Add(SitePackages);

      foreach (var dir in Directory.GetDirectories(Location))
      {
        var ev = CreateEnvironFromLocation(dir);
        // A corrupt folder is removed from disk; DeleteEnviron then returns false because the
        // folder was never added, and that result is ignored.
        if (ev.IsCorrupt())
          DeleteEnviron(ev);
        else
          m_envs.Add(ev);
      }
    }

    public static CPythonEnvirons None { get; } = new CPythonEnvirons();

    public string Location { get; }
    public CPythonEnvironSitePackages SitePackages { get; }
    public CPythonEnvironSiteSupport SiteSupport { get; }
    public IEnumerable<string> SearchPaths => SitePackages.GetSearchPaths();

    public override EnvironsIdentity Id { get; } = new EnvironsIdentity("PyPI", "rhinocode.builtin.pip");

    /// <summary>
    /// Returns the registered default environment, creating and registering it on first access; the
    /// lookup by id is case-sensitive.
    /// </summary>
    public override CPythonEnviron Shared
    {
      get
      {
        if (m_runtime == null)
          return CPythonEnvironSiteDefault.None;

        var found = OfIdentity(CPythonEnvironSiteDefault.DEFAULT_ENV_ID);
        if (found != null)
          return found;

        found = new CPythonEnvironSiteDefault(m_runtime, this);
        m_envs.Add(found);

        return found;
      }
    }

    public override IEnumerable<CPythonEnviron> QueryEnvirons()
    {
      var sitePackages = SitePackages;
      foreach (var ev in m_envs)
      {
        if (ev.Equals(sitePackages) == false)
          yield return ev;
      }
    }

    /// <summary>
    /// Matches the id exactly and case-sensitively, unlike the duplicate check in CreateEnviron.
    /// </summary>
    public override CPythonEnviron OfIdentity(string environId)
      => m_envs.FirstOrDefault(e => e.Id == environId);

    /// <summary>
    /// Throws when any environment already has the id, ignoring case. For the id default this
    /// returns Shared, which registers itself, so the Add below leaves the set unchanged.
    /// </summary>
    public override CPythonEnviron CreateEnviron(string environId)
    {
      if (m_envs.Any(e => e.Id.Equals(environId, StringComparison.OrdinalIgnoreCase)))
        throw new Exception($"Environment \"{environId}\" already exists");

      EnsureReady();
      var cpyEnv = CreateEnvironFromId(environId);
      m_envs.Add(cpyEnv);

      return cpyEnv;
    }

    /// <summary>
    /// Deletes the folder first and then the set entry; returns true only when an entry was
    /// removed, and logs and returns false on any error.
    /// </summary>
    public override bool DeleteEnviron(CPythonEnviron environ)
    {
      try
      {
        if (Directory.Exists(environ.Location))
          Directory.Delete(environ.Location, recursive: true);

        var toRemove = m_envs.FirstOrDefault(e => e.Equals(environ));
        if (toRemove != null)
          return m_envs.Remove(toRemove);
      }
      catch(Exception ex)
      {
        RhinoCode.Logger.Error($"Error deleting environ {environ} | {ex.Message}");
      }

      return false;
    }

    public IEnumerable<CPythonPackageSpec> Parse(string specText)
      => CPythonPackageSpec.Parse(m_runtime, specText);

    public override IEnumerable<PackageSpecDirective> GetDirectives(string directiveText)
    {
      var cpySpecs = Parse(directiveText);
      yield return CreateDirectiveOfFamily(cpySpecs, GetPackageStrings(cpySpecs));
    }
    /// <summary>
    /// Package infos become specs and go through the spec overload.
    /// </summary>
    public override IEnumerable<PackageSpecDirective> GetDirectives(IEnumerable<IPackageInfo> pkgInfos)
      => GetDirectives(pkgInfos.Select(pi => new CPythonPackageSpec(pi)));

    public override IEnumerable<PackageSpecDirective> GetDirectives(IEnumerable<PackageSpec> pkgSpecs)
    {
      yield return CreateDirectiveOfFamily(pkgSpecs, GetPackageStrings(pkgSpecs));
    }

    public override CPythonEnvironConnection Connect(ConnectionContext context) => new CPythonEnvironConnection(Shared, context);

    protected CPythonEnviron CreateEnvironFromId(string environId)
    {
      if (CPythonEnvironSiteDefault.IsDefault(environId))
        return Shared;

      return new CPythonEnvironSite(m_runtime, environId, this);
    }

    protected CPythonEnviron CreateEnvironFromLocation(string directory)
    {
      EnsureReady();

      if (CPythonEnvironSiteDefault.IsDefault(
        CPythonEnviron.ParseId(directory)))
        return new CPythonEnvironSiteDefault(m_runtime, directory);

      return new CPythonEnvironSite(m_runtime, directory);
    }

    /// <summary>
    /// Joins each spec's package string with single spaces, e.g. two specs giving numpy and
    /// requests produce numpy requests; no specs give an empty string.
    /// </summary>
    protected static string GetPackageStrings(IEnumerable<PackageSpec> pkgSpecs)
    {
      var sb = new StringBuilder();
      foreach (var spec in pkgSpecs)
      {
        sb.Append(spec.ToPackageString());
        sb.Append(' ');
      }

      return sb.ToString().Trim();
    }

    /// <summary>
    /// Guards calls that need a runtime, which only the None instance lacks.
    /// </summary>
    protected void EnsureReady()
    {
      if (m_runtime == null)
        throw new EnvironException("Python 3 package manager is not initialized, possibly due to runtime initialization error.");
    }
  }
}
