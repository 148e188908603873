/*
 * Implements IFileOps directly on the file system with buffered streams, an exclusive create,
 * flush to disk, replace, move, delete and a size-plus-timestamp stat.
 */
using System.IO;

namespace Rhino.UI.Internal.TabPanels.IO;

/// <summary>
/// Default <see cref="IFileOps"/> implementation, thin wrappers over
/// <see cref="System.IO.FileStream"/>, <see cref="System.IO.File"/> and
/// <see cref="System.IO.FileInfo"/>.
/// </summary>
internal sealed class SystemFileOps : IFileOps
{
    private const int BufferSize = 80 * 1024;

    /// <summary>
    /// FileShare.ReadWrite lets other processes keep writing to the file while it is read, and
    /// SequentialScan hints at front-to-back reading.
    /// </summary>
    public Stream OpenRead(string path)
        => new FileStream(
            path,
            FileMode.Open,
            FileAccess.Read,
            FileShare.ReadWrite,
            BufferSize,
            FileOptions.SequentialScan);

    /// <summary>
    /// CreateNew throws IOException if the path already exists, and FileShare.None blocks other
    /// opens until the stream is disposed.
    /// </summary>
    public Stream CreateNew(string path)
        => new FileStream(
            path,
            FileMode.CreateNew,
            FileAccess.Write,
            FileShare.None,
            BufferSize,
            FileOptions.None);

    /// <summary>
    /// The cast only succeeds for FileStream instances such as those returned above.
    /// </summary>
    public void FlushToDisk(Stream stream)
        => ((FileStream)stream).Flush(flushToDisk: true);

    /// <summary>
    /// A null backup name means the destination's previous content is not kept.
    /// </summary>
    public void Replace(string source, string destination)
        => File.Replace(source, destination, null);

    public void Move(string source, string destination)
        => File.Move(source, destination);

    public bool Exists(string path) => File.Exists(path);

    /// <summary>
    /// Returns null when no file exists at the path.
    /// </summary>
    public WriteStamp? Stat(string path)
    {
        var info = new FileInfo(path);
        return info.Exists ? new WriteStamp(info.Length, info.LastWriteTimeUtc) : null;
    }

    public void Delete(string path) => File.Delete(path);
}
