/*
 * Wraps a whole SVG source text as one element and draws it as a cached bitmap. Built from raw
 * text, the element rewrites the opening svg tag: it removes the width and height attributes and
 * adds a viewBox when none exists, sizes itself as a square canvas and keeps the text in a new
 * SvgDocument. On the first Render for a light or dark mode, rasterization starts in the
 * background and nothing is drawn. When the bitmap arrives it is cached for that mode and the
 * Drawable found on the Graphics is invalidated, so a later paint draws it. The element has no
 * grips and ignores translate and scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Eto.Drawing;
using Eto.Forms;
using Newtonsoft.Json;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using Rhino.UI.Internal.TabPanels.SvgEditor.Shapes;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  /// <summary>
  /// Holds a complete .svg document as a single element and
  /// draws it as a cached image.
  /// </summary>
  internal class EmbeddedSvgElement : InteractiveSvgElement, IEquatable<EmbeddedSvgElement>
  {
    /// <summary>
    /// Matches attribute text inside the svg tag: word characters, dots, spaces, '=', '-', ':',
    /// '/', commas and double quotes, so matching stops at '&gt;'.
    /// </summary>
    private const string StuffPattern = "[\\w\\d. \\=\\-\\:\\/,\"]*";
    public string Svg { get; }

    public Double Width { get; }

    public Double Height { get; }

    /// <summary>
    /// One bitmap per color mode, filled by the callback in Render.
    /// </summary>
    private Dictionary<SvgStyles.CurrentMode, Bitmap> Cache { get; set; } = new Dictionary<SvgStyles.CurrentMode, Bitmap>();

    /// <summary>
    /// Width and height are both canvasSize, so the element is square.
    /// </summary>
    internal EmbeddedSvgElement(string svgData, Double canvasSize) : base(null, new List<InteractiveSvgGrip>())
    {
      Grips = GenerateGrips();
      Svg = GetResponsiveSvg(svgData, canvasSize);
      Width = canvasSize;
      Height = canvasSize;
      Element = new SvgDocument( canvasSize, canvasSize, "1.1"){ SourceSvg = Svg };
    }

    private static string ItemPattern(string name)
    {
      // Matches name="value" where the value holds only word characters, digits and dots. A value
      // such as "100%" does not match.
      return "(" + name + "=\"[\\w.\\d]+\")";
    }

    private static string SvgPattern(string name)
    {
      return "<svg" + StuffPattern + ItemPattern(name) + StuffPattern + ">";
    }

    /// <summary>
    /// Wraps an existing document, copying its source text, size and UniqueId without rewriting the
    /// text.
    /// </summary>
    public EmbeddedSvgElement(SvgDocument element) : base(element)
    {
      Svg = element.SourceSvg;
      Width = element.Width;
      Height = element.Height;
      UniqueId = element.UniqueId;
    }

    /// <summary>
    /// Drops everything before the first "&lt;svg", such as an XML declaration, and reads the root
    /// sizes. It replaces a viewBox width or height of zero or less with defaultCanvasSize, then
    /// strips width and height. Null or empty input gives an empty string.
    /// </summary>
    internal static string GetResponsiveSvg(string svgData, double defaultCanvasSize)
    {
      if (string.IsNullOrEmpty(svgData))
        return string.Empty;

      const string tag = "<svg";
      string declaration = svgData.Substring(svgData.IndexOf(tag));
      // Scrub the sizes = we don't want width="100%" and using CSS style in SVG occupy the entire visible space.
      SvgSerializer.GetDocumentSizes(declaration, out SBounds newViewBox, out NumericValue width, out NumericValue height);
      if ((double)newViewBox.Width <= 0)
        newViewBox.Width = (NumericValue)defaultCanvasSize;
      if ((double)newViewBox.Height <= 0)
        newViewBox.Height = (NumericValue)defaultCanvasSize;
      return RemoveWidthAndHeight(declaration, newViewBox);
    }

    /// <summary>
    /// In the callers' input the text already starts with "&lt;svg", so the offset of "&gt;" gives
    /// the opening tag without its closing '&gt;'. Any exception yields false and an empty string.
    /// </summary>
    private static Boolean TryGetFirstSvgDeclarationLine(string svgData, out string docElemnt)
    {
      try
      {
        const string tag = "<svg";
        var docDeclaration = svgData.Substring(svgData.IndexOf(tag));
        docDeclaration = svgData.Substring(0, docDeclaration.IndexOf(">"));
        docElemnt = docDeclaration;
        return true;
      }
      catch
      {
        docElemnt = string.Empty;
        return false;
      }
    }

    private static string RemoveWidthAndHeight(string svgData, SBounds newViewBox)
    {
      try
      {
        if (!TryGetFirstSvgDeclarationLine(svgData, out string docElemnt))
          return svgData;

        var newDocElement = docElemnt;
        // The leading space keeps attributes that end in "width" or "height", such as
        // stroke-width, from matching.
        string[] properties = { " width", " height" };
        foreach (var property in properties)
        {
          var pattern = ItemPattern(property);
          newDocElement = Regex.Replace(newDocElement, pattern, string.Empty);
        }
        // String.Replace swaps every occurrence of the original tag text.
        svgData = svgData.Replace(docElemnt, newDocElement);
        // When the root tag had no viewBox, one built from newViewBox is inserted after each "<svg
        // " in the text.
        if (!newDocElement.Contains("viewBox"))
          svgData = svgData.Replace("<svg ", $"<svg viewBox=\"{newViewBox.X} {newViewBox.Y} {newViewBox.Width} {newViewBox.Height}\" ");
        return svgData;
      }
      catch
      {
        // ignore.
      }

      return svgData;
    }


    /// <summary>
    /// The box starts at the origin with the stored size; transforms are not applied.
    /// </summary>
    internal override RectangleF GetBoundingBox()
    {
      var height = (Single)Height;
      var width = (Single)Width;
      return new RectangleF(0, 0, width, height);
    }

    /// <summary>
    /// The mode comes from a Graphics property named CurrentMode and falls back to LightMode when
    /// it is missing or cannot be parsed. The pen, brush and scale arguments are not used.
    /// </summary>
    internal override void Render(Graphics g, Pen pen, Brush brush, Single scale = 1)
    {
      g.SaveTransform();
      try
      {
        var currentMode = SvgStyles.CurrentMode.LightMode;
        if (ControlUtils.TryGetProperty(g, nameof(SvgStyles.CurrentMode), out string currentModeData) && Enum.TryParse(currentModeData, out SvgStyles.CurrentMode currentModeResult))
          currentMode = currentModeResult;

        // On a cache miss, rendering is started and the method returns without drawing. The
        // callback ignores a null bitmap or a mode that is already cached, and invalidates the
        // drawable so a later paint finds the cached bitmap.
        if (!Cache.TryGetValue(currentMode, out Bitmap storedImage))
        {
          GraphicsUtils.RenderImageOnDrawableAsync(this, currentMode == SvgStyles.CurrentMode.DarkMode, (bitmap) =>
          {
            if (bitmap is null)
              return;

            if (Cache.ContainsKey(currentMode))
              return;

            Cache.Add(currentMode, bitmap);

            if (!ControlUtils.TryGetProperty(g, nameof(Drawable), out Drawable drawable))
              return;

            drawable.Invalidate(true);
          });

          return;
        }

        // Can occur if not assigned during property changed.
        storedImage ??= Cache.Values.FirstOrDefault();

        if (storedImage is null)
          return;

        // Scaling by the inverse of the current x and y scale draws the bitmap in unscaled units
        // while keeping the translation. The side is the smaller clip dimension minus twice the
        // offset. For example, a 500×400 clip with offset (20, 10) gives min(460, 380) = 380.
        var transform = g.CurrentTransform;
        g.ScaleTransform(1/transform.Xx, 1/transform.Yy);

        var x = transform.X0;
        var y = transform.Y0;

        var minDim = (int)Math.Min(g.ClipBounds.Width - x * 2, g.ClipBounds.Height - y*2);
        var sourceRect = new RectangleF(0, 0, storedImage.Width, storedImage.Height);
        var destinationRect = new  RectangleF(0, 0, minDim, minDim);

        g.DrawImage(storedImage, sourceRect, destinationRect);
      }
      finally
      {
        // Pairs with SaveTransform on every path, including the early returns.
        g.RestoreTransform();
      }
    }


    /// <summary>
    /// A dashed rectangle over the full element bounds is drawn only when selected; pen, brush and
    /// multiSelect are not used.
    /// </summary>
    internal override void RenderOverlays(Graphics g, Pen pen, Brush brush, Boolean multiSelect)
    {
      if (!Selected)
        return;

      g.DrawRectangle(SvgStyles.Instance.SvgEditDash, new RectangleF(0,0,(float)Width, (float)Height));
    }

    internal override void Translate(PointF from, PointF to)
    {
      // Give that you cannot change the pixel size of the 
      // raster image, there is nothing more to do here.
    }

    internal override void Scale(PointF origin, Size oldSize, Size newSize)
    {
      // Give that you cannot change the pixel size of the 
      // raster image, there is nothing more to do here.
    }

    internal override List<InteractiveSvgGrip> GenerateGrips()
    {
      return new List<InteractiveSvgGrip>();
    }

    public override Boolean Equals(object obj) => Equals(obj as EmbeddedSvgElement);

    /// <summary>
    /// Two elements are equal when UniqueId and the SVG text both match, with the text compared
    /// using InvariantCulture.
    /// </summary>
    public Boolean Equals(EmbeddedSvgElement other)
    {
      if (other is null)
        return false;

      if (UniqueId != other.UniqueId)
        return false;

      if (!String.Equals(Svg, other.Svg, StringComparison.InvariantCulture))
        return false;

      return true;
    }

    public override int GetHashCode() => base.GetHashCode();

    public override string ToString() => "EmebddedSvgDocument";
  }
}
