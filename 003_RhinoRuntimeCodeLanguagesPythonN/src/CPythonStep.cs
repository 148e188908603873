/*
 * Reports Python startup progress: each step begun through this context advances a counter and
 * passes the step's message and a completed fraction to the ICPython status.
 */
using Rhino.Runtime.Code.Execution;
using System;
using System.Linq;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
    public readonly struct CPythonStep
    {
        public string Message { get; }

        public CPythonStep(string message)
        {
            Message = message;
        }
    }

    public class CPythonStartupContext
    {
        private readonly ICPython _python;

        private float _steps;
        /// <summary>
        /// The constructor replaces this value with the count of public static step properties,
        /// plus one per package, plus one.
        /// </summary>
        private float _totalSteps = 7;

        public CPythonStartupContext(ICPython python)
        {
            _python = python;

            // Reflection counts the seven step properties below, so adding one enlarges the total;
            // with three packages the total is 7 + 3 + 1 = 11.
            _totalSteps = typeof(CPythonStartupContext).GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).Count();
            _totalSteps += python.Packages.Count;
            _totalSteps++;
        }

        public void BeginStep(CPythonStep step)
        {
            _steps++;

            // The fraction is steps begun over total steps; with 11 total, the first step reports
            // 1/11.
            _python.Status.BeginStep(step.Message, _steps / _totalSteps);
        }
        public void BeginOptionalStep(CPythonStep step)
        {
            // Raising the total first gives an unplanned step room in the denominator.
            _totalSteps++;

            BeginStep(step);
        }

        public static CPythonStep CreatingPythonEnvionment { get; } = new CPythonStep("Creating Python Environment");
        public static CPythonStep DeployingPythonRuntime { get; } = new CPythonStep("Deploying Python");
        public static CPythonStep DeployingPythonEngine { get; } = new CPythonStep("Deploying Python Engine");
        public static CPythonStep DeployingPythonPackages { get; } = new CPythonStep("Deploying Python Packages");
        public static CPythonStep SavingConfigs { get; } = new CPythonStep("Saving Configurations");
        public static CPythonStep InitializingRuntime { get; } = new CPythonStep("Initializing Runtime");
        public static CPythonStep StartingPythonLanguageServer { get; } = new CPythonStep("Starting Python Language Server");
    }
}
