/*
 * Shows one of two controls at a time: Visibility true shows the first, false shows the second,
 * and null shows nothing. It starts on the first control and repaints after each change.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.ApplicationSettings;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  class TwoControl : Panel
  {
    Control One { get; }
    Control Two { get; }

    public bool? Visibility
    {
      get
      {
        if (Content == One)
          return true;
        else if (Content == Two)
          return false;
        return null;
      }
      set
      {
        if (value is bool v)
          Content = v ? One : Two;
        else
          Content = null;
        Invalidate(true);
      }
    }

    public TwoControl(Control one, Control two)
    {
      One = one;
      Two = two;
      Visibility = true;
    }
  }
}
