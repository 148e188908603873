/*
 * A Python source module bound to one CPython runtime. It resolves packages through the runtime's
 * Environs and asks the runtime to reload the module by name whenever its library changes.
 */
using Rhino.Runtime.Code.Environments;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  internal class CPythonSourceModule : PythonSourceModule
  {
    private readonly CPythonRuntime _runtime;

    public CPythonSourceModule(LanguageSpec languageSpec, CPythonRuntime runtime, string name) : base(languageSpec, name, new CPythonPackageSpecifier(runtime.Environs))
    {
      _runtime = runtime;
    }

    public CPythonSourceModule(ILanguageLibrary library, CPythonRuntime runtime) : base(library.LanguageSpec, library, new CPythonPackageSpecifier(runtime.Environs))
    {
      _runtime = runtime;
    }

    protected override void OnLibraryChanged()
    {
      // The runtime reloads the module before the base handling runs.
      _runtime.ReloadModule(Name);
      base.OnLibraryChanged();
    }
  }
}
