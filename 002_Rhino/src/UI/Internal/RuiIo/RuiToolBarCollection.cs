/*
 * Top-level toolbar table of a RuiFile, keyed by toolbar Guid.
 */
namespace Rhino.UI.Internal.RuiIo
{
  internal sealed class RuiToolBarCollection: RuiToolBarCollectionT<RuiToolBar>
  {
    public static class Key
    {
      public const string ToolBar = "tool_bar";
    }

    internal RuiToolBarCollection(RuiFile file) : base(file)
    {
    }
  }
}
