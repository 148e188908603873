using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.DocObjects;
using Rhino.Runtime;

namespace Rhino.UI
{
  /// <summary>
  /// Shared plot-scale table and helpers used by detail viewport property panels.
  /// The first two entries are pseudo-scales used by the dropdown ("Custom" and
  /// "Scaled to Fit"); everything below is a real model scale.
  /// </summary>
  static class StandardScales
  {
    /// <summary>
    /// Index 0 and 1 hold -1.0 as their scale value, so they can never match a real model scale;
    /// IndexFromValue skips them via its s &gt; 0 check.
    /// </summary>
    public const int CustomIndex = 0;
    public const int ScaledToFitIndex = 1;

    // Comparison tolerance used in IndexFromValue and IsScaledToFit.
    const double ScaleTolerance = 1e-6;
    
    // User data key used to cache a scaled-to-fit detail's model scale.
    const string ScaledToFitKey = "Rhino.DetailScaledToFit";
    
    /// <summary>
    /// Built lazily by Construct on first access and never rebuilt, so localized names reflect the
    /// language at that moment.
    /// </summary>
    static List<KeyValuePair<double, string>> m_scales;
    static List<string> m_descriptions;
    
    // The list of scales consists of a set of metric scales listed first, then a
    // second group of English scales. Index of the first scale of the English set.
    static int m_architectural_index;
    
    /// <summary>
    /// The table of plot scales. First two entries are CustomIndex / ScaledToFitIndex.
    /// </summary>
    public static IList<KeyValuePair<double, string>> Scales
    {
      get
      {
        Construct();
        return m_scales;
      }
    }
    
    public static List<string> Descriptions
    {
      get
      {
        Construct();
        return m_descriptions;
      }
    }
    
    /// <summary>
    /// Map a model scale back to its display index. Returns CustomIndex (0) for
    /// non-positive scales and matches within a relative tolerance. Searches the
    /// preferred group (Architectural or Metric) first, then the other group,
    /// then falls back to Custom.
    /// </summary>
    public static int IndexFromValue(double modelScale, bool preferArchitectural)
    {
      Construct();
      // Zero, negative and NaN-free non-positive inputs cannot be a real scale; they map straight
      // to Custom rather than searching.
      if (modelScale <= 0) return CustomIndex;
    
      for (int pass = 0; pass < 2; pass++)
      {
        // Pass 0 searches the preferred group and pass 1 the other. Example with
        // preferArchitectural false: pass 0 covers the English range, so found_pref is false and
        // the metric range is searched first.
        bool found_pref = (preferArchitectural == (pass == 0));
        int lo = found_pref ? m_architectural_index : 0;
        int hi = found_pref ? m_scales.Count : m_architectural_index;
      
        for (int j = lo; j < hi; j++)
        {
          double s = m_scales[j].Key;
          // Relative tolerance so large and small scales are judged alike: for 1536 the window is
          // about 0.0015, for 0.01 it is 1e-8. Several values such as 16, 8, 4, 2 and 1 appear in
          // both groups, so group order decides which index wins.
          if (s > 0 && Math.Abs(s - modelScale) <= ScaleTolerance * s)
          {
            return j;
          }
        }
      }
    
      return CustomIndex;
    }
    
    /// <summary>
    /// Pick the preferred scale family (architectural vs metric) for display,
    /// based on the document's model unit system.
    /// </summary>
    public static bool PreferArchitectural(RhinoDoc doc)
    {
      // A null document gives a null switch value, which falls to default and prefers metric.
      switch (doc?.ModelUnitSystem)
      {
      case UnitSystem.Feet:
      case UnitSystem.Inches:
      case UnitSystem.Yards:
      case UnitSystem.Miles:
      case UnitSystem.Microinches:
      case UnitSystem.Mils:
        return true;
      default:
        return false;
      }
    }
    
    /// <summary>
    /// Mark a detail viewport as "scaled to fit" by stashing its current model
    /// scale in its user data.
    /// </summary>
    public static void SetScaledToFit(RhinoDoc doc, RhinoObject detail, double modelScale)
    {
      // Non-positive scales are not stored, since IsScaledToFit would reject them anyway.
      if (doc is null || detail?.Attributes is null || modelScale <= 0) return;
      // Attributes are edited on a copy and written back through ModifyAttributes so the document
      // records the change; the final true argument is passed through unchanged.
      var attr = detail.Attributes.Duplicate();
      attr.UserDictionary.Set(ScaledToFitKey, modelScale);
      doc.Objects.ModifyAttributes(detail, attr, true);
    }
    
    /// <summary>
    /// Remove the scaled-to-fit marker, restoring the user to Custom on the next
    /// dropdown seed.
    /// </summary>
    public static void ClearScaledToFit(RhinoDoc doc, RhinoObject detail)
    {
      // Only touches the document when the key is present, avoiding a needless attribute
      // modification.
      if (doc is null || detail?.Attributes?.UserDictionary.ContainsKey(ScaledToFitKey) != true) return;
      var attr = detail.Attributes.Duplicate();
      attr.UserDictionary.Remove(ScaledToFitKey);
      doc.Objects.ModifyAttributes(detail, attr, true);
    }
    
