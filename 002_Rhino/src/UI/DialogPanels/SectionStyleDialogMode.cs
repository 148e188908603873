namespace Rhino.UI.DialogPanels
{
  enum SectionStyleDialogMode
  {
    Layers,
    Objects,
    ClippingPlane
  }
}
