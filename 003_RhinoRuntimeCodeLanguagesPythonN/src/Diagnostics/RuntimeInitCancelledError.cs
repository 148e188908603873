/*
 * Builds an error diagnostic, code CPY002, reporting that the user cancelled CPython runtime
 * initialization, with the language identity in the message.
 */
using Rhino.Runtime.Code.Diagnostics;

namespace Rhino.Runtime.Code.Languages.PythonNet.Diagnostics;

class RuntimeInitCancelledError : Diagnostic
{
    public RuntimeInitCancelledError(LanguageIdentity languageIdentity)
        : base(
            "CPY002",
            DiagnosticSeverity.Error,
            $"CPython runtime initialization cancelled by user ({languageIdentity})")
    { }
}
