// Stand-in for the CAD host's Object Manager tree node: keeps its type, children, named parameters and the document item it shows.
namespace Rhino.ObjectManager
{
  using System;
  using System.Collections.Generic;
  public class ObjectManagerNode
  {
    readonly List<ObjectManagerNode> m_children = new List<ObjectManagerNode>();
    readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();
    public ObjectManagerNode(Guid typeId, object item)
    {
      TypeId = typeId;
      Item = item;
    }
    public Guid TypeId { get; }
    /// <summary>The document item the node shows (a document, a block definition, an object ...).</summary>
    public object Item { get; }
    public ObjectManagerNode Parent { get; private set; }
    public ObjectManagerNode[] Children => m_children.ToArray();
    public ObjectManagerNode AddChild(ObjectManagerNode child)
    {
      child.Parent = this;
      m_children.Add(child);
      return child;
    }
    /// <summary>The section ids the host asks a holder for when this node is selected.</summary>
    public List<Guid> SectionIds { get; } = new List<Guid>();
    public object GetParameter(string name) => m_parameters.TryGetValue(name, out var value) ? value : null;
    public bool SetParameter(string name, object value)
    {
      m_parameters[name] = value;
      return true;
    }
    public bool IsChanging { get; private set; }
    public ObjectManagerNode BeginChange()
    {
      IsChanging = true;
      return this;
    }
    public bool EndChange()
    {
      IsChanging = false;
      return true;
    }
    public System.Drawing.Bitmap Preview(System.Drawing.Size size) => null;
    /// <summary>Asks the holder for this node's sections through the registered add-sections callback.</summary>
    public void AddUiSections(Rhino.UI.Controls.ICollapsibleSectionHolder holder)
    {
      var pointer = Rhino.UI.Controls.CollapsibleSectionHolderImpl.PointerOf(holder);
      foreach (var id in SectionIds)
        ObjectManager.AddSectionsCallback?.Invoke(pointer, id);
    }
    public Rhino.DocObjects.InstanceDefinition GetBlockDefinition() => Item as Rhino.DocObjects.InstanceDefinition;
  }
}
