using System;
using System.Collections.Generic;
using Rhino.UI.Internal.TabPanels.IO.Collections;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
	/// <summary>
	/// An Inline macro within the toolbar file.
	/// </summary>
	internal class LegacyToolbarMacro : ILegacyToolbarElement, ILegacyLocalisedText
	{
		/// <summary>
		/// The Id of this Macro
		/// </summary>
		public Guid Id { get; set; } = Guid.Empty;

		/// <summary>
		/// The replacement Id, used when ResolveDiff occurs.
		/// </summary>
		public Guid ReplacementId { get; set; } = Guid.Empty;

		/// <inheritdoc />
		public bool Modified { get; set; }

		/// <inheritdoc />
		public Guid SourceFileGuid { get; set; }

		/// <summary>
		/// The Text to be Displayed when the button is Rendered in the Text or BitmapAbove Modes
		/// </summary>
		public LegacyLocaleText ButtonText { get; set; } = LegacyLocaleText.Default;

		/// <summary>
		/// The Text to be Displayed in a ComboBox when Macro is in List of items
		/// </summary>
		public LegacyLocaleText MenuText { get; set; } = LegacyLocaleText.Default;

		/// <summary>
		/// The Text to be Displayed when hovering the cursor on the toolbar item
		/// </summary>
		public LegacyLocaleText ToolTip { get; set; } = LegacyLocaleText.Default;

		/// <summary>
		/// The Script to commit to the Rhino Command Line on Click
		/// </summary>
		public string Script { get; set; } = string.Empty;

		/// <summary>
		/// The Name of this ToolbarMacro (this)
		/// </summary>
		public LegacyLocaleText Name { get; set; } = LegacyLocaleText.Default;

		/// <summary>
		/// The Text to be displayed to the left of the button when rendered in combobox mode
		/// </summary>
		public LegacyLocaleText ItemLabel { get; set; } = LegacyLocaleText.Default;

		/// <summary>
		/// Used by the left, right and Link objects to display content.
		/// The ToolbarMacro references an embedded bitmap node as a leaf.
		/// </summary>
		public LegacyRefResource<LegacyToolbarBitmap> Bitmap { get; set; } = LegacyRefResource<LegacyToolbarBitmap>.None;

		/// <summary>
		/// string Resource identifier for a SVG Icon
		/// </summary>
		public LegacyToolbarSvgIcon Svg { get; set; } = LegacyToolbarSvgIcon.None;

		/// <summary>
		/// The GUID of where this item was created from
		/// </summary>
		public Guid SourceGuid { get; set; } = Guid.Empty;

		/// <summary>
		/// The Platforms this object applies to
		/// </summary>
		public LegacyXmlFilePlatform Platforms { get; set; }

		/// <summary>
		/// The file this macro was diffed from.
		/// </summary>
		public Guid ImportedFromFileGuid { get; set; }

		/// <summary>
		/// The item this macro was diffed from.
		/// </summary>
		public Guid ImportedFromItemGuid { get; internal set; }

		/// <inheritdoc />
		public LegacyToolbarMacro ReturnCopy(bool maintainIds = true) => new LegacyToolbarMacro
		{
			Id = maintainIds ? Id : Guid.NewGuid(),

			Name = Name.ReturnCopy(),
			ItemLabel = ItemLabel.ReturnCopy(),

			ButtonText = ButtonText.ReturnCopy(),
			MenuText = MenuText.ReturnCopy(),
			ToolTip = ToolTip.ReturnCopy(),

			Script = Script,

			Bitmap = Bitmap.ReturnCopy(),
			Modified = Modified,
			SourceGuid = SourceGuid,
			Svg = Svg,
			Platforms = Platforms,
			ImportedFromFileGuid = ImportedFromFileGuid,
			ImportedFromItemGuid = ImportedFromItemGuid
		};

		/// <inheritdoc />
		public override string ToString()
		{
			// An unnamed macro with an id describes its bitmap reference and script; an unnamed
			// macro with an empty id shows "Empty".
			if (!Name.IsEmpty())
				return Name.ToString();

			if (Id != Guid.Empty)
			{
				string retVal = "Reference";

				if (Bitmap.Id != Guid.Empty)
					retVal += " w/ Bitmap Ref";

				if (!string.IsNullOrEmpty(Script))
					retVal += " " + Script;
				return retVal;
			}

			return "Empty";
		}
	}
}
