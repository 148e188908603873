/*
 * View models for editing a macro in the toolbar UI. MacroViewModel copies its values from a
 * MacroController when built, keeps edits in its own fields, and is applied back through
 * MacroController.CopyFrom. Blank texts display the main text instead. The Empty subclasses are
 * placeholder entries that only replace the main text, and two of them also expose menu and help
 * text without that fallback.
 */
using System;

namespace Rhino.UI.Internal.TabPanels
{
  internal class EmptyMacroViewModel : MacroViewModel
  {
    public EmptyMacroViewModel(ToolBarFileViewModel file)
      : base(file)
    {
      _text = string.Empty;
    }
  }

  internal class EmptyNoMacroViewModel : MacroViewModel
  {
    public EmptyNoMacroViewModel(ToolBarFileViewModel file)
      : base(file)
    {
      _text = Localization.LocalizeString("<none>", this, 2090);
    }

    public override string MenuText
    {
      get => _menuText;
      set => base.MenuText = value;
    }

    public override string HelpText
    {
      get => _helpText;
      set => base.HelpText = value;
    }
  }

  internal class EmptyNewMacroViewModel : MacroViewModel
  {
    public EmptyNewMacroViewModel(ToolBarFileViewModel file)
      : base(file)
    {
      _text = Localization.LocalizeString("<New Macro>", this, 2689);
    }

    public override string MenuText
    {
      get => _menuText;
      set => base.MenuText = value;
    }

    public override string HelpText
    {
      get => _helpText;
      set => base.HelpText = value;
    }
  }

  internal class MacroViewModel : PreviewImageViewModel
  {
    /// <summary>
    /// Loads every value from the controller. A duplicate gets a unique "… Copy" name, keeps an
    /// empty Id and gets an empty bitmap id, with its image flagged as modified so it is saved as
    /// an icon of its own. A non-duplicate takes the controller's Id, so GetMacro finds it again.
    /// </summary>
    public MacroViewModel(ToolBarFileViewModel file, MacroController macro, bool duplicate)
      : base(file.File)
    {
      if (null == file) throw new ArgumentNullException(nameof(file));
      if (null == macro) throw new ArgumentNullException(nameof(macro));

      File = file;
      _sourcId = macro.Id;

      _text = macro.TextString;
      _bitmapId = macro.BitmapId;
      if (duplicate)
      {
        _text = File.MakeMacroNameUnique($"{_text} Copy", true);
        GetIcon(false);
        IsImageModified = true;

        _bitmapId = Guid.Empty;
      }
      else
      {
        _id = _sourcId;
      }

      _script = macro.Script;
      _buttonText = macro.ButtonText;
      _helpText = macro.HelpText;
      _menuText = macro.MenuText;
      _toolTip = macro.ToolTip;
    }

    public override bool EditSvg(Eto.Forms.Control parent, bool darkMode)
    {
      var result = base.EditSvg(parent, darkMode);
      // Only a confirmed SVG edit marks the image modified.
      if (result)
        IsImageModified = true;
      return result;
    }

    public override void CopyFrom(PreviewImageViewModel 	other)
    {
      if (other is MacroViewModel macroImage)
      {
        CopyFrom(macroImage);
      }
      else
      {
        base.CopyFrom(other);
      }
    }

    /// <summary>
    /// Also copies both ids and the read-only flag, so the copy refers to the same macro.
    /// </summary>
    public void CopyFrom(MacroViewModel other)
    {
      _isReadOnly = other._isReadOnly;
      _sourcId = other._sourcId;
      _id = other._id;
      _text = other._text;
      _script = other._script;
      _buttonText = other._buttonText;
      _helpText = other._helpText;
      _menuText = other._menuText;
      _toolTip = other._toolTip;

      base.CopyFrom(other);
    }

    public MacroViewModel Clone()
    {
      // The file constructor picks a unique default name, and CopyFrom then overwrites it.
      var clone = new MacroViewModel(File);
      clone.CopyFrom(this);
      return clone;
    }

    public MacroViewModel(ToolBarFileViewModel file) :
      base(file.File)
    {
      if (null == file) throw new ArgumentNullException(nameof(file));

      File = file;
      _text = File.MakeMacroNameUnique(null, true);
    }

