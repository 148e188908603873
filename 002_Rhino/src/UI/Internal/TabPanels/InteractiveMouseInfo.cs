/*
 * Holds, without change, which flex control is selected and which is under the mouse, each
 * identified by a data id plus a control type. None uses empty ids, so both checks return false.
 */
#pragma warning disable CA1815 // Override equals and operator equals on value types

using Rhino.UI.Internal.TabPanels.Flex;

namespace Rhino.UI.Internal.TabPanels
{
  internal struct InteractiveMouseInfo
  {
    public Guid SelectedId { get; }
    public Type SelectedType { get; }
    public Guid MouseOverId { get; }
    public Type MouseOverType { get; }

    public static InteractiveMouseInfo None => new InteractiveMouseInfo(Guid.Empty, typeof(object), Guid.Empty, typeof(object));

    public InteractiveMouseInfo(Guid selectedId, Type selectedType, Guid mouseOverId, Type mouseOverType)
    {
      SelectedId = selectedId;
      SelectedType = selectedType;
      MouseOverId = mouseOverId;
      MouseOverType = mouseOverType;
    }

    public readonly bool IsSelected(FlexControl? control)
    {
      if (SelectedId == Guid.Empty) return false; // Nothing selected
      if (control?.Data == null) return false;
      if (control.Data.Id != SelectedId) return false;
      // A match needs both the same Data.Id and an equivalent runtime type, so different control
      // types sharing one data id do not both match.
      if (!control.GetType().IsEquivalentTo(SelectedType)) return false;
      return true;
    }

    public readonly bool IsMouseOver(FlexControl control)
    {
      // An empty id means nothing is under the mouse.
      if (MouseOverId == Guid.Empty) return false;
      if (control?.Data == null) return false;
      if (control.Data.Id != MouseOverId) return false;
      if (!control.GetType().IsEquivalentTo(MouseOverType)) return false;
      return true;
    }
  }
}
