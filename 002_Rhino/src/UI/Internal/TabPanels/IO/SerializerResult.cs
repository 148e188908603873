/*
 * Collects a serialization step's log messages and tracks failure. Any message at or above the
 * Tolerance set at construction sets IsFailure, which never resets. The tolerance-taking checks
 * instead re-test the stored messages against another threshold. Push replays another result's
 * messages through Log, so this result's own tolerance decides failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.IO;

internal record SerializerResult
{
    private List<LogMessage> PrivateMessages { get; } = new List<LogMessage>();

    public IReadOnlyList<LogMessage> Messages => PrivateMessages;

    public Severity Tolerance { get; }

    public bool IsFailure { get; private set; }

    public bool IsSuccess => !IsFailure;

    /// <summary>
    /// True only when every message is strictly below the tolerance, the exact complement of
    /// IsFailureWithTolerance for the same value.
    /// </summary>
    public bool IsSuccessWithTolerance(Severity tolerance)
    {
        if (Messages.Count == 0)
        {
            return true;
        }
        return Messages.All(m => m.Level < tolerance);
    }

    /// <summary>
    /// No messages is no failure under any tolerance.
    /// </summary>
    public bool IsFailureWithTolerance(Severity tolerance)
    {
        if (Messages.Count == 0)
        {
            return false;
        }
        return Messages.Any(m => m.Level >= tolerance);
    }

    public SerializerResult(Severity tolerance)
    {
        Tolerance = tolerance;
    }

    /// <summary>
    /// Logs only the exception message at Crit, without the stack trace that Log(Exception) keeps.
    /// </summary>
    public SerializerResult(Exception ex)
    {
        Tolerance = Severity.Err;
        Log(ex.Message, Severity.Crit);
    }

    public static SerializerResult Failure(string message = "Failure")
    {
        // Both factory results use Severity.Trace as their tolerance.
        var result = new SerializerResult(Severity.Trace);
        result.Log(message, Severity.Crit);
        return result;
    }

    public static SerializerResult Success()
    {
        return new SerializerResult(Severity.Trace);
    }

    public static SerializerResult IfNotNull(object value)
    {
        return value == null
            ? Failure("input was null")
            : Success();
    }

    public void Log(Exception ex)
    {
        var severity = Severity.Crit;
        PrivateMessages.Add(new LogMessage(ex.Message, severity, ex.StackTrace ?? string.Empty));
        if (severity >= Tolerance)
        {
            IsFailure = true;
        }
    }

    public void Log(string message, Severity severity = Severity.Err)
    {
        PrivateMessages.Add(new LogMessage(message, severity, ""));
        if (severity >= Tolerance)
        {
            IsFailure = true;
        }
    }

    public void Log(LogMessage message)
    {
        PrivateMessages.Add(message);
        if (message.Level >= Tolerance)
        {
            IsFailure = true;
        }
    }

    internal void Push(SerializerResult result)
    {
        // Pushing into itself would add to the list being enumerated, which throws, so it returns
        // early.
        if (result == this)
        {
            return;
        }
        foreach (var message in result.Messages)
        {
            Log(message);
        }
    }
}
