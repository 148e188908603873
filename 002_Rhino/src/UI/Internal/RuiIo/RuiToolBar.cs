/*
 * A toolbar whose buttons are RuiToolBarItem children keyed by Guid. It holds a bitmap id, a side
 * bar id, an icon and a display style. The toolbar can be cloned fully into another file or cloned
 * header-only with no buttons. PostParse empties the special RuiDefaultRui.MRUId toolbar when it
 * comes from a startup file.
 */
using System;

namespace Rhino.UI.Internal.RuiIo
{
  internal sealed class RuiToolBar : RuiObjectWithCollection<RuiToolBarItem>
  {
    public static class Key
    {
      public const string Item = "tool_bar_item";
    }

    public Guid BitmapId { get; set; } = Guid.Empty;

    public Guid SideBarId { get; set; } = Guid.Empty;

    internal RuiToolBar(RuiFile file) => File = file;
    /// <summary>
    /// Throws on Guid.Empty, so every toolbar built this way has a usable dictionary key.
    /// </summary>
    internal RuiToolBar(RuiFile file, Guid id) : this(file)
    {
      if (id == Guid.Empty)
        throw new Exception("id Must no be Guid.Empty");
      Id = id;
    }

    /// <summary>
    /// Keeps the same Id and child keys. Each child is rebuilt as a new RuiToolBarItem owned by the
    /// clone and passed Guid.Empty.
    /// </summary>
    internal RuiToolBar Clone(RuiFile file)
    {
      var toolBar = new RuiToolBar(file, Id);
      CloneSimpleObject(toolBar);

      toolBar.BitmapId = BitmapId;
      toolBar.SideBarId = SideBarId;
      toolBar.Icon = Icon;
      toolBar.ItemDisplayStyle = ItemDisplayStyle;
      foreach (var item in Collection)
        toolBar.Collection.Add(item.Key, new RuiToolBarItem(toolBar, item.Value, Guid.Empty));
      return toolBar;
    }

    /// <summary>
    /// Builds only the header fields and adds no buttons. A null text leaves the new text empty.
    /// </summary>
    internal static RuiToolBar CloneHead(Guid id, RuiFile destinationFile, RuiText text, Guid bitmapId, string icon, ItemDisplayStyle itemDisplayStyle)
    {
      var f = new RuiToolBar(destinationFile, id);
      f.BitmapId = bitmapId;
      f.Icon = icon;
      f.ItemDisplayStyle = itemDisplayStyle;
      if(text != null)
        f.Text.CopyFrom(text);
      return f;
    }

    /// <summary>
    /// Must run after parsing. It drops the stored buttons of the RuiDefaultRui.MRUId toolbar when
    /// the file's source is Startup.
    /// </summary>
    public void PostParse()
    {
      if (File.FileSource == RuiFileSource.Startup && Id == RuiDefaultRui.MRUId)
        Collection.Clear();
    }

    protected override string ChildElementName => Key.Item;
    protected override RuiToolBarItem NewChildItem() => new RuiToolBarItem(this);
    public RuiFile File { get; }
    public string Icon { get; set; }
    public ItemDisplayStyle ItemDisplayStyle { get; set; }
  }
}
