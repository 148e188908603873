/*
 * SVG editor feature bits where Stable is 0, ShowEditor is -1 with every bit set, and All ORs each
 * named bit.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  [Flags]
  enum SvgEditorFeatures : int
  {
    ShowEditor        = -1,

    Stable            = 0,
    OldDefault        = 1 << 0,
    Experimental      = 1 << 1,

    Transforms        = 1 << 2,
    TextElement       = 1 << 3,
    Curves            = 1 << 4,
    Zoom              = 1 << 5,
    Layers            = 1 << 6,
    TextEdit = 1 << 7,

    /// <summary>
    /// Bit 8 is skipped, so DebugInfo is 512.
    /// </summary>
    DebugInfo         = 1 << 9,

    PreferBeziers     = 1 << 10,

    ForceNativeDeserialization = 1 << 11,
    JoinCurves = 1 << 12,

    /// <summary>
    /// All works out to 7935, 0x1EFF, which is not equal to ShowEditor.
    /// </summary>
    All = OldDefault | Experimental | Transforms | TextElement | Curves | Zoom | Layers | TextEdit | DebugInfo | PreferBeziers | ForceNativeDeserialization | JoinCurves
  };
}
