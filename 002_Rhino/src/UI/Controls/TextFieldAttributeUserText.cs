/*
 * Shows object user text for a text field: a Select Object button with the field's format string
 * beside it, above a user-strings grid. The grid is filled from the view model's selected object
 * when that object is found in the document, and it is refreshed after each Select Object click. A
 * clicked row is copied into vm.UserStringItem.
 */
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.UI.ObjectProperties;
using Rhino.UI.ViewModels;
using System;

namespace Rhino.UI.Controls
{
  class TextFieldAttributeUserText : StackLayout
  {
    public TextFieldAttributeUserText(TextFieldViewModel vm)
    {
      var document_text_control = new UserStringsPanelControl(vm.Doc, true, false, false, Guid.Empty)
      {
        Height = 252
      };

      // The grid is filled only when SelectedObjectId resolves to an object in the document; a
      // null Doc also skips this step.
      if (vm.Doc?.Objects.Find(vm.SelectedObjectId) is RhinoObject)
      {
        document_text_control.SelectedObjects = new RhinoObject[] { vm.SelectedObject };
        document_text_control.GetSelectedObjectUserText(new RhinoObject[] { vm.SelectedObject }, true);
      }

      var selectobject = new Button { Text = Localization.LocalizeString("Select Object", 439) };
      selectobject.Click += (sender, args) =>
      {
        // The view model picks the object first, and the grid is then reloaded from
        // vm.SelectedObject.
        vm.SelectObjectButtonClicked(this);
        document_text_control.SelectedObjects = new RhinoObject[] { vm.SelectedObject };
        document_text_control.GetSelectedObjectUserText(new RhinoObject[] { vm.SelectedObject }, true);
      };

      var label_format_string = new Label { VerticalAlignment = VerticalAlignment.Center, TextAlignment = TextAlignment.Left };
      label_format_string.TextBinding.BindDataContext((TextFieldViewModel m) => m.FormatString);

      Spacing = 5;
      HorizontalContentAlignment = HorizontalAlignment.Stretch;
      Items.Add(new TableLayout
      {
        Spacing = new Eto.Drawing.Size(8, 8),
        Rows = { new TableRow(new TableCell(selectobject, false), new TableCell(label_format_string, false)) }
      });

      document_text_control.Grid.CellClick += (sender, args) =>
      {
        // Row -1 means no data row was hit; both that value and indexes past the filtered list are
        // ignored, so indexing FilterCollection cannot go out of range.
        if (args.Row == -1)
          return;

        if (document_text_control.FilterCollection.Count > args.Row)
        {
          var item = document_text_control.FilterCollection[args.Row];
          vm.UserStringItem = item;
        }
      };

      Items.Add(new StackLayoutItem(document_text_control, HorizontalAlignment.Stretch, true));
    }
  }
}
