/*
 * Exposes the assembly that contains this code, read from the Utilities type on each access.
 */
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Internal;
using System.Reflection;

namespace Rhino.UI.Runtime
{
  internal static class Utilities
  {
    public static Assembly Assembly
    {
      get { return typeof(Utilities).Assembly; }
    }
  }
}
