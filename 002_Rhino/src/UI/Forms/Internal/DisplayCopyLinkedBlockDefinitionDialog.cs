/*
 * Shows a modal dialog where the user picks a linked block definition from a list supplied by the
 * native object and types a name for its copy. The constructor reads the title and labels, loads
 * the names in sorted order and selects the first one. OnApplyButton checks the selection and the
 * trimmed name, stores both in the native object and asks it to validate them. Each validation
 * failure code either shows a message and keeps the dialog open, or closes it with Failure. Result
 * is preset to Cancel, so closing the window any way other than Apply reports Cancel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Eto.Forms;
using Rhino;
using Rhino.Commands;
using Rhino.Runtime;

namespace Rhino.UI.Forms.Internal
{
  class DisplayCopyLinkedBlockDefinitionDialog : Dialog<Result>
  {
    readonly IntPtr m_pointer;
    ObservableCollection<string> m_definition_names;
    ListBox m_list_box;
    readonly TextBox m_new_definition_name_text_box;

    /// <summary>
    /// A zero pointer returns Failure without building a dialog, because every native call needs
    /// the handle.
    /// </summary>
    public static Result Show(IntPtr pointer)
    {
      if (pointer== IntPtr.Zero)
        return Rhino.Commands.Result.Failure;
      var dialog = new DisplayCopyLinkedBlockDefinitionDialog(pointer);
      return dialog.ShowModal(RhinoEtoApp.MainWindow);
    }



    DisplayCopyLinkedBlockDefinitionDialog(IntPtr pointer)
    {
      m_pointer = pointer;
      Title = GetString(UnsafeNativeMethods.CRhCopyLinkedBlockDefinitionUIGetString.DialogTitle);

      // Preset so that closing the window from its title bar, without either button, still returns
      // Cancel.
      Result = Rhino.Commands.Result.Cancel; 

      // Create a label
      var label_1 = new Label(){ Text= GetString(UnsafeNativeMethods.CRhCopyLinkedBlockDefinitionUIGetString.Description) };

      var label_1_layout = new TableLayout() { 
        Spacing = new Eto.Drawing.Size(5, 5),
        Rows = { 
          new TableRow(label_1, null)
        }
      };

      // The list box is bound to the sorted names, and OnApplyButton indexes this same collection
      // with SelectedIndex.
      m_definition_names = GetStringCollection();
      m_list_box = new ListBox() { 
        DataStore = m_definition_names,
       Height = 150,
      };
      // An empty list leaves nothing selected (index -1), so Apply then shows the "Select a linked
      // block definition" error.
      if (m_definition_names.Count > 0)
        m_list_box.SelectedIndex = 0;

      // Create a label
      var label_2 = new Label { Text = GetString(UnsafeNativeMethods.CRhCopyLinkedBlockDefinitionUIGetString.NewName) };

      // create a text box (without any text)
      m_new_definition_name_text_box = new TextBox();

      DefaultButton = new Button { Text = HostUtils.RunningOnWindows ? Localization.LocalizeString("OK", 133) : Localization.LocalizeString("Apply", 148) };
      DefaultButton.Click += (sender, e) => OnApplyButton();

      AbortButton = new Button { Text = Localization.LocalizeString("Cancel", 162) };
      AbortButton.Click += (sender, e) => Close(Result.Cancel);

      var button_layout = new TableLayout
      {
        Spacing = new Eto.Drawing.Size(5, 5),
      };
      // Windows puts OK before Cancel, other platforms put Cancel first; the null cell pushes both
      // to the right.
      if (HostUtils.RunningOnWindows)
        button_layout.Rows.Add(new TableRow(null, DefaultButton, AbortButton));
      else
        button_layout.Rows.Add(new TableRow(null, AbortButton, DefaultButton));

      Content = new TableLayout
      {
        Padding = new Eto.Drawing.Padding(10),
        Spacing = new Eto.Drawing.Size(5, 5),
        Rows =
        {
          label_1_layout,
          m_list_box,
          null,
          label_2,
          m_new_definition_name_text_box,
          null,
          button_layout,
          null
        }
      };
    }



    public void OnApplyButton()
    {
      var index = m_list_box.SelectedIndex;
      // The bounds check also covers -1, the index when nothing is selected.
      if (index < 0 || index >= m_definition_names.Count)
      {
        var error_message = Localization.LocalizeString("Select a linked block definition to copy.", 163);
        MessageBox.Show(this, error_message, Title, MessageBoxButtons.OK, MessageBoxType.Error, MessageBoxDefaultButton.OK);
        m_list_box.Focus();
        return;
      }

      var old_block_name = m_definition_names[index];
      var new_block_name = m_new_definition_name_text_box.Text.Trim();

      if (string.IsNullOrEmpty(new_block_name))
      {
        var error_message = Localization.LocalizeString("The new name cannot be empty.", 164);
        MessageBox.Show(this, error_message, Title, MessageBoxButtons.OK, MessageBoxType.Error, MessageBoxDefaultButton.OK);
        m_new_definition_name_text_box.Focus();
        return;
      }

      // Validate receives only the pointer, so both names must be stored in the native object
      // before it is called.
      SetString(UnsafeNativeMethods.CRhCopyLinkedBlockDefinitionUISetString.NewName, new_block_name);
      SetString(UnsafeNativeMethods.CRhCopyLinkedBlockDefinitionUISetString.SelectedName, old_block_name);

      // InvalidName, SameName and DuplicateName keep the dialog open with focus in the name box,
      // Interrupt closes it with Failure, and any other code falls through to Success.
      var is_valid = UnsafeNativeMethods.CRhCopyLinkedBlockDefinitionUI_Validate(m_pointer);
      if (UnsafeNativeMethods.CRhCopyLinkedBlockDefinitionUIIsValid.InvalidName == is_valid)
      {
        var error_message = string.Format(Localization.LocalizeString("\"{0}\" cannot be used as a block definition name.", 165), new_block_name);
        MessageBox.Show(this, error_message, Title, MessageBoxButtons.OK, MessageBoxType.Error, MessageBoxDefaultButton.OK);
        m_new_definition_name_text_box.Focus();
        return;
      }
      else if (UnsafeNativeMethods.CRhCopyLinkedBlockDefinitionUIIsValid.SameName == is_valid)
      {
        var error_message = Localization.LocalizeString("The original and new block definitions must have different names.", 166);
        MessageBox.Show(this, error_message, Title, MessageBoxButtons.OK, MessageBoxType.Error, MessageBoxDefaultButton.OK);
        m_new_definition_name_text_box.Focus();
        return;
      }
      else if (UnsafeNativeMethods.CRhCopyLinkedBlockDefinitionUIIsValid.DuplicateName == is_valid)
      {
        var error_message = string.Format(Localization.LocalizeString("The block definition name \"{0}\" is in use. Use a different name.\n", 167), new_block_name);
        MessageBox.Show(this, error_message, Title, MessageBoxButtons.OK, MessageBoxType.Error, MessageBoxDefaultButton.OK);
        m_new_definition_name_text_box.Focus();
        return;
      }
      else if (UnsafeNativeMethods.CRhCopyLinkedBlockDefinitionUIIsValid.Interrupt == is_valid)
      {
        Close(Result.Failure);
        return;
      }

      Close(Result.Success);
    }

    string GetString(UnsafeNativeMethods.CRhCopyLinkedBlockDefinitionUIGetString key)
    {
      using (var sh = new Rhino.Runtime.InteropWrappers.StringHolder())
      {
        var ptr_str = sh.NonConstPointer();
        UnsafeNativeMethods.CRhCopyLinkedBlockDefinitionUI_GetString(m_pointer, key, ptr_str);
        return sh.ToString();
      }
    }

    void SetString(UnsafeNativeMethods.CRhCopyLinkedBlockDefinitionUISetString key, string value)
    {
      UnsafeNativeMethods.CRhCopyLinkedBlockDefinitionUI_SetString(m_pointer, key, value);
    }

    /// <summary>
    /// The native call fills the string array and returns a count. A count of zero or less leaves
    /// the list empty. The names are sorted with the default culture comparer, so { "b", "A" }
    /// becomes { "A", "b" }.
    /// </summary>
    ObservableCollection<string> GetStringCollection()
    {
      var data = new List<string>();
      using (var class_array_rh_string = new Rhino.Runtime.InteropWrappers.ClassArrayString())
      {
        var ptr_array_rh_string = class_array_rh_string.NonConstPointer();
        var num_strings = UnsafeNativeMethods.CRhCopyLinkedBlockDefinitionUI_GetStringCollection(m_pointer, ptr_array_rh_string);
        if (num_strings > 0)
        {
          var names = class_array_rh_string.ToArray();
          foreach (var name in names)
            data.Add(name);
        }
      }
      data.Sort();
      return new ObservableCollection<string>(data);
    }
  }
}