    /// <summary>
    /// True if this detail was marked scaled-to-fit and its current model scale
    /// still matches the value stored at mark time.
    /// </summary>
    public static bool IsScaledToFit(RhinoObject detail, double modelScale)
    {
      if (modelScale <= 0 || detail?.Attributes is null) return false;
      if (!detail.Attributes.UserDictionary.TryGetDouble(ScaledToFitKey, out double fitScale)) return false;
      // If the detail's scale has drifted from the stored value by more than the relative
      // tolerance, the marker is ignored even though it remains in user data.
      return fitScale > 0 && Math.Abs(modelScale - fitScale) <= ScaleTolerance * fitScale;
    }
    
    private static void Construct()
    {
      // Not thread-synchronized; callers are expected to use this from the UI thread.
      if (m_scales != null)
        return;
      m_scales = new List<KeyValuePair<double, string>>();
      
      ADD_PLOT_SCALE(-1.0, Localization.LocalizeString("Custom", 1663));
      ADD_PLOT_SCALE(-1.0, Localization.LocalizeString("Scaled to Fit", 1664));
      
      // Metric scales
      ADD_PLOT_SCALE(1.0, Localization.LocalizeString("1:1", 1665));
      ADD_PLOT_SCALE(2.0, Localization.LocalizeString("1:2", 1666));
      ADD_PLOT_SCALE(4.0, Localization.LocalizeString("1:4", 1667));
      ADD_PLOT_SCALE(5.0, Localization.LocalizeString("1:5", 1668));
      ADD_PLOT_SCALE(8.0, Localization.LocalizeString("1:8", 1669));
      ADD_PLOT_SCALE(10.0, Localization.LocalizeString("1:10", 1670));
      ADD_PLOT_SCALE(16.0, Localization.LocalizeString("1:16", 1671));
      ADD_PLOT_SCALE(20.0, Localization.LocalizeString("1:20", 1672));
      ADD_PLOT_SCALE(25.0, Localization.LocalizeString("1:25", 1673));
      ADD_PLOT_SCALE(30.0, Localization.LocalizeString("1:30", 1674));
      ADD_PLOT_SCALE(40.0, Localization.LocalizeString("1:40", 1675));
      ADD_PLOT_SCALE(50.0, Localization.LocalizeString("1:50", 1676));
      ADD_PLOT_SCALE(75.0, Localization.LocalizeString("1:75", 1677));
      ADD_PLOT_SCALE(100.0, Localization.LocalizeString("1:100", 1678));
      ADD_PLOT_SCALE(200.0, Localization.LocalizeString("1:200", 1679));
      ADD_PLOT_SCALE(500.0, Localization.LocalizeString("1:500", 1680));
      ADD_PLOT_SCALE(0.5, Localization.LocalizeString("2:1", 1681));
      ADD_PLOT_SCALE(0.4, Localization.LocalizeString("2.5:1", 1682));
      ADD_PLOT_SCALE(0.25, Localization.LocalizeString("4:1", 1683));
      ADD_PLOT_SCALE(0.2, Localization.LocalizeString("5:1", 1684));
      ADD_PLOT_SCALE(0.125, Localization.LocalizeString("8:1", 1685));
      ADD_PLOT_SCALE(0.1, Localization.LocalizeString("10:1", 1686));
      ADD_PLOT_SCALE(0.01, Localization.LocalizeString("100:1", 1687));
      
      // English scales
      m_architectural_index = m_scales.Count;
      // Inch-foot scales
      ADD_PLOT_SCALE(1536.0, Localization.LocalizeString("1/128\" = 1'-0\"", 1688));
      ADD_PLOT_SCALE(768.0, Localization.LocalizeString("1/64\" = 1'-0\"", 1689));
      ADD_PLOT_SCALE(384.0, Localization.LocalizeString("1/32\" = 1'-0\"", 1690));
      ADD_PLOT_SCALE(192.0, Localization.LocalizeString("1/16\" = 1'-0\"", 1691));
      ADD_PLOT_SCALE(128.0, Localization.LocalizeString("3/32\" = 1'-0\"", 1692));
      ADD_PLOT_SCALE(96.0, Localization.LocalizeString("1/8\" = 1'-0\"", 1693));
      ADD_PLOT_SCALE(64.0, Localization.LocalizeString("3/16\" = 1'-0\"", 1694));
      ADD_PLOT_SCALE(48.0, Localization.LocalizeString("1/4\" = 1'-0\"", 1695));
      ADD_PLOT_SCALE(32.0, Localization.LocalizeString("3/8\" = 1'-0\"", 1696));
      ADD_PLOT_SCALE(24.0, Localization.LocalizeString("1/2\" = 1'-0\"", 1697));
      ADD_PLOT_SCALE(16.0, Localization.LocalizeString("3/4\" = 1'-0\"", 1698));
      ADD_PLOT_SCALE(12.0, Localization.LocalizeString("1\" = 1'-0\"", 1699));
      ADD_PLOT_SCALE(8.0, Localization.LocalizeString("1-1/2\" = 1'-0\"", 2588));
      ADD_PLOT_SCALE(4.0, Localization.LocalizeString("3\" = 1'-0\"", 1700));
      ADD_PLOT_SCALE(2.0, Localization.LocalizeString("6\" = 1'-0\"", 1701));
      ADD_PLOT_SCALE(1.0, Localization.LocalizeString("1'-0\" = 1'-0\"", 1702));
      
      // Descriptions lines up index-for-index with Scales, including the two pseudo-entries.
      m_descriptions = new List<string>(m_scales.Select(kvp => kvp.Value));
    }
    
    private static void ADD_PLOT_SCALE(double scaleValue, string scaleName)
    {
      m_scales.Add(new KeyValuePair<double, string>(scaleValue, scaleName));
    }
  }
}
