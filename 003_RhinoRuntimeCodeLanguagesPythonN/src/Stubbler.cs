/*
 * Generates Python type-stub (.pyi) packages from .NET assemblies. Stubbler decides per assembly
 * whether to build, using name filters and the versions recorded in the shared
 * CPythonRuntimeConfigs, then runs the build on a worker task. StubsTree sorts exported types into
 * a tree of StubBranch nodes, one per namespace segment, and each branch writes a directory
 * holding an __init__.pyi. StubsFile merges new output into any existing file and keeps other
 * assemblies' regions, so several assemblies can share one namespace directory.
 */
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Runtime.InteropServices;

using Rhino.Runtime.Code.Logging;

namespace Rhino.Runtime.Code.Languages.PythonNet
{
  /// <summary>
  /// Holds the include and exclude filters and one StubTarget from the configs, whose Stubs list
  /// records which assembly versions already have stubs.
  /// </summary>
  class Stubbler
  {
    private readonly Regex[] _include;
    private readonly Regex[] _exclude;
    private readonly CPythonRuntimeConfigs _configs;
    private readonly ILogger _logger;
    private readonly StubTarget _stubTarget;

    public string StubsRoot { get; }

    public Stubbler(string rootPath, string target, Regex[] includes, Regex[] excludes, CPythonRuntimeConfigs configs, ILogger logger)
    {
      StubsRoot = rootPath;
      _include = includes;
      _exclude = excludes;
      _configs = configs;
      _logger  = logger;

      // Reuses a target of the same name if the configs already hold one, so records from earlier
      // sessions are kept; otherwise a new target is added to the shared configs list.
      var existingTarget = _configs.StubTargets.Find(st => st.Name == target);
      if (existingTarget != null)
      {
        _stubTarget = existingTarget;
        return;
      }

      _stubTarget = new StubTarget() { Name = target };
      _configs.StubTargets.Add(_stubTarget);
    }

    /// <summary>
    /// Being async void, callers cannot await it. It returns early, touching no files, when the
    /// assembly is filtered out or already stubbed at this version; only the generation itself runs
    /// on the thread pool, and the config update follows it.
    /// </summary>
    public async void BuildStubsAsync(Assembly assm)
    {
      // Dynamic and reflection-only assemblies are skipped; stubs come only from the exported
      // types of normally loaded assemblies.
      if (assm.IsDynamic || assm.ReflectionOnly)
        return;

      // check if we need to build the stubs for this assembly
      var assmName = assm.GetName().Name;
      var assmVer = assm.GetName().Version;
      if (string.IsNullOrEmpty(assmName))
        return;

      // make sure assembly names is included and not excluded
      var includeType = _include.Any(s => s.IsMatch(assmName));
      var excludeType = _exclude.Any(s => s.IsMatch(assmName));
      // An assembly passes only if at least one include pattern matches and no exclude pattern
      // does, so an empty include array lets nothing through; e.g. 'System.Core' passes
      // '^System\..+' in the CPythonStubbler setup.
      if (!includeType || excludeType)
        return;

      // clear the stale version of the stubs
      var existingStub = _stubTarget.Stubs.Find(s => s.Name.Equals(assmName, StringComparison.OrdinalIgnoreCase));
      // Names compare case-insensitively, but versions compare as exact strings, so any different
      // version, higher or lower, drops the old record and rebuilds.
      if (existingStub != null)
      {
        if (existingStub.Version == assmVer.ToString())
        {
          _logger.Info($"Stubs already exist for {assmName}, Version={assmVer}");
          return;
        }
        else
          _stubTarget.Stubs.Remove(existingStub);
      }

      await Task.Run(() =>
      {
        // Errors are logged with message and stack trace instead of rethrown, since nothing awaits
        // this method to receive them.
        try
        {
          _logger.Info($"Building stubs for {assmName}, Version={assmVer}");
          var stubsTree = new StubsTree(assm);
          stubsTree.BuildStubs(StubsRoot);
        }
        catch (Exception err)
        {
          _logger.Error($"Error building stubs for {assmName}, Version={assmVer}" + " | " + err.Message + err.StackTrace);
        }
      });

      // update configs
      _stubTarget.Stubs.Add(new StubInfo() { Name = assmName, Version = assmVer.ToString() });
      // Persists the whole shared configs object, including the updated Stubs list, after each
      // assembly.
      CPythonRuntimeConfigs.StoreConfigs(_configs);
    }
  }

