using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.ObjectManager;
using Rhino.UI;
using Rhino.UI.Controls;
using Rhino.UI.ObjectManager;
using Rhino.UI.ObjectProperties;
using Xunit;
using static Rhino.Tests.NativeCore;

namespace Rhino.Tests.ObjectProperties
{
  /// <summary>
  /// The remaining properties pages and the Object Manager's block sections, reached as the host
  /// reaches them: the properties-panel hook and the Object Manager callbacks.
  /// </summary>
  public class RemainingPagesTests
  {
    static readonly Assembly UiAssembly = typeof(UserStringsPanelControl).Assembly;
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
    static long s_collection = 0x52500000;

    /// <summary>The add-sections callback the library hands the native core at start-up (ObjectManagerSections.SetHooks, from Initialize).</summary>
    static ObjectManagerSections.ObjMgrAddUiSectionsDelegate AddSectionsHook()
    {
      ObjectManagerSections.SetHooks();
      return (ObjectManagerSections.ObjMgrAddUiSectionsDelegate)Marshal.GetDelegateForFunctionPointer(
        RhcStandIn_GetHook("RHC_SetObjectManagerCallbacks.addSections"), typeof(ObjectManagerSections.ObjMgrAddUiSectionsDelegate));
    }

    static Guid SectionId(UnsafeNativeMethods.RhinoObjectManager_Node_SectionIds section) => UnsafeNativeMethods.RhinoObjectManager_Node_GetSectionId(section);

    /// <summary>Plays the user on the window the next (modal) loop shows.</summary>
    static void WhenShown<T>(Action<T> user) where T : Window
      => Application.Instance.AsyncInvoke(() => user(Application.Instance.Windows.OfType<T>().Last()));

    /// <summary>A host page collection filled by RhinoUiSystemPages' properties hook, once per default page.</summary>
    static IntPtr Collection(RhinoDoc doc, params int[] defaultPages)
    {
      var hook = UiAssembly.GetType("Rhino.UI.Runtime.RhinoUiSystemPages", true).GetMethod("AddSystemPropertiesPanelPages", Any);
      var collection = new IntPtr(++s_collection);
      foreach (var defaultPage in defaultPages)
        hook.Invoke(null, new object[] { collection, defaultPage, doc.RuntimeSerialNumber });
      return collection;
    }

    static ObjectPropertiesPage ShownPage(RhinoDoc doc, string title, int defaultPage = 0)
    {
      var page = RhinoPageHooks.PagesInCollection(Collection(doc, defaultPage)).Cast<ObjectPropertiesPage>().Single(p => p.EnglishPageTitle == title);
      var args = new ObjectPropertiesPageEventArgs(page, doc);
      Assert.True(page.ShouldDisplay(args));
      _ = page.PageControl;
      page.UpdatePage(args);
      return page;
    }

    static T AddSelected<T>(RhinoDoc doc, T obj) where T : RhinoObject
    {
      doc.Objects.AddRhinoObject(obj);
      doc.Objects.Select(obj.Id);
      return obj;
    }

    /// <summary>A hook the library handed the host (Mono hands back the library's own delegate).</summary>
    static T Hook<T>(IntPtr pointer) where T : Delegate => (T)Marshal.GetDelegateForFunctionPointer(pointer, typeof(T));

    static RhinoDoc NewDoc()
    {
      EtoApp.Ensure();
      return RhinoDoc.Create(null);
    }

    // The Light page's panel lays itself out only on Windows or Mac (HostUtils.RunningOn*),
    // so this drives the view model the page hands its panel, as the panel does: select, then set.
    [Fact]
    public void LightViewModel_SetsTheSelectedLightIntensity()
    {
      var doc = NewDoc();
      var index = doc.Lights.Add(new Light { Kind = Light.LightKind.Spot, Intensity = 0.5 });
      var vm = new Rhino.UI.ViewModels.LightsPropertiesViewModel(doc);
      vm.UpdateSelection(new[] { doc.Lights[index] });

      vm.Intensity = 1;

      Assert.Equal(1, doc.Lights[index].LightGeometry.Intensity);
    }

    // On the Texture Mapping page of a selected polysurface, Box picked as the type of
    // channel 1 makes its row report Box; the row's widget toggle shows that channel's widget.
    [Fact]
    public void TextureMappingPage_BoxOnChannelOne_RowReportsBoxAndShowsItsWidget()
    {
      var doc = NewDoc();
      AddSelected(doc, new RhinoObject { ObjectType = ObjectType.Brep });
      var page = ShownPage(doc, "Texture Mapping");
      var section = (TextureMappingSection)page.PageControl;

      ((DropDown)typeof(TextureMappingSection).GetField("m_type_dd", Any).GetValue(section)).SelectedKey = "BOX";
      var row = section.Children.OfType<MappingChannelListItem>().Single();
      typeof(Control).GetMethod("OnMouseUp", Any).Invoke(row.Children.OfType<MappingWidgetToggleButton>().Single(), new object[] { new MouseEventArgs(MouseButtons.Primary, Keys.None, Eto.Drawing.PointF.Empty) });

      var channel = Assert.Single(section.ViewModel.ChannelList);
      Assert.Equal(("1", "Box", true), (channel.Number, channel.Type, channel.WidgetShown));
    }

