/*
 * Image button that builds a ToolTipControl from itself and two fixed tooltip strings in either
 * constructor.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;

namespace Rhino.UI.DialogPanels
{
  internal class LayerImageButton : ImageButton
  {
    private readonly ToolTipControl m_tooltip;

    public LayerImageButton(string leftToolTip, string rightToolTip)
    {
      m_tooltip = new ToolTipControl(this, () => leftToolTip, () => rightToolTip);
    }

    /// <summary>
    /// Forwards both image resource ids to the base, then sets up the tooltip like the other
    /// constructor.
    /// </summary>
    public LayerImageButton(string normalImageResourceId, string disabledImageResourceId, string leftToolTip, string rightToolTip) :base(normalImageResourceId, disabledImageResourceId)
    {
      m_tooltip = new ToolTipControl(this, () => leftToolTip, () => rightToolTip);
    }
  }
}
