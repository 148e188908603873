/*
 * Groups the toolbar "Buttons" settings into one object: button, spacer and panel-button sizes,
 * padding, cascade style and delay, middle-mouse delay, text-column layout and MRU count. Each
 * value is backed by its own typed setting with a storage key, a default and bounds. The public
 * properties are thin wrappers that forward reads and writes to those setting objects. The
 * constructor subscribes to every setting's SettingChanged, so a change to any of them re-raises
 * this object's SettingChanged with the originating setting as sender, plus its name.
 */
using System;
using Rhino.PlugIns;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.TabPanels
{
  internal record ToolbarButtonSettings : IToolbarSetting
  {
    /// <summary>
    /// Lower and upper bounds handed to the matching settings in the constructor; each pair
    /// brackets that setting's default, e.g. button size defaults to 24 within 16..64, padding to 3
    /// within 1..5 and MRU count to 10 within 1..50.
    /// </summary>
    public const int ButtonSizesMinimum = 16;
    public const int ButtonSizesMaximum = 64;
    public const int SpacerSizesMinimum = 4;
    public const int SpacerSizesMaximum = 64;
    public const int ButtonPaddingMinimum = 1;
    public const int ButtonPaddingMaximum = 5;
    public const int PanelButtonSizesMinimum = 16;
    public const int PanelButtonSizesMaximum = 24;
    public const int CascadeDelayMinimum = 100;
    public const int CascadeDelayMaximum = 10000;
    public const int MiddleMouseDelayMinimum = 300;
    public const int MiddleMouseDelayMaximum = 3000;
    public const int MinMruItemsValue = 1;
    public const int MaxMruItemsValue = 50;
    public const int DefaultMaxMruItems = 10;

    #region Private Properties

    private readonly string _name;
    private readonly string _description;
    private readonly string _group;

    private readonly ToolbarIntSetting _buttonSize;
    private readonly ToolbarIntSetting _spacerSize;
    private readonly ToolbarIntSetting _buttonPadding;

    private readonly ToolbarIntSetting _panelButtonSize;

    private readonly ToolbarEnumSetting _cascade;
    private readonly ToolbarIntSetting _cascadeDelay;

    private readonly ToolbarIntSetting _middleMouseDelay;

    private readonly ToolbarBoolSetting _showTextAsColumns;

    private readonly ToolbarIntSetting _maxMruItems;

    /// <summary>
    /// Fixed to FlagType.Anyone in the constructor; no argument changes it.
    /// </summary>
    private readonly FlagType _flag;

    private readonly string _pairing;

    /// <summary>
    /// Captured once at construction and passed unchanged to every child setting created there.
    /// </summary>
    private readonly bool _readOnly;

    #endregion Private Properties

    #region Public Properties

    public string Name => _name;
    public string Description => _description;
    public string Group => _group;
    public FlagType FeatureFlag => _flag;
    public string Pairing => _pairing;
    public bool ReadOnly => _readOnly;

    /// <summary>
    /// Outer footprint of a button with padding on both sides; with the defaults, 24 + 3 * 2 = 30.
    /// </summary>
    public int TotalButtonSize => ButtonSize + ButtonPadding * 2;

    /// <inheritdoc cref="ToolbarIntSetting"/>
    private ToolbarIntSetting PrivateButtonSize => _buttonSize;
    public int ButtonSize
    {
      get => PrivateButtonSize.Get();
      set => PrivateButtonSize.Set(value);
    }

    private ToolbarIntSetting PrivateSpacerSize => _spacerSize;
    public int SpacerSize
    {
      get => PrivateSpacerSize.Get();
      set => PrivateSpacerSize.Set(value);
    }

    private ToolbarIntSetting PrivateButtonPadding => _buttonPadding;
    public int ButtonPadding
    {
      get => PrivateButtonPadding.Get();
      set => PrivateButtonPadding.Set(value);
    }

    private ToolbarIntSetting PrivatePanelButtonSize => _panelButtonSize;
    public int PanelButtonSize
    {
      get => PrivatePanelButtonSize.Get();
      set => PrivatePanelButtonSize.Set(value);
    }

    private ToolbarEnumSetting PrivateCascade => _cascade;
    public CascadeStyle Cascade
    {
      // The enum setting is built from a member name string (its default is
      // CascadeStyle.AsPanel.ToString()), and the generic Get converts it back to CascadeStyle on
      // each read.
      get => PrivateCascade.Get<CascadeStyle>();
      set => PrivateCascade.Set(value);
    }

    private ToolbarIntSetting PrivateCascadeDelay => _cascadeDelay;
    public int CascadeDelay
    {
      get => PrivateCascadeDelay.Get();
      set => PrivateCascadeDelay.Set(value);
    }

    private ToolbarIntSetting PrivateMiddleMouseDelay => _middleMouseDelay;
    public int MiddleMouseDelay
    {
      get => PrivateMiddleMouseDelay.Get();
      set => PrivateMiddleMouseDelay.Set(value);
    }

    private ToolbarBoolSetting PrivateShowTextAsColumns => _showTextAsColumns;
    public bool ShowTextAsColumns
    {
      get => PrivateShowTextAsColumns.Get();
      set => PrivateShowTextAsColumns.Set(value);
    }

    private ToolbarIntSetting PrivateMaxMruItems => _maxMruItems;
    public int MaxMruItems
    {
      get => PrivateMaxMruItems.Get();
      set => PrivateMaxMruItems.Set(value);
    }

    #endregion

    #region Constructor

    public ToolbarButtonSettings(bool readOnly)
    {
      // Group and Pairing are set to empty strings, not null.
      _name = Localization.LocalizeString("Buttons", 4537);
      _description = Localization.LocalizeString("Settings for Button style, size and appearance", 4538);

      _group = string.Empty;
      _flag = FlagType.Anyone;
      _pairing = string.Empty;
      _readOnly = readOnly;

      // The default size is PanelButtonSizesMaximum, 24, which lies inside the 16..64 button
      // range; "ToolBarImageSize" is the key the setting uses in storage.
      _buttonSize = new ToolbarIntSetting(PanelButtonSizesMaximum, ButtonSizesMinimum, ButtonSizesMaximum,
        "ToolBarImageSize",
        Localization.LocalizeString("Button size", 4539),
        Localization.LocalizeString("Sets the Button Size", 4540),
        Localization.LocalizeString("Toolbar Buttons", 4541),
        readOnly);

      _spacerSize = new ToolbarIntSetting(4, SpacerSizesMinimum, SpacerSizesMaximum,
        "SpacerSize",
        Localization.LocalizeString("Spacer size", 4542),
        Localization.LocalizeString("Sets the Spacer Size", 4543),
        Localization.LocalizeString("Toolbar Buttons", 4544),
        readOnly);

      _buttonPadding = new ToolbarIntSetting(3, ButtonPaddingMinimum, ButtonPaddingMaximum,
        "ButtonPadding",
        Localization.LocalizeString("Button padding", 4545),
        Localization.LocalizeString("Sets the Button Padding", 4546),
        Localization.LocalizeString("Toolbar Buttons", 4547),
        readOnly);

      _panelButtonSize = new ToolbarIntSetting(16, PanelButtonSizesMinimum, PanelButtonSizesMaximum,
        "PanelButtonSize",
        Localization.LocalizeString("Button size", 4548),
        Localization.LocalizeString("Sets the size of the buttons at the top of panels", 5380),
        Localization.LocalizeString("Panel Buttons", 5381),
        readOnly);

      // TranslateCascadeStyle is passed in so the setting can turn stored enum names into
      // localized labels.
      _cascade = new ToolbarEnumSetting(
        CascadeStyle.AsPanel.ToString(),
        typeof(CascadeStyle),
        "Cascade",
        Localization.LocalizeString("Cascade style", 4551),
        Localization.LocalizeString("Sets the Cascade Style for overflowing Buttons and linked Menus", 4549),
        TranslateCascadeStyle,
        Localization.LocalizeString("Cascade", 4550),
        readOnly);

      // The object initializer marks this delay as milliseconds; its default of 400 sits inside
      // 100..10000, and the middle-mouse delay below uses the same default inside 300..3000.
      _cascadeDelay = new ToolbarIntSetting(400, CascadeDelayMinimum, CascadeDelayMaximum,
        "CascadeDelay",
        Localization.LocalizeString("Hold delay", 4554),
        Localization.LocalizeString("Sets the click and hold time for Cascade Panels", 4552),
        Localization.LocalizeString("Cascade", 4550),
        readOnly)
      {
        Unit = ToolbarIntSetting.Milliseconds
      };

      _middleMouseDelay = new ToolbarIntSetting(400, MiddleMouseDelayMinimum, MiddleMouseDelayMaximum,
        "MiddleMouseDelay",
        Localization.LocalizeString("Middle mouse hold delay", 4557),
        Localization.LocalizeString("Sets the click and hold time before releasing the middle mouse button runs the item under the cursor", 5021),
        Localization.LocalizeString("Mouse", 4553),
        readOnly)
      {
        Unit = ToolbarIntSetting.Milliseconds
      };

      _showTextAsColumns = new ToolbarBoolSetting(true,
        "ShowTextAsColumns",
        Localization.LocalizeString("Text buttons in columns", 4671),
        Localization.LocalizeString("Shows Toolbars displaying as ImageAndText or Text as columns.", 4555),
        Localization.LocalizeString("Display", 4556),
        readOnly,
        FlagType.Anyone,
        false);

      _maxMruItems = new ToolbarIntSetting(DefaultMaxMruItems, MinMruItemsValue, MaxMruItemsValue,
        "MaxMruItems",
        Localization.LocalizeString("Maximum MRU items", 4674),
        Localization.LocalizeString("Maximum buttons in the Most Recently Used Toolbar", 4558),
        Localization.LocalizeString("Display", 4559),
        readOnly);

      // Every child setting forwards to NotifyOnSettingChanged; without these subscriptions,
      // listeners on this record would miss changes made through the public properties.
      _buttonSize.SettingChanged += NotifyOnSettingChanged;
      _panelButtonSize.SettingChanged += NotifyOnSettingChanged;
      if (!readOnly)
      {
        // Only editable instances raise ThemeSettings.ThemeChanged, with a null sender, when the
        // panel button size changes. Because this handler is added after the forwarding one,
        // multicast order means listeners on this record hear about the change before the theme
        // event fires.
        _panelButtonSize.SettingChanged += (_, _) => ThemeSettings.ThemeChanged?.Invoke(null, EventArgs.Empty);
      }

      _spacerSize.SettingChanged += NotifyOnSettingChanged;
      _buttonPadding.SettingChanged += NotifyOnSettingChanged;
      _cascade.SettingChanged += NotifyOnSettingChanged;
      _cascadeDelay.SettingChanged += NotifyOnSettingChanged;
      _middleMouseDelay.SettingChanged += NotifyOnSettingChanged;
      _showTextAsColumns.SettingChanged += NotifyOnSettingChanged;
      _maxMruItems.SettingChanged += NotifyOnSettingChanged;
    }

    /// <summary>
    /// Returns a localized label for a stored cascade value. "AsMenu" gives "Menu" and "AsPanel"
    /// gives "Panel"; any other parsed member, or a string that does not parse, comes back
    /// unchanged.
    /// </summary>
    private string TranslateCascadeStyle(string arg)
    {
      if (System.Enum.TryParse(arg, out CascadeStyle cascadeStyle))
      {
        return cascadeStyle switch
        {
          CascadeStyle.AsMenu => Localization.LocalizeString("Menu", 5005),
          CascadeStyle.AsPanel => Localization.LocalizeString("Panel", 5006),
          _ => arg
        };
      }

      return arg;
    }

    #endregion

    #region Event Handling

    /// <summary>
    /// Re-raises with the original child setting as sender, so handlers see which setting changed
    /// rather than this record, together with its name.
    /// </summary>
    private void NotifyOnSettingChanged(object sender, string name)
    {
      SettingChanged?.Invoke(sender, name);
    }

    public event EventHandler<string> SettingChanged;

    #endregion
  }
}
