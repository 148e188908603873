/*
 * A single do-nothing action exposed as None, which the queue's Push discards.
 */
namespace Rhino.UI.Internal.TabPanels.Flex;

internal record UINoAction : IUIDrawAction
  {
  public bool Cancel { get; set; }
  
  private UINoAction() {}
  public void Invoke()
    {}

  public static UINoAction None { get; } = new UINoAction();
  }
