/*
 * Declares cancellable, invokable UI draw actions and three priority levels.
 */
namespace Rhino.UI.Internal.TabPanels.Flex;

internal interface IUIDrawAction
  {
  public bool Cancel { get; set; }
  void Invoke();
  }

internal enum UIActionPriority
  {
  Critical,
  NiceToHave,
  Excessive
  }
