// Stand-in for the CAD host's text horizontal alignments.
namespace Rhino.DocObjects
{
  public enum TextHorizontalAlignment { Left = 0, Center = 1, Right = 2, Auto = 3, AttachAutomatic = 3, AnnotationRotated = 4, MiddleOfTopLine = 5, MiddleOfBottomLine = 6 }
}
