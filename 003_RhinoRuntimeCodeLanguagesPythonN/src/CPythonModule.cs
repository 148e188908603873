/*
 * Ties a Python module to a CPython runtime. Source libraries are created against that runtime,
 * and a library change makes the runtime reload the module by name before the base change handling
 * runs.
 */
using System;
using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Execution;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public class CPythonModule : PythonModule
  {
    protected readonly CPythonRuntime m_runtime;

    public CPythonModule(LanguageSpec languageSpec, CPythonRuntime runtime, Uri uri)
      : base(languageSpec, uri, new CPythonPackageSpecifier(runtime.Environs))
    {
      m_runtime = runtime;
    }

    public override LanguageSourceLibrary CreateSourceLibrary()
    {
      return new CPythonSourceModule(this, m_runtime);
    }

    protected override void OnLibraryChanged()
    {
      m_runtime.ReloadModule(Name);

      //  ensure our own events are raised
      base.OnLibraryChanged();
    }
  }
}
