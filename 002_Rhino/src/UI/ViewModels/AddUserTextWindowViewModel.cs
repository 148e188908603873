/*
 * Holds two strings, a field name and a field value, both starting empty and written through the
 * base SetProperty with their property names.
 */
namespace Rhino.UI.ViewModels
{
  class AddUserTextWindowViewModel : ViewModel
  {
    private string m_field_name = string.Empty;
    public string FieldName
    {
      get { return m_field_name; }
      set { SetProperty(value, ref m_field_name, nameof(FieldName)); }
    }

    private string m_field_value = string.Empty;
    public string FieldValue
    {
      get { return m_field_value; }
      set { SetProperty(value, ref m_field_value, nameof(FieldValue)); }
    }
  }
}
