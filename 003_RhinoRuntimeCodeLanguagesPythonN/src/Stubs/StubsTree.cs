/*
 * Builds the namespace tree that stub generation walks. The constructor splits each exported
 * type's namespace on '.', creates or reuses one StubsBranch per segment, and adds the type to the
 * deepest branch. Types with no namespace are skipped. BuildStubs(rootDir) sets the root directory
 * and then builds each top-level branch, passing this tree as both root and parent; the root
 * itself writes no file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Rhino.Runtime.Code.Languages.PythonNet.Stubs;

internal sealed class StubsTree : StubsBranch
{
  public Assembly Assembly { get; }

  public StubsTree(Assembly assembly) : base(string.Empty)
  {
    Assembly = assembly;
        
    foreach (Type type in assembly.GetExportedTypes())
    {
      if (type.Namespace == null) continue;
      var path = type.Namespace.Split('.');
      var branch = GrowStubsTree(path, this);
      branch?.Types.Add(type);
    }
  }

  /// <summary>
  /// Recurses one segment at a time and reuses any child whose name matches exactly. It returns the
  /// deepest branch: when the path runs out, the recursion returns null and "b ?? child" yields the
  /// last child. For "Rhino.Geometry" it returns the Geometry branch under Rhino.
  /// </summary>
  private static StubsBranch GrowStubsTree(IEnumerable<string> path, StubsBranch stubsBranch)
  {
    var root = path.FirstOrDefault();
    if (root != null)
    {
      var existing = stubsBranch.Branches.Find(x => x.Name.Equals(root));
      StubsBranch child;
      if (existing != null)
      {
        child = existing;
      }
      else
      {
        child = new StubsBranch(root);
        stubsBranch.Branches.Add(child);
      }

      var b = GrowStubsTree(path.Skip(1), child);
      return b ?? child;
    }

    return null;
  }

  /// <summary>
  /// StubsDir has to be set before the loop, because each top-level branch combines it with its own
  /// name.
  /// </summary>
  public void BuildStubs(string rootDir)
  {
    StubsDir = rootDir;
    foreach (StubsBranch branch in Branches)
    {
      branch.BuildStubs(this, this);
    }
  }
}
