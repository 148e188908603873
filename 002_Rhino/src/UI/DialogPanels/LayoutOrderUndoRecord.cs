/*
 * Maps uint serials to ints and int keys to serial lists; Count is the number of serial entries.
 */
namespace Rhino.UI.DialogPanels;

class LayoutOrderUndoRecord
{
  public int Count => PageNumbers.Count;
  public Dictionary<uint, int> PageNumbers { get; } = new Dictionary<uint, int>();
  public Dictionary<int, List<uint>> GroupOrders { get; } = new Dictionary<int, List<uint>>();
}