    /// <summary>
    /// Returns null when no controller exists under Id, as for a new macro that has not been added
    /// yet. The SVGs and preview image data are copied so the duplicate starts with the same image.
    /// </summary>
    public MacroViewModel Duplicate()
    {
      var m = GetMacro();
      if (null == m)
        return null;
      var macro = new MacroViewModel(File, m, true);
      macro.DarkSvg = DarkSvg;
      macro.LightSvg = LightSvg;
      if (null != _previewImage && null != macro._previewImage)
      {
        macro._previewImage.CopyImageData(_previewImage);
      }

      return macro;
    }

    protected string _text;
    protected string _script;
    string _buttonText;
    protected string _helpText;
    protected string _menuText;
    protected string _toolTip;

    protected Guid _id = Guid.Empty;
    protected Guid _sourcId = Guid.Empty;

    internal void UpdateId(Guid id)
    {
      _id = id;
    }

    public ToolBarFileViewModel File { get; }
    public Guid Id => _id;

    public Guid SourceId => _sourcId;

    public MacroController GetMacro()
    {
      return File?.File?.Macros.GetItem(Id);
    }

    public static int ImageSize => 32;

    public override string ToString()
    {
      return Description;
    }

    /// <summary>
    /// Appends the tooltip in parentheses unless it is blank or equals the text ignoring case. For
    /// example, "Zoom" with tooltip "Zoom extents" gives "Zoom (Zoom extents)".
    /// </summary>
    public string Description
    {
      get
      {
        var text = _text;
        if (string.IsNullOrWhiteSpace(text))
          text = Localization.LocalizeString("unnamed", this, 2068);
        var toolTip = _toolTip;
        return toolTip != null && !string.IsNullOrWhiteSpace(toolTip) && !text.Equals(toolTip, StringComparison.OrdinalIgnoreCase)
          ? text + " (" + toolTip + ")"
          : text;
      }
    }

    /// <summary>
    /// Entries start read-only, which also makes them disabled.
    /// </summary>
    bool _isReadOnly = true;

    public bool MacroFound => GetMacro() != null;

    public override bool Enabled => !IsReadOnly;

    public bool IsReadOnly
    {
      get
      {
        return _isReadOnly;
      }
      set
      {
        // Enabled and TextColor depend on this flag and are raised only when it actually changes.
        if (SetProperty(value, ref _isReadOnly, nameof(IsReadOnly)))
        {
          RaisePropertyChanged(nameof(Enabled));
          RaisePropertyChanged(nameof(TextColor));
        }
      }
    }

    public Eto.Drawing.Color TextColor => IsReadOnly ? ThemeSettings.Content.Text.Disabled : ThemeSettings.Content.Text.Enabled;

    /// <summary>
    /// Blank texts show the main text.
    /// </summary>
    string GetText(string text)
    {
      return !string.IsNullOrWhiteSpace(text) ? text : Text;
    }

    public string Text
    {
      get 
      {
        if (string.IsNullOrWhiteSpace(_text))
        {
          return GetMacro()?.Text?.Text ?? string.Empty;
        }
        return _text;
      }
      set
      {
        // The four texts below fall back to Text, so their bindings are refreshed too.
        if (SetPropertyModified(value, ref _text, nameof(Text)))
        {
          RaisePropertyChanged(nameof(Description));
          RaisePropertyChanged(nameof(ButtonText));
          RaisePropertyChanged(nameof(MenuText));
          RaisePropertyChanged(nameof(HelpText));
          RaisePropertyChanged(nameof(ToolTip));
        }
      }
    }

    public string Script
    {
      get
      {
        return _script ?? string.Empty;
      }
      set
      {
        SetPropertyModified(value, ref _script, nameof(Script));
      }
    }


    public string ButtonText
    {
      get { return GetText(_buttonText); }
      set
      {
        SetPropertyModified(value, ref _buttonText, nameof(ButtonText));
      }
    }

    public virtual string HelpText
    {
      get
      {
        return GetText(_helpText);
      }
      set
      {
        SetPropertyModified(value, ref _helpText, nameof(HelpText));
      }
    }

    public virtual string MenuText
    {
      get
      {
        return GetText(_menuText);
      }
      set
      {
        SetPropertyModified(value, ref _menuText, nameof(MenuText));
      }
    }

    public string ToolTip
    {
      get
      {
        return GetText(_toolTip);
      }
      set
      {
        SetPropertyModified(value, ref _toolTip, nameof(ToolTip));
      }
    }

    /// <summary>
    /// Raw tooltip with no fallback to the main text.
    /// </summary>
    public string ToolTipSource => _toolTip;
  }
}
