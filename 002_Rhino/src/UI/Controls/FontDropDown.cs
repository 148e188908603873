using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.UI.Annotations;
using Font = Eto.Drawing.Font;

namespace Rhino.UI.Controls
{
  class FontDropDown : DropDown
  {
    public FontDropDown()
    {
      DataStore = Functions.FontQuartets;
    }
    
    /// <summary>
    /// Cache per font name, including null results, so each font is resolved once.
    /// </summary>
    Dictionary<string, Font> EtoFonts = new Dictionary<string, Font>();
    protected override void OnFormatItem(DropDownFormatEventArgs e)
    {
      var font = e.Font;
      var name = e.Item?.ToString();
      // Leaves the default font when there is no name to resolve.
      if (font == null || string.IsNullOrEmpty(name))
        return;

      if (!EtoFonts.TryGetValue(name, out var eto_font))
      {
        try
        {
          var rhino_font = Functions.RhinoFont(name, false, false);
          // Engraving, single-stroke and symbol fonts keep the default preview font.
          if (rhino_font == null || rhino_font.IsEngravingFont || rhino_font.IsSingleStrokeFont || rhino_font.IsSymbolFont)
          {
            //no Eto equivalent of this font
          }
          else
          {
            eto_font = rhino_font.ToEto(font.Size);
            if (eto_font?.Typeface != null)
            {
              if (eto_font.Typeface.IsSymbol)
                eto_font = null;// Eto doesn't preview symbol fonts properly
              else
              {
                //Because there are a lot of missing characters in many fonts, Eto can't get minimal(0x0020) maximal(0xFFFF) character bounds, this filter most of cases.
                var name2 = name;
                if (!string.IsNullOrEmpty(name2))
                {
                  // The range spans the lowest to highest character code in the name, which must
                  // all be present for the preview to be used.
                  var range = new Range<int>((int)name2.Min(), (int)name2.Max());
                  if (!eto_font.Typeface.HasCharacterRange(range))
                    eto_font = null;//Eto doesn't preview fonts correctly if they are not the desired characters
                }
              }
            }
          }
        }
        catch
        {
          // Any failure is cached as null, so a bad font is not retried.
          eto_font = null;
        }
        EtoFonts[name] = eto_font;
      }

      // A null here shows the item in the default font.
      e.Font = eto_font;
    }
  }
}
