/*
 * Registers two native callbacks that fill native page collections with managed pages: one for the
 * properties panel and one for the options dialog. SetHooks must run once before native code can
 * call them. The properties callback adds either a single host page chosen by number or the full
 * list of classic object pages. The options callback adds application-wide pages or document
 * pages, depending on the flag. Both report any exception instead of letting it escape to the
 * native caller.
 */
using System;
using System.Collections.Generic;

using Rhino.UI.ObjectManager;
using Rhino.UI.ObjectProperties;
using Rhino.UI.Internal.OptionsPages;
using ModelingAidsPage = Rhino.UI.Internal.OptionsPages.ModelingAids.ModelingAidsPage;
using Rhino.UI;

namespace Rhino.UI.Runtime
{
  static class RhinoUiSystemPages
  {
    public delegate void AddSystemPropertiesPanelPagesDelegate(IntPtr pointerToRhinoPropertiesPanelPageCollection, int defaultPage, uint rhinoDocRuntimeSerialNumber);
    public delegate void AddSystemOptionsPagesDelegate(IntPtr pointerToRhinoPropertiesPanelPageCollection, int isDocPropPage, uint rhinoDocRuntimeSerialNumber);
    /// <summary>
    /// Kept in static fields so the delegates handed to native code stay reachable for as long as
    /// the hooks are installed.
    /// </summary>
    private static AddSystemPropertiesPanelPagesDelegate g_add_properties_panel_pages;
    private static AddSystemOptionsPagesDelegate g_add_options_pages;

    public static void SetHooks()
    {
      // A non-null first delegate means the hooks are installed, so later calls do nothing.
      if (g_add_properties_panel_pages != null)
        return;
      g_add_properties_panel_pages = AddSystemPropertiesPanelPages;
      Rhino.UI.Interop.UnsafeNativeMethods.CRhCmnCallbacks_SetAddSystemPropertiesPanelPagesHook(g_add_properties_panel_pages);
      g_add_options_pages = AddSystemOptionsPages;
      Rhino.UI.Interop.UnsafeNativeMethods.CRhCmnCallbacks_SetAddSystemOptionsPagesHook(g_add_options_pages);
    }

    static void AddSystemPropertiesPanelPages(IntPtr pointerToRhinoPropertiesPanelPageCollection, int defaultPage, uint rhinoDocRuntimeSerialNumber)
    {
      try
      {
        // A positive defaultPage asks for one specific host; values other than 1 or 2 add nothing
        // and still return without the classic pages.
        if (defaultPage > 0)
        {
          switch(defaultPage)
          {
            case 1:
              RhinoPageHooks.AddNewIPropertiesPanelPageToCollection(pointerToRhinoPropertiesPanelPageCollection, rhinoDocRuntimeSerialNumber, ObjectPropertiesPanel.NewHost());
              break;
            case 2:
              RhinoPageHooks.AddNewIPropertiesPanelPageToCollection(pointerToRhinoPropertiesPanelPageCollection, rhinoDocRuntimeSerialNumber, ViewportPropertiesPanel.NewHost());
              break;
          }
          return;
        }

        // Fall back to adding all classic panels.
        foreach (ObjectPropertiesPage panel in new ObjectPropertiesPage[]
        {
         new LightsPropertiesPage(),
         new TextureMappingPropertiesPage(),
         new DetailPropertiesPage(),
         new TextDotPropertiesPage(),
         new V9LeaderPropertiesPage(),
         new V9TextPropertiesPage(),
         new V9AngularDimensionObjectPropertiesPage(),
         new V9LinearDimensionObjectPropertiesPage(),
         new V9OrdinateDimensionObjectPropertiesPage(),
         new V9RadialDimensionObjectPropertiesPage(),
         new CentermarkObjectPropertiesPage(),
         Rhino.UI.ObjectProperties.DetailViewPanel.NewHost(),
         Rhino.UI.ObjectProperties.LayoutViewPanel.NewHost(),
         Rhino.UI.ObjectProperties.HatchObjectPropertiesPanel.NewHost(),
         Rhino.UI.ObjectProperties.ClippingPlaneObjectPropertiesPanel.NewHost(),
         new BlockInstanceObjectPropertiesPage(),
        })
        {
          // Pages are added in array order, one native entry per page, all with the same document
          // serial number.
          RhinoPageHooks.AddNewIPropertiesPanelPageToCollection(pointerToRhinoPropertiesPanelPageCollection, rhinoDocRuntimeSerialNumber, panel);
        }
      }
      catch(Exception ex)
      {
        // Exceptions are reported here rather than rethrown, so a failing page cannot unwind into
        // the native callback caller.
        Rhino.Runtime.HostUtils.ExceptionReport(ex);
      }
    }

