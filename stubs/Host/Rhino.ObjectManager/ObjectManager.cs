// Stand-in for the CAD host's Object Manager: its head nodes and the add-sections callback the UI library registers.
namespace Rhino.ObjectManager
{
  using System;
  using System.Collections.Generic;
  public static class ObjectManager
  {
    static readonly List<ObjectManagerNode> g_head_nodes = new List<ObjectManagerNode>();
    public static ObjectManagerNode[] HeadNodes => g_head_nodes.ToArray();
    /// <summary>The add-sections callback (holder pointer, section id) the host calls for a node's sections; the library hands it to the native core (RHC_SetObjectManagerCallbacks), whoever plays the host sets it here.</summary>
    public static Action<IntPtr, Guid> AddSectionsCallback { get; set; }
  }
}
