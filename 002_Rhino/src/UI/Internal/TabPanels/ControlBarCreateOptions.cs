using System;
using System.Drawing;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// Contains control bar create options
  /// </summary>
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification = "we shouldn't be comparing these objects")]
  class ControlBarCreateOptions
  {
    /// <summary>
    /// The english-language version of the caption (might be same as localized caption)
    /// </summary>
    public string EnglishCaption { get; set; }

    string _localizedCaption;
    /// <summary>
    /// The localized version of the caption (might be the same as English caption)
    /// </summary>
    public string LocalizedCaption
    {
      // Falls back to the English caption until a localized caption is set; setting null restores
      // the fallback.
      get => _localizedCaption ?? EnglishCaption;
      set => _localizedCaption = value;
    }

    /// <summary>
    /// Guid.Empty means no ID has been assigned.
    /// </summary>
    public Guid Id { get; set; } = Guid.Empty;

    public uint DocumentRuntimeSerialNumber { get; set; }

    public uint RuntimeSerialNumber { get; set; }

    /// <summary>
    /// ID of the plugin that created this control bar
    /// </summary>
    public Guid PlugInId { get; set; } = Guid.Empty;

    public bool Sidebar { get; set; }

    public bool Visible { get; set; }

    /// <summary>
    /// Can be used to set initial floating toolbar position
    /// </summary>
    public Point FloatPoint { get; set; } = Point.Empty;

    /// <summary>
    /// Can be used to set initial floating toolbar size
    /// </summary>
    public Size FloatSize { get; set; } = Size.Empty;

    /// <summary>
    /// Can be used to set initial docking toolbar size
    /// </summary>
    public Size DockedSize { get; set; } = Size.Empty;

    /// <summary>
    /// Sets where the control bar will show up if shown with the command line
    /// </summary>
    public ControlBarDockLocation ControlLocation { get; set; } = ControlBarDockLocation.Right;

    /// <summary>
    /// Sets what dock style the control bar will use if shown with the -ToolbarShow command
    /// </summary>
    public ControlBarDockStyle ControlStyle { get; set; } = ControlBarDockStyle.Any;

    internal object Content { get; set; }

    internal RuiDockBarInfo PlacementInfo { get; set; }
  }
}
