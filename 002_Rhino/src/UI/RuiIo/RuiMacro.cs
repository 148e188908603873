/*
 * Reads and writes one toolbar macro in RUI XML. The base Parse loop calls the ParseAttribute and
 * ParseElement overrides here: the id, bitmap id and private flag come from attributes, and the
 * localized texts and the script come from child elements. Write emits a macro_item element in the
 * same shape. Each text is a RuiText that stays null when its element was missing or held no
 * usable strings. MenuTextString and ToolTipString choose the first text present along a fallback
 * chain.
 */
using System;
using System.Xml;

namespace Rhino.UI.RuiIo
{
  #region macro
  class RuiMacro:RuiObject
  {
    #region Properties
    public Guid BitmapId { get; private set; } = Guid.Empty;
    public String Icon { get; private set; } = "";
    public bool PrivateMacro { get; private set; }
    public RuiText ToolTip { get; internal set; }
    public RuiText HelpText { get; private set; }
    public RuiText ButtonText { get; private set; }
    public RuiText MenuText { get; private set; }
    public RuiMacroCollection Macros { get; }
    public string Script { get; internal set; }
    #endregion

    #region Constructor
    internal RuiMacro(RuiMacroCollection macros)
    {
      Macros = macros;
    }
    #endregion

    #region Parse / Write
    internal override void WriteAttributes(XmlWriter writer)
    {
      base.WriteAttributes(writer);
      // The bitmap id is written every time, but the private attribute appears only when it is
      // true.
      writer.WriteAttributeValue(Key.BitmapId, BitmapId);
      if (PrivateMacro) writer.WriteAttributeValue(Key.Private, PrivateMacro);
    }

    internal override void Write(XmlWriter writer)
    {
      writer.WriteStartElement(RuiMacroCollection.Key.Item);

      WriteAttributes(writer);
      // The base text element is written first, then the tooltip, help, button and menu texts; the
      // null-conditional calls skip any text that was never parsed.
      base.Write(writer);
      ToolTip?.Write(writer, Key.ToolTipText);
      HelpText?.Write(writer, Key.HelpText);
      ButtonText?.Write(writer, Key.ButtonText);
      MenuText?.Write(writer, Key.MenuText);

      // A null or empty script leaves out the script element entirely.
      if (!string.IsNullOrEmpty(Script))
        writer.WriteElementString(Key.Script, Script);

      writer.WriteEndElement();
    }

    protected override bool ParseAttribute(XmlReader reader)
    {
      switch (reader.Name)
      {
        case Key.BitmapId:
          BitmapId = reader.ValueToGuid();
          break;
        case Key.Private:
          PrivateMacro = reader.ValueToBool(false);
          break;
        default:
          // Unrecognized attributes go to RuiObject, which handles the import ids and then the
          // guid or user attributes.
          return base.ParseAttribute(reader);
      }

      return true;
    }

    protected override bool ParseElement(XmlReader reader)
    {
      switch (reader.Name)
      {
        case Key.Script:
          Script = reader.GetTextValue();
          break;
        case Key.ToolTipText:
          // RuiText.Parse returns null when the element holds no non-blank locale strings, so
          // ToolTip can still be null after parsing.
          ToolTip = RuiText.Parse(reader);
          break;
        case Key.HelpText:
          HelpText = RuiText.Parse(reader);
          break;
        case Key.ButtonText:
          ButtonText = RuiText.Parse(reader);
          break;
        case Key.MenuText:
          MenuText = RuiText.Parse(reader);
          break;
        default:
          return base.ParseElement(reader);
      }

      return true;
    }
    #endregion

    public string MenuTextString
    {
      get
      {
        // The chain goes menu, button, tooltip, then base text. For example, a macro that has only
        // a button text returns that text. Text is never null, so the chain always ends on an
        // object, but its Text can still be null when it holds no strings.
        var txt = MenuText ?? ButtonText ?? ToolTip ?? Text;
        return txt?.Text;
      }
    }

    public string ToolTipString
    {
      get
      {
        // The fallback also applies when ToolTip exists but resolves to null. Unlike
        // MenuTextString, this getter never looks at the menu text.
        var txt = ToolTip?.Text;
        if (txt == null)
          txt = ButtonText?.Text ?? Text.Text;
        return txt;
      }
    }

    #region Key

    public static class Key
    {
      public const string BitmapId = "bitmap_id";
      public const string Icon = "icon";
      public const string ToolTipText = "tooltip";
      public const string HelpText = "help_text";
      public const string Script = "script";
      public const string ButtonText = "button_text";
      public const string MenuText = "menu_text";
      public const string Private = "private";
    }

    #endregion
  }
  #endregion
}
