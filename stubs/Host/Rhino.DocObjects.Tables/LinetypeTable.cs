// Stand-in for the CAD host's document linetype table.
namespace Rhino.DocObjects.Tables
{
  public sealed class LinetypeTable : RhinoDocCommonTable<Rhino.DocObjects.Linetype>
  {
    internal LinetypeTable(RhinoDoc doc) : base(doc) { }
  }
}
