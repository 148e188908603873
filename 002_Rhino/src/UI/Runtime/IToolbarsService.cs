/*
 * Looks up toolbars by Guid and reports a UseNewStuff switch.
 */
using System;

namespace Rhino.UI.Runtime;

public interface IToolbarsService
{
  bool UseNewStuff();
  IToolbar GetToolbar(Guid id);
}
