using System;

namespace Rhino.UI.Internal.RuiCompare
{
  /// <summary>
  /// Single normalized attribute/property for diff display. Null names and
  /// values are stored as empty strings.
  /// </summary>
  internal sealed class CompareProperty
  {
    /// <summary>
    /// Null is stored as empty, so a null and an empty property compare equal.
    /// </summary>
    public CompareProperty(string name, string value)
    {
      Name = name ?? string.Empty;
      Value = value ?? string.Empty;
    }

    public string Name { get; }
    public string Value { get; }

    public override string ToString() => Name + " = " + Value;
  }
}
