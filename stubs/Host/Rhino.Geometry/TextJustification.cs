// Stand-in for the CAD host's text justification flags.
namespace Rhino.Geometry
{
  [System.Flags]
  public enum TextJustification
  {
    None = 0,
    Left = 1,
    Center = 2,
    Right = 4,
    Bottom = 65536,
    Middle = 131072,
    Top = 262144,
  }
}
