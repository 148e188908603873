using System;
using Rhino.UI.Internal.TabPanels.IO.Collections;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
	/// <summary>
	/// Ties a sidebarITem to a percentage splitter in the containing Band View
	/// </summary>
	internal class LegacyDockedBarInBand : IGuid
	{
		/// <inheritdoc />
		public Guid Id { get; set; }

		/// <summary>
		/// % of space this ControlView Takes up in the containing GridSplitter
		/// </summary>
		public LegacyPercent Size { get; set; } = new LegacyPercent(0.5f);

		/// <summary>
		/// The Resource Object Reference we use
		/// </summary>
		public LegacyRefResource<LegacyDockBar> Ref { get; set; } = LegacyRefResource<LegacyDockBar>.None;
	}
}
