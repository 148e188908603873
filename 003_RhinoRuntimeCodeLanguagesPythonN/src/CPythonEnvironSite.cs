/*
 * A named virtual environment built from an id or from an existing directory; each constructor
 * runs InitEnviron at once, creating the venv if needed and loading its packages.
 */
namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public class CPythonEnvironSite : CPythonEnvironVirtual
  {
    public CPythonEnvironSite(CPythonRuntime runtime, string id, CPythonEnvirons environs)
      : base(runtime, id, environs)
    {
      InitEnviron();
    }

    public CPythonEnvironSite(CPythonRuntime runtime, string directory)
      : base(runtime, directory)
    {
      InitEnviron();
    }
  }
}
