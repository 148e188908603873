// Stand-in for the CAD host's containers of one panel definition: the panel objects made for each container (by its runtime id).
namespace Rhino.UI
{
  using System;
  using System.Collections.Generic;
  public class PanelContainers
  {
    readonly Dictionary<Guid, PanelContainerInstance> m_instances = new Dictionary<Guid, PanelContainerInstance>();
    /// <summary>The panel made for the container, or null.</summary>
    public PanelContainerInstance Instance(Guid containerId) => m_instances.TryGetValue(containerId, out var instance) ? instance : null;
    /// <summary>The panel made for the container; made now (for the document) unless findOnly is set.</summary>
    public PanelContainerInstance FindOrCreateInstance(Guid containerId, PanelDefinition definition, uint documentSerialNumber, bool findOnly)
    {
      var instance = Instance(containerId);
      if (instance != null || findOnly || definition == null) return instance;
      instance = new PanelContainerInstance(PanelInstance.CreatePanelObjectInstance(definition.Id, definition.Type, documentSerialNumber));
      m_instances[containerId] = instance;
      return instance;
    }
  }
}
