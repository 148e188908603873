// Stand-in for the CAD host's wrapper of a collapsible section made by its native core.
namespace Rhino.UI.Controls
{
  using System;
  /// <summary>
  /// Height, handle and flags are fixed and Move is empty here, unlike the host's.
  /// </summary>
  public class NativeCollapsibleSection : ICollapsibleSection
  {
    public NativeCollapsibleSection(Guid id, string englishCaption) { Id = id; EnglishCaption = englishCaption; }
    public int Height => 0;
    public bool Hidden => false;
    public Guid Id { get; }
    public bool InitiallyExpanded => true;
    public bool Collapsible => true;
    public System.Drawing.Color BackgroundColor { get; set; }
    public string SettingsTag => string.Empty;
    public string LocalCaption => EnglishCaption;
    public string EnglishCaption { get; }
    public void Move(System.Drawing.Rectangle pos, bool bRepaint, bool bRepaintBorder) { }
    public bool Shown { get; set; }
    public bool Enabled { get; set; } = true;
    public IntPtr WindowPtr => IntPtr.Zero;
    public IntPtr Parent { set { } }
    public bool Created => true;
  }
}
