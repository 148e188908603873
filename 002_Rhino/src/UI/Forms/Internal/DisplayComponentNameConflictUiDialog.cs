/*
 * Shows a modal dialog for settling a name clash between a component already in the model and an
 * incoming one, using the native object whose pointer is passed to Show. The constructor reads
 * every caption, the preselected resolution method and the "apply to all" flag from that object,
 * then builds three grouped radio buttons, a rename row and the buttons in platform order.
 * OnRadioButtonCheckedChanged enables the rename row only while the third radio button is checked.
 * OnApplyButton checks the chosen option and writes the method, any new name and the flag back to
 * the native object before closing with Success.
 */
using System;
using Eto.Forms;
using Rhino;
using Rhino.Commands;
using Rhino.Runtime;

namespace Rhino.UI.Forms.Internal
{
  class DisplayComponentNameConflictUiDialog : Dialog<Rhino.Commands.Result>
  {
    /// <summary>
    /// Native handle passed to every native call below, so it must stay valid for as long as the
    /// dialog is open.
    /// </summary>
    readonly IntPtr m_pointer;
    readonly RadioButton m_use_model_component_button;
    readonly RadioButton m_update_model_component_button;
    readonly RadioButton m_use_both_components_button;
    readonly Label m_new_name_label;
    readonly TextBox m_new_label_text_box;
    readonly CheckBox m_use_for_all;
    /// <summary>
    /// Name suggested by the native side; it fills the rename box and later decides which of the
    /// two rename methods is stored.
    /// </summary>
    readonly string m_default_new_name;

    /// <summary>
    /// Blocks until the dialog closes and returns the result passed to Close: Success from Apply,
    /// Cancel from the abort button.
    /// </summary>
    public static Result Show(IntPtr pointer)
    {
      var dialog = new DisplayComponentNameConflictUiDialog(pointer);
      return dialog.ShowModal(RhinoEtoApp.MainWindow);
    }

