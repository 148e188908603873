// Stand-in for the CAD host's signature of a content preview job.
namespace Rhino.Render
{
  public class PreviewJobSignature
  {
    readonly System.Guid m_id = System.Guid.NewGuid();
    /// <summary>True when both signatures stand for the same job.</summary>
    public bool Comapre(PreviewJobSignature other) => other != null && other.m_id == m_id;
  }
}
