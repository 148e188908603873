/*
 * Represents one detail on a layout page as a row in the layouts tree grid. It keeps only the page
 * view serial number and the detail id. It finds the live page and detail again on every property
 * read, so the name, icon and active state follow the document. Once either is gone, Name is null
 * and IsActive is false.
 */
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;
using System.Linq;

namespace Rhino.UI.DialogPanels
{
  class DetailItem : LayoutTreeGridItem
  {
    public DetailItem(RhinoPageView view, DetailViewObject detail)
    {
      // With a null view or detail, nothing is recorded and the document, name and description
      // setup is skipped.
      if (view != null && detail != null)
      {
        PageViewSerialNumber = view.RuntimeSerialNumber;
        DetailId = detail.Id;

        SetDocumentSerialNumber(view.Document.RuntimeSerialNumber);
        SetDisplayName();
        SetDisplayDescription();
      }
    }

    public override string ResourceId
    {
      get
      {
        // An active detail shows a check icon; any other detail shows the tabs icon.
        if (!IsActive)
        {
          return Rhino.Resources.ResourceIds.Tabs_TabNamedCPlanesSvg;
        }
        return Rhino.Resources.ResourceIds.CheckSvg;
      }
    }
    public override string Name => DetailObject?.Viewport.Name;
    public override string DisplayNumber => null;
    public override string DisplaySize => null;
    public override string Description => null;
    public override bool SupportsDoubleClick => true;
    public override bool SupportsNameEdit => true;
    public override bool SupportsDescriptionEdit => false;

    public uint PageViewSerialNumber { get; private set; }
    public RhinoPageView PageView => RhinoView.FromRuntimeSerialNumber(PageViewSerialNumber) as RhinoPageView;

    public Guid DetailId { get; private set; }
    public DetailViewObject DetailObject
    {
      get
      {
        var view = PageView;

        if (view != null)
        {
          var detailViews = view.GetDetailViews();

          // A null or empty detail list returns null, the same as a missing id.
          if (detailViews != null && detailViews.Length > 0)
          {
            return detailViews.FirstOrDefault(x => x.Id == DetailId);
          }
        }

        return null;
      }
    }

    public bool IsActive
    {
      get
      {
        var detail = DetailObject;

        return detail != null && detail.IsActive;
      }
    }
  }
}
