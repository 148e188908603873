namespace Rhino.UI.Controls
{
  // Disable nullable warnings for etoforms
#nullable disable

  /// <summary>
  /// Only for internal use. Can be removed in future versions.
  /// </summary>
  class CentermarkDimensionPanel : DimensionPanel
  {
    /// <summary>
    /// Fixed configuration: a multi-dimension, non-editable panel with a slider and no brep or
    /// range controls; only where it sits varies.
    /// </summary>
    public CentermarkDimensionPanel(bool inPanel)
      : base(addLinearUnitsAndTolerance: false, addCentermark: true, addDimensionLines: false, addArrows: false, addForceArrowText: false, inPanel: inPanel, addText: false)
    { }
  }
}
