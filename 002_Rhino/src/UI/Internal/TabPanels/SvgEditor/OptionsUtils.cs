/*
 * Chooses preview sizes from SVG view options and converts them to pixel equivalents.
 */
using System;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  static class OptionsUtils
  {
    /// <summary>
    /// Tries to get the highest preview except SVG.
    /// </summary>
    public static SvgPreviewSizes GetHighestPreviewExceptSvg(SvgViewOptions options)
    {
      return GetHighestPreviewExceptSvg(options.PreviewSizes);
    }

    public static SvgPreviewSizes GetHighestPreviewExceptSvg(SvgPreviewSizes previewSizes)
    {
      // Highest means the largest enum value among the set flags, with Svg and All skipped. If
      // none remain, Max throws on the empty sequence.
      return Enum.GetValues(typeof(SvgPreviewSizes))
        .Cast<SvgPreviewSizes>()
        .Where(x => previewSizes.HasFlag(x) && x != SvgPreviewSizes.Svg && x != SvgPreviewSizes.All)
        .Max();
    }

    public static SvgPixelEquivalent GetPixelEquivalent(SvgPreviewSizes size)
    {
      // Any size other than the three pixel sizes maps to Svg.
      return size switch
      {
        SvgPreviewSizes.px16 => SvgPixelEquivalent.px16,
        SvgPreviewSizes.px24 => SvgPixelEquivalent.px24,
        SvgPreviewSizes.px48 => SvgPixelEquivalent.px48,
        _ => SvgPixelEquivalent.Svg
      };
    }
  }
}
