// Stand-in for the CAD host's block definition update types.
namespace Rhino.DocObjects
{
  public enum InstanceDefinitionUpdateType
  {
    Static, Embedded, LinkedAndEmbedded, Linked
  }
}
