using System;
using Rhino.UI.Internal.TabPanels.IO.Collections;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
	/// <summary>
	/// A Referenced File
	/// </summary>
	internal class LegacyReferencedRuiFile
	{
		/// <summary>
		/// The Identifier to be used by <see cref="LegacyRefResource{TElement}"/>
		/// </summary>
		public Guid Id { get; set; } = Guid.Empty;

		/// <summary>
		/// The File this Refences
		/// </summary>
		public string Source { get; set; } = string.Empty;

		/// <summary>
		/// Stores unmatched factors. Use this to replay diffed actions
		/// </summary>
		public LegacyDiffData DiffData { get; } = new LegacyDiffData();
	}
}
