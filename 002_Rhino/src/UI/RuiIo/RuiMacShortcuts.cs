/*
 * Loads keyboard shortcuts from tab-separated text that gives a shortcut, a Windows command and a
 * Mac command on each line. For each accepted line, the shortcut is stored in Items under both
 * normalized command scripts, and Actions maps the normalized Windows script to the Mac command.
 * Shortcuts lazily loads one shared instance from an embedded resource, and both maps stay empty
 * if the resource is absent. FromStream builds a separate instance from any reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Rhino.UI.RuiIo
{
    /// <summary>
    /// Loads the keyboard shortcuts from the text file
    /// Made for Mac only, but on Windows it will run but do nothing
    /// </summary>
    internal class RuiMacShortcuts
    {
        /// <summary>
        /// Cached instance, created on the first access to Shortcuts.
        /// </summary>
        static RuiMacShortcuts _shortcuts;
        internal static RuiMacShortcuts FromStream(TextReader reader)
        {
            if (reader is null)
                throw new ArgumentNullException(nameof(reader));
            return new RuiMacShortcuts(reader);
        }

        public static RuiMacShortcuts Shortcuts => _shortcuts ??= new RuiMacShortcuts();
        /// <summary>
        /// Reads to the end of the reader and skips blank lines. A null reader leaves both maps
        /// empty.
        /// </summary>
        void FromStreamHelper(TextReader reader)
        {
            if (reader != null)
            {
                string l = reader.ReadLine();
                while (l != null)
                {
                    if (!string.IsNullOrWhiteSpace(l))
                    {
                        ParseLine(l);
                    }
                    l = reader.ReadLine();
                }
            }
        }

        public Dictionary<string, string> Items { get; } = new Dictionary<string, string>();
        public Dictionary<string, string> Actions { get; } = new Dictionary<string, string>();

        private RuiMacShortcuts(TextReader stream)
        {
            FromStreamHelper(stream);
        }

        private RuiMacShortcuts()
        {
            using (Stream stream = GetType().Assembly.GetManifestResourceStream(
                "Rhino.UI.Resources.rui.MacShortcuts.txt"))
                if (stream != null)
                    using (var reader = new StreamReader(stream))
                        FromStreamHelper(reader);
        }

        /// <summary>
        /// Ignores lines that start with #, lines without exactly three tab-separated fields, and
        /// lines with a blank shortcut. Example: "Cmd+N\t_New\t_New" sets Actions["new"] = "_New"
        /// and Items["new"] = "Cmd+N". A command of "None" in any case is not added, and a later
        /// line with the same key replaces the earlier entry.
        /// </summary>
        protected void ParseLine(string line)
        {
            const string tab = "\t";
            var l = line.Trim();
            if (string.IsNullOrWhiteSpace(l) || l[0] == '#') // # makes it a comment
                return;
            var split = l.Split(tab.ToCharArray());
            if (split is null || split.Length != 3)
                //The text file //should// only contain three portions perline, tab delimited
                return;
            var keyboardShortcut = split[0];
            var windowsInput = split[1];
            var macInput = split[2];
            if (string.IsNullOrWhiteSpace(keyboardShortcut))
                //Really should be a key command
                return;

            // Keys are normalized Windows scripts, but values keep the Mac command as written.
            if (!IsNone(windowsInput) && !IsNone(macInput))
                Actions[TrimScript(windowsInput)] = macInput;
            if (!string.IsNullOrWhiteSpace(macInput) && !IsNone(macInput))
                Items[TrimScript(macInput)] = keyboardShortcut;
            if (!string.IsNullOrWhiteSpace(windowsInput) && !IsNone(windowsInput))
                Items[TrimScript(windowsInput)] = keyboardShortcut;
        }

        static bool IsNone(string s)
        {
            return "None".Equals(s, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Normalizes a command script string, by replacing newlines with space characters, removing extra spaces, and hyphen characters
        /// </summary>
        /// <param name="script">The script string</param>
        /// <returns>The normalized script string</returns>
        public static string TrimScript(string script)
        {
            // Underscores are dropped, CR and LF each become a space, and a space that directly
            // follows another space is dropped. Then leading !, apostrophes and spaces are trimmed
            // and the result is lowercased. Example: "!_Line  _Pause" becomes "line pause".
            if (string.IsNullOrEmpty(script))
                return script;
            var trimmedScript = "";
            var lastChar = '\0';
            foreach (var ch in script)
            {
                switch (ch)
                {
                    case '\n':
                    case '\r':
                        trimmedScript += " ";
                        break;
                    case ' ':
                        if (lastChar != ' ')
                            trimmedScript += ch.ToString();
                        break;
                    case '_':
                        break;
                    default:
                        trimmedScript += ch.ToString();
                        break;
                }

                lastChar = ch;
            }

            return trimmedScript.TrimStart('!', '\'', ' ').Trim().ToLower();
        }
    }
}
