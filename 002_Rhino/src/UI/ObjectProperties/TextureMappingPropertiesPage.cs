using System;
using System.Collections.Generic;
using System.Reflection;
using Eto.Forms;
using Rhino.Commands;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Render;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.UI.ObjectProperties;

#pragma warning disable 1591

namespace Rhino.UI.ObjectProperties
{
  /// <summary>
  /// Represents the page with mapping properties.
  /// Displays information relevant to the selected mapping widget.
  /// </summary>
  public class TextureMappingPropertiesPage : ObjectPropertiesPage, IDisposable
  {
    readonly Assembly m_assembly = typeof(TextureMappingPropertiesPage).Assembly;

    private TextureMappingSection m_page;
    private RhinoDoc m_doc;
    private bool m_active;
    private List<uint> m_sn_objects;
    private uint[] m_selected_serial_numbers = new uint[0];

    /// <summary>Initializes a new instance of the TextureMappingPropertiesPage class.</summary>
    public TextureMappingPropertiesPage()
    {
      // The timer debounces display refreshes: each UpdateDisplay call restarts the 300 ms
      // interval, so a burst of calls causes one redraw.
      m_timer = new UITimer { Interval = 0.3d }; // 300 ms
      m_timer.Elapsed += OnTimer;
    }

    #region INTERFACE IMPLEMENTATION
    /// <summary>Returns the asset based embedded tab icon.</summary>
    public override string PageIconEmbeddedResourceString => Resources.ResourceIds.Svg_TabTextureMappingSvg;
    /// <summary>Returns the system drawing based embedded tab icon.</summary>
    public override System.Drawing.Icon PageIcon(System.Drawing.Size sizeInPixels) => Resources.Assets.Rhino.SystemDrawing.Icons.TryGet(this.PageIconEmbeddedResourceString, sizeInPixels);

    /// <summary>Always returns English because we read translated strings from the Rhino RES file</summary>
    public override string EnglishPageTitle => "Texture Mapping";

    /// <summary>We read a title string from the Rhino RES file</summary>
    public override string LocalPageTitle => Localization.LocalizeString("Texture Mapping", m_assembly, 1428);

    /// <summary>Mapping pages open after textures page</summary>
    public override int Index => 232;

    /// <summary>
    /// Returns the UI control content to the Page section
    /// </summary>
    public sealed override object PageControl => TextureMappingSection ?? (TextureMappingSection = NewPanel());

    /// <summary>Returns the page type used for displaying texture mapping properties in Rhino.</summary>
    public override PropertyPageType PageType => PropertyPageType.TextureMapping;

    /// <summary>Return all objects which can be used for mapping.</summary>
    public override Rhino.DocObjects.ObjectType SupportedTypes => ObjectType.AnyObject;
    internal override bool UseScrollbar => false;
    #endregion INTERFACE IMPLEMENTATION

    /// <summary>Carries the UI control content</summary>
    private TextureMappingSection TextureMappingSection
    {
      get => m_page;
      set => m_page = value;
    }

    private TextureMappingSection NewPanel()
    {
      return new TextureMappingSection(this);
    }

    private void OnUpdateDisplay()
    {
      // Any of these may still be null if the page was never built or ShouldDisplay/UpdatePage has
      // not run yet.
      if (null != m_doc && null != m_sn_objects && null != m_page)
      {
        m_page.DisplayData(m_doc, m_sn_objects);
      }
    }

    /// <summary>
    /// Stopping first makes the timer fire once per UpdateDisplay burst; the refresh is posted to
    /// the UI thread through AsyncInvoke.
    /// </summary>
    private void OnTimer(object sender, System.EventArgs e)
    {
      m_timer.Stop();
      Application.Instance.AsyncInvoke(() => OnUpdateDisplay());
    }

    /// <summary>
    /// Updates the property page.  This is called when the property page display scope
    /// changes - usually when another set of objects becomes selected.
    /// </summary>
    public void UpdateDisplay()
    {
      // Stop then Start resets the countdown, so the 300 ms always counts from the latest call.
      m_timer.Stop();
      m_timer.Start();
    }

    /// <summary>
    /// Called by RhinoCommon in order to determine if this should be displayed as a tab in the property settings.
    /// </summary>
    public override bool ShouldDisplay(ObjectPropertiesPageEventArgs e)
    {
      m_doc = e.Document;

      if (null == m_doc)
        return false;

      // The list is reset empty here and only filled by UpdatePage, so an activation before
      // UpdatePage displays no objects.
      m_sn_objects = new System.Collections.Generic.List<uint>();

      return AnySelectedObjectHaveTextureMapping();
    }
    /// <summary>
    /// Performs the required actions to update the page
    /// when the object selection changes
    /// </summary>
    public override void UpdatePage(ObjectPropertiesPageEventArgs e)
    {
      if (null == m_page)
        return;

      m_doc = e.Document;

      if (null == m_doc)
        return;

      // A fresh list per update keeps serial numbers from an earlier selection out of the display;
      // if no object qualifies the page keeps showing its previous data.
      m_sn_objects = new System.Collections.Generic.List<uint>();
      if (!CheckIfObjectsAreOfInterest(e.Objects, ref m_sn_objects))
        return;

      m_page.DisplayData(m_doc, m_sn_objects);
    }
    /// <summary>
    /// Called by the property sheet when the page is entering or leaving the active state.
    /// </summary>
    /// <param name="active">True if the page is now active, false if the page is no longer active</param>
    public override bool OnActivate(bool active)
    {
      if (null == m_page)
        return false;

      // The page is shown only when it becomes active; leaving still notifies the section through
      // PageOpening.
      m_active = active;

      if (m_active)
      {
        m_page.DisplayData(m_doc, m_sn_objects);
      }
      m_page.PageOpening(m_active);

      return true;
    }

