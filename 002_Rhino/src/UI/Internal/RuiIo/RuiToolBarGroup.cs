/*
 * A toolbar group made of RuiToolBarGroupItem children keyed by Guid. It holds the active toolbar
 * id, a floating position, dock bar data and tab display flags. It belongs to one RuiFile.
 */
using System.Drawing;
using System;

namespace Rhino.UI.Internal.RuiIo
{
  internal class RuiToolBarGroup : RuiObjectWithCollection<RuiToolBarGroupItem>
  {
    public static class Key
    {
      public const string Item = "tool_bar_group_item";
      public const string DocBarInfo = "dock_bar_info";
    }

    public Guid BitmapId { get; set; }

    public bool HideSingleTab { get; set; }
    public bool SingleFile { get; set; }
    /// <summary>
    /// Guid.Empty means no active toolbar is recorded. GetGroup sends it to the host as the
    /// all-zero Guid text.
    /// </summary>
    public Guid ActiveToolBarId { get; set; } = Guid.Empty;
    public Point PointFloating { get; set; } = Point.Empty;
    public Guid DockBarId { get; set; } = Guid.Empty;
    public RuiDockBarInfo DockBarInfo { get; set; }
    internal RuiToolBarGroup(RuiFile file) => File = file;
    internal RuiToolBarGroup(RuiFile file, Guid id) : this(file) => Id = id;
    protected override string ChildElementName => RuiToolBarGroup.Key.Item;
    protected override RuiToolBarGroupItem NewChildItem() => new RuiToolBarGroupItem(this);
    public RuiFile File { get; }
  }
}
