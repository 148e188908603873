/*
 * Three options, with fixed numeric values, for how USD export handles blocks.
 */
namespace Rhino.UI.Internal
{
    internal enum USDExportBlockHandling
    {
        SeparateFiles = 0,
        Ignore = 1,
        InsideFile = 2
    }
}
