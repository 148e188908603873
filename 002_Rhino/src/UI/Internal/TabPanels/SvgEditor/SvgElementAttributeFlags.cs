using System;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  /// <summary>
  /// Which attributes of the selected elements an update writes; combined with | and tested with &amp;.
  /// </summary>
  [Flags]
  internal enum SvgElementAttributeFlags
  {
    None = 0,
    StrokeColor = 1 << 0,
    StrokeWidth = 1 << 1,
    StrokeColorDark = 1 << 2,
    FillColor = 1 << 3,
    FillColorDark = 1 << 4,
    LineCap = 1 << 5,
    LineJoin = 1 << 6,
  }
}
