/*
 * Stores, per document runtime serial number, the control shown for that document together with an
 * optional data object, in a concurrent dictionary. Items add entries after building content and
 * look up controls or data by serial number or document. They call OnCloseDocuement so
 * per-document panels drop and dispose the closed document's control. Serial numbers below 1,
 * including the 0 used for a null document, are never stored and always look up as null.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using Eto.Forms;
using Rhino.Runtime;

namespace Rhino.UI.TabPanels
{
  class TabPanelCollectionItemControlList : IDisposable
  {
    internal ConcurrentDictionary<uint, Tuple<Control, object>> Controls { get; } = new ConcurrentDictionary<uint, Tuple<Control, object>>();

    public TabPanelCollectionItemControlList(ITabPanelCollectionItem controller)
    {
      Controller = controller;
    }
    public void Dispose()
    {
      foreach (var item in Controls)
      {
        // The data object of each entry is disposed here: as a control if it is one and not yet
        // disposed, otherwise through IDisposable.
        if (item.Value.Item2 is Control control)
        {
          if (!control.IsDisposed)
            control.Dispose();
        }
        else
        {
          if(item.Value.Item2 is IDisposable disposable)
            disposable.Dispose();
        }
      }
      Controls.Clear();
    }

    public Control ControlFromDoc(RhinoDoc doc) => ControlFromDoc(doc?.RuntimeSerialNumber ?? 0);

    public Control ControlFromDoc(uint docRuntimeSerialNumber)
    {
      if (docRuntimeSerialNumber < 1)
        return null;

      Controls.TryGetValue(docRuntimeSerialNumber, out Tuple<Control, object> control);
      return control?.Item1;
    }

    public object DataFromDoc(RhinoDoc doc) => DataFromDoc(doc?.RuntimeSerialNumber ?? 0);


    public object DataFromDoc(uint docRuntimeSerialNumber)
    {
      if (docRuntimeSerialNumber < 1)
        return null;

      Controls.TryGetValue(docRuntimeSerialNumber, out Tuple<Control, object> control);
      return control?.Item2;
    }
    public void AddControl(RhinoDoc doc, Control content, object data) => AddControl(doc?.RuntimeSerialNumber ?? 0, content, data);

    public void AddControl(uint docRuntimeSerialNumber, Control content, object data)
    {
      if (docRuntimeSerialNumber <= 0)
        return;
      // A second add for the same serial number replaces the earlier entry without disposing it.
      Controls[docRuntimeSerialNumber] = new Tuple<Control, object>(content, data);
    }

    void RemoveControl(uint docRuntimeSerialNumber)
    {
      if (docRuntimeSerialNumber <= 0)
        return;

      // Removal disposes the entry's control if it is not already disposed; the data object is not
      // touched.
      if (Controls.ContainsKey(docRuntimeSerialNumber))
        if(Controls.TryRemove(docRuntimeSerialNumber, out Tuple<Control, object> value))
        {
          if (value?.Item1?.IsDisposed == false)
            value.Item1?.Dispose();
        }
    }

    public void OnCloseDocuement(RhinoDoc doc)
    {
      // Panels that are not per-document keep their controls when a document closes, and a null
      // document is ignored.
      if (!Controller.IsPerDocPanel || doc is null)
        return;
      RemoveControl(doc.RuntimeSerialNumber);
    }

    ITabPanelCollectionItem Controller { get; }

  }

}
