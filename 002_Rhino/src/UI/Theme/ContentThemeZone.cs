using Eto.Drawing;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Theme
{
  /// <summary>
  /// Theme for Rhino panels and other controls.
  /// </summary>
  public class ContentThemeZone : ThemeZone
  {
    ThemeEntry<Color> _messageBoxBackground;

    internal ContentThemeZone(string settingId)
      : base(settingId)
    {
      // Resolved after the base constructor has set up the zone, so SettingId is already assigned.
      _messageBoxBackground = GetColor("MessageBoxBackground");
    }

    /// <summary>
    /// Background color for a message box.
    /// </summary>
    public Color MessageBoxBackground => _messageBoxBackground;

    /// <inheritdoc/>
    public override IEnumerable<IThemeEntry> Enumerate()
    {
      return GetEntries().Concat(base.Enumerate());
    }

    IEnumerable<IThemeEntry> GetEntries()
    {
      yield return _messageBoxBackground;
    }
  }
}
