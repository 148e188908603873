/*
 * Carries a tab panel command's outcome as a kind plus a message, built from shared instances and
 * factories, and converts it to Rhino's command Result.
 */
using System;
using Rhino.Collections;
using Rhino.Commands;

namespace Rhino.UI.Internal.TabPanels;

internal enum CommandResult
{
    None, Success, Failure, Exception
}

[Flags]
internal enum TabPanelCollecitonType
{
    /// <summary>
    /// The values are bit masks: Anything 10 is TabPanel 2 | ToolBar 8, and SideBar 26 is 16 | 10,
    /// which adds bit 16 to both.
    /// </summary>
    Anything = 10,
    TabPanel = 2,
    ToolBar = 8,
    SideBar = 26,
}

internal readonly record struct CommandReturnResult
{
    public CommandResult Result { get; }
    public string Message { get; }

    private CommandReturnResult(CommandResult result, string message)
    {
        Result = result;
        Message = message;
    }

    public static CommandReturnResult Empty { get; } = new(CommandResult.None, string.Empty);
    public static CommandReturnResult Success { get; } = new(CommandResult.Success, string.Empty);
    public static CommandReturnResult BadParameter { get; } = new(CommandResult.Failure, "Missing Parameter");

    public static CommandReturnResult Failure(string message) => new(CommandResult.Failure, message);
    /// <summary>
    /// This factory uses the Failure kind, not Exception, and keeps only the exception's message.
    /// </summary>
    public static CommandReturnResult Exception(Exception ex) => new(CommandResult.Failure, ex.Message);

    /// <summary>
    /// None maps to Nothing and Success to Success, while Failure, Exception and any other value
    /// map to Failure; a default instance has the None kind.
    /// </summary>
    public Result GetResult() => Result switch
    {
        CommandResult.Success => Rhino.Commands.Result.Success,
        CommandResult.None => Rhino.Commands.Result.Nothing,
        _ => Rhino.Commands.Result.Failure,
    };
}