    // Determine if any of the selected objects have mapping and display the tab
    private bool AnySelectedObjectHaveTextureMapping()
    {
      if (m_doc == null)
        return false;

      return UnsafeNativeMethods.RdkAnySelectedObjectForTextureMapping(m_doc.RuntimeSerialNumber);
    }

    /// <summary>
    /// Collects runtime serial numbers of objects that can carry a texture mapping; returns true
    /// only if at least one was added.
    /// </summary>
    private bool CheckIfObjectsAreOfInterest(RhinoObject[] objects, ref List<uint> out_objects)
    {
      if (objects == null)
        return false;
      foreach (RhinoObject rhinoobj in objects)
      {
        switch (rhinoobj.ObjectType)
        {
          case ObjectType.Surface:
          case ObjectType.Brep:
          case ObjectType.SubD:
          case ObjectType.Extrusion:
          {
            out_objects.Add(rhinoobj.RuntimeSerialNumber);
            break;
          }
          case ObjectType.Mesh:
          {
            // Meshes for which this native check is true are skipped; all other meshes are added.
            if (UnsafeNativeMethods.MappingMeshEditor_IsTextureMeshObject(rhinoobj._InternalGetConstPointer()))
              break;
            out_objects.Add(rhinoobj.RuntimeSerialNumber);
          }
          break;
          case ObjectType.InstanceReference:
            var IdefObject = rhinoobj as InstanceObject;
            // A block instance is included only when the cast fails or the instance reports
            // IsCustom.
            if (IdefObject == null || IdefObject.IsCustom)
            {
              out_objects.Add(rhinoobj.RuntimeSerialNumber);
            }
            break;
          // Phantom objects count only when they are mapping widgets.
          case ObjectType.Phantom:
          {
            // Might be a mapping widget
            if (UnsafeNativeMethods.RdkIsMappingWidget(rhinoobj.ConstPointer()))
            {
              out_objects.Add(rhinoobj.RuntimeSerialNumber);
            }
          }
          break;
          default:
          {
            // It's possible that RDK can create custom render meshes for
            // compound geometry in the future, so we call the RDK to see if
            // it knows how to render meshes for a custom object.
            if (UnsafeNativeMethods.RdkIsCustomRenderMeshForObject(rhinoobj.ConstPointer(), m_doc.RuntimeSerialNumber))
            {
              out_objects.Add(rhinoobj.RuntimeSerialNumber);
            }
          }
          break;
        }
      }

      return out_objects.Count > 0;
    }

    /// <summary>
    /// This overload, used by RunScript, collects the objects themselves and differs from the
    /// serial-number version: SubD is not listed, meshes are not filtered, and instance references
    /// reaching InstanceObject are skipped.
    /// </summary>
    private bool CheckIfObjectsAreOfInterest(RhinoObject[] objects, ref List<RhinoObject> out_objects)
    {
      if (objects == null)
        return false;

      foreach (RhinoObject rhinoobj in objects)
      {
        switch (rhinoobj.ObjectType)
        {
          case ObjectType.Surface:
          case ObjectType.Brep:
          case ObjectType.Mesh:
          case ObjectType.Extrusion:
          {
            out_objects.Add(rhinoobj);
            break;
          }
          case ObjectType.InstanceReference:
            var instance = rhinoobj as InstanceObject;
            // continue skips the object entirely instead of only leaving the switch.
            if (instance != null)
              continue;

            out_objects.Add(rhinoobj);
            break;
          case ObjectType.Phantom:
            // Might be a mapping widget
            if (UnsafeNativeMethods.RdkIsMappingWidget(rhinoobj.ConstPointer()))
              out_objects.Add(rhinoobj);
            break;

          default:
            {
              // It's possible that RDK can create custom render meshes for
              // compound geometry in the future, so we call the RDK to see if
              // it knows how to render meshes for a custom object.
              if (UnsafeNativeMethods.RdkIsCustomRenderMeshForObject(rhinoobj.ConstPointer(), m_doc.RuntimeSerialNumber))
              {
                out_objects.Add(rhinoobj);
              }
              break;
            }
        }
      }

      return out_objects.Count > 0;
    }

    /// <summary>
    /// Runs the scripted version of this page for the selected objects that can be mapped.
    /// </summary>
    /// <returns>A Command.Result indicating the status of this operation.</returns>
    public override Result RunScript(ObjectPropertiesPageEventArgs e)
    {
      List<RhinoObject> objects = new List<RhinoObject>();
      if (e.Objects == null)
        return Result.Failure;
      // Failure is returned both for a missing object array and when no selected object can be
      // mapped.
      if (!CheckIfObjectsAreOfInterest(e.Objects, ref objects))
        return Result.Failure;
      // The native script result is cast straight to Result, so its numeric values must match the
      // Result enum.
      return (Result)UnsafeNativeMethods.RdkScriptObjectTextureMappingProperties(new InternalRhinoObjectArray(objects).NonConstPointer());
    }

    #region IDisposable Support

    private bool disposedValue = false; // To detect redundant calls

    private UITimer m_timer;

    protected virtual void Dispose(bool disposing)
    {
      if (!disposedValue)
      {
        disposedValue = true;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion


  }
}
