/*
 * Severity levels ordered from Trace 0 up to Crit 4.
 */
namespace Rhino.UI.Internal.TabPanels.IO
{
  enum Severity
  {
    Trace,
    Debug,
    Info,
    Err,
    Crit,
  }
}
