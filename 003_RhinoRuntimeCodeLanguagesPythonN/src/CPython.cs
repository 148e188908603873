/*
 * Exposes an embedded CPython runtime as a language whose version comes from the runtime's Python
 * version. The constructor opens the init status and starts the runtime at once if it is
 * configured; otherwise it asks a yes/no question and starts only on yes. Start initializes the
 * runtime and lets subclasses adjust the configs. Except on Mac, it then builds or adds stubs and
 * launches the language server on background tasks. The runtime and server fields back the
 * Runtime, Environs and Support properties, and Shutdown ends whatever server Support holds.
 */
#region Usings

using System;
using System.Threading.Tasks;
using Rhino.Runtime.Code.Diagnostics;
using Rhino.Runtime.Code.Environments;
using Rhino.Runtime.Code.Execution;
using Rhino.Runtime.Code.Languages.PythonNet.Diagnostics;
using Rhino.Runtime.Code.Languages.PythonNet.Stubs;
using Rhino.Runtime.Code.Registry;

#endregion

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public abstract class CPython<TCode> : Language<TCode>, ICPython
    where TCode : CPythonCode
  {
    #region Members

    protected       CPythonRuntime        m_runtime;
    /// <summary>
    /// Holds CPythonLanguageServer.None until Start reaches the server step, and is reset to None
    /// if Start throws, so Support never returns null.
    /// </summary>
    protected       CPythonLanguageServer m_pythonnetCPyServer;
    /// <summary>
    /// Config key read in Start; when it is absent, LSP log capture stays off.
    /// </summary>
    private const string  PYTHON3_LANGSERVER_LOGS_FLAG = "python3.enableLSPLogs";
    #endregion

    #region Properties

    public sealed override LanguageIdentity Id { get; }

    public sealed override IRuntime Runtime => m_runtime;

    public sealed override IEnvirons Environs => m_runtime.Environs;

    public sealed override ISupport Support => m_pythonnetCPyServer;

    public string RuntimeId { get; }

    #endregion

    #region Constructors

    public CPython(string name, string taxonomy)
    {
      m_pythonnetCPyServer = CPythonLanguageServer.None;
      Id                   = new LanguageIdentity(name, taxonomy, new Version(CPythonRuntime.PythonMajorVersion, CPythonRuntime.PythonMinorVersion, CPythonRuntime.PythonPatchVersion));
      // CreateRuntimeId is virtual and runs here, in the base constructor, so an override runs
      // before the derived constructor body and cannot rely on fields that body sets.
      RuntimeId = CreateRuntimeId(CPythonRuntime.PythonMajorVersion, CPythonRuntime.PythonMinorVersion, CPythonRuntime.PythonPatchVersion);

      // BeginInit must come before either branch below. Each path closes it with EndInit, either
      // in Start or in OnQueryAnswered when the user declines.
      m_status.BeginInit(string.Format("Initializing Python {0}", Id.Version));
      // The runtime must exist before the IsConfigured check, and it receives this language as its
      // owner.
      m_runtime = new CPythonRuntime(this);
      // An unconfigured runtime is not started until the user answers. OnQueryAnswered is the
      // callback that handles the reply.
      if (m_runtime.IsConfigured)
        Start();
      else
        m_status.BeginQuery(new QueryYesNo("Initialize Python Runtime?", OnQueryAnswered));
    }

    #endregion

    #region Methods

    protected abstract string CreateRuntimeId(int major, int minor, int patch);

    public override LanguageStoredLibrary CreateLibrary(Uri uri)
    {
      return new CPythonModule(LanguageSpec.Python3, m_runtime, uri);
    }

    public override LanguageSourceLibrary CreateLibrary(string name)
    {
      return new CPythonSourceModule(LanguageSpec.Python3, m_runtime, name);
    }

    /// <summary>
    /// Support is the server field, so the type check passes for whatever server object it holds at
    /// the time.
    /// </summary>
    public virtual void Shutdown()
    {
      if (Support is CPythonLanguageServer cpyServer)
        cpyServer.EndServer();
    }

    /// <summary>
    /// Called by Start after the runtime is initialized and before the server is built, so changes
    /// a subclass makes to configs reach both the server settings and the log flag.
    /// </summary>
    protected virtual void InitRuntime(PythonLanguageConfigs configs) { }

    private void Start()
    {
      try
      {
        var         configs = new PythonLanguageConfigs();
        var         steps   = new CPythonStartupSteps(this);
        steps.BeginStep(CPythonStartupSteps.InitializingRuntime);
        m_runtime.InitRuntime(steps, out var isNewEnviron);
        InitRuntime(configs);
        
        // On Mac, stubs and the server are skipped and Support stays None.
        if (RhinoCode.TargetOS != TargetOS.Mac)
        {
          // A fresh environment gets a full stub build; an existing one only gets stubs added.
          if (isNewEnviron)
            _ = Task.Run(CreateStubs);
          else
            _ = Task.Run(AddStubs);

          steps.BeginOptionalStep(CPythonStartupSteps.StartingPythonLanguageServer);
          m_pythonnetCPyServer = new CPythonLanguageServer(m_runtime, configs.Server);
          var captureLSPLogs = configs.Get<bool>(PYTHON3_LANGSERVER_LOGS_FLAG, false);
          // The flag is read on this thread and captured by the lambda, so the server thread gets
          // a fixed value.
          _ = Task.Run(() => m_pythonnetCPyServer.BeginServerThread(captureLSPLogs));
        }

        // Init ends without waiting for the stub or server tasks to finish.
        m_status.EndInit();
      }
      catch (Exception e)
      {
        m_pythonnetCPyServer = CPythonLanguageServer.None;
        m_status.EndInit("Error Initializing Python", new RuntimeInitError(Id, e));
        RhinoCode.Logger.Error("Error Initializing Python | "
                                   + e.Message + '\n' + e.StackTrace);
      }
    }

    #endregion

    #region Signals

    private void OnQueryAnswered(QueryChoiceYesNo choice)
    {
      if (choice.IsYes)
      {
        Start();
        return;
      }

      // On no, init is closed with a cancelled error and the runtime is never started.
      m_status.EndInit("Cancelled Initializing Python", new RuntimeInitCancelledError(Id));
    }

    private void CreateStubs() => CPythonStubbler.CreateStubs(m_runtime);

    private void AddStubs() => CPythonStubbler.AddStubs(m_runtime);
    #endregion 
  }
}
