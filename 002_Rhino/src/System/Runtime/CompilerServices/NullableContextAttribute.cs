namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// This attribute is not used by .NET but is looked for by the C# compiler
    /// to embed information.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    internal sealed partial class NullableContextAttribute : Attribute
    {
        public NullableContextAttribute(byte value)
        {
            // Holds one flag byte for the whole type or member it is applied to.
            Flag = value;
        }
    }
}
