/*
 * Anything that hosts a command dock bar exposes it through this one property.
 */
namespace Rhino.UI.Internal.DockBars.CommandBars
{
  interface ICommandDockBarHost
  {
    ICommandDockBar CommandDockBar { get; }
  };
}
