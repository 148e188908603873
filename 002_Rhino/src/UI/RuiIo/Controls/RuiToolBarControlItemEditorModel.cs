/*
 * Holds the editable state of one toolbar button for an editor view and writes it back to a
 * toolbar item. The constructor copies the item's text, link, display style and macro scripts.
 * From the left (else right) macro it also copies the light and dark SVG text, the dark-mode
 * option and two 48-pixel preview icons. Setters raise change notifications and set Modified when
 * a value really changes, and the nested MacroPanelModel objects do the same through their parent.
 * Apply copies text, style, scripts, tooltips and SVG data onto an item, while the DarkMode setter
 * and ImportSvgFile rebuild the preview icons as the image data changes.
 */
using Eto.Drawing;
using System;

namespace Rhino.UI.RuiIo.Controls
{ 
  class RuiToolBarControlItemEditorModel : ViewModel
  {
    /// <summary>
    /// Set to true by any tracked change, here or in a MacroPanelModel; no code in this class sets
    /// it back to false.
    /// </summary>
    bool _modified = false;
    /// <summary>
    /// Built only when the item has a left or right macro, otherwise null. In that case
    /// PreviewSource reports NotFound, and preview rebuilds that depend on it yield null or are
    /// skipped.
    /// </summary>
    RuiPreviewImage _previewImage;
    /// <summary>
    /// Guid.Empty when the item has no toolbar; FloatToTopEnabled compares the link against this so
    /// a link to the item's own toolbar does not enable floating.
    /// </summary>
    public Guid ToolBarId { get; private set; } = Guid.Empty;
    string _text;
    bool _floatToTop = false;
    System.Guid _linkedToolBarId = System.Guid.Empty;
    ItemDisplayStyle _displayStyle;
    /// <summary>
    /// Holds either DisplayStyleParentKey ("100") for an inherited style or the ItemDisplayStyle
    /// value written as a decimal string.
    /// </summary>
    string _displayStyleKey = DisplayStyleParentKey;
    bool _enableImportDarkMode;
    bool _displayModeFromParent = true;
    RuiPreviewImage.DarkModeOption _darkModeOption;
    string _svg;
    string _svgDark;
    string _svgName;

    /// <summary>
    /// Initializes a new instance of the <see cref="RuiToolBarControlItemEditorModel"/> class.
    /// </summary>
    /// <param name="item">An item.</param>
    public RuiToolBarControlItemEditorModel(RuiToolBarControlItem item)
    {
      if (null == item) { throw new ArgumentNullException(nameof(item)); }

      // Without a toolbar item every field keeps its default and only the two macro panel models
      // below are filled.
      RuiToolBarItem toolBarItem = item.ToolBarItem;

      if (null != toolBarItem)
      {
        ToolBarId = (toolBarItem.ToolBar?.Id ?? System.Guid.Empty);
        _text = toolBarItem.Text?.Text;
        _floatToTop = toolBarItem.ItemLinkStyle == ToolbarItemLinkStyle.FloatToTop;
        _linkedToolBarId = toolBarItem.LinkedToolBarId;
        _displayStyle = toolBarItem.DisplayStyle;
        _displayModeFromParent = toolBarItem.DisplayModeFromParent;
        // Example: a non-inherited style whose numeric value is 2 gives key "2"; an inherited
        // style gives "100" whatever _displayStyle holds.
        _displayStyleKey = _displayModeFromParent ? DisplayStyleParentKey : $"{(int)_displayStyle}";

        // The right macro supplies the image only when there is no left macro; Apply looks up the
        // icon the same way.
        RuiMacro macro = item.LeftMacro ?? item.RightMacro;

        if (null != macro)
        {
          // File can be assigned only in the constructor, so it stays null for an item without
          // macros.
          File = macro.Macros?.File;
          _previewImage = new RuiPreviewImage(macro);
          _svg = _previewImage.LightSvg;
          _svgDark = _previewImage.DarkSvg;
          _darkModeOption = _previewImage.DarkMode;
          // Both previews are rendered by the preview image from the file at ImageSize square; the
          // last argument selects the dark variant.
          _lightIcon = _previewImage.CreateImage(File, ImageSize, ImageSize, false);
          _darkIcon = _previewImage.CreateImage(File, ImageSize, ImageSize, true);
        }
      }
      // Built even for a null macro; that panel then starts with an empty script and tooltip, and
      // Apply skips that side.
      LeftMacro = new MacroPanelModel(this, item.LeftMacro);
      Rightacro = new MacroPanelModel(this, item.RightMacro);
    }

