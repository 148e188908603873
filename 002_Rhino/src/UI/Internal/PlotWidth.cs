/*
 * Wraps a native plot-width value. Each instance holds a type, a numeric width and display text,
 * and native calls fill in all three: they write the type and width back through ref parameters
 * and the text into a StringHolder. Constructors and FromString rely on native construction or
 * parsing, while From copies another instance. Static members expose per-type labels, cached after
 * the first successful native lookup. They also build lists of widths, from native defaults or
 * from a file, by zipping three parallel native arrays into instances.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using Rhino.Runtime.InteropWrappers;

namespace Rhino.UI.Internal
{
#pragma warning disable 0169
  class PlotWidth
  {
    private static string g_by_layer_string;
    private static string g_by_parent_string;
    private static string g_varies_string;
    private static string g_default_string;
    private static string g_no_print_string;
    private static string g_hairline_string;

    public PlotWidth()
    {
      Construct(UnsafeNativeMethods.PlotWidtConstruction.Default);
    }

    public PlotWidth(double width)
    {
      Construct(UnsafeNativeMethods.PlotWidtConstruction.Width, width);
    }

    public PlotWidth(double width, RhinoPlotWidthType type)
    {
      Construct(UnsafeNativeMethods.PlotWidtConstruction.Default, width, type);
    }

    /// <summary>
    /// Every constructor comes through here. Type and width are passed by ref, so whatever the
    /// native call writes back, not the argument, becomes Type and Width. Text is read from the
    /// StringHolder before it is disposed. Calls that omit the two values pass width 0 and ByLayer.
    /// </summary>
    void Construct(UnsafeNativeMethods.PlotWidtConstruction arg, double width = 0, RhinoPlotWidthType type = RhinoPlotWidthType.ByLayer)
    {
      using (var sh = new StringHolder())
      {
        var unmanagedString = sh.NonConstPointer();

        UnsafeNativeMethods.CRhinoPlotWidth_Construct(arg, ref type, ref width, unmanagedString);
        Type = type;
        Width = width;
        Text = sh.ToString();
      }
    }

    public string Text { get; private set; }

    public double Width { get; private set; }

    public RhinoPlotWidthType Type { get; private set; }

    /// <summary>
    /// Copies all three properties with no native call, so source must not be null.
    /// </summary>
    public void From(PlotWidth source)
    {
      Text = source.Text;
      Type = source.Type;
      Width = source.Width;
    }

    /// <summary>
    /// The current Type and Width are passed in by ref as the starting values for the native parse.
    /// On failure nothing is assigned, so the instance keeps its old state and false is returned.
    /// </summary>
    public bool FromString(string valueString)
    {
      var type = Type;
      var width = Width;

      using (var sh = new StringHolder())
      {
        var unmanagedString = sh.NonConstPointer();

        if (!UnsafeNativeMethods.CRhinoPlotWidth_FromString(valueString, ref type, ref width, unmanagedString))
          return false;

        Type = type;
        Width = width;
        Text = sh.ToString();
      }

      return true;
    }

    public static RhinoPlotWidthType TypeFromWidth(double width)
    {
      return UnsafeNativeMethods.CRhinoPlotWidth_TypeFromWidth(width);
    }

    public static RhinoGetPlotWidthArgs AllButBy
    {
      get { return UnsafeNativeMethods.CRhinoPlotWidth_AllButBy(); }
    }

    public static string ByLayerString
    {
      get { return GetStaticString(RhinoPlotWidthType.ByLayer, ref g_by_layer_string); }
    }

    public static string ByParentString
    {
      get { return GetStaticString(RhinoPlotWidthType.ByParent, ref g_by_parent_string); }
    }

    public static string VariesString
    {
      get { return GetStaticString(RhinoPlotWidthType.Varies, ref g_varies_string); }
    }

    public static string DefaultString
    {
      get { return GetStaticString(RhinoPlotWidthType.Default, ref g_default_string); }
    }

    public static string NoPrintString
    {
      get { return GetStaticString(RhinoPlotWidthType.NoPrint, ref g_no_print_string); }
    }

    public static string HairlineString
    {
      get { return GetStaticString(RhinoPlotWidthType.Hairline, ref g_hairline_string); }
    }

    /// <summary>
    /// Lazy cache for one label: the first access asks the native side and stores the text in the
    /// field passed by ref. If the native call fails, the field stays null and null is returned, so
    /// the next access tries again.
    /// </summary>
    static string GetStaticString(RhinoPlotWidthType type, ref string member)
    {
      if (member != null)
        return member;

      using (var sh = new StringHolder())
      {
        var unmanagedString = sh.NonConstPointer();

        if (UnsafeNativeMethods.CRhinoPlotWidth_GetTypeString(type, unmanagedString))
          member = sh.ToString();

        return member;
      }
    }

    /// <summary>
    /// Fills three parallel native arrays (type codes, widths, labels) and turns entry i of each
    /// into one PlotWidth. A count below 1 is returned as is, with an empty list. Each entry is
    /// made through the parameterless constructor, so it costs one native construction before its
    /// properties are overwritten.
    /// </summary>
    public static int GetPlotWidths(RhinoGetPlotWidthArgs args, bool quietly, out List<PlotWidth> widths)
    {
      widths = new List<PlotWidth>();

      using (var types = new SimpleArrayInt())
      using (var texts = new ClassArrayString())
      using (var rw = new SimpleArrayDouble())
      {
        var unmanagedTypes = types.NonConstPointer();
        var unmanagedRw = rw.NonConstPointer();
        var unmanagedTexts = texts.NonConstPointer();

        var count = UnsafeNativeMethods.CRhinoPlotWidth_GetDefaultWidthsEx(args, quietly, unmanagedTypes,
          unmanagedRw, unmanagedTexts);

        if (count < 1)
          return count;

        var n_types = types.ToArray();
        var n_rw = rw.ToArray();
        var n_texts = texts.ToArray();

        // All three arrays are indexed up to count, which assumes the native call filled each one
        // with at least count entries.
        for (var i = 0; i < count; i++)
        {
          widths.Add(new PlotWidth
          {
            Type = (RhinoPlotWidthType) n_types[i],
            Width = n_rw[i],
            Text = n_texts[i]
          });
        }

        return widths.Count;
      }
    }

    /// <summary>
    /// Uses the same array-to-instance conversion as GetPlotWidths, but the loop length comes from
    /// the type array and the result only reports success or failure. On failure the list is empty.
    /// </summary>
    public static bool ReadPlotWidthFile(string fileName, bool quietly, out List<PlotWidth> widths)
    {
      widths = new List<PlotWidth>();

      using (var types = new SimpleArrayInt())
      using (var texts = new ClassArrayString())
      using (var rw = new SimpleArrayDouble())
      {
        var unmanagedTypes = types.NonConstPointer();
        var unmanagedRw = rw.NonConstPointer();
        var unmanagedTexts = texts.NonConstPointer();

        if (!UnsafeNativeMethods.CRhinoPlotWidth_ReadPlotWidthFile(fileName, quietly, unmanagedTypes,
          unmanagedRw, unmanagedTexts))
          return false;

        var n_types = types.ToArray();
        var n_rw = rw.ToArray();
        var n_texts = texts.ToArray();

        // n_rw and n_texts are indexed by the type array's length, so all three arrays must be the
        // same length.
        for (var i = 0; i < n_types.Length; i++)
        {
          widths.Add(new PlotWidth
          {
            Type = (RhinoPlotWidthType) n_types[i],
            Width = n_rw[i],
            Text = n_texts[i]
          });
        }

        return true;
      }
    }
  }
#pragma warning restore 0169
}
#pragma warning restore 1591
