/*
 * Base for environments that live in their own Python virtual environment. InitEnviron creates the
 * venv with the runtime's Python when no pyvenv.cfg exists, then reads .pth files and refreshes
 * the package list. Package queries look in the venv's site path first and then in the runtime's
 * site-packages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Rhino.Runtime.Code;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public abstract class CPythonEnvironVirtual : CPythonEnviron
  {
    protected const string PYENV_CFG_FILENAME = "pyvenv.cfg";

    public CPythonEngine Engine
    {
      get;
      protected set;
    }

    protected CPythonEnvironVirtual(string id) : base(id)
    {
    }

    protected CPythonEnvironVirtual(CPythonRuntime runtime, string id, CPythonEnvirons environs) : base(runtime, id, environs)
    {
    }

    protected CPythonEnvironVirtual(CPythonRuntime runtime, string id, string directory) : base(runtime, id, directory)
    {
    }

    protected CPythonEnvironVirtual(CPythonRuntime runtime, string directory) : base(runtime, directory)
    {
    }

    protected override IEnumerable<string> GetPackageQueryPaths()
    {
      yield return GetSitePath();

      var sitePacks = m_runtime.Environs?.SitePackages;
      if (sitePacks != null)
        yield return sitePacks.GetSitePath();
    }

    /// <summary>
    /// Follows the standard venv layout: Scripts/python.exe on Windows and bin/python elsewhere.
    /// </summary>
    protected override string GetPythonBinary()
    {
      if (RhinoCode.TargetOS == TargetOS.Windows)
        return Path.Combine(m_location, "Scripts", "python.exe");

      return Path.Combine(m_location, "bin", "python");
    }

    protected virtual void InitEnviron()
    {
      if (IsCorrupt())
        return;

      InitVirtEnv();

      UpdateFromPTHFiles(GetSitePath());
      UpdatePackageCache(DateTime.Now);
    }

    /// <summary>
    /// Skipped when pyvenv.cfg already exists or the runtime cannot install packages.
    /// --system-site-packages lets the venv see the runtime's installed packages, --clear empties
    /// the target first, and the location is quoted for paths with spaces; the run is cancelled
    /// after 30 seconds.
    /// </summary>
    protected virtual void InitVirtEnv()
    {
      if (HasVirtEnvConfig())
        return;

      if (m_runtime.SupportsPackaging == false)
        return;

      var args = new StringBuilder("-m venv");
      args.Append(" --clear");
      args.Append(" --system-site-packages");
      args.Append(" --without-scm-ignore-files");
      args.Append(" \"");
      args.Append(Location);
      args.Append("\"");

      using (var src = new System.Threading.CancellationTokenSource(30000))
        m_runtime.RunPython(args.ToString(), src.Token, null);
    }

    protected bool HasVirtEnvConfig()
    {
      return File.Exists(Path.Combine(Location, PYENV_CFG_FILENAME));
    }
  }
}
