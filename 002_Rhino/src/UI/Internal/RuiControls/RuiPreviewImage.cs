#pragma warning disable 1591

using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.FileIO;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels;

namespace Rhino.UI.Internal.RuiControls
{
  internal class RuiPreviewImage
  {
    public enum DarkModeOption
    {
      /// <summary>Convert the light colors to dark so they work well with a dark background</summary>
      AutoConvert,
      /// <summary>Use the same color values for light and dark</summary>
      UseSame,
      /// <summary>Has separate colors for a light UI and dark UI</summary>
      SpeifyDark
    }
    public enum PreviewSource
    {
      /// <summary>Contents are stored in the RUI's JSON file</summary>
      VectorTable,
      /// <summary>From a SVG file in a Rhino WIP</summary>
      RhinoAssembly,
      /// <summary>Bitmaps are stored in an attached LIB file or in Rhino.Render.dll/RhinoGlue.rhp</summary>
      BitmapTable,
      /// <summary>No preview, bitmapId is likely Guid.Empty</summary>
      NotFound
    }

    public RuiPreviewImage.DarkModeOption DarkMode { get; private set; } = DarkModeOption.AutoConvert;
    public PreviewSource Source { get; private set; } = PreviewSource.NotFound;
    public string Name { get; set; }
    public string LightSvg { get; set; }
    public string DarkSvg { get; set; }

    public RuiPreviewImage(MacroController macro)
    {
      if (macro == null)
        return;

      // Icons stored in the file take priority over built-in resources and bitmap tables.
      var icon = macro.FileController?.Icons.GetItem(macro.BitmapId);
      if (icon != null)
      {
        Name = icon.Name;
        LightSvg = icon.LightSvg;
        DarkSvg = icon.DarkSvg;
        Source = PreviewSource.VectorTable;
        // Identical light and dark text, including both null, means one image serves both modes;
        // this check runs before the blank-dark check.
        if (String.Equals(LightSvg, DarkSvg, StringComparison.Ordinal))
          DarkMode = DarkModeOption.UseSame;
        else if (String.IsNullOrWhiteSpace(DarkSvg))
          DarkMode = DarkModeOption.AutoConvert;
        else
          DarkMode = DarkModeOption.SpeifyDark;
      }
      else
      {
        FromFile(macro.FileController, macro.BitmapId);
      }
    }

    /// <summary>Build the control content with a ToolBarFileController - if null then preview might be unavailable or lack dark mode</summary>
    public RuiPreviewImage(ToolBarFileController file, Guid bitmapId)
    {
      if (file == null)
        return;
      FromFile(file, bitmapId);
    }

    RuiBitmapItem _bitmapItem;

