using System.Drawing;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Supplies the buttons drawn in a collapsible section's header: the icon and tooltip of each
  /// button index, its rectangle, and the action run when it is clicked.
  /// </summary>
  public interface IHeaderButtonHandler
  {
    bool OnButtonClicked(int index);

    bool ButtonDetails(int index, ref Bitmap iconOut, ref string sToolTipOut);

    Rectangle ButtonRect(int index, Rectangle rectHeader);
  }
}
