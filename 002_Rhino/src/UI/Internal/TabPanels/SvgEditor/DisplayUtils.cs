/*
 * Builds centered text in the default system font at the given size, painted with the shared style
 * brush for dark slate gray.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.Geometry;
using Rhino.UI.Internal.TabPanels.SvgEditor;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  class DisplayUtils
  {
    internal static FormattedText GetFormattedText(string value, float size)
    {
      return new FormattedText()
      {
        Alignment = FormattedTextAlignment.Center,
        Font = new Font(SystemFont.Default, size),
        ForegroundBrush = SvgStyles.Instance.GetBrush(Colors.DarkSlateGray),
        Text = value
      };
    }
  }
}
