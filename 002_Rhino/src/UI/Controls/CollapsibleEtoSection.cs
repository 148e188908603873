using System;
using System.Linq;
using Eto.Forms;
using Eto.Drawing;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Base for a collapsible panel section built on Eto; the explicit interface members map the
  /// public virtual or abstract properties onto ICollapsibleSection and IWindow so the host sees
  /// one consistent set.
  /// </summary>
  public abstract class CollapsibleEtoSection : Panel, ICollapsibleSection
  {
    #region ICollapsibleSection Members
    public abstract int SectionHeight { get; }
    int ICollapsibleSection.Height { get { return SectionHeight; } }

    /// <summary>
    /// When this property returns True , the section is hidden.Otherwise it's shown.
    /// </summary>
    public virtual bool Hidden { get { return false; } }
    bool ICollapsibleSection.Hidden { get { return Hidden; } }

    public abstract String LocalCaption { get; }
    String IWindow.LocalCaption { get { return LocalCaption; } }

    /// <summary>
    /// The id comes from the concrete subclass's type GUID, so each section class has one stable id
    /// no matter how many instances exist.
    /// </summary>
    Guid ICollapsibleSection.Id { get { return this.GetType().GUID; } }

    public abstract String EnglishCaption { get; }

    string IWindow.EnglishCaption { get { return EnglishCaption; } }

    public virtual bool InitiallyExpanded { get { return true; } }
    bool ICollapsibleSection.InitiallyExpanded { get { return InitiallyExpanded; } }

    public virtual bool Collapsible { get { return true; } }
    bool ICollapsibleSection.Collapsible { get { return Collapsible; } }

    /// <summary>
    /// Defaults to the same type GUID as the id, so all instances of one section class share their
    /// stored settings unless a subclass overrides this.
    /// </summary>
    public virtual String SettingsTag { get { return this.GetType().GUID.ToString(); } }

    System.Drawing.Color ICollapsibleSection.BackgroundColor
    {
      get
      {
        Eto.Drawing.Color etocolor = base.BackgroundColor;
        return System.Drawing.Color.FromArgb(etocolor.ToArgb());
      }
      set
      {
        // Alpha is forced to 1, so any transparency in the incoming color is dropped and the
        // section is always painted opaque.
        Eto.Drawing.Color color = new Eto.Drawing.Color(value.R / 255f, value.G / 255f, value.B / 255f, 1);
        base.BackgroundColor = color;
      }
    }
    #endregion

    #region IWindow Members
    /// <summary>
    /// Position and size come from the Eto layout, so host move requests are ignored.
    /// </summary>
    void IWindow.Move(System.Drawing.Rectangle pos, bool bRepaint, bool bRepaintBorder)
    {
      //NOP
    }

    bool IWindow.Shown
    {
      get
      {
        return Visible;
      }
      set
      {
        Visible = value;
      }
    }

    bool IWindow.Enabled
    {
      get
      {
        return Enabled;
      }
      set
      {
        base.Enabled = value;
      }
    }

    IntPtr IWindow.WindowPtr
    {
      get
      {
        // An Eto section has no native window handle of its own; the host gets IntPtr.Zero.
        return IntPtr.Zero;
      }
    }

    IntPtr IWindow.Parent
    {
      set 
      {
      }
    }

    bool IWindow.Created
    {
      get { return true; }
    }
    #endregion

    #region ICollapsibleSection implementation
    /// <summary>
    /// FOR RHINO USE ONLY
    /// </summary>
    public CollapsibleEtoSection()
    {
      // All host communication goes through this object; events and CppPointer below forward to
      // it, so it must exist before any subscription.
      m_impl = new CollapsibleSectionImpl(this);
    }

    protected override void Dispose(bool disposing)
    {
      // The flag makes repeated Dispose calls do nothing after the first.
      if (!disposed)
      {
        disposed = true;
        // explicit cleanup from Dispose, can also call finalizers on other managed objects if disposing==true
        // else called from finalizer, only clean up unmanaged code as other managed
        // objects might be finalised or disposed
        if (disposing)
        {
          if (m_impl != null)
            m_impl.Dispose();
        }
        base.Dispose(disposing);
        
      }
    }

    private bool disposed;

    CollapsibleSectionImpl m_impl;
    /// <summary>
    /// Replaces this objects m_impl callback with "callback". 
    /// </summary>
    public void ReplaceCallback(ICollapsibleSection callback)
    {
      // Forwards to m_impl, so the given section receives the host callbacks in place of this one.
      m_impl.ReplaceClient(callback);
    }

    /// <summary>
    /// FOR RHINO USE ONLY
    /// Internal Rhino use only: occurs when user changes the control
    /// </summary>
    public event EventHandler<Rhino.UI.Controls.DataSource.EventArgs> DataChanged
    {
      add { m_impl.DataChanged += value; }
      remove { m_impl.DataChanged -= value; }
    }

    public IRdkViewModel ViewModel { get { return m_impl.ViewModel; } }

    /// <summary>
    /// FOR RHINO USE ONLY
    /// Internal Rhino use only: occurs just before a page is displayed to the user
    /// </summary>
    public event EventHandler ViewModelActivated
    {
      add { m_impl.ViewModelActivated += value; }
      remove { m_impl.ViewModelActivated -= value; }
    }

    /// <summary>
    /// FOR RHINO USE ONLY
    /// Provides access to the C++ implementation of this object.
    /// Part of the IHasCppImplementation interface.
    /// </summary>
    public IntPtr CppPointer
    {
      get { return m_impl.CppPointer; }
    }
    #endregion
  }
}
