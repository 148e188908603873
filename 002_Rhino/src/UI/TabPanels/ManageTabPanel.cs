/*
 * Wraps a panel definition as a tab-panel collection item. It builds one Eto control per document
 * serial number on demand and caches it in a per-item control list. The icon is resolved lazily on
 * first access, first from the definition's resource id and otherwise from a clone of its system
 * icon. The clone and its Eto conversion are kept so Dispose can release them. Show, hide and
 * close notifications go to cached controls that implement IPanel.
 */
using System;
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.UI.RuiIo;
using Rhino.UI.RuiIo.Controls;

namespace Rhino.UI.TabPanels
{
    internal class ManageTabPanel : ITabPanelCollectionItem  //Managed Stock Panels and custom controls 
  {
    TabPanelCollection Collection { get; }

    PanelDefinition Defintion { get; }

    /// <summary>
    /// Create a managed panel.
    /// </summary>
    /// <exception cref="ArgumentNullException"></exception>
    internal ManageTabPanel(TabPanelCollection collection, PanelDefinition defenition)
    {
      Collection = collection;
      // A null definition fails here, because the id, captions, icon and content creation all read
      // it without further checks.
      Defintion = defenition ?? throw new ArgumentNullException(nameof(defenition));
      // The list receives this item so it can ask IsPerDocPanel when a document closes.
      ContentList = new TabPanelCollectionItemControlList(this);
    }


    /// <summary>
    /// _icon is the cached value returned by Image, and the two ToDispose fields hold only objects
    /// this instance created.
    /// </summary>
    private Eto.Drawing.Icon _icon;
    private Eto.Drawing.Icon _iconToDispose;
    private System.Drawing.Icon _systemIconToDispose;
    public void Dispose()
    {
      // Only icons created here are disposed; an icon obtained from the asset lookup is just
      // dropped from the cache.
      _iconToDispose?.Dispose();
      _systemIconToDispose?.Dispose();
      _icon = _iconToDispose = null;
      _systemIconToDispose = null;
      ContentList.Dispose();
    }

    #region TabPanelCollectionItem
    public Guid Id => Defintion.Id;
    public string EnglishText => Defintion.EnglishCaption;
    public string LocalizedText => Defintion.LocalCaption;

    public Eto.Drawing.Icon Image
    {
      get
      {
        if (_icon is null)
        {
          var iconSize = TabPanels.IconSize;
          if (!string.IsNullOrEmpty(Defintion.IconResourceId))
            _icon = Rhino.Resources.Assets.Get(Defintion.IconAssembly ?? GetType().Assembly)
                             .Eto
                             .Icons
                             .TryGet(
                                      Defintion.IconResourceId,
                                      new Eto.Drawing.Size(iconSize.Width, iconSize.Height)
                                    );
          // This fallback runs when there is no resource id or the lookup found nothing. The
          // system icon is cloned so Dispose releases the clone rather than the definition's own
          // icon.
          if(_icon is null)
          {
            _systemIconToDispose = Defintion?.Icon?.Clone() as System.Drawing.Icon;
            _iconToDispose = _systemIconToDispose?.ToEto();
            _icon = _iconToDispose;
          }
          // When a platform service exists, it marks the icon as a template image.
          if (_icon != null)
            Rhino.UI.Runtime.PlatformServiceProvider.Service?.SetImageTemplateProperty(_icon, true);
        }
        return _icon;
      }
    }

    public Control Content(uint docSerialNumber)
    {
      // A cached control for this serial number is reused. A serial number below 1 is never cached
      // by the list, so each call with one builds a new control.
      var control = ContentList.ControlFromDoc(docSerialNumber);
      if (control is null)
      {
        // Creates the panel object for the definition's id and type for the collection's document,
        // converts it to an Eto control, and caches it with no extra data.
        var data = PanelInstance.CreatePanelObjectInstance(Defintion.Id, Defintion.Type, Collection.DocumentRuntimeSerialNumber);
        control = Rhino.UI.Runtime.PlatformServiceProvider.Service.ToEtoControl(data);
        ContentList.AddControl(docSerialNumber, control, null);
      }
      return control;
    }

    TabPanelCollectionItemControlList ContentList { get; }

    /// <summary>
    /// Only PerDoc panels drop their control when a document closes; other panels keep one control
    /// per serial number until disposed.
    /// </summary>
    public bool IsPerDocPanel => Defintion is PanelDefinition p ? p.PanelType == PanelType.PerDoc : false;

    public void OnCloseDocuement(RhinoDoc doc)
    {
      ContentList.OnCloseDocuement(doc);
    }

    #endregion TabPanelCollectionItem

    #region IPanel
    public void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
    {
      if (ContentList.ControlFromDoc(documentSerialNumber) is IPanel p)
        p.PanelShown(documentSerialNumber, reason);
    }

    public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason)
    {
      if (ContentList.ControlFromDoc(documentSerialNumber) is IPanel p)
        p.PanelHidden(documentSerialNumber, reason);
    }
    public void PanelClosing(uint documentSerialNumber, bool onCloseDocument)
    {
      // Unlike show and hide, closing reaches every cached control, each with its own serial
      // number rather than the one passed in.
      foreach (var item in ContentList.Controls)
      {
        if (item.Value.Item1 is IPanel p)
          p.PanelClosing(item.Key, onCloseDocument);
      }
    }

    #endregion IPanel
  }
}
