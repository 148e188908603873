using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
	/// <summary>
	/// A DockBar, there is one of these per docking location ([1 ... 4])
	/// </summary>
	internal class LegacyDockSite
	{
		/// <summary>
		/// Creates a dock site without a location
		/// </summary>
		public LegacyDockSite()
		{

		}

		/// <inheritdoc />
		public LegacyDockSite(LegacyDockLocation location) => Location = location;

		/// <summary>
		/// The location of this Dockbar
		/// </summary>
		public LegacyDockLocation Location { get; set; }

		/// <summary>
		/// Auto hide flag
		/// </summary>
		public bool AutoHide { get; set; }

		/// <inheritdoc />
		public override string ToString()
		{
			// Sites without bands are labelled "Empty" rather than "0x bands".
			if (Bands.Count == 0)
				return "Empty";
			return $"Dock Site > {Bands.Count}x bands";
		}

		/// <summary>
		/// The bands of this dock site
		/// </summary>
		public List<LegacyDockedBand> Bands { get; } = new List<LegacyDockedBand>();
	}
}
