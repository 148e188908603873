/*
 * Both panels fix the base panel's constructor flags and pass through only inPanel.
 */
namespace Rhino.UI.Controls
{
  class LinearDimensionPanel : DimensionPanel
  {
    public LinearDimensionPanel(bool inPanel) : base(true, false, true, true, true, inPanel, true)
    {
    }
  }

  class LinearDimensionV9Panel : DimensionV9Panel
  {
    public LinearDimensionV9Panel(bool inPanel) : base(true, false, true, true, true, inPanel)
    {
    }
  }

}
