/*
 * Lists the log kinds; DeployLog is marked obsolete.
 */
using Rhino.Runtime.Code.Environments;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public enum PythonRuntimeLogs
  {
    [System.Obsolete] DeployLog,
    GetPipLog,
    PipCommandLog
  }
}
