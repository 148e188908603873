namespace Rhino.UI.Internal.TabPanels.IO;

/// <summary>
/// How a library read can fail.
/// The caller switches on this rather than catching exceptions, so that each
/// expected failure is a value the UI can render specifically.  A missing file,
/// a file still locked by a half-finished crash record, and a permissions denial
/// are three different situations with three different responses, even though
/// all three are a read that did not return text.
/// </summary>
internal interface IReadError
{
  /// <summary>The file is gone.  The usual outcome of dangling a deleted library.</summary>
  internal record struct NotFound : IReadError;

  /// <summary>The enclosing drive, share, or network path is unreachable.</summary>
  internal record struct Offline : IReadError;

  /// <summary>
  /// Held open by somebody else.  <paramref name="Attempts"/> is how many reads were
  /// tried before giving up, for the message.  Expected to be transient.
  /// </summary>
  internal record struct Locked(int Attempts) : IReadError;

  /// <summary>Exists, but this process is not permitted to read it.</summary>
  internal record struct AccessDenied : IReadError;

  /// <summary>
  /// Any other I/O trouble.  The message is carried through for a status line, but the
  /// UI matches on the case, not on the string.
  /// </summary>
  internal record struct IOFailure(string Reason) : IReadError;
}
