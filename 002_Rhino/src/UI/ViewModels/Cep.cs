namespace Rhino.UI.ViewModels;

/// <summary>
/// The context an annotation view model is used in: creation, editing, or the properties panel;
/// Unknown when none was given.
/// </summary>
enum Cep
{
  Creation,
  Edit,
  Properties,
  Unknown
}
