/*
 * Returns the condition unchanged, so a call can sit inside an if guard.
 */
namespace Rhino.UI.Internal.TabPanels.IO.Helpers;

internal static class Always
{
    public static bool Assert( bool condition ) => Assert( condition, "Condition is false!" );
    public static bool Assert( bool condition, string message ) => condition;
}
