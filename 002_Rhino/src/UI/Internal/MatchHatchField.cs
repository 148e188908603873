/*
 * Hatch properties that can be matched one by one, from pattern and scale through colors to layer,
 * name and user text.
 */
namespace Rhino.UI.Internal
{
  enum MatchHatchField
  {
    Pattern,
    BasePoint,
    Rotation,
    Scale,
    PatternPrintWidth,
    ShowBoundary,
    BoundaryLinetype,
    BoundaryLinetypeScale,
    BoundaryPrintWidth,
    PatternColor,
    BackgroundColor,
    BoundaryColor,
    FillStyle,
    Layer,
    Name,
    UserText
  }
}
