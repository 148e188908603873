/*
 * Models one toolbar button: its macro ids, linked toolbar, bitmap, button type, text and display
 * settings, read from and written to a tool_bar_item element. The macro and linked-toolbar
 * properties hold only Guids; LeftMacro, RightMacro and LinkedToolBar resolve them on each access
 * by walking up to the owning RuiFile's collections. Several attributes are written only when they
 * differ from the defaults the parser assumes, so omitted values read back the same. The copy
 * constructor builds a duplicate with the same Id for another toolbar.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;

namespace Rhino.UI.RuiIo
{
  internal class RuiToolBarItem : RuiObject
  {
    public new static class Key
    {
      public const string LeftMacro = "left_macro_id";
      public const string RightMacro = "right_macro_id";
      public const string LeftLibMacro = "left_macro_lib_id";
      public const string RightLibMacro = "right_macro_lib_id";

      public const string ButtonText = "button_text";
      public const string Link = "link";
      public const string LinkStyle = "style"; //link

      public const string DisplayMode = "button_display_mode";
      public const string DisplayModeFromParent = "display_style_from_parent";
      public const string BitmapId = "bitmap_id";
      public const string ButtonStyle = "button_style";
      public const string Enabled = "enabled";
    }

    public Guid LeftMacroId { get; internal set; } = Guid.Empty;
    public Guid RightMacroId { get; internal set; } = Guid.Empty;
    public Guid LeftLibMacroId { get; internal set; } = Guid.Empty;
    public Guid RightLibMacroId { get; internal set; } = Guid.Empty;
    public Guid LinkedToolBarId { get; private set; } = Guid.Empty;
    public Guid BitmapId { get; private set; } = Guid.Empty;
    /// <summary>
    /// These defaults match the fallbacks in ParseAttribute and the conditions in WriteAttributes,
    /// which omit a value equal to its default.
    /// </summary>
    public bool DisplayModeFromParent { get; internal set; } = true;
    public ToolbarItemLinkStyle ItemLinkStyle { get; private set; } = ToolbarItemLinkStyle.Unlinked;
    public bool Enabled { get; set; } = true;

    internal RuiToolBarItem(RuiToolBar toolBar)
    {
      ToolBar = toolBar;
    }

    internal RuiToolBarItem(RuiToolBar toolBar, RuiToolBarItem copyFrom)
    {
      ToolBar = toolBar;
      // The copy keeps the source's Id, so both items share one Id.
      Id = copyFrom.Id;
      // The text is copied into this item's own Text object rather than shared with the source.
      Text.CopyFrom(copyFrom.Text);

      BitmapId = copyFrom.BitmapId;
      LeftMacroId = copyFrom.LeftMacroId;
      RightMacroId = copyFrom.RightMacroId;
      LeftLibMacroId = copyFrom.LeftLibMacroId;
      RightLibMacroId = copyFrom.RightLibMacroId;
      LinkedToolBarId = copyFrom.LinkedToolBarId;
      ButtonType = copyFrom.ButtonType;
      // ButtonText starts null, so the copy gets a new RuiText filled by CopyFrom.
      if (copyFrom.ButtonText == null)
        ButtonText = null;
      else
      {
        ButtonText = new RuiText();
        ButtonText.CopyFrom(copyFrom.ButtonText);
      }
      DisplayStyle = copyFrom.DisplayStyle;
      DisplayModeFromParent = copyFrom.DisplayModeFromParent;
      ItemLinkStyle = copyFrom.ItemLinkStyle;
    }

    public RuiMacro LeftMacro
    {
      get { return GetMacro(LeftMacroId); }
    }

    public RuiMacro RightMacro
    {
      get { return GetMacro(RightMacroId); }
    }

    public RuiMacro GetMacro(Guid macroId)
    {
      RuiMacro macro = null;
      if (macroId != Guid.Empty)
        ToolBar?.ToolBarCollection?.File?.Macros?.Collection.TryGetValue(macroId, out macro);
      return macro;
    }

    public RuiToolBar LinkedToolBar
    {
      get
      {
        RuiToolBar rc = null;
        if (LinkedToolBarId != Guid.Empty)
          LeftMacro?.Macros?.File?.ToolBars.Collection.TryGetValue(LinkedToolBarId, out rc);
        return rc;
      }
    }

    public string MenuTextString
    {
      get
      {
        // Prefers the left macro's text and falls back to the right macro's; returns null when
        // neither resolves.
        var macro = LeftMacro ?? RightMacro;
        if (macro == null)
          return null;
        return macro.MenuTextString;
      }
    }

    public RuiToolBar ToolBar { get; }

    public ToolbarItemButtonType ButtonType { get; private set; } = ToolbarItemButtonType.Bitmap;
    public bool IsSeparator
    {
      get { return (ButtonType == ToolbarItemButtonType.Separator); }
    }
    public RuiText ButtonText { get; private set; } = null;
    public ItemDisplayStyle DisplayStyle { get; internal set; } = ItemDisplayStyle.None;


    #region Write
    internal override void WriteAttributes(XmlWriter writer)
    {
      base.WriteAttributes(writer);

      // bitmap_id is always written, even as Guid.Empty.
      writer.WriteAttributeValue(Key.BitmapId, BitmapId);

      // Each of the following attributes is written only when it differs from its default: for
      // example, Enabled false writes enabled, while true writes nothing and reads back as true.
      if (DisplayStyle != ItemDisplayStyle.None)
        writer.WriteAttributeString(Key.DisplayMode, ItemDisplayStyleString.ToString(DisplayStyle));

      if (!DisplayModeFromParent)
        writer.WriteAttributeValue(Key.DisplayModeFromParent, DisplayModeFromParent);

      if (ButtonType != ToolbarItemButtonType.Bitmap)
        writer.WriteAttributeValue(Key.ButtonStyle, ToolbarItemButtonTypeString.ToString(ButtonType));

      if (!Enabled)
        writer.WriteAttributeValue(Key.Enabled, Enabled);
    }

    internal override void Write(XmlWriter writer)
    {
      writer.WriteStartElement("tool_bar_item");
      WriteAttributes(writer);
      base.Write(writer);
      // All four macro ids are written, empty ones included, in the order left, left library,
      // right, right library.
      writer.WriteValue(Key.LeftMacro, LeftMacroId);
      writer.WriteValue(Key.LeftLibMacro, LeftLibMacroId);
      writer.WriteValue(Key.RightMacro, RightMacroId);
      writer.WriteValue(Key.RightLibMacro, RightLibMacroId);
      // button_text appears only when ButtonText is set.
      ButtonText?.Write(writer, Key.ButtonText);

      // The link element carries the style as an attribute and the toolbar id as its text.
      if (LinkedToolBarId != Guid.Empty)
      {
        writer.WriteStartElement(Key.Link);
        writer.WriteAttributeString(Key.LinkStyle,
          ToolbarItemLinkStyleString.ToString(ItemLinkStyle));
        writer.WriteString(LinkedToolBarId);
        writer.WriteEndElement();
      }

      writer.WriteEndElement();
    }
    #endregion

    #region Parse
    protected override bool ParseAttribute(XmlReader reader)
    {
      switch (reader.Name)
      {
        case Key.DisplayMode:
          DisplayStyle = ItemDisplayStyleString.FromString(reader.Value, DisplayStyle);
          break;
        case Key.DisplayModeFromParent:
          DisplayModeFromParent = reader.ValueToBool(true);
          break;
        case Key.BitmapId:
          BitmapId = reader.ValueToGuid();
          break;
        case Key.ButtonStyle:
          ButtonType = ToolbarItemButtonTypeString.FromString(reader.Value);
          break;
        case Key.Enabled:
          Enabled = reader.ValueToBool(true);
          break;
        default:
          return base.ParseAttribute(reader);
      }
      return true;
    }
    protected override bool ParseElement(XmlReader reader)
    {
      switch (reader.Name)
      {
        case Key.LeftMacro:
          LeftMacroId = reader.GetGuidValue();
          break;
        case Key.RightMacro:
          RightMacroId = reader.GetGuidValue();
          break;
        case Key.RightLibMacro:
          RightLibMacroId = reader.GetGuidValue();
          break;
        case Key.LeftLibMacro:
          LeftLibMacroId = reader.GetGuidValue();
          break;
        case Key.Link:
          {
            // The style attribute is read first, while the reader is still on the link start tag,
            // before GetGuidValue reads the content.
            string val = reader.GetAttribute(Key.LinkStyle);
            // An empty or missing style leaves ItemLinkStyle at its current value, which is
            // Unlinked by default.
            if (!string.IsNullOrEmpty(val))
              ItemLinkStyle = ToolbarItemLinkStyleString.FromString(val);
            LinkedToolBarId = reader.GetGuidValue();
          }
          break;
        case Key.ButtonText:
          var text = RuiText.Parse(reader);
          // A null parse result keeps any earlier ButtonText.
          if (text != null)
            ButtonText = text;
          break;
        default:
          return base.ParseElement(reader);
      }
      return true;
    }
    #endregion
  }
}
