using System.Linq;
using Rhino.Runtime;
using Rhino.UI;
using Xunit;

namespace Rhino.Tests.Runtime
{
  public class InitializationTests
  {
    // The host's start: Initialize() registers the hooks, named callbacks and panels once (the
    // default, old window layouts here); a second call registers nothing again.
    [Fact]
    public void Initialize_RegistersOnce()
    {
      EtoApp.Ensure();
      RhinoDoc.Create(null);

      Rhino.UI.Runtime.Initialization.Initialize();
      var registrations = HostUtils.NamedCallbackRegistrationCount;
      var panels = PanelSystem.Definitions.Count;
      Assert.Contains("Rhino.UI.TabPanels.NamedCallbacks.RegisterPanel", HostUtils.NamedCallbackNames);
      Assert.Contains("RestoreDefaultRenderContent", HostUtils.NamedCallbackNames);
      Assert.Contains(PanelSystem.Definitions, d => d.EnglishCaption == "Layers");

      Rhino.UI.Runtime.Initialization.Initialize();
      Assert.Equal(registrations, HostUtils.NamedCallbackRegistrationCount);
      Assert.Equal(panels, PanelSystem.Definitions.Count);
    }
  }
}
