using Eto.Drawing;
using System.Collections.Generic;
using System.Linq;


namespace Rhino.UI.Theme
{
  /// <summary>
  /// Theme for the frame that appears around viewports or the entire Rhino UI.
  /// </summary>
  public class FrameThemeZone : ThemeZone
  {
    ThemeEntry<Color> _edge;
    ThemeEntry<Color> _viewportDivider;

    internal override bool IsFrame => true;

    internal FrameThemeZone(string settingId)
      : base(settingId)
    {
      // The edge falls back to the application's normal border paint color when no theme value
      // exists.
      _edge = GetColor("Edge", () => GetPaintColor(Rhino.ApplicationSettings.PaintColor.NormalBorder));
      _viewportDivider = GetColor("ViewportDivider");

      _commandButton = new ButtonThemeElement();
      // The command button uses the zone's Button as fallback, so unset command-button states take
      // the regular button's values.
      _commandButton.Set(this, nameof(CommandButton), Button);
    }

    ButtonThemeElement _commandButton;
    internal ButtonThemeElement CommandButton => _commandButton;

    /// <summary>
    /// Color of the edge that runs through the entire Rhino UI.
    /// </summary>
    public Color Edge => _edge;

    /// <summary>
    /// Color of a line that separates viewports.
    /// </summary>
    /// <remarks>
    /// This is an edge that is not along the outside edge of Rhino's UI.
    /// </remarks>
    public Color ViewportDivider => _viewportDivider;

    /// <inheritdoc/>
    public override IEnumerable<IThemeEntry> Enumerate()
    {
      // Own entries first, then the shared zone entries, then the command button.
      return GetEntries().Concat(base.Enumerate()).Concat(_commandButton.Enumerate());
    }

    IEnumerable<IThemeEntry> GetEntries()
    {
      yield return _edge;
      yield return _viewportDivider;
    }
  }
}
