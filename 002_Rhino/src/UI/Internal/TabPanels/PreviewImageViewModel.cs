/*
 * Edit-side state for a toolbar or macro image: a bitmap id, the light and dark SVG text, the dark
 * mode option and cached light and dark preview icons, plus tracking of which of these were
 * modified. GetIcon builds the icons lazily; on first use it loads a PreviewImage for the id,
 * renders both icons at the standard preview size and copies the SVG text and dark mode from it.
 * Clearing _previewImage forces the next GetIcon to reload. Setting DarkMode, switching the stock
 * image id or editing an SVG in the SVG editor marks the image modified and regenerates the
 * affected preview icons.
 */
using Rhino.UI.Internal.TabPanels.SvgEditor;
using System;
using System.Linq;
using System.Security.Principal;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels
{
  internal class PreviewImageViewModel : ViewModelWithModified, IDisposable
  {
    /// <summary>
    /// Guid.Empty means no image, and GetIcon loads nothing until an id is set.
    /// </summary>
    protected Guid _bitmapId = Guid.Empty;

    /// <summary>
    /// Null means the next GetIcon call reloads from FileController and _bitmapId.
    /// </summary>
    protected PreviewImage _previewImage;
    protected bool _enableImportDarkMode;
    protected PreviewImage.DarkModeOption _darkModeOption;

    string _lightSvg, _darkSvg;
    protected string _svgName;
    protected Icon _lightIcon, _darkIcon;

    public PreviewImageViewModel(ToolBarFileController file)
    {
      FileController = file;
    }

    public PreviewImageViewModel(ToolBarController toolbarController)
    {
      if (null != toolbarController)
        FileController = toolbarController?.FileController;
    }

    public virtual void Dispose()
    {
      _lightIcon?.Dispose();
      _darkIcon?.Dispose();
      _lightIcon = _darkIcon = null;
    }

    /// <summary>
    /// The copy gets the id, SVG text, name and options but no preview image or icons, which it
    /// builds on its own first GetIcon; makeNewBitmapid gives it a fresh random id instead.
    /// </summary>
    internal PreviewImageViewModel Clone(bool makeNewBitmapid)
    {
      var rc = new PreviewImageViewModel(FileController) 
      {
        _bitmapId = makeNewBitmapid ?  Guid.NewGuid() : _bitmapId,
        _darkModeOption = _darkModeOption, _darkSvg = _darkSvg, _lightSvg = _lightSvg,
        _enableImportDarkMode = _enableImportDarkMode, _svgName = _svgName
      };

      return rc;
    }


    public ToolBarFileController FileController { get; internal set; }

    public bool IsModified => IsImageModified || ModifiedProperties.Count > 0;

    public virtual bool Enabled => true;

    /// <summary>
    /// Cached icons and the preview image are dropped by reference. With makeIcons, GetIcon loads
    /// from the copied id and overwrites the copied SVG text and dark mode with the loaded values.
    /// The id is cleared only afterwards, so the icons still come from the other instance's id.
    /// </summary>
    public virtual void CopyFrom(PreviewImageViewModel other, bool clearBitmapId, bool makeIcons)
    {
      _enableImportDarkMode = other._enableImportDarkMode;
      _svgName = other._svgName;
      _lightSvg = other._lightSvg;
      _darkSvg = other._darkSvg;
      _darkModeOption = other._darkModeOption;
      _lightIcon = null;
      _darkIcon = null;
      _previewImage = null;
      _bitmapId = other._bitmapId;

      if (makeIcons)
      {
        GetIcon(false);
        GetIcon(true);
      }
      if (clearBitmapId)
        _bitmapId = Guid.Empty;
    }

    /// <summary>
    /// Unlike the other overload, the SVG text is not copied; it is refreshed from the copied id
    /// only when the other instance had a loaded preview.
    /// </summary>
    public virtual void CopyFrom(PreviewImageViewModel other)
    {
      _bitmapId = other._bitmapId;           
      _enableImportDarkMode = other._enableImportDarkMode;
      _svgName = other._svgName;
      _darkModeOption = other._darkModeOption;
      _previewImage = null;
      _lightIcon = null;
      _darkIcon = null;

      if (other._previewImage is not null)
        GetIcon(false);
    }

    /// <summary>
    /// Runs the load once per _previewImage. Both old icons are disposed and rebuilt, and the SVG
    /// text and dark mode are written straight to the fields, so the load does not count as a
    /// modification. The returned icon is null when FileController or the id is missing or nothing
    /// renders.
    /// </summary>
    protected Icon GetIcon(bool darkMode)
    {
      if (_previewImage is null && FileController is not null && _bitmapId != Guid.Empty)
      {
        _previewImage = new PreviewImage(FileController, _bitmapId);

        _lightIcon?.Dispose();
        _lightIcon = _previewImage.CreateImage(FileController, Drawing.PreviewImageSize.Width, Drawing.PreviewImageSize.Height, false);

        _darkIcon?.Dispose();
        _darkIcon = _previewImage.CreateImage(FileController, Drawing.PreviewImageSize.Width, Drawing.PreviewImageSize.Height, true);

        _lightSvg = _previewImage.LightSvg;
        _darkSvg = _previewImage.DarkSvg;
        _darkModeOption = _previewImage.DarkMode;
        UpdateImageProperties();
      }
      return darkMode ? _darkIcon : _lightIcon;
    }

    public Guid BitmapId => _bitmapId;

    /// <summary>
    /// Non-blank SVG text is rendered directly; otherwise the loaded preview image's own fallbacks
    /// are used, which gives null when no preview image is loaded.
    /// </summary>
    protected Icon IconFromSvgString(string svg, bool darkMode)
    {
      if(!String.IsNullOrWhiteSpace(svg))
       return Rhino.UI.ImageResources.CreateEtoIcon(svg, Drawing.PreviewImageSize.Width, Drawing.PreviewImageSize.Height, darkMode);
      return _previewImage?.CreateImage(FileController, Drawing.PreviewImageSize.Width, Drawing.PreviewImageSize.Height, darkMode);
    }

    protected void UpdateImageProperties() => RaisePropertyChanged(nameof(DarkMode));

    public PreviewImage.DarkModeOption DarkMode
    {
      get => _darkModeOption;
      // Keeping this here for setting dark mode on the dark mode editor
      set
      {
        // Nothing below runs when SetPropertyModified reports no change.
        if (!this.SetPropertyModified(value, ref _darkModeOption, nameof(DarkMode)))
          return;
        SetModifiedProperty(nameof(DarkMode));
        IsImageModified = true;
        UpdateImageProperties();
        var dummy = DarkMode == PreviewImage.DarkModeOption.UseSame;

        // With no light SVG, the dark preview comes from the loaded preview image: UseSame renders
        // it in light mode and the other options in dark mode. A null result keeps the current
        // dark icon.
        if (string.IsNullOrWhiteSpace(LightSvg))
        {
          var useDarkMode = !dummy;
          var newDarkIcon = _previewImage?.CreateImage(FileController, Drawing.PreviewImageSize.Width, Drawing.PreviewImageSize.Height, useDarkMode);
          if (newDarkIcon is not null)
            DarkPreviewImage = newDarkIcon;
          return;
        }

        // SpecifyDark falls back to converting the light SVG while the dark SVG is blank.
        switch (_darkModeOption)
        {
          default: return;
          case PreviewImage.DarkModeOption.AutoConvert:
            DarkPreviewImage = IconFromSvgString(LightSvg, true);
            return;
          case PreviewImage.DarkModeOption.UseSame:
            DarkPreviewImage = IconFromSvgString(LightSvg, false);
            return;
          case PreviewImage.DarkModeOption.SpecifyDark:
            if (string.IsNullOrWhiteSpace(DarkSvg))
            {
              DarkPreviewImage = IconFromSvgString(LightSvg, true);
              return;
            }
            DarkPreviewImage = IconFromSvgString(DarkSvg, true);
            return;
        }
      }
    }

    /// <summary>
    /// An empty or unchanged id is ignored. Clearing _previewImage makes GetIcon reload both icons
    /// and the SVG text for the new id before both previews are reported changed.
    /// </summary>
    public void SetStockImage(bool darkImage, Guid imageId)
    {
      if ((!imageId.IsEmpty()) && (imageId != _bitmapId))
      {
        _previewImage = null;
        _bitmapId = imageId;
        GetIcon(darkImage);
        IsImageModified = true;
        SetModifiedProperty(nameof(LightPreviewImage));
        SetModifiedProperty(nameof(DarkPreviewImage));
        RaisePropertyChanged(nameof(LightPreviewImage));
        RaisePropertyChanged(nameof(DarkPreviewImage));
      }
    }

    /// <summary>
    /// Returns false when there is no source to edit, the editor returns false, the result matches
    /// the original text or is empty, or it fails to render.
    /// </summary>
    public virtual bool EditSvg(Eto.Forms.Control parent, bool darkMode = false)
    {
      if (!TryGetSvgData(darkMode, out ISvgData svgData))
        return false;

      var window = parent is Eto.Forms.Window win? win : (parent?.ParentWindow ?? RhinoEtoApp.MainWindow);

      // Except in AutoConvert, the editor is limited to the mode being edited; AutoConvert offers
      // all modes.
      var svgMode = darkMode
        ? DarkMode != PreviewImage.DarkModeOption.AutoConvert ? SvgModes.Dark : SvgModes.All
        : DarkMode != PreviewImage.DarkModeOption.AutoConvert ? SvgModes.Light : SvgModes.All;

      var svgOptions = new SvgViewOptions(
        SvgSwitcher.Regular,
        darkMode,
        false,
        false,
        true,
        true,
        true,
        svgMode,
        SvgPreviewSizes.All,
        SvgSnappingStatus.All);

      if(!SvgSwitcher.OpenSvgEditor(window, svgData, out var resultSvg, svgOptions))
        return false;

      if (svgData is SvgStringData svgStringData && String.Equals(svgStringData.Svg, resultSvg, StringComparison.Ordinal))
          return false;

      if (string.IsNullOrEmpty(resultSvg))
        return false;

      var iconImage = IconFromSvgString(resultSvg, darkMode);
      if (iconImage is null)
        return false;

      // The name comes from the bitmap id, or a new random id when there is none, as "<id>.svg".
      if (string.IsNullOrWhiteSpace(SvgName))
        SvgName = _bitmapId.IsEmpty() ? $"{Guid.NewGuid()}.svg" : $"{_bitmapId}.svg";

      if(darkMode)
      {
        DarkPreviewImage = iconImage;
        DarkSvg = resultSvg;
        if (_previewImage is not null)
          _previewImage.DarkSvg = resultSvg;
      }
      else
      {
        LightPreviewImage = iconImage;
        LightSvg = resultSvg;

        if (_previewImage is not null)
          _previewImage.LightSvg = resultSvg;

        // A light edit also redraws the dark preview as the current dark mode option requires.
        DarkPreviewImage = _darkModeOption switch
        {
          PreviewImage.DarkModeOption.UseSame => IconFromSvgString(resultSvg, false),
          PreviewImage.DarkModeOption.SpecifyDark => IconFromSvgString(DarkSvg, true),
          _ => IconFromSvgString(resultSvg, true),
        };
      }

      return true;
    }

    /// <summary>
    /// The dark SVG is chosen only for SpecifyDark in dark mode, with the light SVG as fallback.
    /// With no SVG text the current icon is wrapped as bitmap data, or empty SVG text is used when
    /// there is no icon.
    /// </summary>
    bool TryGetSvgData(bool darkMode, out ISvgData svgData)
    {
      svgData = null;
      var svgString = (_darkModeOption == PreviewImage.DarkModeOption.SpecifyDark && darkMode) ? DarkSvg : LightSvg;
      if (darkMode && string.IsNullOrEmpty(svgString))
        svgString = LightSvg;
      if (!string.IsNullOrWhiteSpace(svgString))
        svgData = new SvgStringData(svgString);
      else
      {
        var icon = GetIcon(darkMode);
        if (icon is null)
          svgData = new SvgStringData(string.Empty);
        else
        {
          var itemImage = new Bitmap(icon);
          svgData = new SvgImageData(new Bitmap(icon));
          return svgData is not null && itemImage is not null;
        }
      }
      return svgData is not null;
    }

    /// <summary>
    /// Stored as an entry in ModifiedProperties; the setter adds the entry whatever value is
    /// passed.
    /// </summary>
    public bool IsImageModified
    {
      get => ModifiedProperties.Contains(nameof(IsImageModified));
      protected set => SetModifiedProperty(nameof(IsImageModified));
    }

    public string LightSvg 
    {
      get => _lightSvg; 
      set { if (this.SetPropertyModified(value, ref _lightSvg, nameof(LightSvg))) IsImageModified = true; }
    }

    public string DarkSvg
    {
      get => _darkSvg;
      set { if (this.SetPropertyModified(value, ref _darkSvg, nameof(DarkSvg))) IsImageModified = true; }
    }

    public string SvgName
    {
      get => _svgName;
      set { if (this.SetPropertyModified(value, ref _svgName, nameof(SvgName))) IsImageModified = true; }
    }

    /// <summary>
    /// Reading may trigger the lazy load in GetIcon. Assigning a different icon disposes the
    /// previous one, so a replaced icon must not be reused.
    /// </summary>
    public Icon LightPreviewImage
    {
      get => GetIcon(false);
      set
      {
        if (ReferenceEquals(_lightIcon, value))
          return;
        _lightIcon?.Dispose();
        _lightIcon = value;
        RaisePropertyChanged(nameof(LightPreviewImage));
      }
    }

    public Icon DarkPreviewImage
    {
      get => GetIcon(true);
      set
      {
        if (ReferenceEquals(_darkIcon, value))
          return;
        _darkIcon?.Dispose();
        _darkIcon = value;
        RaisePropertyChanged(nameof(DarkPreviewImage));
      }
    }

    /// <summary>
    /// Null until GetIcon has loaded a preview image.
    /// </summary>
    public string[] GetBitmapStrings()
    {
      if (_previewImage is not null)
        return _previewImage.GetBitmapStrings();
      return null;
    }
  }
}
