/*
 * View model for a toolbar item. Clicks and Edit act only when TryGetData yields a ToolbarItem,
 * and Edit raises a data-changed notification with it. BeginMove and EndMove toggle
 * ElementIsDraggable, which stays true between the two calls.
 */
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.Models;

internal class ItemIconViewModel : DataNodeViewModel
{
	public bool ElementIsDraggable { get; private set; }

	public ToolbarItem Item => Data as ToolbarItem;

	public ItemIconViewModel(ToolbarItem data)
		: base(data)
	{
	}

	public void ClickLeft()
	{
		if (!this.TryGetData<ToolbarItem>(out var item, true, true, true))
			return;

		_ = item.Left;
	}

	public void ClickRight()
	{
		if (!this.TryGetData<ToolbarItem>(out var item, true, true, true))
			return;

		_ = item.Right;
	}

	public void BeginMove()
	{
		ElementIsDraggable = true;
	}

	public void EndMove()
	{
		ElementIsDraggable = false;
	}

	internal void BeginCopy()
	{
	}

	internal void EndCopy()
	{
	}

	public void Edit()
	{
		if (!this.TryGetData<ToolbarItem>(out var item, true, true, true))
			return;

		RaiseDataChanged(item);
	}
}
