// Stand-in for the CAD host's Mono marker for managed methods that native code calls back (names the delegate type).
namespace Rhino.Runtime
{
  [System.AttributeUsage(System.AttributeTargets.Method)]
  public sealed class MonoPInvokeCallbackAttribute : System.Attribute
  {
    public MonoPInvokeCallbackAttribute(System.Type delegateType) { DelegateType = delegateType; }
    public System.Type DelegateType { get; }
  }
}
