/*
 * Marks a class with the name of a Python engine assembly and copies that DLL from
 * CPythonRuntime.AssemblyLocation into a runtime's directory, along with its PDB when one exists.
 * IsDeployed compares the last-write times of the source and destination DLLs. Deploy overwrites
 * the destination DLL and PDB.
 */
using System;
using System.IO;

using Rhino.Runtime.Code.Runtimes;

namespace Rhino.Runtime.Code.Languages.PythonNet.Attributes
{
  [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
  public sealed class CPythonRuntimeAssembly : Attribute
  {
    public string AssemblyName { get; }

    /// <summary>
    /// Both file names derive from AssemblyName; for example, the name "Engine" yields "Engine.dll"
    /// and "Engine.pdb".
    /// </summary>
    public string EngineDLLName => AssemblyName + ".dll";
    public string EngineDLLPDBName => AssemblyName + ".pdb";

    public CPythonRuntimeAssembly(string assemblyName)
    {
      AssemblyName = assemblyName;
    }

    public bool IsDeployed(CPythonRuntime runtime)
    {
      string srcDllPath = Path.Combine(CPythonRuntime.AssemblyLocation, EngineDLLName);
      string dstDllPath = Path.Combine(runtime.RuntimeDirectory, EngineDLLName);

      DateTime srcLastWrite = File.GetLastWriteTime(srcDllPath);
      DateTime dstLastWrite = File.GetLastWriteTime(dstDllPath);

      // The DLL counts as deployed only if the destination exists and its last-write time matches
      // the source's exactly, so any change to either file, newer or older, makes this false.
      return File.Exists(dstDllPath) && srcLastWrite == dstLastWrite;
    }

    public Result Deploy(CPythonRuntime runtime)
    {
      string engineDLLName = EngineDLLName;
      string engineDLLPDBName = EngineDLLPDBName;

      string assemblyLocation = CPythonRuntime.AssemblyLocation;
      string srcDllPath = Path.Combine(assemblyLocation, engineDLLName);
      string srcDllPdbPath = Path.Combine(assemblyLocation, engineDLLPDBName);

      string runtimeDirectory = runtime.RuntimeDirectory;
      string dstDllPath = Path.Combine(runtimeDirectory, engineDLLName);
      string dstDllPdbPath = Path.Combine(runtimeDirectory, engineDLLPDBName);

      if (File.Exists(srcDllPath))
      {
        RhinoCode.Logger.Info($"Copying python engine assembly @{srcDllPath} -> @{dstDllPath}");
        // Overwriting replaces any stale copy from an earlier deploy. The PDB is optional, and its
        // absence does not fail the deploy.
        File.Copy(srcDllPath, dstDllPath, overwrite: true);
      
        if(File.Exists(srcDllPdbPath))
        { File.Copy(srcDllPdbPath, dstDllPdbPath, overwrite: true); }

        RhinoCode.Logger.Info($"Successfully deployed engine assembly");
        return Result.Ok;
      }

      // When the source DLL is absent, the runtime directory is left untouched, even if a PDB
      // exists.
      return Result.Fail($"Missing engine assembly at ${srcDllPath}");
    }
  }
}
