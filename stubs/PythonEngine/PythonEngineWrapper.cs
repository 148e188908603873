// Stand-in for the host's Python engine (the type the language binds by reflection): each member hands on to pythonnet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Python.Runtime
{
  /// <summary>
  /// Engine over the machine's CPython. The runtime folder given as python home holds the shared
  /// library under the name the language deploys it with (python{major}{minor}.dll).
  /// </summary>
  public sealed class PythonEngineWrapper
  {
    static readonly List<string> s_basePaths = new List<string>();

    public PythonEngineWrapper(string pythonHome, int major, int minor)
    {
      if (!PythonEngine.IsInitialized)
      {
        Runtime.PythonDLL = Path.Combine(pythonHome, $"python{major}{minor}.dll");
        Environment.SetEnvironmentVariable("PYTHONHOME", pythonHome);
        PythonEngine.PythonHome = pythonHome;
        PythonEngine.Initialize();
        using (Py.GIL())
        using (var sys = Py.Import("sys"))
        using (var path = sys.GetAttr("path"))
          foreach (var p in Items(path)) s_basePaths.Add(p.As<string>());
        PythonEngine.BeginAllowThreads();
      }
    }

    public IDisposable GIL() => Py.GIL();

    /// <summary>sys.path becomes the given paths, then the interpreter's own.</summary>
    public void SetSearchPaths(IEnumerable<string> paths)
    {
      using (var sys = Py.Import("sys"))
      using (var list = new PyList(paths.Concat(s_basePaths).Distinct().Select(p => (PyObject)new PyString(p)).ToArray()))
        sys.SetAttr("path", list);
    }

    public bool TryGetManagedType(object pyObject, out Type managed)
    {
      managed = ToManaged(pyObject) is object o && !(o is PyObject) ? o.GetType() : null;
      return managed != null;
    }

    public bool TryGetMembers(object pyObject, out IEnumerable<Tuple<string, string>> members, bool privates)
    {
      members = null;
      if (!(pyObject is PyObject obj)) return false;
      members = obj.Dir().Select(n => n.As<string>()).Where(n => privates || !n.StartsWith("_"))
        .Select(n => Tuple.Create(n, obj.GetAttr(n).GetPythonType().Name)).ToArray();
      return true;
    }

    public bool TryGetItems(object pyObject, out IEnumerable<object> items)
    {
      items = null;
      if (!(pyObject is PyObject obj) || !obj.IsIterable()) return false;
      items = Items(obj).Select(i => (object)i).ToArray();
      return true;
    }

    public bool TryGetFunctionSignature(object pyObject, out string signature)
    {
      signature = null;
      if (!(pyObject is PyObject obj) || !obj.IsCallable()) return false;
      try
      {
        using (var inspect = Py.Import("inspect"))
          signature = inspect.InvokeMethod("signature", obj).ToString();
        return true;
      }
      catch (PythonException) { return false; }
    }

    public object SetStdOut(object stream) => SetStream("stdout", stream);
    public object SetStdErr(object stream) => SetStream("stderr", stream);
    public void ResetStdOut() => ResetStream("stdout");
    public void ResetStdErr() => ResetStream("stderr");

    static object SetStream(string name, object stream)
    {
      using (var sys = Py.Import("sys"))
      {
        var previous = sys.GetAttr(name);
        sys.SetAttr(name, stream is PyObject p ? p : stream.ToPython());
        return previous;
      }
    }

    static void ResetStream(string name)
    {
      using (var sys = Py.Import("sys"))
        sys.SetAttr(name, sys.GetAttr("__" + name + "__"));
    }

    /// <summary>A script error becomes an exception whose text is the Python traceback.</summary>
    public Exception ParseException(Exception exception)
    {
      if (!(exception is PythonException pe)) return exception;
      using (GIL())
      {
        var type = pe.Type?.Name ?? "Exception";
        return new PythonScriptException($"{type}: {pe.Message}", pe.Format(), pe);
      }
    }

    /// <summary>File and line of a Python error: a syntax error's own, else the innermost traceback entry.</summary>
    public bool TryGetExceptionReference(object exception, out string fileName, out int linenum)
    {
      fileName = null;
      linenum = 0;
      var pe = exception as PythonException ?? (exception as Exception)?.InnerException as PythonException;
      if (pe is null) return false;
      using (GIL())
      {
        if (pe.Value != null && pe.Value.HasAttr("lineno") && pe.Value.HasAttr("filename") && pe.Type.Name == "SyntaxError" || pe.Type?.Name == "IndentationError" || pe.Type?.Name == "TabError")
        {
          fileName = pe.Value.GetAttr("filename").ToString();
          linenum = pe.Value.GetAttr("lineno").As<int>();
          return true;
        }
        var tb = pe.Traceback;
        if (tb is null) return false;
        while (tb.GetAttr("tb_next") is PyObject next && !next.IsNone()) tb = next;
        fileName = tb.GetAttr("tb_frame").GetAttr("f_code").GetAttr("co_filename").As<string>();
        linenum = tb.GetAttr("tb_lineno").As<int>();
        return true;
      }
    }

    public int GetLineNumber(object frame) => ((PyObject)frame).GetAttr("f_lineno").As<int>();

    public object CompileCode(string code, string file) => PythonEngine.Compile(code, string.IsNullOrEmpty(file) ? "<string>" : file, RunFlagType.File);

    public object CreateScope(string name, string file)
    {
      var scope = Py.CreateScope(name);
      scope.Set("__file__", file);
      return scope;
    }

    public void ScopeSet(object scope, string name, object value) => ((PyModule)scope).Set(name, value);

    public bool ScopeTryGet(object scope, string name, out object value)
    {
      var ok = ((PyModule)scope).TryGet(name, out PyObject v);
      value = v;
      return ok;
    }

    public void RunScript(string script)
    {
      using (var main = Py.Import("__main__"))
      using (var globals = new PyDict(main.GetAttr("__dict__")))
        PythonEngine.Exec(script, globals);
    }

    public void RunScope(object scope, string script) => ((PyModule)scope).Exec(script);

    public void RunScope(object scope, object code, string file) => ((PyModule)scope).Execute((PyObject)code);

    public void RunScope(object scope, object code, string file, string before, string after)
    {
      var module = (PyModule)scope;
      if (!string.IsNullOrEmpty(before)) module.Exec(before);
      try { module.Execute((PyObject)code); }
      finally { if (!string.IsNullOrEmpty(after)) module.Exec(after); }
    }

    public void DisposeScope(object scope) => (scope as PyObject)?.Dispose();

    public void DisposeCode(object code) => (code as PyObject)?.Dispose();

    public object GetManagedObject(object pyObject) => ToManaged(pyObject);

    public object CreateMarshContext() => new Dictionary<object, object>();

    public object CreatePyList() => new PyList();

    public object MarshInput(object value) => value is PyObject p ? p : value.ToPython();
    public object MarshInput(object value, object context) => MarshInput(value);
    public object MarshOutput(object value) => ToManaged(value);
    public object MarshOutput(object value, object context) => ToManaged(value);

    // pythonnet raises a callback's Python error to the .NET caller; there is no handler to bind
    public void BindDelegateExceptionHandler(Func<Exception, bool> handler) { }
    public void BindDefaultDelegateExceptionHandler() { }

    static IEnumerable<PyObject> Items(PyObject o)
    {
      using (var it = PyIter.GetIter(o))
        while (it.MoveNext()) yield return it.Current;
    }

    /// <summary>
    /// Python values as .NET values: None, bool, int, float and str as such, lists and tuples as
    /// arrays (string[] when every item is a str), dicts as dictionaries, wrapped .NET objects unwrapped.
    /// </summary>
    static object ToManaged(object value)
    {
      if (!(value is PyObject o)) return value;
      if (o.IsNone()) return null;
      if (o.GetPythonType().Name == "bool") return o.As<bool>();
      if (PyInt.IsIntType(o)) { var l = o.As<long>(); return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l; }
      if (PyFloat.IsFloatType(o)) return o.As<double>();
      if (PyString.IsStringType(o)) return o.As<string>();
      if (PyDict.IsDictType(o))
      {
        var d = new Dictionary<string, object>();
        using (var dict = new PyDict(o))
          foreach (PyObject k in dict.Keys()) d[k.ToString()] = ToManaged(dict[k]);
        return d;
      }
      if (PyList.IsListType(o) || PyTuple.IsTupleType(o))
      {
        var items = Items(o).Select(i => ToManaged(i)).ToArray();
        return items.All(i => i is string) ? items.Cast<string>().ToArray() : items;
      }
      return o.AsManagedObject(typeof(object));
    }
  }

  /// <summary>A Python error; its text is the formatted traceback.</summary>
  public sealed class PythonScriptException : Exception
  {
    readonly string _trace;
    public PythonScriptException(string message, string trace, Exception inner) : base(message, inner) { _trace = trace; }
    public override string ToString() => _trace;
  }
}
