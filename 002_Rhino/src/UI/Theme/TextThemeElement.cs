using System.Collections.Generic;
using Eto.Drawing;

namespace Rhino.UI.Theme
{
  /// <summary>
  /// Theme for text in various states.
  /// </summary>
  public class TextThemeElement : ThemeElementBase
  {
    ThemeEntry<Color> _enabled;
    ThemeEntry<Color> _disabled;
    ThemeEntry<Color> _highlight;
    ThemeEntry<Color> _highlightHover;
    ThemeEntry<Color> _secondary;

    /// <summary>
    /// Color of text when it is enabled.
    /// </summary>
    public Color Enabled => _enabled;

    /// <summary>
    /// Color of text when it is disabled.
    /// </summary>
    public Color Disabled => _disabled;

    /// <summary>
    /// Color of a text when it is inside a highlighted background.
    /// </summary>
    public Color Highlight => _highlight;

    /// <summary>
    /// Color of a text when it is inside a highlighted background and being hovered over.
    /// </summary>
    public Color HighlightHover => _highlightHover;

    /// <summary>
    /// Color of text when it is secondary.
    /// </summary>
    /// <remarks>
    /// Secondary text should be smaller than normal text and for additional use cases
    /// that do not fit other states above.
    /// </remarks>
    public Color Secondary => _secondary;

    /// <summary>
    /// Each GetColor call throws if its color resolves nowhere, since no fallback is supplied.
    /// </summary>
    internal override void Initialize()
    {
      base.Initialize();

      // Ids are relative to this element, for example "Text.Enabled" under a zone with no parent
      // id.
      _enabled = GetColor("Enabled");
      _disabled = GetColor("Disabled");
      _highlight = GetColor("Highlight");
      _highlightHover = GetColor("HighlightHover");
      _secondary = GetColor("Secondary");
    }

    /// <inheritdoc/>
    public override IEnumerable<IThemeEntry> Enumerate()
    {
      // Yields in declaration order; callers listing entries see this order.
      yield return _enabled;
      yield return _disabled;
      yield return _highlight;
      yield return _highlightHover;
      yield return _secondary;
    }
  }
}
