/*
 * Captures the position, item, parent and child index of a tree grid drag, so a later drag can be
 * checked against it field by field; the implicit conversion builds the copy.
 */
using Eto.Forms;

namespace Rhino.UI.DialogPanels
{
  class DragInfoHelperLayouts
  {
    private readonly GridDragPosition m_position;
    private readonly object m_item;
    private readonly object m_parent;
    private readonly int m_childIndex;

    public DragInfoHelperLayouts()
    { }

    public DragInfoHelperLayouts(TreeGridViewDragInfo info)
    {
      m_position = info.Position;
      m_item = info.Item;
      m_parent = info.Parent;
      m_childIndex = info.ChildIndex;
    }

    public static implicit operator DragInfoHelperLayouts(TreeGridViewDragInfo info)
    {
      return new DragInfoHelperLayouts(info);
    }

    public bool CompareTo(TreeGridViewDragInfo info)
    {
      // Item and Parent compare by reference because they are typed object.
      return m_position == info.Position &&
             m_item == info.Item &&
             m_parent == info.Parent &&
             m_childIndex == info.ChildIndex;
    }
  }
}
