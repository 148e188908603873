using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  /// <summary>
  /// Python package with version range specifications have been replaced with command line 
  /// arguments to 'pip install' as 'id' this class stores the specific resolved CPythonPackageSpec
  /// package specs
  /// </summary>
  public class CPythonPackageArgsSpec : CPythonPackageSpec
  {
    /// <summary>
    /// Empty when the arguments alone are stored, otherwise the specs they resolve to.
    /// </summary>
    protected CPythonPackageSpec[] m_specs;

    /// <summary>
    /// Package references a specification of arguments to pass to 'pip download/install'.
    /// </summary>
    /// <param name="args"></param>
    public CPythonPackageArgsSpec(string args)
    {
      // The whole argument text is kept as Id and returned unchanged by GetArguments.
      Id = args;
      m_specs = Array.Empty<CPythonPackageSpec>();
    }

    public CPythonPackageArgsSpec(string args, CPythonPackageSpec pkgSpec)
    {
      Id = args;
      m_specs = new[] { pkgSpec };
    }

    public CPythonPackageArgsSpec(string args, IEnumerable<CPythonPackageSpec> pkgSpecs)
    {
      Id = args;
      m_specs = pkgSpecs.ToArray();
    }

    /// <summary>
    /// Package references are saved as arguments to 'pip download'.
    /// </summary>
    /// <returns>arguments to 'pip download'.</returns>
    public string GetArguments()
    {
      return Id;
    }

    /// <summary>
    /// Referenced package specifications.
    /// </summary>
    /// <returns>package spec references.</returns>
    public IEnumerable<CPythonPackageSpec> GetPackageSpecs()
    {
      return m_specs.AsEnumerable();
    }
  }
}
