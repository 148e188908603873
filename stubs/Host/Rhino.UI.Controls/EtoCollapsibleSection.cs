// Stand-in for the CAD host's Eto collapsible section base.
namespace Rhino.UI.Controls
{
  using System;
  public abstract class EtoCollapsibleSection : Eto.Forms.Panel, ICollapsibleSection
  {
    public abstract LocalizeStringPair Caption { get; }
    public abstract int SectionHeight { get; }
    public virtual bool Hidden => false;
    public virtual bool InitiallyExpanded => true;
    public virtual bool Collapsible => true;
    public virtual string SettingsTag => GetType().GUID.ToString();
    public Guid Id => GetType().GUID;
    public IntPtr CppPointer => IntPtr.Zero;
    int ICollapsibleSection.Height => SectionHeight;
    System.Drawing.Color ICollapsibleSection.BackgroundColor
    {
      get => System.Drawing.Color.FromArgb(BackgroundColor.ToArgb());
      set => BackgroundColor = Eto.Drawing.Color.FromArgb(value.ToArgb());
    }
    string IWindow.LocalCaption => Caption?.Local;
    string IWindow.EnglishCaption => Caption?.English;
    void IWindow.Move(System.Drawing.Rectangle pos, bool bRepaint, bool bRepaintBorder) { }
    bool IWindow.Shown { get => Visible; set => Visible = value; }
    IntPtr IWindow.WindowPtr => IntPtr.Zero;
    IntPtr IWindow.Parent { set { } }
    bool IWindow.Created => true;
  }
}
