// Stand-in for the CAD host SDK's Rhino.DocObjects.ObjectPlotColorSource.
namespace Rhino.DocObjects
{
  public enum ObjectPlotColorSource
  {
    PlotColorFromLayer, PlotColorFromObject, PlotColorFromDisplay, PlotColorFromParent
  }
}
