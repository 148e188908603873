using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.Runtime.InteropWrappers;
using Rhino.UI;
using Rhino.UI.ObjectManager;
using Rhino.UI.ObjectProperties;
using Xunit;

namespace Rhino.Tests.ObjectProperties
{
  /// <summary>
  /// The properties pages as the host uses them: it asks the library's hook for its pages, shows
  /// the ones whose ShouldDisplay accepts the selection and updates them; the Object Manager
  /// dialogs open from the callbacks the library registers.
  /// </summary>
  public class ObjectPropertiesTests
  {
    static readonly Assembly UiAssembly = typeof(UserStringsPanelControl).Assembly;
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
    static long s_collection = 1000;

    /// <summary>A host page collection filled by RhinoUiSystemPages' properties hook, once per default page.</summary>
    static IntPtr CollectionFromHook(RhinoDoc doc, params int[] defaultPages)
    {
      var hook = UiAssembly.GetType("Rhino.UI.Runtime.RhinoUiSystemPages", true).GetMethod("AddSystemPropertiesPanelPages", Any);
      var collection = new IntPtr(++s_collection);
      foreach (var defaultPage in defaultPages)
        hook.Invoke(null, new object[] { collection, defaultPage, doc.RuntimeSerialNumber });
      return collection;
    }

    static IList<object> PagesFromHook(RhinoDoc doc, int defaultPage) => RhinoPageHooks.PagesInCollection(CollectionFromHook(doc, defaultPage));

    static RhinoObject AddSelected(RhinoDoc doc, RhinoObject obj)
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

    // Name, layer, colour, linetype and print width set on the Object page land on both
    // selected objects' attributes.
    [Fact]
    public void ObjectPage_WritesTheAttributesOfTheSelection()
    {
      var doc = NewDoc();
      var l2 = doc.Layers.Add(new Layer { Name = "L2" });
      doc.Linetypes.LoadDefaultLinetypes(true);
      var dashed = doc.Linetypes.Add(new Linetype { Name = "Dashed" });
      var a = AddSelected(doc, new RhinoObject { ObjectType = ObjectType.Curve });
      var b = AddSelected(doc, new RhinoObject { ObjectType = ObjectType.Curve });

      var page = (ObjectPropertiesPage)PagesFromHook(doc, 1).Single();
      var args = new ObjectPropertiesPageEventArgs(page, doc);
      Assert.True(page.ShouldDisplay(args));
      var vm = ((ObjectPropertiesPanel)page.PageControl).ViewModel;
      page.UpdatePage(args);

      vm.ObjectName = "Bolt";
      vm.LayerIndex = l2;
      vm.DisplayColorItems[vm.DisplayColorItems.Count - 1].Color = Eto.Drawing.Colors.Red;
      vm.DisplayColorSelectedIndex = vm.DisplayColorItems.Count - 1;
      vm.LinetypeIndex = vm.LineTypeItems.IndexOf(vm.LineTypeItems.First(i => i.Text == "Dashed"));
      vm.PrintWidthText = "0.5";

      foreach (var obj in new[] { a, b })
      {
        var attributes = obj.Attributes;
        Assert.Equal("Bolt", attributes.Name);
        Assert.Equal(l2, attributes.LayerIndex);
        Assert.Equal(ObjectColorSource.ColorFromObject, attributes.ColorSource);
        Assert.Equal(System.Drawing.Color.Red.ToArgb(), attributes.ObjectColor.ToArgb());
        Assert.Equal(ObjectLinetypeSource.LinetypeFromObject, attributes.LinetypeSource);
        Assert.Equal(dashed, attributes.LinetypeIndex);
        Assert.Equal(ObjectPlotWeightSource.PlotWeightFromObject, attributes.PlotWeightSource);
        Assert.Equal(0.5, attributes.PlotWeight);
      }
    }

    // Empty selection: the Object page clears its selection instead of updating from it.
    [Fact]
    public void ObjectPage_EmptySelection_ClearsThePageSelection()
    {
      var doc = NewDoc();
      AddSelected(doc, new RhinoObject { ObjectType = ObjectType.Curve });
      var page = (ObjectPropertiesPage)PagesFromHook(doc, 1).Single();
      var vm = ((ObjectPropertiesPanel)page.PageControl).ViewModel;
      page.UpdatePage(new ObjectPropertiesPageEventArgs(page, doc));
      Assert.Single(vm.SelectedObjects);

      doc.Objects.UnselectAll();
      page.UpdatePage(new ObjectPropertiesPageEventArgs(page, doc));

      Assert.Empty(vm.SelectedObjects);
    }

