/*
 * Holds two parts of the annotation panel: a drop-down that shows a context menu of annotation
 * style names in place of its own list, and a shared display conduit that draws selected
 * annotations in the selection color during a preview. AttachToViewModel stores the view model in
 * the document's RuntimeData under RUNTIME_KEY and registers Update and Stop as its preview
 * callbacks. Update turns the conduit on, collects selected annotations the view model does not
 * own, and enables the native overlay. DrawOverlay then draws them, and CalculateBoundingBox turns
 * the overlay off once no owned object is still selected.
 */
using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using Rhino.UI.ViewModels;
using Rhino.UI.Forms;

namespace Rhino.UI.Controls
{
  class AnnotationV9PanelStylesDropDown : DropDown
  {
    public AnnotationV9PanelStylesDropDown()
    {
      // Both properties are bound by name to the data context, so the list and the selected style
      // come from the view model and are written back to it.
      this.BindDataContext<System.Collections.Generic.IEnumerable<object>>("DataStore", "AnnotationStyleNames");
      this.BindDataContext<object>("SelectedValue", "ParentDimensionStyleName");
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      // Marking the event handled keeps the built-in list from opening, so the context menu below
      // is shown instead; with no view model, MakeMenu returns null and nothing opens.
      e.Handled = true;
      var menu = MakeMenu();
      if (menu != null)
      {
        var menu_dlg = new ContextMenu(menu);

        menu_dlg.Show(this);
      }
    }

    public static void NewStyle(string n, AnnotationV9ViewModel model)
    {
      // The dialog starts with UnusedStyleName(n) as its value; cancelling creates no style, and
      // with a null model nothing is created even on OK.
      var dlg = new StringBoxDialog(Localization.LocalizeString("New Style Name", 115), n, false)
      {
        Value = model?.UnusedStyleName(n)
      };
      if (dlg.ShowModal())
      {
        model?.CreateNewStyleFromAnnotationDimensionStyle(dlg.Value);
      }
    }

    /// <summary>
    /// The 16x16 check icon is looked up again on each access.
    /// </summary>
    Icon CurrentStyleCheckIcon => Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_checkmarkNoShadowSvg, new Size(16, 16));

    /// <summary>
    /// The current parent style gets a check mark. If it also has overrides, its entry becomes a
    /// submenu of override actions with no command of its own; any other entry selects its style
    /// when clicked, and so does the current one when there are no overrides.
    /// </summary>
    MenuItem MakeMenuItem(string text, AnnotationV9ViewModel vm)
    {
      var menu_entry = new ButtonMenuItem
      {
        Text = text,
        Image = text.Equals(vm.ParentDimensionStyleName, StringComparison.Ordinal) ? CurrentStyleCheckIcon : null
      };
      if (text.Equals(vm.ParentDimensionStyleName, StringComparison.Ordinal) && vm.IsStyleOverride)
      {
        menu_entry.Items.Add(new Command((s,e)=>vm.DiscardOverrides()) {MenuText = Localization.LocalizeString("Remove Overrides", 240)});
        if (vm.AnnotationStyleCanBeSavedAsNewOrUpdatedToMatch)
        {
          // The style name fills {0}, so for a style named A the text reads "Update 'A' to match".
          var update_text = string.Format(Localization.LocalizeString("Update '{0}' to match", 241), text);
          menu_entry.Items.Add(new Command((s, e) => vm.UpdateStyleToMatch(text)) { MenuText = update_text });
          menu_entry.Items.Add(new Command((s, e) => NewStyle(text, vm)) { MenuText = Localization.LocalizeString("Save as new style", 242) });
        }
      }
      else
      {
        menu_entry.Command = new Command((s, e) => vm.ParentDimensionStyleName = text);
      }
      return menu_entry;
    }

