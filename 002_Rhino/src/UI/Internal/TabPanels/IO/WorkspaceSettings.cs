/*
 * Declares an empty WorkspaceSettings class with no members.
 */
namespace Rhino.UI.Internal.TabPanels.IO {
  class WorkspaceSettings {
  }
}
