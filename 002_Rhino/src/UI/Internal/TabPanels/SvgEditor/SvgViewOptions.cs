/*
 * Holds the settings that configure one editor session and answers feature queries against them.
 * Callers build an SvgViewOptions value either from explicit arguments or by copying another value
 * under new feature flags. The extension methods then report whether a given SvgEditorFeatures bit
 * is on. A few features count as enabled only when the running app also passes the login check in
 * Contains, so setting their flag alone does not turn them on.
 */
using Rhino.Commands;
using static Rhino.PersistentSettings;
using Rhino.Runtime;

using System;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  internal record struct SvgViewOptions
  {
    /// <summary>
    /// Any omitted argument takes the default listed here: the Stable feature set, light mode, no
    /// inversion, the grid shown, save and new included, and all modes, preview sizes and snapping
    /// options.
    /// </summary>
    public SvgViewOptions(SvgEditorFeatures Flags = SvgEditorFeatures.Stable,
      bool OpenInDarkMode = false,
      bool InvertSvgOnImport = false,
      bool InvertSvgOnExport = false,
      bool ShowGrid = true,
      bool IncludeSave = true,
      bool IncludeNew = true,
      SvgModes IncludeModes = SvgModes.All,
      SvgPreviewSizes PreviewSizes = SvgPreviewSizes.All,
      SvgSnappingStatus SnappingStatus = SvgSnappingStatus.All)
    {
      this.Flags = Flags;
      this.OpenInDarkMode = OpenInDarkMode;
      this.InvertSvgOnImport = InvertSvgOnImport;
      this.InvertSvgOnExport = InvertSvgOnExport;
      this.ShowGrid = ShowGrid;
      this.IncludeSave = IncludeSave;
      this.IncludeNew = IncludeNew;
      this.IncludeModes = IncludeModes;
      this.PreviewSizes = PreviewSizes;
      this.SnappingStatus = SnappingStatus;
    }

    /// <summary>
    /// Copies every setting from options except Flags, which is replaced by flags. Because this is
    /// a struct passed by value, the source options are left unchanged.
    /// </summary>
    public SvgViewOptions(SvgEditorFeatures flags, SvgViewOptions options)
      : this(flags, options.OpenInDarkMode, options.InvertSvgOnImport, options.InvertSvgOnExport, options.ShowGrid,
          options.IncludeSave, options.IncludeNew, options.IncludeModes, options.PreviewSizes, options.SnappingStatus)
    {
    }

    public SvgEditorFeatures Flags { readonly get; set; }
    public bool OpenInDarkMode { readonly get; set; }
    public bool InvertSvgOnImport { readonly get; set; }
    public bool InvertSvgOnExport { readonly get; set; }
    public bool ShowGrid { readonly get; set; }
    public bool IncludeSave { readonly get; set; }
    public bool IncludeNew { readonly get; set; }
    public SvgModes IncludeModes { readonly get; set; }
    public SvgPreviewSizes PreviewSizes { readonly get; set; }
    public SvgSnappingStatus SnappingStatus { readonly get; set; }

    /// <summary>
    /// Takes the largest preview size other than the SVG one and converts it to pixels. The result
    /// is truncated to a whole number by the int cast and then returned as a float.
    /// </summary>
    public readonly float GetCanvasSize() => (int)OptionsUtils.GetPixelEquivalent(OptionsUtils.GetHighestPreviewExceptSvg(PreviewSizes));

    /// <summary>
    /// The outputs follow the same order as the first constructor's parameters, so positional
    /// deconstruction lines up with construction.
    /// </summary>
    public readonly void Deconstruct(out SvgEditorFeatures Flags, out bool OpenInDarkMode, out bool InvertSvgOnImport, out bool InvertSvgOnExport,
      out bool ShowGrid, out bool IncludeSave, out bool IncludeNew, out SvgModes IncludeModes, out SvgPreviewSizes PreviewSizes, out SvgSnappingStatus SnappingStatus)
    {
      Flags = this.Flags;
      OpenInDarkMode = this.OpenInDarkMode;
      InvertSvgOnImport = this.InvertSvgOnImport;
      InvertSvgOnExport = this.InvertSvgOnExport;
      ShowGrid = this.ShowGrid;
      IncludeSave = this.IncludeSave;
      IncludeNew = this.IncludeNew;
      IncludeModes = this.IncludeModes;
      PreviewSizes = this.PreviewSizes;
      SnappingStatus = this.SnappingStatus;
    }
  }
  internal static class SvgViewOptionsExtensions
  {
    public static bool IncludeTextElement(this SvgViewOptions options) => options.Contains(SvgEditorFeatures.TextElement);
    public static bool IncludeTransforms(this SvgViewOptions options) => options.Contains(SvgEditorFeatures.Transforms);
    public static bool IncludeZoom(this SvgViewOptions options) => options.Contains(SvgEditorFeatures.Zoom);
    public static bool IncludeLayers(this SvgViewOptions options) => options.Contains(SvgEditorFeatures.Layers);
    public static bool IncludeTextEdit(this SvgViewOptions options) => options.Contains(SvgEditorFeatures.TextEdit);
    public static bool IncludeDebugInfo(this SvgViewOptions options) => options.Contains(SvgEditorFeatures.DebugInfo);
    public static bool ForceNativeDeserialization(this SvgViewOptions options) => options.Contains(SvgEditorFeatures.ForceNativeDeserialization);
    public static bool IncludeJoinCurves(this SvgViewOptions options) => options.Contains(SvgEditorFeatures.JoinCurves);

    public static bool Contains(this SvgViewOptions options, SvgEditorFeatures feature)
    {
      // HasFlag requires every bit of feature to be set in Flags.
      var hasFeature = options.Flags.HasFlag(feature);

      // This was just to (mostly) ensure NDA items and experiments didn't leak to public
      bool isLoggedIn = feature switch
      {
        SvgEditorFeatures.TextElement
        or SvgEditorFeatures.DebugInfo
        or SvgEditorFeatures.PreferBeziers
        or SvgEditorFeatures.ForceNativeDeserialization => RhinoApp.IsLoggedInAsTelteRaUser,
        _ => true
      };

      // A feature in the gated group needs both its flag and the login check. Any other feature
      // depends on its flag alone.
      return isLoggedIn && hasFeature;
    }
  }
}
