/*
 * One logged message with severity and optional stack trace; ToString omits the trace.
 */
namespace Rhino.UI.Internal.TabPanels.IO;

internal record struct LogMessage(string Message, Severity Level, string StackTrace = "")
{
    public override readonly string ToString() => $"{Level} : {Message}";
}
