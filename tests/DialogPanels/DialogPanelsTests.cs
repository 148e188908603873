using System;
using System.Linq;
using System.Reflection;
using Rhino.ApplicationSettings;
using Rhino.DocObjects;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.UI.DialogPanels;
using Rhino.UI.ViewModels;
using Xunit;

namespace Rhino.Tests.DialogPanels
{
  /// <summary>
  /// The dialog panels as the host reaches them: Core.Register puts them in the host's panel
  /// registry, the host creates a registered panel for a document, and named callbacks open the
  /// command dialogs through CallsFromCpp.
  /// </summary>
  public class DialogPanelsTests
  {
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    /// <summary>A document with the layers Default (current) and A.</summary>
    static RhinoDoc NewDoc()
    {
      EtoApp.Ensure();
      var doc = RhinoDoc.Create(null);
      doc.Layers.Add(new Layer { Name = "A" });
      return doc;
    }

    /// <summary>The panel the host creates for the document from Core.Register's registration.</summary>
    static T OpenPanel<T>(RhinoDoc doc)
    {
      Core.Register();
      return (T)Panels.GetPanel(typeof(T).GUID, doc);
    }

    static Layer Live(RhinoDoc doc, string name) => doc.Layers.FirstOrDefault(l => !l.IsDeleted && l.Name == name);

    // The Layers panel lists the two layers, adds a third, renames it, makes it current and
    // deletes A; the document's layer table shows each change.
    [Fact]
    public void LayersPanelEditsTheDocumentLayerTable()
    {
      var doc = NewDoc();
      OpenPanel<LayersPanel>(doc);
      var vm = LayersPanelViewModel.TryGetFromDocument(doc);
      vm.FillCollection();
      Assert.Equal(2, vm.LayerItemCollection.LayerItemCount());

      vm.CreateNewLayer(Live(doc, "A"));
      Assert.Equal(3, doc.Layers.ActiveCount);
      var added = doc.Layers.Last();

      var item = vm.LayerItemCollection.FindLayerItem(added.Index);
      item.DisplayName = "B";
      Assert.True(vm.ChangeLayerName(item));
      Assert.Equal("B", doc.Layers[added.Index].Name);

      vm.ChangeCurrentLayer(doc.Layers[added.Index]);
      Assert.Equal(added.Index, doc.Layers.CurrentLayerIndex);

      vm.SelectedItems = new object[] { vm.LayerItemCollection.FindLayerItem(Live(doc, "A").Index) };
      vm.DeleteLayer();
      Assert.Null(Live(doc, "A"));
      Assert.Equal(2, doc.Layers.ActiveCount);
    }

    // The current layer is not deleted, and an empty name leaves the layer's name as it was.
    [Fact]
    public void LayersPanelKeepsTheCurrentLayerAndRefusesAnEmptyName()
    {
      var doc = NewDoc();
      OpenPanel<LayersPanel>(doc);
      var vm = LayersPanelViewModel.TryGetFromDocument(doc);
      vm.FillCollection();
      var current = doc.Layers.CurrentLayer;

      vm.SelectedItems = new object[] { vm.LayerItemCollection.FindLayerItem(current.Index) };
      vm.DeleteLayer();
      Assert.False(doc.Layers[current.Index].IsDeleted);

      var item = vm.LayerItemCollection.FindLayerItem(Live(doc, "A").Index);
      item.DisplayName = "  ";
      Assert.False(vm.ChangeLayerName(item));
      Assert.NotNull(Live(doc, "A"));
    }

    // Text typed in the Notes panel lands in the document when the pointer leaves the text.
    [Fact]
    public void NotesPanelWritesTheDocumentNotes()
    {
      var doc = NewDoc();
      var panel = OpenPanel<NotesPanel>(doc);
      var text = (Eto.Forms.TextArea)typeof(NotesPanel).GetField("m_textArea", Any).GetValue(panel);
      text.Text = "hello";
      typeof(NotesPanel).GetMethod("TextAreaOnMouseLeave", Any).Invoke(panel, new object[] { text, null });
      Assert.Equal("hello", doc.Notes);
    }

    // Notes typed on the Document Properties page, kept while another page is visited, are undone
    // by Cancel.
    [Fact]
    public void NotesPageCancelUndoesNotesKeptOnPageSwitch()
    {
      var doc = NewDoc();
      doc.Notes = "before";
      var page = Rhino.Tests.Options.OptionsHook.Page(doc, 1, "Notes");
      var panel = (NotesPanel)page.PageControl;
      page.OnActivate(true);
      ((Eto.Forms.TextArea)typeof(NotesPanel).GetField("m_textArea", Any).GetValue(panel)).Text = "after";
      page.OnActivate(false);
      page.OnActivate(true);

      page.OnCancel();

      Assert.Equal("before", doc.Notes);
    }

    /// <summary>A left click on the control, as the user makes it.</summary>
    static void Click(Eto.Forms.Control control)
    {
      var callback = (Eto.Forms.Control.ICallback)((Eto.ICallbackSource)control).Callback;
      var e = new Eto.Forms.MouseEventArgs(Eto.Forms.MouseButtons.Primary, Eto.Forms.Keys.None, new Eto.Drawing.PointF(1, 1));
      callback.OnMouseDown(control, e);
      callback.OnMouseUp(control, e);
    }