    // The Dot page, from the classic page list, writes new text onto the selected dot; with a
    // second dot of other text selected as well, the page's text reads "(varies)".
    [Fact]
    public void DotPage_ChangesTheDotText()
    {
      var doc = NewDoc();
      var dot = new TextDot("A0", Point3d.Origin);
      AddSelected(doc, new TextDotObject { ObjectType = ObjectType.TextDot, Geometry = dot });

      var page = PagesFromHook(doc, 0).Cast<ObjectPropertiesPage>().Single(p => p.EnglishPageTitle == "Dot");
      Assert.True(page.ShouldDisplay(new ObjectPropertiesPageEventArgs(page, doc)));
      var vm = (Rhino.UI.ViewModels.TextDotViewModel)((Control)page.PageControl).DataContext;
      page.UpdatePage(new ObjectPropertiesPageEventArgs(page, doc));
      vm.Text = "A1";

      Assert.Equal("A1", dot.Text);

      AddSelected(doc, new TextDotObject { ObjectType = ObjectType.TextDot, Geometry = new TextDot("B7", Point3d.Origin) });
      page.UpdatePage(new ObjectPropertiesPageEventArgs(page, doc));
      Assert.Equal("(varies)", ((Container)page.PageControl).Children.OfType<TextArea>().First().Text);
    }

    // The Dot page's view model on two selected dots of differing text and height: "A0" at 14
    // and the second, "B7" at 20.
    static Rhino.UI.ViewModels.TextDotViewModel DotPageOnTwoDots(out TextDot second)
    {
      var doc = NewDoc();
      second = new TextDot("B7", Point3d.Origin) { FontHeight = 20 };
      AddSelected(doc, new TextDotObject { ObjectType = ObjectType.TextDot, Geometry = new TextDot("A0", Point3d.Origin) { FontHeight = 14 } });
      AddSelected(doc, new TextDotObject { ObjectType = ObjectType.TextDot, Geometry = second });

      var page = PagesFromHook(doc, 0).Cast<ObjectPropertiesPage>().Single(p => p.EnglishPageTitle == "Dot");
      var vm = (Rhino.UI.ViewModels.TextDotViewModel)((Control)page.PageControl).DataContext;
      page.UpdatePage(new ObjectPropertiesPageEventArgs(page, doc));
      return vm;
    }

    // Two dots of differing text and height: the first dot's text and height, entered on the
    // Dot page, land on both dots.
    [Fact]
    public void DotPage_GivesDotsOfDifferingValuesTheFirstDotsValues()
    {
      var vm = DotPageOnTwoDots(out var second);
      vm.Text = "A0";
      vm.PixelHeight = 14;

      Assert.Equal("A0", second.Text);
      Assert.Equal(14, second.FontHeight);
      Assert.Equal("A0", vm.Text);
    }

    // Two dots of differing text and height: a dot made from the page's state on the second dot
    // keeps that dot's own text and height.
    [Fact]
    public void DotPage_DotFromCurrentStateKeepsTheValuesThatVary()
    {
      var vm = DotPageOnTwoDots(out var second);
      var dot = vm.CreateDotFromCurrentState(second);

      Assert.Equal("B7", dot.Text);
      Assert.Equal(20, dot.FontHeight);
    }

    // A dot of blank face and height 2 selected after one in "Times" at 14: the page reads, and a
    // dot made from its state takes, the blank face's "Arial", not the earlier "Times"; the height
    // reads 2, not 14.
    [Fact]
    public void DotPage_BlankFaceAndSmallHeightAfterAnotherDot_DropTheEarlierValues()
    {
      var doc = NewDoc();
      AddSelected(doc, new TextDotObject { ObjectType = ObjectType.TextDot, Geometry = new TextDot("A0", Point3d.Origin) { FontFace = "Times" } });
      var page = PagesFromHook(doc, 0).Cast<ObjectPropertiesPage>().Single(p => p.EnglishPageTitle == "Dot");
      var vm = (Rhino.UI.ViewModels.TextDotViewModel)((Control)page.PageControl).DataContext;
      page.UpdatePage(new ObjectPropertiesPageEventArgs(page, doc));

      doc.Objects.UnselectAll();
      var blank = new TextDot("B7", Point3d.Origin) { FontFace = "", FontHeight = 2 };
      AddSelected(doc, new TextDotObject { ObjectType = ObjectType.TextDot, Geometry = blank });
      page.UpdatePage(new ObjectPropertiesPageEventArgs(page, doc));

      Assert.Equal("Arial", vm.FontFace);
      Assert.Equal("Arial", vm.CreateDotFromCurrentState(blank).FontFace);
      Assert.Equal(2, vm.PixelHeight);
    }

