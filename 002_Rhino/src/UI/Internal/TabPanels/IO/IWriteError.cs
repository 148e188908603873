namespace Rhino.UI.Internal.TabPanels.IO;

/// <summary>
/// How a library write can fail.  Each is something the caller expects and can
/// usually recover from by a retry, so they are values rather than throws.
/// </summary>
internal interface IWriteError
{
  /// <summary>
  /// The file changed on disk since <paramref name="OnDisk"/> was read.  Means a
  /// concurrent edit; the recovery is reload-and-reapply, not retry-with-force.
  /// <see cref="OnDisk"/> is null when there was no file to have changed.
  /// </summary>
  public record struct Conflict(WriteStamp? OnDisk) : IWriteError;

  /// <summary>
  /// Held open by something else at every attempt, for the whole retry budget.
  /// <paramref name="Attempts"/> is how many were made.
  /// </summary>
  public record struct Locked(int Attempts) : IWriteError;

  /// <summary>
  /// Offline, AccessDenied and DiskFull carry no data; the case alone tells the UI what to show.
  /// </summary>
  public record struct Offline : IWriteError;
  public record struct AccessDenied : IWriteError;
  public record struct DiskFull : IWriteError;
  /// <summary>
  /// Reason is carried for display only, as with IOFailure.
  /// </summary>
  public record struct PathInvalid(string Reason) : IWriteError;

  /// <summary>Any other I/O trouble.  Carried for display; the UI matches the case, not the string.</summary>
  public record struct IOFailure(string Reason) : IWriteError;
}
