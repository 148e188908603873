/*
 * Builds the Eto controls that show user-text fields bound to a TextFieldViewModel: a section with
 * a select-object button and a format label above a name/value grid, and a second grid layout with
 * a "Key" header that shows or hides itself. Data flows one way, from view model to controls.
 * Clicks call back into the view model by casting DataContext when they fire, so DataContext must
 * be a TextFieldViewModel by then. The two list classes match except for the first header and the
 * visibility binding.
 */
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.ViewModels;

namespace Rhino.UI.Controls
{
  internal class TextFieldUserTextSection : StackLayout
  {
    public TextFieldUserTextSection()
    {
      var selectButton = new Button { Text = Localization.LocalizeString("Select Object", 439) };
      // The cast happens at click time, not at construction, so a DataContext assigned after this
      // constructor still works; this section is passed along to the view model.
      selectButton.Click += (sender, e) =>
      {
        ((TextFieldViewModel)DataContext).SelectObjectButtonClicked(this);
      };

      var formatLabel = new Label { VerticalAlignment = VerticalAlignment.Center };
      // OneWay means the label only displays FormatString and never writes back to it.
      formatLabel.TextBinding.BindDataContext<TextFieldViewModel>(m => m.FormatString, DualBindingMode.OneWay);

      Spacing = 5;
      HorizontalContentAlignment = HorizontalAlignment.Stretch;
      Items.Add(new StackLayout
      {
        Orientation = Orientation.Horizontal,
        Spacing = 5,
        Items = { selectButton, formatLabel }
      });

      var keyValueList = new TextFieldKeyValueList();
      // The list hides entirely when EnableUserTextFieldCollection is false.
      keyValueList.BindDataContext(c => c.Visible, (TextFieldViewModel m) => m.EnableUserTextFieldCollection, DualBindingMode.OneWay);
      // The true flag lets the list expand into the section's leftover height.
      Items.Add(new StackLayoutItem(keyValueList, true));
    }
  }

  internal class TextFieldKeyValueList : StackLayout
  {
    public TextFieldKeyValueList()
    {
      Spacing = 5;

      var grid = new GridView();
      grid.Columns.Add(new GridColumn
      {
        Editable = false,
        DataCell = new TextBoxCell("Name"),
        Width = 160,
        HeaderText = Localization.LocalizeString("Name", 441)
      });
      grid.Columns.Add(new GridColumn
      {
        Editable = false,
        DataCell = new TextBoxCell("Value"),
        Width = 160,
        HeaderText = Localization.LocalizeString("Value", 442)
      });
      // Each item in NameValuePairCollection is read through its Name and Value properties by the
      // two TextBoxCells.
      grid.BindDataContext(c => c.DataStore, (TextFieldViewModel m) => m.NameValuePairCollection, DualBindingMode.OneWay);
      // Turns the single index into a row set, for example -1 gives no selection and 3 gives {3};
      // with OneWay the back conversion is not applied, so grid clicks reach the view model only
      // through CellClick.
      grid.BindDataContext(
        c => c.SelectedRows,
        Binding.Property((TextFieldViewModel m) => m.SelectedNameValuePairIndex).Convert<IEnumerable<int>>(
          v => v < 0 ? Enumerable.Empty<int>() : new[] { v },
          v => v.FirstOrDefault()),
        DualBindingMode.OneWay);
      // Sends the grid's current row index rather than the clicked cell's arguments.
      grid.CellClick += (sender, e) =>
      {
        ((TextFieldViewModel)DataContext).GridCellClicked(grid.SelectedRow);
      };
      Items.Add(new StackLayoutItem(grid, HorizontalAlignment.Stretch, true));

      // Picks a platform-styled add control, a small segmented "+" on macOS and an image button
      // elsewhere; both call the same view model method with this list.
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
      {
        var addButton = new SegmentedButton { Style = "mac-small" };
        addButton.Items.Add(new ButtonSegmentedItem { Text = "+", Style = "mac-image-add" });
        addButton.ItemClick += (sender, e) =>
        {
          ((TextFieldViewModel)DataContext).AddNameValuePairButtonClicked(this);
        };
        Items.Add(addButton);
      }
      else
      {
        var addButton = new ImageButton { Image = Icon.FromResource("Rhino.UI.Resources.add_item.png") };
        addButton.Click += (sender, e) =>
        {
          ((TextFieldViewModel)DataContext).AddNameValuePairButtonClicked(this);
        };
        Items.Add(addButton);
      }
    }
  }

  internal class TextFieldLayoutKeyValueList : StackLayout
  {
    public TextFieldLayoutKeyValueList()
    {
      Spacing = 5;

      var grid = new GridView();
      // The header reads "Key", but the cell still reads each item's Name property.
      grid.Columns.Add(new GridColumn
      {
        Editable = false,
        DataCell = new TextBoxCell("Name"),
        Width = 160,
        HeaderText = LOC.STR("Key")
      });
      grid.Columns.Add(new GridColumn
      {
        Editable = false,
        DataCell = new TextBoxCell("Value"),
        Width = 160,
        HeaderText = Localization.LocalizeString("Value", 442)
      });
      grid.BindDataContext(c => c.DataStore, (TextFieldViewModel m) => m.NameValuePairCollection, DualBindingMode.OneWay);
      grid.BindDataContext(
        c => c.SelectedRows,
        Binding.Property((TextFieldViewModel m) => m.SelectedNameValuePairIndex).Convert<IEnumerable<int>>(
          v => v < 0 ? Enumerable.Empty<int>() : new[] { v },
          v => v.FirstOrDefault()),
        DualBindingMode.OneWay);
      grid.CellClick += (sender, e) =>
      {
        ((TextFieldViewModel)DataContext).GridCellClicked(grid.SelectedRow);
      };
      Items.Add(new StackLayoutItem(grid, HorizontalAlignment.Stretch, true));

      if (Rhino.Runtime.HostUtils.RunningOnOSX)
      {
        var addButton = new SegmentedButton { Style = "mac-small" };
        addButton.Items.Add(new ButtonSegmentedItem { Text = "+", Style = "mac-image-add" });
        addButton.ItemClick += (sender, e) =>
        {
          ((TextFieldViewModel)DataContext).AddNameValuePairButtonClicked(this);
        };
        Items.Add(addButton);
      }
      else
      {
        var addButton = new ImageButton { Image = Icon.FromResource("Rhino.UI.Resources.add_item.png") };
        addButton.Click += (sender, e) =>
        {
          ((TextFieldViewModel)DataContext).AddNameValuePairButtonClicked(this);
        };
        Items.Add(addButton);
      }

      // Unlike TextFieldKeyValueList, this layout binds its own visibility, here to
      // LayoutGridVisible.
      this.BindDataContext(c => c.Visible, (TextFieldViewModel m) => m.LayoutGridVisible, DualBindingMode.OneWay);
    }
  }
}
