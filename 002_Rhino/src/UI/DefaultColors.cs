/*
 * Supplies the default colour for every named theme key, such as "Frame.…" and "Content.…" entries
 * for text, edges and button, check box, tab, entry, link and list states, and answers native
 * lookups of theme colours. A fixed light or dark palette is reduced to a ColorSettings bag of
 * base colours, which on macOS is partly replaced by system colours. CreateColorList then derives
 * the full key-to-colour dictionary from that bag, many entries by blending two base colours. One
 * instance per mode is cached and rebuilt when it is missing or marked invalid. Static helpers
 * register, reset or compare the colours stored in ThemeSettings against these defaults, and the
 * hook methods return a stored colour, else a default, as a packed ARGB int, or a fixed sentinel
 * when neither exists.
 */
using Eto.Drawing;
using Rhino;
using Rhino.ApplicationSettings;
using Rhino.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Rhino.UI
{
    /// <summary>
    /// Holds one mode's finished key-to-colour dictionary, which it fills once at construction.
    /// </summary>
    sealed class DefaultColors
    {
        /// <summary>
        /// Per-mode caches filled lazily by GetColors(bool); each stays null until its mode is
        /// first requested, and an invalid instance stored here is replaced on the next request.
        /// </summary>
        static DefaultColors _dark;
        static DefaultColors _light;

        /// <summary>
        /// False only when the palette constructor ran on macOS for a mode other than the one the
        /// system is in; GetColors refuses to reuse such an instance.
        /// </summary>
        public bool IsValid => _isValid;

        /// <summary>
        /// Starts true and only the macOS mismatch branch clears it; the constructor that takes
        /// ColorSettings never touches it.
        /// </summary>
        bool _isValid = true;

        /// <summary>
        /// Builds the hardcoded palette for the requested mode, with the hex value of each colour
        /// in the trailing comments; PressedBorder and DisabledBackground are the same in both
        /// modes.
        /// </summary>
        DefaultColors(bool darkMode)
        {
            // define default colors
            var settings = new ColorSettings
            {
                Text = darkMode ? Color.FromArgb(234, 234, 234) : Color.FromArgb(46, 47, 48), // '#EAEAEA' : '#2E2F30'
                Border = darkMode ? Color.FromArgb(72, 72, 72) : Color.FromArgb(192, 200, 217), // '#484848' : '#C0C8D9'
                Background = darkMode ? Color.FromArgb(50, 50, 50) : Color.FromArgb(233, 235, 239), // '#323232' : '#E9EBEF'
                FrameBackground = darkMode ? Color.FromArgb(36, 36, 36) : Color.FromArgb(216, 217, 221), // '#242424' : '#D8D9DD'
                EditBackground = darkMode ? Color.FromArgb(91, 91, 91) : Colors.White, // '#5B5B5B' : '#fff'
                ButtonBackground = darkMode ? Color.FromArgb(64, 64, 64) : Colors.White, // '#404040' : '#fff'
                ListBackground = darkMode ? Color.FromArgb(34, 34, 34) : Colors.White, // '#222222' : '#fff'
                HighlightBorder = darkMode ? Color.FromArgb(72, 137, 255) : Color.FromArgb(108, 187, 255), // '#4889FF' : '#6CBBFF'
                HighlightBackground = darkMode ? Color.FromArgb(25, 25, 25) : Color.FromArgb(179, 219, 255), // '#191919' : '#B3DBFF'
                HoverBackground = darkMode ? Color.FromArgb(85, 85, 85) : Color.FromArgb(209, 216, 238), // '#555555' : '#D1D8EE'
                PressedBorder = Color.FromArgb(44, 98, 139), // '#2C628B'
                PressedBackground = darkMode ? Color.FromArgb(64, 86, 141) : Color.FromArgb(208, 216, 238), // '#40568D' : '#D0D8EE'
                DisabledText = darkMode ? Color.FromArgb(132, 132, 132) : Color.FromArgb(109, 109, 109), // '#848484' : '#6D6D6D'
                DisabledBorder = darkMode ? Color.FromArgb(56, 56, 56) : Color.FromArgb(223, 223, 223), // '#383838' : '#DFDFDF'
                DisabledBackground = Colors.Transparent,
                CheckBoxBorder = darkMode ? Color.FromArgb(170, 170, 170) : Color.FromArgb(98, 98, 98), // '#aaaaaa' : '#626262'
                AccentBackground = darkMode ? Color.FromArgb(96, 205, 255) : Color.FromArgb(0, 95, 184), // '#60cdff' : '#005fb8'
            };

            // SystemColors report the appearance the system is currently in, so they are swapped
            // in only when that matches the requested mode.
            if (HostUtils.RunningOnOSX)
            {
                if (HostUtils.RunningInDarkMode == darkMode)
                {
                    settings.Text = SystemColors.ControlText;
                    // One system colour serves both highlight roles, so every key built from
                    // HighlightBorder or HighlightBackground (highlight, hover, focus, default
                    // border, list selection) draws in the system highlight colour.
                    settings.HighlightBorder = settings.HighlightBackground = SystemColors.Highlight;
                    // Dark mode keeps the palette's (50, 50, 50); light mode changes from (233,
                    // 235, 239) to (236, 236, 236).
                    settings.Background = darkMode ? Color.FromArgb(50, 50, 50) : Color.FromArgb(236, 236, 236);
                    // Edit and button backgrounds share SystemColors.Control here, unlike the
                    // palette, where they differ in dark mode.
                    settings.EditBackground = SystemColors.Control;
                    settings.ButtonBackground = SystemColors.Control;
                    SystemColors.ControlBackground.ToArgb();
                    settings.ListBackground = Color.FromArgb(SystemColors.ControlBackground.ToArgb());
                    settings.DisabledText = Color.FromArgb(138, 138, 138);
                }
                else
                {
                    // The instance is still built from the plain palette and returned to this
                    // caller, but GetColors will construct a new one on the next request for this
                    // mode.
                    _isValid = false;
                }
            }

            // ColorList is a get-only property, so this assignment is the only point where the
            // dictionary is set.
            ColorList = CreateColorList(darkMode, settings);
        }

        /// <summary>
        /// Used by FromPaintColors; it skips the macOS substitution and the validity check, so the
        /// instance is always valid, and it is never placed in the per-mode cache.
        /// </summary>
        private DefaultColors(bool darkMode, ColorSettings colors)
        {
            ColorList = CreateColorList(darkMode, colors);
        }

        /// <summary>
        /// Expands the base colours into the complete key set, which is the same for both modes and
        /// both constructors; only the values and the two darkMode ternaries differ. The
        /// initializer calls Add for each pair, so a key written twice throws ArgumentException at
        /// construction. With opaque colours, Color.Blend(a, b, f) moves a fraction f of the way
        /// from a to b. For example, light-palette Text (46, 47, 48) and DisabledText (109, 109,
        /// 109) at 0.5 give about (77, 78, 78) for the Secondary and Enabled.Text keys.
        /// </summary>
        private static Dictionary<string, Color> CreateColorList(bool darkMode, ColorSettings colors)
        {
            // Computed once and shared by the Frame and Content grid-line keys.
            var gridColor = GetGridColor(colors.Background, colors.Border);
            // HighlightBorder also fills selected and pressed list rows, so changing it recolours
            // more than borders.
            var ccolors = new Dictionary<string, Color>
            {
                {"Frame.Background", colors.FrameBackground},
                {"Content.Background", colors.Background},
                {"Frame.GridLines", gridColor },
                {"Content.GridLines", gridColor },
                {"Frame.Edge", colors.Border },
                {"Frame.ViewportDivider", colors.FrameBackground},
                {"Content.MessageBoxBackground", colors.ListBackground},

                {"Frame.Text.Enabled", colors.Text },
                {"Content.Text.Enabled", colors.Text },
                {"Frame.Text.Disabled", colors.DisabledText },
                {"Content.Text.Disabled", colors.DisabledText },
                {"Frame.Text.Highlight", colors.Text },
                {"Content.Text.Highlight", colors.Text },
                {"Frame.Text.HighlightHover", colors.Text },
                {"Content.Text.HighlightHover", colors.Text },
                {"Frame.Text.Secondary", Color.Blend(colors.Text, colors.DisabledText, 0.5F) },
                {"Content.Text.Secondary", Color.Blend(colors.Text, colors.DisabledText, 0.5F) },
                {"Frame.GripperDot", Color.Blend(colors.FrameBackground, colors.Text, 0.25F) },
                {"Content.GripperDot", Color.Blend(colors.Background, colors.Text, 0.25F) },

                {"Frame.Highlight", colors.HighlightBorder },
                {"Content.Highlight", colors.HighlightBorder },
                {"Frame.HighlightHover", colors.HighlightBackground },
                {"Content.HighlightHover", colors.HighlightBackground },

                // CommandButton
                {"Frame.Button.Enabled.Background", Colors.Transparent },
                {"Frame.Button.EnabledPressed.Background", colors.ButtonBackground },

                {"Content.Button.Enabled.Background", colors.ButtonBackground },
                {"Frame.Button.Enabled.Border", colors.Border },
                {"Content.Button.Enabled.Border", colors.Border },
                {"Frame.Button.Enabled.Text", Color.Blend(colors.Text, colors.DisabledText, 0.5F) },
                {"Content.Button.Enabled.Text", Color.Blend(colors.Text, colors.DisabledText, 0.5F) },

                {"Frame.Button.EnabledHover.Background", Color.Blend(colors.PressedBackground, colors.Background, 0.66F) },
                {"Content.Button.EnabledHover.Background", colors.HoverBackground },
                {"Frame.Button.EnabledHover.Border", colors.HighlightBorder },
                {"Content.Button.EnabledHover.Border", colors.HighlightBorder },

                {"Frame.Button.EnabledPressed.Border", colors.PressedBorder},
                {"Content.Button.EnabledHover.Text", colors.Text },
                {"Frame.Button.EnabledHover.Text", colors.Text },
                {"Content.Button.EnabledPressed.Border", colors.PressedBorder},

                {"Frame.Button.Checked.Background", colors.PressedBackground },
                {"Content.Button.Checked.Background", colors.PressedBackground },

                {"Frame.Button.Checked.Text", colors.Text },
                {"Content.Button.Checked.Text", colors.Text },

                {"Frame.Button.CheckedHover.Background", Color.Blend(colors.PressedBackground, colors.Background, 0.33F) },
                {"Content.Button.CheckedHover.Background", Color.Blend(colors.PressedBackground, colors.FrameBackground, 0.33F) },

                {"Frame.Button.CheckedPressed.Background", Color.Blend(colors.PressedBackground, colors.Background, 0.33F) },
                {"Content.Button.CheckedPressed.Background", Color.Blend(colors.PressedBackground, colors.FrameBackground, 0.33F) },

                {"Frame.Button.Pressed.Background", colors.PressedBackground },
                {"Content.Button.Pressed.Background", colors.PressedBackground },

                {"Frame.Button.Disabled.Background", colors.DisabledBackground },
                {"Content.Button.Disabled.Background", colors.DisabledBackground },
                {"Frame.Button.Disabled.Border", colors.DisabledBorder },
                {"Content.Button.Disabled.Border", colors.DisabledBorder },
                {"Frame.Button.Disabled.Text", colors.DisabledText },
                {"Content.Button.Disabled.Text", colors.DisabledText },

                {"Frame.Button.Default.Border", colors.HighlightBorder },
                {"Content.Button.Default.Border", colors.HighlightBorder },

                {"Frame.Button.Unchecked.Background", colors.ButtonBackground },
                {"Content.Button.Unchecked.Background", colors.ButtonBackground },

                {"Frame.Button.UncheckedHover.Background", Color.Blend(colors.PressedBackground, colors.ButtonBackground, 0.25F) },
                {"Content.Button.UncheckedHover.Background", Color.Blend(colors.PressedBackground, colors.ButtonBackground, 0.33F) },

                {"Frame.Button.UncheckedPressed.Background", Color.Blend(colors.PressedBackground, colors.Background, 0.33F) },
                {"Content.Button.UncheckedPressed.Background", colors.PressedBackground },

                // CheckBoxes
                {"Frame.CheckBox.Unchecked.Background", darkMode ? colors.FrameBackground : colors.EditBackground },
                {"Content.CheckBox.Unchecked.Background", darkMode ? colors.FrameBackground : colors.EditBackground },
                {"Frame.CheckBox.Unchecked.Border", colors.CheckBoxBorder},
                {"Content.CheckBox.Unchecked.Border", colors.CheckBoxBorder},

                {"Frame.CheckBox.Checked.Background", colors.AccentBackground},
                {"Content.CheckBox.Checked.Background", colors.AccentBackground},
                {"Frame.CheckBox.Checked.Glyph", darkMode ? Colors.Black : Colors.White},
                {"Content.CheckBox.Checked.Glyph", darkMode ? Colors.Black : Colors.White},

                {"Frame.CheckBox.Disabled.Border", colors.DisabledBorder},
                {"Content.CheckBox.Disabled.Border", colors.DisabledBorder},
                {"Frame.CheckBox.Disabled.Checked.Background", colors.DisabledBorder},
                {"Content.CheckBox.Disabled.Checked.Background", colors.DisabledBorder},

                // Tab
                {"Frame.Tab.Enabled.Background", colors.FrameBackground },
                {"Frame.Tab.Enabled.Border", colors.Border },
                {"Frame.Tab.Enabled.Text", Color.Blend(colors.Text, colors.DisabledText, 0.5F) },

                {"Frame.Tab.EnabledHover.Background", Color.Blend(colors.Background, colors.FrameBackground, 0.5F) },
                {"Frame.Tab.EnabledHover.Text", colors.Text },
                {"Frame.Tab.EnabledHover.Border", colors.Border },

                {"Frame.Tab.EnabledPressed.Border", colors.PressedBorder },

                {"Frame.Tab.Checked.Background", colors.Background },
                {"Frame.Tab.Checked.Text", colors.Text },

                {"Frame.Tab.CheckedHover.Background", Color.Blend(colors.PressedBackground, colors.FrameBackground, 0.66F) },
                {"Frame.Tab.CheckedPressed.Background", Color.Blend(colors.PressedBackground, colors.FrameBackground, 0.33F) },
                {"Frame.Tab.Pressed.Background", colors.PressedBackground },

                {"Frame.Tab.Disabled.Background", Colors.Transparent },
                {"Frame.Tab.Disabled.Border", colors.DisabledText },
                {"Frame.Tab.Disabled.Text", colors.DisabledText },

                {"Frame.Tab.Default.Border", colors.HighlightBorder },

                {"Frame.Tab.Unchecked.Background", colors.FrameBackground },
                {"Frame.Tab.Unchecked.Text", colors.DisabledText },

                {"Frame.Tab.UncheckedHover.Background", Color.Blend(colors.PressedBackground, colors.FrameBackground, 0.66F) },
                {"Frame.Tab.UncheckedPressed.Background", Color.Blend(colors.PressedBackground, colors.FrameBackground, 0.33F) },

                {"Content.Tab.Enabled.Background", colors.Background},
                {"Content.Tab.Enabled.Border", colors.Border},
                {"Content.Tab.Enabled.Text", Color.Blend(colors.Text, colors.DisabledText, 0.5F)},

                {"Content.Tab.EnabledHover.Background", colors.PressedBackground},
                {"Content.Tab.EnabledHover.Text", colors.Text},
                {"Content.Tab.EnabledHover.Border", colors.HighlightBorder},

                {"Content.Tab.EnabledPressed.Border", colors.PressedBorder},

                {"Content.Tab.Checked.Background", colors.FrameBackground},
                {"Content.Tab.Checked.Text", colors.Text},

                {"Content.Tab.CheckedHover.Background", Color.Blend(colors.PressedBackground, colors.FrameBackground, 0.33F)},
                {"Content.Tab.CheckedPressed.Background", Color.Blend(colors.PressedBackground, colors.FrameBackground, 0.33F)},
                {"Content.Tab.Pressed.Background", colors.PressedBackground},

                {"Content.Tab.Disabled.Background", Colors.Transparent},
                {"Content.Tab.Disabled.Border", colors.DisabledText},
                {"Content.Tab.Disabled.Text", colors.DisabledText},

                {"Content.Tab.Default.Border", colors.HighlightBorder},

                {"Content.Tab.Unchecked.Background", Colors.Transparent},
                {"Content.Tab.Unchecked.Text", colors.DisabledText},

                {"Content.Tab.UncheckedHover.Background", Color.Blend(colors.PressedBackground, colors.FrameBackground, 0.33F)},
                {"Content.Tab.UncheckedPressed.Background", colors.PressedBackground},


                // Entry
                {"Frame.Entry.Enabled.Background", colors.EditBackground },
                {"Content.Entry.Enabled.Background", colors.EditBackground },
                {"Frame.Entry.Enabled.Border", colors.Border },
                {"Content.Entry.Enabled.Border", colors.Border },
                {"Frame.Entry.Enabled.Text", colors.Text },
                {"Content.Entry.Enabled.Text", colors.Text },
                {"Frame.Entry.Enabled.PlaceholderText", Color.Blend(colors.EditBackground, colors.Text, 0.66F) },
                {"Content.Entry.Enabled.PlaceholderText", Color.Blend(colors.EditBackground, colors.Text, 0.66F) },

                {"Frame.Entry.EnabledHover.Border", colors.HighlightBorder },
                {"Content.Entry.EnabledHover.Border", colors.HighlightBorder },

                {"Frame.Entry.Disabled.Background", colors.EditBackground },
                {"Content.Entry.Disabled.Background", colors.EditBackground },
                {"Frame.Entry.Disabled.Border", colors.DisabledText },
                {"Content.Entry.Disabled.Border", colors.DisabledText },
                {"Frame.Entry.Disabled.Text", colors.DisabledText },
                {"Content.Entry.Disabled.Text", colors.DisabledText },

                // Link
                {"Frame.Link.Enabled.Background", Colors.Transparent },
                {"Content.Link.Enabled.Background", Colors.Transparent },
                {"Frame.Link.Enabled.Border", Colors.Transparent },
                {"Content.Link.Enabled.Border", Colors.Transparent },
                {"Frame.Link.Enabled.Text", colors.Text },
                {"Content.Link.Enabled.Text", colors.Text },

                {"Frame.Link.EnabledHover.Text", colors.HighlightBorder },
                {"Content.Link.EnabledHover.Text", colors.HighlightBorder },

                {"Frame.Link.Disabled.Text", colors.DisabledText },
                {"Content.Link.Disabled.Text", colors.DisabledText },

                // List
                {"Frame.List.EnabledHover.Background", colors.PressedBackground },
                {"Content.List.EnabledHover.Background", colors.PressedBackground },
                {"Frame.List.EnabledHover.Border", colors.HighlightBorder },
                {"Content.List.EnabledHover.Border", colors.HighlightBorder },

                {"Frame.List.EnabledPressed.Background", colors.HighlightBorder },
                {"Content.List.EnabledPressed.Background", colors.HighlightBorder },

                {"Frame.List.Checked.Background", colors.HighlightBorder },
                {"Content.List.Checked.Background", colors.HighlightBorder },
                {"Frame.List.CheckedHover.Border", colors.PressedBackground },
                {"Content.List.CheckedHover.Border", colors.PressedBackground },

                {"Frame.List.Focus.Border", colors.HighlightBorder },
                {"Content.List.Focus.Border", colors.HighlightBorder },

                {"Frame.List.Enabled.Background", colors.ListBackground },
                {"Content.List.Enabled.Background", colors.ListBackground },
                {"Frame.List.Enabled.Border", colors.Border },
                {"Content.List.Enabled.Border", colors.Border },
                {"Frame.List.Enabled.Text", colors.Text },
                {"Content.List.Enabled.Text", colors.Text },

                {"Frame.List.Disabled.Background", colors.ListBackground },
                {"Content.List.Disabled.Background", colors.ListBackground },
                {"Frame.List.Disabled.Border", colors.DisabledBorder },
                {"Content.List.Disabled.Border", colors.DisabledBorder },
                {"Frame.List.Disabled.Text", colors.DisabledText },
                {"Content.List.Disabled.Text", colors.DisabledText }
            };

            // Uses the same host test as the palette constructor, but it also applies to instances
            // from FromPaintColors, because it checks the host rather than which constructor ran.
            if (HostUtils.RunningOnOSX && HostUtils.RunningInDarkMode == darkMode)
            {
                //in a dark mode apple blurs the window background for the areas that need to be transparent (this is most noticeable for tabs)
                //we need to brighten the light text so that it's less noticeable that the background is dynamic (because it should look light anyway)

                if (!darkMode)
                {
                    // This overwrites the DisabledText value the initializer gave these keys, so
                    // it must come after the dictionary is built. The checked text is mixed 0.3
                    // toward white, and the white is given the text's own alpha so both inputs
                    // share one alpha value.
                    ccolors["Frame.Tab.Unchecked.Text"] = Color.Blend(ccolors["Frame.Tab.Checked.Text"], new Color(Colors.White, ccolors["Frame.Tab.Checked.Text"].A), 0.3f);
                    ccolors["Content.Tab.Unchecked.Text"] = Color.Blend(ccolors["Content.Tab.Checked.Text"], new Color(Colors.White, ccolors["Content.Tab.Checked.Text"].A), 0.3f);
                }
            }

            // The returned dictionary is the instance's own, not a copy.
            return ccolors;
        }

        /// <summary>
        /// Exposes the live dictionary; on a cached instance, a change made through it alters the
        /// defaults every later lookup for that mode sees.
        /// </summary>
        internal Dictionary<string, Color> ColorList { get; }

        /// <summary>
        /// Builds colours from the user's current paint colours instead of the hardcoded palette,
        /// using the mode from AdvancedSettings.DarkMode. HoverBackground, CheckBoxBorder and
        /// AccentBackground still come from fixed values. Some paint colours feed several base
        /// colours: ListBackground feeds both list and edit, NormalEnd feeds Background,
        /// ButtonBackground and DisabledBackground, and NormalBorder feeds Border and
        /// DisabledBorder. The result is not cached.
        /// </summary>
        internal static DefaultColors FromPaintColors()
        {
            bool darkMode = AdvancedSettings.DarkMode;
            var settings = new ColorSettings
            {
                Text = AppearanceSettings.GetPaintColor(PaintColor.TextEnabled).ToEto(),
                Border = AppearanceSettings.GetPaintColor(PaintColor.NormalBorder).ToEto(),
                Background = AppearanceSettings.GetPaintColor(PaintColor.NormalEnd).ToEto(),
                FrameBackground = AppearanceSettings.GetPaintColor(PaintColor.NormalStart).ToEto(),
                ListBackground = AppearanceSettings.GetPaintColor(PaintColor.ListBackground).ToEto(),
                EditBackground = AppearanceSettings.GetPaintColor(PaintColor.ListBackground).ToEto(),
                ButtonBackground = AppearanceSettings.GetPaintColor(PaintColor.NormalEnd).ToEto(),
                HighlightBorder = AppearanceSettings.GetPaintColor(PaintColor.PressedEnd).ToEto(),
                HighlightBackground = AppearanceSettings.GetPaintColor(PaintColor.MouseOverControlEnd).ToEto(),
                HoverBackground = darkMode ? Color.FromArgb(110, 110, 110) : Color.FromArgb(175, 175, 175),
                PressedBorder = AppearanceSettings.GetPaintColor(PaintColor.PressedBorder).ToEto(),
                PressedBackground = AppearanceSettings.GetPaintColor(PaintColor.PressedStart).ToEto(),
                DisabledText = AppearanceSettings.GetPaintColor(PaintColor.TextDisabled).ToEto(),
                DisabledBorder = AppearanceSettings.GetPaintColor(PaintColor.NormalBorder).ToEto(),
                DisabledBackground = AppearanceSettings.GetPaintColor(PaintColor.NormalEnd).ToEto(),
                CheckBoxBorder = darkMode ? Color.FromArgb(170, 170, 170) : Color.FromArgb(98, 98, 98), // '#aaaaaa' : '#626262'
                AccentBackground = darkMode ? Color.FromArgb(96, 205, 255) : Color.FromArgb(0, 95, 184), // '#60cdff' : '#005fb8'
            };

            return new DefaultColors(darkMode, settings);
        }

        /// <summary>
        /// Seven states times three parts give 21 keys, e.g.
        /// "Frame.CommandButton.EnabledHover.Border". ColorList button keys use "Frame.Button"
        /// instead, so none of these 21 has an entry there, and GetDefaultColor returns null for
        /// each.
        /// </summary>
        static readonly string[] InheritedKeys =
            new[] { "Enabled", "EnabledHover", "EnabledPressed", "Checked", "CheckedHover", "CheckedPressed", "Disabled" }
                .SelectMany(state => new[] { "Background", "Border", "Text" }, (state, part) => $"Frame.CommandButton.{state}.{part}")
                .ToArray();

        /// <summary>
        /// Re-evaluated on every access and may build the current mode's colours. The key set is
        /// the same in either mode, and Union drops any repeat.
        /// </summary>
        private static IEnumerable<string> AllKeys => GetColors().ColorList.Keys.Union(InheritedKeys);

        /// <summary>
        /// Registers every key, the 21 inherited ones included, in ThemeSettings with a null
        /// default.
        /// </summary>
        internal static void Initialize()
        {
            foreach (var key in AllKeys)
                ThemeSettings.Settings.SetDefault(key, null);
        }

        internal static void RestoreDefaultColors()
        {
            // Registers every key before clearing it, so none is skipped as unknown.
            Initialize();
            // Each key is given a null colour; GetThemeColorHook answers a key with no stored
            // colour from the defaults of the mode it is asked for.
            foreach (var key in AllKeys)
                ThemeSettings.Settings.SetColor(key, null);
        }

        internal static bool ThemeColorsAreSetToDefault()
        {
            // Compares against the mode AdvancedSettings reports at the moment of the call.
            return ThemeColorsAreSetToDefault(AdvancedSettings.DarkMode);
        }

        /// <summary>
        /// Returns true when every stored colour equals the default for darkMode and no inherited
        /// key has a stored colour; a key with nothing stored counts as default. The loop takes its
        /// keys from the current mode's dictionary, whose key set is the same in both modes, while
        /// each comparison uses darkMode.
        /// </summary>
        internal static bool ThemeColorsAreSetToDefault(bool darkMode)
        {
            foreach (var kvp in GetColors().ColorList)
            {
                // The result of TryGetColor is ignored; only color.HasValue decides whether a
                // stored value exists.
                ThemeSettings.Settings.TryGetColor(kvp.Key, out System.Drawing.Color? color);
                if (color.HasValue)
                {
                    var c = color.Value.ToEto();
                    var dcolor = GetDefaultColor(kvp.Key, darkMode);
                    // Colours are compared exactly after conversion to Eto, so a stored colour one
                    // channel step away from its default counts as changed.
                    if (dcolor == null || c != dcolor)
                    {
                        return false;
                    }
                }
            }

            // Inherited keys have no default to compare with, so any stored value at all makes the
            // theme non-default.
            foreach (var key in InheritedKeys.Where(key => !GetColors(darkMode).ColorList.ContainsKey(key)))
            {
                if (ThemeSettings.Settings.TryGetColor(key, out System.Drawing.Color? color) && color.HasValue)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sends the two colours as packed ARGB ints to the native code, which picks the grid-line
        /// colour and returns it in the same packed form.
        /// </summary>
        static Color GetGridColor(Color backgroundColor, Color borderColor)
        {
            int bg = backgroundColor.ToArgb();
            int border = borderColor.ToArgb();
            int rc = UnsafeNativeMethods.RhColors_GetGridLinePaintColor(bg, border);
            return Color.FromArgb(rc);
        }
       
        /// <summary>
        /// Follows AdvancedSettings.DarkMode at the time of each call, so consecutive calls can
        /// return different instances after a mode switch.
        /// </summary>
        static DefaultColors GetColors()
        {
            return GetColors(AdvancedSettings.DarkMode);
        }

        /// <summary>
        /// Returns the cached instance for the mode when it exists and is valid, otherwise builds
        /// and caches a new one.
        /// </summary>
        static DefaultColors GetColors(bool darkMode)
        {
            DefaultColors colors = darkMode ? _dark : _light;
            if (colors != null && colors.IsValid)
            {
                return colors;
            }

            // On macOS, asking for the mode the system is not in builds an invalid instance, so
            // every such request constructs a fresh one.
            colors = new DefaultColors(darkMode);

            // The assignment expression both stores the new instance in the matching cache field
            // and returns it.
            return darkMode ? _dark = colors : _light = colors;
        }

        internal static Color? GetDefaultColor(string key)
        {
            return GetDefaultColor(key, AdvancedSettings.DarkMode);
        }

        internal static Color? GetDefaultColor(string key, bool darkMode)
        {
            // Returns null for keys absent from the dictionary, including all 21 inherited
            // CommandButton keys.
            if (GetColors(darkMode).ColorList.TryGetValue(key, out var value))
                return value;
            return null;
        }

        /// <summary>
        /// Returned by both hooks whenever no colour can be produced.
        /// </summary>
        static int ErrorARGB => 123456789;

        /// <summary>
        /// The key arrives as a UTF-16 string from a native caller. A colour stored in
        /// ThemeSettings wins regardless of darkMode; darkMode only selects which defaults are used
        /// as the fallback.
        /// </summary>
        internal static int GetThemeColorHook([MarshalAs(UnmanagedType.LPWStr)] string key, bool darkMode)
        {
            var rc = ErrorARGB;

            // The boolean result is ignored; color.HasValue alone selects the branch.
            ThemeSettings.Settings.TryGetColor(key, out System.Drawing.Color? color);
            if (color.HasValue)
            {
                rc = color.Value.ToArgb();
            }
            else
            {
                // A null default here leaves rc at the sentinel, e.g. for any inherited
                // CommandButton key with nothing stored.
                var defaultColor = GetDefaultColor(key, darkMode);
                if (defaultColor.HasValue)
                    rc = defaultColor.Value.ToArgb();
            }

            return rc;
        }

        internal static int GetDefaultPaintColorHook(bool dark, int paintColor)
        {
            // Casting an int to an enum succeeds for any value, so undefined values are rejected
            // first and answered with the sentinel.
            if (!Enum.IsDefined(typeof(PaintColor), paintColor))
                return ErrorARGB;

            var pc = GetDefaultPaintColor(dark, (PaintColor)paintColor);
            if (pc == null)
                return ErrorARGB;
            return pc.Value.ToArgb();
        }

        /// <summary>
        /// Asks AppearanceSettings for the built-in default of that paint colour in the given mode,
        /// not the user's current setting.
        /// </summary>
        internal static Color? GetDefaultPaintColor(bool dark, PaintColor paintColor)
        {
            return AppearanceSettings.DefaultPaintColor(paintColor, dark).ToEto();
        }

        /// <summary>
        /// Base colours from which CreateColorList derives every key. Both constructors'
        /// initializers set all 17 properties; one left unset would stay default(Color), which is
        /// transparent black.
        /// </summary>
        internal class ColorSettings
        {
            public Color Text { get; set; }
            public Color Border { get; set; }
            public Color Background { get; set; }
            public Color FrameBackground { get; set; }
            public Color ListBackground { get; set; }
            public Color EditBackground { get; set; }
            public Color ButtonBackground { get; set; }
            public Color HighlightBorder { get; set; }
            public Color HighlightBackground { get; set; }
            public Color HoverBackground { get; set; }
            public Color PressedBorder { get; set; }
            public Color PressedBackground { get; set; }
            public Color DisabledText { get; set; }
            public Color DisabledBorder { get; set; }
            public Color DisabledBackground { get; set; }
            public Color CheckBoxBorder { get; set; }
            public Color AccentBackground { get; set; }
        }
    }
}
