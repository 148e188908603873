namespace Rhino.UI.Controls
{
  /// <summary>
  /// Defines color modes which are available to color panel control
  /// the variables are set so that Hsl & Cmyk are index referenced values.
  /// </summary>
  enum RhinoColorPanelWheelMode
  {
    /// <summary>
    /// Implicit values 0, 1, 2; reordering members changes each mode's index.
    /// </summary>
    Hsv, Hsl, Cmyk
  }
}
