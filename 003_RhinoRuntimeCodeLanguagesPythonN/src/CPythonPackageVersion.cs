/*
 * Parses and rebuilds PEP 440 version strings for Python packages. The constructor and Read both
 * run the text through TryParseCPySpec. They store the epoch, release numbers, pre, post and dev
 * parts and the local label, then copy the first four release numbers into the base Major, Minor,
 * Patch and Build. The constructor stores a normalized string built by ToCPyVersionString, while
 * Read keeps the text exactly as it was read.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Execution;
using Rhino.Runtime.Code.Serialization;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
	public class CPythonPackageVersion : PackageVersion
	{
		// https://packaging.python.org/en/latest/specifications/version-specifiers/#version-specifiers

		// https://packaging.python.org/en/latest/specifications/version-specifiers/#version-specifiers-regex
		protected const string VERSION_PATTERN = @"
^
v?                                                       # optional 'v' prefix
(?:
    (?: (?<epoch>\d+)! )?                                # epoch segment: 'N!'
    (?<release>\d+(?:\.\d+)*)                            # release segment: 'N(.N)*'
    (?<pre>                                              # pre-release segment
        [-_.]?
        (?<pre_l>a|b|c|rc|alpha|beta|pre|preview)
        [-_.]?
        (?<pre_n>\d+)?
    )?
    (?<post>                                             # post-release segment
        (?:-(?<post_n1>\d+))
        |
        (?:
            [-_.]?
            (?<post_l>post|rev|r)
            [-_.]?
            (?<post_n2>\d+)?
        )
    )?
    (?<dev>                                              # dev-release segment
        [-_.]?
        (?<dev_l>dev)
        [-_.]?
        (?<dev_n>\d+)?
    )?
)
(?:\+(?<local>[a-z0-9]+(?:[-_.][a-z0-9]+)*))?            # local version identifier
$
";
		/// <summary>
		/// The pattern is wrapped so that surrounding whitespace is allowed.
		/// IgnorePatternWhitespace drops the layout spaces and "#" notes inside it, and IgnoreCase
		/// lets labels such as "RC" or "Dev" match.
		/// </summary>
		static protected readonly Regex s_cpyVersionfinder = new Regex(@"^\s*" + VERSION_PATTERN + @"\s*$", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

		/// <summary>
		/// Builds the normalized form: the epoch only when nonzero, the pre label joined to its
		/// number, post and dev always written as ".postN" and ".devN", and the local label after
		/// "+". Example: release [1, 2], prelabel "rc", prenumber 1, postnumber 2 gives
		/// "1.2rc1.post2".
		/// </summary>
		public static string ToCPyVersionString(int[] release, int epoch = 0, string? prelabel = null, int? prenumber = null, int? postnumber = null, int? devnumber = null, string? local = null)
		{
			var sb = new StringBuilder();

			if(epoch != 0)
			{
				sb.Append($"{epoch}!");
			}

			sb.Append(String.Join(".", release));

			if (!string.IsNullOrWhiteSpace(prelabel))
			{
				if (prenumber.HasValue)
				{
					sb.Append($"{prelabel}{prenumber.Value}");
				}
				else
				{
					sb.Append(prelabel);
				}
			}

			if (postnumber.HasValue)
			{
				// "post" and "r" are supported
				// https://peps.python.org/pep-0440/#post-release-separators
				sb.Append($".post{postnumber.Value}");
			}

			if (devnumber.HasValue)
			{
				sb.Append($".dev{devnumber.Value}");
			}

			if (!string.IsNullOrEmpty(local))
			{
				sb.Append("+" + local);
			}

			return sb.ToString();
		}

		public int Epoch { get; protected set; } = 0;

		/// <summary>
		/// Release numbers in order, so "1.2.3" gives [1, 2, 3]; empty for "*".
		/// </summary>
		public int[] Release { get; protected set; } = Array.Empty<int>();

		public string PreLabel { get; protected set; } = string.Empty;

		public int? PreNumber { get; protected set; } = null;

		public int? PostNumber { get; protected set; } = null;

		public int? DevNumber { get; protected set; } = null;

		public string Local { get; protected set; } = string.Empty;

		public CPythonPackageVersion(string version)
		{
			// A null argument becomes an empty string and then fails the check below.
			version = version?.Trim() ?? string.Empty;
			if (string.IsNullOrEmpty(version))
			{
				throw new ArgumentException($"PEP440 release can not be empty");
			}

			// Rejected with its own message before the regex runs.
			if (version.StartsWith(".") || version.EndsWith("."))
			{
				throw new ArgumentException($"PEP440 release can not start or end with '.'");
			}

			if(!TryParseCPySpec(version,
				out int epoch,
				out int[] release,
				out var prelabel,
				out var prenumber,
				out var postnumber,
				out var devnumber,
				out var local))
			{
				throw new ArgumentException($"Bad PEP440 release format \"{version}\"");
			}

			Epoch = epoch;
			Release = release ?? Array.Empty<int>();
			PreLabel = prelabel;
			PreNumber = prenumber;
			PostNumber = postnumber;
			DevNumber = devnumber;
			Local = local;

			// Release is empty for the "*" form; a missing major, minor,
			// patch or build keeps the base value.
			Major = Release.Length > 0 ? Release[0] : Major;
			Minor = Release.Length > 1 ? Release[1] : Minor;
			Patch = Release.Length > 2 ? Release[2] : Patch;
			Build = Release.Length > 3 ? Release[3] : Build;

			// For "*" the trimmed input is kept as the spec, because there are no release numbers
			// to rebuild it from.
			m_spec = Release.Length > 0 ? ToCPyVersionString(Release, Epoch, PreLabel, PreNumber, PostNumber, DevNumber, Local) : version;
		}

		public override string ToVersionString()
		{
			if (Release == null || Release.Length == 0)
			{
				return base.ToVersionString();
			}
			return ToCPyVersionString(Release, Epoch, PreLabel, PreNumber, PostNumber, DevNumber, Local);
		}

		/// <summary>
		/// Ordering comes only from the base comparison; this override does not look at the PEP 440
		/// fields parsed here.
		/// </summary>
		public override int CompareTo(PackageVersionSpec? other)
		{
			return base.CompareTo(other);
		}

		protected static bool TryParseCPySpec(string version, out int epoch, out int[] release, out string prelabel, out int? prenumber, out int? postnumber, out int? devnumber, out string local)
		{
			epoch = 0;
			release = null!;
			prelabel = null!;
			prenumber = null;
			postnumber = null;
			devnumber = null;
			local = null!;

			// Returns true with every out value at its default, so release, prelabel and local
			// stay null.
			if (version == "*") // python doesn't support any version string
			{
				return true;
			}

			var match = s_cpyVersionfinder.Match(version);
			if (match.Success)
			{
				epoch = int.TryParse(match.Groups["epoch"].Value, out var e) ? e : 0;
				// Each dot-separated part goes through int.Parse, so a part too large for an int
				// throws OverflowException instead of making the method return false.
				release = match.Groups["release"].Value.Split('.').Select(p => int.Parse(p)).ToArray();
				// The label keeps the letter case it was written in; an absent group gives an
				// empty string.
				prelabel = match.Groups["pre_l"].Value;
				prenumber = int.TryParse(match.Groups["pre_n"].Value, out var pren) ? pren : null;
				var postStr = match.Groups["post_n1"].Value;
				var postStr2 = match.Groups["post_n2"].Value;
				// The post number comes from the "-N" form when that is present, otherwise from a
				// labeled form such as ".post2" or "r2". A label with no digits leaves postnumber
				// null.
				postStr = string.IsNullOrEmpty(postStr) ? (string.IsNullOrEmpty(postStr2) ? string.Empty : postStr2) : postStr;
				postnumber = int.TryParse(postStr, out var postn) ? postn : null;
				devnumber = int.TryParse(match.Groups["dev_n"].Value, out var devn) ? devn : null;
				local = match.Groups["local"].Value;
				return true;
			}
			return false;
		}

		public override void Read(IReader reader)
		{
			using (var pr = reader.ToPrimitive<string>())
			{
				if (pr.TryRead(out var spec))
				{
					// Unlike the constructor, the text that was read is kept as the spec without
					// normalizing it, and the base ValidateVersion check runs once all fields are
					// set.
					m_spec = spec;

					if (!TryParseCPySpec(spec,
					out int epoch,
					out int[] release,
					out var prelabel,
					out var prenumber,
					out var postnumber,
					out var devnumber,
					out var local))
					{
						throw new ArgumentException($"Bad PEP440 release format \"{spec}\"");
					}

					Epoch = epoch;
					Release = release;
					PreLabel = prelabel;
					PreNumber = prenumber;
					PostNumber = postnumber;
					DevNumber = devnumber;
					Local = local;

					Major = Release[0];
					Minor = Release.Length > 1 ? Release[1] : Minor;
					Patch = Release.Length > 2 ? Release[2] : Patch;
					Build = Release.Length > 3 ? Release[3] : Build;

					ValidateVersion();
				}
			}
		}
	}
}
