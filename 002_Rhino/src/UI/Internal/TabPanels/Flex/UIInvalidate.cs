/*
 * Action that invalidates a control and its children when invoked; a null control does nothing.
 */
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Flex;

internal record UIInvalidate : IUIDrawAction
  {
  public bool Cancel { get; set; } = false;
  private Control Control { get; }

  public UIInvalidate(Control control)
    {
    Control = control;
    }
  
  public void Invoke()
    {
    Control?.Invalidate(true);
    }
  }
