/*
 * The site-support virtual environment, kept in the runtime directory and set up by InitEnviron
 * when built with a runtime; None is the placeholder without a runtime.
 */
using System.IO;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public class CPythonEnvironSiteSupport : CPythonEnvironVirtual
  {
    public static CPythonEnvironSiteSupport None { get; } = new CPythonEnvironSiteSupport();

    protected const string SITE_SUPPORT_DIRNAME = "site-support";

    public CPythonEnvironSiteSupport() : base(SITE_SUPPORT_DIRNAME) { }

    public CPythonEnvironSiteSupport(CPythonRuntime runtime)
      : base(runtime, SITE_SUPPORT_DIRNAME, Path.Combine(runtime.RuntimeDirectory, SITE_SUPPORT_DIRNAME))
    {
      InitEnviron();
    }
  }
}
