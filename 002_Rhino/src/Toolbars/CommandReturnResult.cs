/*
 * Immutable outcome of a toolbar command: a CommandResult code paired with a message. The
 * constructor is private, so values come from default or from the Empty, Success and BadParameter
 * presets and the two factories. Failure and Exception both set CommandResult.Failure, and
 * Exception copies the exception's Message. A default value, such as an unset LastResult, has a
 * null Message.
 */
#nullable enable

using System;
using System.Diagnostics;

namespace Rhino.Toolbars
{
    internal readonly record struct CommandReturnResult
    {
        public static CommandReturnResult Empty { get; } = new CommandReturnResult(CommandResult.None, string.Empty);

        public static CommandReturnResult Success { get; } = new CommandReturnResult(CommandResult.Success, string.Empty);

        public static CommandReturnResult BadParameter { get; } = new CommandReturnResult(CommandResult.Failure, "Missing Parameter");

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly CommandResult _result;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string _message;

        public CommandResult Result => _result;
        public string Message => _message;

        private CommandReturnResult(CommandResult result, string message)
        {
            _result = result;
            _message = message;
        }

        public static CommandReturnResult Failure(string message) => new CommandReturnResult(CommandResult.Failure, message);

        public static CommandReturnResult Exception(Exception ex) => new CommandReturnResult(CommandResult.Failure, ex.Message);
    }
}
