namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// This attribute is not used by .NET but is looked for by the C# compiler
    /// embedding an attribute into an assembly.
    /// </summary>
    internal sealed class EmbeddedAttribute : global::System.Attribute
    {
    }
}
