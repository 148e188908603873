/*
 * Layout contract that places options list items into an OptionsList at a given index.
 */
using Eto.Forms;

namespace Rhino.UI.Controls
{
  interface IOptionsListLayout
  {
    OptionsList ListControl { get; }
    Control ContentControl { get; }
    void AddItem(IOptionsListItem item, int index);
  }
}
