using Rhino.Runtime;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;
using Eto.Drawing;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Rhino.UI.Internal.RuiControls
{
  /// <summary>
  /// RuiToolBarControlItemEditor model.
  /// </summary>
  internal class RuiToolBarControlItemEditorModel : ViewModel
  {
    /// <summary>
    /// Size in pixels to be used for images.
    /// </summary>
    public int ImageSize => 48;

    /// <summary>
    /// Gets and sets a dirty flag for any changed properties.
    /// </summary>
    /// <remarks>
    /// Modified flag is only used for button item editing, where it is 
    /// required that Apply actions are reverted for a cancel operation.
    /// </remarks>
    public bool Modified
    {
      get { return _modified; }
      set { SetProperty(value, ref _modified); }
    }
    private bool _modified;

    /// <summary>
    /// Gets the common toolbar file.
    /// </summary>
    public ToolBarFileController File { get; }

    /// <summary>
    /// Gets the left mouse button macro model.
    /// </summary>
    public MacroPanelModel LeftMacro { get; }

    /// <summary>
    /// Gets the right mouse button macro model.
    /// </summary>
    public MacroPanelModel Rightacro { get; }

    /// <summary>
    /// Instantiate the button item editor's model from the given instance of the ToolBarControlItem class.
    /// </summary>
    /// <param name="item">Commands of this button item will be edited.</param>
    /// <exception cref="ArgumentNullException"/>
    public RuiToolBarControlItemEditorModel(ToolBarControlItem item)
    {
      if (item == null)
        throw new ArgumentNullException(nameof(item));

      var controller = item.Controller;
      if (null != controller)
      {
        ToolBarId = controller.Id;

        //controller
        _text = controller.TextString;
        _floatToTop = controller.ItemLinkStyle == ToolbarItemLinkStyle.FloatToTop;
        _linkedToolBarId = controller.LinkedToolBar.Id;
        _displayStyle = controller.DisplayStyle;
        _displayModeFromParent = controller.DisplayModeFromParent;
        // Key is "100" when the style is inherited, otherwise the enum's integer as text, for
        // example "2".
        _displayStyleKey = _displayModeFromParent ? DisplayStyleParentKey : $"{(int)_displayStyle}";

        // macros
        var macro = item.LeftMacro ?? item.RightMacro;
        if (null != macro)
        {
          File = macro.FileController;

          _previewImage = new RuiPreviewImage(macro);
          _svg = _previewImage.LightSvg;
          _svgDark = _previewImage.DarkSvg;
          _darkModeOption = _previewImage.DarkMode;
          _lightIcon = _previewImage.CreateImage(File, ImageSize, ImageSize, false);
          _darkIcon = _previewImage.CreateImage(File, ImageSize, ImageSize, true);
        }
      }

      LeftMacro = new MacroPanelModel(this, item.LeftMacro);
      Rightacro = new MacroPanelModel(this, item.RightMacro);
    }

    /// <summary>
    /// Instantiate the button item editor's model from the given instance of the ToolBarItemController class.
    /// </summary>
    /// <param name="item">Properties of this button item will be edited.</param>
    /// <exception cref="ArgumentNullException"/>
    public RuiToolBarControlItemEditorModel(ToolBarItemController item)
    {
      if (item == null)
        throw new ArgumentNullException(nameof(item));

      ToolBarId = item.Id;

      //controller
      _text = item.Text?.Text;
      _floatToTop = item.ItemLinkStyle == ToolbarItemLinkStyle.FloatToTop;
      _linkedToolBarId = item.LinkedToolBar.Id;
      _displayStyle = item.DisplayStyle;
      _displayModeFromParent = item.DisplayModeFromParent;
      _displayStyleKey = _displayModeFromParent ? DisplayStyleParentKey : $"{(int)_displayStyle}";

      // macros
      var macro = item.LeftMacro.Macro ?? item.RightMacro.Macro;
      if (null != macro)
      {
        File = macro.FileController;

        _previewImage = new RuiPreviewImage(macro);
        _svg = _previewImage.LightSvg;
        _svgDark = _previewImage.DarkSvg;
        _darkModeOption = _previewImage.DarkMode;
        _lightIcon = _previewImage.CreateImage(File, ImageSize, ImageSize, false);
        _darkIcon = _previewImage.CreateImage(File, ImageSize, ImageSize, true);
      }

      LeftMacro = new MacroPanelModel(this, item.LeftMacro.Macro);
      Rightacro = new MacroPanelModel(this, item.RightMacro.Macro);
    }

    /// <summary>
    /// Validates the given runtime RuiToolBarItem; no changes are written to it.
    /// </summary>
    /// <param name="item">Item instance to edit.</param>
    /// <exception cref="ArgumentNullException"/>
    public void Apply(RuiToolBarItem item)
    {
      if (item == null)
        throw new ArgumentNullException(nameof(item));
    }

    /// <summary>
    /// Validates the given controller; no changes are written to it.
    /// </summary>
    /// <param name="item">Item instance to edit.</param>
    /// <exception cref="ArgumentNullException"/>
    public void Apply(ToolBarItemController item)
    {
      if (item == null)
        throw new ArgumentNullException(nameof(item));
    }

    #region In event layout controller

    public Guid ToolBarId { get; private set; } = Guid.Empty;

    #endregion //In event layout controller

    #region In layout controller

    /// <summary>
    /// Gets or sets the text to display on the control when in left or right mode.
    /// </summary>
    public string Text
    {
      get { return _text ?? ""; }
      set { SetPropertyAndModifiedFlag(value, ref _text); }
    }
    private string _text;

    public bool FloatToTop
    {
      get { return _floatToTop; }
      set { SetPropertyAndModifiedFlag(value, ref _floatToTop); }
    }
    private bool _floatToTop;

    /// <summary>
    /// Gets whether this item's can be linked to another toolbar, or float to top.
    /// </summary>
    public bool FloatToTopEnabled => LinkedToolBarId != Guid.Empty && LinkedToolBarId != ToolBarId;

    /// <summary>
    /// Gets or sets the ID of the toolbar to open when the user hovers over this item.
    /// </summary>
    public Guid LinkedToolBarId
    {
      get { return _linkedToolBarId; }
      set
      {
        if (SetPropertyAndModifiedFlag(value, ref _linkedToolBarId))
        {
          // Dependent properties are refreshed only when the Guid actually changed.
          RaisePropertyChanged(nameof(LinkedToolBarIdString));
          RaisePropertyChanged(nameof(FloatToTopEnabled));
        }
      }
    }
    private Guid _linkedToolBarId = Guid.Empty;

    public string LinkedToolBarIdString
    {
      // Lower-case text matches the keys the drop-down stores, so selection binding finds the
      // item.
      get { return LinkedToolBarId.ToString().ToLower(); }
      set
      {
        if (Guid.TryParse(value, out var result))
          LinkedToolBarId = result;
        else
          LinkedToolBarId = Guid.Empty;
      }
    }

    public ItemDisplayStyle DisplayStyle
    {
      get { return _displayStyle; }
      set { SetPropertyAndModifiedFlag(value, ref _displayStyle); }
    }
    private ItemDisplayStyle _displayStyle;

    public string DisplayStyleKey
    {
      get { return _displayStyleKey; }
      set
      {
        // Non-numeric keys are ignored entirely: no change, no Modified flag, no notice.
        if (!string.IsNullOrWhiteSpace(value) && int.TryParse(value, out int result))
        {
          SetPropertyAndModifiedFlag(value, ref _displayStyleKey);
          // The parent key "100" is accepted by int.TryParse, so it reaches here, sets inheritance
          // and leaves DisplayStyle as it was. Any other number that is not a defined
          // ItemDisplayStyle still updates the key but not DisplayStyle.
          _displayModeFromParent = DisplayStyleParentKey.Equals(value);
          if (!_displayModeFromParent && Enum.IsDefined(typeof(ItemDisplayStyle), result))
            _displayStyle = (ItemDisplayStyle)result;
        }
      }
    }
    private string _displayStyleKey = DisplayStyleParentKey;

    public bool DisplayModeFromParent
    {
      get { return _displayModeFromParent; }
      set { SetPropertyAndModifiedFlag(value, ref _displayModeFromParent); }
    }
    private bool _displayModeFromParent = true;

    public static string DisplayStyleParentKey => "100";

    #endregion //In layout controller

    #region images, macros

    private RuiPreviewImage _previewImage;

    /// <summary>
    /// Gets or sets a value that enables svg import dark mode icon.
    /// </summary>
    public bool EnableImportDarkMode
    {
      get { return _enableImportDarkMode; }
      set { SetPropertyAndModifiedFlag(value, ref _enableImportDarkMode); }
    }

    /// <summary>
    /// Gets whether you can export the svg images.
    /// </summary>
    /// <remarks>It is not possible to export a system defined icon.</remarks>
    public bool EnableExportDarkMode => (!string.IsNullOrEmpty(Svg) || !string.IsNullOrEmpty(SvgDark));

    private bool _enableImportDarkMode = false;

    /// <summary>
    /// Gets or sets whether a separate dark mode image is specified.
    /// </summary>
    public bool SpecifyDarkOption
    {
      get { return DarkMode == RuiPreviewImage.DarkModeOption.SpeifyDark; }
      // Only the option that is being selected writes a value, so a false from a radio button
      // never clears the current mode; the other two getters turn false through the notices raised
      // in DarkMode.
      set { DarkMode = RuiPreviewImage.DarkModeOption.SpeifyDark; }
    }

    /// <summary>
    /// Gets or sets whether the dark mode image is the same as the light mode image.
    /// </summary>
    public bool UseSameImageOption
    {
      get { return DarkMode == RuiPreviewImage.DarkModeOption.UseSame; }
      set { DarkMode = RuiPreviewImage.DarkModeOption.UseSame; }
    }

    /// <summary>
    /// Gets or sets whether the dark mode image is converted from the light mode image.
    /// </summary>
    public bool AutoConvertOption
    {
      get { return DarkMode == RuiPreviewImage.DarkModeOption.AutoConvert; }
      set { DarkMode = RuiPreviewImage.DarkModeOption.AutoConvert; }
    }

    /// <summary>
    /// Gets or sets the image's dark mode option.
    /// </summary>
    public RuiPreviewImage.DarkModeOption DarkMode
    {
      get { return _darkModeOption; }
      set
      {
        // Returning early avoids setting Modified when the same option is chosen again, for
        // example on a re-selected radio button.
        if (_darkModeOption == value)
          return;

        _darkModeOption = value;
        Modified = true;
        RaisePropertyChanged(nameof(DarkMode));
        RaisePropertyChanged(nameof(SpecifyDarkOption));
        RaisePropertyChanged(nameof(UseSameImageOption));
        RaisePropertyChanged(nameof(AutoConvertOption));

        // The setter raises its own change notice, so the extra notice below fires the event a
        // second time.
        EnableImportDarkMode = _darkModeOption == RuiPreviewImage.DarkModeOption.SpeifyDark;

        RaisePropertyChanged(nameof(EnableImportDarkMode));

        // With no light SVG, the dark preview is rebuilt only from a bitmap-table source; other
        // sources keep the current dark preview.
        if (string.IsNullOrWhiteSpace(Svg))
        {
          if (PreviewSource == RuiPreviewImage.PreviewSource.BitmapTable && null != _previewImage)
          {
            if (_darkModeOption == RuiPreviewImage.DarkModeOption.UseSame)
              DarkPreviewImage = _previewImage.CreateImage(File, ImageSize, ImageSize, false);
            else
              DarkPreviewImage = _previewImage.CreateImage(File, ImageSize, ImageSize, true);
          }
        }
        else
        {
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
                DarkPreviewImage = IconFromSvgString(Svg, true);
              else
                DarkPreviewImage = IconFromSvgString(SvgDark, false);
              break;
          }
        }
      }
    }
    private RuiPreviewImage.DarkModeOption _darkModeOption = RuiPreviewImage.DarkModeOption.UseSame;

    /// <summary>
    /// Creates an icon from svg content, or from the preview image when there is none.
    /// </summary>
    private Icon IconFromSvgString(string svg, bool darkMode)
    {
      if (!string.IsNullOrWhiteSpace(svg))
        return ImageResources.CreateEtoIcon(svg, ImageSize, ImageSize, darkMode);
      // A null result is possible when there is no preview image, for example when the item had no
      // macro.
      return _previewImage?.CreateImage(File, ImageSize, ImageSize, darkMode);
    }

    /// <summary>
    /// Gets the source of the preview image.
    /// </summary>
    public RuiPreviewImage.PreviewSource PreviewSource => _previewImage?.Source ?? RuiPreviewImage.PreviewSource.NotFound;

    /// <summary>
    /// Drops anything before the first "&lt;svg", such as an XML declaration, then leading line
    /// breaks. Input that starts with "&lt;svg" or lacks it is returned unchanged; empty or
    /// whitespace gives null.
    /// </summary>
    public static string TrimSvgString(string svg)
    {
      if (string.IsNullOrWhiteSpace(svg))
        return null;

      int i = svg.IndexOf("<svg");
      if (i > 0)
        return svg.Substring(i)?.TrimStart(new char[]{'\n', '\r'});
      return svg;
    }

    /// <summary>
    /// Read a svg file and import to edit model by light mode or dark mode.
    /// </summary>
    /// <param name="fileName">Read file on this path.</param>
    /// <param name="darkMode">Import for dark mode user interface.</param>
    public void ImportSvgFile(string fileName, bool darkMode)
    {
      // Read or parse failures are swallowed, leaving the model as it was before the failing step.
      try
      {
        var svg = TrimSvgString(System.IO.File.ReadAllText(fileName));
        if (darkMode)
        {
          // The option is set first, so the preview the DarkMode setter rebuilds from the old data
          // is replaced by the imported one.
          DarkMode = RuiPreviewImage.DarkModeOption.SpeifyDark;
          DarkPreviewImage = IconFromSvgString(svg, true);
          SvgDark = svg;
        }
        else
        {
          LightPreviewImage = IconFromSvgString(svg, false);
          Svg = svg;
          // An existing name is kept, so only the first light import names the icon.
          if (string.IsNullOrWhiteSpace(SvgName)) 
            SvgName = Path.GetFileName(fileName);

          switch(_darkModeOption)
          {
            case RuiPreviewImage.DarkModeOption.UseSame:
              DarkPreviewImage = IconFromSvgString(svg, false);
              break;
            case RuiPreviewImage.DarkModeOption.AutoConvert:
              DarkPreviewImage = IconFromSvgString(svg, true);
              break;
            case RuiPreviewImage.DarkModeOption.SpeifyDark:
              // An explicit dark SVG takes precedence; the preview is regenerated only when none
              // exists.
              if (string.IsNullOrWhiteSpace(SvgDark))
                DarkPreviewImage = IconFromSvgString(svg, true);
              break;
            default:
              break;
          }
        }
      }
      catch(Exception)
      { }
    }

    /// <summary>
    /// Gets or sets for svg xml content.
    /// </summary>
    public string Svg
    {
      get { return _svg; }
      set { SetPropertyAndModifiedFlag(value, ref _svg); }
    }
    private string _svg;

    /// <summary>
    /// Gets or sets the dark mode svg xml contents.
    /// </summary>
    public string SvgDark
    {
      get { return _svgDark; }
      set { SetPropertyAndModifiedFlag(value, ref _svgDark); }
    }
    private string _svgDark;

    /// <summary>
    /// Gets or sets the preview name of svg when import or export.
    /// </summary>
    public string SvgName
    {
      get { return _svgName; }
      set { SetPropertyAndModifiedFlag(value, ref _svgName); }
    }
    private string _svgName;

    public Icon LightPreviewImage
    {
      get { return  _lightIcon; }
      set
      {
        // The old icon is disposed on replacement, so an icon assigned here is owned by the model
        // and must not be shared or reused by callers.
        if (ReferenceEquals(_lightIcon, value)) 
          return;

        _lightIcon?.Dispose();
        _lightIcon = value;

        RaisePropertyChanged(nameof(LightPreviewImage));
      }
    }
    private Icon _lightIcon;

    public Icon DarkPreviewImage
    {
      get { return  _darkIcon; }
      set
      {
        if (ReferenceEquals(_darkIcon, value))
          return;

        _darkIcon?.Dispose();
        _darkIcon = value;

        RaisePropertyChanged(nameof(DarkPreviewImage));
      }
    }
    private Icon _darkIcon;

    #endregion //images, macros

    #region private code

    /// <summary>
    /// Sets the modified flag whenever a property changes.
    /// </summary>
    private bool SetPropertyAndModifiedFlag<T>(T value, ref T member, [CallerMemberName] string propertyName = null)
    {
      if (SetProperty(value, ref member, propertyName))
      {
        // Modified is set only when the value really changed, per SetProperty's result.
        Modified = true;
        return true;
      }

      return false;
    }
    #endregion

    /// <summary>
    /// Instantiate a RuiMacroPanel model for use by editing panels.
    /// </summary>
    public class MacroPanelModel : ViewModel, IRuiMacroPanelModel
    {
      /// <summary>
      /// Initialize macro panel for viewing and editing the default RuiMacro.
      /// </summary>
      /// <param name="parent">Parent.</param>
      /// <param name="macro">Macro instance.</param>
      public MacroPanelModel(RuiToolBarControlItemEditorModel parent, RuiMacro macro)
      {
        Parent = parent;
        _toolTip = macro?.ToolTipString;
        _script = macro?.Script;
      }

      /// <summary>
      /// Initialize macro panel for viewing and editing the given macro controller.
      /// </summary>
      /// <param name="parent">Parent.</param>
      /// <param name="macro">Macro instance.</param>
      public MacroPanelModel(RuiToolBarControlItemEditorModel parent, MacroController macro)
      {
        Parent = parent;
        _toolTip = macro?.ToolTip;
        _script = macro?.Script;
      }

      /// <summary>
      /// Gets the parent editor.
      /// </summary>
      private RuiToolBarControlItemEditorModel Parent { get; }

      /// <summary>
      /// Gets or sets the instance's tool tip string.
      /// </summary>
      public string ToolTip
      {
        get { return _toolTip ?? ""; }
        set
        {
          // Macro edits mark the parent editor as modified, so cancel can detect changes in either
          // macro.
          if (SetProperty(value, ref _toolTip))
            Parent.Modified = true;
        }
      }
      private string _toolTip;

      /// <summary>
      /// Gets or sets the instance's script string.
      /// </summary>
      public string Script
      {
        get { return _script ?? ""; }
        set
        {
          if (SetProperty(value, ref _script))
            Parent.Modified = true;
        }
      }
      private string _script;

    }
  }
}
