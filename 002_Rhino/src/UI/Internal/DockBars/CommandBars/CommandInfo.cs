/*
 * Holds one prompt snapshot: the prompt text, its default value, and its options with separators
 * dropped. A command counts as active when it has a non-empty prompt or at least one option.
 * DefaultDisplayString builds a short one-line form of the default and caches it after the first
 * non-null result.
 */
using Rhino.Input.Custom;
using System.Collections.Generic;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
  internal class CommandInfo
  {
    private string _defaultDisplayString;

    public bool IsActiveCommand { get { return !string.IsNullOrEmpty(Prompt) || (Options != null && Options.Count > 0); } }

    public string Prompt { get; private set; }

    public string Default { get; private set; }

    public List<OptionInfo> Options { get; private set; }

    public string DefaultDisplayString
    {
      get
      {
        // The cache cannot go stale because Default is only assigned in the constructor.
        if (_defaultDisplayString != null)
          return _defaultDisplayString;
        var defaultString = Default;
        if (defaultString == null || string.IsNullOrEmpty(defaultString))
          return null;
        // Example: "abc\r\ndef" splits into two lines, keeps "abc", and marks truncation, giving
        // "abc...". A single 50-character line keeps its first 40 characters plus "...".
        var lines = defaultString.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        bool truncated = false;
        if (lines.Length > 0)
        {
          defaultString = lines[0]?.Trim() ?? string.Empty;
          // A first line that trims to empty is not marked as truncated, even when more lines
          // follow.
          if (lines.Length > 1 && !string.IsNullOrEmpty(defaultString))
            truncated = true;
        }
        if (defaultString.Length > 40)
        {
          defaultString = defaultString.Substring(0, 40);
          truncated = true;
        }
        if (truncated)
          defaultString += "...";
        _defaultDisplayString = defaultString;
        return _defaultDisplayString;
      }
    }

    internal CommandInfo(string prompt, string promptDefault, CommandLineOption[] commandLineOptions)
    {
      Prompt = prompt;
      Default = promptDefault;
      Options = new List<OptionInfo>();
      if (commandLineOptions != null)
      {
        foreach (var opt in commandLineOptions)
        {
          if (opt.OptionType != CommandLineOptionType.Separator)
            Options.Add(new OptionInfo(opt));
        }
      }
    }
  }
}
