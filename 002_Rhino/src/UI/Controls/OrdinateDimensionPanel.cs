/*
 * Passes fixed flags to DimensionPanel: linear units, tolerance and text on; centermark, dimension
 * lines, arrows and forced arrow text off.
 */
namespace Rhino.UI.Controls
{
  class OrdinateDimensionPanel : DimensionPanel
  {
    public OrdinateDimensionPanel(bool inPanel) : base(
      addLinearUnitsAndTolerance: true,
      addCentermark: false,
      addDimensionLines: false,
      addArrows: false,
      addForceArrowText: false,
      inPanel: inPanel,
      addText: true)
    {
    }
  }
}
