namespace Rhino.UI.Internal.TabPanels.SvgEditor.Data;

/// <summary>
/// The outcome of removing a child: whether its children went with it or were moved up in its
/// place.
/// </summary>
enum SvgRemoval
{
  None, //child not found
  RemoveWithChildren,
  InsertChildrenAtIndex
}
