
/*
 * Trace callback taking a frame, an event name and arguments, and returning a TraceDelegate.
 */
namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public delegate TraceDelegate TraceDelegate(dynamic execFrame, string execEvent, dynamic execArgs);
}
