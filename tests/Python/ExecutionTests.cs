using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Rhino.Runtime.Code;
using Rhino.Runtime.Code.Execution;
using Rhino.Runtime.Code.Languages.PythonNet;
using Xunit;

namespace Rhino.Tests.Python
{
  [Collection("Python")]
  public class ExecutionTests
  {
    readonly PythonRuntimeFixture _py;
    public ExecutionTests(PythonRuntimeFixture py) { _py = py; }

    // A script with an input and an output runs; what it prints reaches the run's stream.
    [PythonFact]
    public void ScriptRunsWithInputsOutputsAndPrintedText()
    {
      var ctx = _py.Run("b = a + 1\nprint('b is', b)", new Dictionary<string, object> { ["a"] = 2 }, "b");
      Assert.True(ctx.Outputs.TryGet("b", out var b));
      Assert.Equal(3, b);
      Assert.Equal("b is 3\n", ctx.Written);
    }

    // A syntax error is a compile error at its line.
    [PythonFact]
    public void SyntaxErrorIsCompileErrorAtItsLine()
    {
      var code = _py.Language.CreateCode("x = 1\ny = (\n");
      var error = Assert.Throws<CompileException>(() => code.Build(new BuildContext()));
      Assert.Equal("CPYC01", error.Diagnostic.Id);
      Assert.Equal(2, error.Diagnostic.Reference.LineNumber);
    }

    // Lists go to Python as lists; other values and the other direction are declined.
    [PythonFact]
    public void ListMarshallerConvertsListsOnly()
    {
      var code = (CPythonCode)_py.Language.CreateCode("pass");
      var marsh = (CPythonListMarsh)code.CreateListMarshaller();
      Assert.True(marsh.Cast(ConvertDirection.In, new List<int> { 1, 2 }, out var list));
      using (code.GetEngine().GIL())
        Assert.Equal(new object[] { 1, 2 }, (object[])code.GetEngine().GetManagedObject(list));
      Assert.False(marsh.Cast(ConvertDirection.Out, new List<int> { 1 }, out _));
      Assert.False(marsh.Cast(ConvertDirection.In, "abc", out _));
      Assert.Throws<ParamConvertException>(() => marsh.Cast(ConvertDirection.In, new[] { 1, 2 }, out _));
    }

    sealed class Recorder : IExecTracer
    {
      public readonly List<ExecFrame> Frames = new List<ExecFrame>();
      public bool CanTrace => true;
      public void Trace(ExecFrame frame) => Frames.Add(frame);
    }

    // A debug run reports the script's lines to the tracer.
    [PythonFact]
    public void DebugRunReportsLinesToTracer()
    {
      var code = _py.Language.CreateCode("a = 1\nb = a + 1\n");
      var tracer = new Recorder();
      code.Run(new RunContext { BuildKind = BuildKind.Debug, Tracer = tracer });
      var lines = tracer.Frames.Where(f => f.Event == ExecEvent.Line).Select(f => f.Reference.LineNumber).ToArray();
      Assert.Equal(new[] { 1, 2 }, lines);
      Assert.Contains(tracer.Frames.Last(f => f.Event == ExecEvent.Line).Scope.GetSlots(), s => s.Id.Id == "a");
    }

    // A change of a library module reloads it in the engine.
    [PythonFact]
    public void LibraryChangeReloadsModule()
    {
      var dir = Path.Combine(_py.Root, "p24");
      Directory.CreateDirectory(dir);
      var marker = Path.Combine(dir, "loads.txt");
      var module = Path.Combine(dir, "p24mod.py");
      File.WriteAllText(module, $"open(r'{marker}', 'a').write('x')\n");
      var engine = _py.Runtime.GetEngine();
      using (engine.GIL()) engine.SetSearchPaths(new[] { dir });

      var library = _py.Language.CreateLibrary(new Uri(module));
      library.NotifyChanged();
      Assert.Equal("xx", File.ReadAllText(marker));
    }

    // A script that runs another code keeps its printed text going to its own stream after it.
    [PythonFact]
    public void NestedRunKeepsTheOuterStream()
    {
      var inner = _py.Language.CreateCode("print('inner')");
      Action runInner = () => inner.Run(new RunContext { OutputStream = new MemoryStream() });
      var ctx = _py.Run("print('before')\nrun()\nprint('after')", new Dictionary<string, object> { ["run"] = runInner });
      Assert.Equal("before\ninner\nafter\n", ctx.Written);
    }

    // A code that refers to a folder with a quote in its name runs.
    [PythonFact]
    public void FolderReferenceWithQuoteRuns()
    {
      var dir = Path.Combine(_py.Root, "o'neil");
      Directory.CreateDirectory(dir);
      var code = _py.Language.CreateCode("b = 1");
      code.References.Add(new CompileReference("lib", Path.Combine(dir, "lib.py"), false));
      code.Outputs.Add("b");
      var ctx = new RunContext();
      code.Run(ctx);
      Assert.True(ctx.Outputs.TryGet("b", out var b));
      Assert.Equal(1, b);
    }
  }
}
