// Stand-in for the CAD host's document material table.
namespace Rhino.DocObjects.Tables
{
  public sealed class MaterialTable : RhinoDocCommonTable<Rhino.DocObjects.Material>
  {
    internal MaterialTable(RhinoDoc doc) : base(doc) { }
  }
}
