namespace System.Diagnostics.CodeAnalysis
{
  /// <summary>
  /// Allows null as an input even where the type does not.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property, Inherited = false)]
  internal sealed class AllowNullAttribute : Attribute
  {
  }
}
