/*
 * Writes a file by staging the caller's content in a uniquely named temp file beside the target
 * and then replacing or moving it over the target. Reads a file by buffering its whole content
 * before handing it to the caller. Both return a WriteStamp, and Write can first compare the
 * current stamp with an expected one, reporting a Conflict when they differ. Classified I/O
 * failures come back as typed errors in a Result, and sharing, lock and network errors are retried
 * with doubling delays. File reads, writes, stats, moves and deletes go through the swappable Ops,
 * while directory checks and creation call System.IO directly.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;

namespace Rhino.UI.Internal.TabPanels.IO
{
    /// <summary>
    /// Stream-scoped file transaction: the caller supplies a content action,
    /// the transaction feeds it the output (creating the parent folder) and atomically swaps the
    /// staged temp into place, returning the new stamp.
    /// </summary>
    internal sealed class ReadWriteStream
    {
        /// <summary>
        /// Retries allowed after the first try, so a persistently busy file gets six tries. Attempt
        /// counts 0 through 4 pass the attempt &lt; MaxAttempts filter, and the final error reports
        /// 5.
        /// </summary>
        private const int MaxAttempts = 5;

        /// <summary>
        /// Static and settable, so replacing the IFileOps implementation changes file access for
        /// every caller of this class.
        /// </summary>
        internal static IFileOps Ops { get; set; } = new SystemFileOps();

        /// <summary>Atomically replaces (or creates) <paramref name="path"/> with the content the caller writes to the stream.</summary>
        public static Result<WriteStamp, IWriteError> Write(
            string path, Action<Stream> writeContent, WriteStamp? expectedVersion = null,
            CancellationToken cancellationToken = default)
        {
            // Checked before anything touches the disk, so a cancelled save creates no folder or
            // temp file.
            cancellationToken.ThrowIfCancellationRequested();

            string fullPath;
            try
            {
                // Malformed input becomes PathInvalid instead of an exception, and the checks
                // below all work on the resolved absolute form.
                fullPath = Path.GetFullPath(path);
            }
            catch (Exception ex) when (ex is ArgumentException or PathTooLongException or NotSupportedException)
            {
                return Err(new IWriteError.PathInvalid(ex.Message));
            }

            // An existing folder at the target is refused before any parent is created or temp is
            // written.
            if (Directory.Exists(fullPath))
                return Err(new IWriteError.PathInvalid("Path is a directory."));

            var parent = Path.GetDirectoryName(fullPath);
            // GetDirectoryName gives null or empty for a root such as C:\, which leaves nowhere to
            // stage the temp.
            if (string.IsNullOrEmpty(parent))
                return Err(new IWriteError.PathInvalid("Path has no directory."));

            if (!Directory.Exists(parent))
            {
                try { Directory.CreateDirectory(parent); }
                catch (UnauthorizedAccessException) { return Err(new IWriteError.AccessDenied()); }
                catch (IOException ex) { return Err(new IWriteError.IOFailure(ex.Message)); }
            }

            // The temp keeps the target name and adds a dashless GUID, e.g. report.txt becomes
            // report.txt.<32 hex digits>.tmp in the same folder. Concurrent saves of one file
            // therefore never share a temp, and the swap stays within one directory.
            var tempPath = Path.Combine(
                parent,
                Path.GetFileName(fullPath) + "." + Guid.NewGuid().ToString("N") + ".tmp");

            try
            {
                // When the caller passes the stamp it last saw, the save stops with Conflict
                // before writing if the file has since changed or vanished.
                if (expectedVersion is { } expected)
                {
                    var check = CheckUnchanged(fullPath, expected);
                    if (check.IsErr)
                        return Err(check);
                }

                // Content is written and flushed to the temp first, so a failing writer or a full
                // disk leaves the target untouched.
                var staged = WriteTemp(tempPath, writeContent);
                if (staged.IsErr)
                    return Err(staged);

                var swapped = SwapWithRetry(tempPath, fullPath, cancellationToken);
                if (swapped.IsErr)
                    return Err(swapped);

                // The returned stamp is read back after the swap. A file that is gone by then is
                // reported as Conflict with no current stamp.
                var newStamp = Ops.Stat(fullPath);
                return newStamp is null
                    ? Err(new IWriteError.Conflict(null))
                    : Ok(newStamp.Value);
            }
            catch (IOException ex)
            {
                // Catches IOExceptions the helpers leave unclassified, such as a non-transient
                // swap error or an unhandled write error.
                return Err(new IWriteError.IOFailure(ex.Message));
            }
            finally
            {
                // Runs on every outcome, including cancellation, so a staged temp is not left
                // behind. The Exists check skips the delete when the temp is no longer there.
                TryDeleteTemp(tempPath);
            }
        }

        /// <inheritdoc cref="ReadWriteBytes.Read" />
        public static Result<WriteStamp, IReadError> Read(
            string path, Action<Stream> readContent,
            CancellationToken cancellationToken = default)
        {
            string fullPath;
            try
            {
                fullPath = Path.GetFullPath(path);
            }
            catch (Exception ex) when (ex is ArgumentException or PathTooLongException or NotSupportedException)
            {
                // An unusable path reads as NotFound, since there is no file to return.
                return Result.Err<WriteStamp, IReadError>(new IReadError.NotFound());
            }

            // One retry counter is shared by the network-folder and transient branches, so their
            // waits draw on a single budget.
            var attempt = 0;
            WriteStamp stamp;
            MemoryStream buffer;
            while (true)
            {
                cancellationToken.ThrowIfCancellationRequested();
                try
                {
                    // The whole file is copied into memory and the source closed before the caller
                    // sees any bytes. A retried attempt therefore never hands partial content to
                    // readContent.
                    using (Stream source = Ops.OpenRead(fullPath))
                    {
                        buffer = new MemoryStream();
                        source.CopyTo(buffer);
                    }
                    // The length comes from the bytes actually read, and the time from a stat
                    // taken after closing. If the stat finds nothing, the default stamp's time is
                    // used.
                    var stampAfter = Ops.Stat(fullPath) ?? default;
                    stamp = new WriteStamp(buffer.Length, stampAfter.LastWriteTimeUtc);
                }
                catch (FileNotFoundException) { return Result.Err<WriteStamp, IReadError>(new IReadError.NotFound()); }
                catch (DirectoryNotFoundException) when (IsNetworkPath(fullPath) && attempt < MaxAttempts)
                {
                    // A missing folder on a UNC share or mapped network drive may be a dropped
                    // connection, so it is retried and becomes Offline once retries run out. On a
                    // local path it is plain NotFound.
                    attempt++;
                    Wait(Backoff(attempt), cancellationToken);
                    continue;
                }
                catch (DirectoryNotFoundException) when (IsNetworkPath(fullPath)) { return Result.Err<WriteStamp, IReadError>(new IReadError.Offline()); }
                catch (DirectoryNotFoundException) { return Result.Err<WriteStamp, IReadError>(new IReadError.NotFound()); }
                catch (IOException ex) when (IsOffline(ex)) { return Result.Err<WriteStamp, IReadError>(new IReadError.Offline()); }
                catch (IOException ex) when (IsTransient(ex) && attempt < MaxAttempts)
                {
                    attempt++;
                    Wait(Backoff(attempt), cancellationToken);
                    continue;
                }
                catch (IOException ex) when (IsTransient(ex)) { return Result.Err<WriteStamp, IReadError>(TerminalReadError(ex, attempt)); }
                catch (UnauthorizedAccessException) { return Result.Err<WriteStamp, IReadError>(new IReadError.AccessDenied()); }
                catch (IOException ex) { return Result.Err<WriteStamp, IReadError>(new IReadError.IOFailure(ex.Message)); }
                // Reached only when both the read and the stat succeeded, so buffer and stamp are
                // assigned.
                break;
            }

            // Deliver the buffered content to the caller once the source is closed.
            using (buffer)
            {
                // Rewound because CopyTo left the position at the end.
                buffer.Position = 0;
                readContent(buffer);
            }

            return Result.Ok<WriteStamp, IReadError>(stamp);
        }

        /// <inheritdoc cref="ReadWriteBytes.Stat" />
        public static WriteStamp? Stat(string path)
            => Ops.Stat(path);

        /// <summary>
        /// Uses WriteStamp's != operator against the current stat. Write only inspects IsErr, so
        /// the echoed expected stamp is not used.
        /// </summary>
        private static Result<WriteStamp, IWriteError> CheckUnchanged(string path, WriteStamp expected)
        {
            var current = Ops.Stat(path);
            if (current is null)
                return Err(new IWriteError.Conflict(null));
            if (current.Value != expected)
                return Err(new IWriteError.Conflict(current.Value));
            return Ok(expected);
        }

        /// <summary>
        /// The bool payload only marks success. Disk-full and access-denied become typed errors,
        /// and other IOExceptions propagate to Write's catch.
        /// </summary>
        private static Result<bool, IWriteError> WriteTemp(string tempPath, Action<Stream> writeContent)
        {
            try
            {
                using (Stream output = Ops.CreateNew(tempPath))
                {
                    writeContent(output);
                    Ops.FlushToDisk(output);
                }

                return Result.Ok<IWriteError>();
            }
            catch (IOException ex) when (IsDiskFull(ex))
            {
                return Result.Err<IWriteError>(new IWriteError.DiskFull());
            }
            catch (UnauthorizedAccessException)
            {
                return Result.Err<IWriteError>(new IWriteError.AccessDenied());
            }
        }

        /// <summary>
        /// Sharing, lock and reachability errors loop back after a growing wait. The cloud offline
        /// code and access denial end the loop at once, and any other IOException propagates to
        /// Write.
        /// </summary>
        private static Result<bool, IWriteError> SwapWithRetry(
            string tempPath, string targetPath, CancellationToken cancellationToken)
        {
            var attempt = 0;
            while (true)
            {
                cancellationToken.ThrowIfCancellationRequested();
                try
                {
                    Swap(tempPath, targetPath);
                    return Result.Ok<IWriteError>();
                }
                catch (IOException ex) when (IsOffline(ex))
                {
                    return Result.Err<IWriteError>(new IWriteError.Offline());
                }
                catch (IOException ex) when (IsTransient(ex) && attempt < MaxAttempts)
                {
                    attempt++;
                    Wait(Backoff(attempt), cancellationToken);
                }
                catch (IOException ex) when (IsTransient(ex))
                {
                    return TerminalSaveError(ex, attempt);
                }
                catch (UnauthorizedAccessException)
                {
                    return Result.Err<IWriteError>(new IWriteError.AccessDenied());
                }
            }
        }

        /// <summary>
        /// Replace is used when the target exists and Move when it does not, so one call both
        /// overwrites and creates.
        /// </summary>
        private static void Swap(string tempPath, string targetPath)
        {
            if (Ops.Exists(targetPath))
            {
                Ops.Replace(tempPath, targetPath);
                return;
            }

            Ops.Move(tempPath, targetPath);
        }

        private static void Wait(TimeSpan span, CancellationToken cancellationToken)
        {
            // WaitOne returns true only when the token is signalled, so cancellation interrupts
            // the delay and throws instead of sleeping it out.
            if (cancellationToken.WaitHandle.WaitOne(span))
                cancellationToken.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Doubles from 50 ms: attempts 1 to 5 wait 50, 100, 200, 400 and 800 ms, about 1.55 s in
        /// all before giving up.
        /// </summary>
        private static TimeSpan Backoff(int attempt)
            => TimeSpan.FromMilliseconds(50 * Math.Pow(2, attempt - 1));

        private static bool IsTransient(IOException ex) => IsContention(ex) || IsReachability(ex);

        private static bool IsContention(IOException ex)
        {
            var win32 = Win32(ex);
            return win32 is Win32Error.SharingViolation or Win32Error.LockViolation;
        }

        /// <summary>Transient, but a long sustained outage is realistic, so it reads as unreachable rather than contention when it persists.</summary>
        private static bool IsReachability(IOException ex)
            => Win32(ex) is Win32Error.NotReady
                or Win32Error.BadNetPath or Win32Error.NetworkBusy or Win32Error.DevNotExist or Win32Error.UnexpNetErr
                or Win32Error.NetnameDeleted or Win32Error.SemTimeout
                or Win32Error.NetworkUnreachable or Win32Error.CloudFileRequestTimeout;

        private static IReadError TerminalReadError(IOException ex, int attempts)
            => IsContention(ex)
                ? new IReadError.Locked(attempts)
                : (IReadError)new IReadError.Offline();

        private static Result<bool, IWriteError> TerminalSaveError(IOException ex, int attempts)
            => Result.Err<IWriteError>(IsContention(ex)
                ? new IWriteError.Locked(attempts)
                : (IWriteError)new IWriteError.Offline());

        private static bool IsOffline(IOException ex) => Win32(ex) == Win32Error.CloudFileNetworkUnavailable;

        private static bool IsDiskFull(IOException ex)
        {
            var win32 = Win32(ex);
            return win32 is Win32Error.HandleDiskFull or Win32Error.DiskFull;
        }

        private enum Win32Error
        {
            SharingViolation = 32,
            LockViolation = 33,
            HandleDiskFull = 39,
            DiskFull = 112,
            NotReady = 21,
            BadNetPath = 53,
            NetworkBusy = 54,
            DevNotExist = 55,
            UnexpNetErr = 59,
            NetnameDeleted = 64,
            SemTimeout = 121,
            NetworkUnreachable = 1231,
            CloudFileNetworkUnavailable = 388,
            CloudFileRequestTimeout = 426,
        }

        /// <summary>
        /// Keeps the low 16 bits of the HResult, where a Win32 code is carried. For example,
        /// 0x80070020 &amp; 0xFFFF is 0x20, which is 32, SharingViolation.
        /// </summary>
        private static Win32Error Win32(IOException ex) => (Win32Error)(ex.HResult & 0xFFFF);

        /// <summary>UNC share, or a mapped network drive (which Path.GetFullPath does not expand back to UNC).</summary>
        [SuppressMessage("System.Runtime.Versioning", "CA1416", Justification = "Guarded with try/catch; non-Windows has no drives with DriveType.Network.")]
        private static bool IsNetworkPath(string fullPath)
        {
            // A leading double backslash marks a UNC path, which counts as network without
            // querying any drive.
            if (fullPath.StartsWith("\\\\", StringComparison.Ordinal))
                return true;

            try
            {
                var root = Path.GetPathRoot(fullPath);
                // An empty root, or any failure of the DriveInfo query, counts as not network.
                return !string.IsNullOrEmpty(root) && new DriveInfo(root).DriveType == DriveType.Network;
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Swallows every exception, so cleanup cannot replace the result Write is returning.
        /// </summary>
        private static void TryDeleteTemp(string tempPath)
        {
            try
            {
                if (Ops.Exists(tempPath))
                    Ops.Delete(tempPath);
            }
            catch
            {
            }
        }

        private static Result<WriteStamp, IWriteError> Ok(WriteStamp stamp) => Result.Ok<WriteStamp, IWriteError>(stamp);

        /// <summary>
        /// These overloads re-wrap an error for Write's return type. Because they cast to Err, they
        /// may only be passed results whose IsErr is true.
        /// </summary>
        private static Result<WriteStamp, IWriteError> Err(Result<WriteStamp, IWriteError> error)
            => Result.Err<WriteStamp, IWriteError>(((Err<WriteStamp, IWriteError>)error).Error);

        private static Result<WriteStamp, IWriteError> Err(Result<bool, IWriteError> error)
            => Result.Err<WriteStamp, IWriteError>(((Err<bool, IWriteError>)error).Error);

        private static Result<WriteStamp, IWriteError> Err(IWriteError err) => Result.Err<WriteStamp, IWriteError>(err);
    }
}
