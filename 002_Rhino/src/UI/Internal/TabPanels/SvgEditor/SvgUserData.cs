/*
 * Keeps the SVG editor's recent-file list as a JSON-serialisable record, with the most recent path
 * first. Each method re-creates the list when deserialisation left it null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  internal record struct SvgUserData
  {
    public SvgUserData()
    {
      RecentFiles = new List<string>();
    }

    /// <summary>
    /// JsonProperty lets Newtonsoft serialise this private list.
    /// </summary>
    [JsonProperty]
    private List<string> RecentFiles { get; set; }

    public IReadOnlyList<string> GetRecentFiles()
    {
      try
      {
        if (RecentFiles is null) RecentFiles = [];

        // Filters a copy and leaves the stored list unchanged: paths to missing files are left
        // out, but the "(unsaved).svg" entry is kept.
        return RecentFiles
                .Where(path => File.Exists(path) || path == "(unsaved).svg")
                .ToList();
      }
      catch (Exception) { }

      return new List<string>();
    }



    public bool AddRecentFile(string filePath)
    {
      if (RecentFiles is null) RecentFiles = [];

      // Removing first keeps each path in the list only once and moves an existing path to the
      // front. A null or empty path returns false and is not added.
      if (!this.RemoveRecentFile(filePath)) return false;

      RecentFiles.Insert(0, filePath);

      return true;
    }

    public bool RemoveRecentFile(string filePath)
    {
      if (RecentFiles is null) RecentFiles = [];

      if (string.IsNullOrEmpty(filePath)) return false;

      RecentFiles?.Remove(filePath);

      return true;
    }
  }
}
