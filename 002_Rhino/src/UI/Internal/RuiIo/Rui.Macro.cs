using Eto.Drawing;
using System;
using System.Linq;

namespace Rhino.UI.Internal.RuiIo
{
  internal class RuiMacro : RuiObject, IRuiObject, IRuiSimpleObject
  {
    #region Serialization Support

    private static class Key
    {
      // Bitmap Key
      public const string BitmapId = "bitmap_id";

      // Vector Image Key
      public const string Icon = "icon";

      // Alternate Tip/Text/Title Keys
      public const string ToolTipText = "tooltip";
      public const string HelpText = "help_text";
      public const string Script = "script";

      public const string ButtonText = "button_text";
      public const string MenuText = "menu_text";

      //for eto stuff in macro. used for mac custom color and tabPanels
      public const string Private = "private";

      /// <summary>
      /// Macro Item
      /// </summary>
      public const string MacroItemElement = "macro_item";
    }
    #endregion Serialization Support

    #region Properties
    /// <summary>
    /// Gets or sets the bitmap guid that accompanies this RUI macro object.
    /// </summary>
    public Guid BitmapId { get; set; } = Guid.Empty;

    /// <summary>
    /// Gets or sets the icon style for the macro.
    /// </summary>
    public string Icon { get; set; } = "";
    #endregion Properties

    #region Construction
    /// <summary>
    /// Constructor for RUI macro object.
    /// </summary>
    /// <param name="id">The id guid of the RUI macro.</param>
    /// <param name="parentFile">The file that owns this macro.</param>
    /// <param name="text">The text label.</param>
    /// <param name="bitmapId">The bitmap id guid.</param>
    /// <param name="toolTip">The tool tip text.</param>
    /// <param name="helpText">The help text.</param>
    /// <param name="buttonText">The button text on buttons and controls.</param>
    /// <param name="menuText">The main menu text.</param>
    /// <param name="script">The associated script.</param>
    public RuiMacro(Guid id, RuiFile parentFile, string text, Guid bitmapId, string toolTip, string helpText, string buttonText, string menuText, string script)
    {
      // Link in the item.
      Id = id;
      // File is read-only, so a macro can never move to another file. Cloning into another
      // collection creates a new macro instead.
      File = parentFile;
      // Text is assigned into the existing RuiText from the base class rather than replaced.
      Text.Text = text;
      BitmapId = bitmapId;
      ToolTip = RuiText.FromString(toolTip);
      HelpText = RuiText.FromString(helpText);
      ButtonText = RuiText.FromString(buttonText);
      MenuText = RuiText.FromString(menuText);
      Script = script;
    }

    /// <summary>
    /// Constructor for RUI macro object.
    /// </summary>
    /// <param name="parentFile">The file that owns this macro.</param>
    public RuiMacro(RuiFile parentFile)
    {
      // Link in the item.
      File = parentFile;
    }

    internal static RuiMacro Clone(Guid id, RuiMacroCollection collection, RuiText text, Guid bitmapId, string toolTip, string helpText, string buttonText, string menuText, string script)
    {
      // The clone's owner is the target collection's file, not the file the text came from.
      var cloned = new RuiMacro(collection.File)
      {
        Id = id,
        BitmapId = bitmapId,
        ToolTip = RuiText.FromString(toolTip),
        HelpText = RuiText.FromString(helpText),
        ButtonText = RuiText.FromString(buttonText),
        MenuText = RuiText.FromString(menuText),
        Script = script
      };

      // Copy the text.
      cloned.Text.CopyFrom(text);
      return cloned;
    }

    #endregion Construction

    #region Methods
    /// <summary>
    /// Clones a RuiMacro object
    /// </summary>
    /// <param name="collection">Macro collection from which this macro originated.</param>
    /// <returns>The RuiMacro object.</returns>
    internal RuiMacro Clone(RuiMacroCollection collection)
    {
      var macro = new RuiMacro(collection.File)
      {
        Id = Id, 
      };
      // Base-class state is copied first. The fields below overwrite nothing it sets.
      CloneSimpleObject(macro);
      macro.BitmapId = BitmapId;
      macro.Icon = Icon;
      macro.PrivateMacro = PrivateMacro;
      // The texts are deep-copied so the clone and the original can be edited independently.
      macro.ToolTip = ToolTip?.Copy();
      macro.HelpText = HelpText?.Copy();
      macro.ButtonText = ButtonText?.Copy();
      macro.MenuText = MenuText?.Copy();
      macro.Script = Script;
      return macro;
    }
    #endregion Methods

    /// <summary>
    /// Convenience property that first checks for the value of the MenuText, then the ButtonText, then the ToolTip, before falling back to the default Text.
    /// </summary>
    public string MenuTextString
    {
      get
      {
        // The fallback picks the first text object that is present, not the first non-null string.
        // A MenuText object whose Text is null still gives null.
        var text = MenuText ?? ButtonText ?? ToolTip ?? Text;
        return text?.Text;
      }
    }

    /// <summary>
    /// Sets or gets the tool tip text.
    /// </summary>
    public RuiText ToolTip { get; set; }

    /// <summary>
    /// Gets or sets the help text.
    /// </summary>
    public RuiText HelpText { get; set; }

    /// <summary>
    /// Sets or gets button text.
    /// </summary>
    public RuiText ButtonText { get; set; }

    /// <summary>
    /// Sets or gets the main menu text.
    /// </summary>
    public RuiText MenuText { get; set; }

    /// <summary>
    /// Gets the file this macro belongs to.
    /// </summary>
    public RuiFile File { get; }


    public string Script { get; internal set; }


    /// <summary>
    /// Convenience property that first checks for the value of the ToolTip, then the ButtonText, before falling back to the default Text.
    /// </summary>
    public string ToolTipString
    {
      get
      {
        var text = ToolTip?.Text;
        // Unlike MenuTextString, this falls back per string, so a present ToolTip with null Text
        // still falls through.
        text ??= ButtonText?.Text ?? Text.Text;
        return text;
      }
    }

    /// <summary>
    /// When false, is a normal macro that is to be serialized in the Profile Settings.
    /// When true, the macro's command is *not* serialized, since it is never a user facing menu item.
    /// This is so we can serialize the same *_customize.rui file on both Windows and Mac
    /// but not include private commands (commands whose native Mac win IDs could not be determined).
    /// </summary>
    public bool PrivateMacro
    {
      get; set;
    }
  }
}