    // With nothing selected, a letter typed in the Viewport page's wallpaper filename box is
    // ignored: the active viewport keeps its wallpaper.
    [Fact]
    public void ViewportPage_LetterInWallpaperFilename_KeepsTheWallpaper()
    {
      var doc = NewDoc();
      var viewport = doc.Views.ActiveView.ActiveViewport;
      viewport.SetWallpaper("sky.png", false, true);
      var page = ShownPage(doc, "Viewport", 2);
      var filename = ((Container)page.PageControl).Children.OfType<TextBox>().Single(t => t.PlaceholderText == "(none)");

      typeof(Control).GetMethod("OnKeyDown", Any).Invoke(filename, new object[] { new KeyEventArgs(Keys.A, KeyEventType.KeyDown, 'a') });
      Application.Instance.RunIteration();

      Assert.Equal("sky.png", viewport.WallpaperFilename);
    }

    // On the Hatch page of a hatch whose print width comes from its layer, picking the width the
    // hatch already stores switches the hatch to that width of its own.
    [Fact]
    public void HatchPage_StoredWidthPicked_SwitchesTheHatchToItsOwnWidth()
    {
      var doc = NewDoc();
      var solid = doc.HatchPatterns.Add(HatchPattern.Defaults.Solid);
      var hatch = AddSelected(doc, new HatchObject { ObjectType = ObjectType.Hatch, Geometry = new Hatch { PatternIndex = solid } });
      hatch.Attributes.PlotWeight = 0.35;
      var page = ShownPage(doc, "Hatch Properties");
      var vm = (Rhino.UI.ViewModels.HatchObjectPropertiesViewModel)((Control)page.PageControl).DataContext;

      vm.PatternPrintWidthValue = 0.35;

      var attributes = doc.Objects.FindId(hatch.Id).Attributes;
      Assert.Equal((ObjectPlotWeightSource.PlotWeightFromObject, 0.35), (attributes.PlotWeightSource, attributes.PlotWeight));
    }

    // A scale X of 2 typed in the Block Instance page's Transform section scales the
    // selected instance's transform by 2 along X.
    [Fact]
    public void BlockInstancePage_ScalesTheInstanceAlongX()
    {
      var doc = NewDoc();
      var idef = doc.InstanceDefinitions[doc.InstanceDefinitions.Add("B", "", new RhinoObject[0])];
      var instance = AddSelected(doc, new InstanceObject { InstanceDefinition = idef });
      var page = ShownPage(doc, "Block Instance");
      var section = ((Container)page.PageControl).Children.OfType<Rhino.UI.ObjectManager.BlockInstanceTransformSection>().Single();
      var panel = new Form { Content = (Control)page.PageControl }; // the host's properties panel
      panel.Show();
      var scaleX = (Rhino.UI.Controls.NumericUpDownWithUnitParsing)typeof(Rhino.UI.ObjectManager.BlockInstanceTransformSection).GetField("m_scaling_x", Any).GetValue(section);

      scaleX.Text = "2";
      Application.Instance.RunIteration(); // the stepper reports once the typing pauses
      panel.Close();

      Assert.Equal(2, ((InstanceObject)doc.Objects.FindId(instance.Id)).InstanceXform.M00, 9);
    }

