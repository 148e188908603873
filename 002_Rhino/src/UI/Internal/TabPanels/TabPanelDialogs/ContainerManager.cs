/*
 * Declares a ToolbarDialog subclass whose parameterless constructor does nothing and which adds no
 * members of its own.
 */
using Rhino.DocObjects;

namespace Rhino.UI.Internal.TabPanels.TabPanelDialogs;

internal sealed class ContainerManager : ToolbarDialog
{
  public ContainerManager()
  {
    
  }
}
