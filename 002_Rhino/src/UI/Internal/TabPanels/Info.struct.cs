/*
 * Stores which toolbar item is selected, which item is under the mouse, and a context id as one
 * immutable value, and answers whether a given node or control is the selected or hovered one. The
 * state holder replaces the whole value on each change and copies across the parts it keeps, so
 * two snapshots can be compared with == to see whether anything changed. A match needs the id, the
 * parent id and the exact runtime type to agree. The tag inside each item state counts for
 * equality but not for matching.
 */
using System;
using System.Collections.Generic;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels;

internal readonly struct InteractiveInfo : IEquatable<InteractiveInfo>
{
	private readonly ItemStateInfo _selected;

	private readonly ItemStateInfo _mouseOver;

	private readonly Guid _contextId;

	public ItemStateInfo Selected => _selected;

	public ItemStateInfo MouseOver => _mouseOver;

	public Guid ContextId => _contextId;

	/// <summary>
	/// Neither slot of None matches any node or control, even one with an empty id, because None
	/// stores typeof(ItemStateInfo) for both type fields.
	/// </summary>
	public static InteractiveInfo None => new InteractiveInfo(ItemStateInfo.None, ItemStateInfo.None, Guid.Empty);

	public InteractiveInfo(ItemStateInfo selected, ItemStateInfo over, Guid contextId)
	{
		_selected = selected;
		_mouseOver = over;
		_contextId = contextId;
	}

	/// <summary>
	/// A node matches when its id, its parent's id (Guid.Empty for a root) and its runtime type all
	/// equal the stored values; a subclass of the stored type does not match.
	/// </summary>
	public bool IsSelected(IToolbarNode node)
	{
		if (Selected.Id != node.Id)
		{
			return false;
		}
		if (Selected.ParentId != (node.Parent?.Id ?? Guid.Empty))
		{
			return false;
		}
		if (!Selected.ItemType.IsEquivalentTo(node.GetType()))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// This overload checks ControlType instead of ItemType, so a selection stored from an
	/// IToolbarNode, whose ControlType is object, never matches a control here. A control with null
	/// Data never matches, because a Guid compared with a null Guid? is always unequal.
	/// </summary>
	public bool IsSelected(FlexControl control)
	{
		if (Selected.Id != control.Data?.Id)
		{
			return false;
		}
		if (Selected.ParentId != (control.Data?.Parent?.Id ?? Guid.Empty))
		{
			return false;
		}
		if (!Selected.ControlType.IsEquivalentTo(control.GetType()))
		{
			return false;
		}
		return true;
	}

	public bool IsMouseOver(IToolbarNode node)
	{
		if (MouseOver.Id != node.Id)
		{
			return false;
		}
		if (MouseOver.ParentId != (node.Parent?.Id ?? Guid.Empty))
		{
			return false;
		}
		if (!MouseOver.ItemType.IsEquivalentTo(node.GetType()))
		{
			return false;
		}
		return true;
	}

	public bool IsMouseOver(FlexControl control)
	{
		if (MouseOver.Id != control.Data?.Id)
		{
			return false;
		}
		if (MouseOver.ParentId != (control.Data?.Parent?.Id ?? Guid.Empty))
		{
			return false;
		}
		if (!MouseOver.ControlType.IsEquivalentTo(control.GetType()))
		{
			return false;
		}
		return true;
	}

	public override string ToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append("InteractiveInfo");
		stringBuilder.Append(" { ");
		if (PrintMembers(stringBuilder))
		{
			stringBuilder.Append(' ');
		}
		stringBuilder.Append('}');
		return stringBuilder.ToString();
	}

	private bool PrintMembers(System.Text.StringBuilder builder)
	{
		builder.Append("Selected = ");
		builder.Append(Selected.ToString());
		builder.Append(", MouseOver = ");
		builder.Append(MouseOver.ToString());
		builder.Append(", ContextId = ");
		builder.Append(ContextId.ToString());
		return true;
	}

	public static bool operator !=(InteractiveInfo left, InteractiveInfo right)
	{
		return !(left == right);
	}

	public static bool operator ==(InteractiveInfo left, InteractiveInfo right)
	{
		return left.Equals(right);
	}

	/// <summary>
	/// Folds the fields in declaration order, so swapping the Selected and MouseOver values usually
	/// gives a different hash.
	/// </summary>
	public override int GetHashCode()
	{
		return (EqualityComparer<ItemStateInfo>.Default.GetHashCode(_selected) * -1521134295 + EqualityComparer<ItemStateInfo>.Default.GetHashCode(_mouseOver)) * -1521134295 + EqualityComparer<Guid>.Default.GetHashCode(_contextId);
	}

	public override bool Equals(object obj)
	{
		if (obj is InteractiveInfo)
		{
			return Equals((InteractiveInfo)obj);
		}
		return false;
	}

	/// <summary>
	/// Item states compare on all their fields, including the tag, so two snapshots that differ
	/// only in tag are unequal even though IsSelected treats them alike.
	/// </summary>
	public bool Equals(InteractiveInfo other)
	{
		if (EqualityComparer<ItemStateInfo>.Default.Equals(_selected, other._selected) && EqualityComparer<ItemStateInfo>.Default.Equals(_mouseOver, other._mouseOver))
		{
			return EqualityComparer<Guid>.Default.Equals(_contextId, other._contextId);
		}
		return false;
	}
}
