/*
 * A section comes either from a clipping plane or is custom, values 0 and 1.
 */
namespace Rhino.UI.Forms
{
  public enum SectionSource
  {
    ByClippingPlane,
    Custom
  }
}
