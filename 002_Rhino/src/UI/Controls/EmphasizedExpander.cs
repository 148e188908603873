/*
 * An expander whose header is a plain label made from the given text. Emphasize recolors only that
 * header label, through EmphasizedTextControlHelper, and leaves the expander's content as it is.
 */
using Eto.Drawing;

namespace Rhino.UI.Controls
{
  class EmphasizedExpander : Eto.Forms.Expander
  {
    private readonly EmphasizedTextControlHelper m_helper;

    public EmphasizedExpander(string headerText, Color? emphasizeColor = null)
    {
      var header = new Eto.Forms.Label { Text = headerText };
      Header = header;
      m_helper = new EmphasizedTextControlHelper(header, emphasizeColor);
    }

    public bool Emphasize
    {
      get { return m_helper.Emphasize; }
      set { m_helper.Emphasize = value; }
    }
  }
}
