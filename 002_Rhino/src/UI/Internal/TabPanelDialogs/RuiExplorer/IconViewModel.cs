/*
 * Recognises button scripts that open an existing Grasshopper 2, Grasshopper or script-editor
 * file, and can reopen that file in the matching command after closing the explorer. Each pattern
 * expects a dash-prefixed command word and a space, then a run of non-space characters ending in
 * the file extension, captured as "fn". Trailing quotes may follow. A script counts only when the
 * captured path exists on disk.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Eto.Forms;
using Rhino.FileIO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer
{
	sealed class IconViewModel : ExplorerViewModel<ToolbarItem>
	{
		/// <summary>
		/// For example, "-_Open C:\a\b.ghx" is matched by GH_REGEX: "-_Open " fits the command
		/// part, and fn captures "C:\a\b.ghx".
		/// </summary>
		const string CMD_REGEX = @"-[\w]+ ";
		const string FILE_REGEX = @"(?<fn>[\S]+";
		const string PRE_REGEX = CMD_REGEX+FILE_REGEX;
		const string GH2_REGEX = PRE_REGEX+".ghz)[\"']*";
		/// <summary>
		/// "gh[x]*" accepts both .gh and .ghx, while GH2_REGEX takes .ghz and SE_REGEX takes .cs or
		/// .py.
		/// </summary>
		const string GH_REGEX = PRE_REGEX+".gh[x]*)[\"']*";
		const string SE_REGEX = PRE_REGEX+".(cs|py))[\"']*";

		public IconViewModel(RuiExplorerViewModel parent) : base(parent) { }

		public bool ScriptIsGrasshopper2(string script)
		{
			return TryGetFileFromScript(script, GH2_REGEX, out _);
		}

		public bool ScriptIsGrasshopper(string script)
		{
			return TryGetFileFromScript(script, GH_REGEX, out _);
		}

		public bool ScriptIsScriptEditor(string script)
		{
			return TryGetFileFromScript(script, SE_REGEX, out _);
		}

		/// <summary>
		/// Only the first match is used. The result is true only when its fn value names an
		/// existing file. A failed match, or any exception such as a null script, leaves filepath
		/// empty and returns false.
		/// </summary>
		bool TryGetFileFromScript(string script, string pattern, out string filepath)
		{
			try
			{
				var m = Regex.Match(script, pattern, RegexOptions.IgnoreCase);
				var gs = from Group g in m.Groups
					where g.Name=="fn"
					select g;
				foreach(var g in gs)
				{
					filepath = g.Value;
					return File.Exists(filepath);
				}
			}
			catch {}
			filepath = string.Empty;
			return false;
		}

		/// <summary>
		/// Returns true when the dialog closes and the command runs; false on cancellation or
		/// failure.
		/// </summary>
		public bool TryEditScriptIn(string script, string pattern, string commandAndArgs)
		{
			try
			{
				if(!TryGetFileFromScript(script, pattern, out string filepath)) return false;
				// The user must confirm first. Any answer other than Yes stops here with false and
				// no change.
				if(MessageBox.Show(
					Localization.LocalizeString("You must save and close before editing a script. Choose Yes to continue. Choose No to cancel.", 4769),
					Localization.LocalizeString("Save and Close?", 4770),
					MessageBoxButtons.YesNo, MessageBoxType.Information, MessageBoxDefaultButton.Default)
					!= DialogResult.Yes) return false;
				RuiExplorerDialog.OpenAt(Parent.Instance).Close(Rhino.Commands.Result.Success);
				// With "scripteditor o", for example, this runs: _-scripteditor o "C:\s.py". The
				// explorer is closed before the script runs.
				return Rhino.RhinoApp.RunScript($"_-{commandAndArgs} \"{filepath}\"", false);
			}
			catch {}
			return false;
		}

		public bool TryEditScriptInGrasshopper2(string script)
		{
			return TryEditScriptIn(script, GH2_REGEX, "g2 _open");
		}

		public bool TryEditScriptInGrasshopper(string script)
		{
			return TryEditScriptIn(script, GH_REGEX, "grasshopperopen");
		}

		public bool TryEditScriptInScriptEditor(string script)
		{
			return TryEditScriptIn(script, SE_REGEX, "scripteditor o");
		}
	}
}