    // The host opens the per-document Properties panel, loads the library's pages through
    // the panel's load-pages hook and shows the ones the selection wants: a selected dot gives
    // buttons for Object and Dot; a click on Dot asks the host to activate it, and once the host
    // does (active-page hook) the panel shows the Dot page.
    [Fact]
    public void PropertiesPanel_ShowsAButtonPerPageAndTheActivatedPage()
    {
      var doc = NewDoc();
      AddSelected(doc, new TextDotObject { ObjectType = ObjectType.TextDot, Geometry = new TextDot("A0", Point3d.Origin) });
      Rhino.UI.DialogPanels.Core.Register();
      var panel = (PropertiesEditorPanel)Panels.GetPanel(typeof(PropertiesEditorPanel).GUID, doc);
      var viewPages = Collection(doc, 2);
      var objectPages = Collection(doc, 1, 0);
      var hooks = UnsafeNativeMethods.PropertiesEditorHooks;
      Hook<PanelViewModel.PropertiesPanelLoadPagesCallbackHandler>(hooks["LoadPages:" + panel.RuntimeId])(Guid.Empty, doc.RuntimeSerialNumber, panel.RuntimeId, viewPages, objectPages);
      var shown = RhinoPageHooks.PagesShown(objectPages, doc);
      using (var ids = new Rhino.Runtime.InteropWrappers.SimpleArrayGuid(shown.Select(RhinoPageHooks.PropertiesPageId)))
        Hook<PanelViewModel.PropertiesPanelDisplayPageCallbackHandler>(hooks["DisplayPage:" + panel.RuntimeId])(doc.RuntimeSerialNumber, panel.RuntimeId, 1, RhinoPageHooks.PropertiesPageId(shown[0]), ids.ConstPointer());

      var buttons = ((Rhino.UI.Controls.ControlGridLayout)typeof(PropertiesEditorPanel).GetProperty("NavigationButtonLayout", Any).GetValue(panel)).Items.Cast<NavigationImageView>().ToList();
      Assert.Equal(new[] { "Object", "Dot" }, buttons.Select(b => b.Instance.PageInstance.EnglishText));
      var dot = buttons[1];
      typeof(Control).GetMethod("OnMouseUp", Any).Invoke(dot, new object[] { new MouseEventArgs(MouseButtons.Primary, Keys.None, new Eto.Drawing.PointF(1, 1)) });
      var dotId = UnsafeNativeMethods.PropertiesEditorActivePageCalls.Last();
      Assert.Equal(dot.Instance.PageInstance.PageId, dotId);
      Hook<PanelViewModel.SetActivePageCallbackHandler>(hooks["ActivePage:" + panel.RuntimeId])(doc.RuntimeSerialNumber, panel.RuntimeId, dotId);

      Assert.Same(dot.Instance.PageInstance, panel.ViewModel.Current);
      Assert.Same(dot.Instance.PageInstance.ObjectPropertiesPage.PageControl, ((Panel)panel.ViewModel.Current.Control).Content);
    }

    // The host asks a holder for its sections through the add-sections hook; the Units
    // section is added once however often it is asked for, beside the Type section.
    [Fact]
    public void AddSectionsHook_AddsEachBlockSectionOnce()
    {
      EtoApp.Ensure();
      var addSections = AddSectionsHook();
      var holder = new EtoCollapsibleSectionHolder();

      addSections(holder.CppPointer, SectionId(UnsafeNativeMethods.RhinoObjectManager_Node_SectionIds.BlockDefinitionUnits));
      addSections(holder.CppPointer, SectionId(UnsafeNativeMethods.RhinoObjectManager_Node_SectionIds.BlockDefinitionType));
      addSections(holder.CppPointer, SectionId(UnsafeNativeMethods.RhinoObjectManager_Node_SectionIds.BlockDefinitionUnits));

      Assert.Collection(holder.Sections,
        s => Assert.IsType<ObjectManagerBlockDefinitionUnitsSection>(s),
        s => Assert.IsType<ObjectManagerBlockDefinitionTypeSection>(s));
    }

    // In the block definition properties dialog, millimetres -> inches with "maintain object
    // sizes" chosen in the rescale prompt hands the node the new units and the scale-geometry mode.
    [Fact]
    public void BlockUnitsSection_MillimetresToInchesWithScaling_WritesUnitsAndScaleMode()
    {
      var doc = NewDoc();
      var addSections = AddSectionsHook();
      Rhino.ObjectManager.ObjectManager.AddSectionsCallback = (holder, id) => addSections(holder, id);
      var idef = doc.InstanceDefinitions[doc.InstanceDefinitions.Add("B", "", new RhinoObject[0])];
      var node = new ObjectManagerNode(UnsafeNativeMethods.RhinoObjectManager_GetNodeId(UnsafeNativeMethods.ObjectManager_NodeIds.Block_Instance), idef);
      node.SectionIds.Add(SectionId(UnsafeNativeMethods.RhinoObjectManager_Node_SectionIds.BlockDefinitionUnits));
      node.SetParameter("block-def-units", (int)UnitSystem.Millimeters);

      WhenShown<ModalBlockDefinitionPropertiesDlg>(dialog =>
      {
        WhenShown<Rhino.UI.Internal.OptionsPages.ScaleGeometryDialog>(prompt =>
        {
          prompt.Children.OfType<RadioButton>().Last().Checked = true;
          prompt.DefaultButton.PerformClick();
        });
        dialog.Children.OfType<UnitSystemDropDown>().Single().SelectedKey = ((int)UnitSystem.Inches).ToString();
        dialog.DefaultButton.PerformClick();
      });

      Assert.True(ModalBlockDefinitionPropertiesDlg.Edit(doc.RuntimeSerialNumber, new[] { node }));
      Assert.Equal((int)UnitSystem.Inches, node.GetParameter("block-def-units"));
      Assert.Equal(2, node.GetParameter("block-def-units-scale-mode"));
    }
  }
}
