// Stand-in for the CAD host's section style table event data.
namespace Rhino.DocObjects.Tables
{
  public class SectionStyleTableEventArgs : System.EventArgs
  {
    public SectionStyleTableEventArgs(RhinoDoc doc, SectionStyleTableEventType type, int index, Rhino.DocObjects.SectionStyle oldState)
    { Document = doc; EventType = type; Index = index; OldState = oldState; }
    public RhinoDoc Document { get; }
    public uint DocumentSerialNumber => Document == null ? 0 : Document.RuntimeSerialNumber;
    public SectionStyleTableEventType EventType { get; }
    public int Index { get; }
    public Rhino.DocObjects.SectionStyle OldState { get; }
    public Rhino.DocObjects.SectionStyle NewState => Document == null || Index < 0 || Index >= Document.SectionStyles.Count ? null : Document.SectionStyles[Index];
  }
}
