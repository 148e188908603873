using Rhino.Render.DataSources;
using Rhino.UI.Controls.DataSource;
using Rhino.UI.ViewModels;
using Xunit;

namespace Rhino.Tests.RdkControls
{
  /// <summary>
  /// The texture-mapping page's view model over the data sources the host's back end gives its
  /// controller.
  /// </summary>
  public class TextureMappingTests
  {
    // With multiple channels off, the first listed channel describes the mapping; with them
    // on, no single channel does.
    [Fact]
    public void WithMultipleChannelsOffTheFirstListedChannelDescribesTheMapping()
    {
      var vm = new TextureMappingViewModel();
      UnsafeNativeMethods.RdkInitializeTextureMappingBackEnd(0, vm.CppPointer);
      var channels = (TextureMapping_Channels)vm.GetData(ProviderIds.TextureMapping_Channels);
      channels.Channels[1].Name = "Main";
      channels.Channels[4] = new TextureMapping_Channels.Channel { Name = "Detail" };
      string chan = null, name = null, type = null;

      vm.GetMappingChanNameAndType(ref chan, ref name, ref type);
      Assert.Equal(("1", "Main"), (chan, name));

      vm.UseMultipleChannels = true;
      vm.GetMappingChanNameAndType(ref chan, ref name, ref type);
      Assert.Equal(("", ""), (chan, name));
    }
  }
}
