// Stand-in for the CAD host's command alias list, kept in memory.
namespace Rhino.ApplicationSettings
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  /// <summary>
  /// Aliases live only in memory here and the list starts empty, while the host loads and keeps its
  /// own list.
  /// </summary>
  public static class CommandAliasList
  {
    static readonly List<CommandAlias> g_aliases = new List<CommandAlias>();
    public static int Count => g_aliases.Count;
    public static int InstantAliasDelayMilliseconds { get; set; } = 200;
    public static CommandAlias GetAlias(int index) => index >= 0 && index < g_aliases.Count ? g_aliases[index] : null;
    public static CommandAlias FindAlias(string alias) => g_aliases.FirstOrDefault(a => string.Equals(a.Alias, alias, StringComparison.OrdinalIgnoreCase));
    public static bool IsAlias(string alias) => FindAlias(alias) != null;
    public static string[] GetNames() => g_aliases.Select(a => a.Alias).ToArray();
    public static string GetMacro(string alias) => FindAlias(alias)?.Macro;
    public static bool Add(string alias, string macro)
    {
      if (string.IsNullOrEmpty(alias) || IsAlias(alias)) return false;
      g_aliases.Add(new CommandAlias(alias, macro, false));
      return true;
    }
    public static bool Delete(string alias) => g_aliases.RemoveAll(a => string.Equals(a.Alias, alias, StringComparison.OrdinalIgnoreCase)) > 0;
    public static void Clear() => g_aliases.Clear();
    /// <summary>With replaceAll the list becomes the given aliases; otherwise each is added or replaces the one of its name.</summary>
    public static void Update(IEnumerable<CommandAlias> aliases, bool replaceAll)
    {
      if (replaceAll) g_aliases.Clear();
      foreach (var alias in aliases)
      {
        var i = g_aliases.FindIndex(a => string.Equals(a.Alias, alias.Alias, StringComparison.OrdinalIgnoreCase));
        var copy = new CommandAlias(alias.Alias, alias.Macro, alias.Instant);
        if (i < 0) g_aliases.Add(copy); else g_aliases[i] = copy;
      }
    }
  }
}
