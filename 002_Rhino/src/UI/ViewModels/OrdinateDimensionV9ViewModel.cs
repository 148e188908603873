using Rhino.DocObjects;

namespace Rhino.UI.ViewModels
{
  /// <summary>
  /// Ordinate-dimension panel model. An ordinate dimension adds no settings of its own, so every
  /// value comes from the dimension view model over the selected objects.
  /// </summary>
  class OrdinateDimensionV9ViewModel : DimensionV9ViewModel
  {
    public OrdinateDimensionV9ViewModel(uint argsRuntimeSerialNumber, RhinoDoc document, AnnotationObjectBase[] dimensionObjects, Cep cep = Cep.Edit) : base(argsRuntimeSerialNumber, new DimensionAnnotationObjects(dimensionObjects, document), cep) { }
  }
}