    DisplayComponentNameConflictUiDialog(IntPtr pointer)
    {
      m_pointer = pointer;
      m_default_new_name = GetString(UnsafeNativeMethods.CRhinoComponentNameConflictUIGetString.NewName);
      Title = GetString(UnsafeNativeMethods.CRhinoComponentNameConflictUIGetString.DiaglogTitle);

      var two_components_have_the_same_name_label = new Label { Text = GetString(UnsafeNativeMethods.CRhinoComponentNameConflictUIGetString.Description) };

      // NotSet falls back to UseModel, so a native object with no default still opens with the
      // first option checked.
      var resolution_method = ResolutionMethod;
      if (resolution_method == UnsafeNativeMethods.CRhinoComponentNameConflictUIResolutionMethod.NotSet)
        resolution_method = UnsafeNativeMethods.CRhinoComponentNameConflictUIResolutionMethod.UseModel;
      // Both rename methods map onto the single "use both" radio button, and this flag also
      // decides whether the rename row starts enabled.
      var use_both_resolution = (resolution_method == UnsafeNativeMethods.CRhinoComponentNameConflictUIResolutionMethod.RenameModelComponentAndUse || resolution_method == UnsafeNativeMethods.CRhinoComponentNameConflictUIResolutionMethod.RenameIncomingComponentAndUse);

      m_use_model_component_button = new RadioButton { Text = GetString(UnsafeNativeMethods.CRhinoComponentNameConflictUIGetString.UseModelComponent), Checked = resolution_method == UnsafeNativeMethods.CRhinoComponentNameConflictUIResolutionMethod.UseModel };
      m_use_model_component_button.CheckedChanged += (sender, e) => OnRadioButtonCheckedChanged();

      // Passing the first radio button as controller puts all three in one group, so checking one
      // unchecks the others.
      m_update_model_component_button = new RadioButton(m_use_model_component_button) { Text = GetString(UnsafeNativeMethods.CRhinoComponentNameConflictUIGetString.UpdateModelComponentAndUse), Checked = resolution_method == UnsafeNativeMethods.CRhinoComponentNameConflictUIResolutionMethod.UpdateModel };
      m_update_model_component_button.CheckedChanged += (sender, e) => OnRadioButtonCheckedChanged();

      m_use_both_components_button = new RadioButton(m_use_model_component_button) { Text = GetString(UnsafeNativeMethods.CRhinoComponentNameConflictUIGetString.UseBothComponents), Checked = use_both_resolution };
      m_use_both_components_button.CheckedChanged += (sender, e) => OnRadioButtonCheckedChanged();

      var new_component_name_description = GetString(UnsafeNativeMethods.CRhinoComponentNameConflictUIGetString.NewComponentName);
      // The colon is added only when missing: "New name" becomes "New name:", while "New name:"
      // stays as it is.
      if (!new_component_name_description.EndsWith(":", StringComparison.Ordinal))
        new_component_name_description += ":";
      m_new_name_label = new Label() { Text = new_component_name_description, VerticalAlignment = VerticalAlignment.Center, Enabled = use_both_resolution };
      m_new_label_text_box = new TextBox { Text = m_default_new_name, Enabled = use_both_resolution };

      // ThreeState is false, so the box is only ever checked or unchecked; OnApplyButton still
      // unwraps the nullable with GetValueOrDefault.
      m_use_for_all = new CheckBox { Text = GetString(UnsafeNativeMethods.CRhinoComponentNameConflictUIGetString.UseForAllComponents), Checked = GetBool(UnsafeNativeMethods.CRhinoComponentNameConflictUIGetBool.Apply_to_All), ThreeState = false };

      DefaultButton = new Button { Text = HostUtils.RunningOnWindows ? Localization.LocalizeString("OK", 43) : Localization.LocalizeString("Apply", 44) };
      DefaultButton.Click += (sender, e) => OnApplyButton();

      // The abort button is created only when the native object reports Has_Cancel; otherwise
      // AbortButton stays unset and the layouts below leave it out.
      var has_abort_button = GetBool(UnsafeNativeMethods.CRhinoComponentNameConflictUIGetBool.Has_Cancel);
      if (has_abort_button)
      {
        AbortButton = new Button { Text = Localization.LocalizeString("C&ancel", 45) };
        AbortButton.Click += (sender, e) => Close(Result.Cancel);
      }

      var radio_button_layout = new TableLayout
      {
        Padding = 5,
        Spacing = new Eto.Drawing.Size(5, 5),
        Rows =
        {
          new TableRow(m_use_model_component_button),
          new TableRow(m_update_model_component_button),
          new TableRow(m_use_both_components_button),
          new TableLayout
          {
            Padding = 5,
            Spacing = new Eto.Drawing.Size(5, 5),
            Rows =
            {
              new TableRow
              {
                ScaleHeight = true,
                Cells = { m_new_name_label, m_new_label_text_box }
              }
            }
          }
        }
      };

      var button_layout = new TableLayout
      {
        Spacing = new Eto.Drawing.Size(5, 5),
      };

      // Windows puts the default button before the abort button, other platforms put the abort
      // button first; the leading null cell takes the spare width and pushes the buttons to the
      // right.
      if (HostUtils.RunningOnWindows)
      {
        if (has_abort_button)
          button_layout.Rows.Add(new TableRow(null, DefaultButton, AbortButton));
        else
          button_layout.Rows.Add(new TableRow(null, DefaultButton));
      }
      else
      {
        if (has_abort_button)
          button_layout.Rows.Add(new TableRow(null, AbortButton, DefaultButton));
        else
          button_layout.Rows.Add(new TableRow(null, DefaultButton));
      }

      // The null rows take up spare vertical space, so the description, options, checkbox and
      // buttons keep their natural heights.
      var table_layout = new TableLayout
      {
        Padding = new Eto.Drawing.Padding(10),
        Spacing = new Eto.Drawing.Size(5, 5),
        Rows =
        {
          two_components_have_the_same_name_label,
          radio_button_layout,
          null,
          m_use_for_all,
          null,
          button_layout,
          null
        }
      };

      Content = table_layout;

      this.UseRhinoStyle();
    }



