using System.Collections.Generic;
using System.Linq;
using Rhino.Render.DataSources;
using Rhino.UI.Controls.DataSource;
using Rhino.UI.ViewModels;
using Xunit;

namespace Rhino.Tests.RdkControls
{
  /// <summary>
  /// The texture-mapping page's view model over the data sources the host's back end gives its
  /// controller: a change goes through a writer, is committed on its provider and undoes as one step.
  /// </summary>
  public class TextureMappingTests
  {
    [Fact]
    public void SettingTheTypeToBoxIsCommittedOnTheMappingsProviderAsOneUndoStep()
    {
      var vm = new TextureMappingViewModel();
      UnsafeNativeMethods.RdkInitializeTextureMappingBackEnd(0, vm.CppPointer);
      var changed = new List<ProviderIds>();
      vm.DataChanged += (s, e) => changed.Add(e.DataType);

      vm.TextureMappingType = TextureMapping_Types.BOX;

      Assert.Equal(TextureMapping_Types.BOX, vm.TextureMappingType);
      Assert.Equal(ProviderIds.TextureMapping_Mappings, Assert.Single(changed));
      Assert.Equal("Texture Mapping Types", UnsafeNativeMethods.RdkUndoRecords.Last());
    }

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
