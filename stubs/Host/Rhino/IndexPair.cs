// Stand-in for the CAD host's pair of indices.
namespace Rhino
{
  public struct IndexPair
  {
    public IndexPair(int i, int j) { I = i; J = j; }
    public int I { get; set; }
    public int J { get; set; }
  }
}
