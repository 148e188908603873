/*
 * Finds Python package requirements in script text and turns them into pip package directives.
 * Parse reads a PEP 723 "script" metadata block into one entry that covers the whole block, and
 * puts it ahead of the per-line entries from the base parser. A line may use a "# r:" or "#
 * requirements:" shorthand or a pip-tagged spec. Every directive passes through
 * TryCreateDirective, which parses the spec text with the environs and tags it as pip.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Execution;
using Rhino.Runtime.Code.Registry;
using Rhino.Runtime.Code.Text;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
	public class CPythonPackageSpecifier : PackageSpecifierByText
	{
		/// <summary>
		/// Matches "# r: numpy requests" or "# requirements: ..." in any letter case, and captures
		/// the text after the colon and space.
		/// </summary>
		static protected readonly Regex s_shortHandParser = new Regex(@"^#\s*(requirements|r): (?<requirements>.+)", RegexOptions.IgnoreCase);
		/// <summary>
		/// Gates the pip-only paths and also tags every spec set this class builds.
		/// </summary>
		static protected readonly EnvironsSpec s_pipSpec = new EnvironsSpec("pip");

		//https://peps.python.org/pep-0723/
		static protected readonly Regex s_pep723Parser = new Regex(@"^#\s*\/\/\/\s*(?<type>[A-Za-z0-9-]+)\r?$\s(?<content>(?:^#(?:[^\r]*)\r?$\s)+)^#\s*\/\/\/\r?$", RegexOptions.IgnoreCase | RegexOptions.Multiline);
		/// <summary>
		/// The list may span several comment lines, and the capture stops at the first closing
		/// bracket that is outside a quoted item.
		/// </summary>
		static protected readonly Regex s_pep723DepsParser = new Regex(@"dependencies\s*=\s*\[(?<refs>(?:""[^""]*""|[^\]""])*)\]", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Singleline);
		static protected readonly Regex s_pep723RefParser = new Regex(@"\""(?<ref>[^\""]+)\""", RegexOptions.IgnoreCase);

		protected readonly CPythonEnvirons m_environs;

		public CPythonPackageSpecifier(CPythonEnvirons environs)
		{
			m_environs = environs;
		}
		public CPythonPackageSpecifier(CPythonEnvirons environs, int maxLines) : base(maxLines)
		{
			m_environs = environs;
		}

		public override PackageSpecifierResult Specify(ICode code, PackageSpecSet pkgSpecSet)
		{
			// A non-pip set, or a failed attempt to build the entry, falls back to the base
			// behavior.
			if (s_pipSpec.Matches(pkgSpecSet.EnvironsSpec)
				&& TryCreatePackageSpecEntry(m_environs, code, pkgSpecSet, out var entries))
			{
				return new PackageSpecifierResult(code, entries);
			}
			else
			{
				return base.Specify(code, pkgSpecSet);
			}
		}

		protected override PackageSpecifierResult Parse(ICode code)
		{
			string text = code.Text;
			PackageSpecEntry? entry = null;
			// Only the first block is examined, and its type must equal "script" exactly, even
			// though the regex itself ignores case.
			var pep723Match = s_pep723Parser.Match(text);
			if (pep723Match.Success)
			{
				var type = pep723Match.Groups["type"].Value ?? string.Empty;
				if (type == "script")
				{
					var content = pep723Match.Groups["content"].Value ?? string.Empty;
					if (TryGetPep723PackageSpecs(content, out var refText))
					{
						string pep723Text = pep723Match.Value;
						// The entry spans from the start of the block to just past its closing
						// line; if either position cannot be resolved or the directive fails to
						// build, the block is ignored.
						if (text.TryGetPosition(pep723Match.Index, out var start)
							&& text.TryGetPosition(pep723Match.Index + pep723Text.Length, out var end)
							&& TryCreateDirective(pep723Text, refText.Trim(),  out var pep723Directive, out _))
						{
							entry = new PackageSpecEntry(new TextRange(start, end), pep723Directive);
						}
					}
				}
			}

			var parseResult = base.Parse(code);
			if (entry == null)
			{
				return parseResult;
			}
			else
			{
				var entryList = new PackageSpecEntry[] { entry }.Concat(parseResult.Entries);
				return new PackageSpecifierResult(parseResult, entryList);
			}
		}

		protected override bool TryParsePackageSpecsDirective(string line, out PackageSpecDirective? directive, out Exception? parseEx)
		{
			directive = null;
			parseEx = null;

			var hMatch = s_shortHandParser.Match(line);
			if (hMatch.Success)
			{
				var specText = hMatch.Groups["requirements"].Value ?? string.Empty;
				if (TryCreateDirective(line, specText.Trim(), out var refDirective, out parseEx))
				{
					directive = refDirective;
					return true;
				}
				return false;
			}

			// If building the pip directive threw, the method stops here and returns false instead
			// of trying the generic handler.
			if (TryParsePackageSpecsText(line, out var reg, out var text))
			{
				if (s_pipSpec.Matches(reg)
					&& TryCreateDirective(line, text.Trim(), out var pipDirective, out parseEx))
				{
					directive = pipDirective;
					return true;
				}

				if (parseEx != null)
				{
					return false;
				}

				return PackageSpecifierByText.TryParsePackageSpecsDirective(reg, text, ref directive, ref parseEx);
			}

			return base.TryParsePackageSpecsDirective(line, out directive, out parseEx);
		}

		/// <summary>
		/// Any exception from the environs parser is caught and returned through parseEx, and the
		/// method returns false.
		/// </summary>
		protected bool TryCreateDirective(string dirText, string specText, out PackageSpecDirective? directive, out Exception? parseEx)
		{
			directive = null;
			parseEx = null;
			try
			{
				// for this environs, the package spec text is the a direct argument list for python
				var specList = m_environs.Parse(specText);

				var pkgSpecSet = new PackageSpecSet(s_pipSpec, specList);

				directive = new PackageSpecDirective(m_environs, pkgSpecSet, dirText);

				return true;
			}
			catch (Exception ex)
			{
				parseEx = ex;
			}
			return false;
		}

		protected static bool TryGetPep723PackageSpecs(string pep723Content, out string pkgSpecText)
		{
			pkgSpecText = null!;

			// The captured list still carries the "#" of each comment line; this does no harm
			// because only quoted items are taken. Example: dependencies = ["numpy", "rich>=13"]
			// gives "\"numpy\" \"rich>=13\" " with a trailing space. A list with no items still
			// returns true, with an empty string.
			var depsMatch = s_pep723DepsParser.Match(pep723Content);
			if (depsMatch.Success)
			{
				var refsText = depsMatch.Groups["refs"].Value ?? string.Empty;

				var sb = new StringBuilder();

				var refsMatches = s_pep723RefParser.Matches(refsText);
				foreach (Match refMatch in refsMatches)
				{
					var refText = refMatch.Groups["ref"].Value ?? string.Empty;
					if (!string.IsNullOrWhiteSpace(refText))
					{
						sb.Append('\"');
						sb.Append(refText);
						sb.Append('\"');
						sb.Append(' ');
					}
				}

				pkgSpecText = sb.ToString();
				return true;
			}

			return false;
		}
	}
}
