/*
 * Keeps one static list of up to 100 entered values, oldest first, each tagged as a command,
 * point, number or string. Add trims the text, classifies it, removes an earlier entry of the same
 * kind with the same text ignoring case, and appends it, so a repeated value moves to the end.
 * GetMatches walks the list newest first. It keeps only entries that fit the current prompt:
 * commands at the command prompt, and otherwise non-command values allowed by the accepted-value
 * flags.
 */
using System;
using System.Collections.Generic;
using static UnsafeNativeMethods;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
  internal static class CommandLineHistory
  {
    private static readonly List<Entry> _entries = new List<Entry>();
    private const int MaxEntries = 100;


    internal readonly struct Entry
    {
      public Entry(string text, CommandValueKind kind) =>
        (Text, Kind) = (text, kind);

      public string Text {get;}
      public CommandValueKind Kind {get;}
    }

    public static void Add(string text, bool isCommandPrompt)
    {
      if (string.IsNullOrWhiteSpace(text)) return;

      text = text.Trim();

      var kind =  Classify(text, isCommandPrompt);

      // Duplicates are matched only within one kind, so "Line" typed twice as a command collapses
      // to the latest spelling.
      int idx = _entries.FindIndex(entry => entry.Kind==kind && string.Equals(entry.Text, text, StringComparison.OrdinalIgnoreCase));
      if ( idx >= 0 )
        _entries.RemoveAt(idx);

      _entries.Add(new Entry(text, kind));

      // Keep the history bounded
      if (_entries.Count > MaxEntries)
        _entries.RemoveRange(0, _entries.Count - MaxEntries);
    }

    public static IReadOnlyList<string> GetMatches(AcceptedCommandValue acceptedTypes, bool isCommandPrompt)
    {
      var results = new List<string>();
      // Walking backwards returns the most recent entries first.
      for (int i = _entries.Count - 1; i >= 0; i--)
      {
        if (Accepts(_entries[i].Kind, acceptedTypes, isCommandPrompt))
          results.Add(_entries[i].Text);
      }

      return results;
  }

  private static bool Accepts(CommandValueKind kind, AcceptedCommandValue acceptedTypes, bool isCommandPrompt)
  {
    // The two prompt kinds never share entries: commands appear only at the command prompt, and
    // values never do.
    if (isCommandPrompt)
      return kind == CommandValueKind.Command;

    if (kind == CommandValueKind.Command) 
        return false;

    // A string entry matches both free-text prompts and option-list prompts.
    return kind switch{
      CommandValueKind.Number => acceptedTypes.HasFlag(AcceptedCommandValue.Number),
      CommandValueKind.Point => acceptedTypes.HasFlag(AcceptedCommandValue.Point),
      CommandValueKind.String => acceptedTypes.HasFlag(AcceptedCommandValue.StringInput) || acceptedTypes.HasFlag(AcceptedCommandValue.OptionList),
      _ => false
    };
  }

#pragma warning disable CA1861
  public static CommandValueKind Classify(string text, bool isCommandPrompt)
  {
    if (isCommandPrompt)
      return CommandValueKind.Command;

    // Point is tested before number; "5" splits into one part and so falls through to the number
    // test.
    if (IsPoint(text)) 
      return CommandValueKind.Point;

    if (IsNumber(text)) 
      return CommandValueKind.Number;

    return CommandValueKind.String;
  }
#pragma warning restore CA1861


    private static bool IsNumber(string text)
    {
      // Invariant culture means "1.5" parses and "1,5" does not, which leaves the comma free to
      // separate point coordinates.
      return double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _);
    }

    private static bool IsPoint(string text)
    {
      // Examples: "w1,2,3" drops the leading w and parses as a point, "1,2,3,4" fails on the part
      // count, and "r,2" keeps "r" because one-character parts are not stripped, so parsing fails.
      string[] parts = text.Split(',');
      if (parts.Length < 2 || parts.Length > 3) 
        return false;
      for (int i = 0; i < parts.Length; i++)
      {
        string s = parts[i].Trim();
        if (i == 0 && s.Length > 1 && (s[0] == 'w' || s[0] == 'W' || s[0] == 'r' || s[0] == 'R'))
          s = s.Substring(1);
        if (!IsNumber(s))
          return false;
      }
      return true;
    }

    internal static void Clear()
    {
      _entries.Clear();
    }
  }
}
