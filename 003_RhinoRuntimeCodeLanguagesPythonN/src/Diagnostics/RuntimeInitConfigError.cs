/*
 * Builds an error diagnostic, code CPY003, for CPython runtime initialization failing from a
 * configuration error, with the language identity in the message.
 */
using Rhino.Runtime.Code.Diagnostics;

namespace Rhino.Runtime.Code.Languages.PythonNet.Diagnostics;

class RuntimeInitConfigError : Diagnostic
{
    public RuntimeInitConfigError(LanguageIdentity languageIdentity)
        : base(
            "CPY003",
            DiagnosticSeverity.Error,
            $"CPython runtime failed to initialize due to config error ({languageIdentity})")
    { }
}
