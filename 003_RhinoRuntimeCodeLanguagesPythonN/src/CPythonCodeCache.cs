/*
 * Keeps everything one compile produced: the compiled object (held by the base with the target
 * framework and build kind), trace scripts, the prepared scope, exec specs and library references.
 * CPythonCode reads these values when it runs the code.
 */
using Rhino.Runtime.Code;
using Rhino.Runtime.Code.Execution;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public class CPythonCodeCache : CompileCache<object>
  {
    public string ScriptBefore { get; }

    public string ScriptAfter { get; }

    public object BeginTraceCode { get; private set; }

    public object EndTraceCode { get; private set; }

    public object Scope { get; }

    /// <summary>
    /// Replaced in the constructor with the specs read from the code text at compile time, so later
    /// text edits do not change them until the next compile.
    /// </summary>
    public ExecSpecifierResult ExecSpecs { get; } = ExecSpecifierResult.NotSpecified;

    public CompileReference[] LibraryReferences { get; }

    public CPythonCodeCache(CPythonCode code, object compiledCode, BuildContext context, string before, string after, object beginTraceCode, object endTraceCode, object scope, CompileReference[] references) : base(code, compiledCode, context.TargetFramework, context.BuildKind)
    {
      ScriptBefore = before;
      ScriptAfter = after;
      BeginTraceCode = beginTraceCode;
      EndTraceCode = endTraceCode;
      Scope = scope;
      ExecSpecs = code.Text.GetExecSpecs();
      LibraryReferences = references;
    }
  }
}
