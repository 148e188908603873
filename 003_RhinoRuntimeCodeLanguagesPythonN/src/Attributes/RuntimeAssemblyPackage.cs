/*
 * Attribute naming an engine assembly that must be copied from CPythonRuntime.AssemblyLocation
 * into a runtime's directory. IsDeployed compares the copy against the source. Deploy copies the
 * .dll over any existing file, and the .pdb as well when it is present.
 */
using System;
using System.IO;
using Rhino.Runtime.Code.Attributes;
using Rhino.Runtime.Code.Extensions;

namespace Rhino.Runtime.Code.Languages.PythonNet.Attributes
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class RuntimeAssemblyPackage : Attribute
    {
        public string AssemblyName { get; }

        /// <summary>
        /// Both file names come from AssemblyName; an assembly name of Foo gives Foo.dll and
        /// Foo.pdb.
        /// </summary>
        public string EngineDLLName => AssemblyName + ".dll";

        public string EngineDLLPDBName => AssemblyName + ".pdb";

        public RuntimeAssemblyPackage(string assemblyName)
        {
            AssemblyName = assemblyName;
        }

        /// <summary>
        /// Deployed means the target file exists and its last write time equals the source's. Any
        /// difference in time, newer or older, counts as not deployed.
        /// </summary>
        public bool IsDeployed(CPythonRuntime runtime)
        {
            string originEngine = Path.Combine(CPythonRuntime.AssemblyLocation, EngineDLLName);
            string targetEngine = Path.Combine(runtime.RuntimeDirectory, EngineDLLName);
            return File.Exists(targetEngine)
                && File.GetLastWriteTime(originEngine) == File.GetLastWriteTime(targetEngine);
        }

        public Result Deploy(CPythonRuntime runtime)
        {
            // PythonNet DLLs
            string engineDLLFile = EngineDLLName;
            string engineDLLPDBFile = EngineDLLPDBName;

            // PythonNet DLLs origin locations
            string assemblyLocation = CPythonRuntime.AssemblyLocation;
            string engineDLLOrigin = Path.Combine(assemblyLocation, engineDLLFile);
            string engineDLLPDBOrigin = Path.Combine(assemblyLocation, engineDLLPDBFile);

            // PythonNet DLLs target locations
            string runtimeLocation = runtime.RuntimeDirectory;
            string engineDLLTarget = Path.Combine(runtimeLocation, engineDLLFile);
            string engineDLLPDBTarget = Path.Combine(runtimeLocation, engineDLLPDBFile);

            if (File.Exists(engineDLLOrigin))
            {
                RhinoCode.Logger.Info("Copying python engine assembly @" + engineDLLOrigin + " -> @" + engineDLLTarget);

                // Overwrite is on so that a copy from an earlier deployment is replaced. The .pdb
                // is optional, and its absence does not fail the deploy.
                File.Copy(engineDLLOrigin, engineDLLTarget, true);
                if (File.Exists(engineDLLPDBOrigin))
                {
                    File.Copy(engineDLLPDBOrigin, engineDLLPDBTarget, true);
                }

                RhinoCode.Logger.Info("Successfully deployed engine assembly");
                return Result.Ok;
            }
            else
            {
                return Result.Fail("Missing engine assembly at $" + engineDLLOrigin);
            }
        }
    }
}
