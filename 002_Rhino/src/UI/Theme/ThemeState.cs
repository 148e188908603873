using Eto.Drawing;
using System.Collections.Generic;

namespace Rhino.UI.Theme
{
  /// <summary>
  /// Base class for theme of an element on how it appears in a single state.
  /// </summary>
  public abstract class ThemeState : ThemeStateBase
  {
    ThemeEntry<Color> _border;
    ThemeEntry<Color> _background;
    ThemeEntry<Color> _text;

    /// <summary>
    /// Determines the color of a rectangle for the border of this element.
    /// </summary>
    public Color Border => _border;

    /// <summary>
    /// Determines the color of the inside of the rectangle where the edges form the
    /// border.
    /// </summary>
    public Color Background => _background;

    /// <summary>
    /// Determines the color of a element's built-in text (e.g. a button's label).
    /// </summary>
    public Color Text => _text;

    /// <inheritdoc/>
    internal override void Initialize()
    {
      // Each of the three colors must resolve here or through the default state, otherwise Get
      // throws.
      _border = GetColor(nameof(Border));
      _background = GetColor(nameof(Background));
      _text = GetColor(nameof(Text));      
    }

    /// <inheritdoc/>
    public override IEnumerable<IThemeEntry> Enumerate()
    {
      yield return _border;
      yield return _background;
      yield return _text;
    }
  }
}
