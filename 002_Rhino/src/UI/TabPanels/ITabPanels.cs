using Rhino.Runtime.InteropWrappers;
using System;
using System.Runtime.InteropServices;

namespace Rhino.UI.TabPanels
{
  enum TabControlDisplayStyle
  {
    Bitmap = 0,
    Text = 1,
    BitmapAndText = 2
  }

  enum TabPanelCollecitonType
  {
    Anything = 0,
    TabPanel = 1,
    ToolBar = 2,
    SideBar = 3
  }

  interface ITabPanelCollectionItem : IPanel, IDisposable
  {
    Guid Id { get; }
    string EnglishText { get; }
    string LocalizedText { get; }
    Eto.Drawing.Icon Image { get; }
    /// <summary>
    /// docSerialNumber selects the document. When IsPerDocPanel is false, the same content is
    /// expected whatever value is passed.
    /// </summary>
    Eto.Forms.Control Content(UInt32 docSerialNumber);

    /// <summary>
    /// When true, the panel's content is expected to be different for each document
    /// displayed. When false the content is expected to be the same in all docs and all
    /// instances.
    /// </summary>
    bool IsPerDocPanel { get; }

    ///<summary>Only called when this panel is visible</summary>
    void OnCloseDocuement(Rhino.RhinoDoc doc);
  }
}
