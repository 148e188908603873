/*
 * Event signature taking the sender and TetherDestroyedEventArgs.
 */
namespace Rhino.UI.Tether;

public delegate void TetherDestroyedEventHandler(object source, TetherDestroyedEventArgs e);
