/*
 * Edit kinds where Delete is 1 but declared last, so order differs from value.
 */
namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  enum Modification
  {
    Add = 0,
    Modify = 2,
    LayerChange = 3,
    Delete = 1
  };
}
