/*
 * Wraps a document section style for list display, keeping its name, copied once at construction,
 * alongside the style object.
 */
using Eto.Forms;
using Rhino.DocObjects;

namespace Rhino.UI.DialogPanels
{
  internal class SectionStyleGridItem : ViewModel
  {
    public string Name { get; set; }
    public SectionStyle SectionStyle { get; set; }
    public SectionStyleGridItem(SectionStyle sectionStyle)
    {
      Name = sectionStyle.Name;
      SectionStyle = sectionStyle;
    }
  }
}
