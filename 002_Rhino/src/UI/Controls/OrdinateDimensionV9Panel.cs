/*
 * Passes fixed flags to DimensionV9Panel: linear units and tolerance on; centermark, dimension
 * lines, arrows and forced arrow text off.
 */
namespace Rhino.UI.Controls
{
  class OrdinateDimensionV9Panel : DimensionV9Panel
  {
    public OrdinateDimensionV9Panel(bool inPanel) : base(
      addLinearUnitsAndTolerance: true,
      addCentermark: false,
      addDimensionLines: false,
      addArrows: false,
      addForceArrowText: false,
      inPanel: inPanel)
    {
    }
  }
}
