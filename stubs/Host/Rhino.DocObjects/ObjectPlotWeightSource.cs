// Stand-in for the CAD host SDK's Rhino.DocObjects.ObjectPlotWeightSource.
namespace Rhino.DocObjects
{
  public enum ObjectPlotWeightSource
  {
    PlotWeightFromLayer, PlotWeightFromObject, PlotWeightFromParent
  }
}
