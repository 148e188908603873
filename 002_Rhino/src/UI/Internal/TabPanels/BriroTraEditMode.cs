/*
 * Selection contract with a selected state, clearing of the others, and shift-select.
 */
namespace Rhino.UI.Internal.TabPanels
{
  interface BriroTraEditMode
  {
    bool IsSelected { get; set; }
    void UnselectOthers();
    void ShiftSelect();
  }
}
