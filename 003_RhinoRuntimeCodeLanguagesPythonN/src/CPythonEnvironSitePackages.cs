/*
 * Environment wrapping the site-packages folder inside the runtime's Python library directory
 * rather than a venv, so its site path is its location and it runs the runtime's main Python
 * executable.
 */
using System;
using System.IO;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public class CPythonEnvironSitePackages : CPythonEnviron
  {
    public static CPythonEnvironSitePackages None { get; } = new CPythonEnvironSitePackages();

    protected const string SITE_PACKAGES_DIRNAME = "site-packages";

    public CPythonEnvironSitePackages() : base(SITE_PACKAGES_DIRNAME) { }

    public CPythonEnvironSitePackages(CPythonRuntime runtime)
      : base(runtime, SITE_PACKAGES_DIRNAME, Path.Combine(runtime.PythonLibDirectory, SITE_PACKAGES_DIRNAME))
    {
      InitEnviron();
    }

    public override string GetSitePath() => Location;

    protected override string GetPythonBinary() => m_runtime.PythonExecutable;

    /// <summary>
    /// Unlike the virtual variant, this creates no venv; it only reads .pth files and the package
    /// list, and does nothing for a corrupt environment.
    /// </summary>
    protected virtual void InitEnviron()
    {
      if (IsCorrupt())
        return;

      UpdateFromPTHFiles(GetSitePath());
      UpdatePackageCache(DateTime.Now);
    }
  }
}