    /// <summary>
    /// The checked radio button picks the method. Only the rename path can fail, and when it does
    /// the dialog stays open with focus in the name box and nothing else written.
    /// </summary>
    public void OnApplyButton()
    {
      if (m_use_model_component_button.Checked)
        ResolutionMethod = UnsafeNativeMethods.CRhinoComponentNameConflictUIResolutionMethod.UseModel;
      else if (m_update_model_component_button.Checked)
        ResolutionMethod = UnsafeNativeMethods.CRhinoComponentNameConflictUIResolutionMethod.UpdateModel;
      else
      {
        // Surrounding spaces are dropped before validation and comparison, so " Part A " is
        // handled as "Part A".
        var new_name = m_new_label_text_box.Text.Trim();
        if (string.IsNullOrEmpty(new_name))
        {
          var error_message = Localization.LocalizeString("The new name cannot be empty.", 46);
          MessageBox.Show(this, error_message, Title, MessageBoxButtons.OK, MessageBoxType.Error, MessageBoxDefaultButton.OK);
          m_new_label_text_box.Focus();
          return;
        }

        // The native side accepts or rejects the name; false means it is in use or not valid, and
        // the message shows the trimmed name.
        if (false == SetString(UnsafeNativeMethods.CRhinoComponentNameConflictUIGetString.UpdatedName, new_name))
        {
          var error_message = string.Format(Localization.LocalizeString("The name \"{0}\" is in use or not valid.", 47), new_name);
          MessageBox.Show(this, error_message, Title, MessageBoxButtons.OK, MessageBoxType.Error, MessageBoxDefaultButton.OK);
          m_new_label_text_box.Focus();
          return;
        }

        // The ordinal comparison with the suggested name picks the method: if the default is "Part
        // 01", keeping "Part 01" gives RenameModelComponentAndUse, while typing "Part 02" gives
        // RenameIncomingComponentAndUse.
        ResolutionMethod = string.Equals(m_default_new_name, new_name, StringComparison.Ordinal)
            ? UnsafeNativeMethods.CRhinoComponentNameConflictUIResolutionMethod.RenameModelComponentAndUse
            : UnsafeNativeMethods.CRhinoComponentNameConflictUIResolutionMethod.RenameIncomingComponentAndUse;
      }

      // The flag is written only on this success path; every early return leaves the native value
      // as it was read.
      SetBool(UnsafeNativeMethods.CRhinoComponentNameConflictUIGetBool.Apply_to_All, m_use_for_all.Checked.GetValueOrDefault());
      Close(Result.Success);
    }

    /// <summary>
    /// Each of the three radio handlers calls this. A change fires events on both the old and the
    /// new button, and each call re-reads the third button, so the last call leaves the correct
    /// state.
    /// </summary>
    public void OnRadioButtonCheckedChanged()
    {
      var enabled = m_use_both_components_button.Checked;
      m_new_name_label.Enabled = enabled;
      m_new_label_text_box.Enabled = enabled;
    }

    /// <summary>
    /// The native call writes into the StringHolder's native buffer, and the text is copied out
    /// before the using block frees it.
    /// </summary>
    string GetString(UnsafeNativeMethods.CRhinoComponentNameConflictUIGetString key)
    {
      using (var sh = new Rhino.Runtime.InteropWrappers.StringHolder())
      {
        var ptr_str = sh.NonConstPointer();
        UnsafeNativeMethods.CRhinoComponentNameConflictUI_GetString(m_pointer, key, ptr_str);
        return sh.ToString();
      }
    }

    bool SetString(UnsafeNativeMethods.CRhinoComponentNameConflictUIGetString key, string value)
    {
      return UnsafeNativeMethods.CRhinoComponentNameConflictUI_SetString(m_pointer, key, value);
    }

    bool GetBool(UnsafeNativeMethods.CRhinoComponentNameConflictUIGetBool key)
    {
      return UnsafeNativeMethods.CRhinoComponentNameConflictUI_GetBool(m_pointer, key);
    }

    void SetBool(UnsafeNativeMethods.CRhinoComponentNameConflictUIGetBool key, bool value)
    {
      UnsafeNativeMethods.CRhinoComponentNameConflictUI_SetBool(m_pointer, key, value);
    }

    /// <summary>
    /// The getter reads the native default method, and the setter stores the chosen method through
    /// a separate native call.
    /// </summary>
    UnsafeNativeMethods.CRhinoComponentNameConflictUIResolutionMethod ResolutionMethod
    {
      get { return UnsafeNativeMethods.CRhinoComponentNameConflictUI_DefaultResolutionMethod(m_pointer); }
      set { UnsafeNativeMethods.CRhinoComponentNameConflictUI_SetResolutionMethod(m_pointer, value); }
    }
  }
}
