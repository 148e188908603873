using System;

namespace Rhino.UI.Internal.TabPanels.IO;

/// <summary>
/// Cheap identity for the last known on-disk content of a standalone document: the file's size and
/// last-write time. Content changed externally is detectable without reading or hashing the bytes.
/// Deliberately blind to metadata-preserving rewrites that keep both values equal.
/// </summary>
internal record struct WriteStamp(long Length, DateTime LastWriteTimeUtc);
