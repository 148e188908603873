// Stand-in for the CAD host's ids of the data providers a render-content controller offers.
namespace Rhino.UI.Controls.DataSource
{
  public enum ProviderIds
  {
    ContentDisplayCollection,
    ContentLookup,
    ContentPreviewRendered,
    ContentSelection,
    ContentUpdatePreview,
    CurrentEnvironment,
    LinearWorkflow,
    NewContentControlAssignBy,
    PreviewSettings,
    RdkEdit,
    TextureMapping,
    TextureMapping_Channels,
    TextureMapping_Mappings,
  }
}
