namespace Rhino.UI.Internal.TabPanels.IO.Structures;

interface IReferencedNode<TNode> : IToolbarNode where TNode : IToolbarNode
{
  /// <summary>
  /// ExpectedName holds the name expected when the reference is deserialized.
  /// </summary>
  TNode GetReference();

  /// <summary>
  /// The name that is expected upon deserialization of unique data in <see cref="GetReference"/>
  /// </summary>
  string ExpectedName { get; }
}
