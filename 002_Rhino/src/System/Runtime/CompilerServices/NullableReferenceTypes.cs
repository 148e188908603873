/*
 * Declares attribute types that hold nullable-reference annotations as bytes, plus an empty marker
 * attribute in Microsoft.CodeAnalysis. NullableAttribute keeps one flag per annotated type
 * position, while NullableContextAttribute keeps a single default flag for a whole type or method.
 * Both allow one instance per target and are not inherited.
 */
namespace System.Runtime.CompilerServices
{
  [AttributeUsageAttribute(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
  internal sealed class NullableAttribute : Attribute
  {
    public readonly byte[] NullableFlags;

    /// <summary>
    /// Wraps the single flag in a one-element array, so readers of NullableFlags handle both
    /// constructors the same way.
    /// </summary>
    public NullableAttribute(byte value)
    {
      this.NullableFlags = new byte[]
      {
          value
      };
    }
    public NullableAttribute(byte[] value)
    {
      this.NullableFlags = value;
    }
  }
  [AttributeUsageAttribute(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
  internal sealed class NullableContextAttribute : Attribute
  {
    public readonly byte Flag;

    public NullableContextAttribute(byte value)
    {
      this.Flag = value;
    }
  }
}
namespace Microsoft.CodeAnalysis
{
  internal sealed class EmbeddedAttribute : System.Attribute
  {

  }
}
