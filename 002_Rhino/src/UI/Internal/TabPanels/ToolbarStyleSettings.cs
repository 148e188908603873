/*
 * Holds the look of toolbars and tab panels as settings: one integer setting for the radius, plus
 * a dark and a light color setting for each role such as text, border, background, hover, pressed
 * and disabled. Each public color property reads the host's dark-mode flag at the moment it is
 * read and returns the value of the matching dark or light setting. Callers therefore get the
 * color for the current mode without tracking the mode themselves. The constructor records
 * metadata and read-only state, then calls Update. Update builds every backing setting afresh and
 * finally raises SettingChanged so subscribers can re-read values.
 */
namespace Rhino.UI.Internal.TabPanels {
  /// <summary>
  /// Group-level entry implementing IToolbarSetting. Its own Name, Description and FeatureFlag
  /// describe the whole style group, while each backing setting built in Update carries its own
  /// labels and flag.
  /// </summary>
  internal class ToolbarStyleSettings : IToolbarSetting {
    /// <summary>
    /// These metadata values are assigned only in the constructor. Update leaves them alone, so
    /// calling it again does not change them.
    /// </summary>
    public string Name { get; }
    public string Description { get; }
    /// <summary>
    /// Group and Pairing are set to empty strings, not null, so readers get a value without a null
    /// check.
    /// </summary>
    public string Group { get; }
    public string Pairing { get; }
    /// <summary>
    /// The group is flagged DeveloperOnly, while every color setting built in Update uses
    /// FlagType.Anyone. Only Radius shares the group's DeveloperOnly flag.
    /// </summary>
    public FlagType FeatureFlag { get; }
    /// <summary>
    /// Copied into every backing setting each time Update builds them, so it must hold its final
    /// value before Update runs.
    /// </summary>
    public bool ReadOnly { get; }

    /// <summary>
    /// Replaced by a new instance on every Update call, so other code should not keep a reference
    /// to it across calls.
    /// </summary>
    ToolbarIntSetting PrivateRadius { get; set; }

    /// <summary>
    /// Reads and writes go through whichever PrivateRadius instance is current. A value set here
    /// lives in that instance, and a later Update installs a new one built from the arguments
    /// written in Update.
    /// </summary>
    public int Radius {
      get { return PrivateRadius.Get(); }
      set { PrivateRadius.Set(value); }
    }

    /// <summary>
    /// Each color role keeps two settings, one for dark mode and one for light. Both are assigned
    /// by Update, and the public getter picks between them.
    /// </summary>
    ToolbarColorSetting PrivateTextDark { get; set; }
    ToolbarColorSetting PrivateTextLight { get; set; }
    /// <summary>
    /// RunningInDarkMode is read on every access, so the returned color follows a mode switch. A
    /// caller that stores the result keeps the color of whichever mode was active when it was read.
    /// </summary>
    public Eto.Drawing.Color Text => Rhino.Runtime.HostUtils.RunningInDarkMode
      ? PrivateTextDark.Get()
      : PrivateTextLight.Get();
    /// <summary>
    /// Unlike Text, these return one fixed variant regardless of the current mode.
    /// </summary>
    public Eto.Drawing.Color TextDark => PrivateTextDark.Get();
    public Eto.Drawing.Color TextLight => PrivateTextLight.Get();

    /// <summary>
    /// Has no setting of its own. It returns HighlightBackground, so it switches with dark mode
    /// through that property.
    /// </summary>
    public Eto.Drawing.Color HighlightedText => HighlightBackground;

    ToolbarColorSetting PrivateBorderDark { get; set; }
    ToolbarColorSetting PrivateBorderLight { get; set; }
    public Eto.Drawing.Color Border => Rhino.Runtime.HostUtils.RunningInDarkMode
      ? PrivateBorderDark.Get()
      : PrivateBorderLight.Get();
    public Eto.Drawing.Color BorderDark => PrivateBorderDark.Get();
    public Eto.Drawing.Color BorderLight => PrivateBorderLight.Get();

    /// <summary>
    /// Background offers only the mode-dependent getter; there is no separate dark or light
    /// accessor for it as there is for Text, Border and FrameBackground.
    /// </summary>
    ToolbarColorSetting PrivateBackgroundDark { get; set; }
    ToolbarColorSetting PrivateBackgroundLight { get; set; }
    public Eto.Drawing.Color Background => Rhino.Runtime.HostUtils.RunningInDarkMode
      ? PrivateBackgroundDark.Get()
      : PrivateBackgroundLight.Get();

