/*
 * Loads the image data for a toolbar or macro bitmap id and renders it at a requested size for
 * light or dark display. Each constructor fills LightSvg, DarkSvg, the base64 bitmap strings or a
 * RUI bitmap item, and sets DarkMode to say how the dark variant is produced. FromFile searches
 * the file's icon table, then built-in SVG resources, then the RUI file's bitmap tables.
 * CreateImage and CreateSystemDrawingBitmap then try the sources in a fixed order: dark SVG in
 * dark mode, light SVG, base64 bitmaps, then extraction from the RUI file. Both return null on any
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Rhino.UI.Internal.RuiIo;


namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// Helper class for read only preview image of a ui element.
  /// Got code from old panels editor.
  /// </summary>
  internal sealed class PreviewImage
  {
    /// <summary>
    /// Base64-encoded raster images copied from an icon table entry, used when no SVG renders.
    /// </summary>
    private string[] _bitmaps;
    /// <summary>
    /// Entry found in the RUI file's bitmap tables; its Id drives the last fallback in both
    /// rendering methods.
    /// </summary>
    private RuiBitmapItem _bitmapItem;

    /// <summary>
    /// Experiment to update the controller ui to bitmap tables
    /// </summary>
    /// <param name="macro"></param>
    public PreviewImage(MacroController macro)
    {
      if (null != macro)
      {
        ToolBarFileController fileController = macro.FileController;
        var image = fileController?.Icons.GetItem(macro.BitmapId);
        // The icon table entry is used as is when it carries any SVG or bitmap text; otherwise
        // FromFile repeats the lookup and adds the resource and RUI fallbacks.
        if (!CopyFromVectorIcon(image))
        {
          FromFile(fileController,macro.BitmapId);
        }
      }
    }
    public PreviewImage(ToolBarController tb)
    {
      if (null != tb)
      {
        var image = tb.FileController?.Icons.GetItem(tb.BitmapId);
        if (!CopyFromVectorIcon(image))
        {
          FromFile(tb.FileController, tb.BitmapId);
        }
      }
    }

    /// <summary>
    /// Returns true when the entry has a non-blank light or dark SVG or at least one bitmap string.
    /// Identical SVG strings (including both null) give UseSame, a blank dark SVG gives
    /// AutoConvert, and anything else gives SpecifyDark.
    /// </summary>
    bool CopyFromVectorIcon(VectorImageController image)
    {
      bool rc = false;
      if (image is not null)
      {
        LightSvg = image.LightSvg;
        DarkSvg = image.DarkSvg;
        _bitmaps = image.Bitmaps;
        if (String.Equals(LightSvg, DarkSvg, StringComparison.Ordinal))
          DarkMode = DarkModeOption.UseSame;
        else if (String.IsNullOrWhiteSpace(DarkSvg))
          DarkMode = DarkModeOption.AutoConvert;
        else
          DarkMode = DarkModeOption.SpecifyDark;
        rc = !String.IsNullOrWhiteSpace(LightSvg) || !String.IsNullOrWhiteSpace(DarkSvg);
        if (!rc && _bitmaps is not null && _bitmaps.Length > 0)
          rc = true;
      }
      return rc;
    }

    public PreviewImage(ToolBarFileController file, Guid bitmapId)
    {
      if (null == file)
        return;
      FromFile(file,bitmapId);
    }

    public static Eto.Drawing.Icon CreateIcon(ToolBarFileController file, Guid bitmapId, int imageSize, bool darkMode)
    {
      var preview = new PreviewImage(file, bitmapId);
      return preview.CreateImage(file, imageSize, imageSize, darkMode);
    }

    public bool FromFile(ToolBarFileController file, Guid bitmapId)
    {
      // These defaults hold on every path, so a failed lookup leaves AutoConvert and no RUI item.
      DarkMode = DarkModeOption.AutoConvert;
      _bitmapItem = null;

      if (file is not null)
      {
        var image = file.Icons.GetItem(bitmapId);
        if (image is not null)
        {
          LightSvg = image.LightSvg;
          DarkSvg = image.DarkSvg;
          _bitmaps = image.Bitmaps;
          // Unlike CopyFromVectorIcon, a dark SVG alone is not enough here; without a light SVG
          // the entry counts only if it has bitmap strings, and otherwise the search falls
          // through.
          if (!String.IsNullOrEmpty(LightSvg))
          {
            if (LightSvg.Equals(DarkSvg, StringComparison.Ordinal))
              DarkMode = DarkModeOption.UseSame;
            else if (String.IsNullOrEmpty(DarkSvg))
              DarkMode = DarkModeOption.AutoConvert;
            else
              DarkMode = DarkModeOption.SpecifyDark;

            return true;
          }

          if (_bitmaps is not null && _bitmaps.Length > 0)
          {
            DarkMode = DarkModeOption.AutoConvert;
            return true;
          }
        }
      }

      // The two items of the resource tuple are compared to choose UseSame, SpecifyDark or
      // AutoConvert; the dark SVG text is loaded only when the second item differs and is
      // non-empty, and an empty load falls back to AutoConvert.
      var svgResource = ImageResources.SvgResourceFromId(bitmapId);
      if (!String.IsNullOrEmpty(svgResource?.Item1))
      {
        LightSvg = ImageResources.SvgFromResourceId(bitmapId, false);

        if (!String.IsNullOrEmpty(LightSvg))
        {
          if (svgResource.Item1.Equals(svgResource.Item2, StringComparison.Ordinal))
          {
            DarkMode = DarkModeOption.UseSame;
            DarkSvg = LightSvg;
          }
          else if (!String.IsNullOrEmpty(svgResource.Item2))
          {
            DarkSvg = ImageResources.SvgFromResourceId(bitmapId, true);
            DarkMode = String.IsNullOrEmpty(DarkSvg) ? DarkModeOption.AutoConvert : DarkModeOption.SpecifyDark;
          }
          else
            DarkMode = DarkModeOption.AutoConvert;

          return true;
        }
      }

      // The first table holding the id wins, searched large, then medium, then small; TryGetValue
      // leaves the field null on a miss.
      var ruiFile = file?.File;
      var ruiBitmaps = ruiFile?.Bitmaps;
      ruiBitmaps?.LargeBitmaps.Items.TryGetValue(bitmapId, out _bitmapItem);
      if (_bitmapItem is null)
        ruiBitmaps?.MediumBitmaps.Items.TryGetValue(bitmapId, out _bitmapItem);
      if (_bitmapItem is null)
        ruiBitmaps?.SmallBitmaps.Items.TryGetValue(bitmapId, out _bitmapItem);

      return _bitmapItem is not null;
    }

    /// <summary>
    /// Renders an Eto icon at the given size. In dark mode with UseSame the light SVG is drawn
    /// without dark conversion; with AutoConvert, or when the dark SVG is blank or fails to render,
    /// the light SVG is drawn with the dark flag.
    /// </summary>
    public Eto.Drawing.Icon CreateImage(ToolBarFileController file, int widthInPixels, int heightInPixels, bool darkMode)
    {
      Guid bitmapId;
      try
      {
        if (darkMode && !String.IsNullOrWhiteSpace(DarkSvg))
        {
          var image = ImageResources.CreateEtoIcon(DarkSvg, widthInPixels, heightInPixels, false);
          if (image is not null)
            return image;
        }
        if (!String.IsNullOrWhiteSpace(LightSvg))
        {
          var useDarkMode = darkMode;
          if (darkMode && DarkMode == DarkModeOption.UseSame)
            useDarkMode = false;

          var image = ImageResources.CreateEtoIcon(LightSvg, widthInPixels, heightInPixels, useDarkMode);
          if (image is not null)
            return image;
        }


        if (_bitmaps is not null)
        {
          var list = new List<Eto.Drawing.IconFrame>();
          foreach (var b64 in _bitmaps)
          {
            var raw = Convert.FromBase64String(b64);
            if(raw.Length > 0)
            {
              var bitmap = new Eto.Drawing.Bitmap(raw);
              // Frame scale is bitmap width over requested width; for example, a 64-pixel bitmap
              // for a 32-pixel request gives scale 2.
              float sca = bitmap.Width / (float)widthInPixels;
              list.Add(new Eto.Drawing.IconFrame(sca, bitmap));
            }
          }

          if (list.Count > 0)
          {
            return new Eto.Drawing.Icon(list.ToArray());
          }
        }

        bitmapId = Guid.Empty;
        if (_bitmapItem is not null)
          bitmapId = _bitmapItem.Id;

        if (null != file?.File)
        {
          // A 1x frame and a 2x frame at double size are extracted, and no icon is returned when
          // the 1x extraction yields null.
          using (var iconBitmap1 = file.File.Bitmaps.ExtractBitmapForId(bitmapId, widthInPixels, heightInPixels, darkMode))
          {
            if (null == iconBitmap1)
              return null;

            using (var iconBitmap2 = file.File.Bitmaps.ExtractBitmapForId(bitmapId, widthInPixels * 2, heightInPixels * 2, darkMode))
              return new Eto.Drawing.Icon(new Eto.Drawing.IconFrame(1.0f, iconBitmap1.ToEto()), new Eto.Drawing.IconFrame(2.0f, iconBitmap2.ToEto()));
          }
        }
      }
      catch (Exception) { }
      return null;
    }

    /// <summary>
    /// Redraws into a new bitmap with high-quality interpolation and antialiasing, and returns null
    /// if drawing throws; the source bitmap is not disposed here.
    /// </summary>
    static System.Drawing.Bitmap ResizeBitmap(System.Drawing.Bitmap bitmap, int width, int height)
    {
      try
      {
        var result = new System.Drawing.Bitmap(width, height);
        using (var graph = System.Drawing.Graphics.FromImage(result))
        {
          graph.InterpolationMode = InterpolationMode.High;
          graph.CompositingQuality = CompositingQuality.HighQuality;
          graph.SmoothingMode = SmoothingMode.AntiAlias;
          graph.DrawImage(bitmap, 0, 0, width, height);
        }
        return result;
      }
      catch
      {
      }
      return null;
    }

    /// <summary>
    /// True whenever a bitmap string array was copied, even an empty one.
    /// </summary>
    public bool HaveBitmap => _bitmaps is not null;

    /// <summary>
    /// Follows the same source order as CreateImage but produces one System.Drawing bitmap at the
    /// requested size.
    /// </summary>
    public System.Drawing.Bitmap CreateSystemDrawingBitmap(ToolBarFileController file, int widthInPixels, int heightInPixels, bool darkMode)
    {
      Guid bitmapId;
      try
      {
        if(darkMode && !String.IsNullOrWhiteSpace(DarkSvg))
        {
          var image = ImageResources.CreateSysDrawingBitmap(DarkSvg, widthInPixels, heightInPixels, false);
          if (image is not null)
            return image;
        }
        if (!String.IsNullOrWhiteSpace(LightSvg))
        {
          var useDarkMode = darkMode;
          if (darkMode && DarkMode == DarkModeOption.UseSame)
            useDarkMode = false;

          var image = ImageResources.CreateSysDrawingBitmap(LightSvg, widthInPixels, heightInPixels, useDarkMode);
          if (image is not null)
            return image;
        }

        // accessing _bitmaps means we need a base 64 string decoder
        if (_bitmaps is not null)
        {
          // Walks the strings from last to first and returns on the first non-empty one, resized
          // when its size differs from the request; the earlier strings are then not tried.
          for (int i = _bitmaps.Length - 1; i >= 0; i--)
          {
            var b64 = _bitmaps[i];
            var raw = Convert.FromBase64String(b64);
            if (raw.Length > 0)
            {
              var bitmap = new System.Drawing.Bitmap(new System.IO.MemoryStream(raw));
              if (null != bitmap)
              {
                if (bitmap.Width != widthInPixels || bitmap.Height != heightInPixels)
                {
                  var resultBmp = ResizeBitmap(bitmap, widthInPixels, heightInPixels);
                  bitmap.Dispose();
                  bitmap = null;
                  return resultBmp;
                }
              }

              return bitmap;
            }
          }
        }

        bitmapId = Guid.Empty;
        if (null != _bitmapItem)
          bitmapId = _bitmapItem.Id;

        // Unlike CreateImage, only one bitmap at the requested size is extracted.
        if (null != file?.File)
          return file.File.Bitmaps.ExtractBitmapForId(bitmapId, widthInPixels, heightInPixels, darkMode);

      }
      catch (Exception) { }
      return null;
    }

    public string LightSvg { get; set; }
    public string DarkSvg { get; set; }
    /// <summary>
    /// AutoConvert renders the light SVG with dark conversion, UseSame renders the light SVG
    /// unchanged, and SpecifyDark uses a separate dark SVG.
    /// </summary>
    public enum DarkModeOption
    {
      AutoConvert,
      UseSame,
      SpecifyDark
    }
    public DarkModeOption DarkMode { get; private set; }

    /// <summary>
    /// Copies the SVG text and shares the same bitmap array reference; DarkMode and the RUI bitmap
    /// item keep their current values.
    /// </summary>
    public void CopyImageData(PreviewImage other)
    {
      if (null != other)
      {
        LightSvg = other.LightSvg;
        DarkSvg = other.DarkSvg;
        _bitmaps = other._bitmaps;
      }
    }

    public string[] GetBitmapStrings() => _bitmaps;
  }
}