    // Attribute user text: a key added on the page lands on every selected object, and removing
    // it takes it off again.
    [Fact]
    public void UserTextPage_AddsAndRemovesKeys()
    {
      var doc = NewDoc();
      var a = AddSelected(doc, new RhinoObject { ObjectType = ObjectType.Curve });
      var b = AddSelected(doc, new RhinoObject { ObjectType = ObjectType.Mesh });
      var page = new UserStringsObjectPropertiesPage();
      var control = (UserStringsPanelControl)page.PageControl;
      page.UpdatePage(new ObjectPropertiesPageEventArgs(page, doc));

      Assert.True(control.SetUserText("Material", "Steel"));
      Assert.Equal("Steel", a.Attributes.GetUserString("Material"));
      Assert.Equal("Steel", b.Attributes.GetUserString("Material"));
      Assert.Equal(new[] { "Material" }, control.FilterCollection.Select(i => i.Key));

      Assert.True(control.DeleteUserText("Material"));
      Assert.Null(a.Attributes.GetUserString("Material"));
      Assert.Null(b.Attributes.GetUserString("Material"));
      Assert.Empty(control.FilterCollection);
    }

    // A mixed selection keeps the pages every object shares: the block page asks for blocks only.
    [Fact]
    public void MixedSelection_ShowsOnlyThePagesSharedByAllObjects()
    {
      var doc = NewDoc();
      var idef = doc.InstanceDefinitions[doc.InstanceDefinitions.Add("B", "", new RhinoObject[0])];
      AddSelected(doc, new InstanceObject { InstanceDefinition = idef });
      var collection = CollectionFromHook(doc, 1, 0);
      var shown = RhinoPageHooks.PagesShown(collection, doc).Select(p => p.EnglishPageTitle).ToList();
      Assert.Contains("Block Instance", shown);
      Assert.Contains("Object", shown);

      AddSelected(doc, new RhinoObject { ObjectType = ObjectType.Curve });

      shown = RhinoPageHooks.PagesShown(collection, doc).Select(p => p.EnglishPageTitle).ToList();
      Assert.DoesNotContain("Block Instance", shown);
      Assert.Contains("Object", shown);
    }

    // "Count Blocks" from the Object Manager callback lists each definition with its
    // top-level, nested and total use.
    [Fact]
    public void CountBlocksCallback_ListsUseCountsPerDefinition()
    {
      var doc = NewDoc();
      var inner = doc.InstanceDefinitions[doc.InstanceDefinitions.Add("Inner", "", new RhinoObject[0])];
      var outer = doc.InstanceDefinitions[doc.InstanceDefinitions.Add("Outer", "", new RhinoObject[] { new InstanceObject { InstanceDefinition = inner } })];
      doc.Objects.AddRhinoObject(new InstanceObject { InstanceDefinition = inner });
      doc.Objects.AddRhinoObject(new InstanceObject { InstanceDefinition = inner });
      doc.Objects.AddRhinoObject(new InstanceObject { InstanceDefinition = outer });

      var rows = new List<string>();
      // What the user sees once the dialog has loaded; closing it ends the modal loop.
      Application.Instance.AsyncInvoke(() =>
      {
        var dialog = Application.Instance.Windows.OfType<Dialog<bool>>().Last();
        var grid = dialog.Children.OfType<TreeGridView>().Single();
        foreach (ObjectManagerBlockReferenceCountDlg.BlockReferenceGridItem item in (TreeGridItemCollection)grid.DataStore)
          rows.Add(string.Join(",", item.Name, item.TopLevel, item.Nested, item.Total));
        dialog.Close();
      });
      var callback = UiAssembly.GetType("Rhino.UI.ObjectManager.ObjectManagerSections", true).GetMethod("OnObjectManagerBlockDefinitionCount", Any);
      using (var ids = new SimpleArrayGuid(new[] { inner.Id, outer.Id }))
        callback.Invoke(null, new object[] { doc.RuntimeSerialNumber, ids.ConstPointer() });

      Assert.Equal(new[] { "Outer,1,0,1", "Inner,2,1,3" }, rows);
    }
  }
}
