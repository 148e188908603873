/*
 * Flag sets for preview sizes and snapping; All sums every flag, giving 65543 and 7.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

[Flags]
enum SvgPreviewSizes
{
  None = 0,
  px16 = 1,
  px24 = 1 << 1,
  px48 = 1 << 2,
  Svg = 1 << 16,
  All = 1 + (1 << 1) + (1 << 2) + (1 << 16)
}

[Flags]
enum SvgSnappingStatus
{
  None = 0,
  NoSnap = 1,
  HalfPixel = 1 << 1,
  FullPixel = 1 << 2,
  All = NoSnap + HalfPixel + FullPixel
}
