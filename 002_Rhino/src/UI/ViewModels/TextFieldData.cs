/*
 * Describes a text field type with its localized name and description; EnglishName is the enum
 * member's name, and ToString returns the localized name.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.ObjectProperties;

namespace Rhino.UI.ViewModels
{
  class TextFieldData
  {
    public TextFieldData(TextFieldType style, string localName, string description)
    {
      Style = style;
      LocalName = localName;
      Description = description;
    }
    public TextFieldType Style { get; }
    public string EnglishName => Style.ToString();
    public string LocalName { get; }
    public string Description { get; }
    public override string ToString() => LocalName;
  }
}
