using Rhino.DocObjects;

namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// Linear-dimension panel model (V6 page). It adds no settings of its own, so every value comes from the
  /// dimension view model over the selected objects.
  /// </summary>
  class LinearDimensionViewModel : DimensionViewModel
  {
    public LinearDimensionViewModel(uint argsRuntimeSerialNumber, RhinoDoc document, AnnotationObjectBase[] dimensionObjects, Cep cep = Cep.Edit) : base(argsRuntimeSerialNumber, new DimensionAnnotationObjects(dimensionObjects, document), cep) { }
  }
}
