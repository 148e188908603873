/*
 * Linear kind of gradient; adds nothing beyond the inherited stop list.
 */
namespace SvgLib.Definitions;
internal record LinearGradient : Gradient
{
}
