// Stand-in for the CAD host's document section style table.
namespace Rhino.DocObjects.Tables
{
  public sealed class SectionStyleTable : RhinoDocCommonTable<Rhino.DocObjects.SectionStyle>
  {
    internal SectionStyleTable(RhinoDoc doc) : base(doc) { }
  }
}
