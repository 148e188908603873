// Stand-in for the CAD host's text vertical alignments.
namespace Rhino.DocObjects
{
  public enum TextVerticalAlignment { Top = 0, MiddleOfTop = 1, BottomOfTop = 2, Middle = 3, MiddleOfBottom = 4, Bottom = 5, BottomOfBoundingBox = 6, MiddleOfFirstLine = 1, BottomOfFirstLine = 2, MiddleOfLastLine = 4, Above = 7, Underlined = 8 }
}
