/*
 * Implements the options-list layout by forwarding every member to an inner OptionsListTableLayout
 * built in the constructor; this class adds nothing to its own TableLayout base, and OptionsList
 * shows the inner layout's ContentControl.
 */
using Eto.Drawing;
using Eto.Forms;
using static Rhino.UI.EtoExtensions;

namespace Rhino.UI.Controls
{
  internal class OptionsListLayout : TableLayout, IOptionsListLayout
  {
    public OptionsListLayout(OptionsList optionsList, bool showToolTips, int sectionSpacing,
      bool centerDivider)
    {
      OptionsListLyout =
        new OptionsListTableLayout(optionsList, showToolTips, sectionSpacing, centerDivider);
    }

    IOptionsListLayout OptionsListLyout { get; }

    public OptionsList ListControl => OptionsListLyout.ListControl;
    public Control ContentControl => OptionsListLyout.ContentControl;

    public void AddItem(IOptionsListItem item, int index)
    {
      OptionsListLyout.AddItem(item, index);
    }
  }
}
