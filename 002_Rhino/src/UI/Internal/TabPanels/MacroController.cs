/*
 * Wraps one toolbar macro for editing: each text, the script and the bitmap id can hold a local
 * override, and each getter falls back to the RuiMacro found under Id in the owning file when the
 * override is blank. Edits arrive from a MacroViewModel through CopyFrom, which sets Modified only
 * when a value actually changes. Modified then decides whether WriteItem saves the macro at all
 * and whether ToRuiMacro clones the stored macro or builds a new one. Reading mirrors writing:
 * text elements equal to the main text are left out on save and refilled from the main text once
 * the text element is read back.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  internal sealed class MacroController : ToolBarObjectWithText
  {
    /// <summary>
    /// Local overrides; a null or blank value makes the matching getter fall through to the stored
    /// macro and then to the main text.
    /// </summary>
    string _toolTip;
    string _helpText;
    string _buttonText;
    string _menuText;
    string _script;
    Guid _bitmapId = Guid.Empty;

    public MacroController()
    { }

    /// <summary>
    /// Used for a macro created from an editor: SourceId records the given id, and CreateNewId is
    /// called with the file's id so this controller gets an Id of its own.
    /// </summary>
    public MacroController(ToolBarFileController file, Guid sourceId)
    {
      SourceFileId = file.FileId;
      SourceId = sourceId;

      CreateNewId(SourceFileId);
    }

    /// <summary>
    /// Wraps an existing stored macro; a null macro leaves both ids empty.
    /// </summary>
    public MacroController(RuiMacro macro)
    {
      SourceFileId = macro?.File.Id ?? Guid.Empty;
      SourceId = macro?.Id ?? Guid.Empty;
    }

    /// <summary>
    /// An unmodified controller with a stored macro returns a clone of that macro and leaves
    /// newItem false. Otherwise a macro is built from the resolved getters, so inherited values
    /// become explicit values, and newItem is true.
    /// </summary>
    public RuiMacro ToRuiMacro(RuiMacroCollection collection, out bool newItem)
    {
      newItem = false;
      if (!Modified)
      {
        var rm = Macro;
        if (null != rm)
          return rm.Clone(collection);
      }

      var macro = RuiMacro.Clone(Id, collection, Text, BitmapId, ToolTip, HelpText, ButtonText, MenuText, Script);
      newItem = true;
      return macro;
    }

    public bool IsSupportedOnThisPlatform
    {
      get
      {
        var m = Macro;
        // With no stored macro there is nothing to restrict, so the macro counts as supported.
        return m == null || RuiCurrentSupportedPlatform.IsSupported(m.SupportedPlatforms);
      }
    }

    #region ===ToolBarObject===

    /// <summary>
    /// Copies _modified along with the overrides, so the copy is saved or skipped exactly as the
    /// source would be.
    /// </summary>
    internal override void CopyFrom(ToolBarObject other)
    {
      base.CopyFrom(other);
      if (other is MacroController otherMacro)
      {
        _bitmapId = otherMacro._bitmapId;
        _modified = otherMacro._modified;

        _buttonText = otherMacro._buttonText;
        _helpText = otherMacro._helpText;
        _menuText = otherMacro._menuText;
        _toolTip = otherMacro._toolTip;
        _script = otherMacro._script;
      }
    }

    /// <summary>
    /// If the view model's image was edited, the icon is stored in the file's Icons: added when
    /// none exists under the current BitmapId, modified otherwise, and the resulting icon id
    /// replaces the view model's id. Every field is then compared ordinally and only a real
    /// difference sets Modified, so an edit that changes nothing leaves the macro unsaved.
    /// </summary>
    public void CopyFrom(MacroViewModel macroViewModel)
    {
      var bitmapId = macroViewModel.BitmapId;
      if (macroViewModel.IsImageModified)
      {
        var file = FileController;
        if (null != file)
        {
          var existingVector = file.Icons.GetItem(BitmapId);
          VectorImageController vectorController = null;
          if (null == existingVector)
          {
            vectorController = file.Icons.TryAdd(macroViewModel);
            if (null != vectorController)
              bitmapId = vectorController.Id;
          }
          else
          {
            vectorController = file.Icons.Modify(macroViewModel);
          }
          if (null != vectorController)
            bitmapId = vectorController.Id;
        }
      }

      if (BitmapId != bitmapId)
      {
        BitmapId = bitmapId;
        Modified = true;
      }

      if (!string.Equals(macroViewModel.Text, TextString, StringComparison.Ordinal))
      {
        // The main text lives in the base class's _ruiText rather than in a field of this class.
        _ruiText.Text = macroViewModel.Text;
        Modified = true;
      }

      if (!string.Equals(macroViewModel.Script, Script, StringComparison.Ordinal))
      {
        _script = macroViewModel.Script;
        Modified = true;
      }

      if (!string.Equals(macroViewModel.ButtonText, _buttonText, StringComparison.Ordinal))
      {
        _buttonText = macroViewModel.ButtonText;
        Modified = true;
      }
      if (!string.Equals(macroViewModel.MenuText, _menuText, StringComparison.Ordinal))
      {
        _menuText = macroViewModel.MenuText;
        Modified = true;
      }
      if (!string.Equals(macroViewModel.HelpText, _helpText, StringComparison.Ordinal))
      {
        _helpText = macroViewModel.HelpText;
        Modified = true;
      }
      if (!string.Equals(macroViewModel.ToolTip, _toolTip, StringComparison.Ordinal))
      {
        _toolTip = macroViewModel.ToolTip;
        Modified = true;
      }
    }

    /// <summary>
    /// Each value is read through its getter, so inherited values become explicit overrides in the
    /// copy. The copy gets a new id and the destination file id, and Modified is set so WriteItem
    /// saves it.
    /// </summary>
    public MacroController MakeCopyForDifferentFile(Guid destinationFileId)
    {
      return new MacroController()
      {
        _bitmapId = BitmapId,
				_toolTip = ToolTip,
				_helpText = HelpText,
				_buttonText = ButtonText,
				_menuText = MenuText,
				_script = Script,
				_id = Guid.NewGuid(),
				_fileId = destinationFileId,
				Modified = true
			};
		}
		#endregion ===ToolBarObject===

		public override RuiText Text
		{
			get
			{
				// Uses the base text unless it is blank; then the stored macro's text; and if
				// there is no macro, the blank base text.
				if (!string.IsNullOrWhiteSpace(base.Text.Text))
					return base.Text;
				return Macro?.Text ?? base.Text;
			}
		}

		/// <summary>
		/// Looked up on each access, so the result always reflects the file's current macro
		/// collection.
		/// </summary>
		RuiMacro Macro => GetMacro();

		RuiMacro GetMacro()
		{
			return File?.Macros.GetItem(Id);
		}

		public Guid BitmapId
		{
			get
			{
				return !ExtensionMethods.IsEmpty(_bitmapId) ? _bitmapId : Macro?.BitmapId ?? Guid.Empty;
			}
			set
			{
				SetProperty(value, ref _bitmapId, nameof(BitmapId));
			}
		}

		/// <summary>
		/// Reads only the stored macro's tooltip and ignores _toolTip.
		/// </summary>
		public string MacroToolTip
		{
			get
			{
				return Macro.ToolTip?.Text ?? string.Empty;
			}
		}

		/// <summary>
		/// Fallback order: local override, stored macro's tooltip, main text, stored macro's text,
		/// then empty. For example, with _toolTip blank, an empty macro tooltip and main text
		/// "Zoom", the result is "Zoom". HelpText, ButtonText and MenuText follow the same order.
		/// </summary>
		public string ToolTip
		{
			get
			{
				var m = Macro;
				var text = GetText(_toolTip);
				return text ?? GetText(m?.ToolTip) ?? GetText(TextString) ?? m?.Text.Text ?? string.Empty;
			}
			set
			{
				SetProperty(value, ref _toolTip, nameof(ToolTip));
			}
		}

		public string MacroHelpText
		{
			get
			{
				return Macro.HelpText?.Text ?? string.Empty;
			}
		}

		public string HelpText
		{
			get
			{
				var m = Macro;
				var text = GetText(_helpText);
				return text ?? GetText(m?.HelpText) ?? GetText(TextString) ?? m?.Text.Text ?? string.Empty;
			}
			set
			{
				SetProperty(value, ref _helpText, nameof(HelpText));
			}
		}

		public string MacroButtonText
		{
			get
			{
				return Macro.ButtonText?.Text ?? string.Empty;
			}
		}
		public string ButtonText
		{
			get
			{
				var m = Macro;
				var text = GetText(_buttonText);
				return text ?? GetText(m?.ButtonText) ?? GetText(TextString) ?? m?.Text.Text ?? string.Empty;
			}
			set
			{
				SetProperty(value, ref _buttonText, nameof(ButtonText));
			}
		}

		public string MacroMenuText
		{
			get
			{
				return Macro.MenuText?.Text ?? string.Empty;
			}
		}
		public string MenuText
		{
			get
			{
				var m = Macro;
				var text = GetText(_menuText);
				return text ?? GetText(m?.MenuText) ?? GetText(TextString) ?? m?.Text.Text ?? string.Empty;
			}
			set
			{
				SetProperty(value, ref _menuText, nameof(MenuText));
			}
		}

		/// <summary>
		/// Treats whitespace-only overrides as missing.
		/// </summary>
		static string GetText(string text)
		{
			return string.IsNullOrWhiteSpace(text) ? null : text;
		}

		/// <summary>
		/// Treats only null or empty as missing, so stored text made of spaces is returned as is.
		/// </summary>
		static string GetText(RuiText ruiText)
		{
			var text = ruiText?.Text;
			return !string.IsNullOrEmpty(text) ? text : null;
		}

		/// <summary>
		/// Has no main-text fallback; returns null when the override is blank and no stored macro
		/// exists.
		/// </summary>
		public string Script
		{
			get
			{
				var text = GetText(_script);
				return text ?? Macro?.Script;
			}
			set
			{
				SetProperty(value, ref _script, nameof(Script));
			}
		}

		public void WriteItem(XmlWriter writer, Guid fileId)
		{
			// Unmodified and deleted macros produce no element at all.
			if (!Modified) return;
			if (IsDeleted) return;

			writer.WriteStartElement("macro");
			Write(writer, fileId);
			writer.WriteAttributeValue("bitmap_guid", BitmapId);
			RuiSerializer.WriteText(writer, Text, "text");

			var textString = TextString;
			WriteText(writer, "button_text", textString, _buttonText);
			WriteText(writer, "menu_text", textString, _menuText);
			WriteText(writer, "help_text", textString, _helpText);
			WriteText(writer, "tooltip", textString, _toolTip);

			if (!string.IsNullOrEmpty(Script))
				writer.WriteElementString("script", Script);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Leaves out blank values and values equal to the main text; ReadElement restores them
		/// from the main text on load.
		/// </summary>
		static void WriteText(XmlWriter writer, string key, string textString, string text)
		{
			if (!string.IsNullOrWhiteSpace(text) && !text.Equals(textString, StringComparison.Ordinal))
				writer.WriteElementString(key, text);
		}

		protected override void ReadAttribute(XmlReader reader, ToolBarFileController file)
		{
			base.ReadAttribute(reader, file);

			var name = reader.Name;
			if (name == "bitmap_guid")
			{
				_bitmapId = reader.ValueToGuid();
			}
			else if (name == "deleted")
			{
				IsDeleted = reader.ValueToBool(false);
			}
			else if (name == "modified")
			{
				Modified = reader.ValueToBool(true);
			}
		}

		/// <summary>
		/// Names that are not overrides, including "text", go to the base reader.
		/// </summary>
		protected override void ReadElement(XmlReader reader, ToolBarFileController file)
		{
			var name = reader.Name;
			if (name == "button_text")
				_buttonText = reader.GetTextValue(true);
			else if (name == "menu_text")
				_menuText = reader.GetTextValue(true);
			else if (name == "help_text")
				_helpText = reader.GetTextValue(true);
			else if (name == "tooltip")
				_toolTip = reader.GetTextValue(true);
			else if (name == "script")
				_script = reader.GetTextValue(true);
			else
				base.ReadElement(reader, file);

			// Once the main text is known, each override not yet read takes it. Overrides read
			// earlier keep their values, and elements that come later overwrite the fill.
			if (name == "text")
			{
				var textString = TextString;
				if (_buttonText == null) _buttonText = textString;
				if (_menuText == null) _menuText = textString;
				if (_helpText == null) _helpText = textString;
				if (_toolTip == null) _toolTip = textString;
			}
		}

		/// <summary>
		/// Returns null unless Read succeeds and the result IsValid.
		/// </summary>
		public static MacroController ReadItemController(XmlReader reader, ToolBarFileController file)
		{
			var toolBarButton = new MacroController();
			if (toolBarButton.Read(reader, file) && toolBarButton.IsValid)
				return toolBarButton;
			return null;
		}

		public Eto.Drawing.Icon CreateIcon(Eto.Drawing.Size size, bool darkMode)
		{
			Eto.Drawing.Icon icon = null;
			var file = FileController;
			var fileId = FileId;

			// When the file holds a vector icon under BitmapId, ImageResources is skipped and the
			// icon comes from PreviewImage. Otherwise ImageResources is tried first, and
			// PreviewImage is used only when it returns null.
			var vector = file?.Icons.GetItem(BitmapId);
			if (null == vector)
			{
				icon = ImageResources.CreateEtoIcon(BitmapId, size.Width, size.Height, darkMode);
			}

			if (null == icon)
			{
				var previewImage = new PreviewImage(this);
				var ctlr = ToolBarFileController.FromFileId(fileId);
				icon = previewImage.CreateImage(ctlr, size.Width, size.Height, darkMode);
			}

			return icon;
		}

		/// <summary>
		/// Writes a self-contained macro element with the source file id and embedded images.
		/// Nothing is written when there is no stored macro.
		/// </summary>
		public void WriteAsExternalReferenceMacro(XmlWriter writer)
		{
			var macro = Macro;
			if (null == macro)
				return;
			writer.WriteStartElement("macro");
			writer.WriteAttributeValue("guid", Id);
			writer.WriteAttributeValue("source_file_guid", SourceFileId);
			RuiSerializer.WriteText(writer, Text, "text");

			var textString = TextString;
			// Uses the resolved getters, so inherited values are written too unless they equal the
			// main text.
			if (!string.Equals(textString, ButtonText, StringComparison.Ordinal))
				writer.WriteElementString("button_text", ButtonText);
			if (!string.Equals(textString, MenuText, StringComparison.Ordinal))
				writer.WriteElementString("menu_text", MenuText);
			if (!string.Equals(textString, HelpText, StringComparison.Ordinal))
				writer.WriteElementString("help_text", HelpText);
			if (!string.Equals(textString, ToolTip, StringComparison.Ordinal))
				writer.WriteElementString("tooltip", ToolTip);
			if (!string.Equals(textString, Script, StringComparison.Ordinal))
				writer.WriteElementString("script", Script);


			GetImageDataForMacro(out var bitmaps, out var lightSvg, out var darkSvg);
			foreach (var bitmap in bitmaps)
			{
				if (null != bitmap)
				{
					writer.WriteStartElement("bitmap");
					using (var memory = new System.IO.MemoryStream())
					{
						bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
						// ToArray returns only the bytes that were written, so just the PNG data
						// is encoded here.
						var buffer = memory.ToArray();
						if (null != buffer && buffer.Length > 0)
						{
							writer.WriteString(Convert.ToBase64String(buffer, Base64FormattingOptions.InsertLineBreaks));
						}
					}
					writer.WriteEndElement();

					// Each bitmap from GetImageDataForMacro is disposed once it has been written.
					bitmap.Dispose();
				}
			}

			if (!string.IsNullOrWhiteSpace(lightSvg))
			{
				writer.WriteElementString("lightsvg", lightSvg);
			}
			if (!string.IsNullOrWhiteSpace(darkSvg))
			{
				writer.WriteElementString("darksvg", darkSvg);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Fills one slot per size, in the order small, medium, large. All slots stay null when
		/// there is no file, no bitmaps or an empty BitmapId.
		/// </summary>
		void GetImageDataForMacro(
		  out System.Drawing.Bitmap[] bitmaps,
		  out string lightSvg,
		  out string darkSvg
		)
		{
			bitmaps = new System.Drawing.Bitmap[3];
			lightSvg = string.Empty;
			darkSvg = string.Empty;

			var file = File;
			var bitmapId = BitmapId;
			if (null != file && null != file.Bitmaps && !ExtensionMethods.IsEmpty(bitmapId))
			{
				var bitmapCollections = new RuiBitmapCollection[]
					{
						file.Bitmaps.SmallBitmaps
						, file.Bitmaps.MediumBitmaps
						, file.Bitmaps.LargeBitmaps
					};

				for (var i = 0; i < 3; i++)
				{
					var bmp = bitmapCollections[i].ExtractBitmap(bitmapId, false, out var defaultIcon);
					// Default icons are disposed and nulled so that only real images are exported.
					if (defaultIcon && null != bmp)
					{
						bmp.Dispose();
						bmp = null;
					}
					bitmaps[i] = bmp;
				}
			}
		}
  }
}