  /// <summary>
  /// One namespace segment: Types holds the exported types whose full namespace ends here, and
  /// StubBranches holds the child segments. StubsDir is set only when BuildStubs runs, from the
  /// parent's directory.
  /// </summary>
  class StubBranch
  {
    public string Name { get; }
    public string StubsDir { get; set; }

    public List<Type> Types { get; } = new List<Type>();
    public List<StubBranch> StubBranches { get; } = new List<StubBranch>();

    public StubBranch(string name)
    {
      Name = name;
    }

    /// <summary>
    /// Depth-first: creates this segment's directory, writes its __init__.pyi, then recurses into
    /// children with itself as parent, so a parent's StubsDir is set before a child combines it.
    /// E.g. Rhino.Geometry ends up as &lt;root&gt;/Rhino/Geometry/__init__.pyi.
    /// </summary>
    public void BuildStubs(StubsTree root, StubBranch parent)
    {
      StubsDir = Path.Combine(parent.StubsDir, Name);

      // ensure exists
      if (!Directory.Exists(StubsDir))
        Directory.CreateDirectory(StubsDir);

      // region label from the assembly name and version
      var assemblyName = root.Assembly.GetName();
      // This '<name>, Version=<version>' label becomes the region name that StubsFile.Write later
      // parses to find and replace this assembly's section.
      var comment = $"{assemblyName.Name}, Version={assemblyName.Version}";

      // generate the stubs source
      var stubsfile = new StubsFile(root.Assembly, StubsDir);

      // Child namespace names go into __all__ so the package exposes its sub-packages.
      foreach (var sb in StubBranches)
      {
        // gather up imports
        stubsfile.Exports.Add(sb.Name);
      }

      // generate component specific stubs
      if (Types.Count > 0)
      {
        // source annoation
        stubsfile.Source.AppendLine("# region: " + comment);
        stubsfile.Source.AppendLine();

        foreach (var t in Types)
        {
          // skip any obsolete classes
          if (t.GetCustomAttribute(typeof(ObsoleteAttribute)) != null)
            continue;

          // Enums become enum.Enum subclasses; every other type, including structs and interfaces,
          // takes the class path.
          if (t.IsEnum)
            BuildEnumStubs(stubsfile, t);
          else
            BuildClassStubs(stubsfile, t);
        }

        // source annoation
        stubsfile.Source.AppendLine("# endregion");
      }

      // write out
      if (StubBranches.Count > 0 || Types.Count > 0)
        stubsfile.Write();

      // now build for the branches
      foreach (var sb in StubBranches)
        sb.BuildStubs(root, this);
    }

    /// <summary>
    /// Enum.GetNames and GetValues come in the same order, and Type.GetTypeCode on an enum gives
    /// its underlying integer code, so Convert.ChangeType writes a member whose value is 2 as '= 2'
    /// rather than as its name.
    /// </summary>
    private void BuildEnumStubs(StubsFile stubsfile, Type type)
    {
      var name = BuildTypeId(type, type.Namespace, stubsfile);

      stubsfile.Imports.Add("import enum");
      stubsfile.Exports.Add(name);

      stubsfile.Source.AppendLine($"class {name}(enum.Enum):");
      var enumNames = Enum.GetNames(type);
      var enumValus = Enum.GetValues(type);
      for (int i = 0; i < enumNames.Length; i++)
      {
        var ival = Convert.ChangeType(enumValus.GetValue(i), Type.GetTypeCode(type));
        // Keyword member names get an underscore, e.g. None becomes None_.
        stubsfile.Source.AppendLine($"    {ToPythonSafeName(enumNames[i])} = {ival}");
      }

      stubsfile.Source.AppendLine();
    }

