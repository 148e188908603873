/*
 * Adds list bookkeeping (current and deleted flags, index, sort index, id) to the DWG write
 * options, along with a version setter that keeps NoDxfHeader consistent.
 */
using System;
using Rhino.FileIO;

namespace Rhino.UI.Internal
{
  internal class FileDwgWriteOptionsEx : FileDwgWriteOptions
  {
    /// <summary>
    /// A new instance starts with both indices at -1 and the given id, and Current and Deleted stay
    /// false.
    /// </summary>
    public FileDwgWriteOptionsEx(Guid id)
    {
      Index = SortIndex = -1;
      ID = id;
    }

    public FileDwgWriteOptionsEx(FileDwgWriteOptionsEx opt) : base(opt)
    {
      Current = opt.Current;
      Deleted = opt.Deleted;
      Index = opt.Index;
      SortIndex = opt.SortIndex;
      ID = opt.ID;
      // Setting VersionEx rather than Version reapplies its NoDxfHeader rule to the copy.
      VersionEx = opt.VersionEx;
    }

    public AutocadVersion VersionEx
    {
      get { return Version; }
      set
      {
        Version = value;
        // NoDxfHeader can stay true only for Acad12, so switching to Acad2018, for example, resets
        // it to false.
        if (AutocadVersion.Acad12 != Version)
          NoDxfHeader = false;
      }
    }

    public bool EnableNoDxfHeader => AutocadVersion.Acad12 == Version;

    public bool EnableWriteThickCurves => AutocadVersion.Acad2018 == Version;

    public bool Current { get; set; }
    public bool Deleted { get; set; }
    public int Index { get; set; }
    public int SortIndex { get; set; }
    public Guid ID { get; set; }

    public override string ToString()
    {
      return Name;
    }
  }
}
