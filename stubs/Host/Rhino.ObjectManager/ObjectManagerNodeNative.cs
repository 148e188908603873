// Stand-in for the CAD host's Object Manager node backed by a native node.
namespace Rhino.ObjectManager
{
  public class ObjectManagerNodeNative : ObjectManagerNode
  {
    public ObjectManagerNodeNative(System.Guid typeId, object item, System.IntPtr pointer) : base(typeId, item) { CppPointer = pointer; }
    public System.IntPtr CppPointer { get; }
  }
}
