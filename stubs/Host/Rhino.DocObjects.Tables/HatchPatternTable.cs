// Stand-in for the CAD host's document hatch pattern table.
namespace Rhino.DocObjects.Tables
{
  public sealed class HatchPatternTable : RhinoDocCommonTable<Rhino.DocObjects.HatchPattern>
  {
    internal HatchPatternTable(RhinoDoc doc) : base(doc) { }
    public int CurrentHatchPatternIndex { get; set; }
    public int Add(Rhino.DocObjects.HatchPattern pattern) => AddItem(pattern);
    /// <summary>
    /// Here the entry takes the new pattern's Id, while the host keeps the entry's Id.
    /// </summary>
    public bool Modify(Rhino.DocObjects.HatchPattern pattern, int hatchPatternIndex, bool quiet)
    {
      var old = this[hatchPatternIndex];
      if (old == null) return false;
      pattern.Index = hatchPatternIndex;
      m_items[hatchPatternIndex] = pattern;
      return true;
    }
    public bool Delete(int hatchPatternIndex) { var p = this[hatchPatternIndex]; if (p == null || p.IsDeleted) return false; p.IsDeleted = true; return true; }
    public bool Delete(Rhino.DocObjects.HatchPattern item) => item != null && Delete(item.Index);
  }
}
