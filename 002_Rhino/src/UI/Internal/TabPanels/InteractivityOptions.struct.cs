/*
 * Holds the on/off switches that decide which interactions a tab panel host allows, as a record
 * with value equality. A new instance allows everything except item selection. Nothing switches
 * everything off except WarnBeforeDragDelete, which keeps its default of true. Equality, hashing,
 * text output and the protected copy constructor each list all ten fields, so a new flag must be
 * added to all four or with-copies and comparisons will ignore it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Rhino.UI.Internal.TabPanels;

internal record InteractivityOptions
{
	/// <summary>
	/// This is the only flag that starts false, so item selection has to be switched on explicitly.
	/// </summary>
	private bool allowSelectItems;

	private bool allowMouseOver = true;

	private bool allowDrag = true;

	private bool allowToolTips = true;

	private bool allowKeyPresses = true;

	private bool allowClick = true;

	private bool allowActions = true;

	private bool allowMenus = true;

	private bool warnBeforeDragDelete = true;

	private bool hideSeparatorsOnMultipleRows = true;

	/// <summary>
	/// Equals compares this value, so an instance of a derived record never equals a plain
	/// InteractivityOptions even when every flag matches.
	/// </summary>
	protected virtual Type EqualityContract => typeof(InteractivityOptions);

	public bool AllowSelectItems
	{
		get
		{
			return allowSelectItems;
		}
		set
		{
			allowSelectItems = value;
		}
	}

	public bool AllowMouseOver
	{
		get
		{
			return allowMouseOver;
		}
		set
		{
			allowMouseOver = value;
		}
	}

	public bool AllowDrag
	{
		get
		{
			return allowDrag;
		}
		set
		{
			allowDrag = value;
		}
	}

	public bool AllowToolTips
	{
		get
		{
			return allowToolTips;
		}
		set
		{
			allowToolTips = value;
		}
	}

	public bool AllowKeyPresses
	{
		get
		{
			return allowKeyPresses;
		}
		set
		{
			allowKeyPresses = value;
		}
	}

	public bool AllowClick
	{
		get
		{
			return allowClick;
		}
		set
		{
			allowClick = value;
		}
	}

	public bool AllowActions
	{
		get
		{
			return allowActions;
		}
		set
		{
			allowActions = value;
		}
	}

	public bool AllowMenus
	{
		get
		{
			return allowMenus;
		}
		set
		{
			allowMenus = value;
		}
	}

	public bool WarnBeforeDragDelete
	{
		get
		{
			return warnBeforeDragDelete;
		}
		set
		{
			warnBeforeDragDelete = value;
		}
	}

	public bool HideSeparatorsOnMultipleRows
	{
		get
		{
			return hideSeparatorsOnMultipleRows;
		}
		set
		{
			hideSeparatorsOnMultipleRows = value;
		}
	}

	public InteractivityOptions()
	{
	}

	/// <summary>
	/// Each read builds a fresh instance, so a caller can change the result without affecting other
	/// callers. WarnBeforeDragDelete is not set here and stays true.
	/// </summary>
	public static InteractivityOptions Nothing => new InteractivityOptions
	{
		AllowSelectItems = false,
		AllowMouseOver = false,
		AllowDrag = false,
		AllowToolTips = false,
		AllowKeyPresses = false,
		AllowClick = false,
		AllowActions = false,
		AllowMenus = false,
		HideSeparatorsOnMultipleRows = false
	};

	public override string ToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append("InteractivityOptions");
		stringBuilder.Append(" { ");
		if (PrintMembers(stringBuilder))
		{
			stringBuilder.Append(' ');
		}
		stringBuilder.Append('}');
		return stringBuilder.ToString();
	}

	protected virtual bool PrintMembers(System.Text.StringBuilder builder)
	{
		// If a derived record's printing nests too deeply, this throws
		// InsufficientExecutionStackException rather than overflowing the stack.
		RuntimeHelpers.EnsureSufficientExecutionStack();
		builder.Append("AllowSelectItems = ");
		builder.Append(AllowSelectItems.ToString());
		builder.Append(", AllowMouseOver = ");
		builder.Append(AllowMouseOver.ToString());
		builder.Append(", AllowDrag = ");
		builder.Append(AllowDrag.ToString());
		builder.Append(", AllowToolTips = ");
		builder.Append(AllowToolTips.ToString());
		builder.Append(", AllowKeyPresses = ");
		builder.Append(AllowKeyPresses.ToString());
		builder.Append(", AllowClick = ");
		builder.Append(AllowClick.ToString());
		builder.Append(", AllowActions = ");
		builder.Append(AllowActions.ToString());
		builder.Append(", AllowMenus = ");
		builder.Append(AllowMenus.ToString());
		builder.Append(", WarnBeforeDragDelete = ");
		builder.Append(WarnBeforeDragDelete.ToString());
		builder.Append(", HideSeparatorsOnMultipleRows = ");
		builder.Append(HideSeparatorsOnMultipleRows.ToString());
		return true;
	}

	public override int GetHashCode()
	{
		// Starts from the hash of the type contract and folds in each flag in declaration order,
		// using the same fields as Equals, so equal records always give equal hashes.
		return (((((((((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(allowSelectItems)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(allowMouseOver)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(allowDrag)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(allowToolTips)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(allowKeyPresses)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(allowClick)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(allowActions)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(allowMenus)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(warnBeforeDragDelete)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(hideSeparatorsOnMultipleRows);
	}

	public virtual bool Equals(InteractivityOptions other)
	{
		// The same reference is equal at once. A null argument, or one with a different runtime
		// contract, is unequal before any flag is compared.
		if ((object)this != other)
		{
			if ((object)other != null && EqualityContract == other.EqualityContract && EqualityComparer<bool>.Default.Equals(allowSelectItems, other.allowSelectItems) && EqualityComparer<bool>.Default.Equals(allowMouseOver, other.allowMouseOver) && EqualityComparer<bool>.Default.Equals(allowDrag, other.allowDrag) && EqualityComparer<bool>.Default.Equals(allowToolTips, other.allowToolTips) && EqualityComparer<bool>.Default.Equals(allowKeyPresses, other.allowKeyPresses) && EqualityComparer<bool>.Default.Equals(allowClick, other.allowClick) && EqualityComparer<bool>.Default.Equals(allowActions, other.allowActions) && EqualityComparer<bool>.Default.Equals(allowMenus, other.allowMenus) && EqualityComparer<bool>.Default.Equals(warnBeforeDragDelete, other.warnBeforeDragDelete))
			{
				return EqualityComparer<bool>.Default.Equals(hideSeparatorsOnMultipleRows, other.hideSeparatorsOnMultipleRows);
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// A with-expression uses this: every field is copied, so the copy starts identical and only
	/// the properties named in the expression change.
	/// </summary>
	protected InteractivityOptions(InteractivityOptions original)
	{
		allowSelectItems = original.allowSelectItems;
		allowMouseOver = original.allowMouseOver;
		allowDrag = original.allowDrag;
		allowToolTips = original.allowToolTips;
		allowKeyPresses = original.allowKeyPresses;
		allowClick = original.allowClick;
		allowActions = original.allowActions;
		allowMenus = original.allowMenus;
		warnBeforeDragDelete = original.warnBeforeDragDelete;
		hideSeparatorsOnMultipleRows = original.hideSeparatorsOnMultipleRows;
	}
}
