/*
 * Hosts native panels in the tab-panel collection. For each document serial number, it creates a
 * native tab object and its window handle, then wraps the handle as an Eto control. The control is
 * cached in the control list with the native wrapper as its data. The nested Data class creates
 * the native panel on first access to its pointer and the window on first access to its handle, so
 * reading Hwnd creates both in that order. Show and hide reach the native panel through the cached
 * Data, and closing does nothing.
 */
using System;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.UI.RuiIo;
using Rhino.UI.RuiIo.Controls;

namespace Rhino.UI.TabPanels
{
  class UnmanageTabPanel : ITabPanelCollectionItem //Unmanaged panels
  {
    class Data : IDisposable
    {
      /// <summary>
      /// Zero means not yet created, so each getter creates its handle at most once.
      /// </summary>
      nint _pointerToPanel = IntPtr.Zero;
      nint _hWnd = IntPtr.Zero;

      public Data(TabPanelCollection collection, TabPanelDefinition defintion)
      {
        Collection = collection;
        Defintion = defintion;
      }
      TabPanelDefinition Defintion { get; }
      TabPanelCollection Collection { get; }

      public void Dispose() => UnsafeNativeMethods.RhinoPanels_Delete(PointerToPanel);

      public IntPtr PointerToPanel
      {
        get
        {
          if (_pointerToPanel == IntPtr.Zero)
            _pointerToPanel = UnsafeNativeMethods.RhinoPanels_NewTab(Defintion.Id, Collection.DocumentRuntimeSerialNumber);
          return _pointerToPanel;
        }
      }

      public IntPtr Hwnd
      {
        get
        {
          if (_hWnd == IntPtr.Zero)
            _hWnd = UnsafeNativeMethods.RhinoPanels_CreatePanelWindow(PointerToPanel);
          return _hWnd;
        }
      }
    }


    TabPanelCollection Collection { get; }
    TabPanelDefinition Defintion { get; }

    internal UnmanageTabPanel(TabPanelCollection collection, TabPanelDefinition defenition)
    {
      Collection = collection;
      Defintion = defenition ?? throw new ArgumentNullException(nameof(defenition));
      ContentList = new TabPanelCollectionItemControlList(this);
    }


    #region TabPanelCollectionItem
    public Guid Id => Defintion.Id;

    public string EnglishText => Defintion.EnglishCaption;

    public string LocalizedText => Defintion.LocalCaption;

    public Eto.Drawing.Icon Image => Defintion.Icon;

    public void Dispose() => ContentList.Dispose();

    public Control Content(uint docSerialNumber)
    {
      var control = ContentList.ControlFromDoc(docSerialNumber);
      if (control is null)
      {

        var data = new Data(Collection, Defintion);
        // Reading Hwnd creates the native panel and then its window. The Data is stored so that
        // show, hide and the list's Dispose can reach it.
        control = Rhino.UI.Runtime.PlatformServiceProvider.Service.ToEtoControl(data.Hwnd);
        ContentList.AddControl(docSerialNumber, control, data);
      }
      return control;
    }

    TabPanelCollectionItemControlList ContentList { get; }

    /// <summary>
    /// Only PerDoc definitions drop their entry on document close; the list then disposes the Eto
    /// control, while the Data is disposed only when the whole list is disposed.
    /// </summary>
    public bool IsPerDocPanel => Defintion is TabPanelDefinition p ? p.PanelType == PanelType.PerDoc : false;

    public void OnCloseDocuement(RhinoDoc doc) => ContentList.OnCloseDocuement(doc);

    #endregion TabPanelCollectionItem

    #region IPanel

    public void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
    {
      // Documents with no content yet get no notification.
      if (ContentList.DataFromDoc(documentSerialNumber) is Data d)
        UnsafeNativeMethods.RhinoPanels_OnShowManagedPanel(d.PointerToPanel, true);
    }

    public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason)
    {
      if (ContentList.DataFromDoc(documentSerialNumber) is Data d)
        UnsafeNativeMethods.RhinoPanels_OnShowManagedPanel(d.PointerToPanel, false);
    }

    public void PanelClosing(uint documentSerialNumber, bool onCloseDocument) { }

    #endregion IPanel
  }
}
