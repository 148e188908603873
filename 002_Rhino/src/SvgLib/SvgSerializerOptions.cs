/*
 * Carries two dark-mode serializer flags: include it by default, no inversion.
 */
namespace SvgLib;

internal record struct SvgSerializerOptions(bool IncludeDarkMode = true, bool InvertDarkMode = false);
