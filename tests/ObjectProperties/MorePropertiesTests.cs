using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI;
using Rhino.UI.ObjectProperties;
using Xunit;

namespace Rhino.Tests.ObjectProperties
{
  /// <summary>
  /// Further properties pages, each taken from the library's properties-panel hook as the host
  /// asks for them, with the change checked on the document.
  /// </summary>
  public class MorePropertiesTests
  {
    static readonly Assembly UiAssembly = typeof(UserStringsPanelControl).Assembly;
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
    static long s_collection = 0x4D500000;

    static IntPtr CollectionFromHook(RhinoDoc doc, int defaultPage)
    {
      var hook = UiAssembly.GetType("Rhino.UI.Runtime.RhinoUiSystemPages", true).GetMethod("AddSystemPropertiesPanelPages", Any);
      var collection = new IntPtr(++s_collection);
      hook.Invoke(null, new object[] { collection, defaultPage, doc.RuntimeSerialNumber });
      return collection;
    }

    static IList<object> PagesFromHook(RhinoDoc doc, int defaultPage) => RhinoPageHooks.PagesInCollection(CollectionFromHook(doc, defaultPage));

    static ObjectPropertiesPage ShownPage(RhinoDoc doc, int defaultPage, string title)
    {
      var page = PagesFromHook(doc, defaultPage).Cast<ObjectPropertiesPage>().Single(p => p.EnglishPageTitle == title);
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

    static RhinoDoc NewDoc()
    {
      EtoApp.Ensure();
      return RhinoDoc.Create(null);
    }

    // The Object page's Hyperlink row opens the hyperlink dialog; the address typed there and
    // accepted with OK becomes the selected object's URL. "Multiple Viewports..." opens the
    // per-viewport display mode dialog; "Shaded" picked in the Top row becomes the Top override.
    [Fact]
    public void ObjectPageDialogs_SetTheObjectUrlAndTopDisplayMode()
    {
      var doc = NewDoc();
      var top = doc.Views.ActiveView;
      var curve = AddSelected(doc, new RhinoObject { ObjectType = ObjectType.Curve });
      var page = ShownPage(doc, 1, "Object");
      var vm = ((ObjectPropertiesPanel)page.PageControl).ViewModel;

      Application.Instance.AsyncInvoke(() =>
      {
        var dialog = Application.Instance.Windows.OfType<Rhino.UI.Forms.Internal.HyperlinkDialog>().Last();
        dialog.Children.OfType<TextBox>().Single().Text = "https://example.com/part";
        dialog.DefaultButton.PerformClick();
      });
      vm.SetUrlClick();

      Assert.Equal("https://example.com/part", curve.Attributes.Url);

      Application.Instance.AsyncInvoke(() =>
      {
        var dialog = Application.Instance.Windows.OfType<Rhino.UI.Forms.CommandDialog>().Last(w => w.Visible);
        var grid = dialog.Children.OfType<GridView>().Single();
        var row = grid.DataStore.Cast<object>().Single(r => (string)r.GetType().GetProperty("ViewportName").GetValue(r) == "Top");
        // the platform makes the row's drop-down cell and hands it the row
        var dropDown = (DropDown)((CustomCell)grid.Columns[1].DataCell).CreateCell(new CellEventArgs(grid, null, 0, 1, row, CellStates.None, null));
        dropDown.DataContext = row;
        dropDown.SelectedIndex = dropDown.DataStore.Cast<string>().ToList().IndexOf("Shaded");
        dialog.DefaultButton.PerformClick();
      });
      vm.DisplayOverrideSelectedIndex = vm.DisplayOverrideSourceItems.Count - 1;
      vm.ShowDisplayOverrideDialog();

      Assert.Equal(Rhino.Display.DisplayModeDescription.ShadedId, curve.Attributes.GetDisplayModeOverride(top.ActiveViewportID));
    }

    // The Object page's layer picker opens its tree with the child under its parent; picking
    // the child moves the selected object to that layer.
    [Fact]
    public void ObjectPageLayerPicker_ShowsNestedLayersAndMovesTheObject()
    {
      var doc = NewDoc();
      var parent = doc.Layers.Add(new Layer { Name = "Parent" });
      var child = doc.Layers.Add(new Layer { Name = "Child", ParentLayerId = doc.Layers[parent].Id });
      var curve = AddSelected(doc, new RhinoObject { ObjectType = ObjectType.Curve });
      var page = ShownPage(doc, 1, "Object");
      var picker = ((Container)page.PageControl).Children.OfType<LayerDropDown>().Single();

      typeof(Control).GetMethod("OnMouseDown", Any).Invoke(picker, new object[] { new MouseEventArgs(MouseButtons.Primary, Keys.None, Eto.Drawing.PointF.Empty) });
      var grid = Application.Instance.Windows.Last().Children.OfType<TreeGridView>().Single();
      var parentItem = ((IEnumerable<object>)grid.DataStore).OfType<Rhino.UI.Forms.LayerTreeGridItem>().Single(i => i.Index == parent);
      var childItem = parentItem.Children.Cast<Rhino.UI.Forms.LayerTreeGridItem>().Single(i => i.Index == child);
      grid.SelectedItem = childItem;

      Assert.Equal(child, curve.Attributes.LayerIndex);
    }

    // With nothing selected, the lens length typed on the Viewport page reaches the active
    // viewport once the page's queued change runs.
    [Fact]
    public void ViewportPage_SetsTheActiveViewportLens()
    {
      var doc = NewDoc();
      var viewport = doc.Views.ActiveView.ActiveViewport;
      viewport.ChangeToPerspectiveProjection(true, 50);
      var page = ShownPage(doc, 2, "Viewport");
      var vm = ((ViewportPropertiesPanel)page.PageControl).ViewModel;

      vm.LensLength = 35;
      Application.Instance.RunIteration();

      Assert.Equal(35, viewport.Camera35mmLensLength);
    }

    // With a detail active on a layout, a 1:50 scale typed on its Viewport page sets the
    // detail's page-to-model ratio.
    [Fact]
    public void DetailViewportPage_SetsTheActiveDetailScale()
    {
      var doc = NewDoc();
      var layout = doc.Views.AddPageView("Sheet 1");
      doc.Views.ActiveView = layout;
      var detail = new DetailViewObject { Geometry = new DetailView(), ParentPageView = layout };
      doc.Objects.AddRhinoObject(detail);
      detail.IsActive = true;
      var page = ShownPage(doc, 0, "Viewport Properties");
      var vm = (DetailViewViewModel)((Control)page.PageControl).DataContext;

      vm.ModelLengthInModelUnits = 50;

      Assert.Equal(1.0 / 50, ((DetailViewObject)doc.Objects.FindId(detail.Id)).DetailGeometry.PageToModelRatio, 9);
    }

    // With a layout active, the Layout page renames the layout's main viewport (its tab).
    [Fact]
    public void LayoutPage_RenamesTheActiveLayout()
    {
      var doc = NewDoc();
      var layout = doc.Views.AddPageView("Sheet 1");
      doc.Views.ActiveView = layout;
      var page = ShownPage(doc, 0, "Layout Properties");
      var vm = (LayoutViewViewModel)((Control)page.PageControl).DataContext;

      vm.Name = "Sheet 2";

      Assert.Equal("Sheet 2", layout.MainViewport.Name);
    }

    // Locking the selected detail on the Detail View page locks its projection.
    [Fact]
    public void DetailPage_LocksTheSelectedDetail()
    {
      var doc = NewDoc();
      var layout = doc.Views.AddPageView("Sheet 1");
      doc.Views.ActiveView = layout;
      var detail = AddSelected(doc, new DetailViewObject { Geometry = new DetailView(), ParentPageView = layout });
      var page = ShownPage(doc, 0, "Detail View");
      var vm = (Rhino.UI.ViewModels.DetailPropertiesViewModel)((Control)page.PageControl).DataContext;

      vm.Locked = true;

      Assert.True(((DetailViewObject)doc.Objects.FindId(detail.Id)).DetailGeometry.IsProjectionLocked);
    }

    // A selected linear dimension brings up the Linear Dimension page alone among the
    // annotation pages, and the page fills from it.
    [Fact]
    public void LinearDimensionSelected_ShowsOnlyTheLinearDimensionPage()
    {
      var doc = NewDoc();
      AddSelected(doc, new LinearDimensionObject { ObjectType = ObjectType.Annotation, Geometry = new LinearDimension() });

      var shown = RhinoPageHooks.PagesShown(CollectionFromHook(doc, 0), doc).Select(p => p.EnglishPageTitle).ToList();

      Assert.Contains("Linear Dimension", shown);
      Assert.DoesNotContain("Text", shown);
      Assert.DoesNotContain("Angular Dimension", shown);
      Assert.DoesNotContain("Radial Dimension", shown);
      Assert.NotNull(ShownPage(doc, 0, "Linear Dimension").PageControl);
    }

    // With no blocks in the document, a selected leader's arrowhead reads as its type, and "Dot"
    // picked from the arrowhead list becomes the leader's arrowhead.
    [Fact]
    public void LeaderArrowhead_PicksATypeWithoutBlocks()
    {
      var doc = NewDoc();
      var style = doc.DimStyles[0];
      var leader = new Leader { LeaderArrowType = DimensionStyle.ArrowType.SolidTriangle, DimensionStyleId = style.Id, ParentDimensionStyle = style, Font = style.Font, FirstCharFont = style.Font };
      var obj = AddSelected(doc, new LeaderObject { ObjectType = ObjectType.Annotation, Geometry = leader });
      var vm = new Rhino.UI.ViewModels.LeaderV9ViewModel(1, doc, new AnnotationObjectBase[] { obj }, Rhino.UI.ViewModels.Cep.Properties);

      Assert.Equal("SolidTriangle", vm.ArrowheadType);
      vm.ArrowheadType = "Dot";

      Assert.Equal(DimensionStyle.ArrowType.Dot, ((Leader)doc.Objects.FindId(obj.Id).Geometry).LeaderArrowType);
    }

    // An underlined Arial run of a text opens in the annotation test dialog's document with its
    // font and styles on its paragraph, where an edit reads them back.
    [Fact]
    public void AnnotationTestDialog_KeepsTheFontOfARun()
    {
      EtoApp.Ensure();
      var text = new TextEntity();
      text.SetTextRuns(new[] { new TextRun(new Font("Arial") { Underlined = true }, 1, 0.5, System.Drawing.Color.Black, false, false, true, false, "Hi") });
      var paragraph = (Eto.ExtendedRichTextArea.Model.ParagraphElement)new Rhino.UI.AnnotationsUI.AnnotationTestDialogLexicalViewModel(text).Document.Single();

      Assert.Equal("Arial", paragraph.Attributes?.Font?.FamilyName);
      Assert.True(paragraph.Attributes.Underline);
    }

    // Two leaders of differing styles have no shared parent style; the mask color then reads as
    // not overridden.
    [Fact]
    public void LeadersOfDifferingStyles_ReadTheMaskColorAsNotOverridden()
    {
      var doc = NewDoc();
      var objs = new[] { doc.DimStyles[0], doc.DimStyles[doc.DimStyles.Add(new DimensionStyle { Name = "Other" }, false)] }
        .Select(s => AddSelected(doc, new LeaderObject { ObjectType = ObjectType.Annotation, Geometry = new Leader { DimensionStyleId = s.Id, ParentDimensionStyle = s, Font = s.Font, FirstCharFont = s.Font } }))
        .ToArray<AnnotationObjectBase>();
      var vm = new Rhino.UI.ViewModels.LeaderV9ViewModel(1, doc, objs, Rhino.UI.ViewModels.Cep.Properties);

      Assert.False(vm.IsMaskColorOverriden);
      Assert.False(new Rhino.UI.ViewModels.RLeaderViewModel(1, doc, objs, Rhino.UI.ViewModels.Cep.Properties).IsMaskColorOverriden);
    }

    // A selected centermark brings up the Center-mark page (the older annotation base).
    [Fact]
    public void CentermarkSelected_ShowsTheCentermarkPage()
    {
      var doc = NewDoc();
      AddSelected(doc, new CentermarkObject { ObjectType = ObjectType.Annotation, Geometry = new Centermark() });

      Assert.NotNull(ShownPage(doc, 0, "Center-mark").PageControl);
    }

    // A rotation typed on the Hatch page replaces the selected hatch with one turned by
    // that angle (degrees on the page, radians on the hatch).
    [Fact]
    public void HatchPage_RotatesTheSelectedHatch()
    {
      var doc = NewDoc();
      var hatch = AddSelected(doc, new HatchObject { ObjectType = ObjectType.Hatch, Geometry = new Hatch() });
      var page = ShownPage(doc, 0, "Hatch Properties");
      var vm = (Rhino.UI.ViewModels.HatchObjectPropertiesViewModel)((Control)page.PageControl).DataContext;

      vm.HatchRotation = 45;

      var rotated = (HatchObject)doc.Objects.FindId(hatch.Id);
      Assert.Equal(Math.PI / 4, rotated.HatchGeometry.PatternRotation, 9);
    }

    // The name typed on the Clipping Plane page lands on the selected clipping plane.
    [Fact]
    public void ClippingPlanePage_NamesTheSelectedPlane()
    {
      var doc = NewDoc();
      var plane = AddSelected(doc, new ClippingPlaneObject { ObjectType = ObjectType.ClipPlane, Geometry = new ClippingPlaneSurface() });
      var page = ShownPage(doc, 0, "Clipping Plane Properties");
      var vm = (Rhino.UI.ViewModels.ClippingPlaneObjectPropertiesViewModel)((Control)page.PageControl).DataContext;

      vm.NameAttribute = "Cut A";

      Assert.Equal("Cut A", doc.Objects.FindId(plane.Id).Attributes.Name);
    }

    // A clipping plane whose annotation style is gone takes the current style ("Main") when its
    // page is shown, though a deleted style sits before it in the table.
    [Fact]
    public void ClippingPlanePage_GivesAPlaneWithAMissingStyleTheCurrentStyle()
    {
      var doc = NewDoc();
      doc.DimStyles[doc.DimStyles.Add(new DimensionStyle { Name = "Old" }, false)].IsDeleted = true;
      var main = doc.DimStyles.Add(new DimensionStyle { Name = "Main" }, false);
      doc.DimStyles.Add(new DimensionStyle { Name = "Other" }, false);
      doc.DimStyles.SetCurrent(main, true);
      var plane = AddSelected(doc, new ClippingPlaneObject { ObjectType = ObjectType.ClipPlane, Geometry = new ClippingPlaneSurface { DimensionStyleId = Guid.NewGuid() } });

      ShownPage(doc, 0, "Clipping Plane Properties");

      Assert.Equal(doc.DimStyles[main].Id, ((ClippingPlaneObject)doc.Objects.FindId(plane.Id)).ClippingPlaneGeometry.DimensionStyleId);
    }

    // While the Clipping Plane page picks the objects it clips, the selection is cleared; the page
    // stays listed then, though no clipping plane is selected.
    [Fact]
    public void ClippingPlanePage_StaysListedWhileItPicksObjects()
    {
      var doc = NewDoc();
      AddSelected(doc, new ClippingPlaneObject { ObjectType = ObjectType.ClipPlane, Geometry = new ClippingPlaneSurface() });
      var page = ShownPage(doc, 0, "Clipping Plane Properties");
      var vm = (Rhino.UI.ViewModels.ClippingPlaneObjectPropertiesViewModel)((Control)page.PageControl).DataContext;
      var listed = new List<bool>();
      EventHandler<RhinoDeselectAllObjectsEventArgs> deselected = (s, a) => listed.Add(page.ShouldDisplay(new ObjectPropertiesPageEventArgs(page, doc)));
      RhinoDoc.DeselectAllObjects += deselected;
      try
      {
        vm.AddObjects();
      }
      finally
      {
        RhinoDoc.DeselectAllObjects -= deselected;
      }

      Assert.Equal(new[] { true }, listed);
    }

    // The Object Manager's Transform section of an instance scaled by 2 and turned 30 degrees
    // about Y shows a Y rotation of 30.
    [Fact]
    public void ObjectManagerTransformSection_ShowsTheTurnOfAScaledInstance()
    {
      EtoApp.Ensure();
      var node = new Rhino.ObjectManager.ObjectManagerNode(UnsafeNativeMethods.RhinoObjectManager_GetNodeId(UnsafeNativeMethods.ObjectManager_NodeIds.BlockInstanceNode), null);
      node.SetParameter("block-ref-supports-ui", true);
      node.SetParameter("block-ref-transform", Transform.Rotation(Math.PI / 6, Vector3d.YAxis, Point3d.Origin) * Transform.Scale(Point3d.Origin, 2));
      var section = new Rhino.UI.ObjectManager.ObjectManagerBlockInstanceTransformSection();
      section.NodeAccess = new Rhino.UI.ObjectManager.ModalBlockDefinititionPropertiesNodeAccess(0, new[] { node });

      section.DisplayData();

      var rotationY = (Rhino.UI.Controls.NumericUpDownWithUnitParsing)typeof(Rhino.UI.ObjectManager.ObjectManagerBlockInstanceTransformSection).GetField("m_rotation_y", Any).GetValue(section);
      Assert.Equal(30, rotationY.Value, 6);
    }

    // The Object Manager's block definition section, shown for "Door" and then for "Door" with
    // "Window" (differing: empty box), keeps both descriptions when focus leaves the untouched box.
    [Fact]
    public void BlockDefinitionSection_LeavingTheDescriptionKeepsDifferingDescriptions()
    {
      var doc = NewDoc();
      var nodes = new[] { "Door", "Window" }.Select(d =>
      {
        var node = new Rhino.ObjectManager.ObjectManagerNode(UnsafeNativeMethods.RhinoObjectManager_GetNodeId(UnsafeNativeMethods.ObjectManager_NodeIds.DefinitionNodeType), null);
        node.SetParameter("block-def-name", "B");
        node.SetParameter("block-def-description", d);
        return node;
      }).ToArray();
      var section = new Rhino.UI.ObjectManager.ObjectManagerBlockDefinitionPropertiesSection();
      section.NodeAccess = new Rhino.UI.ObjectManager.ModalBlockDefinititionPropertiesNodeAccess(doc.RuntimeSerialNumber, nodes.Take(1).ToArray());
      section.DisplayData();
      section.NodeAccess = new Rhino.UI.ObjectManager.ModalBlockDefinititionPropertiesNodeAccess(doc.RuntimeSerialNumber, nodes);
      section.DisplayData();

      typeof(Control).GetMethod("OnLostFocus", Any).Invoke(section.Children.OfType<TextArea>().Single(), new object[] { EventArgs.Empty });

      Assert.Equal(new object[] { "Door", "Window" }, nodes.Select(n => n.GetParameter("block-def-description")));
    }

    // "Used By" from the Object Manager callback lists each definition (by name, descending)
    // with the definitions that contain it, one row per container.
    [Fact]
    public void UsedByCallback_ListsTheContainersOfEachDefinition()
    {
      var doc = NewDoc();
      var inner = doc.InstanceDefinitions[doc.InstanceDefinitions.Add("Inner", "", new RhinoObject[0])];
      doc.InstanceDefinitions.Add("Outer", "", new RhinoObject[] { new InstanceObject { InstanceDefinition = inner } });
      doc.InstanceDefinitions.Add("Frame", "", new RhinoObject[] { new InstanceObject { InstanceDefinition = inner } });
      var outer = doc.InstanceDefinitions.Find("Outer");

      var rows = new List<string>();
      Application.Instance.AsyncInvoke(() =>
      {
        var dialog = Application.Instance.Windows.OfType<Dialog<bool>>().Last();
        var grid = dialog.Children.OfType<TreeGridView>().Single();
        foreach (Rhino.UI.ObjectManager.ObjectManagerBlockReferenceListDlg.BlockReferenceGridItem item in (TreeGridItemCollection)grid.DataStore)
          rows.Add(item.Name + "," + item.UsedBy);
        dialog.Close();
      });
      var callback = UiAssembly.GetType("Rhino.UI.ObjectManager.ObjectManagerSections", true).GetMethod("OnObjectManagerBlockDefinitionUsedBy", Any);
      using (var ids = new Rhino.Runtime.InteropWrappers.SimpleArrayGuid(new[] { inner.Id, outer.Id }))
        callback.Invoke(null, new object[] { doc.RuntimeSerialNumber, ids.ConstPointer() });

      Assert.Equal(new[] { "Outer,", "Inner,Outer", ",Frame" }, rows);
    }

  }
}
