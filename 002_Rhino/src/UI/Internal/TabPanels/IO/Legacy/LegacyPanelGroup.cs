using System;
using Eto.Drawing;
using Eto.Forms;
using System.Collections.Generic;
using Newtonsoft.Json;
using Rhino.UI.Internal.TabPanels.IO.Collections;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
	/// <summary>
	/// ToolbarGroup is a reference to a toolbar that can be added to a flyout, dockbar or sidebar
	/// </summary>
	internal class LegacyToolbarGroup : ILegacyToolbarElement
	{

		/// <inheritdoc />
		public Guid Id { get; set; } = Guid.Empty;

		/// <inheritdoc />
		public bool Modified { get; set; }

		/// <inheritdoc />
		public Guid SourceGuid { get; set; } = Guid.Empty;

		/// <inheritdoc />
		public Guid SourceFileGuid { get; set; } = Guid.Empty;

		/// <inheritdoc />
		public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;

		/// <summary>
		/// The parent of this Object.
		/// The parent of a LegacyToolbarGroup is a ToolbarGroupFile
		/// and this Id used to Source the Default Visible Dockbar32 and 64 Sidebar (rarely used for panels!)
		/// </summary>
		public Guid DockBar32 { get; set; } = Guid.Empty;

		/// <inheritdoc cref="DockBar32" />
		public Guid DockBar64 { get; set; } = Guid.Empty;

		/// <summary>
		/// The ToolbarGroup that is active within this group.
		/// MUST be one of the dockbars or singleFile files.
		/// </summary>
		public Guid ActiveToolbarGroup { get; set; } = Guid.Empty;

		/// <summary>
		/// Single file flag
		/// </summary>
		public bool SingleFile { get; set; } = false;

		/// <summary>
		/// Flags an extra property for allowing a container to not display in the UI,
		/// rarely used
		/// </summary>
		public bool HideSingleTab { get; set; } = false;

		/// <summary>
		/// The floating position of the group
		/// </summary>
		public Point PointFloating { get; set; }

		/// <summary>
		/// Dockbar information of this group
		/// </summary>
		public LegacyDockBarInfo DockBarInfo { get; set; } = null;

		/// <inheritdoc />
		public bool TryRemove(Guid id) => Items.Remove(id);

		/// <summary>
		/// Collection of toolbars
		/// </summary>
		public IReadOnlyCollection<LegacyToolbarGroupItem> Children => Items.ValuesAsList;

		/// <inheritdoc />
		public bool TryAdd(LegacyToolbarGroupItem item)
		{
			// A duplicate id is refused here rather than relying on the collection, which would
			// also ignore it silently.
			if (Items.ContainsKey(item.Id))
				return false;

			Items.Add(item.Id, item);
			return true;
		}

		/// <inheritdoc />
		public bool TryRemoveToolbar(Guid id)
		{
			bool retVal = false;

			// Matching ids are gathered first because removing while enumerating the live
			// collection would alter it mid-loop.
			var match = new HashSet<Guid>();
			foreach (var item in Items)
				if (item.Toolbar.Id == id)
					match.Add(item.Id);

			// Returns true if at least one group item pointing at the toolbar was removed; several
			// may share the same toolbar.
			foreach (var i in match)
				retVal |= TryRemove(i);

			return retVal;
		}

		/// <inheritdoc />
		public bool Contains(Guid id) => Items.ContainsKey(id);



		/// <summary>
		/// Kept private so additions go through TryAdd and outside code only sees the read-only
		/// Children view.
		/// </summary>
		private ListDictionary<LegacyToolbarGroupItem> Items { get; } = new ListDictionary<LegacyToolbarGroupItem>(capacity: 0);

		/// <inheritdoc/>
		public override string ToString() => Name.GetText();
	}

	/// <summary>
	/// Data about a dockbar ToolbarGroup
	/// </summary>
	internal class LegacyDockBarInfo : ILegacyToolbarElement
	{
		/// <inheritdoc />
		public Guid Id { get; set; } = Guid.Empty;

		/// <inheritdoc />
		public bool Modified { get; set; }

		/// <inheritdoc />
		public Guid SourceGuid { get; set; } = Guid.Empty;

		/// <inheritdoc />
		public Guid SourceFileGuid { get; set; } = Guid.Empty;

		/// <summary>
		/// The dpi scale factor
		/// </summary>
		public int DpiScale { get; set; } = 0;

		/// <summary>
		/// A no name type
		/// </summary>
		public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;

		/// <summary>
		/// The last registered DockLocation of this set of Panels
		/// </summary>
		public LegacyDockLocation DockLocation { get; set; } = LegacyDockLocation.Right;

		/// <summary>
		/// The last visited state
		/// </summary>
		public bool DockBar { get; set; } = false;

		/// <summary>
		/// The last visited state
		/// </summary>
		public bool Docking { get; set; } = false;

		/// <summary>
		/// The last visited state
		/// </summary>
		public bool Horizontal { get; set; } = false;

		/// <summary>
		/// The last visited state
		/// </summary>
		public bool Visible { get; set; } = false;

		/// <summary>
		/// The last visited state
		/// </summary>
		public bool Floating { get; set; } = false;

		/// <summary>
		/// The Mru Display Style.
		/// </summary>
		public LegacyMruFloatStyle MruFloatStyle { get; set; }

		/// <summary>
		/// The bar Id associated with this toolbar group
		/// </summary>
		public int BarId { get; set; } = 0;

		/// <summary>
		/// the last known width of this object.
		/// </summary>
		public int MruWidth { get; set; } = 0;

		/// <summary>
		/// The previous position the panel was floating as.
		/// Used to work out which screen the panel was docking too
		/// </summary>
		public PointF PointPosition { get; set; } = new PointF(0, 0);

		/// <summary>
		/// Top corner of the floating window frame
		/// </summary>
		public PointF FloatPoint { get; set; } = new PointF(0, 0);

		/// <summary>
		/// Dimension glue for either height or width of the toggled dock bar
		/// </summary>
		public RectangleF MruDockBounds { get; set; } = new RectangleF(0,0,0,0);


		/// <summary>
		/// Floating card dimensions
		/// </summary>
		public Size FloatSize { get; set; }


		/// <summary>
		/// An empty dockbar info
		/// </summary>
		public static LegacyDockBarInfo None => new LegacyDockBarInfo();
	}

	/// <summary>
	/// ToolbarGroup reference structure used only by ToolbarGroup File.
	/// </summary>
	internal class LegacyToolbarGroupItem : ILegacyToolbarElement
	{
		/// <inheritdoc />
		public Guid Id { get; set; } = Guid.Empty;

		/// <inheritdoc />
		public bool Modified { get; set; }

		/// <inheritdoc />
		public Guid SourceGuid { get; set; } = Guid.Empty;

		/// <inheritdoc />
		public Guid SourceFileGuid { get; set; } = Guid.Empty;

		/// <summary>
		/// The Id of the sidebar item
		/// </summary>
		public Guid SidebarItemId { get; set; }

		/// <inheritdoc />
		public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;

		/// <summary>
		/// The Format Version in XML in which this object was encoded in
		/// </summary>
		public Version Version { get; set; } = new Version(0, 0);

		/// <summary>
		/// A reference to the toolbar
		/// </summary>
		public LegacyRefResource<LegacyToolbar> Toolbar { get; set; } = LegacyRefResource<LegacyToolbar>.None;

		/// <summary>
		/// A reference to the id of another ToolbarGroup.
		/// A reference to a ToolbarGroup to put Inside.
		/// </summary>
		public Guid SidebarId { get; set; } = new Guid("7491ffac-ebf2-4214-bf42-d3d1e4e0f0e1");

		/// <summary>
		/// The File Guid the item was keyed too
		/// </summary>
		public Guid ImportedFromFileGuid { get; set; } = Guid.Empty;

		/// <summary>
		/// The Item guid the item was keyed too
		/// </summary>
		public Guid ImportedFromItemGuid { get; set; } = Guid.Empty;

		/// <inheritdoc/>
		public override string ToString() => Name.GetText();


	}

}
