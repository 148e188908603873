using System;
using System.Collections.Generic;
using Eto.Forms;

#nullable enable

namespace Rhino.UI.Internal.TabPanels.IO.Structures;


/// <summary>
/// A psuedo element is not a real element in the rui file it will be derived
/// and have an ID Equal to <c>0000000-0000-0000-0000-000000000000</c>.
/// </summary>
internal sealed record class PseudoElement(string Left, string Right, MouseButtons LeftButtons = MouseButtons.Primary, MouseButtons RightButtons = MouseButtons.Alternate) : IToolbarNode
{
    /// <summary>
    /// Every pseudo element has the empty id, so they all share one hash code.
    /// </summary>
    public Guid Id => Guid.Empty;

    public LocaleText Name { get; set; } = new LocaleText("PseudoElement", Locale.English_US);

    public IToolbarNode? Parent
    {
        // Parent is always null and setting it has no effect, unlike real nodes, which use
        // NonExistantNode.
        get => null;
        set { }
    }

    public IReadOnlyList<IToolbarNode> Children => Array.Empty<IToolbarNode>();

    public IToolbarNode ReturnCopy(bool recursive, bool maintainIds = true)
    {
        return new PseudoElement(Left, Right, LeftButtons, RightButtons);
    }

    public bool TryRemove(IToolbarNode node) => false;
    public bool TryAdd(IToolbarNode node) => false;
    public bool TryInsertAt(IToolbarNode node, int index) => false;
    // ReSharper disable once AssignNullToNotNullAttribute
    public bool Equals(RuiFile a) => false;
    // ReSharper disable once AssignNullToNotNullAttribute
    public bool Equals(IToolbarNode a, ToolbarEquality __ = ToolbarEquality.Deep) => false;
    // ReSharper disable once AssignNullToNotNullAttribute
    public bool Equals(RuiFile a, ToolbarEquality __ = ToolbarEquality.Deep) => false;
    // ReSharper disable once AssignNullToNotNullAttribute
    public bool Equals(PseudoElement? a) => false;
    // ReSharper disable once AssignNullToNotNullAttribute
    public bool Equals(IToolbarNode? a) => false;
    public override int GetHashCode() => this.GetIdHashCode();
}
