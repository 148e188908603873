/*
 * Three clipping choices, None, All and Custom, numbered 0 to 2.
 */
namespace Rhino.UI.Forms
{
  enum ClippingType
  {
    None,
    All,
    Custom
  }
}
