/*
 * Image button with a ToolTipControl built from fixed left and right tooltip texts.
 */
using Eto.Drawing;
using Rhino.Resources;

#pragma warning disable CA1416

namespace Rhino.UI.Controls
{
  public class ImageToolTipButton : ImageButton
  {
    private readonly ToolTipControl m_tooltip;
    public ImageToolTipButton(string leftToolTip, string rightToolTip = null)
    {
      m_tooltip = new ToolTipControl(this , () => leftToolTip, () => rightToolTip);
    }

    /// <summary>
    /// Passes a null tooltip to the base constructor, so the standard ToolTip stays unset and only
    /// the ToolTipControl shows text.
    /// </summary>
    public ImageToolTipButton(string normalImageResourceId, string disabledImageResourceId, string leftToolTip, string rightToolTip = null) : base(normalImageResourceId, disabledImageResourceId, null)
    {
      m_tooltip = new ToolTipControl(this, () => leftToolTip, () => rightToolTip);
    }
  }
}
