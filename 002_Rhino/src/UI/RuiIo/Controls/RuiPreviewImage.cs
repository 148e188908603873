using System;

namespace Rhino.UI.RuiIo.Controls
{
  class RuiPreviewImage
  {
    RuiBitmapItem _bitmapItem;

    /// <summary>
    /// Where did the image come from
    /// </summary>
    public enum PreviewSource
    {
      /// <summary>
      /// Vector image from RUI resource table
      /// </summary>
      VectorTable,
      /// <summary>
      /// Vector image from Rhino assembly
      /// </summary>
      RhinoAssembly,
      /// <summary>
      /// Bitmap from RUI resource table
      /// </summary>
      BitmapTable,
      /// <summary>
      /// No image to show
      /// </summary>
      NotFound
    }

    public enum DarkModeOption
    {
      /// <summary>
      /// Use the normal image and point color under DarkMode
      /// </summary>
      AutoConvert,
      /// <summary>
      /// Use a slightly different image for DarkMode
      /// Use the same image for normal image color
      /// </summary>
      UseSame,
      /// <summary>
      /// Only used when an image source is from an SVG resource file
      /// Use a specified image for Dark Mode
      /// </summary>
      SpeifyDark
    }

    public RuiPreviewImage(RuiMacro macro)
    {
      if (macro == null)
        return;

      // have to be a little loose when reading the macro file since it could be anywhere
      FromFile(macro.Macros.File, macro.BitmapId);
    }

    public RuiPreviewImage.PreviewSource Source { get; private set; } = RuiPreviewImage.PreviewSource.NotFound;

    public bool FromFile(RuiFile file, Guid bitmapId)
    {
      // Resets state so a repeated call does not keep results from an earlier bitmap id.
      Source = PreviewSource.NotFound;
      DarkMode = DarkModeOption.AutoConvert;
      _bitmapItem = null;

      if (file != null)
      {
        file.Icons.Collection.TryGetValue(bitmapId, out RuiVectorImage image);
        if (image != null)
        {
          Name = image.Name;
          LightSvg = image.LightSvg;
          DarkSvg = image.DarkSvg;
          if (!string.IsNullOrEmpty(LightSvg))
          {
            Source = PreviewSource.VectorTable;
            // Identical light and dark SVG means UseSame; no dark SVG means the light one is auto
            // converted.
            if (LightSvg.Equals(DarkSvg))
              DarkMode = DarkModeOption.UseSame;
            else if (string.IsNullOrEmpty(DarkSvg))
              DarkMode = DarkModeOption.AutoConvert;
            else
              DarkMode = DarkModeOption.SpeifyDark;
            return true;
          }
        }
      }

      // Falls back to the application's SVG resources when the file has no vector icon with usable
      // light SVG.
      if (Source == PreviewSource.NotFound)
      {
        var srcimage = ImageResources.SvgResourceFromId(bitmapId);
        if (!string.IsNullOrEmpty(srcimage?.Item1))
        {
          LightSvg = ImageResources.SvgFromResourceId(bitmapId, false);
          if (!string.IsNullOrEmpty(LightSvg))
          {
            // Item1 and Item2 name the light and dark resources; when equal the light SVG is
            // reused as dark.
            if (srcimage.Item1.Equals(srcimage.Item2))
            {
              DarkMode = DarkModeOption.UseSame;
              DarkSvg = LightSvg;
            }
            else if (!string.IsNullOrEmpty(srcimage.Item2))
            {
              DarkSvg = ImageResources.SvgFromResourceId(bitmapId, true);
              DarkMode = string.IsNullOrEmpty(DarkSvg) ? DarkModeOption.AutoConvert : DarkModeOption.SpeifyDark;
            }
            else
            {
              DarkMode = DarkModeOption.AutoConvert;
            }
            Source = PreviewSource.RhinoAssembly;
            return true;
          }
        }
      }

      // is the macro's image located in the file's bitmap collections
      file?.Bitmaps.LargeBitmaps.Items.TryGetValue(bitmapId, out _bitmapItem);
      if (_bitmapItem == null)
        file?.Bitmaps.MeidumBitmaps.Items.TryGetValue(bitmapId, out _bitmapItem);
      if (_bitmapItem == null)
        file?.Bitmaps.SmallBitmaps.Items.TryGetValue(bitmapId, out _bitmapItem);

      // Returns true whenever an item is found, even if an empty id or negative index leaves
      // Source as NotFound.
      Source = _bitmapItem != null && _bitmapItem.Id != Guid.Empty && _bitmapItem.Index >= 0 ? PreviewSource.BitmapTable : RuiPreviewImage.PreviewSource.NotFound;
      return _bitmapItem != null;
    }

    /// <summary>
    /// Create an image of the given size
    /// </summary>
    /// <param name="widthInPixels"></param>
    /// <param name="heightInPixels"></param>
    /// <returns></returns>
    public Eto.Drawing.Icon CreateImage(RuiFile file, int widthInPixels, int heightInPixels, bool darkMode)
    {
      try
      {
        switch (Source)
        {
          case PreviewSource.VectorTable:
            if (darkMode && !string.IsNullOrEmpty(DarkSvg))
              return ImageResources.CreateEtoIcon(DarkSvg, widthInPixels, heightInPixels, false);
            // The last argument asks for conversion of the light image when no separate dark one
            // exists.
            return ImageResources.CreateEtoIcon(LightSvg, widthInPixels, heightInPixels, darkMode);
          case PreviewSource.RhinoAssembly:
            switch (DarkMode)
            {
              case DarkModeOption.AutoConvert:
                return ImageResources.CreateEtoIcon(LightSvg, widthInPixels, heightInPixels, darkMode);
              case DarkModeOption.UseSame:
                return ImageResources.CreateEtoIcon(DarkSvg, widthInPixels, heightInPixels, false);
              case DarkModeOption.SpeifyDark:
                if (darkMode && !string.IsNullOrEmpty(DarkSvg))
                  return ImageResources.CreateEtoIcon(DarkSvg, widthInPixels, heightInPixels, false);
                return ImageResources.CreateEtoIcon(LightSvg, widthInPixels, heightInPixels, darkMode);
            }
            break;
          case PreviewSource.BitmapTable:
            if (_bitmapItem == null || file == null)
              break;
            // Builds an icon with a 1x frame and a 2x frame drawn at double size for high-DPI
            // screens.
            using (var bitmap = file.Bitmaps.ExtractBitmapForId(_bitmapItem.Id, widthInPixels, heightInPixels, darkMode))
            {
              if (bitmap == null)
                return null;
              using (var bitmap2x = file.Bitmaps.ExtractBitmapForId(_bitmapItem.Id, widthInPixels * 2, heightInPixels * 2, darkMode))
              {
                return new Eto.Drawing.Icon(new Eto.Drawing.IconFrame(1, bitmap.ToEto()), new Eto.Drawing.IconFrame(2, bitmap2x.ToEto()));
              }
            }
          case PreviewSource.NotFound:
            return null;
          default:
            throw new ArgumentOutOfRangeException(nameof(Source), "Unknown preview image source");

        }
      }
      catch (Exception ex)
      {
        // Rendering errors are logged and give a null image, not an exception.
        System.Diagnostics.Debug.WriteLine("Problem rendering image", ex);
      }
      return null;
    }

    public string Name { get; set; }
    public string LightSvg { get; set; }
    public string DarkSvg { get; set; }
    public DarkModeOption DarkMode { get; private set; }
  }
}