    ToolbarColorSetting PrivateFrameBackgroundDark { get; set; }
    ToolbarColorSetting PrivateFrameBackgroundLight { get; set; }
    public Eto.Drawing.Color FrameBackground => Rhino.Runtime.HostUtils.RunningInDarkMode
      ? PrivateFrameBackgroundDark.Get()
      : PrivateFrameBackgroundLight.Get();
    /// <summary>
    /// Like TextDark and TextLight, these bypass the mode flag and always return the named variant.
    /// </summary>
    public Eto.Drawing.Color FrameBackgroundDark => PrivateFrameBackgroundDark.Get();
    public Eto.Drawing.Color FrameBackgroundLight => PrivateFrameBackgroundLight.Get();

    ToolbarColorSetting PrivateFrameEdgeDark { get; set; }
    ToolbarColorSetting PrivateFrameEdgeLight { get; set; }
    public Eto.Drawing.Color FrameEdge => Rhino.Runtime.HostUtils.RunningInDarkMode
      ? PrivateFrameEdgeDark.Get()
      : PrivateFrameEdgeLight.Get();

    ToolbarColorSetting PrivateEditBackgroundDark { get; set; }
    ToolbarColorSetting PrivateEditBackgroundLight { get; set; }
    public Eto.Drawing.Color EditBackground => Rhino.Runtime.HostUtils.RunningInDarkMode
      ? PrivateEditBackgroundDark.Get()
      : PrivateEditBackgroundLight.Get();

    ToolbarColorSetting PrivateListBackgroundDark { get; set; }
    ToolbarColorSetting PrivateListBackgroundLight { get; set; }
    public Eto.Drawing.Color ListBackground => Rhino.Runtime.HostUtils.RunningInDarkMode
      ? PrivateListBackgroundDark.Get()
      : PrivateListBackgroundLight.Get();

    ToolbarColorSetting PrivateHighlightBorderDark { get; set; }
    ToolbarColorSetting PrivateHighlightBorderLight { get; set; }
    public Eto.Drawing.Color HighlightBorder => Rhino.Runtime.HostUtils.RunningInDarkMode
      ? PrivateHighlightBorderDark.Get()
      : PrivateHighlightBorderLight.Get();

    /// <summary>
    /// This pair also backs HighlightedText, so changing either setting changes both properties.
    /// </summary>
    ToolbarColorSetting PrivateHighlightBackgroundDark { get; set; }
    ToolbarColorSetting PrivateHighlightBackgroundLight { get; set; }
    public Eto.Drawing.Color HighlightBackground => Rhino.Runtime.HostUtils.RunningInDarkMode
      ? PrivateHighlightBackgroundDark.Get()
      : PrivateHighlightBackgroundLight.Get();

    ToolbarColorSetting PrivateEnabledHoverBorderDark { get; set; }
    ToolbarColorSetting PrivateEnabledHoverBorderLight { get; set; }
    public Eto.Drawing.Color EnabledHoverBorder => Rhino.Runtime.HostUtils.RunningInDarkMode
      ? PrivateEnabledHoverBorderDark.Get()
      : PrivateEnabledHoverBorderLight.Get();

    ToolbarColorSetting PrivateEnabledHoverBackgroundDark { get; set; }
    ToolbarColorSetting PrivateEnabledHoverBackgroundLight { get; set; }
    public Eto.Drawing.Color EnabledHoverBackground => Rhino.Runtime.HostUtils.RunningInDarkMode
      ? PrivateEnabledHoverBackgroundDark.Get()
      : PrivateEnabledHoverBackgroundLight.Get();
    ToolbarColorSetting PrivateHoverBackgroundDark { get; set; }
    ToolbarColorSetting PrivateHoverBackgroundLight { get; set; }
    public Eto.Drawing.Color HoverBackground => Rhino.Runtime.HostUtils.RunningInDarkMode
      ? PrivateHoverBackgroundDark.Get()
      : PrivateHoverBackgroundLight.Get();

    ToolbarColorSetting PrivatePressedBorderDark { get; set; }
    ToolbarColorSetting PrivatePressedBorderLight { get; set; }
    public Eto.Drawing.Color PressedBorder => Rhino.Runtime.HostUtils.RunningInDarkMode
      ? PrivatePressedBorderDark.Get()
      : PrivatePressedBorderLight.Get();

