/*
 * Fill value that keeps raw colour text and compares by value.
 */
namespace svglib.Attributes;

internal record struct UnknownColor(string Value) : SvgLib.Attributes.ISFill;