    // A left click on End in the Osnap panel turns the host's End snap on.
    [Fact]
    public void OsnapPanelTogglesTheHostSnapModes()
    {
      var doc = NewDoc();
      ModelAidSettings.Osnap = true;
      ModelAidSettings.OsnapModes = OsnapModes.None;
      var panel = OpenPanel<OSnapPanel>(doc);
      panel.Size = new Eto.Drawing.Size(600, 200);
      Eto.Forms.Application.Instance.RunIteration();
      Click(panel.Children.OfType<OSnapButtonToggle>().Single(b => b.Text == "End"));
      Assert.Equal(OsnapModes.End, ModelAidSettings.OsnapModes);
    }

    // A left click on Curves in the selection filter drops curves from the global filter.
    [Fact]
    public void SelectionFilterNarrowsObjectTypes()
    {
      var doc = NewDoc();
      SelectionFilterSettings.Enabled = true;
      SelectionFilterSettings.GlobalGeometryFilter = ObjectType.AnyObject;
      RhinoApp.RaiseAppSettingsChanged();
      var panel = OpenPanel<SelectionFilterUi>(doc);
      panel.Size = new Eto.Drawing.Size(600, 200);
      Click(panel.Children.OfType<OSnapButtonToggle>().Single(b => b.ID == "Curves"));
      Assert.Equal(ObjectType.None, SelectionFilterSettings.GlobalGeometryFilter & ObjectType.Curve);
      Assert.NotEqual(ObjectType.None, SelectionFilterSettings.GlobalGeometryFilter & ObjectType.Surface);
    }

    // The Hatch dialog hands the pattern, scale and rotation (radians) back in its arguments.
    [Fact(Skip = "the hatch dialog's gradient control loads the host's node-editor plug-in assembly by its file name from the plug-in's folder and its gradient type by full name: a stand-in would have to carry the plug-in's name")]
    public void HatchDialogReturnsPatternScaleAndRotation()
    {
      var doc = NewDoc();
      doc.HatchPatterns.Add(HatchPattern.Defaults.Solid);
      doc.HatchPatterns.Add(HatchPattern.Defaults.Grid);
      var args = new NamedParametersEventArgs();
      args.Set("pattern_index", 1);
      args.Set("pattern_scale", 1.0);
      args.Set("pattern_rotation", 0.0);
      args.Set("rhino_hatches", new System.Collections.Generic.List<HatchObject>());
      var dialog = new HatchCommandDialog(doc.RuntimeSerialNumber, args);
      var vm = (HatchCommandDialogViewModel)dialog.DataContext;
      vm.HatchScale = 2;
      vm.HatchRotation = 90;
      Assert.True(args.TryGetDouble("pattern_scale", out var scale) && scale == 2);
      Assert.True(args.TryGetDouble("pattern_rotation", out var rotation) && Math.Abs(rotation - Math.PI / 2) < 1e-9);
      Assert.True(args.TryGetInt("pattern_index", out var index) && index == 1);
    }

    // CallsFromCpp: the host's named callback reads the layers selected in the Layers panel.
    [Fact]
    public void NamedCallbackReadsTheLayersPanelSelection()
    {
      var doc = NewDoc();
      OpenPanel<LayersPanel>(doc);
      var vm = LayersPanelViewModel.TryGetFromDocument(doc);
      vm.FillCollection();
      vm.SelectedItems = new object[] { vm.LayerItemCollection.FindLayerItem(Live(doc, "A").Index) };
      var args = new NamedParametersEventArgs();
      args.Set("docSerialNumber", doc.RuntimeSerialNumber);
      CallsFromCpp.RhLayerPanelSelectedLayers(null, args);
      Assert.True(args.TryGetInts("layers", out var layers));
      Assert.Equal(new[] { Live(doc, "A").Index }, layers);
    }

    // Clicking the lock of the current layer leaves it unlocked.
    [Fact]
    public void LayersPanelDoesNotLockTheCurrentLayer()
    {
      var doc = NewDoc();
      OpenPanel<LayersPanel>(doc);
      var vm = LayersPanelViewModel.TryGetFromDocument(doc);
      vm.FillCollection();
      var current = doc.Layers.CurrentLayer;
      vm.SelectedItems = new object[] { vm.LayerItemCollection.FindLayerItem(current.Index) };
      vm.ChangeLayerLock(current);
      Assert.False(doc.Layers[current.Index].IsLocked);
    }

    // CallsFromCpp: a layer under a collapsed parent has no row, so asking to select it selects nothing.
    [Fact]
    public void NamedCallbackSelectsNoRowForACollapsedLayer()
    {
      var doc = NewDoc();
      doc.Layers.Add(new Layer { Name = "B", ParentLayerId = Live(doc, "A").Id });
      OpenPanel<LayersPanel>(doc);
      var vm = LayersPanelViewModel.TryGetFromDocument(doc);
      vm.FillCollection();
      var args = new NamedParametersEventArgs();
      args.Set("docSerialNumber", doc.RuntimeSerialNumber);
      args.Set("layers", new[] { Live(doc, "B").Index });
      args.Set("deselect", true);
      CallsFromCpp.RhLayerPanelSelectLayers(null, args);
      Assert.True(args.TryGetInt("result", out var found));
      Assert.Equal(0, found);
      Assert.Empty(vm.SelectedLayerIndices());
    }
  }
}
