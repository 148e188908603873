// Stand-in for the CAD host's special text symbols.
namespace Rhino
{
  public static class Symbols
  {
    public static char DegreeSymbol => '\u00B0';
    public static char RadiusSymbol => 'R';
    public static char DiameterSymbol => '\u00D8';
    public static char PlusMinusSymbol => '\u00B1';
  }
}