    static void AddSystemOptionsPages(IntPtr pointerToRhinoPropertiesPanelPageCollection, int isDocPropPage, uint rhinoDocRuntimeSerialNumber)
    {
      try
      {
        var modeless = new List<OptionsDialogPage>();

        // The flag values split into two exclusive branches: below 1 gives the application pages,
        // above 0 gives the document pages, so a call never receives both sets.
        if (isDocPropPage < 1)
        {
          //Font Substitution page
          if (UnsafeNativeMethods.CRhAdvancedSettings_GetBool(Rhino.Runtime.AdvancedSetting.FontSubstitution))
            modeless.Add(FontSubstitutionPage.NewHost());

          //Aliases page
          modeless.Add(AliasesPage.NewHost());

          //Keyboard shortcuts page
          modeless.Add(KeyboardShortcutsPage.NewHost());

          //Appearance page
          var appearance = AppearancePage.NewHost(rhinoDocRuntimeSerialNumber);
          modeless.Add(appearance);

          //DisplayAttributes page
          if (UnsafeNativeMethods.RHC_EtoDisplayModes())
            modeless.Add(DisplayAttributesOptionsPage.NewHost(rhinoDocRuntimeSerialNumber));

          //Selection menu page
          modeless.Add(SelectionMenuPage.NewHost(rhinoDocRuntimeSerialNumber));

          //Modeling aids page
          modeless.Add(ModelingAidsPage.NewHost(rhinoDocRuntimeSerialNumber));

          // Toolbar config pages
          if (Internal.TabPanels.ToolbarSettings.UseNewToolbars)
          {
            // Exactly one toolbar page is added: the new one when new toolbars are on, otherwise
            // the legacy one.
            var toolbarsettings = ToolBars9Page.NewHost(rhinoDocRuntimeSerialNumber);
            modeless.Add(toolbarsettings);
          }
          else
          {
            // Toolbars legacy page
            var toolbars = Toolbars8Page.NewHost(rhinoDocRuntimeSerialNumber);
            modeless.Add(toolbars);
          }

          // GPU
          if (Rhino.Runtime.HostUtils.RunningOnOSX)
          {
            // The Metal GPU page is added only when running on macOS.
            var metalpage = MetalGpuPage.NewHost();
            modeless.Add(metalpage);
          }

          // PlugIn manager page
          modeless.Add(new PluginManagerPage());
        }

        if (isDocPropPage > 0)
        {
          modeless.Add(Internal.OptionsPages.UnitsSettingsPage.NewHost(rhinoDocRuntimeSerialNumber));
          modeless.Add(GridSettingsPage.NewHost(rhinoDocRuntimeSerialNumber));
          var meshPage = Internal.MeshingUI.MeshSettingsPage.NewHost(rhinoDocRuntimeSerialNumber);
          modeless.Add(meshPage);

          modeless.Add(DialogPanels.NotesPanel.NewHost(rhinoDocRuntimeSerialNumber));
        }

        foreach (OptionsDialogPage page in modeless)
        {
          // Each collected page is registered in list order, so the conditional pages above keep
          // their place in the sequence.
          RhinoPageHooks.AddNewIOptionsPageToCollection(pointerToRhinoPropertiesPanelPageCollection, page, rhinoDocRuntimeSerialNumber, false);
        }
      }
      catch(Exception ex)
      {
        Rhino.Runtime.HostUtils.ExceptionReport(ex);
      }
    }
  }
}
