namespace System.Diagnostics.CodeAnalysis
{
  /// <summary>
  /// Flags the listed members as non-null once the method or property returns.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
  internal sealed class MemberNotNullAttribute : Attribute
  {
    public MemberNotNullAttribute(string member)
    {
      Members = new[] { member };
    }

    public MemberNotNullAttribute(params string[] members)
    {
      Members = members;
    }

    public string[] Members { get; }
  }
}
