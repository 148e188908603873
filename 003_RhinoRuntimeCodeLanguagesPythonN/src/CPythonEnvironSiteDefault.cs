/*
 * The virtual environment with the fixed id default, which CPythonEnvirons hands out as its shared
 * environment; None is a placeholder without a runtime, and the other constructors set up the venv
 * through InitEnviron.
 */
using System;

using Rhino.Runtime.Code.Storage;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public class CPythonEnvironSiteDefault : CPythonEnvironVirtual
  {
    public const string DEFAULT_ENV_ID = "default";

    public static CPythonEnvironSiteDefault None { get; } = new CPythonEnvironSiteDefault();

    /// <summary>
    /// The comparison ignores case, so Default and DEFAULT also count; a null id throws.
    /// </summary>
    public static bool IsDefault(string environId)
    {
      return environId.Equals(DEFAULT_ENV_ID, StringComparison.OrdinalIgnoreCase);
    }

    public CPythonEnvironSiteDefault() : base(DEFAULT_ENV_ID) { }

    public CPythonEnvironSiteDefault(CPythonRuntime runtime, CPythonEnvirons environs)
      : base(runtime, DEFAULT_ENV_ID, environs)
    {
      InitEnviron();
    }

    public CPythonEnvironSiteDefault(CPythonRuntime runtime, string directory)
      : base(runtime, DEFAULT_ENV_ID, directory)
    {
      InitEnviron();
    }
  }
}
