/*
 * Converts Python lint output into Rhino diagnostics. Severity comes from the code's first letter,
 * with a few per-code overrides, and the location comes either from explicit arguments or from a
 * regex match's named groups (file, line, column, code, message).
 */
using Rhino.Runtime.Code.Diagnostics;
using Rhino.Runtime.Code.Execution;
using System;
using System.Text.RegularExpressions;

namespace Rhino.Runtime.Code.Languages.PythonNet.Diagnostics
{
  internal class LintDiagnostic : Diagnostic
  {
    public const string COMPILE_ERROR_ID = "CPYC01";
    /// <summary>
    /// Severity starts at Info and rises by prefix: "E305" becomes Error, "W291" or "C0103" becomes
    /// Warning, and "F401" stays Info.
    /// </summary>
    private LintDiagnostic(string code, string message) : base(string.Empty, DiagnosticSeverity.Error, string.Empty, null, null) {
      Id = code;
      Severity = DiagnosticSeverity.Info;
      if (Id.StartsWith("E"))
        Severity = DiagnosticSeverity.Error;
      else if (Id.StartsWith("W") || Id.StartsWith("C"))
        Severity = DiagnosticSeverity.Warning;
      switch (Id)
      {
        // These two pyflakes messages describe code that cannot run, so they are raised to Error.
        case "W:pyflakes":
          if (message.Contains("'return' outside function") || message.StartsWith("undefined name"))
            Severity = DiagnosticSeverity.Error;
          break;
        // These codes start with "W" but are lowered to Info.
        case "W501:pycodestyles":
        case "W292:pycodestyles":
          Severity = DiagnosticSeverity.Info;
          break;
      }
      Message = message;
  }
    public LintDiagnostic(Uri uri, int line, int column, string code, string message)
      : this(code, message) {
      Reference = new CodeReference(uri, line, column);
    }

    public LintDiagnostic(Uri uri, Match match)
      : this(match.Groups["code"].Value, match.Groups["message"].Value.Trim()) {
      // A non-empty file group replaces the given uri. A failed parse leaves Reference unset
      // instead of throwing.
      try {
        var file = match.Groups["file"].Value;
        if (!string.IsNullOrEmpty(file))
          uri = new Uri(file);
        Reference = new CodeReference(uri, int.Parse(match.Groups["line"].Value), int.Parse(match.Groups["column"].Value));
      } catch { }
    }
  }
}
