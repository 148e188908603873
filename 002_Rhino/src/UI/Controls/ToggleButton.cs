/*
 * Gives a rich-text formatting toggle button its tooltip and icon from a chosen style, either
 * bold, italic or underline, or one of seven horizontal and vertical alignment modes. Setting
 * ButtonType picks a localized tooltip and a 16x16 icon from the shared Rhino Eto icon cache. Each
 * icon is kept in a static field, so every ToggleButton instance shares one loaded image per
 * style.
 */
using Rhino.Resources;

namespace Rhino.UI.Controls
{
  internal class ToggleButton : ImageToggleButton
  {
    static Rhino.Resources.ResourceCache<Eto.Drawing.Icon, Eto.Drawing.Size> Icons => Rhino.Resources.Assets.Rhino.Eto.Icons;
    /// <summary>
    /// Holds the last assigned style, compared against in the setter to skip redundant updates.
    /// </summary>
    private ToggleButtonType m_toggle_button_type;

    public ToggleButtonType ButtonType
    {
      get => m_toggle_button_type;
      set
      {
        // Assigning the value already stored does nothing, so tooltip and image only change when
        // the style actually changes; a first assignment equal to the field's default value sets
        // neither.
        if (value == m_toggle_button_type)
          return;

        m_toggle_button_type = value;

        // A value with no case below still updates the stored style but leaves the existing
        // tooltip and image in place.
        switch (value)
        {
          case ToggleButtonType.Bold:
            ToolTip = Rhino.UI.Localization.LocalizeString("Bold", 27);
            // The ?? assignment loads the icon once and reuses it afterwards; if TryGet yields
            // null the field stays null and the next assignment of this style tries again.
            Image = g_Bold ?? (g_Bold = Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textBoldSvg, new Eto.Drawing.Size(16, 16)));
            break;
          case ToggleButtonType.Italic:
            ToolTip = Rhino.UI.Localization.LocalizeString("Italic", 28);
            Image = g_Italic ?? (g_Italic = Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textItalicSvg, new Eto.Drawing.Size(16, 16)));
            break;
          case ToggleButtonType.Underline:
            ToolTip = Rhino.UI.Localization.LocalizeString("Underline", 29);
            Image = g_Underline ?? (g_Underline = Icons.TryGet(Rhino.Resources.ResourceIds.Svg_underlineSvg, new Eto.Drawing.Size(16, 16)));
            break;
          case ToggleButtonType.AlignLeft:
            ToolTip = Rhino.UI.Localization.LocalizeString("Left align text", 30);
            Image = g_AlignLeft ?? (g_AlignLeft = Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textLeftSvg, new Eto.Drawing.Size(16, 16)));
            break;
          case ToggleButtonType.AlignCenter:
            ToolTip = Rhino.UI.Localization.LocalizeString("Center align text", 31);
            Image = g_AlignCenter ?? (g_AlignCenter = Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textCenterSvg, new Eto.Drawing.Size(16, 16)));
            break;
          case ToggleButtonType.AlignRight:
            ToolTip = Rhino.UI.Localization.LocalizeString("Right align text", 32);
            Image = g_AlignRight ?? (g_AlignRight = Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textRightSvg, new Eto.Drawing.Size(16, 16)));
            break;
          case ToggleButtonType.AlignTop:
            ToolTip = Rhino.UI.Localization.LocalizeString("Top align text", 33);
            Image = g_AlignTop ?? (g_AlignTop = Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textTopSvg, new Eto.Drawing.Size(16, 16)));
            break;
          case ToggleButtonType.AlignMiddle:
            ToolTip = Rhino.UI.Localization.LocalizeString("Middle align text", 34);
            Image = g_AlignMiddle ?? (g_AlignMiddle = Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textMiddleSvg, new Eto.Drawing.Size(16, 16)));
            break;
          case ToggleButtonType.AlignBottom:
            ToolTip = Rhino.UI.Localization.LocalizeString("Bottom align text", 35);
            Image = g_AlignBottom ?? (g_AlignBottom = Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textBottomSvg, new Eto.Drawing.Size(16, 16)));
            break;
          case ToggleButtonType.AlignAuto:
            ToolTip = Rhino.UI.Localization.LocalizeString("Auto align text", 56);
            // Auto alignment reuses the middle-align SVG but caches it in its own field, so it is
            // loaded separately from g_AlignMiddle.
            Image = g_AlignAuto ?? (g_AlignAuto = Icons.TryGet(Rhino.Resources.ResourceIds.Svg_textMiddleSvg, new Eto.Drawing.Size(16, 16)));
            break;
        }
      }
    }

    /// <summary>
    /// Static caches filled lazily by the ButtonType setter and shared by all instances; none is
    /// set until a button first takes that style.
    /// </summary>
    private static Eto.Drawing.Image g_Bold;
    private static Eto.Drawing.Image g_Italic;
    private static Eto.Drawing.Image g_Underline;
    private static Eto.Drawing.Image g_AlignLeft;
    private static Eto.Drawing.Image g_AlignCenter;
    private static Eto.Drawing.Image g_AlignRight;
    private static Eto.Drawing.Image g_AlignTop;
    private static Eto.Drawing.Image g_AlignMiddle;
    private static Eto.Drawing.Image g_AlignBottom;
    private static Eto.Drawing.Image g_AlignAuto;
  }
}
