using Rhino.DocObjects;

namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// Linear-dimension panel model. A linear dimension adds no settings of its own, so every value
  /// comes from the dimension view model over the selected objects.
  /// </summary>
  class LinearDimensionV9ViewModel : DimensionV9ViewModel
  {
    public LinearDimensionV9ViewModel(uint argsRuntimeSerialNumber, RhinoDoc document, AnnotationObjectBase[] dimensionObjects, Cep cep = Cep.Edit) : base(argsRuntimeSerialNumber, new DimensionAnnotationObjects(dimensionObjects, document), cep) { }
  }
}