    System.Collections.Generic.IEnumerable<MenuItem> MakeMenu()
    {
      // A null result tells OnMouseDown there is no menu to show.
      if (!(DataContext is AnnotationV9ViewModel model))
        return null;

      // The VariesString entry is left out so it can't be chosen as a style; Select is lazy, so
      // items are built when the sequence is enumerated.
      return model.AnnotationStyleNames.Where(n => !n.Equals(AnnotationV9ViewModel.VariesString, StringComparison.Ordinal)).Select(n => MakeMenuItem(n, model));
    }
  }

  class PreviewDisplayConduitV9 : Rhino.Display.DisplayConduit
  {
    /// <summary>
    /// Created on first access and reused after that.
    /// </summary>
    private static PreviewDisplayConduitV9 _instance;
    internal static PreviewDisplayConduitV9 Instance
      => _instance ?? (_instance = new PreviewDisplayConduitV9());

    /// <summary>
    /// Selected annotations in the document that the view model does not own; Update refills it,
    /// while Stop and AttachToViewModel empty it.
    /// </summary>
    Rhino.DocObjects.AnnotationObjectBase[] m_unowned_selected = System.Array.Empty<Rhino.DocObjects.AnnotationObjectBase>();
    bool m_suppressing_selected_annotations;
    const string RUNTIME_KEY = "AnnotationViewModel";

    /// <summary>
    /// Keeps the flag read by DrawOverlay in step with the native overlay switch.
    /// </summary>
    private void SuppressSelectedAnnotations(bool on)
    {
      m_suppressing_selected_annotations = on;
      UnsafeNativeMethods.RHC_AnnotationOverlayEnabled(on);
    }

    protected override void CalculateBoundingBox(Display.CalculateBoundingBoxEventArgs e)
    {
      var enum_list = ObjectList(e.RhinoDoc);
      if (enum_list != null)
      {
        // Once none of the view model's objects is selected, suppression is switched off and stays
        // off until the next Update.
        if (!enum_list.Any(obj => obj.IsSelected(false) != 0))
          SuppressSelectedAnnotations(false);
      }
    }

    protected override void DrawOverlay(Rhino.Display.DrawEventArgs e)
    {
      var enum_list = ObjectList(e.RhinoDoc);
      if (enum_list == null)
        return;

      var color = Rhino.ApplicationSettings.AppearanceSettings.SelectedObjectColor;
      foreach (var obj in enum_list)
      {
        if (0 != obj.IsSelected(false))
          e.Display.DrawAnnotation(obj.AnnotationGeometry, obj, color);
      }

      // The second pass runs only while suppression is on.
      if (!m_suppressing_selected_annotations)
        return;

      // selected annotations that are not owned by the view model are not
      // covered by the object list above
      foreach (var obj in m_unowned_selected)
      {
        if (0 != obj.IsSelected(false))
          e.Display.DrawAnnotation(obj.AnnotationGeometry, obj, color);
      }
    }

    System.Collections.Generic.IEnumerable<Rhino.DocObjects.AnnotationObjectBase> ObjectList(Rhino.RhinoDoc doc)
    {
      var vm = AnnotationViewModelForDoc(doc);
      return vm == null ? null : vm.AnnotationObjectBases;
    }

    static Rhino.DocObjects.AnnotationObjectBase[] UnownedSelectedAnnotations(Rhino.RhinoDoc doc, AnnotationV9ViewModel vm)
    {
      var no_results = System.Array.Empty<Rhino.DocObjects.AnnotationObjectBase>();
      try
      {
        // Null entries are dropped; a missing or empty list gives an empty result.
        var owned = vm?.AnnotationObjectBases?.Where(o => o != null).ToArray();
        if (doc == null || owned == null || owned.Length < 1)
          return no_results;
        // The first owned object's space is taken as the active one, and owned objects are
        // recognised by runtime serial number, so only selected annotations in that space that are
        // not owned remain.
        var active_space = owned[0].Attributes.Space;
        var serials_in_owned_doc = new System.Collections.Generic.HashSet<uint>(owned.Select(o => o.RuntimeSerialNumber));

        var settings = new Rhino.DocObjects.ObjectEnumeratorSettings();
        settings.ObjectTypeFilter = Rhino.DocObjects.ObjectType.Annotation;
        settings.SelectedObjectsFilter = true;

        return doc.Objects.GetObjectList(settings).OfType<Rhino.DocObjects.AnnotationObjectBase>()
          .Where(o => o.Attributes.Space == active_space && !serials_in_owned_doc.Contains(o.RuntimeSerialNumber)).ToArray();
      }
      catch (Rhino.Runtime.DocumentCollectedException)
      {
        // A document that has already been collected yields an empty array.
        return no_results;
      }
    }

    public void Update(Rhino.RhinoDoc doc)
    {
      // Taken before Enabled changes: if the conduit was already on and suppressing, only overlays
      // are redrawn; otherwise each view gets a full redraw.
      var originally_suppressed = Enabled && m_suppressing_selected_annotations;
      var vm = AnnotationViewModelForDoc(doc);
      Enabled = vm != null;
      m_unowned_selected = Enabled ? UnownedSelectedAnnotations(doc, vm) : System.Array.Empty<Rhino.DocObjects.AnnotationObjectBase>();
      SuppressSelectedAnnotations(Enabled);

      if (doc?.Views is Rhino.Display.ViewTable tbl && Enabled)
      {
        // When a page view is active only it is redrawn; otherwise every model view is.
        if (tbl.ActiveView is Display.RhinoPageView page_view)
        {
          RedrawView(page_view, originally_suppressed);
        }
        else if (tbl.GetViewList(Display.ViewTypeFilter.Model) is Display.RhinoView[] view_list)
        {
          foreach (var view in view_list)
            RedrawView(view, originally_suppressed);
        }
      }
    }

    static void RedrawView(Display.RhinoView view, bool overlayOnly)
    {
      if (overlayOnly)
        view.RedrawOverlays();
      else
        view.Redraw();
    }

    public void Stop(Rhino.RhinoDoc doc)
    {
      SuppressSelectedAnnotations(false);
      Enabled = false;
      m_unowned_selected = System.Array.Empty<Rhino.DocObjects.AnnotationObjectBase>();
      var vm = AnnotationViewModelForDoc(doc);
      // Clears the view model's CullList as part of ending the preview.
      if (vm != null) vm.CullList = null;
      doc?.Views?.Redraw();
    }

    Rhino.UI.ViewModels.AnnotationV9ViewModel AnnotationViewModelForDoc(Rhino.RhinoDoc doc)
    {
      // A stored value that is not an AnnotationV9ViewModel also gives null.
      if (!(doc is null) && doc.RuntimeData.TryGetValue(RUNTIME_KEY, out object model))
        return model as Rhino.UI.ViewModels.AnnotationV9ViewModel;

      return null;
    }

    public void AttachToViewModel(Rhino.RhinoDoc doc, AnnotationV9ViewModel vm)
    {
      // The conduit is switched off and cleared before any model is swapped.
      SuppressSelectedAnnotations(false);
      Enabled = false;
      m_unowned_selected = System.Array.Empty<Rhino.DocObjects.AnnotationObjectBase>();
      if (doc is null) return;
      if (doc.RuntimeData.TryGetValue(RUNTIME_KEY, out object old_model))
      {
        if (old_model is Rhino.UI.ViewModels.AnnotationV9ViewModel av)
        {
          // Passing a null view model stops the preview and redraws; the old model loses its
          // callbacks either way.
          if (vm == null)
            Stop(doc);
          av.SetPreviewCallbacks(null, null);
        }

        if (vm == null)
          doc.RuntimeData.Remove(RUNTIME_KEY);
      }

      if (vm != null)
      {
        doc.RuntimeData[RUNTIME_KEY] = vm;
        // From here on the view model drives the conduit through Update and Stop.
        vm.SetPreviewCallbacks(this.Update, this.Stop);
      }
    }
  }
}
