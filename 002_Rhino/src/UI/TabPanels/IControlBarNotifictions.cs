using System;

namespace Rhino.UI.TabPanels
{
  /// <summary>
  /// Callbacks a control bar receives about its docking state. CalcControlBarMinSizes must assign
  /// all four out values before returning.
  /// </summary>
  interface IControlBarNotifictions
  {
    /// <summary>
    /// Docking Location has changed.
    /// </summary>
    /// <param name="location"></param>
    void LocationChanged(ControlBarDockLocation location);

    /// <summary>
    /// IsFloating has changed.
    /// </summary>
    /// <param name="isFloating"></param>
    void FloatingStateChanged(bool isFloating);

    /// <summary>
    /// Caculate Min Sizes. Called when floating state has changed, or when item was inserted or removed.
    /// </summary>
    /// <param name="floatingSize"></param>
    /// <param name="dockedVertSize"></param>
    /// <param name="dockedHorizontalSize"></param>
    /// <param name="tabHeight"></param>
    void CalcControlBarMinSizes(out System.Drawing.Size floatingSize, out System.Drawing.Size dockedVertSize, out System.Drawing.Size dockedHorizontalSize, out Int32 tabHeight);
  }
}