    /// <summary>
    /// Writes one Python class: the header with its base class, a docstring naming generic
    /// parameters, then constructors, public fields, declared methods and property accessors, and
    /// events, each with a '...' body.
    /// </summary>
    private void BuildClassStubs(StubsFile stubsfile, Type type)
    {
      var name = BuildTypeId(type, type.Namespace, stubsfile);

      // make this class an export
      stubsfile.Exports.Add(name);

      // write out the class definition
      if (type.BaseType != null)
      {
        // The base is resolved against this type's namespace, so a base from another namespace
        // adds an import, and System.Object maps to object.
        var basename = BuildTypeId(type.BaseType, type.Namespace, stubsfile);
        stubsfile.Source.AppendLine($"class {name}({basename}):");
      }
      else
      {
        stubsfile.Source.AppendLine($"class {name}:");
      }

      stubsfile.Source.AppendLine("    \"\"\"");
      // For List`1 the docstring reads 'List[T]', since the class name itself has its arity suffix
      // removed.
      if (type.IsGenericType)
      {
        var genArgNames = string.Join(", ", type.GetGenericArguments().Select(x => x.Name).ToList());
        stubsfile.Source.AppendLine($"    {name}[{genArgNames}]");
      }
      stubsfile.Source.AppendLine("    \"\"\"");

      // write constructor
      var constructors = type.GetConstructors();
      // Sorted by methodComparer's key so output order does not follow reflection's ordering.
      Array.Sort(constructors, methodComparer);
      foreach (var cons in constructors)
      {
        // A lone constructor is written plain; when there are several, each one gets
        // @typing.overload.
        if (constructors.Length > 1)
          stubsfile.Source.AppendLine("    @typing.overload");

        stubsfile.Source.Append("    def __init__(self");
        var paramids = string.Join(", ", cons.GetParameters().Select(x => BuildParamId(x, type.Namespace, stubsfile)));
        if (!string.IsNullOrEmpty(paramids))
          stubsfile.Source.Append(", " + paramids);
        stubsfile.Source.AppendLine("): ...");
      }

      // write out field properties
      var fields = type.GetFields();
      // Public fields become read-only properties; no setter is emitted for them.
      foreach (var field in fields)
      {
        // Resolves the Python type name, adding any import it needs.
        var ret = BuildTypeId(field.FieldType, type.Namespace, stubsfile);
        stubsfile.Source.AppendLine($"    @property");
        stubsfile.Source.AppendLine($"    def {ToPythonSafeName(field.Name)}(self) -> {ret}: ...");
      }

      // write out methods overloads
      var methods = type.GetMethods();
      Array.Sort(methods, methodComparer);
      // Only methods declared on this exact type are written; inherited ones reach Python through
      // the base class.
      foreach (var method in methods)
      {
        // skip any obsolete methods
        if (method.GetCustomAttribute(typeof(ObsoleteAttribute)) != null)
          continue;

        // skip inherited methods from object
        if (method.DeclaringType != type)
          continue;

        // add support for properties
        if (method.IsSpecialName)
        {
          // Special names handled here are accessors such as get_Count or set_Count, and stripping
          // the four-character prefix yields the property name. Other special names, such as
          // operators or event add_/remove_, match neither branch and only reach continue.
          var proname = ToPythonSafeName(method.Name.Substring(4));
          // A setter's value is its last parameter, which also holds for indexer setters whose
          // index parameters come first.
          var rettype = method.Name.StartsWith("set_") ? method.GetParameters().Last().ParameterType : method.ReturnType;
          if (method.Name.StartsWith("get_"))
          {
            stubsfile.Source.AppendLine("    @property");
            stubsfile.Source.AppendLine($"    def {proname}(self) -> {BuildTypeId(rettype, type.Namespace, stubsfile)}: ...");
          }
          else if (method.Name.StartsWith("set_"))
          {
            // Python's @X.setter needs the getter defined above it; the name-based sort puts get_X
            // before set_X.
            stubsfile.Source.AppendLine($"    @{proname}.setter");
            stubsfile.Source.AppendLine($"    def {proname}(self, value: {BuildTypeId(rettype, type.Namespace, stubsfile)}): ...");
          }

          continue;
        }

        // Every ordinary method is marked @typing.overload, even when it has a single overload.
        stubsfile.Source.AppendLine("    @typing.overload");
        if (method.IsStatic)
          stubsfile.Source.AppendLine("    @staticmethod");
        stubsfile.Source.Append($"    def {ToPythonSafeName(method.Name)}(");
        var paramInfos = method.GetParameters();
        // Inputs exclude only out parameters passed by reference; ref parameters stay as inputs
        // and also appear in the returned tuple below.
        var paramids = string.Join(", ", paramInfos
          .Where(x => !x.IsOut || !x.ParameterType.IsByRef)
          .Select(x => BuildParamId(x, type.Namespace, stubsfile))
          );
        if (!string.IsNullOrEmpty(paramids))
        {
          if (!method.IsStatic)
            stubsfile.Source.Append("self, " + paramids);
          else
            stubsfile.Source.Append(paramids);
        }
        else if (!method.IsStatic)
          stubsfile.Source.Append("self");
        stubsfile.Source.Append(") -> ");

        // Out and ref parameters are returned. E.g. static bool TryParse(string s, out int v)
        // gives 'def TryParse(s: str) -> typing.Tuple[bool, ...]', with v's type resolved after
        // its & is removed.
        var retids = string.Join(", ", paramInfos
          .Where(x => x.IsOut || x.ParameterType.IsByRef)
          .Select(x => BuildTypeId(x.ParameterType, type.Namespace, stubsfile))
          );

        string retId = null;
        if (method.ReturnType != typeof(void))
          retId = BuildTypeId(method.ReturnType, type.Namespace, stubsfile);

        // Void with no by-ref parameters gives None, a value alone gives its type, and by-ref
        // parameters give a Tuple that is led by the return type when there is one.
        if (!string.IsNullOrEmpty(retids))
        {
          if (retId == null)
            stubsfile.Source.Append($"typing.Tuple[{retids}]");
          else
            stubsfile.Source.Append($"typing.Tuple[{retId}, {retids}]");
        }
        else
        {
          if (retId == null)
            stubsfile.Source.Append($"None");
          else
            stubsfile.Source.Append(retId);
        }

        stubsfile.Source.AppendLine(": ...");
      }

      // write out event properties
      var events = type.GetEvents();
      // Events are exposed as untyped read-only properties.
      foreach (var evt in events)
      {
        stubsfile.Source.AppendLine($"    @property");
        stubsfile.Source.AppendLine($"    def {ToPythonSafeName(evt.Name)}(self): ...");
      }

      stubsfile.Source.AppendLine();
    }

