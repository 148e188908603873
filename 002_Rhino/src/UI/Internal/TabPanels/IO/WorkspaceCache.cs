#nullable enable

using System.Diagnostics;
using System.Runtime.CompilerServices;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.IO;

class WorkspaceCache
{
  public static void PushNewCache(WorkspaceCache newCache)
  {
    if (newCache == null)
      return;

    GlobalInstance = newCache;
  }

  public static WorkspaceCache GlobalInstance { get; private set; } = new();

  public IReadOnlyCollection<WorkspaceData> Workspaces => InternalWorkspaces.Values;

  Dictionary<UniqueName, WorkspaceData> InternalWorkspaces { get; } = [];

  public WorkspaceCache()
  {
    
  }

  public bool TryLoadWorkspaceFile( string filePath )
  {
    if (string.IsNullOrEmpty(filePath))
      return false;

    if(!File.Exists(filePath))
      return false;

    if(RuiSerialization.TryDeserialize(filePath, out WorkspaceData? newData).IsSuccess)
    {
      UniqueName name = new UniqueName(newData!.FilePath);
      if(InternalWorkspaces.ContainsKey(name))
        return false;

      InternalWorkspaces.Add( name, newData );
      return true;
    }
    return false;
  }

  public bool TryAddWorkspaceFile( WorkspaceData data )
  {
    if(data.Id == Guid.Empty)
      return false;

    UniqueName name = new UniqueName(data.FilePath);
    if(InternalWorkspaces.ContainsKey(name))
      return false;

    InternalWorkspaces.Add( name, data );
    return true;
  }

  public bool TryGetWorkspaceFile( string name, out WorkspaceData? data )
  {
    UniqueName charName = new UniqueName(name);
    InternalWorkspaces.TryGetValue(charName, out data);
    return data != null;
  }

  public bool TryRemoveWorkspace(string workspaceName)
  {
    if (string.IsNullOrEmpty(workspaceName))
      return false;

    UniqueName name = new(workspaceName);
    if (!InternalWorkspaces.TryGetValue(name, out var workspace))
      return false;

    if (workspace is null)
      return false;

    InternalWorkspaces.Remove(name);
    WorkspaceDeleted?.Invoke(this, workspaceName);

    return true;
  }


  public event EventHandler<string>? WorkspaceDeleted;

  public WorkspaceCache ReturnCopy()
  {
    WorkspaceCache returnMe = new WorkspaceCache();

    return returnMe;
  }

  internal void Clear()
  {
    InternalWorkspaces.Clear();
  }

  /// <summary> Names of panels and workspaces are always sensitive to their casing, this forces the casing to always be lower.</summary>
  readonly record struct UniqueName : IEquatable<UniqueName>
  {
#if !DEBUG
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
#endif
    private readonly string _lowerCaseName;

    public string Name => _lowerCaseName;

    public UniqueName(string name)
    {
      _lowerCaseName = name?.ToLowerInvariant() ?? string.Empty;
    }
  }
}
