/*
 * A check box whose text takes an emphasis color while Emphasize is true, with the recoloring done
 * by EmphasizedTextControlHelper.
 */
using Eto.Drawing;

namespace Rhino.UI.Controls
{
  class EmphasizedCheckBox : Eto.Forms.CheckBox
  {
    private readonly EmphasizedTextControlHelper m_helper;

    public EmphasizedCheckBox(Color? emphasizeColor = null)
    {
      m_helper = new EmphasizedTextControlHelper(this, emphasizeColor);
    }

    public bool Emphasize
    {
      get { return m_helper.Emphasize; }
      set { m_helper.Emphasize = value; }
    }
  }
}
