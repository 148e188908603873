/*
 * Attribute for the zipped CPython binaries embedded in this assembly, and for their deployment
 * into a runtime's directory. Deploy first clears the directory through Uninstall, unpacks the
 * archive and marks the Python executable as runnable. It then bootstraps pip with an embedded
 * get-pip.py. When online, it asks for the latest pip, setuptools and wheel under a time limit;
 * when offline, or after that attempt fails, it installs the embedded wheel files instead. Helper
 * files extracted for this step go through EmbeddedResourceContext, which deletes each one when
 * disposed. IsDeployed only checks that a few expected paths exist.
 */
using Rhino.Runtime.Code.Attributes;
using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Exceptions;
using Rhino.Runtime.Code.Extensions;
using Rhino.Runtime.Code.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Rhino.Runtime.Code.Languages.PythonNet.Attributes
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class RuntimeBinariesPackage : EmbeddedResource
    {
        /// <summary>
        /// Source assembly for get-pip.py, pip.ini and the fallback wheels.
        /// </summary>
        private readonly static Assembly s_assembly = typeof(RuntimeBinariesPackage).Assembly;

        /// <summary>
        /// Time limit for the online pip install, converted to 30 * 1000 = 30000 ms for the
        /// cancellation token.
        /// </summary>
        const int TIMEOUT_SECS = 30;

        public RuntimeBinariesPackage(string key) : base(typeof(RuntimeBinariesPackage).Assembly, key)
        {
        }

        /// <summary>
        /// Every listed path is resolved under RuntimeDirectory and must exist. A single missing
        /// folder or file makes the runtime count as not deployed.
        /// </summary>
        public bool IsDeployed(CPythonRuntime runtime)
        {
            IEnumerable<string> rootDirs = new List<string> {
                "lib/python3.9"
            }.Select(d => Path.Combine(runtime.RuntimeDirectory, d));
            IEnumerable<string> rootFiles = new List<string> {
                "python3.9",
                "libpython3.9.dylib"
            }.Select(f => Path.Combine(runtime.RuntimeDirectory, f));

            return rootDirs.All(d => Directory.Exists(d))
                && rootFiles.All(f => File.Exists(f));
        }

        public Result Deploy(CPythonRuntime runtime)
        {
            // Clearing first keeps files from a previous runtime from mixing with the new archive.
            // If clearing fails, nothing is extracted.
            Result uninstallResult = Uninstall(runtime);
            if (uninstallResult.Failure)
            {
                return Result.FailWith(uninstallResult);
            }

            ExtractZipResult extractResult = base.ExtractZipTo(runtime.RuntimeDirectory, overwrite: true);

            if (extractResult.Success)
            {
                // Before, mark python as executable
                RhinoCode.Logger.Info($"Marking python binary as executable: {runtime.PythonExecutable}");
                // The chmod runs through bash so that RunPython can launch the executable below. A
                // nonzero exit stops the deploy before pip is touched.
                var result = RhinoCode.RunProcess("/bin/bash", $"-c \"/bin/chmod +x {runtime.PythonExecutable}\"");
                if (result.ExitCode != 0)
                {
                    string message = "Error marking python binary as executable: " + runtime.PythonExecutable;
                    RhinoCode.Logger.Error(message);
                    return Result.Fail(message);
                }

                StringBuilder pipArgs = new StringBuilder("get-pip.py");
                pipArgs.Append(" --no-warn-script-location");

                // get-pip.py is removed from the runtime directory when this block ends, whether
                // or not pip installed. pip.ini is extracted inside the block but is not tied to a
                // context, so it stays.
                using (var getpip = new EmbeddedResourceContext("get-pip.py", runtime.RuntimeDirectory))
                {
                    if (!getpip.TryPrepare(out Result getipResult)) { return getipResult; }

                    ExtractTo(s_assembly, "pip.ini", runtime.RuntimeDirectory, "pip.ini");

                    // Stays false when there is no internet or when the online run exits nonzero;
                    // both cases fall through to the embedded wheels.
                    bool installedPip = false;
                    if (runtime.HasInternet)
                    {
                        RhinoCode.Logger.Info("Installing pip (get-pip)");
                        pipArgs.Append(" pip setuptools wheel");
                        // This token source is passed to RunPython and cancels it after
                        // TIMEOUT_SECS.
                        using var source = new CancellationTokenSource(TIMEOUT_SECS * 1000);
                        // SetupPIPEnvironmentVariables prepares the child process's environment
                        // for pip before it starts.
                        var pipResult = runtime.RunPython(pipArgs.ToString(), source.Token, startInfo =>
                        {
                            CPythonEnviron.SetupPIPEnvironmentVariables(runtime, startInfo);
                        });
                        if (pipResult.ExitCode != 0)
                        {
                            RhinoCode.Logger.Error("Failed to install latest pip | " + pipResult.Output + "\n" + pipResult.Error);
                        }
                        installedPip = pipResult.ExitCode == 0;
                    }

                    // Each wheel is extracted beside get-pip.py and deleted again when this block
                    // ends. If any extraction fails, the deploy returns that failure, and the
                    // contexts already created still clean up.
                    if (!installedPip)
                    {
                        using var wheelPip = new EmbeddedResourceContext("pip-24.2-py3-none-any.whl", runtime.RuntimeDirectory);
                        using var wheelSetuptools = new EmbeddedResourceContext("setuptools-75.1.0-py3-none-any.whl", runtime.RuntimeDirectory);
                        using var wheelWheel = new EmbeddedResourceContext("wheel-0.44.0-py3-none-any.whl", runtime.RuntimeDirectory);

                        if (!wheelPip.TryPrepare(out Result pipResult)) { return pipResult; }
                        if (!wheelSetuptools.TryPrepare(out Result setupResult)) { return setupResult; }
                        if (!wheelWheel.TryPrepare(out Result wheelResult)) { return wheelResult; }

                        RhinoCode.Logger.Info("Installing pip (embedded)");

                        // In this branch get-pip.py also receives the local wheel file names as
                        // arguments.
                        pipArgs.Append(' ');
                        pipArgs.Append("pip-24.2-py3-none-any.whl");
                        pipArgs.Append(' ');
                        pipArgs.Append("setuptools-75.1.0-py3-none-any.whl");
                        pipArgs.Append(' ');
                        pipArgs.Append("wheel-0.44.0-py3-none-any.whl");

                        // No cancellation token is used here, so this local install runs without a
                        // time limit.
                        ProcessResult installWheels = runtime.RunPython(pipArgs.ToString(), CancellationToken.None, pinfo =>
                        {
                            CPythonEnviron.SetupPIPEnvironmentVariables(runtime, pinfo);
                        });

                        if (installWheels.ExitCode != 0)
                        {
                            RhinoCode.Logger.Error("Failed to install pip from wheels | " + installWheels.Output + "\n" + installWheels.Error);
                            return Result.Fail("Failed to install pip (embedded)");
                        }
                    }
                }

                RhinoCode.Logger.Info("Successfully installed python runtime to " + runtime.RuntimeDirectory);
                return Result.Ok;
            }

            return Result.FailWith(extractResult);
        }

        /// <summary>
        /// Any exception while clearing is logged in full and turned into a failed Result, which
        /// Deploy returns without extracting anything. A runtime directory that does not exist
        /// counts as success.
        /// </summary>
        public Result Uninstall(CPythonRuntime runtime)
        {
            try
            {
                RhinoCode.Logger.Info("Clearing exiting runtime");

                if (Directory.Exists(runtime.RuntimeDirectory))
                {
                    runtime.RuntimeDirectory.DeleteContents(true);
                }

                RhinoCode.Logger.Info("Successfully uninstalled existing runtime at " + runtime.RuntimeDirectory);
                return Result.Ok;
            }
            catch (Exception ex) {
                RhinoCode.Logger.Error($"Error clearing existing runtime | {ex}");
                return Result.Fail("Error clearing existing runtime");
            }
        }

        private sealed class EmbeddedResourceContext : IDisposable
        {
            private readonly string _key;
            private readonly string _target;

            public EmbeddedResourceContext(string key, string targetPath)
            {
                _key = key;
                _target = targetPath;
            }

            /// <summary>
            /// Extracts the resource under its own key name into the target folder. On failure, the
            /// result is wrapped with FailWith and false is returned.
            /// </summary>
            public bool TryPrepare(out Result result)
            {
                result = ExtractTo(s_assembly, _key, _target, _key);
                if (result.Failure)
                {
                    result = Result.FailWith(result);
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Runs on scope exit whether or not TryPrepare succeeded, and removes the file at the
            /// target folder joined with the key.
            /// </summary>
            public void Dispose()
            {
                Path.Combine(_target, _key).TryDeleteFile();
            }
        }
    }
}