    /// <summary>
    /// Builds a key from the member name plus, for each parameter, '_' and the ParameterInfo
    /// object's type name, then compares the keys with culture-sensitive string.CompareTo.
    /// </summary>
    private int methodComparer(MethodBase a, MethodBase b)
    {
      var fullNameA = a.Name;
      foreach (var pinfo in a.GetParameters())
        fullNameA += "_" + pinfo.GetType().Name;

      var fullNameB = b.Name;
      foreach (var pinfo in b.GetParameters())
        fullNameB += "_" + pinfo.GetType().Name;

      return fullNameA.CompareTo(fullNameB);
    }

    /// <summary>
    /// Returns the prefix to put before a type name and adds the needed import line, or returns
    /// null when the type lives in the file's own namespace (compared case-insensitively). E.g.
    /// from Rhino.Geometry, System.Collections.Generic adds 'from System.Collections import
    /// Generic' and returns 'Generic', while the one-part System adds 'import System' and returns
    /// 'System'.
    /// </summary>
    private string BuildPythonImport(string ns, string thisNS, StubsFile stubsfile)
    {
      if (ns.Equals(thisNS, StringComparison.OrdinalIgnoreCase))
        return null;

      string id = ns;
      var parts = ns.Split('.');
      if (parts.Length == 1)
      {
        stubsfile.Imports.Add($"import {ns}");
      }
      else
      {
        var nsmod = string.Join(".", parts.Take(parts.Length - 1));
        id = parts.Last();
        stubsfile.Imports.Add($"from {nsmod} import {id}");
      }

      return id;
    }

    /// <summary>
    /// Captures the name before a trailing arity, by-ref or pointer marker, e.g. 'List`1' gives
    /// 'List'.
    /// </summary>
    private static readonly Regex s_genericMatcher = new Regex(@"(?<name>.+)([`]\d+|&|\*)");

    /// <summary>
    /// Python reserved words; a name equal to one of them (case-sensitive) cannot be an identifier,
    /// so ToPythonSafeName adds a suffix to it.
    /// </summary>
    private static readonly string[] s_keywords = new string[]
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
      "yield"
    };

