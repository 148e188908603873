/*
 * Issues element ids atomically across threads, and the first id returned is 2.
 */
using System.Threading;

namespace Rhino.UI.Internal.TabPanels.SvgEditor;

internal static class SvgElementIds
{
  private static int _currId = 1;

  public static int NewId() => Interlocked.Increment(ref _currId);

}
