/*
 * Writes Python stub files for an assembly's exported types, with one directory per namespace
 * segment under a root directory. A StubsTree groups the types into nested StubsBranch nodes.
 * BuildStubs then walks the tree depth first, setting each branch's StubsDir from its parent's
 * before anything else. Each branch fills one StubsFile with exports for its child namespaces and
 * with enum and class declarations. Every type reference goes through BuildTypeId, which also adds
 * the needed Python imports to that file. Docstrings are taken from an XML documentation file next
 * to the assembly, when that file exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Text.RegularExpressions;
using Rhino.Runtime.Code.Editing;

namespace Rhino.Runtime.Code.Languages.PythonNet.Stubs;

internal class StubsBranch
{
  /// <summary>
  /// Stays null when no XML documentation file sits next to the assembly; class docstrings then
  /// carry only the generic hint, if any.
  /// </summary>
  AssemblySummaryReader _docs;

  public string Name { get; }
  public string StubsDir { get ; set ; }
  
  /// <summary>
  /// Only types whose namespace ends exactly at this branch; types in deeper namespaces live in the
  /// child branches.
  /// </summary>
  public List<Type> Types { get; } = new();
  
  public List<StubsBranch> Branches { get; } = new();

  public StubsBranch(string name)
  {
    Name = name;
  }

  /// <summary>
  /// The parent's StubsDir must already be set, because this branch's directory is built from it.
  /// The directory is created even when nothing gets written into it.
  /// </summary>
  public void BuildStubs(StubsTree root, StubsBranch parent)
  {
    StubsDir = Path.Combine(parent.StubsDir, Name);
    
    if (!Directory.Exists(StubsDir))
    {
      Directory.CreateDirectory(StubsDir);
    }

    var assembly_name = root.Assembly.GetName();
    var region_name = $"{assembly_name.Name}, Version={assembly_name.Version}";
    
    var stubsfile = new StubsFile(root.Assembly, StubsDir);
    
    var assembly_dir = Path.GetDirectoryName(root.Assembly.Location);
    var assembly_file_name = Path.GetFileNameWithoutExtension(root.Assembly.Location);
    var xml_doc_path = Path.Combine(assembly_dir, assembly_file_name + ".xml");
    if (File.Exists(xml_doc_path))
      _docs = new AssemblySummaryReader(xml_doc_path);

    // Each child namespace segment is exported, so a Python import of the parent module can reach
    // the child module.
    foreach (var branch in Branches)
    {
        stubsfile.Exports.Add(branch.Name);
    }
    
    if (Types.Count > 0)
    {
      stubsfile.Source.AppendLine($"# region: {region_name}");
      stubsfile.Source.AppendLine();
      
      // The returned id is discarded; the call is made only for its side effect of adding the
      // import of StrongBox's namespace to this file.
      BuildTypeId(typeof(StrongBox<>), string.Empty, stubsfile);

      foreach (var type in Types)
      {
        if (type.GetCustomAttribute(typeof(ObsoleteAttribute)) is ObsoleteAttribute) continue;
        
        if (type.IsEnum)
          BuildEnumStubs(stubsfile, type);
        else
          BuildClassStubs(stubsfile, type);
      }
      
      stubsfile.Source.AppendLine("# endregion");
    }

    // A branch with neither types nor children writes no file.
    if (Branches.Count > 0 || Types.Count > 0)
    {
      stubsfile.Write();
    }

    // Children are built after this file is written; each one relies on this.StubsDir, which was
    // set at the top of this method.
    foreach (var branch in Branches)
    {
      branch.BuildStubs(root, this);
    }
  }

  /// <summary>
  /// Emits an enum.Enum subclass. Type.GetTypeCode on an enum gives the code of its underlying
  /// integer type, so each member is written with its numeric value, such as "Red = 0". An
  /// exception stops the loop: members already written stay, and the rest are dropped.
  /// </summary>
  private void BuildEnumStubs(StubsFile stubsfile, Type type)
  {
    // build ids
    //
    var type_id = BuildTypeId(type, type.Namespace, stubsfile);

    // add python code
    stubsfile.Imports.Add("import enum");
    stubsfile.Exports.Add(type_id);
    stubsfile.Source.AppendLine($"class {type_id}(enum.Enum):");

    var names = Enum.GetNames(type);
    
    try
    {
      var values = Enum.GetValues(type);
      for (int i = 0; i < names.Length; i++)
      {
        var value = Convert.ChangeType(values.GetValue(i), Type.GetTypeCode(type));
        stubsfile.Source.AppendLine($"    {ToPythonSafeName(names[i])} = {value}");
      }
    }
    catch
    {
      //ignored
    }

    stubsfile.Source.AppendLine();
  }

  /// <summary>
  /// Nested types are skipped completely, so they get no class and no export. The header lists the
  /// base type first, then every interface that GetInterfaces returns; for an interface type,
  /// BaseType is null, so only interfaces appear.
  /// </summary>
  private void BuildClassStubs(StubsFile stubsfile, Type type)
  {
    if (type.IsNested) return;
    
    // build ids
    //
    var type_id = BuildTypeId(type, type.Namespace, stubsfile);

    // add python code
    stubsfile.Exports.Add(type_id);
    stubsfile.Source.Append($"class {type_id}");
    
    var has_bases = false;
    // has base class
    if (type.BaseType != null)
    {
      var base_type_id = BuildTypeId(type.BaseType, type.Namespace, stubsfile);
      stubsfile.Source.Append($"({base_type_id}");
      has_bases = true;
    }
    
    // has base interfaces
    var interfaces = type.GetInterfaces().ToArray();
    if (interfaces.Length > 0)
    {
      if (has_bases) stubsfile.Source.Append(',');
      else
      {
        stubsfile.Source.Append("(");
        has_bases = true;
      }

      var max = interfaces.Length - 1;
      for (int i = 0; i < interfaces.Length; i++)
      {
        var face = interfaces[i];
        var interface_id = BuildTypeId(face, type.Namespace, stubsfile);
        stubsfile.Source.Append(interface_id);
        if (i != max) stubsfile.Source.Append(',');
      }
    }
    
    // close base statement
    if (has_bases) stubsfile.Source.AppendLine("):");
    else stubsfile.Source.AppendLine(":");
    
    // The summary text follows the opening quotes on the same line. The generic hint, such as
    // "Foo[T]", goes inside the same docstring.
    stubsfile.Source.Append("    \"\"\"");
    // add docs
    if (_docs != null && _docs.TryGetSummary(type, out var docs))
    {
      stubsfile.Source.AppendLine(docs);
    }
    // add generic types
    if (type.IsGenericType)
    {
      var generics = string.Join(", ", type.GetGenericArguments().Select(x => x.Name).ToList());
      stubsfile.Source.AppendLine($"    {type_id}[{generics}]");
    }
    stubsfile.Source.AppendLine("    \"\"\"");

    // constructors
    var constructors = type.GetConstructors();
    // Sorting by name plus parameter type names keeps overload order stable from run to run.
    Array.Sort(constructors, MethodComparer);
    foreach (var constructorInfo in constructors)
    {
      if (constructors.Length > 1) stubsfile.Source.AppendLine("    @overload");
      stubsfile.Source.Append("    def __init__(self");
      var paramIds = string.Join(", ", constructorInfo.GetParameters().Select(x => BuildParamId(x, type.Namespace, stubsfile)));
      if (!string.IsNullOrEmpty(paramIds))
      {
        stubsfile.Source.Append($", {paramIds}");
      }
      stubsfile.Source.AppendLine("): ...");
    }
    
    // fields
    var fields = type.GetFields();
    foreach (var fieldInfo in fields)
    {
      var id = BuildTypeId(fieldInfo.FieldType, type.Namespace, stubsfile);
      var name = ToPythonSafeName(fieldInfo.Name);
      // Static fields become annotated class attributes, and instance fields become read-only
      // properties.
      if (fieldInfo.IsStatic)
      {
        stubsfile.Source.AppendLine($"    {name}: {id}");
      }
      else
      {
        stubsfile.Source.AppendLine("    @property");
        stubsfile.Source.AppendLine($"    def {name}(self) -> {id}: ...");
      }
    }
    
    // methods
    var methods = type.GetMethods();
    // The sort puts get_X before set_X, because "g" sorts before "s". The setter below needs that
    // order, since "@X.setter" only works after the property X is defined.
    Array.Sort(methods, MethodComparer);
    foreach (var methodInfo in methods)
    {
      if (methodInfo.GetCustomAttribute(typeof(ObsoleteAttribute)) != null) continue;
      // Inherited members are left to the base type's own stub.
      if (methodInfo.DeclaringType != type) continue;
      if (methodInfo.IsSpecialName)
      {
        // The first four characters are cut off to drop "get_" or "set_". Other special-name
        // methods, such as operators or event accessors, reach the continue below and are not
        // emitted. Static properties produce only an annotation from their getter; static setters
        // are dropped.
        var name = ToPythonSafeName(methodInfo.Name.Substring(4));
        var returnId = BuildTypeId(methodInfo.ReturnType, type.Namespace, stubsfile);
        if (methodInfo.IsStatic)
        {
          if (methodInfo.Name.StartsWith("get_")) stubsfile.Source.AppendLine($"    {name}: {returnId}");
          continue;
        }

        if (methodInfo.Name.StartsWith("get_"))
        { stubsfile.Source.AppendLine("    @property");
          stubsfile.Source.AppendLine($"    def {name}(self) -> {returnId}: ...");
          continue;
        }

        if (methodInfo.Name.StartsWith("set_"))
        {
          stubsfile.Source.AppendLine($"    @{name}.setter");
          // The last parameter is used because an indexer's setter takes its index parameters
          // before the value.
          stubsfile.Source.AppendLine($"    def {name}(self, value: {BuildTypeId(methodInfo.GetParameters().Last().ParameterType, type.Namespace, stubsfile)}): ...");
          continue;
        }
      
        continue;
      }
      
      // static or instance method
      stubsfile.Source.AppendLine("    @overload");
      if (methodInfo.IsStatic) stubsfile.Source.AppendLine("    @staticmethod");

      stubsfile.Source.Append($"    def {ToPythonSafeName(methodInfo.Name)}(");

      // Out parameters are removed from the inputs. Ref parameters stay as inputs and also appear
      // in the returned tuple. For example, "bool TryGet(string key, out int value)" becomes "def
      // TryGet(self, key: str) -> (bool, int): ...".
      var inParams = methodInfo.GetParameters().Where(p => !p.IsOut).ToArray();

      if (inParams.Length > 0)
      {
        var inParamIds = string.Join(", ", inParams.Select(x => BuildParamId(x, type.Namespace, stubsfile)));
        if (!methodInfo.IsStatic)
          stubsfile.Source.Append($"self, {inParamIds}");
        else
          stubsfile.Source.Append(inParamIds);
      }
      else if (!methodInfo.IsStatic)
        stubsfile.Source.Append("self");

      var outParams = methodInfo.GetParameters().Where(p => p.IsOut || p.ParameterType.IsByRef).ToArray();

      stubsfile.Source.Append(") -> ");
      
      if (outParams.Length > 0)
      {
        stubsfile.Source.Append("(");
        if (methodInfo.ReturnType != typeof(void))
        {
          stubsfile.Source.Append(BuildTypeId(methodInfo.ReturnType, type.Namespace, stubsfile));
          stubsfile.Source.Append(", ");
        }
        var outParamIds = string.Join(", ", outParams.Select(x => BuildOutParamId(x, type.Namespace, stubsfile)));
        stubsfile.Source.Append(outParamIds);
        stubsfile.Source.Append(")");
      }
      else if (methodInfo.ReturnType != typeof(void))
      {
        stubsfile.Source.Append(BuildTypeId(methodInfo.ReturnType, type.Namespace, stubsfile));
      }
      else
      {
        stubsfile.Source.Append("None");
      }

      stubsfile.Source.AppendLine(": ...");
    }

    // Static events become class attributes typed with the handler type. Instance events become
    // properties with no return annotation.
    var events = type.GetEvents();
    foreach (var eventInfo in events)
    {
      var eventHandlerId = BuildTypeId(eventInfo.EventHandlerType, type.Namespace, stubsfile);
      var name = ToPythonSafeName(eventInfo.Name);

      if (eventInfo.AddMethod?.IsStatic == true)
      {
        stubsfile.Source.AppendLine($"    {name}: {eventHandlerId}");
      }
      else
      {
        stubsfile.Source.AppendLine("    @property");
        stubsfile.Source.AppendLine($"    def {name}(self): ...");
      }
    }

    stubsfile.Source.AppendLine();
  }

  /// <summary>
  /// Compares keys made of the method name and its parameter type names, such as
  /// "Add_Double_Double". If reading the parameters throws, the name alone is used. CompareTo here
  /// is a culture-sensitive string comparison.
  /// </summary>
  private int MethodComparer(MethodBase a, MethodBase b)
  {
    var a_name = a.Name;
    try
    {
      foreach (var param in a.GetParameters())
      {
        a_name += "_" + param.ParameterType.Name;
      }
    }
    catch
    {
      // ignored
    }

    var b_name = b.Name;

    try
    {
      foreach (var param in b.GetParameters())
      {
        b_name += "_" + param.ParameterType.Name;
      }
    }
    catch
    {
      // ignored
    }

    return a_name.CompareTo(b_name);
  }

  /// <summary>
  /// Five primitive names map straight to Python builtins. Every array maps to its base type
  /// indexed by its element type: for int[] that is "System.Array[int]", or just "Array[int]" when
  /// the current namespace is System. A name in the current namespace, or a type with no namespace,
  /// is returned unqualified.
  /// </summary>
  private string BuildTypeId(Type t, string thisNS, StubsFile stubsfile)
  {
    var name = t.Name;
    switch (name)
    {
      case "Object":
        return "object";
      case "String":
        return "str";
      case "Double":
        return "float";
      case "Boolean":
        return "bool";
      case "Int32":
        return "int";
    }
    
    if (t.IsArray)
    {
      var type = BuildTypeId(t.BaseType, thisNS, stubsfile);
      var element = BuildTypeId(t.GetElementType(), thisNS, stubsfile);
      return $"{type}[{element}]";
    }

    if (t.IsPointer)
      name = name.Replace("*", "");
    if (t.IsByRef)
      name = name.Replace("&", "");

    // Removes a generic arity suffix, so "List`1" becomes "List". Type arguments are not carried
    // into the id.
    var gen_match = s_genericMatcher.Match(name);
    if (gen_match.Success) name = gen_match.Groups["name"].Value;

    var ns = BuildPythonImport(t.Namespace, thisNS, stubsfile);

    return string.IsNullOrEmpty(ns) ? name : ns + "." + name;
  }

  private string BuildParamId(ParameterInfo p, string thisNS, StubsFile stubsfile)
  {
    Type type = p.ParameterType;
    if(type.IsByRef)
      type = type.GetElementType();
    
    var t = BuildTypeId(type, thisNS, stubsfile);
    return $"{ToPythonSafeName(p.Name)}: {t}";
  }

  private string BuildOutParamId(ParameterInfo p, string thisNS, StubsFile stubsfile)
  {
    // name not included in output
    if (p.ParameterType.IsByRef)
      return $"{BuildTypeId(p.ParameterType.GetElementType(), thisNS, stubsfile)}";
    return $"{BuildTypeId(p.ParameterType, thisNS, stubsfile)}";
  }

  private static readonly Regex s_genericMatcher = new Regex(@"(?<name>.+)([`]\d+|&|\*)");
  /// <summary>
  /// For "Rhino.Geometry" this adds "from Rhino import Geometry" and returns "Geometry", so ids
  /// read "Geometry.Point3d". A single-segment namespace, such as "System", adds "import System".
  /// Returns null when ns matches the current namespace, compared without regard to case.
  /// </summary>
  private string BuildPythonImport(string ns,  string thisNS, StubsFile stubsfile)
  {
    if (ns == null) return string.Empty;
    if (ns.Equals(thisNS, StringComparison.OrdinalIgnoreCase)) return null;
    
    var parts = ns.Split('.');
    var declaredNs = ns;
    if (parts.Length == 1)
    {
      stubsfile.Imports.Add($"import {ns}");
    }
    else
    {
      var imp = string.Join(".", parts.Take(parts.Length - 1));
      declaredNs = parts[parts.Length - 1];
      stubsfile.Imports.Add($"from {imp} import {declaredNs}");
    }

    return declaredNs;
  }

  /// <summary>
  /// A name found in CPythonLanguageServer.Keywords gets a trailing underscore, so it can be used
  /// as a Python identifier.
  /// </summary>
  public static string ToPythonSafeName(string s)
  {
    if (CPythonLanguageServer.Keywords.Contains(s))
      return s + "_";
    return s;
  }
}
