using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Forms
{
  /// <summary>
  /// PropertyListBoxDialog class that contains an ObservableCollection of ListProperty and
  /// a string array of the whole collection Values.
  /// </summary>
  public class PropertyListBoxDialog : BaseDialog
  {
    /// <summary>
    /// Returns an array of Strings from Collection values.
    /// </summary>
    public string[] Values => Collection.Select(c => c.Value).ToArray();
    public ObservableCollection<ListProperty> Collection { get; set; } = new ObservableCollection<ListProperty>();

    // <summary>
    // Constructor of PropertyListBoxDialog.
    // Initializes GridView, Title and Message.
    // </summary>
    public PropertyListBoxDialog(string title, string message, IList items, IList<string> values)
    {
      // When the inputs are null, empty or of unequal lengths, the constructor returns early,
      // leaving the dialog with no size, title or content and an empty Collection.
      if (items == null || values == null || items.Count < 1 || items.Count != values.Count)
        return;

      Size = new Size(300, 400);
      // Defaults used when the title or message passed in is null or empty.
      Title = Localization.LocalizeString("Rhino", 1216);
      Message = Localization.LocalizeString("Items", 1217);

      if (!string.IsNullOrEmpty(title))
        Title = title;

      if (!string.IsNullOrEmpty(message))
        Message = message;

      // Items and values are paired by index; each item's ToString() becomes the property name
      // shown.
      for (var i = 0; i < items.Count; i++)
      {
        var item = new ListProperty
        {
          PropertyName = items[i].ToString(),
          Value = values[i],
        };
        Collection.Add(item);
      }

      GridView gv = new GridView();
      // The grid is bound to Collection, so edits in the Value column write back to the
      // ListProperty objects, and Values reads them from there.
      gv.DataStore = Collection;

      gv.Columns.Add(new GridColumn
      {
        DataCell = new TextBoxCell
        {
          Binding = Binding.Property<ListProperty, string>(r => r.PropertyName)
        },
        Width = 10,
        HeaderText = Localization.LocalizeString("Property", 1218),
        AutoSize = true,
        Editable = false
      });

      // Only the Value column is editable; it also expands to take the remaining width.
      gv.Columns.Add(new GridColumn
      {
        DataCell = new TextBoxCell
        {
          Binding = Binding.Property<ListProperty, string>(r => r.Value)
        },
        Width = 10,
        HeaderText = Localization.LocalizeString("Value", 1219),
        AutoSize = true,
        Editable = true,
        Expand = true
      });

      Content = gv;
    }

    /// <summary>
    /// ListProperty contains ProperyName(visible by default) and String Value.
    /// </summary>
    public class ListProperty
    {
      /// <summary>
      /// PropertyName.
      /// </summary>
      public string PropertyName { get; set; }
      /// <summary>
      /// String Value.
      /// </summary>
      public string Value { get; set; }
    }
  }
}
