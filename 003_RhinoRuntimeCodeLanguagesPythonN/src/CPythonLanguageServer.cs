/*
 * Gives the Python script editor diagnostics, completion and formatting by sending requests to a
 * separate Python helper process over a named pipe. Diagnose, Complete and Format each call Stage
 * on the code first, put the staged script's local path (plus route-specific fields) into a JSON
 * payload, post it to a route on the one static pipe client, and deserialize the JSON reply into a
 * small DTO class. BeginServer launches the helper script through the runtime and keeps a
 * cancellation source that EndServer later cancels. PrepareServer warms the helper with one
 * completion request. Errors inside a request are logged and yield an empty list or the staged
 * text.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json;
using Rhino.Runtime.Code.Diagnostics;
using Diagnostic = Rhino.Runtime.Code.Diagnostics.Diagnostic;
using Rhino.Runtime.Code.Editing;
using Rhino.Runtime.Code.Languages.PythonNet.Diagnostics;
using Rhino.Runtime.Code.Languages.PythonNet.Stubs;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public class CPythonLanguageServer<TCode> : EditorSupport<TCode>
    where TCode : CPythonCode
  {
    private readonly CPythonRuntime _runtime;
    
    /// <summary>
    /// Name of the environment variable through which the helper receives this Rhino process id;
    /// the pipe name below embeds the same id.
    /// </summary>
    const string PROCESS_ID_ENV_VAR = "RHINOCODE_CPYTHON_PIPE_PROCESS_ID";

    /// <summary>
    /// Created by BeginServer and cancelled by EndServer; it stays null until BeginServer gets past
    /// its first await.
    /// </summary>
    private CancellationTokenSource _cancelToken;
    
    /// <summary>
    /// One client is shared by every instance, and its pipe name is fixed at type load from the
    /// current process id, e.g. process 4120 uses "rhinocode_pyminilsp_4120".
    /// </summary>
    private static readonly NamedPipeClient s_client = new NamedPipeClient()
    {
      PipeName = $"rhinocode_pyminilsp_{Process.GetCurrentProcess().Id}"
    };

    private static readonly string s_pyminilsp_server_script = Path.Combine("utils", "pyminilsp_server.py");

    public CPythonLanguageServer(CPythonRuntime runtime)
    {
      _runtime = runtime;
    }

    /// <summary>
    /// Shape of one item in the JSON array returned by /diagnose; the attributes map the helper's
    /// keys, such as "lineno", onto these properties.
    /// </summary>
    public class PyDiag
    {
      [System.Text.Json.Serialization.JsonPropertyName("filename")] public string FileName { get; set; }
      [System.Text.Json.Serialization.JsonPropertyName("lineno")] public int Line { get; set; }
      [System.Text.Json.Serialization.JsonPropertyName("column")] public int Column { get; set; }
      [System.Text.Json.Serialization.JsonPropertyName("code")] public string Code { get; set; }
      [System.Text.Json.Serialization.JsonPropertyName("message")] public string Message { get; set; }
    }

    public override IEnumerable<Diagnostic> Diagnose(
      TCode code,
      EditContextDiagnoseOptions options,
      CancellationToken token)
    {
      code.Stage();

      var diagnostics = new List<Diagnostic>();
      
      // Stub directories come first and the runtime's script paths are appended after them, so the
      // helper receives both lists in that order.
      var paths = new List<string>(CPythonStubbler.GetStubsPaths());
      // Input names followed by output names are sent to the helper as "params" next to the script
      // path.
      var names = new List<string>(code.Inputs.Names).Concat(code.Outputs.Names).ToList();

      
      paths.AddRange(_runtime.ScriptPaths);

      var payload = JsonSerializer.Serialize(new Dictionary<string, object>()
      {
        {"script", code.StageStorage.Uri.LocalPath},
        {"paths", paths},
        {"params", names},
      });

      try
      {
        // Blocks the caller until the helper replies or the token is cancelled; any pipe or JSON
        // failure, or the cancel, is logged and yields an empty list instead of throwing.
        var output = s_client.PostAsync("/diagnose", payload, token).GetAwaiter().GetResult();
        var pyDiagnostics = JsonSerializer.Deserialize<List<PyDiag>>(output);
        foreach(var diag in pyDiagnostics){
            // Each diagnostic is reported against code.Uri, not against the staged file path that
            // was sent to the helper.
            diagnostics.Add(new LintDiagnostic(code.Uri,diag.Line,diag.Column,diag.Code,diag.Message));
        }
      }
      catch (Exception ex)
      {
        RhinoCode.Logger.Error($"Error parsing python diags | {ex.Message}\n{ex.StackTrace}");
      }

      return diagnostics;
    }

    public class PyComplete
    {
      [System.Text.Json.Serialization.JsonPropertyName("name")] public string Name { get; set; }
      [System.Text.Json.Serialization.JsonPropertyName("full_name")] public string FullName { get; set; }
      [System.Text.Json.Serialization.JsonPropertyName("module_name")] public string ModuleName { get; set; }
      [System.Text.Json.Serialization.JsonPropertyName("complete")] public string Complete { get; set; }
      [System.Text.Json.Serialization.JsonPropertyName("description")] public string Description { get; set; }
      [System.Text.Json.Serialization.JsonPropertyName("docstring")] public string DocString { get; set; }
      [System.Text.Json.Serialization.JsonPropertyName("type")] public string Type { get; set; }
    }

    public override IEnumerable<string> Complete(
      TCode code,
      int position)
    {
      code.Stage();

      var results = new List<string>();

      var paths = new List<string>(CPythonStubbler.GetStubsPaths());
      paths.AddRange(_runtime.ScriptPaths);

      var payload = JsonSerializer.Serialize(new Dictionary<string, object>()
      {
        { "script", code.StageStorage.Uri.LocalPath },
        { "position", position },
        { "paths", paths },
      });

      try
      {
        // No token is passed here, so unlike Diagnose and Format this request cannot be cancelled
        // by the caller.
        var output = s_client.PostAsync("/autocomplete", payload).GetAwaiter().GetResult();
        // An empty reply leaves results as the empty list; otherwise only each item's Name is
        // kept, e.g. [{"name":"os",...}] becomes ["os"].
        if (!string.IsNullOrEmpty(output))
        {
          results = JsonSerializer.Deserialize<List<PyComplete>>(output).Select(x => x.Name).ToList();
        }
      }
      catch (Exception ex)
      {
        RhinoCode.Logger.Error($"Error parsing python autocompletes | {ex.Message}\n");
      }

      return results;
    }

    /// <summary>
    /// Advertises exactly the three services overridden in this class: Diagnose, Complete and
    /// Format.
    /// </summary>
    public override EditorSupportCapabilities Capabilities { get; } =
      new EditorSupportCapabilities()
        .WithDiagnostics()
        .WithCompletion()
        .WithFormatting();

    /// <summary>
    /// Reply of /format, which only reports whether the helper changed the staged file.
    /// </summary>
    public class PyFormat
    {
      [System.Text.Json.Serialization.JsonPropertyName("changed")] public bool Changed { get; set; }
    }

    public override string Format(
      TCode code,
      EditContextFormatOptions opts,
      CancellationToken token)
    {
      code.Stage();

      // This is already the stage storage uri, formatting will just update it
      var payload = JsonSerializer.Serialize(new Dictionary<string, object>()
      {
        { "script", code.StageStorage.Uri.LocalPath },
      });

      try
      {
        var output = s_client.PostAsync("/format", payload, token).GetAwaiter().GetResult();
        var outJson = JsonSerializer.Deserialize<PyFormat>(output);
        // UnStage runs only when the helper reports a change; in both cases the method returns
        // code.StageText.
        if (outJson.Changed)
        {
          code.UnStage();
        }
      }
      catch (Exception ex)
      {
        RhinoCode.Logger.Error($"Error formatting script | {ex.Message}\n{ex.StackTrace}");
      }

      return code.StageText;
    }

    /// <summary>
    /// Being async void, this returns to the caller at its first await, so the caller cannot await
    /// the server or catch its exceptions.
    /// </summary>
    public async void BeginServer()
    {
      // The cancellation source is created only after this await, so an EndServer call during the
      // wait finds null and returns.
      await CPythonStubbler.Yield();
        
      _cancelToken = new CancellationTokenSource();

      RhinoCode.Logger.Info($"Starting up python language server");
      // The token from _cancelToken goes to this run, and EndServer cancels that same source.
      await _runtime.RunPythonAsync(s_pyminilsp_server_script, _cancelToken.Token, startInfo =>
      {
        // Ensures the server shuts down when Rhino exits
        startInfo.EnvironmentVariables[PROCESS_ID_ENV_VAR] = Process.GetCurrentProcess().Id.ToString();
      });
    }

    public async void PrepareServer(ILanguage language)
    {
      RhinoCode.Logger.Info($"Preparing python auto-completion cache");

      // Runs on a thread-pool task because Complete blocks on pipe I/O; the returned list is
      // discarded.
      await Task.Run(() =>
      {
        // Generates a script that only holds an unfinished import statement
        var code = language.CreateCode("import ") as TCode;
        
        // Cache completions for the import script
        Complete(code, 7);
      });
    }
    
    public void EndServer()
    {
      // Nothing to cancel if BeginServer has not yet created the source.
      if (_cancelToken == null)
      {
        return;
      }

      RhinoCode.Logger.Info($"Shutting down python language server");
      _cancelToken.Cancel();
    }
    
    private class NamedPipeClient
    {
      public string PipeName { get; set; }
      
      public Task<string> GetAsync(string requestUri, string payload)
      {
        return RequestAsync("GET", requestUri, payload);
      }

      public Task<string> PostAsync(string requestUri, string payload, CancellationToken token = default)
      {
        return RequestAsync("POST", requestUri, payload, token);
      }

      public Task<string> PutAsync(string requestUri, string payload)
      {
        return RequestAsync("PUT", requestUri, payload);
      }

      public Task<string> DeleteAsync(string requestUri, string payload)
      {
        return RequestAsync("DELETE", requestUri, payload);
      }

      /// <summary>
      /// Opens a new pipe connection for every request and does all I/O synchronously, returning an
      /// already completed task.
      /// </summary>
      public Task<string> RequestAsync(string verb, string requestUri, string payload, CancellationToken token = default)
      {
        var pipeClient = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut);
        // Connect waits with no timeout until the helper listens or the caller's token is cancelled.
        pipeClient.ConnectAsync(token).GetAwaiter().GetResult();
        var streamWriter = new StreamWriter(pipeClient) { AutoFlush = true };
        // Request framing is verb, space, route, newline, JSON payload, then an empty line, e.g.
        // "POST /format\n{"script":"..."}\n\n".
        var combined = $"{verb} {requestUri}\n{payload}\n\n";
        streamWriter.Write(combined);
        var reader = new StreamReader(pipeClient);
        // ReadToEnd returns only once the helper closes its end of the pipe, so everything read up
        // to then is the reply.
        var part = reader.ReadToEnd();
        return Task.FromResult(part);
      }
    }
  }

  /// <summary>
  /// The language's server over any CPython code: Python keywords for the stubs, the placeholder
  /// used until (or instead of) a started server, and the server thread.
  /// </summary>
  public class CPythonLanguageServer : CPythonLanguageServer<CPythonCode>
  {
    /// <summary>
    /// Shared placeholder instance, built with a null runtime and null configs.
    /// </summary>
    public static CPythonLanguageServer None { get; } = new CPythonLanguageServer(null, null);

    public static string[] Keywords { get; } =
    {
      "and", "as", "assert",
      "break", "class", "continue",
      "def", "del",
      "elif", "else", "except",
      "False", "finally", "for", "from",
      "global", "if", "import", "in", "is",
      "lambda", "None", "nonlocal", "not",
      "or",
      "pass", "raise", "return",
      "True", "try",
      "while", "with",
      "yield",
    };

    public CPythonLanguageServer(CPythonRuntime runtime, LanguageServerConfigs configs) : base(runtime) { }

    /// <summary>
    /// Delegates to BeginServer, which returns to this caller at its first await.
    /// </summary>
    public void BeginServerThread(bool captureLogs) => BeginServer();
  }
}
