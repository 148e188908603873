/*
 * Shows a rich text editor whose document is bound to the view model's Document, with a toolbar
 * above it that edits the attributes of the current selection. Each toolbar control binds through
 * a child of the editor's SelectionAttributes. Reading that binding shows the selection's font
 * family, typeface, superscript or subscript state, and writing it applies the control's value
 * back to the selection. The typeface list follows the chosen family. After a dropdown closes, a
 * checkbox changes, a list is inserted or the editor loads, focus returns to the editor. Once the
 * editor has loaded, the view model is asked to update its document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Eto.Forms;
using Eto.Drawing;
using Rhino.Commands;
using Command = Eto.Forms.Command;

namespace Rhino.UI.AnnotationsUI
{
  class AnnotationTestDialog : Dialog<Result>
  {
    TextArea outtb = new TextArea();
    AnnotationTestDialogViewModel viewModel;
    public AnnotationTestDialog(AnnotationTestDialogViewModel viewModel)
    {
      this.viewModel = viewModel;
      this.DataContext = viewModel;
      var erta = new Eto.ExtendedRichTextArea.ExtendedRichTextArea();
      erta.BindDataContext(c => c.Document, (AnnotationTestDialogViewModel m) => m.Document);
      this.outtb.BindDataContext(c => c.Text, (AnnotationTestDialogViewModel m) => m.DocText);
      // Shared root for every toolbar binding; each Child call narrows it to one attribute of the
      // editor's current selection.
      var editBinding = Binding.Property((Eto.ExtendedRichTextArea.ExtendedRichTextArea r) => r.SelectionAttributes);

      var famdropdown = new DropDown();
      famdropdown.DropDownClosed += (sender, e) =>
      {
        erta.Focus();
      };
      var ff = Eto.Drawing.Fonts.AvailableFontFamilies.ToList();
      // A null entry at index 0 lets the dropdown show and select a null Family; the converters
      // below pass it through as a plain cast either way.
      ff.Insert(0, null);
      famdropdown.DataStore = ff;

      famdropdown.SelectedValueBinding.Bind(erta,
        editBinding.Child(a => a.Family).Convert(r => (object)r, r => (Eto.Drawing.FontFamily)r)
        );
      var typedropdown = new DropDown();
      typedropdown.DropDownClosed += (sender, e) =>
      {
        erta.Focus();
      };
      // The typeface list is rebuilt from the selected family's typefaces, and a null family gives
      // a null list through the null-conditional. No back converter is given because this list is
      // never written to the editor.
      var dataStoreBinding = typedropdown.Bind(c => c.DataStore, erta, editBinding.Child(a => a.Family)
        .Convert(f => f?.Typefaces.Cast<object>(), null));

      var selectedBinding = typedropdown.SelectedValueBinding.Bind(erta, editBinding.Child(a => a.Typeface)
        .Convert(t => (object)t, t => (Eto.Drawing.FontTypeface)t));
      // While the list is swapped, the selected typeface binding is switched to Manual, so the
      // dropdown's selection reset during the swap is not pushed into the editor; TwoWay is
      // restored once the new list is in place.
      dataStoreBinding.Changing += (sender, e) =>
      {
        selectedBinding.Mode = DualBindingMode.Manual;
      };
      dataStoreBinding.Changed += (sender, e) =>
      {
        selectedBinding.Mode = DualBindingMode.TwoWay;
      };
      var superscript = new CheckBox { Text = "Superscript" };
      superscript.CheckedBinding.Bind(erta, editBinding.Child(a => a.Superscript));
      superscript.CheckedChanged += (sender, e) =>
      {
        erta.Focus();
      };
      var subscript = new CheckBox { Text = "Subscript" };
      subscript.CheckedBinding.Bind(erta, editBinding.Child(a => a.Subscript));
      subscript.CheckedChanged += (sender, e) =>
      {
        erta.Focus();
      };
      var insertListBtn = new SegmentedButton();
      var listMenu = new MenuSegmentedItem { Text = "Insert List" };
      var insertList = listMenu;
      insertList.Menu = new ContextMenu
      {
        Items = {
          new ButtonMenuItem
          {
            Text = "Unordered List",
            Command = new Command((s, e) => {
              InsertList(Eto.ExtendedRichTextArea.Model.ListType.Unordered);
            })
          },
          new ButtonMenuItem
          {
            Text = "Ordered List",
            Command = new Command((s, e) => {
              InsertList(Eto.ExtendedRichTextArea.Model.ListType.Ordered);
            })
          }
        },
      };
      insertListBtn.Items.Add(listMenu);
      var toolsLayout = new TableLayout
      {
        Rows = {
          new TableRow
          {
            Cells = { "Family", famdropdown, "Typeface", typedropdown, superscript, subscript, insertListBtn }
          }
        },
      };
      var layout = new DynamicLayout
      {
        Padding = new Padding(10),
        DefaultSpacing = new Size(4, 4),
      };
      layout.AddSeparateRow(toolsLayout);
      layout.Add(erta, true);

      // Local function called from the menu commands above; it inserts a list of the given type
      // holding a single empty item, then refocuses the editor.
      void InsertList(Eto.ExtendedRichTextArea.Model.ListType type)
      {
        var list = new Eto.ExtendedRichTextArea.Model.ListElement()
        {
          Type = type,
        };
        list.Add(new Eto.ExtendedRichTextArea.Model.ListItemElement
        { });
        erta.Insert(list);
        erta.Focus();
      }

      erta.LoadComplete += (s, e) =>
      {
        this.viewModel.UpdateDocument();
        erta.Focus();
      };
      this.Content = layout;
    }
  }
}
