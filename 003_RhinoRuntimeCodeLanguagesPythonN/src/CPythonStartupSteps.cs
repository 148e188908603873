/*
 * Reports CPython startup progress as a fraction of steps begun over steps expected. Each
 * BeginStep increments the counter and reports the new ratio to the language's ProgressStatus.
 * BeginOptionalStep first raises the total, so that steps which only happen sometimes still count
 * toward the ratio.
 */
namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public readonly struct Step
  {
    public string Message { get; }

    public Step(string message)
    {
      Message = message;
    }
  }

  public sealed class CPythonStartupSteps
  {
    public static Step InitializingRuntime { get; }            = new("Initializing Python Runtime");
    public static Step CreatingPythonEnvionment { get; }       = new("Creating Python Environment");
    public static Step DeployingPythonRuntime { get; }         = new("Installing Python Runtime");
    public static Step DeployingPythonEngine { get; }          = new("Installing Python Engine");
    public static Step DeployingPythonPackages { get; }        = new("Installing Python Packages");
    public static Step DeployingPythonSupportPackages { get; } = new("Installing Python Support Packages");
    public static Step FixingLocaleModule { get; }             = new("Preparing Locale Module");
    public static Step FixingSSLContext { get; }               = new("Preparing SSL Certificates");
    public static Step PreparingPackageSpecParser { get; }     = new("Preparing Package Spec Parser");
    public static Step SavingConfigs { get; }                  = new("Saving Configurations");
    public static Step StartingPythonLanguageServer { get; }   = new("Starting Python Language Server");

    /// <summary>
    /// The constructor adds one more, so the total starts at 3. The first BeginStep reports 1/3,
    /// about 0.33. An optional step begun next raises the total to 4 and reports 2/4 = 0.5.
    /// </summary>
    private const int FIXED_STEPS = 2;
    private readonly ProgressStatus<ILanguage> _status;
    /// <summary>
    /// Stored as floats so that _steps / _totalSteps is a fractional division, not an integer one.
    /// </summary>
    private float _steps;
    private float _totalSteps = FIXED_STEPS;

    public CPythonStartupSteps(ICPython python)
    {
      _totalSteps++;
      _status = python.Status;
    }

    public void BeginStep(Step step)
    {
      _steps++;
      _status.BeginStep(step.Message, _steps / _totalSteps);
    }

    public void BeginOptionalStep(Step step)
    {
      _totalSteps++;
      BeginStep(step);
    }
  }
}
