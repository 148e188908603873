/*
 * Exposes one settable static IHandlerService, initialized to a SimpleHandlerService that declares
 * no members of its own.
 */
namespace Rhino.UI.Internal.TabPanels.IO
{
  // Homemade Dependency Injection

  class HandlerService
  {
    /// <summary>
    /// Settable, so assigning another implementation swaps what every later read of Instance gets.
    /// </summary>
    public static IHandlerService Instance { get; set; } = new SimpleHandlerService();
  }

  class SimpleHandlerService : IHandlerService
  {

  }

}
