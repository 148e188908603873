/*
 * Holds a name and a value string, both set at construction and writable afterwards.
 */
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.ViewModels
{
  class NameValuePair
  {
    public NameValuePair(string name, string value)
    {
      Name = name;
      Value = value;
    }
    public string Name { get; set; }
    public string Value { get; set; }
  }
}
