// Stand-in for the CAD host's helper that reads the document item behind an Object Manager node.
namespace Rhino.ObjectManager
{
  public static class ObjectManagerInterfaceNodeHelper
  {
    public static Rhino.DocObjects.InstanceDefinition GetBlockDefinition(ObjectManagerNode node) => node?.Item as Rhino.DocObjects.InstanceDefinition;
    public static RhinoDoc GetDoc(ObjectManagerNode node) => node?.Item as RhinoDoc;
  }
}
