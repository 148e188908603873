using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Rhino.Geometry;
using Rhino.UI.Controls;
using Rhino.UI.Internal.MeshingUI;
using Xunit;

namespace Rhino.Tests.Options
{
  public class MeshSettingsTests
  {
    // A custom value set on the document's Mesh page comes back, on OK, as the document's
    // custom render-mesh parameters; with nothing changed the document keeps its style. The simple/
    // detailed state saved by the first OK wins over the mode the second page is opened with. The
    // page the options hook makes applies "Smooth and slower" picked in its presets to the document.
    [Fact]
    public void Set_StoresCustomValuesInDocument()
    {
      var doc = new RhinoDoc();
      var unchanged = new MeshSettingsViewModel(doc.RuntimeSerialNumber, PageStyle.Mesh, null, 0, 0);
      unchanged.Set();
      Assert.Equal(MeshingParameterStyle.Fast, doc.MeshingParameterStyle);

      var page = new MeshSettingsViewModel(doc.RuntimeSerialNumber, PageStyle.Mesh, null, 1, 0);
      page.MaximumAngle = 15.0;
      page.Set();

      Assert.Equal(MeshingParameterStyle.Custom, doc.MeshingParameterStyle);
      Assert.Equal(15.0, doc.GetCurrentMeshingParameters().RefineAngleInDegrees, 9);
      Assert.False(page.Detailed);
      Assert.Equal("False", doc.Strings.GetValue(".Custom Mesh Parameters", ".DetailedSimpleButton"));

      EtoApp.Ensure();
      doc = RhinoDoc.Create(null);
      var host = OptionsHook.Page(doc, 1, "Mesh");
      var presets = ((Container)host.PageControl).Children.OfType<DropDown>().First(d => d.DataStore is IEnumerable<MeshParametersStyle>);
      presets.SelectedIndex = ((IEnumerable<MeshParametersStyle>)presets.DataStore).ToList().FindIndex(p => p.Name == "Smooth and slower");
      host.OnApply();
      Assert.Equal(MeshingParameters.QualityRenderMesh, doc.GetCurrentMeshingParameters());
    }

    // Text that is no number, typed in the angle box of the detailed Mesh page (Document
    // Properties) and left, is dropped: the box shows the last angle again.
    [Fact]
    public void UnreadableAngleTyped_IsDropped()
    {
      EtoApp.Ensure();
      var doc = RhinoDoc.Create(null);
      doc.Strings.SetString(".Custom Mesh Parameters", ".DetailedSimpleButton", "True");
      var page = OptionsHook.Page(doc, 1, "Mesh");
      var control = (Container)page.PageControl;
      var vm = (MeshSettingsViewModel)control.DataContext;
      vm.MaximumAngle = 20.0;
      var edit = control.Children.OfType<NumericUpDownWithUnitParsing>().Single(e => e.MaxValue == 180.0);

      edit.Text = "steep";
      ((Control.ICallback)((Eto.ICallbackSource)edit).Callback).OnLostFocus(edit, EventArgs.Empty);

      Assert.Equal(20.0, vm.MaximumAngle);
      Assert.Equal(20.0, edit.Value);
      Assert.NotEqual("steep", edit.Text);
    }
  }
}
