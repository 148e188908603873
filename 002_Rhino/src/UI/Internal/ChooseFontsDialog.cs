/*
 * Answers a named-parameter font request: it reads the "fonts" list, shows a multi-select list
 * box, and writes the chosen names to "selected".
 */
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Runtime;

namespace Rhino.UI.Internal
{
  class ChooseFontsDialog : Rhino.UI.Forms.CommandDialog
  {
    /// <summary>
    /// Hooks up to the Name Value Pairs dialog for font selection
    /// </summary>
    internal static void HookProc(object sender, NamedParametersEventArgs args)
    {
      Result result = Result.Cancel;
      string[] installedFonts;
      args.TryGetStrings("fonts", out installedFonts);
      if (null != installedFonts)
      {
        var fonts = Dialogs.ShowMultiListBox(Localization.LocalizeString("Select Fonts", 799), "",
          installedFonts, null);

        if (null != fonts && 0 != fonts.Length)
        {
          result = Result.Success;
          args.Set("selected", fonts);
        }
      }

      // "success" stays Cancel unless fonts were given and at least one was picked.
      args.Set("success", (int)result);
    }
  }
}