    /// <summary>
    /// Applies the current setting in the editor to an item.
    /// </summary>
    /// <param name="item">An item.</param>
    public void Apply(RuiToolBarItem item)
    {
      if (null == item) { throw new ArgumentNullException(nameof(item)); }

      // item.Text is dereferenced without a check, so the item must carry a text object.
      item.Text.Text = Text;
      item.DisplayStyle = DisplayStyle;
      item.DisplayModeFromParent = DisplayModeFromParent;

      // Each side's script and tooltip go to that side's macro; a side without a macro has none to
      // take them. The tooltip is written only when it differs from the one the macro shows.
      void ApplyMacro(MacroPanelModel model, RuiMacro macro)
      {
        if (null == macro) { return; }
        macro.Script = model.Script;
        // The "?? \"\"" makes a missing tooltip equal to an empty one, so leaving an empty tooltip
        // untouched creates no RuiText.
        if (model.ToolTip != (macro.ToolTipString ?? "")) { (macro.ToolTip ??= new RuiText()).Text = model.ToolTip; }
      }
      ApplyMacro(LeftMacro, item.LeftMacro);
      ApplyMacro(Rightacro, item.RightMacro);

      // The icons go back where the constructor read them: the file's vector image for the bitmap
      // id of the left (else right) macro.
      RuiMacro iconMacro = item.LeftMacro ?? item.RightMacro;
      // "== true" turns the null from a missing File into false, so nothing is written when there
      // is no file or the bitmap id has no vector image.
      if (null != iconMacro && File?.Icons.Collection.TryGetValue(iconMacro.BitmapId, out RuiVectorImage image) == true)
      {
        image.LightSvg = Svg;
        // UseSame stores the light SVG as the dark one, AutoConvert stores null, and SpeifyDark or
        // any other value stores SvgDark.
        image.DarkSvg = DarkMode switch { RuiPreviewImage.DarkModeOption.UseSame => Svg, RuiPreviewImage.DarkModeOption.AutoConvert => null, _ => SvgDark };
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether or not the item is modified.
    /// </summary>
    public bool Modified
    {
      get => _modified;
      // Uses plain SetProperty so that assigning false is kept; SetPropertyAndModifiedFlag would
      // force the flag back to true.
      set => SetProperty(value, ref _modified);
    }

    /// <summary>
    /// Edge length in pixels of every preview icon this model builds.
    /// </summary>
    public int ImageSize => 48;
    public RuiFile File { get; }

    /// <summary>
    /// The DarkMode setter checks for BitmapTable to decide whether a dark preview can be
    /// re-rendered from the file when there is no SVG text.
    /// </summary>
    public RuiPreviewImage.PreviewSource PreviewSource  => _previewImage?.Source ?? RuiPreviewImage.PreviewSource.NotFound;

    /// <summary>
    /// Renders SVG text to an icon. Blank text falls back to the preview image read from the file,
    /// and the result is null when there is none.
    /// </summary>
    Icon IconFromSvgString(string svg, bool darkMode)
    {
      if (!string.IsNullOrWhiteSpace(svg))
      {
        return ImageResources.CreateEtoIcon(svg, ImageSize, ImageSize, darkMode);
      }
      return _previewImage?.CreateImage(File, ImageSize, ImageSize, darkMode);

    }

    /// <summary>
    /// Gets or sets the text.
    /// </summary>
    public string Text
    {
      get => _text ?? "";
      set => SetPropertyAndModifiedFlag(value, ref _text);
    }


    /// <summary>
    /// Any real change also sets Modified. The returned bool tells whether the value changed, which
    /// LinkedToolBarId uses to raise its dependent notifications, and CallerMemberName supplies the
    /// calling property's name.
    /// </summary>
    bool SetPropertyAndModifiedFlag<T>(T value, ref T member, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
    {
      if (SetProperty(value, ref member, propertyName))
      {
        Modified = true;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Gets or sets a value indicating whether or not the displayed item is floated to the top.
    /// </summary>
    public bool FloatToTop
    {
      get => _floatToTop;
      set => SetPropertyAndModifiedFlag(value, ref _floatToTop);
    }

    /// <summary>
    /// Example: a link to another toolbar enables floating; Guid.Empty or this item's own ToolBarId
    /// disables it.
    /// </summary>
    public bool FloatToTopEnabled => LinkedToolBarId != System.Guid.Empty && LinkedToolBarId != ToolBarId;

    /// <summary>
    /// Gets or sets the Id of a linked toolbar.
    /// </summary>
    public System.Guid LinkedToolBarId
    {
      get => _linkedToolBarId;
      set
      {
        if (SetPropertyAndModifiedFlag(value, ref _linkedToolBarId))
        {
          // The string form and FloatToTopEnabled are both derived from this id, so bindings to
          // them are notified only when the id really changes.
          RaisePropertyChanged(nameof(LinkedToolBarIdString));
          RaisePropertyChanged(nameof(FloatToTopEnabled));
        }
      }
    }

    public string LinkedToolBarIdString
    {
      // Lower-case hyphenated text, the same form RuiToolBarDropDown uses for its item keys, so a
      // drop-down can bind to it.
      get => $"{_linkedToolBarId}".ToLower();
      // Text that does not parse clears the link to Guid.Empty instead of being rejected.
      set => LinkedToolBarId = (System.Guid.TryParse(value, out System.Guid guid) ? guid : System.Guid.Empty);
    }

    /// <summary>
    /// Gets or sets the display style.
    /// </summary>
    public ItemDisplayStyle DisplayStyle
    {
      get => _displayStyle;
      set => SetPropertyAndModifiedFlag(value, ref _displayStyle);
    }

    /// <summary>
    /// Gets or sets the key used for getting or setting the display style.
    /// </summary>
    public string DisplayStyleKey
    {
      get => _displayStyleKey;
      set
      {
        // Blank or non-numeric keys are ignored. Example: "100" marks the style as inherited and
        // leaves _displayStyle alone. "2" clears inheritance and selects style 2 if
        // ItemDisplayStyle defines it. An undefined number is stored as the key but leaves the
        // style unchanged.
        if (!string.IsNullOrWhiteSpace(value) && int.TryParse(value, out int keyCode))
        {
          SetPropertyAndModifiedFlag(value, ref _displayStyleKey);
          // The inherited flag and the style are written straight to their fields, so no change
          // notification is raised for them.
          _displayModeFromParent = DisplayStyleParentKey.Equals(value);
          if (!_displayModeFromParent && System.Enum.IsDefined(typeof(ItemDisplayStyle), keyCode)) { _displayStyle = (ItemDisplayStyle)keyCode; }
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether or not the display style is inherited from the parent toolbar.
    /// </summary>
    public bool DisplayModeFromParent
    {
      get => _displayModeFromParent;
      set => SetPropertyAndModifiedFlag(value, ref _displayModeFromParent);
    }

    /// <summary>
    /// DisplayStyleKey compares against this with string equality.
    /// </summary>
    public static string DisplayStyleParentKey => "100";

    /// <summary>
    /// Gets or sets a value indicating whether importing a dark mode image is enabled.
    /// </summary>
    public bool EnableImportDarkMode
    {
      get => _enableImportDarkMode;
      set => SetPropertyAndModifiedFlag(value, ref _enableImportDarkMode);
    }
    
    /// <summary>
    /// True when either SVG string has text, so there is something to export.
    /// </summary>
    public bool EnableExportDarkMode => !string.IsNullOrEmpty(Svg) || !string.IsNullOrEmpty(SvgDark);

    /// <summary>
    /// These three flags act as one radio group over DarkMode. Each getter tests for one value, and
    /// each setter selects that value whatever is assigned, so assigning false still selects it.
    /// </summary>
    public bool SpecifyDarkOption
    {
      get => DarkMode == RuiPreviewImage.DarkModeOption.SpeifyDark;
      set => DarkMode = RuiPreviewImage.DarkModeOption.SpeifyDark;
    }

    public bool UseSameImageOption
    {
      get => DarkMode == RuiPreviewImage.DarkModeOption.UseSame;
      set => DarkMode = RuiPreviewImage.DarkModeOption.UseSame;
    }

    public bool AutoConvertOption
    {
      get => DarkMode == RuiPreviewImage.DarkModeOption.AutoConvert;
      set => DarkMode = RuiPreviewImage.DarkModeOption.AutoConvert;
    }

    public RuiPreviewImage.DarkModeOption DarkMode
    {
      get => _darkModeOption;
      set
      {
        // A repeated value returns here: no previews are rebuilt and Modified is not set.
        if (_darkModeOption == value) { return; }
        _darkModeOption = value;
        Modified = true;
        RaisePropertyChanged(nameof(DarkMode));
        RaisePropertyChanged(nameof(SpecifyDarkOption));
        RaisePropertyChanged(nameof(UseSameImageOption));
        RaisePropertyChanged(nameof(AutoConvertOption));
        // Importing a dark SVG is allowed only while the option is SpeifyDark.
        EnableImportDarkMode = _darkModeOption == RuiPreviewImage.DarkModeOption.SpeifyDark;
        RaisePropertyChanged(nameof(EnableImportDarkMode));

        // Without light SVG text, the dark preview can only be re-rendered from the file's bitmap
        // table; other sources keep the previous dark preview.
        if (string.IsNullOrWhiteSpace(Svg))
        {
          switch (PreviewSource)
          {
            case RuiPreviewImage.PreviewSource.BitmapTable when _previewImage != null:
            {
              // UseSame renders the light bitmap into the dark slot; SpeifyDark and AutoConvert
              // both render the dark variant.
              if (_darkModeOption == RuiPreviewImage.DarkModeOption.UseSame)
              {
                DarkPreviewImage = _previewImage.CreateImage(File, ImageSize, ImageSize, false);
              }
              else
              {
                DarkPreviewImage = _previewImage.CreateImage(File, ImageSize, ImageSize, true);
              }
            }
            break;
          }
        }
        else
        {
          // With light SVG present, AutoConvert renders it in dark mode and UseSame renders it as
          // is. SpeifyDark uses SvgDark when set, otherwise a dark rendering of the light SVG.
          switch (_darkModeOption)
          {
            case RuiPreviewImage.DarkModeOption.AutoConvert:
              DarkPreviewImage = IconFromSvgString(Svg, true);
              break;
            case RuiPreviewImage.DarkModeOption.UseSame: 
              DarkPreviewImage = IconFromSvgString(Svg, false); 
              break;
            case RuiPreviewImage.DarkModeOption.SpeifyDark: 
              if (string.IsNullOrWhiteSpace(SvgDark))
              {
                DarkPreviewImage = IconFromSvgString(Svg, true);
              }
              else
              {
                DarkPreviewImage = IconFromSvgString(SvgDark, false);
              }
              break;
          }
        }
      }
    }

    /// <summary>
    /// Drops any text before the first "&lt;svg". Text that starts with "&lt;svg" or has none is
    /// returned unchanged, and blank text becomes null. Example: "&lt;?xml ...?&gt;\n&lt;svg
    /// ...&gt;" becomes "&lt;svg ...&gt;".
    /// </summary>
    public static string TrimSvgString(string svg)
    {
      if (string.IsNullOrWhiteSpace(svg)) { return null; }
      int firstIndexOfOpeningSvgElement = svg.IndexOf("<svg");
      if (firstIndexOfOpeningSvgElement > 0) 
      { 
        return svg.Substring(firstIndexOfOpeningSvgElement)?.TrimStart('\n', '\r');
      }
      return svg;
    }
    /// <summary>
    /// Any exception from reading the file or rendering is caught and dropped, so properties
    /// already assigned before the failure keep their new values.
    /// </summary>
    public void ImportSvgFile(string fileName, bool darkMode)
    {
      try
      {
        string svgString = TrimSvgString(System.IO.File.ReadAllText(fileName));
        if (darkMode)
        {
          // The option is set first, so the preview the DarkMode setter rebuilds from the old data
          // is replaced by the imported one.
          DarkMode = RuiPreviewImage.DarkModeOption.SpeifyDark;
          DarkPreviewImage = IconFromSvgString(svgString, true);
          SvgDark = svgString;
        }
        else
        {
          // The light preview is replaced before Svg is set. The dark preview then follows the
          // current option, and with SpeifyDark an existing SvgDark keeps its preview.
          LightPreviewImage = IconFromSvgString(svgString, false);
          Svg = svgString;
          switch (_darkModeOption)
          {
            case RuiPreviewImage.DarkModeOption.UseSame:
              DarkPreviewImage = IconFromSvgString(svgString, false);
              break;
            case RuiPreviewImage.DarkModeOption.AutoConvert:
              DarkPreviewImage = IconFromSvgString(svgString, true);
              break;
            case RuiPreviewImage.DarkModeOption.SpeifyDark:
              if (string.IsNullOrWhiteSpace(SvgDark))
              {
                DarkPreviewImage = IconFromSvgString(svgString, true);
              }
              break;

          }
        }
      }
      catch (Exception)
      {
      }
    }

    public string Svg
    {
      get => _svg;
      set => SetPropertyAndModifiedFlag(value, ref _svg);
    }

    public string SvgDark
    {
      get => _svgDark;
      set => SetPropertyAndModifiedFlag(value, ref _svgDark);
    }

    public string SvgName
    {
      get => _svgName;
      set => SetPropertyAndModifiedFlag(value, ref _svgName);
    }

    Icon _lightIcon;
    Icon _darkIcon;

    public Icon LightPreviewImage
    {
      get => _lightIcon;
      set
      {
        // Assigning the same icon does nothing. Otherwise the previous icon is disposed, so this
        // model owns each icon assigned here and a replaced one must not be used afterwards.
        if (ReferenceEquals(_lightIcon, value)) { return; }
        _lightIcon?.Dispose();
        _lightIcon = value;
        RaisePropertyChanged(nameof(LightPreviewImage));

        }
    }

    public Icon DarkPreviewImage
    {
      get => _darkIcon;
      set
      {
        if (ReferenceEquals(_darkIcon, value)) { return; }
        _darkIcon?.Dispose();
        _darkIcon = value;
        RaisePropertyChanged(nameof(DarkPreviewImage));
      }
    }


    public MacroPanelModel LeftMacro { get; }
    public MacroPanelModel Rightacro { get; }


    /// <summary>
    /// Edit state for one side's macro, copied from that macro (empty when it is null). Any change
    /// marks the parent modified, and Apply writes the values back.
    /// </summary>
    public class MacroPanelModel : ViewModel, IRuiMacroPanelModel
    {
      string _toolTip;
      string _script;

      public MacroPanelModel(RuiToolBarControlItemEditorModel parent, RuiMacro macro)
      {
        Parent = parent;
        _toolTip = macro?.ToolTipString;
        _script = macro?.Script;
      }

      RuiToolBarControlItemEditorModel Parent { get; }

      public string ToolTip
      {
        // Null reads as empty, which matches the empty-string comparison Apply makes for tooltips.
        get => _toolTip ?? "";
        set { if (SetProperty(value, ref _toolTip)) { Parent.Modified = true; } }
      }

      public string Script
      {
        get => _script ?? "";
        set { if (SetProperty(value, ref _script)) { Parent.Modified = true; } }
      }
    }
  }
}
