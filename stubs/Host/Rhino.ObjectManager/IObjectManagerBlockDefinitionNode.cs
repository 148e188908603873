// Stand-in for the CAD host's Object Manager block definition node.
namespace Rhino.ObjectManager
{
  public interface IObjectManagerBlockDefinitionNode
  {
    Rhino.DocObjects.InstanceDefinition Definiton { get; }
  }
}
