/*
 * Shared lookup from view projection kind to localized display name. It is built once in the
 * private constructor and exposed through the static ProjectionDict.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Rhino.UI.ObjectProperties
{
  class ViewProjectionDict : Dictionary<DetailViewViewModel.ViewProjection, string>
  {
    /// <summary>
    /// Private, so ProjectionDict is the only instance; the labels are localized when the type is
    /// first used.
    /// </summary>
    private ViewProjectionDict()
    {
      Assembly assembly = typeof(ViewProjectionDict).Assembly;
      Add(DetailViewViewModel.ViewProjection.Parallel, Localization.LocalizeString("Parallel", assembly, 316));
      Add(DetailViewViewModel.ViewProjection.Perspective, Localization.LocalizeString("Perspective", assembly, 317));
      Add(DetailViewViewModel.ViewProjection.ParallelReflected, Localization.LocalizeString("Parallel Reflected", 2190));
      Add(DetailViewViewModel.ViewProjection.TwoPointPerspective, Localization.LocalizeString("Two-Point Perspective", assembly, 318));
    }

    /// <summary>
    /// Initialised once with the type, and shared by all callers.
    /// </summary>
    public static ViewProjectionDict ProjectionDict { get; } = new ViewProjectionDict();
  }
}
