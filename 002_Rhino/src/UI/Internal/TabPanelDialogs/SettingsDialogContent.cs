/*
 * Builds the content of the toolbar settings dialog. It reads the setting sections of
 * ToolbarSettings.Instance by reflection and wraps each visible setting in a small ISetting
 * record. It groups those records into Section, Group and Row objects and lays each section out as
 * a tab page, whose editor controls write straight back through the records' setter delegates.
 * Preview controls for tabs, buttons and tooltips register refresh callbacks in Updates, and these
 * run on every ToolbarSettings.SettingChanged while the panel is loaded. A snapshot of all setting
 * values is taken at construction, and RevertSettings writes that snapshot back and refreshes the
 * older UI.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanelForms;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Flex;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Color = Eto.Drawing.Color;

namespace Rhino.UI.Internal.TabPanelDialogs
{
    /// <summary>
    /// The content of the tab panel settings dialog
    /// </summary>
    class SettingsDialogContent : Panel
    {
        /// <summary>
        /// Passed to the OptionsList constructor in GenerateSettingsContent as the spacing between
        /// its sections.
        /// </summary>
        const int SectionSpacing = 10;
        /// <summary>
        /// Supplies the current workspace for the tab preview and is handed to every FlexiContainer
        /// built here.
        /// </summary>
        UIInstance Instance { get; }

        public Dictionary<string, IToolbarSetting> SectionSettings { get; } = new Dictionary<string, IToolbarSetting>();

        /// <summary>
        /// Filled by GetSettingsData with one entry per settings category that has at least one
        /// visible setting; InitLayout turns each entry into one tab page, in list order.
        /// </summary>
        List<Section> Sections { get; } = new List<Section>();

        /// <summary>
        /// Refresh callbacks added by the preview builders; SettingChanged runs them in the order
        /// they were added.
        /// </summary>
        List<Action> Updates { get; } = new List<Action>();

        /// <summary>
        /// Snapshot keyed by each setting's SettingKey, holding the boxed value its Get returned;
        /// RevertSettings and the literal-key lookups in it unbox these values by type.
        /// </summary>
        Dictionary<string, object> BackedupSettings { get; } = new Dictionary<string, object>();

        /// <summary>
        /// The order matters: GetSettingsData must fill Sections before InitLayout reads them, and
        /// the snapshot is taken last, once all controls exist.
        /// </summary>
        public SettingsDialogContent(UIInstance instance)
        {
            Instance = instance;

            GetSettingsData();

            InitLayout();

            InitBindings();

            BackupSettings();
        }

        /// <summary>
        /// The changed key in e is ignored, so every registered preview refreshes on any setting
        /// change, whichever setting it was.
        /// </summary>
        void SettingChanged(object? sender, string e)
        {
            foreach (var updateAction in Updates)
            {
                updateAction();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The handler is removed before it is added, so a second OnLoad does not attach it
            // twice; the event is reached through the type, and OnUnLoad detaches it so the event
            // stops calling this panel once it is gone.
            ToolbarSettings.SettingChanged -= SettingChanged;
            ToolbarSettings.SettingChanged += SettingChanged;
        }

        protected override void OnUnLoad(EventArgs e)
        {
            ToolbarSettings.SettingChanged -= SettingChanged;

            base.OnUnLoad(e);
        }

        /// <summary>
        /// Walks the same reflection path as BackupSettings: the public instance properties of
        /// ToolbarSettings.Instance that hold an IToolbarSetting section, then each section's
        /// non-public instance properties that hold an IToolbarSetting. Each setting found is
        /// written back from the snapshot, and any setting with no snapshot entry of the expected
        /// type is left as it is.
        /// </summary>
        public void RevertSettings()
        {
            // Read before anything is written back, so ThemeChanged can be raised further down
            // only when the revert actually changed the panel button size.
            var tabHeight = ToolbarSettings.Instance.Buttons.PanelButtonSize;
            foreach (var prop in ToolbarSettings.Instance.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                if (prop.GetValue(ToolbarSettings.Instance) is not IToolbarSetting section) continue;
                foreach (var subProp in section.GetType().GetProperties(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
                {
                    if (subProp.GetValue(section) is not IToolbarSetting setting) continue;
                    switch (setting)
                    {
                        // Each when clause requires both a snapshot entry for the key and a boxed
                        // value of the matching type; otherwise control falls to the default case
                        // and the setting is untouched.
                        case ToolbarIntSetting intSetting when BackedupSettings.TryGetValue(intSetting.SettingKey, out var val) && val is int oldValue:
                            intSetting.Settings.SetInteger(intSetting.SettingKey, oldValue);
                            break;

                        case ToolbarDoubleSetting doubleSetting when BackedupSettings.TryGetValue(doubleSetting.SettingKey, out var val) && val is double oldValue:
                            doubleSetting.Settings.SetDouble(doubleSetting.SettingKey, oldValue);
                            break;

                        case ToolbarBoolSetting boolSetting when BackedupSettings.TryGetValue(boolSetting.SettingKey, out var val) && val is bool oldValue:
                            boolSetting.Settings.SetBool(boolSetting.SettingKey, oldValue);
                            break;

                        case ToolbarColorSetting colorSetting when BackedupSettings.TryGetValue(colorSetting.SettingKey, out var val) && val is Color oldValue:
                            // The snapshot holds an Eto color but SetColor receives a
                            // System.Drawing.Color, so the value is carried across as its packed
                            // ARGB integer.
                            colorSetting.Settings.SetColor(colorSetting.SettingKey, System.Drawing.Color.FromArgb(oldValue.ToArgb()));
                            break;

                        // Enum snapshots are stored as the member name string, so the stored
                        // string is compared with each member's ToString to find the value to set.
                        case ToolbarEnumSetting enumSetting when BackedupSettings.TryGetValue(enumSetting.SettingKey, out var val):
                        {
                            switch (val)
                            {
                                case string enumString:
                                    // Any exception raised while enumerating or setting is
                                    // swallowed, which leaves that enum setting at its current
                                    // value.
                                    try
                                    {
                                        var vals = enumSetting.EnumType.GetEnumValues().Cast<object>();
                                        // The loop variable is dynamic, so the SetEnumValue call
                                        // is bound at run time against the boxed member's actual
                                        // enum type.
                                        foreach (dynamic v in vals)
                                        {
                                            if (!string.Equals(v.ToString(), enumString))
                                            {
                                                continue;
                                            }
                                            enumSetting.Settings.SetEnumValue(enumSetting.SettingKey, v);
                                        }
                                    }
                                    catch { }
                                    break;
                            }
                            break;
                        }
                        default:
                            break;
                    }
                }
            }

            // The current tab values act as defaults and are replaced only by snapshot entries
            // found under these literal keys; the combined result goes to the older UI refresh.
            var tabsLocked = ToolbarSettings.Instance.Tabs.LockLayout;
            var hideSingleTabWhenDocked = ToolbarSettings.Instance.Tabs.HideSingleTabWhenDocked;
            var tabIconSize = ToolbarSettings.Instance.Tabs.TabIconSize;
            var floatingTabStyle = ToolbarSettings.Instance.Tabs.FloatingTabStyle;
            var dockedTopBottomTabStyle = ToolbarSettings.Instance.Tabs.DockedTopBottomTabStyle;
            var dockedSideTabStyle = ToolbarSettings.Instance.Tabs.DockedSideTabStyle;

            // The casts assume the snapshot holds exactly a bool or an int under these keys, as
            // BackupSettings stores them from Get.
            if (BackedupSettings.TryGetValue("LockDockedWindows", out var one))
            {
                tabsLocked = (bool)one;
            }
            if (BackedupSettings.TryGetValue("HideSingleToolBarTab", out var two))
            {
                hideSingleTabWhenDocked = (bool)two;
            }
            if (BackedupSettings.TryGetValue("TabIconSize", out var three))
            {
                tabIconSize = (int)three;
            }
            // The "as string" cast yields null for a non-string entry, and Enum.TryParse fails on
            // null, so the current style is kept.
            if (BackedupSettings.TryGetValue("FloatingTabStyle", out var four) && Enum.TryParse<TabDisplayStyle>(four as string, out var ft))
            {
                floatingTabStyle = ft;
            }
            if (BackedupSettings.TryGetValue("DockedTopBottomTabStyle", out var five) && Enum.TryParse<TabDisplayStyle>(five as string, out var dtbts))
            {
                dockedTopBottomTabStyle = dtbts;
            }
            if (BackedupSettings.TryGetValue("DockedSideTabStyle", out var six) && Enum.TryParse<TabDisplayStyle>(six as string, out var dsts))
            {
                dockedSideTabStyle = dsts;
            }
			// Pushes the restored tab values into the older UI first, then refreshes its icons.
			OldCodeExtensions.RefreshOldUiSettings(tabsLocked, hideSingleTabWhenDocked, tabIconSize, floatingTabStyle, dockedTopBottomTabStyle, dockedSideTabStyle);
            OldCodeExtensions.RefreshIcons();
            var newTabHeight = ToolbarSettings.Instance.Buttons.PanelButtonSize;
            // Worked example: a PanelButtonSize of 24 before the revert and 32 after it raises
            // ThemeChanged once with a null sender; when the sizes are equal, nothing is raised.
            if (newTabHeight != tabHeight)
            {
                ThemeSettings.ThemeChanged?.Invoke(null, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Cleared first, so each call replaces the snapshot rather than merging into it. Only the
        /// setting types matched below are stored, and any other IToolbarSetting is skipped; the
        /// generic Guid case is tested only after the concrete int, double and bool cases.
        /// </summary>
        void BackupSettings()
        {
            BackedupSettings.Clear();
            foreach (var prop in ToolbarSettings.Instance.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                if (prop.GetValue(ToolbarSettings.Instance) is not IToolbarSetting section) continue;
                foreach (var subProp in section.GetType().GetProperties(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
                {
                    if (subProp.GetValue(section) is not IToolbarSetting setting) continue;
                    switch (setting)
                    {
                        case ToolbarIntSetting intSetting:
                            BackedupSettings[intSetting.SettingKey] = intSetting.Get();
                            break;

                        case ToolbarDoubleSetting doubleSetting:
                            BackedupSettings[doubleSetting.SettingKey] = doubleSetting.Get();
                            break;

                        case ToolbarBoolSetting boolSetting:
                            BackedupSettings[boolSetting.SettingKey] = boolSetting.Get();
                            break;

                        case IToolbarSetting<Guid> guidSetting:
                            BackedupSettings[guidSetting.SettingKey] = guidSetting.Get();
                            break;

                        case ToolbarColorSetting colorSetting:
                            BackedupSettings[colorSetting.SettingKey] = colorSetting.Get();
                            break;

                        case ToolbarEnumSetting enumSetting:
                            BackedupSettings[enumSetting.SettingKey] = enumSetting.Get();
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds Sections from ToolbarSettings.Instance: it picks the known section properties,
        /// keeps the settings whose feature flag allows them, wraps each in an ISetting record and
        /// arranges the records into groups and rows for layout.
        /// </summary>
        private void GetSettingsData()
        {
            foreach (var prop in ToolbarSettings.Instance.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                // Only these property names become sections, and Style is included only when
                // UseNewWindowLayouts is set; every other property maps to null and is skipped.
                IToolbarSetting? setting = prop.Name switch
                {
                    "Tabs" => ToolbarSettings.Instance.Tabs,
                    "Style" when ToolbarSettings.UseNewWindowLayouts => ToolbarSettings.Instance.Style,
                    "Buttons" => ToolbarSettings.Instance.Buttons,
                    "ToolTips" => ToolbarSettings.Instance.ToolTips,
                    "Accessibility" => ToolbarSettings.Instance.Accessibility,
                    "Windows" => ToolbarSettings.Instance.Windows,
                    _ => null
                };
                if (setting is null)
                {
                    continue;
                }

                var settingsList = new List<ISetting>();
                // Section settings are read from non-public instance properties, the same way
                // BackupSettings and RevertSettings read them.
                foreach (var subProp in setting.GetType().GetProperties(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
                {
                    if (subProp is null)
                    {
                        continue;
                    }
                    if (subProp?.GetValue(setting) is not IToolbarSetting isetting) continue;

                    // Anyone always shows; the combined flag requires both conditions to hold; any
                    // other flag value, including other combinations, hides the setting.
                    bool show = isetting.FeatureFlag switch
                    {
                        FlagType.Anyone => true,
                        FlagType.DeveloperOnly => RhinoApp.IsLoggedInAsTelteRaUser,
                        FlagType.UseNewWindowLayout => ToolbarSettings.UseNewWindowLayouts,
                        FlagType.UseNewWindowLayout | FlagType.DeveloperOnly => ToolbarSettings.UseNewWindowLayouts && RhinoApp.IsLoggedInAsTelteRaUser,
                        _ => false
                    };
                    if (!show)
                    {
                        continue;
                    }

                    // Each record is given the setting's own Set method as its setter; the enum
                    // setter converts the chosen Enum to its name string before calling Set.
                    ISetting? newSetting = isetting switch
                    {
                        ToolbarBoolSetting Bool => new ToggleSetting(Bool, Bool.Set),
                        ToolbarDoubleSetting Double => new DoubleSetting(Double, Double.Set),
                        ToolbarIntSetting Int => new IntSetting(Int, Int.Set),
                        ToolbarColorSetting Colour => new ColourSetting(Colour, Colour.Set),
                        ToolbarEnumSetting Enum => new EnumSetting(Enum, (e) => Enum.Set(e.ToString()), Enum.EnumType),
                        _ => null
                    };
                    if (newSetting is not null)
                    {
                        settingsList.Add(newSetting);
                    }
                }
                // A section whose settings are all hidden or of unsupported types gets no tab.
                if (settingsList.Count == 0)
                {
                    continue;
                }

                // Settings with an empty Group each get a fresh Guid key, so each lands alone in a
                // group whose name is then set to empty; Pairing is split into rows the same way.
                // Example: A and B in Group "X" with Pairing "P", and C with no group, give group
                // "X" holding one row [A, B] and an unnamed group holding row [C]. GroupBy keeps
                // first-appearance order.
                var allGroups = settingsList
                    .GroupBy(s =>
                    {
                        if (!string.IsNullOrEmpty(s.Group)) return s.Group;
                        return Guid.NewGuid().ToString();
                    })
                    .Select(g => new Group(g.Any(s => !string.IsNullOrEmpty(s.Group)) ? g.Key : string.Empty, g
                      .GroupBy(s =>
                      {
                          if (!string.IsNullOrEmpty(s.Pairing)) return s.Pairing;
                          return Guid.NewGuid().ToString();
                      })
                      .Select(p => new Row(p.Any(s => !string.IsNullOrEmpty(s.Pairing)) ? p.Key : string.Empty, p.ToList())).
                      ToList()))
                    .ToList();

                var newSec = new Section(setting.Name, setting.Description, allGroups);
                // Only the Tabs, Buttons and ToolTips sections get a preview above their options,
                // and each builder may still return null.
                newSec.DisplayControl = prop.Name switch
                {
                    "Tabs" => TabDisplayControl(),
                    "Buttons" => ButtonDisplayControl(),
                    "ToolTips" => ToolTipDisplayControl(),
                    _ => null
                };
                Sections.Add(newSec);
            }
        }

        /// <summary>
        /// Returns null unless new window layouts are on and the current workspace has a
        /// NewToolbarGroup child. Otherwise it shows a copy of that group in a FlexiContainer whose
        /// interactions are all off except mouse-over, and it registers a callback that resizes and
        /// redraws the preview when settings change.
        /// </summary>
        RoundedPanel? TabDisplayControl()
        {
            if (!ToolbarSettings.UseNewWindowLayouts)
            {
                return null;
            }
            var ws = Instance.CurrentWorkspace;
            if (ws is null)
            {
                return null;
            }
            if (!ws.TryGetChild<NewToolbarGroup>(out var tabGroup))
            {
                return null;
            }
            var flexi = new FlexiContainer(Instance)
            {
                PermanentForceRecalc = true,
                Options = new InteractivityOptions()
                {
                    AllowActions = false,
                    AllowClick = false,
                    AllowDrag = false,
                    AllowKeyPresses = false,
                    AllowMenus = false,
                    AllowSelectItems = false,
                    AllowToolTips = false,
                    AllowMouseOver = true,
                }
            };
            // The child is a copy from ReturnCopy, so the preview container is given its own group
            // object rather than the one held by the workspace.
            flexi.SetChild(tabGroup.ReturnCopy(true, true));
            var panel = new RoundedPanel()
            {
                Content = flexi,
                FillColor = Eto.Drawing.Colors.Transparent,
                BorderColor = Eto.Drawing.Colors.Transparent,
            };
            // Height equals the total button size, plus the tab height, plus the panel's vertical
            // padding; the same formula is run again in the update callback so the preview follows
            // size changes.
            panel.Height = ToolbarSettings.Instance.Buttons.TotalButtonSize + ToolbarSettings.Instance.Tabs.TabHeight + ((Panel)panel).Padding.Vertical;
            Updates.Add(() =>
            {
                panel.Height = ToolbarSettings.Instance.Buttons.TotalButtonSize + ToolbarSettings.Instance.Tabs.TabHeight + ((Panel)panel).Padding.Vertical;
                flexi.Height = panel.Height;
                // The invalidate is queued to run later on the UI thread instead of inside this
                // callback, after the new heights have been assigned.
                Application.Instance.AsyncInvoke(() =>
                {
                    flexi.Invalidate(true, true);
                });
            });
            return panel;
        }

        /// <summary>
        /// Takes the first item in the default RUI file that has a non-empty link Id and an icon at
        /// the current button size for the current light or dark mode. It shows three copies of
        /// that item, as bitmap, text and bitmap with text, on a fresh toolbar. Returns null when
        /// no default file or no such item exists.
        /// </summary>
        RoundedPanel? ButtonDisplayControl()
        {
            if (!RuiCache.GlobalInstance.TryGetDefaultRuiFile(out var file))
            {
                return null;
            }
            var items = new List<ToolbarItem>();
            var buttonFound = false;
            foreach (var tabBar in file.Toolbars)
            {
                // Once a usable item is found, buttonFound breaks both loops, so only one source
                // item is used.
                if (buttonFound)
                {
                    break;
                }
                foreach (ToolbarItem toolbarItem in tabBar.Items)
                {
                    if (buttonFound)
                    {
                        break;
                    }
                    if (toolbarItem.Link.Id == Guid.Empty)
                    {
                        continue;
                    }
                    if (toolbarItem.Icon.GetIcon(ToolbarSettings.Instance.Buttons.ButtonSize, Rhino.Runtime.HostUtils.RunningInDarkMode) is null)
                    {
                        continue;
                    }
                    var itemClone = (ToolbarItem)toolbarItem.ReturnCopy(true, true);
                    itemClone.DisplayStyle = ButtonDisplayMode.Bitmap;
                    items.Add(itemClone);
                    var textClone = (ToolbarItem)toolbarItem.ReturnCopy(true, true);
                    textClone.DisplayStyle = ButtonDisplayMode.Text;
                    textClone.Id = Guid.NewGuid();
                    items.Add(textClone);
                    var bitmapAndTextClone = (ToolbarItem)toolbarItem.ReturnCopy(true, true);
                    bitmapAndTextClone.DisplayStyle = ButtonDisplayMode.BitmapAndText;
                    bitmapAndTextClone.Id = Guid.NewGuid();
                    items.Add(bitmapAndTextClone);
                    buttonFound = true;
                }
            }

            if (items.Count <= 0)
            {
                return null;
            }

            var flexi = new FlexiContainer(Instance)
            {
                Options = new InteractivityOptions()
                {
                    AllowActions = false,
                    AllowClick = false,
                    AllowDrag = false,
                    AllowKeyPresses = false,
                    AllowMenus = false,
                    AllowSelectItems = false,
                    AllowToolTips = false,
                }
            };
            var newToolbar = new NewToolBar(Guid.NewGuid());
            // Separators go between items but not after the last one, so three copies give five
            // entries: item, separator, item, separator, item.
            for (int i = 0; i < items.Count; i++)
            {
                ToolbarItem? item = items[i];
                // Every copy gets a fresh Id before being added, so none shares an Id with another
                // copy or with its source item.
                item.Id = Guid.NewGuid();
                newToolbar.TryAdd(item);
                if (i < items.Count - 1)
                {
                    newToolbar.TryAdd(new ToolbarItem(Guid.NewGuid()) { Style = ButtonStyle.Separator });
                }
            }
            flexi.SetChild(newToolbar);
            // The container and the panel use the same fixed width of 360.
            flexi.Width = 360;

            var panel = new RoundedPanel()
            {
                Content = flexi,
                FillColor = Eto.Drawing.Colors.Transparent,
                BorderColor = Eto.Drawing.Colors.Transparent,
                Width = 360
            };
            // Unlike the tab preview, no tab height is added because this preview shows only a
            // toolbar; the update callback recomputes this height and redraws.
            panel.Height = ToolbarSettings.Instance.Buttons.TotalButtonSize + ((Panel)panel).Padding.Vertical;
            Updates.Add(() =>
            {
                panel.Height = ToolbarSettings.Instance.Buttons.TotalButtonSize + ((Panel)panel).Padding.Vertical;
                flexi.Invalidate(true, true);
            });
            return panel;
        }

        /// <summary>
        /// Fills the tooltip preview with fixed sample text and shortcuts. The divider and extra
        /// information follow ShowExtra, and title case is applied only to the second row's label
        /// when TitleCase is set. Rows are indexed directly, so the contents must hold at least two
        /// ToolTipRow rows.
        /// </summary>
        private static void UpdateVisibility(ToolTipFormContents contents)
        {
            contents.Divider.Visible = ToolbarSettings.Instance.ToolTips.ShowExtra;
            contents.ExtraInformation.Visible = ToolbarSettings.Instance.ToolTips.ShowExtra;
            contents.ExtraInformation.Text = Localization.LocalizeString("There is some extra information here about this item that will display if you hover for a while longer", 4853);

            var rows = contents.RowContainer().Rows.OfType<ToolTipRow>().ToArray();
            rows[0].Label.Text = Localization.LocalizeString("Save", 4854);
            rows[0].Alias.Text = "S";
            rows[1].Label.Text = Localization.LocalizeString("Export selected objects...", 4855);
            rows[1].Alias.Text = "E";
            if (ToolbarSettings.Instance.ToolTips.TitleCase)
            {
                rows[1].Label.Text = ToolTipForm.TitleCaseString(Localization.LocalizeString("Export selected objects...", 4856));
            }

            // On macOS the shortcuts use the Application modifier and elsewhere Control, for
            // example Application+S versus Control+S for the first row.
            rows[0].Shortcut.Text = (Current.OS == OS.OSX ? (Keys.Application | Keys.S) : (Keys.Control | Keys.S)).ToShortcutString(" ");
            rows[1].Shortcut.Text = (Current.OS == OS.OSX ? (Keys.Application | Keys.Shift | Keys.S) : (Keys.Control | Keys.Shift | Keys.S)).ToShortcutString(" ");
            rows[1].Visible = true;
            rows[0].Visible = true;
        }

        /// <summary>
        /// Builds the tooltip preview at a fixed height of 120 and registers two updates: one
        /// re-applies the preview text and visibility, the other refreshes the older UI's icons on
        /// every setting change.
        /// </summary>
        private Control ToolTipDisplayControl()
        {
            var contents = new ToolTipFormContents();
            contents.Width = 360;
            UpdateVisibility(contents);
            Updates.Add(() =>
            {
                UpdateVisibility(contents);
            });
            Updates.Add(RefreshIcons);
            var layout = new DynamicLayout() { Height = 120 };
            layout.BeginVertical(xscale: true, yscale: true);
            // The tooltip contents are auto-sized and centred, with an expanding space below them
            // taking up the rest of the height.
            layout.Add(TableLayout.AutoSized(contents, centered: true), false, false);
            layout.AddSpace(true, true);
            layout.EndVertical();
            return layout;
        }

        private static void RefreshIcons()
        {
			OldCodeExtensions.RefreshIcons();
        }

        void InitBindings()
        {
        }

        /// <summary>
        /// One tab page per section, labelled with the section name and using its description as
        /// the tooltip; the handler on tab changes redraws the previews on the newly selected page.
        /// </summary>
        private void InitLayout()
        {
            var tabControl = new TabControl();
            foreach (var section in Sections)
            {
                var tab = new TabPage(GenerateSettingsContent(section))
                {
                    Text = section.Name,
                    ToolTip = section.Description
                };
                tabControl.Pages.Add(tab);
            }
            tabControl.SelectedIndexChanged += InvalidatePage;
            Content = tabControl;
        }

        /// <summary>
        /// Looks up this panel's TabControl and queues a full invalidate of each FlexiContainer
        /// found in the selected page, so a preview that was hidden is redrawn once its tab is
        /// shown.
        /// </summary>
        void InvalidatePage(object sender, EventArgs e)
        {
            foreach (var child in FindChild<TabControl>().SelectedPage.Children.OfType<FlexiContainer>())
            {
                Application.Instance.AsyncInvoke(() => child.Invalidate(true, true));
            }
        }

        /// <summary>
        /// Lays out one tab: an optional preview, then a scrollable OptionsList with one row per
        /// setting row, then a row that sends the user to the Toolbar command. Where that last row
        /// sits depends on the OS.
        /// </summary>
        static Control GenerateSettingsContent(Section section)
        {
            var grid = new DynamicLayout();
            grid.BeginVertical(padding: new Padding(4), spacing: new Size(8, 8));

            var optionsList = new OptionsList(false, SectionSpacing);
            // On macOS the options list is fixed at 360 wide and centred by the expanding cells
            // added further down.
            if (Current.OS == OS.OSX)
            {
                optionsList.Width = 360;
            }
            // The preview sits centred between null spacers above the scrollable area, and an
            // unnamed section is added to the options list after it.
            if (section.DisplayControl is not null)
            {
                grid.AddSeparateRow(null, section.DisplayControl, null);
                optionsList.AddSection(string.Empty, 0);
            }

            // On Windows the scrollable region ends before the customize row is added, so that row
            // stays outside the scroll area; on other systems it is added inside the scroll area.
            grid.BeginScrollable(BorderType.None, Eto.Drawing.Padding.Empty, new Size(8, 8), true, true);
            foreach (var group in section.Groups)
            {
                optionsList.AddSection(group.Name, 0);
                foreach (var row in group.Rows)
                {
                    // A single-setting row gets an editor chosen by record type. A row with
                    // several settings is handled only when its first setting is a colour, through
                    // the light and dark pair layout; any other multi-setting row adds no control.
                    if (row.Settings.Count == 1)
                    {
                        bool success = row.Settings[0] switch
                        {
                            ToggleSetting setting => GetToggleSettingRow(optionsList, setting),
                            IntSetting setting => GetIntSettingRow(optionsList, setting),
                            DoubleSetting setting => GetDoubleSettingRow(optionsList, setting),
                            ColourSetting setting => GetColourSettingRow(optionsList, setting),
                            EnumSetting setting => GetEnumSettingRow(optionsList, setting),
                            _ => false
                        };
                    }
                    else
                    {
                        switch (row.Settings[0])
                        {
                            case ColourSetting setting:
                                GetLightDarkPairRow(optionsList, row);
                                break;
                        }
                    }
                }
            }

            var editor = new DynamicLayout
            {
                Padding = Eto.Drawing.Padding.Empty
            };

            editor.BeginHorizontal();
            if (Current.OS == OS.OSX)
            {
                editor.Add(null, true, true);
            }
            editor.Add(optionsList, false, false);
            if (Current.OS == OS.OSX)
            {
                editor.Add(null, true, true);
            }
            editor.EndHorizontal();
            grid.Add(editor, true, false);
            grid.Add(null, true, true);

            // Clicking the button runs OpenToolbar, which closes this dialog before the Toolbar
            // command starts.
            var button = new Button(OpenToolbar) { Text = Localization.LocalizeString("Customize toolbars", 5648) };
            var bubble = new Label()
            {
                Text = Localization.LocalizeString("Toolbar customization has moved to the Toolbar command.", 5649),
                Wrap = WrapMode.Word,
                VerticalAlignment = VerticalAlignment.Top,
            };
            var customizeRow = new TableLayout()
            {
                Spacing = new Eto.Drawing.Size(8, 0),
            };
            customizeRow.Rows.Add(new TableRow()
            {
                Cells =
                {
                    new TableCell(bubble, true),
                    button
                }
            });
            if (Current.OS == OS.Windows)
            {
                grid.EndScrollable();
                grid.Add(customizeRow);
            }
            else
            {
                // Null entries on both sides centre the customize row in the space available.
                grid.AddSeparateRow(null, null, false, false, new List<Control> { null, customizeRow, null });
                grid.EndScrollable();
            }
            grid.EndVertical();
            return grid;
        }

        /// <summary>
        /// Does nothing unless the sender is a Control. It closes the window holding the button,
        /// then queues work on the UI thread that waits 250 ms and runs the _Toolbar command
        /// without echo.
        /// </summary>
        static void OpenToolbar(object? sender, EventArgs _)
        {
            if (sender is not Control control)
            {
                return;
            }
            control.ParentWindow.Close();
            Application.Instance.AsyncInvoke(async () =>
            {
                await Task.Delay(250);
                RhinoApp.RunScript("_Toolbar", echo: false);
            });
        }

        /// <summary>
        /// Builds a drop-down of enum member names, excluding the setting's invalid values and
        /// always "None". A null InvalidValues array counts as an empty set, so an enum with
        /// members None, Small and Large lists Small and Large. Item text passes through the
        /// setting's Translator, and a change parses the chosen name back into an enum value for
        /// the setter.
        /// </summary>
        private static bool GetEnumSettingRow(OptionsList optionsList, EnumSetting enumSetting)
        {
            HashSet<string>? invalidValues = enumSetting.InvalidValues?.ToHashSet() ?? new HashSet<string>();

            _ = invalidValues.Add("None");

            var dropDown = new DropDown()
            {
                DataStore = enumSetting.EnumType.GetEnumNames().Where(n => !invalidValues.Contains(n)),
                ItemTextBinding = Binding.Delegate<string, string>(s => GetEnumString(enumSetting.Translator, s)),
                SelectedValue = enumSetting.Value.ToString(),
            };
            dropDown.SelectedValueChanged += (s, e) =>
            {
                if (s is not DropDown dropDown)
                {
                    return;
                }
                try
                {
                    // A null selection becomes an empty string, for which Enum.Parse throws; that
                    // exception and any other from the setter are swallowed by the empty catch.
                    if(System.Enum.Parse(enumSetting.EnumType, dropDown.SelectedValue?.ToString() ?? string.Empty) is not Enum enumValue)
                    {
                        return;
                    }
                    enumSetting.Setter(enumValue);
                }
                catch { }
            };
            dropDown.ToolTip = enumSetting.Description;

            FillRow(optionsList, enumSetting, dropDown);
            return true;
        }

        /// <summary>
        /// Passes the raw member name through the translator supplied by the setting.
        /// </summary>
        private static string GetEnumString(Func<string, string> translator, string s)
        {
            return translator(s);
        }

        /// <summary>
        /// The picker starts at the colour captured when the record was built, and every change
        /// goes straight to the setter.
        /// </summary>
        private static bool GetColourSettingRow(OptionsList optionsList, ColourSetting colorSetting)
        {
            var colorPicker = new ColorPicker()
            {
                Value = colorSetting.Value,
            };
            colorPicker.ValueChanged += (s, e) =>
            {
                if (s is not ColorPicker picker)
                {
                    return;
                }
                colorSetting.Setter(picker.Value);
            };

            FillRow(optionsList, colorSetting, colorPicker);
            return true;
        }

        /// <summary>
        /// Returns false, adding nothing, unless the row holds exactly two colour settings. The
        /// first is treated as the light value and the second as the dark value, each with its own
        /// picker, setter and tooltip.
        /// </summary>
        private static bool GetLightDarkPairRow(OptionsList optionsList, Row colorSettingRow)
        {
            if (colorSettingRow.Settings.Count != 2)
            {
                return false;
            }
            if (colorSettingRow.Settings[0] is not ColourSetting lightValue)
            {
                return false;
            }
            if (colorSettingRow.Settings[1] is not ColourSetting darkValue)
            {
                return false;
            }
            var lightPicker = new ColorPicker()
            {
                Value = lightValue.Value
            };
            lightPicker.ValueChanged += (s, e) =>
            {
                if (s is not ColorPicker picker)
                {
                    return;
                }

                lightValue.Setter(picker.Value);
            };
            lightPicker.ToolTip = lightValue.Description;

            var darkPicker = new ColorPicker()
            {
                Value = darkValue.Value
            };
            darkPicker.ValueChanged += (s, e) =>
            {
                if (s is not ColorPicker picker)
                {
                    return;
                }

                darkValue.Setter(picker.Value);
            };
            darkPicker.ToolTip = darkValue.Description;

            // A plain Setting record carries the light setting's name as both name and description
            // for this row.
            FillRow(optionsList, new Setting(lightValue.Name, lightValue.Name), lightPicker, darkPicker);
            return true;
        }

        private static bool GetDoubleSettingRow(OptionsList optionsList, DoubleSetting doubleSetting)
        {
            // The stepper steps by 3 and is bounded by the setting's own minimum and maximum; its
            // tooltip lists the description with those bounds.
            var numericInput = new NumericStepper()
            {
                Value = doubleSetting.Value,
                Increment = 3,
                MinValue = doubleSetting.Minimum,
                MaxValue = doubleSetting.Maximum,
            };
            numericInput.ValueChanged += (s, e) =>
            {
                if (s is not NumericStepper doubleInput)
                {
                    return;
                }
                doubleSetting.Setter(doubleInput.Value);
            };
            numericInput.ToolTip = string.Format(Localization.LocalizeString("{0}, Min : {1}, Max : {2}.", 4857), doubleSetting.Description, doubleSetting.Minimum, doubleSetting.Maximum);

            FillRow(optionsList, doubleSetting, numericInput);
            return true;
        }

        private static bool GetIntSettingRow(OptionsList optionsList, IntSetting intSetting)
        {
            // The stepper steps by 1 between the integer bounds, and on change its double value is
            // cast to int, which truncates toward zero.
            var numericInput = new NumericStepper()
            {
                Value = intSetting.Value,
                Increment = 1,
                MinValue = intSetting.Minimum,
                MaxValue = intSetting.Maximum,
            };
            numericInput.ValueChanged += (s, e) =>
            {
                if (s is not NumericStepper intInput)
                {
                    return;
                }
                intSetting.Setter((int)intInput.Value);
            };
            numericInput.ToolTip = string.Format(Localization.LocalizeString("{0}, Min : {1}, Max : {2}.", 4858), intSetting.Description, intSetting.Minimum, intSetting.Maximum);

            FillRow(optionsList, intSetting, numericInput);

            return true;
        }

        private static bool GetToggleSettingRow(OptionsList optionsList, ToggleSetting toggle)
        {
            var checkBox = new CheckBox()
            {
                Checked = toggle.Value
            };
            checkBox.CheckedChanged += (s, e) =>
            {
                if (s is not CheckBox box)
                {
                    return;
                }
                // A null Checked value, the indeterminate state, is ignored and nothing is
                // written.
                if (!box.Checked.HasValue)
                {
                    return;
                }
                toggle.Setter(box.Checked.Value);
            };
            checkBox.ToolTip = toggle.Description;

            FillRow(optionsList, toggle, checkBox);
            return true;
        }

        /// <summary>
        /// With exactly two controls both go into one item side by side and the setting is not
        /// used; otherwise the setting's Name labels the first control, and any further controls
        /// are ignored.
        /// </summary>
        static void FillRow(OptionsList optionsList, ISetting setting, params Control[] specificControls)
        {
            var mainAlternateControl = specificControls.First();
            if (specificControls.Length == 2)
                optionsList.AddSectionItem(specificControls[0], false, specificControls[1], false, 1);
            else
                optionsList.AddSectionItem(setting.Name, mainAlternateControl, 1);//add the name here
        }
        /// <summary>
        /// The shape that grouping and row building rely on: Group and Pairing decide placement,
        /// and Name and Description supply the labels and tooltips.
        /// </summary>
        interface ISetting
        {
            string Name { get; }
            string Description { get; }

            string Group { get; }
            string Pairing { get; }
            bool DeveloperOnly { get; }
        }

        /// <summary>
        /// A label-only record; it is used here only for the light and dark colour pair row.
        /// </summary>
        record struct Setting(string Name, string Description, string Group = "", string Pairing = "", bool DeveloperOnly = true) : ISetting;

        /// <summary>
        /// The adapting constructor copies the current value once at build time and sets
        /// DeveloperOnly only when FeatureFlag is exactly DeveloperOnly, so combined flags give
        /// false.
        /// </summary>
        record struct ToggleSetting(string Name, string Description, Action<bool> Setter, bool Value, string Group, string Pairing = "", bool DeveloperOnly = true) : ISetting
        {
            public ToggleSetting(ToolbarBoolSetting s, Action<bool> setter) : this(s.Name, s.Description, setter, s.Get(), s.Group, s.Pairing, s.FeatureFlag == FlagType.DeveloperOnly) { }
        }

        /// <summary>
        /// Value holds the colour read once from the source setting when the record is built, and
        /// it seeds the picker's starting colour.
        /// </summary>
        record struct ColourSetting(string Name, string Description, Action<Color> Setter, Color Value, string Group, string Pairing = "", bool DeveloperOnly = true) : ISetting
        {
            public ColourSetting(ToolbarColorSetting s, Action<Color> setter) : this(s.Name, s.Description, setter, s.Get(), s.Group, s.Pairing, s.FeatureFlag == FlagType.DeveloperOnly) { }
        }

        /// <summary>
        /// Value holds the current member as a string for the drop-down selection, and Translator
        /// turns member names into display text.
        /// </summary>
        record struct EnumSetting(string Name, string Description, Action<Enum> Setter, string Value, Type EnumType, string[]? InvalidValues, Func<string, string> Translator, string Group, string Pairing = "", bool DeveloperOnly = true) : ISetting
        {
            public EnumSetting(ToolbarEnumSetting s, Action<Enum> setter, Type enumType) : this(s.Name, s.Description, setter, s.Get(), enumType, s.InvalidValues, s.Translator, s.Group, s.Pairing, s.FeatureFlag == FlagType.DeveloperOnly) { }
        }

        record struct IntSetting(string Name, string Description, Action<int> Setter, int Minimum, int Maximum, int Value, string Group, string Pairing = "", bool DeveloperOnly = true, string Unit = "") : ISetting
        {
            /// <summary>
            /// Appends the unit in brackets when there is one: Name "Size" with Unit "px" gives
            /// "Size (px)", and an empty unit leaves the name unchanged.
            /// </summary>
            public static string NameAndUnit(ToolbarIntSetting s)
            {
                var name = s.Name;
                if (!string.IsNullOrEmpty(s.Unit))
                {
                    name += $" ({s.Unit})";
                }
                return name;
            }

            public IntSetting(ToolbarIntSetting s, Action<int> setter) : this(NameAndUnit(s), s.Description, setter, s.Min, s.Max, s.Get(), s.Group, s.Pairing, s.FeatureFlag == FlagType.DeveloperOnly, s.Unit) { }
        }

        /// <summary>
        /// Minimum and Maximum come from the source setting and bound the stepper built in
        /// GetDoubleSettingRow.
        /// </summary>
        record struct DoubleSetting(string Name, string Description, Action<double> Setter, double Minimum, double Maximum, double Value, string Group, string Pairing = "", bool DeveloperOnly = true) : ISetting
        {
            public DoubleSetting(ToolbarDoubleSetting s, Action<double> setter) : this(s.Name, s.Description, setter, s.Min, s.Max, s.Get(), s.Group, s.Pairing, s.FeatureFlag == FlagType.DeveloperOnly) { }
        }

        /// <summary>
        /// The settings that share one Pairing key; Name is that key, or empty for a lone unpaired
        /// setting.
        /// </summary>
        class Row
        {
            public Row(string name, List<ISetting> settings)
            {
                Name = name;
                Settings = settings;
            }

            public string Name { get; }
            public List<ISetting> Settings { get; }
        }

        /// <summary>
        /// The rows that share one Group key; Name is that key, or empty when the settings had no
        /// group, and it becomes the section header in the options list.
        /// </summary>
        class Group
        {
            public Group(string name, List<Row> rows)
            {
                Name = name;
                Rows = rows;
            }
            public string Name { get; }
            public List<Row> Rows { get; }
        }

        /// <summary>
        /// One tab of the dialog. DisplayControl is the optional preview placed above its options,
        /// and it is set after construction by GetSettingsData.
        /// </summary>
        class Section
        {
            public Section(string name, string description, List<Group> groups)
            {
                Name = name;
                Description = description;
                Groups = groups;
            }
            public string Name { get; }
            public string Description { get; }
            public List<Group> Groups { get; }

            public Control? DisplayControl { get; set; }
        }
    }
}
