// Stand-in for the CAD host's interface of objects that have a native implementation.
namespace Rhino.UI
{
  public interface IHasCppImplementation
  {
    System.IntPtr CppPointer { get; }
  }
}