    ToolbarColorSetting PrivatePressedBackgroundDark { get; set; }
    ToolbarColorSetting PrivatePressedBackgroundLight { get; set; }
    public Eto.Drawing.Color PressedBackground => Rhino.Runtime.HostUtils.RunningInDarkMode
      ? PrivatePressedBackgroundDark.Get()
      : PrivatePressedBackgroundLight.Get();

    ToolbarColorSetting PrivateDisabledTextDark { get; set; }
    ToolbarColorSetting PrivateDisabledTextLight { get; set; }
    public Eto.Drawing.Color DisabledText => Rhino.Runtime.HostUtils.RunningInDarkMode
      ? PrivateDisabledTextDark.Get()
      : PrivateDisabledTextLight.Get();

    ToolbarColorSetting PrivateDisabledBorderDark { get; set; }
    ToolbarColorSetting PrivateDisabledBorderLight { get; set; }
    public Eto.Drawing.Color DisabledBorder => Rhino.Runtime.HostUtils.RunningInDarkMode
      ? PrivateDisabledBorderDark.Get()
      : PrivateDisabledBorderLight.Get();

    ToolbarColorSetting PrivateDisabledBackgroundDark { get; set; }
    ToolbarColorSetting PrivateDisabledBackgroundLight { get; set; }
    public Eto.Drawing.Color DisabledBackground => Rhino.Runtime.HostUtils.RunningInDarkMode
      ? PrivateDisabledBackgroundDark.Get()
      : PrivateDisabledBackgroundLight.Get();

    /// <summary>
    /// Takes the current FrameBackground, keeps its red, green and blue, and sets alpha to 0.2.
    /// Because FrameBackground reads the dark-mode flag, Overlay follows the mode as well.
    /// </summary>
    public Eto.Drawing.Color Overlay => WithAlpha(FrameBackground, 0.2f);

    /// <summary>
    /// Builds a new Color from col's float red, green and blue and the given alpha, discarding
    /// col's own alpha. Eto color components are floats where 1 is fully opaque. For example,
    /// R=G=B=0.5 with A=1 becomes R=G=B=0.5 with A=0.2, a mostly transparent gray.
    /// </summary>
    public static Eto.Drawing.Color WithAlpha(Eto.Drawing.Color col, float alpha) {
      return new Eto.Drawing.Color(col.R, col.G, col.B, alpha);
    }

