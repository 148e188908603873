/*
 * Reuses the legacy workspace serializer unchanged, adding no members of its own.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
  internal class LegacyWorkspaceDiffFileSerializer : LegacyWorkspaceFileSerializer
  {
    public LegacyWorkspaceDiffFileSerializer() : base() { }
  }
}
