// Stand-in for the CAD host's event information of a content-preview update: the content, kept behind a handle.
namespace Rhino.Render.DataSources
{
  public class ContentUpdatePreviewEventInfo
  {
    readonly System.IntPtr m_info;
    public ContentUpdatePreviewEventInfo(System.IntPtr pEventInfo) { m_info = pEventInfo; }
    public RenderContent Content() => m_info == System.IntPtr.Zero ? null : System.Runtime.InteropServices.GCHandle.FromIntPtr(m_info).Target as RenderContent;
  }
}
