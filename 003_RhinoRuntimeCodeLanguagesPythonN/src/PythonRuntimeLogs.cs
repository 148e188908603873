using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Extensions;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  /// <summary>
  /// Names the separate logs for get-pip runs and for pip commands.
  /// </summary>
  public enum PythonRuntimeLogs
  {
    GetPipLog,
    PipCommandLog
  }
}
