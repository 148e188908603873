using System;
using System.Collections.Generic;

namespace Rhino.Toolbars.IO.Legacy;

/// <summary>
/// Collects RUI files keyed by Id. The first file added with a given Id is kept and later
/// duplicates are refused.
/// </summary>
internal class LegacyDiffData : IEnumerable<LegacyRuiFile>
{
    private Dictionary<Guid, LegacyRuiFile> Modifications { get; } = new();

    /// <summary>
    /// Attempts to add file to the database.
    /// </summary>
    /// <param name="file"></param>
    /// <returns>True if the file has been added, False if the file arg is null or a GUID already exists in the DB.</returns>
    public bool TryAdd(LegacyRuiFile? file)
    {
        if (file == null)
            return false;

        if (Modifications.ContainsKey(file.Id))
            return false;

        Modifications.Add(file.Id, file);
        return true;
    }

    /// <summary>
    /// Enumeration order is the dictionary's, not necessarily the order of insertion.
    /// </summary>
    public IEnumerator<LegacyRuiFile> GetEnumerator() => Modifications.Values.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => Modifications.Values.GetEnumerator();
}
