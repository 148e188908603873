using Eto.Forms;
using System.Security;

using Rhino.UI.Controls;
using Rhino.UI.Controls.DataSource;

namespace Rhino.UI.Controls.UIsWithController
{

  #region PanelWithRdkuiController
  /// <summary>
  /// Implements a custom Eto panel that contains a settable RdkuiController and from which descendants
  /// may be easily derived. Contains implementation of RdkCmnUiWithController pointer.
  /// </summary>
  class PanelWithUiController : Panel
  {
    /// <summary>
    /// Holds the native object whose controller is set through ViewModel and whose DataChanged
    /// event the hook methods use.
    /// </summary>
    private UiWithController ui_with_controller;
    private GenericController m_view_model;
    /// <summary>
    /// Tracks whether OnDataChanged is attached, so repeated hook or unhook calls neither add a
    /// handler twice nor remove one that was never added.
    /// </summary>
    private bool m_hook;
    #region Properties

    #endregion 

    #region Constructors
    /// <summary>
    /// Constructor
    /// </summary>
    public PanelWithUiController()
    {
      // Created once per panel and never replaced, so hooks always refer to the same object.
      ui_with_controller = new UiWithController();
    }
    #endregion

    /// <summary>
    /// Hooks up event handlers to listen to RdkCmnDataSource::DataChanged so the panel is made to redraw if anything in its controller
    /// contents change. Call from derived classes from within OnLoadComplete.
    /// </summary>
    public void HookOnDataChanged()
    {
      if (!m_hook)
      {
        ui_with_controller.DataChanged += OnDataChanged;
        m_hook = true;
      }
    }

    /// <summary>
    /// Removes the event handlers for RdkCmnDataSource::DataChanged. Call from derived classes from within OnUnLoad.
    /// </summary>
    public void UnHookOnDataChanged()
    {
      if (m_hook)
      {
        ui_with_controller.DataChanged -= OnDataChanged;
        m_hook = false;
      }
    }


    /// <summary>
    /// Override this to be informed whenever the contents of the RdkuiController changes so you may redraw the panel if necessary.
    /// If you do need to hook up this event, do so from within your OnLoadComplete method and remove the hook from within OnUnLoad.
    /// </summary>
    /// <param name="sender"> The sender</param>
    /// <param name="e"> The event args</param>
    protected virtual void OnDataChanged(object sender, DataSource.EventArgs e)
    {
    }

    #region Accessors 


    /// <summary>
    /// Setting this passes the controller's native pointer to the native object; the setter reads
    /// value.CppPointer, so it needs a non-null controller.
    /// </summary>
    public GenericController ViewModel
    {
      get { return m_view_model; }
      // The managed field is stored before the native call, so the getter returns the new value
      // even if that call fails.
      set { m_view_model = value;
        UnsafeNativeMethods.CRdkCmnUiWithController_SetController(ui_with_controller.CppPointer, value.CppPointer);
      }
    }

    #endregion
  }
  #endregion

  #region FormWithUiController
  /// <summary>
  /// Implements a custom Eto form that contains a settable RdkuiController and from which descendants
  /// may be easily derived. Contains implementation of RdkCmnUiWithController pointer.
  /// </summary>
  class FormWithUiController : Form
  {

    /// <summary>
    /// Holds the native object whose controller is set through ViewModel and whose DataChanged
    /// event the hook methods use.
    /// </summary>
    private UiWithController ui_with_controller;

    private GenericController m_view_model;
    /// <summary>
    /// Tracks whether OnDataChanged is attached, so repeated hook or unhook calls neither add a
    /// handler twice nor remove one that was never added.
    /// </summary>
    private bool m_hook;
    #region Properties

    #endregion

    #region Constructors
    /// <summary>
    /// Constructor
    /// </summary>
    public FormWithUiController()
    {
      ui_with_controller = new UiWithController();
    }
    #endregion

    /// <summary>
    /// Hooks up event handlers to listen to RdkCmnDataSource::DataChanged so the form is made to redraw if anything in its controller
    /// contents change. Call from derived classes from within OnLoadComplete.
    /// </summary>
    public void HookOnDataChanged()
    {
      if (!m_hook)
      {
        ui_with_controller.DataChanged += OnDataChanged;
        m_hook = true;
      }
    }

    /// <summary>
    /// Removes the event handlers for RdkCmnDataSource::DataChanged. Call from derived classes from within OnUnLoad.
    /// </summary>
    public void UnHookOnDataChanged()
    {
      if (m_hook)
      {
        ui_with_controller.DataChanged -= OnDataChanged;
        m_hook = false;
      }
    }


    /// <summary>
    /// Override this to be informed whenever the contents of the RdkuiController changes so you may redraw the form if necessary.
    /// If you do need to hook up this event, do so from within your OnLoadComplete method and remove the hook from within OnUnLoad.
    /// </summary>
    /// <param name="sender"> The sender</param>
    /// <param name="e"> The event args</param>
    protected virtual void OnDataChanged(object sender, DataSource.EventArgs e)
    {
    }

    #region Accessors 


    /// <summary>
    /// Setting this passes the controller's native pointer to the native object; the setter reads
    /// value.CppPointer, so it needs a non-null controller.
    /// </summary>
    public GenericController ViewModel
    {
      get { return m_view_model; }
      set
      {
        m_view_model = value;
        UnsafeNativeMethods.CRdkCmnUiWithController_SetController(ui_with_controller.CppPointer, value.CppPointer);
      }
    }


    #endregion
  }
  #endregion
}
