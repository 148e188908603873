/*
 * Internal copy of the nullable-analysis attribute that marks a parameter non-null when the method
 * returns ReturnValue.
 */
namespace System.Diagnostics.CodeAnalysis
{
  /// <summary>
  /// Applies only to parameters and is not inherited.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
  internal sealed class NotNullWhenAttribute : Attribute
  {
    public NotNullWhenAttribute(bool returnValue)
    {
      ReturnValue = returnValue;
    }

    public bool ReturnValue { get; }
  }
}
