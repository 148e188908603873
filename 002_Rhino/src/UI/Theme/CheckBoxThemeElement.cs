/*
 * Defines a check box theme element that holds six flat colors rather than per-state objects.
 * Initialize looks up each color by a dotted key such as "Checked.Glyph" through GetColor and
 * keeps the returned entry. The public properties convert those entries to colors, and Enumerate
 * yields the six entries in declaration order.
 */
namespace Rhino.UI.Theme
{
  public class CheckBoxThemeElement : ThemeElementBase {
    ThemeEntry<Eto.Drawing.Color> _uncheckedBackground;
    ThemeEntry<Eto.Drawing.Color> _uncheckedBorder;
    ThemeEntry<Eto.Drawing.Color> _checkedBackground;
    ThemeEntry<Eto.Drawing.Color> _checkedGlyph;
    ThemeEntry<Eto.Drawing.Color> _disabledBorder;
    ThemeEntry<Eto.Drawing.Color> _disabledCheckedBackground;

    public Eto.Drawing.Color UncheckedBackground => _uncheckedBackground;
    public Eto.Drawing.Color UncheckedBorder => _uncheckedBorder;
    public Eto.Drawing.Color CheckedBackground => _checkedBackground;
    public Eto.Drawing.Color CheckedGlyph => _checkedGlyph;
    public Eto.Drawing.Color DisabledBorder => _disabledBorder;
    public Eto.Drawing.Color DisabledCheckedBackground => _disabledCheckedBackground;

    /// <summary>
    /// No base Initialize is called here, and Enumerate adds no base entries, so these six keys are
    /// everything this element enumerates.
    /// </summary>
    internal override void Initialize() {
      _uncheckedBackground = GetColor("Unchecked.Background");
      _uncheckedBorder = GetColor("Unchecked.Border");
      _checkedBackground = GetColor("Checked.Background");
      _checkedGlyph = GetColor("Checked.Glyph");
      _disabledBorder = GetColor("Disabled.Border");
      _disabledCheckedBackground = GetColor("Disabled.Checked.Background");
    }
    public override System.Collections.Generic.IEnumerable<IThemeEntry> Enumerate() {
      yield return _uncheckedBackground;
      yield return _uncheckedBorder;
      yield return _checkedBackground;
      yield return _checkedGlyph;
      yield return _disabledBorder;
      yield return _disabledCheckedBackground;
    }
  }
}
