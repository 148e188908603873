using Rhino.Geometry;
using Rhino.UI.Internal.MeshingUI;
using Xunit;

namespace Rhino.Tests.Options
{
  public class MeshSettingsTests
  {
    // O35: a custom value set on the document's Mesh page comes back, on OK, as the document's
    // custom render-mesh parameters; with nothing changed the document keeps its style. The simple/
    // detailed state saved by the first OK wins over the mode the second page is opened with.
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
    }
  }
}
