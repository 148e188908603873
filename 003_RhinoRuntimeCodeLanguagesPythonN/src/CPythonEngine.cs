/*
 * Wraps a Python engine object that lives in a separately loaded assembly and reaches it only
 * through reflection. Construction loads that assembly (by name on macOS, by file path elsewhere),
 * creates the engine with the Python home and version numbers, then binds each public method to a
 * same-named instance method on the engine whose return and parameter types match a delegate type.
 * After that, every public instance method forwards straight to its cached delegate, so the class
 * keeps no state beyond the engine, its type and the constructor settings. Once binding is done,
 * the constructor registers a handler that passes exceptions raised in script callbacks to the
 * platform, with a file and line when the engine can supply them.
 */
using Rhino.Runtime.Code.Execution;
using Rhino.Runtime.Code.Storage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  public class CPythonEngine
  {
    /// <summary>
    /// Shared instance built by the parameterless constructor: it has no engine and all its
    /// delegate fields stay null, so calling any forwarding method on it throws a
    /// NullReferenceException.
    /// </summary>
    public static CPythonEngine None { get; } = new CPythonEngine();

    #region Type structure

    /// <summary>
    /// Each delegate type below mirrors one engine method's exact signature; CreateDelegate matches
    /// on the return type and the ordered parameter types taken from the delegate's Invoke method.
    /// </summary>
    protected delegate void BindDefaultDelegateExceptionHandlerDelegate();

    protected delegate void BindDelegateExceptionHandlerDelegate(Func<Exception, bool> handler);

    protected delegate object CompileCodeDelegate(string pythonCode, string pythonFile);

    protected delegate object CreateMarshContextDelegate();

    protected delegate object CreatePyListDelegate();

    protected delegate object CreateScopeDelegate(string scopeName, string pythonFile);

    protected delegate void DisposeCodeDelegate(object code);

    protected delegate void DisposeScopeDelegate(object scope);

    protected delegate IDisposable GILDelegate();

    protected delegate int GetLineNumberDelegate(object frame);

    protected delegate object GetManagedObjectDelegate(object pyObject);

    /// <summary>
    /// The A and B variants are separate delegate types because one delegate type can describe only
    /// one overload; each binds to the engine overload with its own parameter list.
    /// </summary>
    protected delegate object MarshInputDelegateA(object value);

    protected delegate object MarshInputDelegateB(object value, object context);

    protected delegate object MarshOutputDelegateA(object value);

    protected delegate object MarshOutputDelegateB(object value, object context);

    protected delegate Exception ParseExceptionDelegate(Exception exception);

    protected delegate void ResetStdErrDelegate();

    protected delegate void ResetStdOutDelegate();

    /// <summary>
    /// Three delegate types for the engine's three RunScope overloads, told apart only by their
    /// parameter lists.
    /// </summary>
    protected delegate void RunScopeDelegateA(object scope, string script);

    protected delegate void RunScopeDelegateB(object scope, object code, string pythonFile);

    protected delegate void RunScopeDelegateC(object scope, object code, string pythonFile, string beforeScript, string afterScript);

    protected delegate void RunScriptDelegate(string script);

    protected delegate void ScopeSetDelegate(object scope, string attrName, object attrValue);

    protected delegate bool ScopeTryGetDelegate(object scope, string attrName, out object attrValue);

    protected delegate void SetSearchPathsDelegate(IEnumerable<string> paths);

    protected delegate object SetStdErrDelegate(object stream);

    protected delegate object SetStdOutDelegate(object stream);

    /// <summary>
    /// The out parameters are matched as by-ref types, so the engine method must declare them as
    /// out or ref parameters of these same types.
    /// </summary>
    protected delegate bool TryGetExceptionReferenceDelegate(object exception, out string fileName, out int linenum);

    protected delegate bool TryGetFunctionSignatureDelegate(object pyObject, out string signature);

    protected delegate bool TryGetItemsDelegate(object pyObject, out IEnumerable<object> items);

    protected delegate bool TryGetManagedTypeDelegate(object pyObject, out Type managed);

    protected delegate bool TryGetMembersDelegate(object pyObject, out IEnumerable<Tuple<string, string>> members, bool privates);

    protected readonly Type m_engineType;

    protected readonly object m_engine;

    protected readonly string m_pythonHome;

    /// <summary>
    /// Holds the sandboxed flag given to the constructor; nothing in this class reads it.
    /// </summary>
    protected readonly bool m_hasSubInterp;

    protected readonly GILDelegate m_GILDelegate;

    protected readonly SetSearchPathsDelegate m_SetSearchPathsDelegate;

    protected readonly TryGetManagedTypeDelegate m_TryGetManagedTypeDelegate;

    protected readonly TryGetMembersDelegate m_TryGetMembersDelegate;

    protected readonly TryGetItemsDelegate m_TryGetItemsDelegate;

    protected readonly TryGetFunctionSignatureDelegate m_TryGetFunctionSignatureDelegate;

    protected readonly SetStdOutDelegate m_SetStdOutDelegate;

    protected readonly SetStdErrDelegate m_SetStdErrDelegate;

    protected readonly ResetStdOutDelegate m_ResetStdOutDelegate;

    protected readonly ResetStdErrDelegate m_ResetStdErrDelegate;

    protected readonly ParseExceptionDelegate m_ParseExceptionDelegate;

    protected readonly TryGetExceptionReferenceDelegate m_TryGetExceptionReferenceDelegate;

    protected readonly GetLineNumberDelegate m_GetLineNumberDelegate;

    protected readonly CompileCodeDelegate m_CompileCodeDelegate;

    protected readonly CreateScopeDelegate m_CreateScopeDelegate;

    protected readonly ScopeSetDelegate m_ScopeSetDelegate;

    protected readonly ScopeTryGetDelegate m_ScopeTryGetDelegate;

    protected readonly RunScriptDelegate m_RunScriptDelegate;

    protected readonly RunScopeDelegateA m_RunScopeDelegateA;

    protected readonly RunScopeDelegateB m_RunScopeDelegateB;

    protected readonly RunScopeDelegateC m_RunScopeDelegateC;

    protected readonly DisposeScopeDelegate m_DisposeScopeDelegate;

    protected readonly DisposeCodeDelegate m_DisposeCodeDelegate;

    protected readonly GetManagedObjectDelegate m_GetManagedObjectDelegate;

    protected readonly CreateMarshContextDelegate m_CreateMarshContextDelegate;

    protected readonly CreatePyListDelegate m_CreatePyListDelegate;

    protected readonly MarshInputDelegateA m_MarshInputDelegateA;

    protected readonly MarshInputDelegateB m_MarshInputDelegateB;

    protected readonly MarshOutputDelegateA m_MarshOutputDelegateA;

    protected readonly MarshOutputDelegateB m_MarshOutputDelegateB;

    protected readonly BindDelegateExceptionHandlerDelegate m_BindDelegateExceptionHandlerDelegate;

    protected readonly BindDefaultDelegateExceptionHandlerDelegate m_BindDefaultDelegateExceptionHandlerDelegate;

    #endregion Type structure

    /// <summary>
    /// Builds only the None instance; the delegate fields get no value and remain null.
    /// </summary>
    private CPythonEngine()
    {
      m_engineType = null;
      m_engine = null;
      m_pythonHome = string.Empty;
      m_hasSubInterp = false;
    }

    /// <summary>
    /// Binds every delegate before storing the engine, so a missing or mismatched engine method
    /// throws from CreateDelegate and no half-bound instance escapes.
    /// </summary>
    private CPythonEngine(Type engineType, Object engine, string pythonHome, bool sandboxed)
    {
      m_GILDelegate = CreateDelegate<GILDelegate>(engineType, engine, nameof(GIL));
      m_SetSearchPathsDelegate = CreateDelegate<SetSearchPathsDelegate>(engineType, engine, nameof(SetSearchPaths));
      m_TryGetManagedTypeDelegate = CreateDelegate<TryGetManagedTypeDelegate>(engineType, engine, nameof(TryGetManagedType));
      m_TryGetMembersDelegate = CreateDelegate<TryGetMembersDelegate>(engineType, engine, nameof(TryGetMembers));
      m_TryGetItemsDelegate = CreateDelegate<TryGetItemsDelegate>(engineType, engine, nameof(TryGetItems));
      m_TryGetFunctionSignatureDelegate = CreateDelegate<TryGetFunctionSignatureDelegate>(engineType, engine, nameof(TryGetFunctionSignature));
      m_SetStdOutDelegate = CreateDelegate<SetStdOutDelegate>(engineType, engine, nameof(SetStdOut));
      m_SetStdErrDelegate = CreateDelegate<SetStdErrDelegate>(engineType, engine, nameof(SetStdErr));
      m_ResetStdOutDelegate = CreateDelegate<ResetStdOutDelegate>(engineType, engine, nameof(ResetStdOut));
      m_ResetStdErrDelegate = CreateDelegate<ResetStdErrDelegate>(engineType, engine, nameof(ResetStdErr));
      m_ParseExceptionDelegate = CreateDelegate<ParseExceptionDelegate>(engineType, engine, nameof(ParseException));
      m_TryGetExceptionReferenceDelegate = CreateDelegate<TryGetExceptionReferenceDelegate>(engineType, engine, nameof(TryGetExceptionReference));
      m_GetLineNumberDelegate = CreateDelegate<GetLineNumberDelegate>(engineType, engine, nameof(GetLineNumber));
      m_CompileCodeDelegate = CreateDelegate<CompileCodeDelegate>(engineType, engine, nameof(CompileCode));
      m_CreateScopeDelegate = CreateDelegate<CreateScopeDelegate>(engineType, engine, nameof(CreateScope));
      m_ScopeSetDelegate = CreateDelegate<ScopeSetDelegate>(engineType, engine, nameof(ScopeSet));
      m_ScopeTryGetDelegate = CreateDelegate<ScopeTryGetDelegate>(engineType, engine, nameof(ScopeTryGet));
      m_RunScriptDelegate = CreateDelegate<RunScriptDelegate>(engineType, engine, nameof(RunScript));
      // These three calls share one method name, and each resolves to a different overload because
      // the delegate signatures differ.
      m_RunScopeDelegateA = CreateDelegate<RunScopeDelegateA>(engineType, engine, nameof(RunScope));
      m_RunScopeDelegateB = CreateDelegate<RunScopeDelegateB>(engineType, engine, nameof(RunScope));
      m_RunScopeDelegateC = CreateDelegate<RunScopeDelegateC>(engineType, engine, nameof(RunScope));
      m_DisposeScopeDelegate = CreateDelegate<DisposeScopeDelegate>(engineType, engine, nameof(DisposeScope));
      m_DisposeCodeDelegate = CreateDelegate<DisposeCodeDelegate>(engineType, engine, nameof(DisposeCode));
      m_GetManagedObjectDelegate = CreateDelegate<GetManagedObjectDelegate>(engineType, engine, nameof(GetManagedObject));
      m_CreateMarshContextDelegate = CreateDelegate<CreateMarshContextDelegate>(engineType, engine, nameof(CreateMarshContext));
      m_CreatePyListDelegate = CreateDelegate<CreatePyListDelegate>(engineType, engine, nameof(CreatePyList));
      m_MarshInputDelegateA = CreateDelegate<MarshInputDelegateA>(engineType, engine, nameof(MarshInput));
      m_MarshInputDelegateB = CreateDelegate<MarshInputDelegateB>(engineType, engine, nameof(MarshInput));
      m_MarshOutputDelegateA = CreateDelegate<MarshOutputDelegateA>(engineType, engine, nameof(MarshOutput));
      m_MarshOutputDelegateB = CreateDelegate<MarshOutputDelegateB>(engineType, engine, nameof(MarshOutput));
      m_BindDelegateExceptionHandlerDelegate = CreateDelegate<BindDelegateExceptionHandlerDelegate>(engineType, engine, nameof(BindDelegateExceptionHandler));
      m_BindDefaultDelegateExceptionHandlerDelegate = CreateDelegate<BindDefaultDelegateExceptionHandlerDelegate>(engineType, engine, nameof(BindDefaultDelegateExceptionHandler));
      m_engineType = engineType;
      m_engine = engine;
      m_pythonHome = pythonHome;
      m_hasSubInterp = sandboxed;

      // Must run after the delegate assignments above, since it calls through
      // m_BindDelegateExceptionHandlerDelegate; registering earlier would call a null delegate.
      BindDelegateExceptionHandler(InspectDelegateException);
    }

    /// <summary>
    /// GetType is called twice with the same name; if the assembly has no such type it returns
    /// null, and CreateEngineInstance then throws ArgumentNullException before any binding happens.
    /// </summary>
    private CPythonEngine(Assembly engineAssm, string typeName, string pythonHome, bool sandboxed)
      : this(engineAssm.GetType(typeName), CreateEngineInstance(engineAssm.GetType(typeName), pythonHome, sandboxed), pythonHome, sandboxed)
    {
    }

    /// <summary>
    /// The chain runs in this order: load the engine assembly from the runtime's directory, create
    /// the engine instance, then bind its methods.
    /// </summary>
    public CPythonEngine(CPythonRuntime runtime, bool sandboxed)
      : this(LoadEngineAssembly(runtime.RuntimeDirectory, runtime.RuntimeAssembly.AssemblyName), runtime.RuntimeAssembly.TypeName, runtime.PythonHome, sandboxed)
    {
    }

    /// <summary>
    /// Forwards to the engine's GIL method; the caller receives the IDisposable the engine returns.
    /// </summary>
    public IDisposable GIL() => m_GILDelegate();

    public void SetSearchPaths(IEnumerable<string> paths) => m_SetSearchPathsDelegate(paths);

    public bool TryGetManagedType(object pyObject, out Type managed) => m_TryGetManagedTypeDelegate(pyObject, out managed);

    public bool TryGetMembers(object pyObject, out IEnumerable<Tuple<string, string>> members, bool privates) => m_TryGetMembersDelegate(pyObject, out members, privates);

    public bool TryGetItems(object pyObject, out IEnumerable<object> items) => m_TryGetItemsDelegate(pyObject, out items);

    public bool TryGetFunctionSignature(object pyObject, out string signature) => m_TryGetFunctionSignatureDelegate(pyObject, out signature);

    /// <summary>
    /// Returns whatever the engine's SetStdOut returns; this class does not inspect it.
    /// </summary>
    public object SetStdOut(object stream) => m_SetStdOutDelegate(stream);

    public object SetStdErr(object stream) => m_SetStdErrDelegate(stream);

    public void ResetStdOut() => m_ResetStdOutDelegate();

    public void ResetStdErr() => m_ResetStdErrDelegate();

    /// <summary>
    /// Hands the exception to the engine and returns the engine's result unchanged.
    /// </summary>
    public Exception ParseException(Exception exception) => m_ParseExceptionDelegate(exception);

    public bool TryGetExceptionReference(object exception, out string fileName, out int linenum) => m_TryGetExceptionReferenceDelegate(exception, out fileName, out linenum);

    public void BindDelegateExceptionHandler(Func<Exception, bool> handler) => m_BindDelegateExceptionHandlerDelegate(handler);

    public void BindDefaultDelegateExceptionHandler() => m_BindDefaultDelegateExceptionHandlerDelegate();

    public int GetLineNumber(object frame) => m_GetLineNumberDelegate(frame);

    public object CompileCode(string pythonCode, string pythonFile) => m_CompileCodeDelegate(pythonCode, pythonFile);

    public object CreateScope(string scopeName, string pythonFile) => m_CreateScopeDelegate(scopeName, pythonFile);

    public void ScopeSet(object scope, string attrName, object attrValue) => m_ScopeSetDelegate(scope, attrName, attrValue);

    public bool ScopeTryGet(object scope, string attrName, out object attrValue) => m_ScopeTryGetDelegate(scope, attrName, out attrValue);

    public void RunScript(string script) => m_RunScriptDelegate(script);

    /// <summary>
    /// The overload is picked from the caller's arguments and forwards to the matching engine
    /// overload bound in the constructor.
    /// </summary>
    public void RunScope(object scope, string script) => m_RunScopeDelegateA(scope, script);

    public void RunScope(object scope, object code, string pythonFile) => m_RunScopeDelegateB(scope, code, pythonFile);

    public void RunScope(object scope, object code, string pythonFile, string beforeScript, string afterScript) => m_RunScopeDelegateC(scope, code, pythonFile, beforeScript, afterScript);

    public void DisposeScope(object scope) => m_DisposeScopeDelegate(scope);

    public void DisposeCode(object code) => m_DisposeCodeDelegate(code);

    public object GetManagedObject(object pyObject) => m_GetManagedObjectDelegate(pyObject);

    public object CreateMarshContext() => m_CreateMarshContextDelegate();

    public object CreatePyList() => m_CreatePyListDelegate();

    /// <summary>
    /// The one-argument overloads call the engine without a context; the two-argument ones pass a
    /// context object, such as one from CreateMarshContext.
    /// </summary>
    public object MarshInput(object value) => m_MarshInputDelegateA(value);

    public object MarshInput(object value, object context) => m_MarshInputDelegateB(value, context);

    public object MarshOutput(object value) => m_MarshOutputDelegateA(value);

    public object MarshOutput(object value, object context) => m_MarshOutputDelegateB(value, context);

    /// <summary>
    /// Rejects a null type or home up front so a failed type lookup shows up as a clear argument
    /// error rather than failing inside Activator.
    /// </summary>
    protected static object CreateEngineInstance(Type engineType, string pythonHome, bool useSubInterp)
    {
      if (engineType is null)
        throw new ArgumentNullException(nameof(engineType));

      if (pythonHome is null)
        throw new ArgumentNullException(nameof(pythonHome));

      // On macOS the engine constructor takes an extra argument, the path of the Python library
      // inside the app's Frameworks/Python.framework folder; elsewhere it gets only the home and
      // version numbers. Activator throws if the engine type has no public constructor with a
      // matching parameter list.
      return RhinoCode.TargetOS == TargetOS.macOS
        ? Activator.CreateInstance(engineType, pythonHome, Path.Combine(AppContext.BaseDirectory, "Frameworks", "Python.framework", "Python"), CPythonRuntime.PythonMajorVersion, CPythonRuntime.PythonMinorVersion)
        : Activator.CreateInstance(engineType, pythonHome, CPythonRuntime.PythonMajorVersion, CPythonRuntime.PythonMinorVersion);
    }

    /// <summary>
    /// On macOS the assembly is resolved by name through normal loading and enginePath is not used;
    /// elsewhere it is loaded from a file path, for example directory "rt" and name "Engine" give
    /// rt/Engine.dll with the platform's separator.
    /// </summary>
    protected static Assembly LoadEngineAssembly(string enginePath, string engineName)
    {
      if (RhinoCode.TargetOS is TargetOS.macOS)
        return Assembly.Load(new AssemblyName(engineName));

      var pythonPath = Path.Combine(enginePath, engineName + ".dll");
      // Logs the full path before LoadFrom so a failed load can be traced back to the file that
      // was tried.
      RhinoCode.Logger.Info($"Loading CPython engine from {pythonPath}");
      return Assembly.LoadFrom(pythonPath);
    }

    /// <summary>
    /// Callback passed to the engine: returns the platform's verdict on the exception, and if
    /// inspection itself throws, logs it and returns false so no new exception goes back into the
    /// engine.
    /// </summary>
    private bool InspectDelegateException(Exception exception)
    {
      try
      {
        return RhinoCode.Platforms.InspectError(GetCodeReference(exception), exception);
      }
      catch (Exception handlerException)
      {
        RhinoCode.Logger.Error($"Error inspecting script callback error | {handlerException.Message}\n{handlerException.StackTrace}");
        return false;
      }
    }

    /// <summary>
    /// Builds a file-and-line reference for an exception, falling back to CodeReference.Empty when
    /// the engine cannot locate the exception or the file name yields no URI.
    /// </summary>
    private CodeReference GetCodeReference(Exception exception)
    {
      if (TryGetExceptionReference(exception, out var fileName, out var linenum))
      {
        // ToUri can yield null, for example for a name that is not a usable path; that case falls
        // through to Empty rather than building a reference without a location.
        var uri = fileName.ToUri();
        if (uri is not null)
          return new CodeReference(uri, linenum);
      }
      return CodeReference.Empty;
    }

    /// <summary>
    /// Finds the engine method that matches the delegate type T and binds it to the engine
    /// instance, so later calls skip reflection.
    /// </summary>
    private static T CreateDelegate<T>(Type engineType, Object engine, string delegateName) where T : Delegate
    {

      // A delegate type's Invoke method carries its signature, which gives the parameter types and
      // return type to match against.
      var p   = typeof(T).GetMethod("Invoke");
      var tt = p.GetParameters().Select(p => p.ParameterType).ToArray();
      var r = p.ReturnType;

      // Searches public and non-public instance methods; static methods are never considered.
      // Name, exact return type and the ordered parameter types must all match, and the first
      // match is used.
      var d = engineType
        .GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
        .Where(m => m.Name == delegateName 
                    && m.ReturnType == r
                    && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(tt))
        .FirstOrDefault()?.CreateDelegate(typeof(T), engine);

      // When no method matches, throws ArgumentNullException with the method name as the parameter
      // name, which makes the constructor fail for an engine lacking that method.
      return (T)(d ?? throw new ArgumentNullException(delegateName));
    }
  }
}
