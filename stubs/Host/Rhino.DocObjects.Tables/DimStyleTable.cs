// Stand-in for the CAD host's annotation (dimension) style table: an in-memory list that raises the document's
// style table events.
namespace Rhino.DocObjects.Tables
{
  public sealed class DimStyleTable : RhinoDocCommonTable<Rhino.DocObjects.DimensionStyle>
  {
    int m_current;
    internal DimStyleTable(RhinoDoc doc) : base(doc)
    {
      AddItem(new Rhino.DocObjects.DimensionStyle { Name = "Default" });
    }
    public int CurrentIndex => m_current;
    public Rhino.DocObjects.DimensionStyle Current => this[m_current];
    public System.Guid CurrentId => Current?.Id ?? System.Guid.Empty;
    public bool SetCurrent(int index, bool quiet)
    {
      var style = this[index];
      if (style == null || style.IsDeleted) return false;
      m_current = index;
      Document.RaiseDimStyleTableEvent(DimStyleTableEventType.Current, index, null);
      return true;
    }
    /// <summary>
    /// The reference flag is ignored here, while the host keeps a style added as a reference out of
    /// the saved file.
    /// </summary>
    public int Add(Rhino.DocObjects.DimensionStyle dimstyle, bool reference)
    {
      if (dimstyle == null || (dimstyle.HasName && FindName(dimstyle.Name) != null)) return -1;
      var copy = dimstyle.Duplicate();
      copy.Id = System.Guid.NewGuid();
      copy.m_doc = Document;
      int index = AddItem(copy);
      Document.RaiseDimStyleTableEvent(DimStyleTableEventType.Added, index, null);
      return index;
    }
    /// <summary>Finds a style by id; with ignoreDeleted, deleted styles are not returned.</summary>
    public Rhino.DocObjects.DimensionStyle Find(System.Guid styleId, bool ignoreDeleted)
    {
      var style = FindId(styleId);
      return style == null || (ignoreDeleted && style.IsDeleted) ? null : style;
    }
    /// <summary>The style itself, or for a child style (one holding overrides) its parent.</summary>
    public Rhino.DocObjects.DimensionStyle FindRoot(System.Guid styleId, bool ignoreDeleted)
    {
      var style = Find(styleId, ignoreDeleted);
      if (style != null && style.IsChild) return Find(style.ParentId, ignoreDeleted) ?? style;
      return style;
    }
    public bool Modify(Rhino.DocObjects.DimensionStyle newSettings, System.Guid dimstyleId, bool quiet)
    {
      var style = FindId(dimstyleId);
      if (style == null || newSettings == null) return false;
      var old = style.Duplicate();
      style.CopyFrom(newSettings);
      style.Id = dimstyleId; style.m_doc = Document;
      Document.RaiseDimStyleTableEvent(DimStyleTableEventType.Modified, style.Index, old);
      return true;
    }
    public bool Modify(Rhino.DocObjects.DimensionStyle newSettings, int dimstyleIndex, bool quiet)
      => this[dimstyleIndex] != null && Modify(newSettings, this[dimstyleIndex].Id, quiet);
    public string GetUnusedStyleName(string rootName)
    {
      if (FindName(rootName) == null) return rootName;
      for (int i = 1; ; i++)
      {
        var name = rootName + " " + i.ToString("00", System.Globalization.CultureInfo.InvariantCulture);
        if (FindName(name) == null) return name;
      }
    }
  }
}
