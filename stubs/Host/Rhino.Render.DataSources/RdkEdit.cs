// Stand-in for the CAD host's data source that opens contents for editing (records what it was asked to edit).
namespace Rhino.Render.DataSources
{
  public class RdkEdit
  {
    public RenderContentCollection LastEdited { get; private set; }
    public bool Execute(RenderContentCollection contents) { LastEdited = contents; return true; }
  }
}
