/*
 * A single shared display conduit previews the annotations being edited by the AnnotationViewModel
 * stored in the document's runtime data. AttachToViewModel stores that view model and hands it
 * Update and Stop as its preview callbacks. Update enables the conduit when a view model exists
 * and collects selected annotations it does not own. It then turns on native suppression of
 * selected annotations and redraws. DrawOverlay draws the view model's objects in the
 * selected-object color and, while suppression is on, also draws those unowned selected
 * annotations so they stay visible.
 */
using System;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.UI.ViewModels;
using System.Collections.Generic;
using Rhino.ApplicationSettings;


namespace Rhino.UI.Controls
{
  class PreviewDisplayConduit : DisplayConduit
  {
    static PreviewDisplayConduit _instance;
    /// <summary>
    /// Created on first access and reused afterwards.
    /// </summary>
    internal static PreviewDisplayConduit Instance => _instance ?? (_instance = new PreviewDisplayConduit());

    private bool m_suppressing_selected_annotations = false;

    /// <summary>
    /// Keeps the flag and the native overlay switch in step, so DrawOverlay knows whether
    /// suppression is active.
    /// </summary>
    void SuppressSelectedAnnotations(bool on)
    {
      m_suppressing_selected_annotations = on;
      UnsafeNativeMethods.RHC_AnnotationOverlayEnabled(on);
    }
    protected override void DrawOverlay(DrawEventArgs e)
    {
      var list = ObjectList(e.RhinoDoc);
      if (list == null)
        return;
      var color = AppearanceSettings.SelectedObjectColor;

      foreach (var annotationBase in list)
        e.Display.DrawAnnotation(annotationBase.AnnotationGeometry, color);

      // If we are suppressing selected annotations because it needs to hide another annotation object
      // being edited, then we need to ensure the selected objects in this conduit are still drawn. 
      if (!m_suppressing_selected_annotations)
        return;

      foreach (var obj in m_unowned_selected)
      {
        // Only objects that are still selected at draw time are drawn, even if they were collected
        // earlier.
        if (obj.IsSelected(false) != 0)
          e.Display.DrawAnnotation(obj.AnnotationGeometry, color);
      }
    }
    IEnumerable<AnnotationObjectBase> ObjectList(Rhino.RhinoDoc doc)
    {
      var vm = AnnotationViewModelForDoc(doc);
      if (vm == null)
        return null;

      // Dimension view models supply their own object lists instead of AnnotationObjectBases.
      if (vm is DimensionViewModel dim)
        return dim.DimensionObjects;
      else if (vm is RadialDimensionViewModel rvm)
        return rvm.DimensionObjects;
      return vm.AnnotationObjectBases;
    }

    private AnnotationObjectBase[] m_unowned_selected = Array.Empty<AnnotationObjectBase>();
    /// <summary>
    /// Takes its space from the first non-null owned object. For example, if the view model edits
    /// two model-space dimensions, the result is the other selected annotations in model space. It
    /// returns an empty array when there is no document or no objects, or when the document has
    /// been collected.
    /// </summary>
    static AnnotationObjectBase[] UnownedSelectedAnnotations(RhinoDoc doc, AnnotationViewModel vm)
    {
      var result = Array.Empty<AnnotationObjectBase>();
      try
      {
        // skip null entries in the view model's annotation objects
        var objs = vm?.AnnotationObjectBases?.Where(o => o != null).ToArray();
        if (doc == null || objs == null || objs.Length < 1)
          return result;

        var space = objs[0].Attributes.Space;
        var ownedSerialNumbers = new HashSet<uint>(from o in objs select o.RuntimeSerialNumber);

        var enumeratorSettings = new ObjectEnumeratorSettings()
        {
          ObjectTypeFilter = ObjectType.Annotation,
          SelectedObjectsFilter = true
        };

        return (from o in doc.Objects.GetObjectList(enumeratorSettings).OfType<AnnotationObjectBase>()
                where o.Attributes.Space == space && !ownedSerialNumbers.Contains(o.RuntimeSerialNumber)
                select o).ToArray();
      }
      catch (Rhino.Runtime.DocumentCollectedException)
      {
        return result;
      }
    }

    public void Update(RhinoDoc doc)
    {
      // This is computed before Enabled changes. A redraw of overlays alone happens only when the
      // conduit was already on and suppressing; otherwise the views get a full redraw.
      bool overlayOnly = Enabled && m_suppressing_selected_annotations;

      var vm = AnnotationViewModelForDoc(doc);
      Enabled = vm != null;

      m_unowned_selected = Enabled ? UnownedSelectedAnnotations(doc, vm) : Array.Empty<AnnotationObjectBase>();

      SuppressSelectedAnnotations(Enabled);

      if (doc is not null && Enabled)
      {
        var views = doc.Views;
        if (views is not null)
        {
          // If a page view is active, only that view is redrawn; otherwise every model view is
          // redrawn.
          if (views.ActiveView is RhinoPageView pageview)
            RedrawView(pageview, overlayOnly);
          else
          {
            var viewlist = views.GetViewList(ViewTypeFilter.Model);
            if (viewlist is not null)
            {
              foreach (var view in viewlist)
                RedrawView(view, overlayOnly);
            }
          }
          
        }
      }
    }

    private static void RedrawView(RhinoView view, bool overlayOnly)
    {
      if (overlayOnly)
        view.RedrawOverlays();
      else
        view.Redraw();
    }

    /// <summary>
    /// Undoes Update's state and redraws all views, so the normal display of selected annotations
    /// returns.
    /// </summary>
    public void Stop(RhinoDoc doc)
    {
      SuppressSelectedAnnotations(false);
      Enabled = false;
      m_unowned_selected = Array.Empty<AnnotationObjectBase>();
      var viewModel = AnnotationViewModelForDoc(doc);
      if (viewModel != null)
        viewModel.CullList = null; // Reset for future previews.
      doc?.Views?.Redraw();
    }

    const string RUNTIME_KEY = "AnnotationViewModel";

    AnnotationViewModel AnnotationViewModelForDoc(RhinoDoc doc)
    {
      object o;
      if (doc is not null && doc.RuntimeData.TryGetValue(RUNTIME_KEY, out o))
        return o as AnnotationViewModel;
      return null;
    }
    public void AttachToViewModel(RhinoDoc doc, AnnotationViewModel vm)
    {
      // Every attach starts from a disabled, non-suppressing state with no collected annotations.
      SuppressSelectedAnnotations(false);
      Enabled = false;
      m_unowned_selected = Array.Empty<AnnotationObjectBase>();
      if (doc == null)
        return;
      if (doc.RuntimeData.TryGetValue(RUNTIME_KEY, out object o))
      {
        // The view model being replaced loses its callbacks, so it can no longer call Update or
        // Stop on this conduit.
        var oldvm = o as AnnotationViewModel;
        if (oldvm != null)
        {
          oldvm.SetPreviewCallbacks(null, null);
        }
        // Passing a null vm detaches the stored view model.
        if (vm == null)
          doc.RuntimeData.Remove(RUNTIME_KEY);
      }
      if (vm != null)
      {
        doc.RuntimeData[RUNTIME_KEY] = vm;
        vm.SetPreviewCallbacks(Update, Stop);
      }
    }
  }
}
