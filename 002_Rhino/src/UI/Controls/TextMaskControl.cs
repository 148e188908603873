/*
 * A mask-type drop-down whose two entries show localized names from a fixed map and keep their
 * defined order instead of being sorted.
 */
using System.Collections.Generic;
using Rhino.DocObjects;
using Eto.Forms;
using Eto.Drawing;

namespace Rhino.UI.Controls
{
  internal class TextMaskControl : EnumDropDown<DimensionStyle.MaskType>
  {
    public TextMaskControl()
    {
      var masktype_labels = new Dictionary<DimensionStyle.MaskType, string>
      {
        { DimensionStyle.MaskType.BackgroundColor, Localization.LocalizeString("Background", 17) },
        { DimensionStyle.MaskType.MaskColor, Localization.LocalizeString("Color", 18) },
      };

      // Any mask type missing from the map would make this lookup throw.
      GetText = v => masktype_labels[v];

      // no sorting
      SortAlphabetically = false;
    }
  }
}