    /// <summary>
    /// Order matters here: ReadOnly is assigned before Update is called, because Update passes
    /// ReadOnly to every setting it builds. Calling Update earlier would build them all with the
    /// default false.
    /// </summary>
    public ToolbarStyleSettings(bool readOnly) {
      Name = Localization.LocalizeString("Style", 4560);
      Description = Localization.LocalizeString("Settings for general toolbar and tab panel styles", 4561);
      Group = string.Empty;
      Pairing = string.Empty;
      FeatureFlag = FlagType.DeveloperOnly;
      ReadOnly = readOnly;
      // No handler can be attached while the constructor runs, so the SettingChanged raised at the
      // end of this first Update reaches nobody. Only later Update calls notify subscribers.
      Update();
    }
    /// <summary>
    /// Can be called again after construction to rebuild every setting. The event is raised only
    /// after the last assignment, so handlers see the complete new set rather than a partial one.
    /// </summary>
    public void Update() {
      // The leading integers, the key "Radius" and the labels go straight to ToolbarIntSetting.
      // Radius is the only setting here built with FlagType.DeveloperOnly.
      PrivateRadius = new ToolbarIntSetting(
        4, 0, 20,
        "Radius",
        Localization.LocalizeString("Tab Radius", 4562),
        Localization.LocalizeString("The radii used in panels and dialogs", 4563),
        Localization.LocalizeString("Style", 4564),
        ReadOnly,
        FlagType.DeveloperOnly);

      // Unlike the other constructions, these two pass an explicit color built with FromArgb
      // first, plus an empty key string. FromArgb takes byte-range components, with 255 as full
      // alpha.
      PrivateHoverBackgroundDark = new ToolbarColorSetting(
        Eto.Drawing.Color.FromArgb(110, 110, 110, 255),
        true,
        "",
        Localization.LocalizeString("Hover Background", 4565),
        Localization.LocalizeString("Hover Background", 4566),
        "",
        ReadOnly,
        FlagType.Anyone);

      PrivateHoverBackgroundLight = new ToolbarColorSetting(
        Eto.Drawing.Color.FromArgb(175, 175, 175, 255),
        false,
        "",
        Localization.LocalizeString("Hover Background", 4567),
        Localization.LocalizeString("Hover Background", 4568),
        "",
        ReadOnly,
        FlagType.Anyone);

      // In every pair from here on, the leading bool is true for the Dark instance and false for
      // the Light one. Both instances of a pair share the same key string, so a pair differs only
      // in that flag and its labels.
      PrivateTextDark = new ToolbarColorSetting(
        true,
        "Content.Text.Enabled",
        Localization.LocalizeString("Text Dark", 4569),
        Localization.LocalizeString("Color of Text in dark mode", 4570),
        Localization.LocalizeString("Text", 4571),
        ReadOnly,
        FlagType.Anyone);

      PrivateTextLight = new ToolbarColorSetting(
        false,
        "Content.Text.Enabled",
        Localization.LocalizeString("Text Light", 4572),
        Localization.LocalizeString("Color of Text", 4573),
        Localization.LocalizeString("Text", 4574),
        ReadOnly,
        FlagType.Anyone);

      // "Frame.Edge" is also the key for FrameEdge, EditBackground and DisabledBorder, so those
      // four pairs are all built from one key with different labels.
      PrivateBorderDark = new ToolbarColorSetting(
        true,
        "Frame.Edge",
        Localization.LocalizeString("Border Dark", 4575),
        Localization.LocalizeString("Border color in dark mode", 4576),
        Localization.LocalizeString("Styling", 4577),
        ReadOnly,
        FlagType.Anyone);

      PrivateBorderLight = new ToolbarColorSetting(
        false,
        "Frame.Edge",
        Localization.LocalizeString("Border Light", 4578),
        Localization.LocalizeString("Border color", 4579),
        Localization.LocalizeString("Styling", 4580),
        ReadOnly,
        FlagType.Anyone);

      PrivateBackgroundDark = new ToolbarColorSetting(
        true,
        "Content.Background",
        Localization.LocalizeString("Background Dark", 4581),
        Localization.LocalizeString("Background color in dark mode", 4582),
        Localization.LocalizeString("Background", 4583),
        ReadOnly,
        FlagType.Anyone);

      PrivateBackgroundLight = new ToolbarColorSetting(
        false,
        "Content.Background",
        Localization.LocalizeString("Background Light", 4584),
        Localization.LocalizeString("Background color", 4585),
        Localization.LocalizeString("Background", 4586),
        ReadOnly,
        FlagType.Anyone);

      // FrameBackground is also the source of Overlay, so these two settings decide its red, green
      // and blue as well.
      PrivateFrameBackgroundDark = new ToolbarColorSetting(
        true,
        "Frame.Background",
        Localization.LocalizeString("Frame Background Dark", 4587),
        Localization.LocalizeString("Frame background in dark mode", 4588),
        Localization.LocalizeString("Background", 4589),
        ReadOnly,
        FlagType.Anyone);

      PrivateFrameBackgroundLight = new ToolbarColorSetting(
        false,
        "Frame.Background",
        Localization.LocalizeString("Frame Background Light", 4590),
        Localization.LocalizeString("Frame background", 4591),
        Localization.LocalizeString("Background", 4592),
        ReadOnly,
        FlagType.Anyone);

      PrivateFrameEdgeDark = new ToolbarColorSetting(
        true,
        "Frame.Edge",
        Localization.LocalizeString("Frame Edge Dark", 4593),
        Localization.LocalizeString("Frame edge in dark mode", 4594),
        Localization.LocalizeString("Edge", 4595),
        ReadOnly,
        FlagType.Anyone);

      PrivateFrameEdgeLight = new ToolbarColorSetting(
        false,
        "Frame.Edge",
        Localization.LocalizeString("Frame Edge Light", 4596),
        Localization.LocalizeString("Frame edge", 4597),
        Localization.LocalizeString("Edge", 4598),
        ReadOnly,
        FlagType.Anyone);

      PrivateEditBackgroundDark = new ToolbarColorSetting(
        true,
        "Frame.Edge",
        Localization.LocalizeString("Edit Background Dark", 4599),
        Localization.LocalizeString("Edit background in dark mode", 4600),
        Localization.LocalizeString("Background", 4601),
        ReadOnly,
        FlagType.Anyone);

      PrivateEditBackgroundLight = new ToolbarColorSetting(
        false,
        "Frame.Edge",
        Localization.LocalizeString("Edit Background Light", 4602),
        Localization.LocalizeString("Edit background", 4603),
        Localization.LocalizeString("Background", 4604),
        ReadOnly,
        FlagType.Anyone);

      PrivateListBackgroundDark = new ToolbarColorSetting(
        true,
        "Content.Entry.Enabled.Background",
        Localization.LocalizeString("List Background Dark", 4605),
        Localization.LocalizeString("List background in dark mode", 4606),
        Localization.LocalizeString("Background", 4607),
        ReadOnly,
        FlagType.Anyone);

      PrivateListBackgroundLight = new ToolbarColorSetting(
        false,
        "Content.Entry.Enabled.Background",
        Localization.LocalizeString("List Background Light", 4608),
        Localization.LocalizeString("List background", 4609),
        Localization.LocalizeString("Background", 4610),
        ReadOnly,
        FlagType.Anyone);

      // Built with the same key as the ListBackground pair above,
      // "Content.Entry.Enabled.Background", but with its own labels.
      PrivateHighlightBorderDark = new ToolbarColorSetting(
        true,
        "Content.Entry.Enabled.Background",
        Localization.LocalizeString("Highlight Border Dark", 4611),
        Localization.LocalizeString("Highlight border in dark mode", 4612),
        Localization.LocalizeString("Background", 4613),
        ReadOnly,
        FlagType.Anyone);

      PrivateHighlightBorderLight = new ToolbarColorSetting(
        false,
        "Content.Entry.Enabled.Background",
        Localization.LocalizeString("Highlight Border Light", 4614),
        Localization.LocalizeString("Highlight border", 4615),
        Localization.LocalizeString("Background", 4616),
        ReadOnly,
        FlagType.Anyone);

      PrivateHighlightBackgroundDark = new ToolbarColorSetting(
        true,
        "Frame.Highlight",
        Localization.LocalizeString("Highlight Background Dark", 4617),
        Localization.LocalizeString("Highlight background in dark mode", 4618),
        Localization.LocalizeString("Background", 4619),
        ReadOnly,
        FlagType.Anyone);

      PrivateHighlightBackgroundLight = new ToolbarColorSetting(
        false,
        "Frame.Highlight",
        Localization.LocalizeString("Highlight Background Light", 4620),
        Localization.LocalizeString("Highlight background", 4621),
        Localization.LocalizeString("Background", 4622),
        ReadOnly,
        FlagType.Anyone);

      // Here the name and the description passed in are the same localized text, each with its own
      // string number.
      PrivateEnabledHoverBorderDark = new ToolbarColorSetting(
        true,
        "Content.Button.EnabledHover.Border",
        Localization.LocalizeString("Content Enabled Hover Border Dark", 4623),
        Localization.LocalizeString("Content Enabled Hover Border Dark", 4624),
        Localization.LocalizeString("Background", 4625),
        ReadOnly,
        FlagType.Anyone);

      PrivateEnabledHoverBorderLight = new ToolbarColorSetting(
        false,
        "Content.Button.EnabledHover.Border",
        Localization.LocalizeString("Content Enabled Hover Border Light", 4626),
        Localization.LocalizeString("Content Enabled Hover Border Light", 4627),
        Localization.LocalizeString("Background", 4628),
        ReadOnly,
        FlagType.Anyone);

      PrivateEnabledHoverBackgroundDark = new ToolbarColorSetting(
        true,
        "Content.Button.EnabledHover.Background",
        Localization.LocalizeString("Content Enabled Hover Background Dark", 4629),
        Localization.LocalizeString("Content Enabled Hover Background Dark", 4630),
        Localization.LocalizeString("Background", 4631),
        ReadOnly,
        FlagType.Anyone);

      PrivateEnabledHoverBackgroundLight = new ToolbarColorSetting(
        false,
        "Content.Button.EnabledHover.Background",
        Localization.LocalizeString("Content Enabled Hover Background Light", 4632),
        Localization.LocalizeString("Content Enabled Hover Background Light", 4633),
        Localization.LocalizeString("Background", 4634),
        ReadOnly,
        FlagType.Anyone);

      PrivateHoverBackgroundDark = new ToolbarColorSetting(
        true,
        "Content.HighlightHover",
        Localization.LocalizeString("Hover Background Dark", 4635),
        Localization.LocalizeString("Hover background in dark mode", 4636),
        Localization.LocalizeString("Background", 4637),
        ReadOnly,
        FlagType.Anyone);

      PrivateHoverBackgroundLight = new ToolbarColorSetting(
        false,
        "Content.HighlightHover",
        Localization.LocalizeString("Hover Background Light", 4638),
        Localization.LocalizeString("Hover background", 4639),
        Localization.LocalizeString("Background", 4640),
        ReadOnly,
        FlagType.Anyone);

      // Both pressed settings and the disabled border use the localized group text "Borders",
      // while most other colors use "Background", "Text", "Styling" or "Edge".
      PrivatePressedBorderDark = new ToolbarColorSetting(
        true,
        "Content.Button.EnabledPressed.Border",
        Localization.LocalizeString("Pressed Border Dark", 4641),
        Localization.LocalizeString("Pressed border in dark mode", 4642),
        Localization.LocalizeString("Borders", 4643),
        ReadOnly,
        FlagType.Anyone);

      PrivatePressedBorderLight = new ToolbarColorSetting(
        false,
        "Content.Button.EnabledPressed.Border",
        Localization.LocalizeString("Pressed Border Light", 4644),
        Localization.LocalizeString("Pressed border", 4645),
        Localization.LocalizeString("Borders", 4646),
        ReadOnly,
        FlagType.Anyone);

      PrivatePressedBackgroundDark = new ToolbarColorSetting(
        true,
        "Frame.Button.Checked.Background",
        Localization.LocalizeString("Pressed Background Dark", 4647),
        Localization.LocalizeString("Pressed background in dark mode", 4648),
        Localization.LocalizeString("Background", 4649),
        ReadOnly,
        FlagType.Anyone);

      PrivatePressedBackgroundLight = new ToolbarColorSetting(
        false,
        "Frame.Button.Checked.Background",
        Localization.LocalizeString("Pressed Background Light", 4650),
        Localization.LocalizeString("Pressed background", 4651),
        Localization.LocalizeString("Background", 4652),
        ReadOnly,
        FlagType.Anyone);

      PrivateDisabledTextDark = new ToolbarColorSetting(
        true,
        "Content.Text.Disabled",
        Localization.LocalizeString("Disabled Text Dark", 4653),
        Localization.LocalizeString("Disabled text color in dark mode", 4654),
        Localization.LocalizeString("Text", 4655),
        ReadOnly,
        FlagType.Anyone);

      PrivateDisabledTextLight = new ToolbarColorSetting(
        false,
        "Content.Text.Disabled",
        Localization.LocalizeString("Disabled Text Light", 4656),
        Localization.LocalizeString("Disabled text color", 4657),
        Localization.LocalizeString("Text", 4658),
        ReadOnly,
        FlagType.Anyone);

      PrivateDisabledBorderDark = new ToolbarColorSetting(
        true,
        "Frame.Edge",
        Localization.LocalizeString("Disabled Border Dark", 4659),
        Localization.LocalizeString("Disabled border in dark mode", 4660),
        Localization.LocalizeString("Borders", 4661),
        ReadOnly,
        FlagType.Anyone);

      PrivateDisabledBorderLight = new ToolbarColorSetting(
        false,
        "Frame.Edge",
        Localization.LocalizeString("Disabled Border Light", 4662),
        Localization.LocalizeString("Disabled border", 4663),
        Localization.LocalizeString("Borders", 4664),
        ReadOnly,
        FlagType.Anyone);

      // Shares the key "Content.Background" with the Background pair built earlier.
      PrivateDisabledBackgroundDark = new ToolbarColorSetting(
        true,
        "Content.Background",
        Localization.LocalizeString("Disabled Background Dark", 4665),
        Localization.LocalizeString("Disabled background in dark mode", 4666),
        Localization.LocalizeString("Background", 4667),
        ReadOnly,
        FlagType.Anyone);

      PrivateDisabledBackgroundLight = new ToolbarColorSetting(
        false,
        "Content.Background",
        Localization.LocalizeString("Disabled Background Light", 4668),
        Localization.LocalizeString("Disabled background", 4669),
        Localization.LocalizeString("Background", 4670),
        ReadOnly,
        FlagType.Anyone);

      // Raised once per Update, after all settings are replaced. The sender is this object and the
      // name is always the fixed "ToolbarStyleSettings", not the name of a single setting.
      // Handlers cannot tell which value changed and should re-read everything they use.
      NotifyOnSettingChanged(this, "ToolbarStyleSettings");
    }
    /// <summary>
    /// The null-conditional invoke makes raising the event with no subscribers do nothing.
    /// </summary>
    void NotifyOnSettingChanged(object sender, string name) {
      SettingChanged?.Invoke(sender, name);
    }
    /// <summary>
    /// Handlers receive the sender and a name string. This class only ever passes the group-wide
    /// name, from the end of Update.
    /// </summary>
    public event System.EventHandler<string> SettingChanged;
  }
}
