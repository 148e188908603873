// Stand-in for the CAD host's block definition.
namespace Rhino.DocObjects
{
  public class InstanceDefinition : ModelComponent
  {
    public string Description { get; set; } = string.Empty;
    public bool IsTenuous { get; set; }
  }
}
