/*
 * Turns linter output into diagnostics. The private constructor maps a code such as "E…" or "W…"
 * to a severity and stores the message. The two public constructors add a source position, taken
 * either from explicit numbers or from named regex groups.
 */
using System;
using System.Text.RegularExpressions;
using Rhino.Runtime.Code.Diagnostics;
using Rhino.Runtime.Code.Execution;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public class CPythonLint : Diagnostic
  {
    public const string COMPILE_ERROR_ID = "CPYC01";

    private CPythonLint(string code, string message)
      : base(DiagnosticSeverity.Error, string.Empty)
    {
      Id = code;
      // Hidden is the fallback when the code starts with none of E, W or C; the prefix checks
      // below raise it.
      Severity = DiagnosticSeverity.Hidden;

      if (Id.StartsWith("E"))
      {
        Severity = DiagnosticSeverity.Error;
      }
      else if (Id.StartsWith("W") || Id.StartsWith("C"))
      {
        Severity = DiagnosticSeverity.Warning;
      }

      // These per-code overrides run after the prefix rule, so they win. For example, "W:pyflakes"
      // with message "undefined name 'x'" becomes Error, and both pycodestyles codes become
      // Hidden.
      switch (Id)
      {
        case "W:pyflakes":
          if (message.Contains("'return' outside function") || message.StartsWith("undefined name"))
            Severity = DiagnosticSeverity.Error;
          break;
        case "W501:pycodestyles":
        case "W292:pycodestyles":
          Severity = DiagnosticSeverity.Hidden;
          break;
      }

      Message = message;
    }

    public CPythonLint(Uri uri, int line, int column, string code, string message)
      : this(code, message)
    {
      Reference = new CodeReference(uri, line, column);
    }

    public CPythonLint(Uri uri, Match match)
      : this(match.Groups["code"].Value, match.Groups["message"].Value.Trim())
    {
      try
      {
        // An empty file group keeps the given uri; a non-empty one replaces it.
        if (match.Groups["file"].Value is  { } fle && fle.Length > 0)
        {
          uri = new Uri(fle);
        }

        // If the file text is not a valid Uri, or line or column is not an integer, the exception
        // is swallowed and Reference is not assigned here.
        Reference = new CodeReference(uri,
          int.Parse(match.Groups["line"].Value),
          int.Parse(match.Groups["column"].Value));
      }
      catch
      {
        //  ignore
      }
    }
  }
}
