/*
 * Builds the general CPython initialization-failure diagnostic, code CPY001, at error severity,
 * with the language identity interpolated into its message.
 */
using System;
using Rhino.Runtime.Code.Diagnostics;

namespace Rhino.Runtime.Code.Languages.PythonNet.Diagnostics;

class RuntimeInitError : Diagnostic
{
    public RuntimeInitError(LanguageIdentity languageIdentity)
        : base(
            "CPY001",
            DiagnosticSeverity.Error,
            $"CPython runtime failed to initialize ({languageIdentity})")
    { }

    /// <summary>
    /// Same code and message as the other constructor, but it passes the exception as a named
    /// argument so the diagnostic carries it.
    /// </summary>
    public RuntimeInitError(LanguageIdentity languageIdentity, Exception exception)
        : base(
            "CPY001",
            DiagnosticSeverity.Error,
            $"CPython runtime failed to initialize ({languageIdentity})",
            exception: exception)
    { }
}
