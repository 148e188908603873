using Rhino.ApplicationSettings;
using Rhino.Runtime;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;

namespace Rhino.UI.Theme
{
  /// <summary>
  /// Theme for a specific zone in Rhino's UI, like content within a panel or a frame.
  /// </summary>
  public class ThemeZone : ThemeBase
  {
    ThemeEntry<Color> _gripperDot;
    ThemeEntry<Color> _background;
    ThemeEntry<Color> _highlight;
    ThemeEntry<Color> _gridLines;
    ThemeEntry<Color> _highlightHover;

    ButtonThemeElement _button;
    ButtonThemeElement _tab;
    CheckBoxThemeElement _checkBox;
    EntryThemeElement _entry;
    ListThemeElement _list;
    TextThemeElement _text;
    LinkThemeElement _link;
    ScrollbarThemeElement _scrollbar;

    /// <summary>
    /// Color of the dot on an expander/collapser.
    /// </summary>
    public Color GripperDot => _gripperDot;
    /// <summary>
    /// General background color.
    /// </summary>
    public Color Background => _background;
    /// <summary>
    /// Color of a highlighted background, like the selected tab background.
    /// </summary>
    public Color Highlight => _highlight;
    /// <summary>
    /// Color of a highlighted background, like the selected tab background, and it
    /// is being hovered over.
    /// </summary>
    public Color HighlightHover => _highlightHover;
    /// <summary>
    /// Color of a line between elements.
    /// </summary>
    public Color Divider => _gridLines;

    /// <summary>
    /// Theme for buttons.
    /// </summary>
    public ButtonThemeElement Button => _button;

    /// <summary>
    /// Theme for tabs
    /// </summary>
    public ButtonThemeElement Tab => _tab;

    /// <summary>
    /// Theme for checkboxes.
    /// </summary>
    public CheckBoxThemeElement CheckBox => _checkBox;

    /// <summary>
    /// Theme for entry boxes.
    /// </summary>
    public EntryThemeElement Entry => _entry;

    /// <summary>
    /// Theme for list boxes.
    /// </summary>
    public ListThemeElement List => _list;

    /// <summary>
    /// Theme for text.
    /// </summary>
    public TextThemeElement Text => _text;

    /// <summary>
    /// Theme for hyperlinks.
    /// </summary>
    public LinkThemeElement Link => _link;

    /// <summary>
    /// Theme for scrollbars.
    /// </summary>
    public ScrollbarThemeElement Scrollbar => _scrollbar;

    string _settingId;
    internal override string SettingId => _settingId;
    internal virtual bool IsFrame => false;

    internal static bool IsDark => HostUtils.RunningInDarkMode;

    internal ThemeZone(string settingId)
    {
      // The zone is a root: null parent and id, so its RefId and entry ids carry no prefix.
      Set(null, null);

      // Must be assigned before any GetColor call, since SettingId reads this field and the
      // setting lookup is tried first.
      _settingId = settingId;

      _background = GetColor("Background");
      _gripperDot = GetColor("GripperDot");
      _highlight = GetColor("Highlight");
      _highlightHover = GetColor("HighlightHover");
      _gridLines = GetColor("GridLines");

      _button = new ButtonThemeElement();
      _button.Set(this, nameof(Button), null);

      _tab = new ButtonThemeElement();
      _tab.Set(this, nameof(Tab), null);

      _checkBox = new CheckBoxThemeElement();
      _checkBox.Set(this, nameof(CheckBox), null);

      _entry = new EntryThemeElement();
      _entry.Set(this, nameof(Entry), null);

      _list = new ListThemeElement();
      _list.Set(this, nameof(List), null);

      _text = new TextThemeElement();
      _text.Set(this, nameof(Text), null);

      _link = new LinkThemeElement();
      _link.Set(this, nameof(Link), null);

      _scrollbar = new ScrollbarThemeElement();
      // Only the scrollbar gets a default table; the other elements need user settings or explicit
      // fallbacks.
      _scrollbar.Set(this, nameof(Scrollbar), GetScrollbarDefault);
    }


    private object GetScrollbarDefault(string id)
    {
      // Keys are Id plus child without the zone prefix: "Enabled.*" for state colors and
      // "Scrollbar.*" for the element's own values. Unknown keys return null and fall through.
      return id switch
      {
        "Enabled.Background" => Colors.Transparent,
        "Enabled.Border" => Colors.Transparent,
        "Enabled.Glyph" => Colors.Transparent,
        "Enabled.Thumb" => Colors.Gray,
        "Scrollbar.Size" => 18d,
        "Scrollbar.Radius" => 4d,
        "Scrollbar.ArrowSize" => 2d,
        "Scrollbar.ShowArrows" => false,
        _ => null
      };
    }

    /// <inheritdoc/>
    public override IEnumerable<IThemeEntry> Enumerate()
    {
      // The list element is enumerated last, after the scrollbar.
      return GetEntries().Concat(Button.Enumerate())
                         .Concat(Tab.Enumerate())
                         .Concat(CheckBox.Enumerate())
                         .Concat(Entry.Enumerate())
                         .Concat(Text.Enumerate())
                         .Concat(Link.Enumerate())
                         .Concat(Scrollbar.Enumerate())
                         .Concat(List.Enumerate());
    }

    IEnumerable<IThemeEntry> GetEntries()
    {
      yield return _gripperDot;
      yield return _background;
      yield return _highlight;
      yield return _highlightHover;
      yield return _gridLines;
    }
  }
}
