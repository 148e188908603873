/*
 * Shows a list of items in a dialog and lets the user pick one. The OK button stays disabled until
 * a row is selected, and the pick is read or set through SelectedItem.
 */
using System.Collections;
using System.Linq;
using Rhino.UI.Controls;
using Eto.Forms;
using Eto.Drawing;

namespace Rhino.UI.Forms
{
  /// <summary>
  /// Provides a form for displaying a list of values, while allowing the user to select a single item.
  /// </summary>
  internal class ListBoxDialog : BaseDialog
  {
    private readonly ListBox listBox;

    public object SelectedItem
    {
      get { return listBox.SelectedValue; }
      set { listBox.SelectedValue = value; }
    }

    public ListBoxDialog(string title, string message, IList items, object selectedItem)
    {
      // This stays off until SelectedIndexChanged reports a row.
      DefaultButton.Enabled = false;

      Title = string.IsNullOrWhiteSpace(title)
        ? Localization.LocalizeString("ListBox", 48)
        : title;
      Message = message ?? Localization.LocalizeString("Select item", 49);

      MinimumSize = new Size(300, 150);
      Size = new Size(300, 300);

      // OfType<object> turns the non-generic IList into an enumerable the list box can use as its
      // data store.
      listBox = new ListBox { DataStore = items.OfType<object>() };
      // Activating a row closes the dialog at once with a true result.
      listBox.Activated += (sender, e) => Close(true);
      listBox.SelectedIndexChanged += (sender, e) => DefaultButton.Enabled = listBox.SelectedIndex >= 0;
      // The handler above is attached before this line, so a selectedItem found in the list also
      // enables the OK button.
      listBox.SelectedValue = selectedItem;

      Content = listBox;
    }
  }
}
