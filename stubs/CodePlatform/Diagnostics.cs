// Stand-in for the scripting platform's diagnostics, text positions and editor support types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Rhino.Runtime.Code.Text;

namespace Rhino.Runtime.Code
{
  public sealed class CodeReference
  {
    public static CodeReference Empty { get; } = new CodeReference(null, 0, 0);
    public Uri Uri { get; }
    public TextPosition Position { get; }
    public int LineNumber => Position.LineNumber;
    public int Column => Position.Column;
    public CodeReference(Uri uri, int line, int column = 0) : this(uri, new TextPosition(line, column)) { }
    public CodeReference(Uri uri, TextPosition position) { Uri = uri; Position = position; }
    public override string ToString() => $"{Uri}:{LineNumber}:{Column}";
  }
}

namespace Rhino.Runtime.Code.Diagnostics
{
  public enum DiagnosticSeverity { Info, Warning, Error }

  public class Diagnostic
  {
    public string Id { get; protected set; }
    public DiagnosticSeverity Severity { get; protected set; }
    public string Message { get; protected set; }
    public CodeReference Reference { get; protected set; }
    public Exception Exception { get; }
    public Diagnostic(string id, DiagnosticSeverity severity, string message, CodeReference reference = null, Exception exception = null)
    { Id = id; Severity = severity; Message = message; Reference = reference; Exception = exception; }
    public override string ToString() => $"{Severity} {Id}: {Message}" + (Reference is null ? string.Empty : $" @ {Reference}");
  }
}

namespace Rhino.Runtime.Code.Text
{
  public struct TextPosition
  {
    public int LineNumber { get; }
    public int Column { get; }
    public TextPosition(int line, int column = 0) { LineNumber = line; Column = column; }
    public override string ToString() => $"{LineNumber}:{Column}";
  }

  public struct TextRange
  {
    public TextPosition Start { get; }
    public TextPosition End { get; }
    public TextRange(TextPosition start, TextPosition end) { Start = start; End = end; }
  }

  public enum SourceGroup { Normal }

  /// <summary>Transformers a language applies to a text before running it; maps positions back.</summary>
  public sealed class TransformerStack
  {
    public TextPosition ConvertPosition(Execution.BuildKind kind, TextPosition position) => position;
    public TextPosition ConvertPosition(SourceGroup group, TextPosition position) => position;
  }
}

namespace Rhino.Runtime.Code.Editing
{
  public sealed class EditContextDiagnoseOptions { }

  public sealed class EditContextFormatOptions { }

  public sealed class EditorSupportCapabilities
  {
    public EditorSupportCapabilities WithDiagnostics() => this;
    public EditorSupportCapabilities WithCompletion() => this;
    public EditorSupportCapabilities WithFormatting() => this;
  }

  /// <summary>Editor support of a language for its code type.</summary>
  public abstract class EditorSupport<TCode> : ISupport where TCode : Code
  {
    public virtual EditorSupportCapabilities Capabilities { get; } = new EditorSupportCapabilities();
    public virtual IEnumerable<Diagnostics.Diagnostic> Diagnose(TCode code, EditContextDiagnoseOptions options, CancellationToken token) => Enumerable.Empty<Diagnostics.Diagnostic>();
    public virtual IEnumerable<string> Complete(TCode code, int position) => Enumerable.Empty<string>();
    public virtual string Format(TCode code, EditContextFormatOptions options, CancellationToken token) => code.Text;
  }

  /// <summary>Reads the summaries of an assembly's xml documentation file.</summary>
  public sealed class AssemblySummaryReader
  {
    readonly Dictionary<string, string> _summaries;
    public AssemblySummaryReader(string xmlPath)
    {
      _summaries = XDocument.Load(xmlPath).Descendants("member")
        .Where(m => m.Attribute("name") != null && m.Element("summary") != null)
        .GroupBy(m => (string)m.Attribute("name"))
        .ToDictionary(g => g.Key, g => g.First().Element("summary").Value.Trim());
    }
    public bool TryGetSummary(Type type, out string summary) => _summaries.TryGetValue("T:" + type.FullName, out summary);
  }
}
