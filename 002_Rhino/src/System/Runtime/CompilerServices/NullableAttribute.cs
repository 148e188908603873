namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// This attribute is not used by .NET but is looked for by the C# compiler
    /// to embed information.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    internal sealed partial class NullableAttribute : Attribute
    {
        /// <summary>
        /// A single flag is stored as a one-element array.
        /// </summary>
        public NullableAttribute(byte value)
        {
            NullableFlags = new byte[] { value };
        }

        /// <summary>
        /// The array is stored as given, without copying.
        /// </summary>
        public NullableAttribute(byte[] value)
        {
            NullableFlags = value;
        }
    }
}
