using Eto.Drawing;
using System;
using System.Collections.Generic;
using Rhino.UI.Internal.TabPanels.IO.Collections;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
	/// <summary>
	/// The 'Toolbar' is the main node for containing toolbar Items.
	/// Items may link to other ToolbarResource References.
	/// This is a List Identifier type
	/// </summary>
	internal class LegacyToolbar : ILegacyToolbarElement, ILegacyLocalisedText, IEnumerable<LegacyToolbarItem>
	{

		/// <summary>
		/// The Default MRU ID.
		/// </summary>
		private static Guid MostRecentlyUsedId { get; } = new Guid("00211289-60a5-460b-88dc-cc667b234dbd");

		/// <summary>
		/// Child Items
		/// </summary>
		public ListDictionary<LegacyToolbarItem> Items { get; } = new ListDictionary<LegacyToolbarItem>(capacity: 0);

		/// <summary>
		/// The Identifier of the Packaged Resource
		/// </summary>
		public Guid Id { get; set; } = Guid.Empty;

		/// <summary>
		/// The File this item <b>originated</b> from.
		/// Only Used for Diffing
		/// </summary>
		public Guid SourceGuid { get; set; } = Guid.Empty;

		/// <summary>
		/// The File where this item was originally sourced from.
		/// </summary>
		public Guid SourceFileGuid { get; set; }

		/// <summary>
		/// Bitmap Resource
		/// </summary>
		public LegacyRefResource<LegacyToolbarBitmap> Bitmap { get; set; } = LegacyRefResource<LegacyToolbarBitmap>.None;

		/// <summary>
		/// SVG Icon resource
		/// </summary>
		public LegacyToolbarSvgIcon Svg { get; set; } = LegacyToolbarSvgIcon.None;

		/// <summary>
		/// The default display style of Items.
		/// Items defined as 'DisplayFromParent' will use this style
		/// </summary>
		public LegacyItemDisplayStyle ItemDisplayStyle { get; set; } = LegacyItemDisplayStyle.Bitmap;

		/// <inheritdoc />
		public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;

		/// <summary>
		/// The Configured size of the toolbar when torn off.
		/// <c>-1</c> Indicates the Toolbar Was never torn off, so hard code no default size
		/// <c>Any-other-value</c> Indicates the Toolbar was torned off or resized when torn off. Use this as the default size instead.
		/// </summary>
		public Size LastTornOffSize { get; set; } = new Size(-1, -1);

		/// <inheritdoc />
		public bool Modified { get; set; }

		/// <summary>
		/// The Platforms this object applies to
		/// </summary>
		public LegacyXmlFilePlatform Platforms { get; set; }

		/// <summary>
		/// The Items that HAVE BEEN REMOVED from this ResourceNode from higher-order xml packages
		/// </summary>
		public HashSet<Guid> Deleted { get; } = new HashSet<Guid>();

		/// <summary>
		/// The File Guid the item was keyed too
		/// </summary>
		public Guid ImportedFromFileGuid { get; set; }

		/// <summary>
		/// The Item guid the Toolbar was keyed too
		/// </summary>
		public Guid ImportedFromItemGuid { get; set; }


		/// <summary>
		/// Removes a ToolbarItem.
		/// </summary>
		public bool TryRemove(Guid id)
		{
			// The item is fetched before removal so its Parent can be cleared afterwards; an
			// unknown id returns false and changes nothing.
			if (Items.TryGetValue(id, out var item) == false)
				return false;

			if (Items.TryRemove(id) == false)
				return false;

			// Only detached after a successful removal, so a failed remove leaves the item still
			// owned by this toolbar.
			item.Parent = null;

			return true;
		}

		/// <summary>
		/// Adds a ToolbarItem
		/// </summary>
		public bool TryAdd(LegacyToolbarItem item)
		{
			// Ids recorded in Deleted were removed by a higher-order package and are never
			// re-added, even from a copy.
			if (Deleted.Contains(item.Id))
				return false;

			// Duplicate ids are rejected by the collection, so Parent is only set on the instance
			// actually stored.
			if (Items.TryAdd(item) == false)
				return false;
			item.Parent = this;
			return true;
		}

		/// <summary>
		/// Gets an Item by its ID
		/// </summary>
		public bool TryGet(Guid id, out LegacyToolbarItem item) => Items.TryGetValue(id, out item);

		/// <summary>
		/// Replaces an existing item with another
		/// </summary>
		public bool TryReplace(LegacyToolbarItem existing, LegacyToolbarItem replacement)
		{
			// A replacement whose id is in Deleted is refused, matching the rule in TryAdd.
			if (Deleted.Contains(replacement.Id))
				return false;

			if (Items.TryGetValue(existing.Id, out var expect) == false)
				return false;

			// The stored item must be this exact instance, not just one with the same id, so a
			// stale copy cannot swap out the live item.
			if (!ReferenceEquals(expect, existing))
				return false;

			// The setter keys by existing.Id but throws unless the key equals replacement.Id, so
			// the replacement must carry the same id.
			Items[existing.Id] = replacement;
			existing.Parent = null;
			replacement.Parent = this;

			return true;
		}

		/// <summary>
		/// Makes a copy of the object - recursively copies all children.
		/// </summary>
		public LegacyToolbar ReturnCopy()
		{
			// Deleted, SourceFileGuid and each item's import ids are not carried into the copy.
			var copy = new LegacyToolbar
			{
				Id = Id,
				SourceGuid = SourceGuid,
				ImportedFromFileGuid = ImportedFromFileGuid,
				ImportedFromItemGuid = ImportedFromItemGuid,
				Bitmap = Bitmap.ReturnCopy(),
				Svg = Svg,
				Modified = Modified,
				ItemDisplayStyle = ItemDisplayStyle,
				Name = Name.ReturnCopy(),
				LastTornOffSize = LastTornOffSize,
				Platforms = Platforms,
			};

			// Items are re-added through TryAdd so each copy gets this new toolbar as Parent; the
			// copy's Deleted set is empty, so none are filtered.
			foreach (var item in Items)
				copy.TryAdd(item.ReturnCopy());

			return copy;
		}

		/// <inheritdoc />
		public override string ToString()
		{
			if (!Name.IsEmpty())
				return Name.ToString();

			// Without a name the text is built from counts, for example 3 items torn off at 200x40
			// gives " 3x  200x40".
			string retVal = "";
			if (Items.Count > 0)
				retVal += $" {Items.Count}x ";
			// The default size of -1 means never torn off, so only positive sizes are shown.
			if (LastTornOffSize.Width > 0)
				if (LastTornOffSize.Height > 0)
					retVal += $" {LastTornOffSize.Width}x{LastTornOffSize.Height}";

			if (ImportedFromFileGuid != Guid.Empty || ImportedFromItemGuid != Guid.Empty)
				retVal += " imp";

			return retVal;
		}

		/// <inheritdoc />
		public IEnumerator<LegacyToolbarItem> GetEnumerator() => Items.GetEnumerator();

		/// <inheritdoc />
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

		/// <summary>
		/// Assigns a new Id to an item, keeping its position in the toolbar.
		/// </summary>
		internal bool ResolveNewGuid(LegacyToolbarItem item)
		{
			// The position is taken before removal because removal shifts later items down.
			int index = Items.IndexOf(item);
			if (index < 0)
				return false;

			// Removal uses the old id; the id must change before reinsertion so the index is
			// rebuilt under the new key.
			Items.Remove(item.Id);
			item.Id = Guid.NewGuid();
			// Insert goes through TryInsertAt, which rebuilds every key index from the list order.
			Items.Insert(index, item);
			return true;
		}

	}
}
