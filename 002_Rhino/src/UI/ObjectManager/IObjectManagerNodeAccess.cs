/*
 * Exposes the selected object manager nodes and a document id.
 */
namespace Rhino.UI.ObjectManager;

interface IObjectManagerNodeAccess
{
  Rhino.ObjectManager.ObjectManagerNode[] SelectedNodes { get; }
  uint DocumentId { get; }
}
