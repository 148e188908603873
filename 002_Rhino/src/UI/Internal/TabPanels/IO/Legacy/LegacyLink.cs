using System;
using Eto.Drawing;
using Rhino.UI.Internal.TabPanels.IO.Collections;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
	/// <summary>
	/// A Link
	/// </summary>
	internal class LegacyLink : ILegacyToolbarElement, ILegacyLocalisedText
	{
		/// <inheritdoc />
		public bool Modified { get; set; }
		/// <summary>
		/// Identifier
		/// </summary>
		public Guid Id { get; set; } = Guid.Empty;

		/// <summary>
		/// The file this Link <b>Originated</b> from.
		/// </summary>
		public Guid SourceGuid { get; set; } = Guid.Empty;

		/// <summary>
		/// The file in which this guid's source should be found in
		/// </summary>
		public Guid SourceFileGuid { get; set; } = Guid.Empty;

		/// <summary>
		/// The direction of the link
		/// </summary>
		public LegacyLinkStyle Style { get; set; } = LegacyLinkStyle.None;

		/// <summary>
		/// No link
		/// </summary>
		public static LegacyLink None => new LegacyLink();


		/// <summary>
		/// The link is a 'none' type, always returns true
		/// </summary>
		public bool IsEmpty() => true;


		/// <summary>
		/// Makes a copy of the link
		/// </summary>
		public LegacyLink ReturnCopy() => new LegacyLink
		{
			Modified = Modified,
			Id = Id,
			SourceGuid = SourceGuid,
			SourceFileGuid = SourceFileGuid,
			Style = Style,
			Name = Name.ReturnCopy(),
		};

		/// <inheritdoc />
		public override string ToString()
		{
			// Any style other than None counts as linked, whatever direction it holds.
			switch (Style)
			{
				case LegacyLinkStyle.None:
					return "No Link";
				default:
					return "Linked";
			}
		}

		/// <inheritdoc />
		public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;
	}
}
