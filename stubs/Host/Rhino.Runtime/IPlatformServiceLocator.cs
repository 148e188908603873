// Stand-in for the CAD host's interface of a locator that the host asks for platform services.
namespace Rhino.Runtime
{
  public interface IPlatformServiceLocator
  {
    T GetService<T>() where T : class;
  }
}
