/*
 * Describes one interactive item by its id, its data type, the type of control that shows it, its
 * parent's id and an optional tag, as an immutable value with field-by-field equality. It can be
 * built from a rendered control or from a toolbar node. The two forms fill different fields, so a
 * state built from one form never equals a state built from the other for the same item.
 * InteractiveInfo stores two of these values and matches nodes and controls against them.
 */
using System;
using System.Collections.Generic;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels;

internal readonly struct ItemStateInfo : IEquatable<ItemStateInfo>
{
	private readonly Guid _id;

	private readonly object _tag;

	private readonly Type _itemType;

	private readonly Type _controlType;

	private readonly Guid _parentId;

	public Guid Id => _id;

	public object Tag => _tag;

	public Type ItemType => _itemType;

	public Type ControlType => _controlType;

	public Guid ParentId => _parentId;

	public ItemStateInfo(Guid id, Type itemType, Type controlType, Guid parentId, object tag = null)
	{
		_id = id;
		_itemType = itemType;
		_controlType = controlType;
		_parentId = parentId;
		_tag = tag;
	}

	/// <summary>
	/// A control without Data still works: the id and parent id become Guid.Empty and the item type
	/// becomes object. The tag is always null in this form.
	/// </summary>
	public ItemStateInfo(FlexControl control)
	{
		_id = control.Data?.Id ?? Guid.Empty;
		_itemType = control.Data?.GetType() ?? typeof(object);
		_controlType = control.GetType();
		_parentId = control.Data?.Parent?.Id ?? Guid.Empty;
		_tag = null;
	}

	/// <summary>
	/// No control is involved, so the control type is fixed to object; GetTag reduces the tag
	/// before it is stored.
	/// </summary>
	public ItemStateInfo(IToolbarNode node, object tag = null)
	{
		_id = node.Id;
		_itemType = node.GetType();
		_controlType = typeof(object);
		_parentId = node.Parent?.Id ?? Guid.Empty;
		_tag = GetTag(tag);
	}

	/// <summary>
	/// Only an RuiFile tag survives, reduced to its FilePath, and any other tag becomes null. Two
	/// states built from different RuiFile objects with equal FilePath values therefore compare
	/// equal.
	/// </summary>
	private static object GetTag(object tag)
	{
		if (!(tag is RuiFile ruiFile))
		{
			return null;
		}
		return ruiFile.FilePath;
	}

	/// <summary>
	/// Both type fields use this struct's own type, so None differs from a node-built state with
	/// empty ids, whose control type is object.
	/// </summary>
	public static ItemStateInfo None => new ItemStateInfo(Guid.Empty, typeof(ItemStateInfo), typeof(ItemStateInfo), Guid.Empty);

	public override string ToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append("ItemStateInfo");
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
		builder.Append("Id = ");
		builder.Append(Id.ToString());
		builder.Append(", Tag = ");
		// Appending a null tag or type adds nothing, so the label is followed directly by the next
		// separator.
		builder.Append(Tag);
		builder.Append(", ItemType = ");
		builder.Append(ItemType);
		builder.Append(", ControlType = ");
		builder.Append(ControlType);
		builder.Append(", ParentId = ");
		builder.Append(ParentId.ToString());
		return true;
	}

	public static bool operator !=(ItemStateInfo left, ItemStateInfo right)
	{
		return !(left == right);
	}

	public static bool operator ==(ItemStateInfo left, ItemStateInfo right)
	{
		return left.Equals(right);
	}

	public override int GetHashCode()
	{
		return (((EqualityComparer<Guid>.Default.GetHashCode(_id) * -1521134295 + EqualityComparer<object>.Default.GetHashCode(_tag)) * -1521134295 + EqualityComparer<Type>.Default.GetHashCode(_itemType)) * -1521134295 + EqualityComparer<Type>.Default.GetHashCode(_controlType)) * -1521134295 + EqualityComparer<Guid>.Default.GetHashCode(_parentId);
	}

	public override bool Equals(object obj)
	{
		if (obj is ItemStateInfo)
		{
			return Equals((ItemStateInfo)obj);
		}
		return false;
	}

	public bool Equals(ItemStateInfo other)
	{
		if (EqualityComparer<Guid>.Default.Equals(_id, other._id) && EqualityComparer<object>.Default.Equals(_tag, other._tag) && EqualityComparer<Type>.Default.Equals(_itemType, other._itemType) && EqualityComparer<Type>.Default.Equals(_controlType, other._controlType))
		{
			return EqualityComparer<Guid>.Default.Equals(_parentId, other._parentId);
		}
		return false;
	}
}
