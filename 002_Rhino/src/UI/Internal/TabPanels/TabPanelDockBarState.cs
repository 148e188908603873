using System;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels
{
  #region (class).

  /// <summary>
  /// Represents serializable state information for a dock-bar.
  /// Note: rather than contain/track this directly; a dock-bar instance contains a pointer to an instance of this.
  /// Placement: the window, and position in each.
  /// </summary>
  internal class TabPanelDockBarState : IDisposable
  {
    #region (public).

    /// <summary>
    /// The dock-bar.
    /// </summary>
    public TabPanelDockBar DockBar { get; }

    /// <summary>
    /// The mac window ID. Could be retrieved from the panel.
    /// Note: this can return 0 on Mac; while on Windows the zero is not possible.
    /// </summary>
    public uint MacWindowRuntimeSerialNumber { get; }

    /// <summary>
    /// The ID of the document containing the window.
    /// </summary>
    public uint DocumentRuntimeSerialNumber
    {
      get
      {
        // Falls back to the active document when the window has no mapped document, and to 0 when
        // there is no active document either.
        if (MRDocumentModelWindowControllerMap.TryGetDocumentRuntimeSerialNumber(MacWindowRuntimeSerialNumber, out var id))
          return id;
        else return (Rhino.RhinoDoc.ActiveDoc?.RuntimeSerialNumber ?? 0);
      }
    }

    /// <summary>
    /// The control, if it is a custom unmanaged control.
    /// Note: contrast with Content.
    /// </summary>
    public Eto.Forms.Control UnmanagedContent => (SafeControl as Controls.UnmanagedDockBarControl)?.Control;

    /// <summary>
    /// The current cached control, if there is one, else NULL.
    /// Note: NOT for re-creation.
    /// </summary>
    public Eto.Forms.Control HasContent => SafeControl;

    /// <summary>
    /// The current or new (and cached) control.
    /// </summary>
    public Eto.Forms.Control Content
    {
      get
      {
        // A disposed cached control is treated as absent, so the next read rebuilds it instead of
        // handing out a dead control.
        if (_control is null || _control.IsDisposed)
        {
          _control = null;

          // Sources are tried in a fixed order: managed dock-bar, macOS placeholder, unmanaged
          // control, shared collection. Each later step runs only while nothing has been created,
          // so the first match wins.
          if (DockBar.IsDotNetDockBar)
            _control = new Controls.ManagedDockBarControl(DockBar, this);

          // Special case on macOS: placeholder content when there is no other source of a control.
          if ((_control is null) && (RunningOnOSX) && ((UnmanagedPointer == IntPtr.Zero)) && (DockBar.Collection is null))
          {
            _control = new Eto.Forms.Panel
            {
              Padding = 0,
              Content = new Eto.Forms.TableLayout
              {
                Padding = 0,
                Rows = {
                  null,
                  new Eto.Forms.TableRow(null, new Rhino.UI.Controls.StaticAlignedLabel() { Text = "Dock-bar control goes here" }, null),
                  new Eto.Forms.TableRow(null, new Rhino.UI.Controls.StaticAlignedLabel() { Text = DockBar.Text ?? "" }, null),
                  new Eto.Forms.TableRow(null, new Rhino.UI.Controls.StaticAlignedLabel() { Text = $"{DockBar.Id}" }, null),
                  null }
              }
            };
          }

          if ((_control is null) && (UnmanagedPointer != IntPtr.Zero))
            _control = new Controls.UnmanagedDockBarControl(DockBar, this);

          // The collection's control is looked up per document, so which control comes back
          // depends on DocumentRuntimeSerialNumber at the moment of creation.
          if ((_control is null) && (DockBar.Collection is not null))
            _control = DockBar.Collection.State(DocumentRuntimeSerialNumber).Control;
        }

        return _control;
      }
    }

    /// <summary>
    /// Retrieves cached value and returns null if it has been disposed.
    /// Note: thus application code should use content instead.
    /// </summary>
    private Eto.Forms.Control SafeControl
    {
      get
      {
        // Clearing the field here lets HasContent and UnmanagedContent report null for a disposed
        // control without creating a replacement.
        if ((_control is not null) && _control.IsDisposed)
          _control = null;
        return _control;
      }
    }

    /// <summary>
    /// True if this is owned by the Eto app, False if it must use the unmanaged callback.
    /// </summary>
    public bool IsUnmanaged => (UnmanagedPointer != IntPtr.Zero);

    /// <summary>
    /// Some dock-bars (specifically, dialog bars) have a floating-window capability.
    /// This represents the instance of that capability for (host support of) this dock-bar.
    /// Note: if none has been shown, this is null.
    /// </summary>
    public Controls.TabPanelDockBarFloatingForm HasFloatingForm => _floatingForm;

    /// <summary>
    /// Get a suitable floating form, creating it when there is none yet.
    /// </summary>
    public Controls.TabPanelDockBarFloatingForm FloatingForm
    {
      get
      {
        // Created lazily on first access and then reused until RemoveFloatingForm clears it.
        if (_floatingForm is null)
          _floatingForm = new Controls.TabPanelDockBarFloatingForm( DockBar, this );

        return _floatingForm;
      }
    }

    /// <summary>
    /// Synopsis: remove/detatch/delete the floating form.
    /// Consequences: 
    /// + the form will no longer be returned.
    /// + the dockbar can now be associated to another floating form, if the user chooses.
    /// Developer notes:
    /// + This occurs when a dockbar is hidden.
    /// + Deleting the document.
    /// + Recreating the panel; perhaps in another frame in response to a document being removed.
    /// </summary>
    internal void RemoveFloatingForm()
    {
      // AllowClose is set before Dispose so that disposal is not blocked by the form's close
      // handling; without it the floating form could stay open.
      if (_floatingForm is not null)
        _floatingForm.AllowClose = true;
      _floatingForm?.Dispose();
      // Clearing the field lets FloatingForm create a fresh form on the next access, so the
      // dock-bar can be attached to another floating window.
      _floatingForm = null;
    }

    /// <summary>
    /// Set and retrieval of state string from the sheet.
    /// </summary>
    internal TabPanelDockBarPlacement Placement { get; } = new( );

    /// <summary>
    /// Retreives or sets the pointer to unmanaged memory that the unmanaged code will map to a unique C++ object.
    /// Note: you need this when calling DockBarCreateContentFn and DockBarDocumentChangeNotifyFn.
    /// </summary>
    public IntPtr UnmanagedPointer { get; internal set; } = IntPtr.Zero;

    /// <summary>
    /// Copies the instance data of another instance of the same, into this.
    /// Note: the intended use-case is to simplify dock-bar construction: just create a single instance, and then copy that for other hosts.
    /// </summary>
    /// <param name="macWindowRuntimeSerialNumber">The target host.</param>
    /// <returns>A new instance of this class..</returns>
    public TabPanelDockBarState Duplicate( uint macWindowRuntimeSerialNumber )
    {
      // Only placement is copied; the control, floating form and unmanaged pointer stay unset on
      // the copy, so its content is created separately for the new host.
      var that = new TabPanelDockBarState( DockBar, macWindowRuntimeSerialNumber );
      that.Placement.CopyFrom( Placement );

      return that;
    }
    #endregion

    #region (coding support).

    /// <summary>
    /// Creates the new instance.
    /// </summary>
    /// <param name="dockBar">The dock-bar this provides the state instance for.</param>
    /// <param name="macWindowRuntimeSerialNumber">The host.</param>
    public TabPanelDockBarState( TabPanelDockBar dockBar, uint macWindowRuntimeSerialNumber )
    {
      DockBar = dockBar;
      MacWindowRuntimeSerialNumber = macWindowRuntimeSerialNumber;
    }

    /// <summary>
    /// Disposes of any owned resources.
    /// </summary>
    public void Dispose()
    {
      // The control is detached and disposed before the floating form is removed. The field is
      // cleared afterwards so a second Dispose call does nothing.
      if (_control is not null)
        DisposeOfControl(_control);
      _control = null;

      if (_floatingForm is not null)
        RemoveFloatingForm();
    }

    /// <summary>
    /// Clears parent-child relationship prior to disposal.
    /// This is required for some of the dockbar controls, which are exceptions to the don't-self-dispose rule.
    /// </summary>
    /// <param name="control">The content-control inside a container to clear.</param>
    private void DisposeOfControl(Eto.Forms.Control control)
    {
      // Null or already-disposed controls are skipped, which makes repeated disposal harmless.
      if ((control is not null) && !(control.IsDisposed))
      {
        // The control is cleared from its parent container first, so the container no longer
        // refers to a disposed child.
        if (control.Parent is Eto.Forms.Panel p)
          p.Content = null;
        else if (control.Parent is Eto.Forms.Window w)
          w.Content = null;
        control.Dispose();
      }
    }

    /// <summary>
    /// Value will never change during program execution.
    /// </summary>
    private static bool RunningOnOSX { get; } = Rhino.Runtime.HostUtils.RunningOnOSX;

    /// <summary>
    /// This is the control given to all containers holding this dock-bar.
    /// </summary>
    private Eto.Forms.Control _control = null;

    /// <summary>
    /// May not exist; if it does exist, it will represent any/all floating UX for supporting this dock-bar.
    /// </summary>
    private Controls.TabPanelDockBarFloatingForm _floatingForm = null;

    #endregion
  }

  #endregion
}
