using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Rhino.Runtime.Code.Diagnostics;
using Rhino.Runtime.Code.Editing;
using Rhino.Runtime.Code.Languages.PythonNet;
using Xunit;

namespace Rhino.Tests.Python
{
  [Collection("Python")]
  public class EditorTests
  {
    readonly PythonRuntimeFixture _py;
    public EditorTests(PythonRuntimeFixture py) { _py = py; }

    /// <summary>The language's server, once its helper process listens on the host's pipe.</summary>
    CPythonLanguageServer Server()
    {
      var socket = Path.Combine(Path.GetTempPath(), "CoreFxPipe_rhinocode_pyminilsp_" + Process.GetCurrentProcess().Id);
      var watch = Stopwatch.StartNew();
      while (!File.Exists(socket) && watch.Elapsed < TimeSpan.FromSeconds(30)) Thread.Sleep(100);
      Assert.True(File.Exists(socket), "language server did not start");
      return Assert.IsType<CPythonLanguageServer>(_py.Language.Support);
    }

    CPythonCode Code(string text) => (CPythonCode)_py.Language.CreateCode(text);

    // A script with a syntax error is linted by the helper process.
    [PythonFact]
    public void ScriptWithErrorIsLinted()
    {
      var diagnostic = Assert.Single(Server().Diagnose(Code("x = 1\ny = (\n"), new EditContextDiagnoseOptions(), CancellationToken.None));
      Assert.Equal(DiagnosticSeverity.Error, diagnostic.Severity);
      Assert.Equal(2, diagnostic.Reference.LineNumber);
    }

    // With no helper listening on the pipe, a diagnose ends when its token is cancelled instead of
    // waiting for ever, and gives no diagnostics.
    [PythonFact]
    public void DiagnoseWithNoHelperEndsOnCancel()
    {
      var client = typeof(CPythonLanguageServer<CPythonCode>).GetField("s_client", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
      var pipeName = client.GetType().GetProperty("PipeName");
      var name = pipeName.GetValue(client);
      pipeName.SetValue(client, name + "_none");
      try
      {
        var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(1));
        var server = new CPythonLanguageServer(_py.Runtime, null);
        var diagnose = Task.Run(() => server.Diagnose(Code("x = (\n"), new EditContextDiagnoseOptions(), cancel.Token));
        Assert.True(diagnose.Wait(TimeSpan.FromSeconds(10)), "diagnose did not end on cancel");
        Assert.Empty(diagnose.Result);
      }
      finally { pipeName.SetValue(client, name); }
    }

    // Completion gives names; formatting returns the staged text when nothing changed.
    [PythonFact]
    public void CompletionAndFormatting()
    {
      var server = Server();
      var text = "import os\nos.path\no";
      Assert.Contains("os", server.Complete(Code(text), text.Length));
      Assert.Equal(text, server.Format(Code(text), new EditContextFormatOptions(), CancellationToken.None));
    }

    // Ending a server that never began does nothing; ending a begun one cancels its process.
    [PythonFact]
    public void ServerEndsItsProcess()
    {
      var server = new CPythonLanguageServer(_py.Runtime, null);
      server.EndServer();
      server.BeginServer();
      var field = typeof(CPythonLanguageServer<CPythonCode>).GetField("_cancelToken", BindingFlags.NonPublic | BindingFlags.Instance);
      var watch = Stopwatch.StartNew();
      while (field.GetValue(server) == null && watch.Elapsed < TimeSpan.FromSeconds(10)) Thread.Sleep(20);
      server.EndServer();
      Assert.True(((CancellationTokenSource)field.GetValue(server)).IsCancellationRequested);
    }

  }
}
