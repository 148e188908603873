/*
 * Themes a scrollbar with three numeric sizes on the element and four colors per state. After the
 * base setup, the element reads Size, ArrowSize and Radius through GetDouble and lists them after
 * the inherited entries. Each ScrollbarThemeState reads Background, Border, Glyph and Thumb
 * through GetColor.
 */
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Theme
{
  public class ScrollbarThemeElement : ThemeElement<ScrollbarThemeState> {
    ThemeEntry<double> _size;
    ThemeEntry<double> _arrowSize;
    ThemeEntry<double> _radius;

    public double Size => _size;
    public double ArrowSize => _arrowSize;
    public double Radius => _radius;

    internal override void Initialize() {
      base.Initialize();
      _size = GetDouble("Size");
      _arrowSize = GetDouble("ArrowSize");
      _radius = GetDouble("Radius");
    }

    public override IEnumerable<IThemeEntry> Enumerate() {
      return base.Enumerate().Concat(GetEntries());
    }

    /// <summary>
    /// This is a deferred iterator, so the size fields are read only when the combined sequence is
    /// enumerated.
    /// </summary>
    private IEnumerable<IThemeEntry> GetEntries() {
      yield return _size;
      yield return _arrowSize;
      yield return _radius;
    }
  }

  /// <summary>
  /// Derives from ThemeStateBase rather than ThemeState, and its Enumerate yields only its own four
  /// colors, with no base entries.
  /// </summary>
  public class ScrollbarThemeState : ThemeStateBase {
    ThemeEntry<Eto.Drawing.Color> _background;
    ThemeEntry<Eto.Drawing.Color> _border;
    ThemeEntry<Eto.Drawing.Color> _glyph;
    ThemeEntry<Eto.Drawing.Color> _thumb;

    public Eto.Drawing.Color Background => _background;
    public Eto.Drawing.Color Border => _border;
    public Eto.Drawing.Color Glyph => _glyph;
    public Eto.Drawing.Color Thumb => _thumb;

    /// <summary>
    /// Yields background, border, glyph and thumb in that order.
    /// </summary>
    public override IEnumerable<IThemeEntry> Enumerate() {
      yield return _background;
      yield return _border;
      yield return _glyph;
      yield return _thumb;
    }


    internal override void Initialize() {
      base.Initialize();
      _background = GetColor("Background");
      _border = GetColor("Border");
      _glyph = GetColor("Glyph");
      _thumb = GetColor("Thumb");
    }
  }
}
