using System;

namespace Rhino.UI.Internal.RuiCompare
{
  /// <summary>
  /// One attribute-level comparison cell on a <see cref="MergedNode"/>.
  /// When the attribute is missing on one side that side is null (not empty
  /// string) so render code can distinguish "absent" from "empty value".
  /// </summary>
  internal sealed class PropertyDiff
  {
    public PropertyDiff(string name, string oldValue, string newValue)
    {
      Name = name ?? string.Empty;
      Old = oldValue;
      New = newValue;
      // Null and empty differ here, so an attribute that is absent on one side and empty on the
      // other counts as changed.
      Equal = string.Equals(oldValue, newValue, StringComparison.Ordinal);
    }

    public string Name { get; }
    public string Old { get; }
    public string New { get; }
    public bool Equal { get; }

    /// <summary>
    /// True when the difference only means the new side carries better data
    /// than the old side for a known property.
    /// </summary>
    public bool BetterDataInNew
    {
      get
      {
        switch (Name)
        {
          // Old docked Right and New docked elsewhere.
          case "DockLocation":
            // Ordinal comparison; a missing new value (null) also counts as moved away from Right.
            return string.Equals(Old, "Right")
                && !string.Equals(New, "Right");

          // Text filled in on the new side where the old side was empty or a
          // "Macro ..." placeholder.
          case "Name":
          case "ButtonText":
          case "MenuText":
          case "ToolTip":
          case "HelpText":
            return TextDataIsBetterInNew();

          default:
            return false;
        }
      }
    }

    private bool TextDataIsBetterInNew()
    {
      // New missing → nothing to fill in.
      if (string.IsNullOrEmpty(New)) return false;
      // Old empty + New filled = pure recovery.
      if (string.IsNullOrEmpty(Old) && !string.IsNullOrEmpty(New)) return true;
      // Old was a "Macro ..." placeholder and New has a real value.
      return Old.StartsWith("Macro ") && !New.StartsWith("Macro ");
    }

    public override string ToString()
    {
      return Equal
        ? Name + " = " + Old
        : Name + ": " + Old + " -> " + New;
    }
  }
}
