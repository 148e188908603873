/*
 * Copies a named engine assembly, and its .pdb if one exists, from CPythonRuntime.AssemblyLocation
 * into a runtime's RuntimeDirectory, and checks whether that copy is current. IsDeployed and
 * Deploy each build the same paths from AssemblyName plus ".dll", so a caller can test with
 * IsDeployed and then call Deploy only when it returns false.
 */
using System.IO;


namespace Rhino.Runtime.Code.Languages.PythonNet.Packages
{
  public sealed class RuntimeAssemblyPackage
  {
    public string AssemblyName { get; }
    public string TypeName { get; }

    public RuntimeAssemblyPackage(string assemblyName, string typeName)
    {
      AssemblyName = assemblyName;
      TypeName = typeName;
    }

    /// <summary>
    /// Returns true only when the runtime copy exists and its last write time exactly equals the
    /// source file's; a copy that is older or newer both count as not deployed.
    /// </summary>
    public bool IsDeployed(CPythonRuntime runtime)
    {
      var file_name = AssemblyName + ".dll";
      var asm_file = Path.Combine(CPythonRuntime.AssemblyLocation, file_name);
      var run_file = Path.Combine(runtime.RuntimeDirectory, file_name);

      var exists = File.Exists(run_file);
      return exists && File.GetLastWriteTime(asm_file) == File.GetLastWriteTime(run_file);
    }

    /// <summary>
    /// Existing files in the runtime directory are overwritten. A missing .pdb is skipped without
    /// error, but a missing .dll returns a failed Result and copies nothing.
    /// </summary>
    public Result Deploy(CPythonRuntime runtime)
    {
      var file_name = AssemblyName + ".dll";
      var asm_pdbname = AssemblyName + ".pdb";

      var asm_dir = CPythonRuntime.AssemblyLocation;
      var asm_file = Path.Combine(asm_dir, file_name);
      var asm_pdb = Path.Combine(asm_dir, asm_pdbname);

      var runtime_dir = runtime.RuntimeDirectory;
      var runtime_file = Path.Combine(runtime_dir, file_name);
      var runtime_pdb = Path.Combine(runtime_dir, asm_pdbname);

      if (File.Exists(asm_file))
      {
        RhinoCode.Logger.Info("Copying python engine assembly @" + asm_file + " -> @" + runtime_file);
        File.Copy(asm_file, runtime_file, true);

        if (File.Exists(asm_pdb))
          File.Copy(asm_pdb, runtime_pdb, true);

        RhinoCode.Logger.Info("Successfully deployed engine assembly");
        return Result.Ok;
      }

      return Result.Fail("Missing engine assembly at $" + asm_file);
    }
  }
}
