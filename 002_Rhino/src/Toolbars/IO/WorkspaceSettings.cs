/*
 * Declares WorkspaceSettings, a class with no members.
 */
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.IO
{
  internal class WorkspaceSettings
  {

  }
}
