using System;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
	/// <summary>
	/// Toolbar Reference
	/// </summary>
	internal class LegacyToolbarReference : ILegacyReference
	{
		/// <summary>
		/// The Id of the referenced toolbar.
		/// </summary>
		public Guid Id => Toolbar.Id;

		/// <summary>
		/// A reference to a <see cref="LegacyToolbar"/>
		/// </summary>
		public LegacyRefResource<LegacyToolbar> Toolbar { get; set; } = (LegacyRefResource<LegacyToolbar>)Guid.Empty;

		/// <summary>
		/// Indicates the file which has the reference to the <see cref="Toolbar"/>.
		/// </summary>
		public LegacyRefResource<LegacyRuiFile> File { get; set; } = (LegacyRefResource<LegacyRuiFile>)Guid.Empty;

		/// <summary>
		/// The ID of the Matching <see cref="LegacyToolbarGroupItem"/> - a individual 1.x style panel / toolbar group implement.
		/// </summary>
		public Guid SideBar { get; set; } = Guid.Empty;

		/// <summary>
		/// The ID of the Matching <see cref="LegacyToolbarGroup"/> - a group of panels / toolbar groups
		/// </summary>
		public Guid SideBarCollection { get; set; } = Guid.Empty;

		/// <summary>
		/// The File containing the sidebar reference
		/// </summary>
		public LegacyRefResource<LegacyRuiFile> SideBarFile { get; set; } = (LegacyRefResource<LegacyRuiFile>)Guid.Empty;
	}
}
