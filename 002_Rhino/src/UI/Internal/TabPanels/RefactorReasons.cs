/*
 * Reasons code is marked for refactoring, with None as 0.
 */
namespace Rhino.UI.Internal.TabPanels;

enum RefactorReasons
{
  None,
  OutOfDate,
  Unmaintanable,
  BadPerformance,
  CleanUp
}
