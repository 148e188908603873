/*
 * Keeps a snapshot of a layout's main viewport id, name and page size, filled by UpdateCore from
 * page event args or from a document serial plus page view. Setting Name writes the rename back to
 * the viewport found by the stored id. It uses Host.ModifyPage when a host exists and a document
 * undo record otherwise. Width and Height are text with one decimal and the page unit name, or a
 * localized "unset" when there is no page view.
 */
using Rhino.DocObjects;
using Rhino.Display;
using System;

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// The ViewModel that keeps track of the objects and exposes the properties.
  /// </summary>
  class LayoutViewViewModel : ViewModel
  {
    public LayoutViewViewModel(ObjectPropertiesPageHost host)
    {
      Host = host;
    }
    ObjectPropertiesPageHost Host { get; }

    public void Update(ObjectPropertiesPageEventArgs e)
    {
      // Null args leave the previous snapshot unchanged.
      if (e == null) return;

      UpdateCore(
        e.DocRuntimeSerialNumber,
        e.Viewport?.Id ?? Guid.Empty,
        e.Viewport?.Name,
        e.View as RhinoPageView,
        e.Document
        );
    }

    uint m_doc_serial_number = 0;
    Guid _viewportId;
    string _name;
    string _height;
    string _width;

    /// <summary>
    /// Looked up by id on each access, so this can be null once the viewport no longer resolves.
    /// </summary>
    RhinoViewport Viewport => RhinoViewport.FromId(_viewportId);
    public string Name
    {
      get => _name ?? string.Empty;
      set
      {
        // Blank or whitespace names are ignored. The viewport is renamed only when the property
        // setter reports that the value changed.
        if (!string.IsNullOrWhiteSpace(value) && SetProperty(value, ref _name))
        {
          var vp = Viewport;
          if (vp == null) return;
          if (Host != null)
          {
            Host.ModifyPage(obj =>
            {
              // Only the host path trims. The other paths assign the stored name as given.
              var new_name = _name?.Trim();
              if (!string.IsNullOrWhiteSpace(new_name))
                vp.Name = new_name;
            });
          }
          else
          {
            // Uses the serial from the last update, which is 0 before any update.
            var doc = RhinoDoc.FromRuntimeSerialNumber(m_doc_serial_number);
            if (doc != null)
            {
              using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Rename layout", 4971)))
              {
                vp.Name = _name;
              }
            }
            else
            {
              vp.Name = _name;
            }
          }
        }
      }
    }
    public string Height => _height ?? Localization.LocalizeString("unset", 329);
    public string Width => _width ?? Localization.LocalizeString("unset", 330);

    public Guid LayoutGuid()
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(m_doc_serial_number);
      // Gives Guid.Empty when the document is gone or its active view is not a page view.
      // Otherwise it gives that page's active viewport id.
      if (doc?.Views.ActiveView is not RhinoPageView pv) return Guid.Empty;

      return pv.ActiveViewportID;
    }

    internal void Update(uint docRuntimeSerial, RhinoPageView pageView)
    {
      var doc = RhinoDoc.FromRuntimeSerialNumber(docRuntimeSerial);
      if (doc == null || pageView == null) return;

      var vp = pageView.MainViewport;
      UpdateCore(docRuntimeSerial, vp?.Id ?? Guid.Empty, vp?.Name, pageView, doc);
    }

    private void UpdateCore(uint docRuntimeSerial, Guid viewportId, string viewportName, RhinoPageView pv, RhinoDoc doc)
    {
      _viewportId = viewportId;
      _name = viewportName;
      var unitName = Localization.UnitSystemName(doc.PageUnitSystem, false, false, true);
      // For example, a page width of 297 gives "297.0" followed by the unit name.
      _width = pv == null ? null : string.Format("{0:F1} {1}", pv.PageWidth, unitName);
      _height = pv == null ? null : string.Format("{0:F1} {1}", pv.PageHeight, unitName);
      m_doc_serial_number = docRuntimeSerial;
    }
  }
}
