/*
 * Placeholder toolbar node that holds only an id and an optional source id. It never has children,
 * and every add, insert and remove returns false.
 */
using System.Collections.Generic;
namespace Rhino.UI.Internal.TabPanels.IO.Structures;

internal record UnresolvedNode : IToolbarNode
{
    public Guid Id { get; }
    public Guid SourceId { get; }
    public LocaleText Name { get; set; } = LocaleText.Empty;
    /// <summary>
    /// Defaults to a NonExistantNode rather than null.
    /// </summary>
    public IToolbarNode? Parent { get; set; } = new NonExistantNode();
    public IReadOnlyList<IToolbarNode> Children => [];

    public UnresolvedNode(Guid id, Guid sourceId = default)
    {
        Id = id;
        SourceId = sourceId;
    }

    /// <summary>
    /// The copy shares the same Parent reference; the recursive flag changes nothing because there
    /// are no children.
    /// </summary>
    public IToolbarNode ReturnCopy(bool recursive) => new UnresolvedNode(Id, SourceId) { Parent = Parent, Name = Name.ReturnCopy() };
    public bool TryRemove(IToolbarNode node) => false;
    public bool TryAdd(IToolbarNode node) => false;
    public bool TryInsertAt(IToolbarNode node, int index) => false;
}
