/*
 * Display bits where BitmapAndText 3 is Bitmap|Text and Inherit is 4.
 */
using System;

namespace Rhino.UI.Internal.TabPanels.IO.Structures
{
  [Flags]
  enum ButtonDisplayMode
  {
    None = 0,
    Bitmap = 1,
    Text = 2,
    BitmapAndText = 3,
    Inherit = 4,
  }
}
