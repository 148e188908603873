/*
 * Dialog modes in which Layer and Object are aliases equal to Layers and Objects.
 */
namespace Rhino.UI.DialogPanels
{
  enum SectionStyleDialogMode
  {
    Layers,
    Objects,
    ClippingPlane,
    GrabSectionAttributes,
    Layer = Layers,
    Object = Objects
  }
}
