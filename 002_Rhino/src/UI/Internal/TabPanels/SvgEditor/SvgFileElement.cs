/*
 * Wraps an existing SVG document as one element of the editor's drawing. The constructor keeps the
 * text from the root svg tag onward. ComposeSvgString rewrites that root tag so the document can
 * be nested inside the editor's own svg output. Draw rasterises the composed result into a bitmap
 * sized to the viewport and caches it until the viewport size changes. IsValid and
 * CloneWithAppliedTransform throw, and the element is skipped in the selection buffer.
 */
using Eto.Drawing;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
  class SvgFileElement: SvgElement
  {
    public SvgFileElement(string svg) : base(Colors.Transparent, 0.0f, Colors.Transparent, Colors.Transparent, Colors.Transparent)
    {
      // The search ignores case, and anything before the root tag is discarded.
      int root_index = svg.IndexOf("<svg", StringComparison.InvariantCultureIgnoreCase);
      _svg = svg.Substring(root_index);
    }

    string _svg;
    /// <summary>
    /// Raster of the composed SVG at the last viewport size; null until first drawn or after a size
    /// change.
    /// </summary>
    Bitmap? _bitmap;

    public override bool IsValid => throw new NotSupportedException();

    public override SvgElement CloneWithAppliedTransform()
    {
      throw new NotSupportedException();
    }

    public override string ComposeSvgString(SSE_SvgViewModel8 vm)
    {
      // Remove xml element as it is included in the larger svg
      string svg = _svg;
      // All edits below are limited to the root tag, which ends at the first '>'; that end is
      // found again after each removal.
      int closing_bracket_index = svg.IndexOf('>');
      if (closing_bracket_index > 0)
      {
        int elt, attr_end_qt;

        // Each pass cuts from the matched text through the second quote after it, so a whole
        // name="value" attribute is removed. The loop ends when no match is left inside the root
        // tag.
        while (true)
        {
          elt = svg.IndexOf("xml");
          if (elt < 0 || elt > closing_bracket_index)
            break;
          attr_end_qt = svg.IndexOf('"', elt); // attribute start
          if (attr_end_qt < 0)
            break;
          attr_end_qt = svg.IndexOf('"', attr_end_qt + 1); // attribute end
          if (attr_end_qt < 0)
            break;
          svg = svg.Remove(elt, attr_end_qt - elt + 1); // inclusive of end attr qt
          closing_bracket_index = svg.IndexOf('>');
        }
        // Only the first width attribute in the root tag is removed, because the trailing break
        // makes this loop run once; height below is handled the same way.
        while (true)
        {
          elt = svg.IndexOf("width", StringComparison.OrdinalIgnoreCase);
          if (elt < 0 || elt > closing_bracket_index)
            break;
          attr_end_qt = svg.IndexOf('"', elt); // attribute start
          if (attr_end_qt < 0)
            break;
          attr_end_qt = svg.IndexOf('"', attr_end_qt + 1); // attribute end
          if (attr_end_qt < 0)
            break;
          svg = svg.Remove(elt, attr_end_qt - elt + 1); // inclusive of end attr qt
          closing_bracket_index = svg.IndexOf('>');
          break;
        }
        while (true)
        {
          elt = svg.IndexOf("height", StringComparison.OrdinalIgnoreCase);
          if (elt < 0 || elt > closing_bracket_index)
            break;
          attr_end_qt = svg.IndexOf('"', elt); // attribute start
          if (attr_end_qt < 0)
            break;
          attr_end_qt = svg.IndexOf('"', attr_end_qt + 1); // attribute end
          if (attr_end_qt < 0)
            break;
          svg = svg.Remove(elt, attr_end_qt - elt + 1); // inclusive of end attr qt
          closing_bracket_index = svg.IndexOf('>');
          break;
        }
        // Discard svg wrapper if it's a canvas/document sized image
        elt = svg.IndexOf("viewBox");
        // The loop serves as a block that any failed step leaves with break, keeping the wrapper.
        while (true)
        {
          RectangleF r = RectangleF.Empty;
          if (elt < 0 || elt > closing_bracket_index)
            break;
          attr_end_qt = svg.IndexOf('"', elt); // attribute start
          if (attr_end_qt < 0)
            break;
          int attr_end_qt2 = svg.IndexOf('"', attr_end_qt + 1); // attribute end
          if (attr_end_qt2 < 0)
            break;
          string viewBox = svg.Substring(attr_end_qt + 1, attr_end_qt2 - attr_end_qt - 1);
          // Expects exactly four space-separated numbers. Commas become dots and parsing uses the
          // invariant culture, so "0 0 100,5 50" reads as width 100.5.
          string[] parts = viewBox.Split(' ');
          if (null != parts && parts.Length == 4)
          {
            if (!float.TryParse(parts[0].Replace(',', '.'), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out float x))
              break;
            if (!float.TryParse(parts[1].Replace(',', '.'), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out float y))
              break;
            if (!float.TryParse(parts[2].Replace(',', '.'), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out float w))
              break;
            if (!float.TryParse(parts[3].Replace(',', '.'), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out float h))
              break;
            r = new RectangleF(x, y, w, h);
          }
          // Compared exactly against the editor's world size: viewBox "0 0 100 100" on a 100 by
          // 100 world matches.
          if (r.Width == vm.WorldSize.Width && r.Height == vm.WorldSize.Height)
          {
            // Keeps only the content between the end of the root opening tag and the last '<',
            // dropping the final closing tag.
            closing_bracket_index = svg.IndexOf('>');
            svg = svg.Substring(closing_bracket_index + 1);
            closing_bracket_index = svg.LastIndexOf('<');
            svg = svg.Substring(0, closing_bracket_index);
          }
          break;
        }
      }
      return svg;
    }

    public override void Draw(Graphics g, SSE_SvgViewModel8 vm)
    {
      // Not drawn into the selection buffer, so it cannot be picked.
      if (vm.CreatingSelectionBuffer)
        return;
      Rectangle drawable_rectangle = vm.DrawableViewportRect;
      if (_bitmap is not null)
      {
        // A change in viewport size invalidates the cached bitmap.
        if (_bitmap.Width != drawable_rectangle.Width || _bitmap.Height != drawable_rectangle.Height)
        {
          _bitmap.Dispose();
          _bitmap = null;
        }
      }
      if (null == _bitmap)
      {
        // A temporary view model holding only this element yields a standalone document, which is
        // rasterised at the viewport size.
        SSE_SvgViewModel8 temp = new SSE_SvgViewModel8(null);
        temp.AddElement(this);
        string s = temp.ComposeSvgString();
        _bitmap = ImageResources.CreateEtoBitmap(s, drawable_rectangle.Width, drawable_rectangle.Height, false);
      }
      // The bitmap can still be null after creation, in which case nothing is drawn.
      if (null != _bitmap)
        g.DrawImage(_bitmap, drawable_rectangle.Left, drawable_rectangle.Top);
    }
  }
}
