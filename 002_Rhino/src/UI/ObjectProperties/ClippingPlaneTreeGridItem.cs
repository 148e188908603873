/*
 * Represents one row in a tree of views, and selecting or deselecting the row makes every clipping
 * plane listed in ClippingPlaneObjectIds clip, or stop clipping, the view identified by ViewId.
 * The IsSelected setter starts the change, which runs through Host.ModifyPage inside a single undo
 * record and ends with a redraw of the document's views. While Setup is true, selection changes
 * are stored but the document is not edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.Controls;
using Rhino.UI.ViewModels;

namespace Rhino.UI.ObjectProperties
{
  class ClippingPlaneTreeGridItem : TreeGridItem
  {
    public bool IsModelSpaceView { get; set; } = false;
    public bool IsDetail { get; set; }
    public bool IsClippingPlaneObject { get; set; }
    public List<Guid> ClippingPlaneObjectIds { get; set; } = new List<Guid>();
    public bool DetailIsActive { get; set; }
    public Guid ParentViewId { get; set; }
    public Image Image { get; set; }
    public Image ActiveImage { get; set; }
    public bool IsEnabled { get; set; } = true;

    public ObjectPropertiesPageHost Host { get; set; }

    public bool IsParent { get; set; }

    public uint DocumentSerialNumber { get; set; }

    public string ViewName { get; set; }

    public Guid ViewId { get; set; }
    public bool IsLayoutView { get; set; }

    public uint LayoutSerialNumber { get; set; }

    /// <summary>
    /// Nullable so the row can hold an indeterminate state. The setter returns early when the value
    /// is unchanged, so assigning the same value twice edits nothing. A null value is boxed and
    /// passes through Convert.ToBoolean as false, so it removes the view like a deselect.
    /// </summary>
    bool? m_is_selected = false;
    public bool? IsSelected
    {
      get => m_is_selected;
      set
      {
        if (m_is_selected == value)
          return;
        m_is_selected = value;

        UpdateClippingPlaneView(Convert.ToBoolean(m_is_selected));
      }
    }
    public bool Setup { get; set; }

    void UpdateClippingPlaneView(bool selected)
    {
      // Lets the tree be filled with initial check states without touching clipping planes or
      // adding undo entries.
      if (Setup) return; // do not record undo if just setting up tree

      Host?.ModifyPage(e =>
      {
        var doc = RhinoDoc.FromRuntimeSerialNumber(DocumentSerialNumber);
        using (new RhinoDocUndoRecord(doc, Localization.LocalizeString("Apply Clipping Plane", 3381)))
        {
          foreach (var id in ClippingPlaneObjectIds)
          {
            // Ids that no longer resolve, or that resolve to another object type, are skipped
            // without error. Reference objects are never modified.
            if (!(doc.Objects.Find(id) is ClippingPlaneObject clippingPlaneObject))
              continue;
            if (clippingPlaneObject.IsReference)
              continue;
            if (selected)
            {
              // CommitChanges runs only when the viewport list actually changes, so a view that is
              // already clipped is not committed again.
              bool contains = clippingPlaneObject.ClippingPlaneGeometry.ViewportIds().Contains(ViewId);
              if (!contains)
              {
                clippingPlaneObject.ClippingPlaneGeometry.AddClipViewportId(ViewId);
                clippingPlaneObject.CommitChanges();
              }
            }
            else
            {
              bool contains = clippingPlaneObject.ClippingPlaneGeometry.ViewportIds().Contains(ViewId);
              if (contains)
              {
                clippingPlaneObject.ClippingPlaneGeometry.RemoveClipViewportId(ViewId);
                clippingPlaneObject.CommitChanges();
              }
            }
          }
        }
        // Redraws after the undo record is disposed, once for all the objects.
        doc.Views.Redraw();
      });
    }
  }
}
