// Stand-in for the CAD host's document linetype table.
namespace Rhino.DocObjects.Tables
{
  public sealed class LinetypeTable : RhinoDocCommonTable<Rhino.DocObjects.Linetype>
  {
    internal LinetypeTable(RhinoDoc doc) : base(doc) { }
    public string ContinuousLinetypeName => "Continuous";
    /// <summary>
    /// Only Continuous is added here, while the host loads its whole standard set of linetypes.
    /// </summary>
    public bool LoadDefaultLinetypes(bool quiet) { if (FindName(ContinuousLinetypeName) == null) AddItem(new Rhino.DocObjects.Linetype { Name = ContinuousLinetypeName }); return true; }
    public bool LoadDefaultLinetypes() => LoadDefaultLinetypes(true);
    public int Find(string name) => FindName(name)?.Index ?? -1;
    public int Find(System.Guid id, bool ignoreDeletedLinetypes) { var lt = FindId(id); return lt == null || (ignoreDeletedLinetypes && lt.IsDeleted) ? -1 : lt.Index; }
    public double LinetypeScale { get; set; } = 1.0;
    /// <summary>The index of the linetype the object uses: its attributes' linetype, else its layer's.</summary>
    public int LinetypeIndexForObject(Rhino.DocObjects.RhinoObject rhinoObject) => rhinoObject == null ? -1 : rhinoObject.Attributes.LinetypeSource == Rhino.DocObjects.ObjectLinetypeSource.LinetypeFromObject ? rhinoObject.Attributes.LinetypeIndex : Document.Layers[rhinoObject.Attributes.LayerIndex]?.LinetypeIndex ?? -1;
    /// <summary>
    /// No name check is made here, so a name already in use is added again, while the host returns
    /// -1 for it.
    /// </summary>
    public int Add(Rhino.DocObjects.Linetype linetype)
    {
      var copy = new Rhino.DocObjects.Linetype(linetype) { Id = System.Guid.NewGuid() };
      int index = AddItem(copy);
      Document.RaiseLinetypeTableEvent(LinetypeTableEventType.Added, index, null);
      return index;
    }
    public bool Modify(Rhino.DocObjects.Linetype linetype, int index, bool quiet)
    {
      var old = this[index];
      if (old == null) return false;
      m_items[index] = new Rhino.DocObjects.Linetype(linetype) { Id = old.Id, Index = index };
      Document.RaiseLinetypeTableEvent(LinetypeTableEventType.Modified, index, old);
      return true;
    }
    public bool Delete(int index, bool quiet)
    {
      var lt = this[index];
      if (lt == null || lt.IsDeleted) return false;
      lt.IsDeleted = true;
      Document.RaiseLinetypeTableEvent(LinetypeTableEventType.Deleted, index, lt);
      return true;
    }
    public string GetUnusedLinetypeName()
    {
      for (int i = 1; ; i++) { var name = "Linetype " + i.ToString("00"); if (FindName(name) == null) return name; }
    }
    public int Add(string name, System.Collections.Generic.IEnumerable<double> segmentLengths)
    {
      var lt = new Rhino.DocObjects.Linetype { Name = name };
      lt.SetSegments(segmentLengths);
      return Add(lt);
    }
  }
}
