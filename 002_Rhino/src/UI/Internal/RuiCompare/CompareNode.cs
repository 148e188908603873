/*
 * Holds one node of a comparison tree: a fixed key, kind and label, plus property and child lists
 * that grow through the constructor or the chainable Add methods. Each Add method returns the same
 * node, so calls can be strung together.
 */
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.RuiCompare
{
  /// <summary>
  /// Tool-agnostic comparison node holding a key, a kind, a label, a list of
  /// properties and a list of child nodes.
  /// </summary>
  internal sealed class CompareNode
  {
    private readonly List<CompareProperty> _properties = new List<CompareProperty>();
    private readonly List<CompareNode> _children = new List<CompareNode>();

    public CompareNode(Guid key, CompareNodeKind kind, string label, IEnumerable<CompareProperty> properties = null, IEnumerable<CompareNode> children = null)
    {
      Key = key;
      Kind = kind;
      // A null label is stored as an empty string, so Label never returns null.
      Label = label ?? string.Empty;
      if (properties != null) _properties.AddRange(properties);
      if (children != null) _children.AddRange(children);
    }

    public Guid Key { get; }
    public CompareNodeKind Kind { get; }
    public string Label { get; }

    /// <summary>
    /// Hands out the backing list itself behind a read-only interface, so later Add calls show up
    /// through references already handed out.
    /// </summary>
    public IReadOnlyList<CompareProperty> Properties => _properties;
    public IReadOnlyList<CompareNode> Children => _children;

    public CompareNode AddProperty(string name, string value)
    {
      _properties.Add(new CompareProperty(name, value));
      return this;
    }

    public CompareNode AddProperty(CompareProperty property)
    {
      _properties.Add(property);
      return this;
    }

    public CompareNode AddChild(CompareNode child)
    {
      // A null child is skipped, but the node is still returned so chaining continues.
      if (child == null) return this;
      _children.Add(child);
      return this;
    }

    public CompareNode AddChildren(IEnumerable<CompareNode> children)
    {
      _children.AddRange(children);
      return this;
    }

    public override string ToString() =>
      $"{Kind} '{Label}' ({Key}) [{_properties.Count} props, {_children.Count} children]";
  }

}
