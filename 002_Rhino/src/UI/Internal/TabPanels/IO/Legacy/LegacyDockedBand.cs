using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
	/// <summary>
	/// A BOX in a DockSite
	/// </summary>
	internal class LegacyDockedBand : IGuid
	{
		/// <inheritdoc />
		public Guid Id { get; set; }

		/// <inheritdoc />
		public override string ToString() => $"{Size} px Band";

		/// <summary>
		/// Height / width, will differ by tab slot. Keeper, Top, Right, Left,
		/// </summary>
		public int Size { get; set; } = -1;

		/// <summary>
		/// The bars docked in this band
		/// </summary>
		public List<LegacyDockedBarInBand> Docked { get; set; } = new List<LegacyDockedBarInBand>();
	}
}