    /// <summary>Build the control content with a ToolBarFileController - if null then preview might be unavailable or lack dark mode</summary>
    public bool FromFile(ToolBarFileController file, Guid bitmapId)
    {
      // State is reset first so a reused instance never keeps a previous lookup's source, mode or
      // bitmap.
      Source = PreviewSource.NotFound;
      DarkMode = DarkModeOption.AutoConvert;
      _bitmapItem = null;

      RuiBitmapCollections fileBitmaps = null;
      if (file != null)
      {
        var icon = file.Icons.GetItem(bitmapId);
        if (icon != null)
        {
          Name = icon.Name;
          LightSvg = icon.LightSvg;
          DarkSvg = icon.DarkSvg;
          // An icon entry with no light SVG falls through to the resource and bitmap lookups
          // instead of returning.
          if (!string.IsNullOrEmpty(LightSvg))
          {
            Source = PreviewSource.VectorTable;
            if (LightSvg.Equals(DarkSvg, StringComparison.Ordinal))
              DarkMode = DarkModeOption.UseSame;
            else if (string.IsNullOrEmpty(DarkSvg))
              DarkMode = DarkModeOption.AutoConvert;
            else
              DarkMode = DarkModeOption.SpeifyDark;
            return true;
          }
        }
      }

      if(Source == PreviewSource.NotFound)
      {
        var info = ImageResources.SvgResourceFromId(bitmapId);
        if (!string.IsNullOrEmpty(info?.Item1))
        {
          LightSvg = ImageResources.SvgFromResourceId(bitmapId, false);
          if (!string.IsNullOrEmpty(LightSvg))
          {
            // Equal resource names mean the same SVG serves both modes, so the light text is
            // reused as dark.
            if (info.Item1.Equals(info.Item2, StringComparison.Ordinal))
            {
              DarkMode = DarkModeOption.UseSame;
              DarkSvg = LightSvg;
            }
            else if (!string.IsNullOrEmpty(info.Item2))
            {
              DarkSvg = ImageResources.SvgFromResourceId(bitmapId, true);

              // A named dark resource that yields no text falls back to converting the light
              // image.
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

      fileBitmaps = file?.File?.Bitmaps;
      // Lookup order is large, then medium, then small; the first size holding the id wins.
      fileBitmaps?.LargeBitmaps.Items.TryGetValue(bitmapId, out _bitmapItem);
      if (_bitmapItem == null)
        fileBitmaps?.MeidumBitmaps.Items.TryGetValue(bitmapId, out _bitmapItem);
      if (_bitmapItem == null)
        fileBitmaps?.SmallBitmaps.Items.TryGetValue(bitmapId, out _bitmapItem);
      // An item with an empty id or negative index counts as not found, yet the method still
      // returns true for it.
      Source = _bitmapItem == null || _bitmapItem.Id == Guid.Empty || _bitmapItem.Index < 0 ? PreviewSource.NotFound : PreviewSource.BitmapTable;
      return _bitmapItem != null;
    }
    public Icon CreateImage(ToolBarFileController file, int widthInPixels, int heightInPixels, bool darkMode)
    {
      try
      {
        switch (Source)
        {
          case RuiPreviewImage.PreviewSource.VectorTable:
            // A dark SVG is used only in dark mode and only when present; otherwise the light SVG
            // is converted by the dark flag.
            if (darkMode && !String.IsNullOrEmpty(DarkSvg))
              return ImageResources.CreateEtoIcon(DarkSvg, widthInPixels, heightInPixels, false);// DarkSvg forces darkMode to false, but bool might cause a crash
            return ImageResources.CreateEtoIcon(LightSvg, widthInPixels, heightInPixels, darkMode);
          case RuiPreviewImage.PreviewSource.RhinoAssembly:
            switch (DarkMode)
            {
              case DarkModeOption.UseSame:
                // UseSame always sets DarkSvg to the light text, so this draws the shared image.
                return ImageResources.CreateEtoIcon(DarkSvg, widthInPixels, heightInPixels, false);// DarkSvg forces darkMode to false, but bool might cause a crash
              case DarkModeOption.SpeifyDark:
                if (darkMode && !String.IsNullOrEmpty(DarkSvg))
                  return ImageResources.CreateEtoIcon(DarkSvg, widthInPixels, heightInPixels, false);// DarkSvg forces darkMode to false, but bool might cause a crash
                return ImageResources.CreateEtoIcon(LightSvg, widthInPixels, heightInPixels, darkMode);
              case DarkModeOption.AutoConvert:
                return ImageResources.CreateEtoIcon(LightSvg, widthInPixels, heightInPixels, darkMode);
            }
            // An unknown dark mode falls out of the switch and returns null.
            break;
          case RuiPreviewImage.PreviewSource.BitmapTable:
            // Bitmaps need the file; without it or a found item there is no preview.
            if (_bitmapItem == null || file?.File == null)
              return null;
            // the DarkModeOption is ignored since the bitmaps determine the behavoir
            using (var bmp = file.File.Bitmaps.ExtractBitmapForId(_bitmapItem.Id, widthInPixels, heightInPixels, darkMode))
            {
              if (bmp == null)
                return null;
              // A double-size frame is added so high-DPI displays get a sharp icon at scale 2.
              using (var bmp2x = file.File.Bitmaps.ExtractBitmapForId(_bitmapItem.Id, widthInPixels * 2, heightInPixels * 2, darkMode))
              {
                return new Icon(
                  new IconFrame(1, bmp.ToEto()),
                  new IconFrame(2, bmp2x.ToEto())
                );
              }
            }
          case PreviewSource.NotFound:
            // used when the default initialization is passed in
            return null;
          default:
            throw new ArgumentOutOfRangeException("Source", "Unknown preview image source");
        }
      }
      catch (Exception)
      {
        // This function may throw for invalid images - e.g. empty SVGs or empty strings, disk full, etc
        // Callers have alternative behavior if the icon is passed in null,
      }
      // Null means no preview; callers supply their own fallback.
      return null;
    }
  }
}
