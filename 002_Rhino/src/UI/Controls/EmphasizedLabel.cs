/*
 * A label that, when emphasized, takes the helper's emphasis color and also turns bold.
 */
using Eto.Drawing;

namespace Rhino.UI.Controls
{
  class EmphasizedLabel : Eto.Forms.Label
  {
    private readonly EmphasizedTextControlHelper m_helper;

    public EmphasizedLabel(Color? emphasizeColor = null)
    {
      m_helper = new EmphasizedTextControlHelper(this, emphasizeColor);
    }

    public bool Emphasize
    {
      get { return m_helper.Emphasize; }
      set
      {
        m_helper.Emphasize = value;
        // The font is rebuilt on every set, even when the value is unchanged, keeping its family
        // and size and changing only the style.
        base.Font = new Font(base.Font.FamilyName, base.Font.Size, (value) ? FontStyle.Bold : FontStyle.None);
      }
    }
  }
}
