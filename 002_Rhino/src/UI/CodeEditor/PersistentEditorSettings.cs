/*
 * Maps an editor config to app-level persistent settings under keys made from the editor kind's
 * name plus "_code_editor.". Reading fills each value from its own key and falls back per value to
 * the default config, so a partly stored set mixes stored and default values. Saving writes all
 * seven keys and deleting removes them all, after which a read returns the defaults. The custom
 * setting methods add the same prefix to caller keys, for settings outside the editor config.
 */
using Eto.Drawing;
using System.Text;

namespace Rhino.UI.CodeEditor
{
  public class PersistentEditorSettings
  {
    PersistentSettings PersistentSettings;
    string SettingPrefix;
    string KeyReplaceTabsWithSpaces;
    string KeyIndentWidthInChars;
    string KeyShowWhitespace;
    string KeyShowIndentationGuides;
    string KeyFontFamilyName;
    string KeyFontSize;
    string KeyFontStyle;

    public PersistentEditorSettings(WhichEditor whichEditor)
    {
      this.PersistentSettings = PersistentSettings.RhinoAppSettings;
      // For example, the font size key is the enum value's name followed by
      // "_code_editor.font_size".
      this.SettingPrefix = whichEditor.ToString() + "_code_editor.";
      this.KeyReplaceTabsWithSpaces = SettingPrefix + "replace_tabs_with_spaces";
      this.KeyIndentWidthInChars = SettingPrefix + "indent_width_in_chars";
      this.KeyShowWhitespace = SettingPrefix + "show_whitespace";
      this.KeyShowIndentationGuides = SettingPrefix + "show_indentation_guides";
      this.KeyFontFamilyName = SettingPrefix + "font_family_name";
      this.KeyFontSize = SettingPrefix + "font_size";
      this.KeyFontStyle = SettingPrefix + "font_style";
    }

    #region Get & Set CustomSettings

    /// <summary>
    /// The key gets the same prefix as the fixed keys, so a custom key such as "font_size" would
    /// address the stored font size.
    /// </summary>
    public bool GetCustomSetting(string key, bool defaultValue)
    {
      return PersistentSettings.GetBool(SettingPrefix + key, defaultValue);
    }

    public string GetCustomSetting(string key, string defaultValue)
    {
      return PersistentSettings.GetString(SettingPrefix + key, defaultValue);
    }

    public void SetCustomSetting(string key, bool value)
    {
      PersistentSettings.SetBool(SettingPrefix + key, value);
    }

    public void SetCustomSetting(string key, string value)
    {
      PersistentSettings.SetString(SettingPrefix + key, value);
    }
    #endregion

    private Eto.Drawing.Font Font(string familyName, float size, FontStyle style)
    {
      return new Eto.Drawing.Font(familyName, size, style);
    }

    public EditorConfig ReadEditorConfig(EditorConfig defaultConfig)
    {
      // The default font is split into family name, size and style so each part can be read from
      // its own key.
      var defaultFamilyName = defaultConfig.Font.FamilyName;
      var defaultSize = defaultConfig.Font.Size;
      // The style is stored as its integer value and cast back to FontStyle when read.
      var defaultStyle = (int)defaultConfig.Font.FontStyle;

      // Size is stored as a double and narrowed back to float when the font is rebuilt.
      return new EditorConfig
      {
        ReplaceTabsWithSpaces = this.PersistentSettings.GetBool(this.KeyReplaceTabsWithSpaces, defaultConfig.ReplaceTabsWithSpaces),
        IndentWidthInChars = this.PersistentSettings.GetInteger(this.KeyIndentWidthInChars, defaultConfig.IndentWidthInChars),
        ShowWhitespace = this.PersistentSettings.GetBool(this.KeyShowWhitespace, defaultConfig.ShowWhitespace),
        ShowIndentationGuides = this.PersistentSettings.GetBool(this.KeyShowIndentationGuides, defaultConfig.ShowIndentationGuides),
        Font = Font(
          this.PersistentSettings.GetString(this.KeyFontFamilyName, defaultFamilyName),
          (float)this.PersistentSettings.GetDouble(this.KeyFontSize, defaultSize),
          (FontStyle)this.PersistentSettings.GetInteger(this.KeyFontStyle, defaultStyle)
        )
      };
    }

    public void SaveEditorConfig(EditorConfig config)
    {
      this.PersistentSettings.SetBool(this.KeyReplaceTabsWithSpaces, config.ReplaceTabsWithSpaces);
      this.PersistentSettings.SetInteger(this.KeyIndentWidthInChars, config.IndentWidthInChars);
      this.PersistentSettings.SetBool(this.KeyShowWhitespace, config.ShowWhitespace);
      this.PersistentSettings.SetBool(this.KeyShowIndentationGuides, config.ShowIndentationGuides);
      this.PersistentSettings.SetString(this.KeyFontFamilyName, config.Font.FamilyName);
      this.PersistentSettings.SetDouble(this.KeyFontSize, config.Font.Size);
      this.PersistentSettings.SetInteger(this.KeyFontStyle, (int)config.Font.FontStyle);
    }

    /// <summary>
    /// Each key is removed rather than overwritten with default values, so no stored value is left
    /// to override a later change in the default config.
    /// </summary>
    public void DeleteEditorConfig()
    {
      this.PersistentSettings.DeleteItem(this.KeyReplaceTabsWithSpaces);
      this.PersistentSettings.DeleteItem(this.KeyIndentWidthInChars);
      this.PersistentSettings.DeleteItem(this.KeyShowWhitespace);
      this.PersistentSettings.DeleteItem(this.KeyShowIndentationGuides);
      this.PersistentSettings.DeleteItem(this.KeyFontFamilyName);
      this.PersistentSettings.DeleteItem(this.KeyFontSize);
      this.PersistentSettings.DeleteItem(this.KeyFontStyle);
    }
  }
}
