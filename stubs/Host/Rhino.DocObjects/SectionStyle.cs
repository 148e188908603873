// Stand-in for the CAD host's section style.
namespace Rhino.DocObjects
{
  public class SectionStyle : ModelComponent
  {
  }
}