    /// <summary>
    /// Maps a CLR type to a Python annotation. Five simple type names map to builtins by Name and
    /// return at once without any import. Other names have their markers stripped and get the
    /// prefix from BuildPythonImport, e.g. List`1 from another namespace becomes 'Generic.List'.
    /// </summary>
    private string BuildTypeId(Type t, string thisNS, StubsFile stubsfile)
    {
      string tname = t.Name;
      switch (tname)
      {
        case "Object": return "object";
        case "String": return "str";
        case "Double": return "float";
        case "Boolean": return "bool";
        case "Int32": return "int";
      }

      // Arrays become the base type subscripted with the element type, both resolved recursively.
      if (t.IsArray)
      {
        var basename = BuildTypeId(t.BaseType, thisNS, stubsfile);
        var elname = BuildTypeId(t.GetElementType(), thisNS, stubsfile);
        tname = $"{basename}[{elname}]";
      }

      if (t.IsPointer)
        tname = tname.Replace("*", "");

      if (t.IsByRef)
        tname = tname.Replace("&", "");

      var matcher = s_genericMatcher.Match(tname);
      if (matcher.Success)
        tname = matcher.Groups["name"].Value;

      var id = BuildPythonImport(t.Namespace, thisNS, stubsfile);
      if (string.IsNullOrEmpty(id))
        return tname;
      else
        return id + "." + tname;
    }

    /// <summary>
    /// Produces 'name: type' for one parameter and renames keywords; e.g. a string parameter named
    /// 'from' gives 'from_: str'.
    /// </summary>
    private string BuildParamId(ParameterInfo p, string thisNS, StubsFile stubsfile)
    {
      var pname = ToPythonSafeName(p.Name);
      var ptype = BuildTypeId(p.ParameterType, thisNS, stubsfile);
      return $"{pname}: {ptype}";
    }

