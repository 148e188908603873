namespace Rhino.UI.Internal.TabPanels.IO
{
  /// <summary>
  /// The services HandlerService hands out; SimpleHandlerService is the default.
  /// </summary>
  interface IHandlerService
  {
  }
}
