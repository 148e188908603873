/*
 * Lays out a Key row and a Value row whose text boxes bind to FieldName and FieldValue on an
 * AddUserTextWindowViewModel data context, so the entered pair is read from the view model rather
 * than from the controls.
 */
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Forms;
using Rhino.UI.ViewModels;

namespace Rhino.UI.Controls
{
  class TextFieldAddUserTextPanel : PropertyLayout
  {
    public TextFieldAddUserTextPanel()
    {

      Spacing = new Eto.Drawing.Size(5, 5);

      var field_name = new TextBox();
      field_name.TextBinding.BindDataContext((AddUserTextWindowViewModel m) => m.FieldName);

      var field_value = new TextBox();
      field_value.TextBinding.BindDataContext((AddUserTextWindowViewModel m) => m.FieldValue);

      AddPropertyRow(Rhino.UI.Localization.LocalizeString("Key:", 437), field_name, HorizontalAlignment.Stretch, false);

      AddPropertyRow(Rhino.UI.Localization.LocalizeString("Value:", 438), field_value, HorizontalAlignment.Stretch, false);
    }
  }

}