    public static string ToPythonSafeName(string s)
    {
      if (s_keywords.Contains(s))
        return s + "_";
      return s;
    }
  }

  /// <summary>
  /// Root of the tree for one assembly: an unnamed branch whose children are the top-level
  /// namespace segments, filled from the exported types at construction.
  /// </summary>
  class StubsTree : StubBranch
  {
    public Assembly Assembly { get; }

    public StubsTree(Assembly assembly) : base(string.Empty)
    {
      Assembly = assembly;
      var exportedTypes = assembly.GetExportedTypes();
      foreach (var expType in exportedTypes)
      {
        var ns = expType.Namespace;
        // Types in the global namespace are skipped; no branch is made for them.
        if (ns == null)
          continue;

        var nsbranch = GrowStubsTree(ns.Split('.'), this);
        if (nsbranch == null)
          continue;

        nsbranch.Types.Add(expType);
      }
    }

    /// <summary>
    /// Static, so file writes from all trees take turns. Assemblies building on worker tasks can
    /// share namespace directories such as System, and without the lock they could read and
    /// overwrite the same __init__.pyi at once.
    /// </summary>
    private static readonly object s_writelock = new object();

    /// <summary>
    /// Finds or creates one child per path segment, matching exact case-sensitive names, and
    /// returns the deepest branch; it returns null only for an empty path. E.g.
    /// ['Rhino','Geometry'] reuses or adds Rhino, then Geometry, and returns Geometry.
    /// </summary>
    private static StubBranch GrowStubsTree(IEnumerable<string> path, StubBranch stubsBranch)
    {
      var name = path.FirstOrDefault();
      if (name == null)
        return null;

      var subBranch = stubsBranch.StubBranches.Find(x => x.Name.Equals(name));
      StubBranch newSubBranch;
      if (subBranch != null)
        newSubBranch = subBranch;
      else
      {
        newSubBranch = new StubBranch(name);
        stubsBranch.StubBranches.Add(newSubBranch);
      }

      var leafBranch = GrowStubsTree(path.Skip(1), newSubBranch);
      if (leafBranch != null)
        return leafBranch;

      return newSubBranch;
    }

    /// <summary>
    /// Sets the root directory and builds every top-level branch while holding the lock.
    /// </summary>
    public void BuildStubs(string rootDir)
    {
      StubsDir = rootDir;

      // set write lock so the imports and exports remain orderd properly
      lock (s_writelock)
      {
        foreach (var sb in StubBranches)
          sb.BuildStubs(this, this);
      }
    }
  }

  /// <summary>
  /// Accumulates one __init__.pyi: Exports feed __all__, Imports become sorted import lines, and
  /// Source holds this assembly's region. Write merges these with what is already on disk.
  /// </summary>
  class StubsFile
  {
    private static readonly string s_pyiName = "__init__.pyi";
    /// <summary>
    /// Matches '# region: &lt;name&gt;' through the next '# endregion' line lazily, so each region
    /// is captured separately.
    /// </summary>
    private static readonly Regex s_regionFinder = new Regex(@"#\s?region:\s(?<name>[^\r\n]+)\r?\n(?<contents>(.|\n|\r\n)+?)#\s?endregion\r?\n");
    private static readonly Regex s_exportFinder = new Regex("\"(?<name>.+?)\"");
    private static readonly Regex s_assemblyFinder = new Regex(@"(?<name>.+), Version=(?<version>.+)");

    public Assembly Assembly { get; }
    public string StubsDir { get; }

    public StringBuilder Header { get; } = new StringBuilder();
    public HashSet<string> Exports { get; } = new HashSet<string>();
    public HashSet<string> Imports { get; } = new HashSet<string>();
    public StringBuilder Source { get; } = new StringBuilder();

    public StubsFile(Assembly assembly, string stubsDir)
    {
      Assembly = assembly;
      StubsDir = stubsDir;

      // setup headers
      Header.AppendLine(@"""""""this file is auto-generated by rhinocode stubmaker. do not make changes""""""");
      Header.AppendLine();
      // typing is always imported because class stubs use typing.overload and typing.Tuple.
      Imports.Add("import typing");
    }
    
    /// <summary>
    /// Merges with an existing file. Names in its Exports region and lines in its Imports region
    /// are unioned into the new sets. Regions of other assemblies and unlabeled regions are kept as
    /// they are. This assembly's region is dropped and replaced, unless its recorded version is the
    /// same or newer, in which case nothing is written. The file is laid out as header, exports,
    /// imports, kept regions, then the new source.
    /// </summary>
    public void Write()
    {
      // check if this assembly already exists in any of the regions
      // build up strings to retain them if not
      var stubsFilename = Path.Combine(StubsDir, s_pyiName);

      var existingAssemblyLines = string.Empty;
      if (File.Exists(stubsFilename))
      {
        var assemblyName = Assembly.GetName();
        var name = assemblyName.Name;
        var version = assemblyName.Version;

        // read and clear existing source (look at tail-end of regions, ignoring exports)
        var rawSource = File.ReadAllText(stubsFilename);

        foreach (Match match in s_regionFinder.Matches(rawSource))
        {
          string regionName = match.Groups["name"].Value;
          string regionContents = match.Groups["contents"].Value;

          if (regionName.Equals("Exports", StringComparison.Ordinal))
          {
            foreach (Match expMatch in s_exportFinder.Matches(regionContents))
              Exports.Add(expMatch.Groups["name"].Value.Trim());
          }
          else if (regionName.Equals("Imports", StringComparison.Ordinal))
          {
            // Splitting on each newline character leaves empty pieces between \r and \n, and the
            // whitespace check discards them.
            foreach (var line in regionContents.Split(Environment.NewLine.ToArray()))
            {
              var moduleName = line.Trim();
              if (!string.IsNullOrWhiteSpace(moduleName))
                Imports.Add(moduleName);
            }
          }
          else
          {
            var parts = s_assemblyFinder.Match(regionName);
            if (parts.Success)
            {
              // Assembly names compare case-insensitively. E.g. a stored Version=2.0 beats a new
              // 1.5 and the method returns; an older stored version is left out of
              // existingAssemblyLines, so the new Source replaces it.
              if (parts.Groups["name"].Value.Equals(name, StringComparison.OrdinalIgnoreCase))
              {
                // existing assembly stubs are the same or later version, leave as-is
                if (new Version(parts.Groups["version"].Value) >= version)
                  return;
              }
              else
                existingAssemblyLines += match.Value + Environment.NewLine;
            }
            else
              existingAssemblyLines += match.Value + Environment.NewLine;
          }
        }
      }

      // build out exports region
      var exportsStr = string.Join(", ", Exports.ToList().Select(x => "\"" + x + "\""));
      // Exports are written back as a single __all__ list with each name quoted, the form
      // s_exportFinder reads on the next merge.
      Header.AppendLine("# region: Exports");
      Header.AppendLine("__all__ = [" + exportsStr + "]");
      Header.AppendLine("# endregion");
      Header.AppendLine();

      // build the imports
      var imps = new StringBuilder();
      imps.AppendLine("# region: Imports");
      // Imports are sorted alphabetically so the region comes out the same whatever order the set
      // holds them in.
      Imports.OrderBy(s => s).ToList().ForEach(x => imps.AppendLine(x));
      imps.AppendLine("# endregion");
      imps.AppendLine();

      // write to file
      File.WriteAllText(stubsFilename, Header.ToString() + imps.ToString() + existingAssemblyLines + Source.ToString());
    }
  }
}
