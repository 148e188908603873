using Rhino.UI.Internal.TabPanels.IO.Collections;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
	/// <summary>
	/// Toolbar Item
	/// </summary>
	internal class LegacyToolbarItem : ILegacyToolbarElement, ILegacyLocalisedText
	{
		/// <inheritdoc />
		public bool Modified { get; set; }

		/// <summary>
		/// The identifier of this element
		/// </summary>
		public Guid Id { get; set; } = Guid.Empty;

		/// <summary>
		/// The file this Item <b>originated</b> from.
		/// </summary>
		public Guid SourceGuid { get; set; } = Guid.Empty;

		/// <summary>
		/// The File where this item was originally sourced from.
		/// Only Used for Diffing
		/// </summary>
		public Guid SourceFileGuid { get; set; } = Guid.Empty;

		/// <summary>
		/// If true, the item will just adheres to the parent item's DisplayStyle
		/// otherwise it will use the DisplayStyle Declared on this item.
		/// </summary>
		public bool DisplayStyleFromParent { get; set; } = true;

		/// <summary>
		/// The default display style of Links and MacroReferences contained by this Item.
		/// By default set to Bitmap. If <c>DisplayStyleFromParent = false</c>, Then this item will override
		/// The parent containers DisplayStyle for <see cref="Link"/> and <see cref="LeftMacro"/> and <see cref="RightMacro"/>
		/// </summary>
		public LegacyItemDisplayStyle DisplayStyle { get; set; } = LegacyItemDisplayStyle.Bitmap;

		/// <summary>
		/// Resource Reference to the Macro this item begins executing on Left Click
		/// </summary>
		public LegacyRefResource<LegacyToolbarMacro> LeftMacro { get; set; } = (LegacyRefResource<LegacyToolbarMacro>)Guid.Empty;

		/// <summary>
		/// Resource Reference to the Macro this item begins executing on Right Click
		/// </summary>
		public LegacyRefResource<LegacyToolbarMacro> RightMacro { get; set; } = (LegacyRefResource<LegacyToolbarMacro>)Guid.Empty;

		/// <inheritdoc />
		public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;

		/// <summary>
		/// The Link associated with this item, default is <see cref="LegacyLink.None"/>
		/// </summary>
		public LegacyLink Link { get; set; } = LegacyLink.None;

		/// <summary>
		/// The Display mode of the 'button' Text / Bitmap / BitmapAbove Text.
		/// </summary>
		public LegacyButtonDisplayMode DisplayMode { get; set; } = LegacyButtonDisplayMode.Bitmap;

		/// <summary>
		/// Identifies the style off this Rhino Button Panel Control.
		/// </summary>
		public LegacyButtonStyle ButtonStyle { get; set; }

		/// <summary>
		/// The Platforms this object applies to
		/// </summary>
		public LegacyXmlFilePlatform Platforms { get; set; }

		/// <summary>
		/// Identifies the purpose of this toolbar item
		/// </summary>
		public LegacyControlSource ControlSource { get; set; }

		/// <summary>
		/// The Id of the ToolbarGroup this Item originates (comes) from.
		/// Required for Diffing.
		/// </summary>
		public Guid SourceToolbarId { get; set; }

		/// <summary>
		/// The File Guid the item was keyed too
		/// </summary>
		public Guid ImportedFromFileGuid { get; set; }

		/// <summary>
		/// The Item guid the button was keyed too
		/// </summary>
		public Guid ImportedFromItemGuid { get; set; }

		/// <inheritdoc />
		public LegacyToolbar Parent { get; set; }

		/// <summary>
		/// Copies a toolbar item
		/// </summary>
		public LegacyToolbarItem ReturnCopy() => new LegacyToolbarItem
		{
			Modified = Modified,
			DisplayStyleFromParent = DisplayStyleFromParent,
			Id = Id,
			SourceGuid = SourceGuid,
			DisplayStyle = DisplayStyle,
			LeftMacro = LeftMacro.ReturnCopy(),
			RightMacro = RightMacro.ReturnCopy(),
			Name = Name.ReturnCopy(),
			Link = Link.ReturnCopy(),
			DisplayMode = DisplayMode,
			ButtonStyle = ButtonStyle,
			Platforms = Platforms,
			ControlSource = ControlSource,
			SourceToolbarId = SourceToolbarId,
		};

		/// <inheritdoc />
		public override string ToString()
		{
			// A named item shows its name; otherwise "Reference" plus markers for each macro set,
			// for example "Reference Lm Rm".
			if (!Name.IsEmpty())
				return Name.ToString();

			string retVal = "Reference";

			if (!LeftMacro.IsEmpty())
				retVal += " Lm";

			if (!RightMacro.IsEmpty())
				retVal += " Rm";

			return retVal;
		}
	}
}
