/*
 * Bundles serializer flags: dark mode included, not inverted, and stable features by default.
 */
namespace Rhino.UI.Internal.TabPanels.SvgEditor;

internal record struct SvgSerializerOptions(bool IncludeDarkMode = true, bool InvertDarkMode = false, SvgEditorFeatures Features = SvgEditorFeatures.Stable);
