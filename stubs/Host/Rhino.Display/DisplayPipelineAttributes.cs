// Stand-in for the CAD host's display mode settings.
namespace Rhino.Display
{
  public class DisplayPipelineAttributes
  {
    /// <summary>Guid.Empty for a mode drawn by the host's own pipeline (no realtime renderer).</summary>
    public System.Guid RealtimeDisplayId { get; set; }
  }
}
