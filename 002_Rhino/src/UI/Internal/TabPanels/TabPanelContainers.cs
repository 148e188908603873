/*
 * Maps container ids to tab panel instances in a concurrent dictionary, found by id or by window
 * handle and created when first asked for.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels;

internal class TabPanelContainers
{
  private ConcurrentDictionary<Guid, TabPanelInstance> Instances { get; } = new();

  public TabPanelInstance Instance(Guid containerId)
  {
    Instances.TryGetValue(containerId, out var tp);
    return tp;
  }

  public TabPanelInstance FromHwnd(nint hwnd)
  {
    // A zero handle returns null without scanning.
    if (hwnd == IntPtr.Zero)
      return default;

    // This is a linear scan, and the first instance with a matching handle wins.
    return Instances.FirstOrDefault(x => x.Value.Hwnd == hwnd).Value;
  }

  public TabPanelInstance FindOrCreateInstance(Guid containerId, TabPanelDefinition definition, uint documentSerailNumber)
  {
    Instances.TryGetValue(containerId, out var instance);

    if (instance != null)
      return instance;

    // Another thread may add the same id first; the losing instance is disposed and the
    // existing one is returned.
    instance = new TabPanelInstance(definition, documentSerailNumber);

    if (Instances.TryAdd(containerId, instance))
      return instance;

    instance.Dispose();
    return Instances.TryGetValue(containerId, out var existing) ? existing : default;
  }
}
