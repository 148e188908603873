/*
 * Reads package specifications from a script line, adding a "# requirements:" or "# r:" comment
 * form to the base parser. Entries from both forms on the same line are merged into one returned
 * set.
 */
namespace Rhino.Runtime.Code.Languages.PythonNet
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;

    using Rhino.Runtime.Code.Environments;

    public sealed class CPythonPackageSpecEntry : PackageSpecEntry
    {
        public bool Verbose { get; set; }

        public CPythonPackageSpecEntry(int lineNumber, string spec)
            : base(lineNumber, spec)
        { }
    }

    public class CPythonPackageSpecifierByText : PackageSpecifierByText
    {
        /// <summary>
        /// Anchored at line start; e.g. "# r: numpy, scipy/v" captures "numpy, scipy/v".
        /// </summary>
        private static readonly Regex s_requirementsParser = new Regex("^#\\s*(requirements|r): (?<requirements>.+)");

        protected override bool TryParsePackageSpec(int lineNumber, string line, out IEnumerable<PackageSpecEntry> packageSpecs)
        {
            const bool yield = true;
            bool parsed = false;

            packageSpecs = Enumerable.Empty<PackageSpecEntry>();

            if (base.TryParsePackageSpec(lineNumber, line, out IEnumerable<PackageSpecEntry> s))
            {
                parsed = true;
                packageSpecs = s;
            }

            Match match = s_requirementsParser.Match(line);
            if (match.Success)
            {
                // Seeded with any base-parsed entries so both sources are returned together.
                var specs = new HashSet<PackageSpecEntry>(packageSpecs);
                foreach (var item in match.Groups["requirements"].Value.Split(','))
                {
                    var spec = item.Trim();
                    // Blank items, as from "a,,b" or a trailing comma, are skipped.
                    if (string.IsNullOrWhiteSpace(spec)) continue;
                    else
                    {
                        bool verbose = false;
                        // A trailing "/v" sets Verbose; e.g. "scipy/v" becomes "scipy".
                        if (spec.EndsWith("/v"))
                        {
                            spec = spec.Replace("/v", string.Empty);
                            verbose = true;
                        }
                        specs.Add(new CPythonPackageSpecEntry(lineNumber, spec) { Verbose = verbose });
                    }
                }
                packageSpecs = specs;
                // The result is true when either the base parser or the requirements comment
                // matched.
                parsed |= yield;
            }

            return parsed;
        }
    }
}
