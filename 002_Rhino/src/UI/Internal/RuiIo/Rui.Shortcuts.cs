/*
 * Loads a tab-separated shortcut table from an embedded resource once, when the singleton is first
 * requested, and indexes it two ways. Each line gives a name, a keyboard shortcut and an action.
 * Items maps the normalized text of either shortcut to the name, and Actions maps the normalized
 * keyboard shortcut to the raw action. TrimScript normalizes every key, so scripts that differ
 * only in case, underscores or extra spaces find the same entry.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace Rhino.UI.Internal.RuiIo
{
  internal class RuiMacShortcuts
  {
    private static RuiMacShortcuts _shortcuts;

    /// <summary>
    /// The constructor does the parsing, so only the first access reads the resource.
    /// </summary>
    public static RuiMacShortcuts Shortcuts => _shortcuts ?? (_shortcuts = new RuiMacShortcuts());

    private void FromStreamHelper(TextReader reader)
    {
      if (reader != null)
      {
        for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
        {
          if (!string.IsNullOrWhiteSpace(line))
            ParseLine(line);
        }
      }
    }

    public Dictionary<string, string> Items { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, string> Actions { get; } = new Dictionary<string, string>();

    private RuiMacShortcuts()
    {
      var assembly = GetType().Assembly;
      {
        // If the resource is absent, the stream is null and both tables stay empty.
        using (var stream = assembly.GetManifestResourceStream("Rhino.UI.Resources.rui.MacShortcuts.txt"))
        {
          if (stream != null)
          {
            using (var reader = new StreamReader(stream))
            {
              FromStreamHelper(reader);
              return;
            }
          }
        }

      }
    }

    protected void ParseLine(string line)
    {
      var l = line.Trim();
      if (string.IsNullOrWhiteSpace(l))
        return;

      if (l[0] == '#') // Comment
        return;

      var items = l.Split('\t');
      // A line must have exactly three tab-separated fields or it is ignored.
      if (items == null || items.Length != 3)
        return;

      var name = items[0];
      var keyboardShortcut = items[1];
      var actionShortCut = items[2];

      if (string.IsNullOrWhiteSpace(name))
        return;

      // An Actions entry needs both shortcuts to be something other than "None".
      if (!IsNone(keyboardShortcut) && !IsNone(actionShortCut))
        Actions[TrimScript(keyboardShortcut)] = actionShortCut;

      // When several lines normalize to the same key, the later line's name wins.
      if (!string.IsNullOrWhiteSpace(actionShortCut) && !IsNone(actionShortCut))
        Items[TrimScript(actionShortCut)] = name;

      if (!string.IsNullOrWhiteSpace(keyboardShortcut) && !IsNone(keyboardShortcut))
        Items[TrimScript(keyboardShortcut)] = name;
    }

    private static bool IsNone(string s)
    {
      return "None".Equals(s, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// For example, "! _Zoom  _Extents" becomes "! Zoom Extents" in the loop, then "zoom extents"
    /// after the final trim.
    /// </summary>
    public static string TrimScript(string script)
    {
      if (string.IsNullOrEmpty(script))
        return script;

      var newScript = "";
      var prevChar = '\0';
      foreach (var scriptChar in script)
      {
        switch (scriptChar)
        {
            // Line breaks become spaces but are not merged with each other, because only a
            // preceding space triggers skipping.
            case '\n':
            case '\r':
                newScript += " ";
                break;
            case ' ':
                if (prevChar == ' ')
                    continue;
                newScript += scriptChar;
                break;
            case '_':
                break;
            default:
                newScript += scriptChar;
                break;
        }
        prevChar = scriptChar;
      }
      return newScript.TrimStart('!', '\'', ' ').Trim().ToLower();
    }
  }

}
