/*
 * Models a tree of tagged nodes with integer Ids, where each node owns its child list and points
 * back to its parent. Add does not attach the given node itself: it inserts a rebuilt copy of that
 * node's subtree, so the copies get this node as their parent. Copy clones a whole subtree as a
 * detached root. Equality compares the Id, the Tag, the parent's Id and the children in order.
 * None is the shared placeholder used as the parent of root nodes.
 */
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.SvgEditor.Data;

internal sealed record SvgNode
{
    /// <summary>
    /// Stays -1 only for None and the private constructor. Validate rejects negative Ids, so None
    /// can never be added as a child.
    /// </summary>
    private readonly int _id = -1;
    private readonly SvgNode _parent;
    private readonly List<SvgNode> _children = new List<SvgNode>();
    private readonly string _tag;
    private SvgNode(string tag = "")
    {
        _tag = tag;
    }

    public static SvgNode None { get; } = new SvgNode("Empty");

    public int Id => _id;
    public SvgNode Parent => _parent;
    public List<SvgNode> Children => _children;
    public string Tag => _tag;

    public SvgNode(int id, string tag = "")
    {
        _id = id;
        _parent = None;
        _tag = tag;
    }
    public SvgNode(int id, SvgNode parent, string tag = "")
    {
        _id = id;
        _parent = parent;
        _tag = tag;
    }

    /// <summary>
    /// Returns false and changes nothing when Validate fails. Each subchild goes through copy.Add
    /// in turn, and its result is not checked. A grandchild that fails validation there, such as a
    /// second sibling with the same Id, is left out without notice.
    /// </summary>
    public bool Add(SvgNode child)
    {
        if(!Validate(child, 0)) return false;
        var copy = new SvgNode(child.Id, this, child.Tag);
        foreach(var subchild in child.Children)
        {
            copy.Add(subchild);
        }
        Children.Add(copy);
        return true;
    }

    /// <summary>
    /// Add appends the copy and the code then moves it. For children with Ids 1 and 2, Add(node 3,
    /// 0) appends 3 and finds it at position 2. It then removes it there and inserts it first,
    /// giving 3, 1, 2.
    /// </summary>
    public bool Add(SvgNode child, int index)
    {
        if(index < 0) return false;
        if(index > Children.Count && index != 0) return false;

        if(!Add(child)) return false;
        int existingIndex = Children.FindIndex(n => n.Id == child.Id);

        if(existingIndex < 0)
        {
            Children.Insert(index, child);
            return true;
        }

        var existingNode = Children[existingIndex];
        Children.RemoveAt(existingIndex);
        Children.Insert(index, existingNode);
        return true;
    }

    private bool Validate(SvgNode child, int index)
    {
        if(child.Id < 0) return false;
        if(child.Id == this.Id) return false;
        if(Children.Any(c => c.Id == child.Id)) return false;
        if(index < 0) return false;
        if(index > Children.Count) return false;
        return true;
    }

    /// <summary>
    /// The root is built with the Id-and-tag constructor, so its Parent is None whatever the
    /// original's parent was. Only the descendants are rebuilt with real parents.
    /// </summary>
    public SvgNode Copy()
    {
        var copy = new SvgNode(Id, Tag);
        AddChildren(copy, Children);
        return copy;
    }

    private static void AddChildren(SvgNode parent, List<SvgNode> originalChildren)
    {
        foreach(var originalChild in originalChildren)
        {
            var newChild = new SvgNode(originalChild.Id, parent, originalChild.Tag);
            parent.Children.Add(newChild);
            AddChildren(newChild, originalChild.Children);
        }
    }

    /// <summary>
    /// The Id is never looked at. new SvgNode(5) with no children and an empty tag counts as empty,
    /// but the same node with a non-empty Tag does not.
    /// </summary>
    public bool IsEmpty()
    {
        if(this == None) return true;
        if(Children is not null && Children.Count > 0) return false;
        if(Parent != None) return false;
        if(!string.IsNullOrEmpty(Tag)) return false;
        return true;
    }

    public bool Equals(SvgNode other)
    {
        if(other is null) return false;

        if(!Id.Equals(other.Id)) return false;
        if(!string.Equals(Tag, other.Tag)) return false;
        // Only the parent's Id is compared, which keeps the check from walking back up the tree. A
        // null parent, as on None, compares as a null Id.
        if(Parent?.Id != other.Parent?.Id) return false;
        return Equals(Children, other.Children);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    private bool Equals(List<SvgNode> left, List<SvgNode> right)
    {
        if(left is null && right is null) return true;
        if(left is null) return false;
        if(right is null) return false;
        if(left.Count != right.Count) return false;

        for(int i = 0; i < left.Count; i++)
        {
            if(!left[i].Equals(right[i])) return false;
            if(!Equals(left[i].Children, right[i].Children)) return false;
        }

        return true;
    }

    public override string ToString()
    {
        return Tag;
    }
}
