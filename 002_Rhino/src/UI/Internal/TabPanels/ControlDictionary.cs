using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// A dictionary of runtime serial numbers for documents to Eto.Widget instances.
  /// </summary>
  /// <typeparam name="T">A type that inherits from Eto Widget that also inherits from IDisposable.</typeparam>
  class ControlDictionary<T> where T : Eto.Forms.Control, IDisposable
  {
    /// <summary>
    /// The per-document dictionaries exist only on macOS; elsewhere they are null and the single
    /// _control and _popUpControl fields are used.
    /// </summary>
    protected ConcurrentDictionary<uint, T> Controls { get; } = Rhino.Runtime.HostUtils.RunningOnOSX ? new ConcurrentDictionary<uint, T>() : null;

    protected ConcurrentDictionary<uint, T> PopUpControls { get; } = Rhino.Runtime.HostUtils.RunningOnOSX ? new ConcurrentDictionary<uint, T>() : null;

    /// <summary>
    /// Function to create a new instance of T.
    /// This allow us to have an single function called new for the dictionary.
    /// </summary>
    protected Func<uint, T> _newTfunc;
    /// <summary>
    /// Holds the control instance for this main window.
    /// </summary>
    protected T _control;
    /// <summary>
    /// Holds the popup control instance for this main window.
    /// </summary>
    protected T _popUpControl;


    /// <summary>
    /// Constructor
    /// </summary>
    public ControlDictionary(Func<uint, T> newTfunc)
    {
      _newTfunc = newTfunc;
    }

    /// <summary>
    /// Disposes of the dictionary, assuming the controls have not been disposed yet.
    /// </summary>
    public void Dispose()
    {
      // Disposes only what is not already disposed, then clears the references so the next Control
      // call creates new instances.
      if (_control is object && !_control.IsDisposed) _control.Dispose();
      _control = default(T);

      if (Controls is not null)
      {
        foreach(var control in Controls)
          if (!control.Value.IsDisposed)
            control.Value.Dispose();
        Controls.Clear();
      }

      if (_popUpControl is object && !_popUpControl.IsDisposed) _popUpControl.Dispose();
      _popUpControl = default(T);

      if(PopUpControls is not null)
      {
        foreach (var popUpControl in PopUpControls)
          if (!popUpControl.Value.IsDisposed)
            popUpControl.Value.Dispose();
        PopUpControls.Clear();
      }
    }

    /// <summary>
    /// Checks if the dictionary already has a control, and if so it returns that object, otherwise this returns null.
    /// </summary>
    public T HasControl(uint documentRuntimeSerialNumber)
    {
      // Without dictionaries the shared control is returned whatever serial number is passed, and
      // may be null.
      if (Controls is null)
        return _control;
      // First check if the concurrent dictionary has an active control for
      // this runtime serial number.
      T control;
      Controls.TryGetValue(documentRuntimeSerialNumber, out control);
      return control;
    }

    /// <summary>
    /// Gets or sets the control for the specified runtime serial number with respect to the poppedUp value.
    /// </summary>
    public T Control(uint documentRuntimeSerialNumber, bool poppedUp)
    {
      // Popped-up and docked controls are kept apart, so one document can hold one of each.
      var dictionary = poppedUp ? PopUpControls : Controls;
      if (dictionary is null)
      {
        if (poppedUp)
        {
          // Created lazily on the first request and shared after that.
          return _popUpControl ?? (_popUpControl = _newTfunc.Invoke(documentRuntimeSerialNumber));
        }
        return _control ?? (_control = _newTfunc.Invoke(documentRuntimeSerialNumber));
      }

      // First try to check if the concurrent dictionary has an active control for
      // this runtime serial number.
      dictionary.TryGetValue(documentRuntimeSerialNumber, out T control);
      if (control is null)
      {
        // The check and the store are separate steps, so two callers racing on one serial number
        // could each create a control, and only the last one stored is kept.
        dictionary[documentRuntimeSerialNumber] = control = _newTfunc.Invoke(documentRuntimeSerialNumber);
      }
      
      return control;
    }

    /// <summary>
    /// Called when the docksite for the specified runtime serial number is disposed. This will force the
    /// dictionaries to properly dispose of its control instances if they can.
    /// </summary>
    /// <param name="documentRuntimeSerialNumber">The runtime serial number for the docksite that was disposed.</param>
    public void OnMacDockSiteDealloc(uint documentRuntimeSerialNumber)
    {
      if (Controls is not null)
      {
        // The control is removed and disposed only if this dictionary held it.
        if (Controls.TryRemove(documentRuntimeSerialNumber, out T control) && !control.IsDisposed)
          control.Dispose();
      }

      if (PopUpControls is not null)
      {
        if (PopUpControls.TryRemove(documentRuntimeSerialNumber, out T popUpControl) && !popUpControl.IsDisposed)
          popUpControl.Dispose();
      }
    }

    /// <summary>
    /// Detaches the specified control from the dictionary if it has it.
    /// </summary>
    public void Detach(Eto.Forms.Control control)
    {
      if (control is not null)
      {
        // Only stops tracking the control; it is not disposed, so the caller keeps ownership.
        if (control == _control)
          _control = default(T);
        if (control == _popUpControl)
          _popUpControl = default(T);

        if (Controls is not null)
        {
          KeyValuePair<uint, T> kvp = Controls.FirstOrDefault(item => item.Value == control);
          // Default(KeyValuePair) has a null Value, which means no entry matched.
          if (kvp.Value is not null)
          {
            Controls.TryRemove(kvp.Key, out _);
          }
        }

        if (PopUpControls is not null)
        {
          KeyValuePair<uint, T> kvp = PopUpControls.FirstOrDefault(item => item.Value == control);
          if (kvp.Value is not null)
          {
            PopUpControls.TryRemove(kvp.Key, out _);
          }
        }
      }
    }

    #region Public Properties

    /// <summary>
    /// Gets the single control instance held for the main window outside of the dictionaries.
    /// </summary>
    public T WinControl => _control;
    #endregion


  }
}
