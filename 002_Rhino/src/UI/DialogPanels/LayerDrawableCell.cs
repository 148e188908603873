/*
 * Picks the colors a layer cell draws with. On macOS it uses the system's control text, disabled
 * text and background colors; elsewhere it reads Rhino's appearance paint colors and converts them
 * with ToEto.
 */
using Eto.Forms;
using Eto.Drawing;
using Rhino.ApplicationSettings;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Runtime;

namespace Rhino.UI.DialogPanels
{
  class LayerDrawableCell : DrawableCell
  {
    public Color TextColor(bool enabled)
    {
      if (HostUtils.RunningOnOSX)
        return enabled ? SystemColors.ControlText : SystemColors.DisabledText;
      return AppearanceSettings.GetPaintColor(enabled ? PaintColor.TextEnabled : PaintColor.TextDisabled).ToEto();
    }
    /// <summary>
    /// A selected shape is outlined in the background or selection-preview color, and an unselected
    /// one in the text color.
    /// </summary>
    public Color ShapeOutlineColor(bool selected)
    {
      if (HostUtils.RunningOnOSX)
        return selected ? SystemColors.ControlBackground : SystemColors.ControlText;
      return AppearanceSettings.GetPaintColor(selected ? PaintColor.FrameSelectionBoxPreview : PaintColor.TextEnabled).ToEto();
    }
  }
}
