namespace Rhino.UI.Controls
{
  /// <summary>
  /// Ordinate dimensions show alternate tolerance but hide the dimension, tolerance and precision
  /// options and use linear units.
  /// </summary>
  class OrdinateDimensionPanel : DimensionPanel
  {
    public OrdinateDimensionPanel(bool inPanel) : base(
      alternateTolVis: true,
      useAngularUnits: false,
      dimVis: false,
      toleranceVis: false,
      precisionVis: false,
      inPanel: inPanel,
      bFixedHeightDecimal: true)
    {
    }
  }
}
