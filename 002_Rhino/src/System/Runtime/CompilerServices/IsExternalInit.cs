namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Lets init-only setters and records compile for net48, which does not ship this type.
    /// </summary>
    internal static class IsExternalInit
    {
    }
}
