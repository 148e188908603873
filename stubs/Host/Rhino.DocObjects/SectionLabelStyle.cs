// Stand-in for the CAD host's clipping-section label styles.
namespace Rhino.DocObjects
{
  public enum SectionLabelStyle
  {
    None = 0,
    Dot = 1,
    Text = 2,
  }
}
