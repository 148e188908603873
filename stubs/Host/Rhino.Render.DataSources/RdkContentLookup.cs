// Stand-in for the CAD host's content-lookup data source: finds a document content by id.
namespace Rhino.Render.DataSources
{
  public class RdkContentLookup
  {
    public System.Collections.Generic.List<RenderContent> Contents { get; } = new System.Collections.Generic.List<RenderContent>();
    public RenderContent LookUpContent(System.Guid id) => Contents.Find(c => c.Id == id);
  }
}
