/*
 * Page hooks for running a script and refreshing from event arguments.
 */
using Rhino.Commands;

namespace Rhino.UI.ObjectProperties;

interface IObjectPropertiesPage
{
  Result RunScript(ObjectPropertiesPageEventArgs e);
  void UpdatePage(ObjectPropertiesPageEventArgs e);
}
