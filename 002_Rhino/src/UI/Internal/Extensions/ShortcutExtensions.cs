/*
 * Gives the leaf items of a cascading menu keyboard shortcuts when the accessibility setting asks
 * for them. An item keeps an existing shortcut or takes its macro's configured one; otherwise
 * GetShortcut derives one from its text. Derivation prefers a digit in the text, then the first
 * character whose key is still free, after non-Latin letters are mapped by the UI locale and
 * accents are stripped by Reduce. Derived keys go into one set shared by the whole menu tree, so
 * no derived key is given out twice.
 */
using Eto.Forms;
using Rhino.ApplicationSettings;
using Rhino.Runtime;
using Rhino.UI.Internal.TabPanelForms;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Rhino.UI.Internal.Extensions
{
    static class ShortcutExtensions
    {
        /// <summary>
        /// Shorthand for the shared toolbar settings instance, read by SetShortcuts.
        /// </summary>
        static IToolbarSettings TS => ToolbarSettings.Instance;

        public static void SetShortcuts(this ISubmenu menu)
        {
            // When the accessibility option is off, menu shortcuts are left untouched.
            if (!TS.Accessibility.ShowCascadeMenuShortcuts) return;

            // One key set and one shortcut table serve the whole recursion, so a key derived from
            // item text is handed out at most once across every nested submenu.
            SetShortcutsRecursive(new HashSet<Keys>(), menu, ShortcutKeySettings.GetShortcuts());
        }

        /// <summary>
        /// Handles the leaf items of one menu level, then recurses; shortcuts is the configured
        /// keyboard shortcut table searched for each item's macro.
        /// </summary>
        static void SetShortcutsRecursive(HashSet<Keys> keyCache, ISubmenu item, KeyboardShortcut[] shortcuts)
        {
            foreach (var subItem in item.Items)
            {
                // Submenus are handled in the second loop, separators take no shortcut, and an
                // item that already has a shortcut keeps it.
                if (subItem is SubMenuItem) continue;
                if (subItem is SeparatorMenuItem) continue;
                if ((int)subItem.Shortcut != 0) continue;

                Keys keys = 0;

                // A macro item first takes its configured keyboard shortcut; when there is none, a
                // mouse shortcut is looked up, and if that involves a mouse button the keys are
                // dropped so the item falls back to a key derived from its text.
                if (subItem.DataContext is ToolbarMacro m && !ToolTipForm.TryGetShortcut(m, shortcuts, out keys))
                {
                    ToolTipForm.TryGetMouseShortcut(m, out keys, out var buttons);

                    if (buttons != MouseButtons.None) keys = 0;
                }

                // Items with no macro shortcut, or with no macro at all, get a key derived from
                // their text; zero comes back when nothing is free.
                if ((int)keys == 0)
                {
                    keys = GetShortcut(keyCache, subItem.Text, out _);
                }


                subItem.Shortcut = keys;

                // The bound command keeps its own Shortcut, so the same value is copied there as
                // well.
                if (subItem.Command is Command e) e.Shortcut = subItem.Shortcut;
            }

            // Submenus are visited only after every leaf at this level has taken its key, so items
            // nearer the top level get first pick of letters.
            foreach (var subItem in item.Items)
            {
                if (subItem is not SubMenuItem s) continue;

                SetShortcutsRecursive(keyCache, s, shortcuts);
            }
        }

        static void SetMnemonicLetter(MenuItem subItem, int index)
        {
            if (HostUtils.RunningOnOSX) return;
            if (index < 0) return;
            if ((int)subItem.Shortcut == 0) return;

            var name = subItem.Text;

            if (string.IsNullOrEmpty(name)) return;
            if (index > name.Length) return;

            string prefix = "&";

            subItem.Text = name.Insert(index - 1, prefix);
        }

        /// <summary>
        /// Returns the first candidate key for name that keyCache does not yet hold, adding it to
        /// the set; index counts the digit fallbacks used. Example: with O already taken by "Open",
        /// "Options" skips O and gets P.
        /// </summary>
        static Keys GetShortcut(HashSet<Keys> keyCache, string name, out int index)
        {
            index = 0;
            try
            {
                // First pass: a digit anywhere in the name wins, e.g. "Layout 2" gets D2 if it is
                // still free.
                foreach (var c in name)
                {
                    if (char.IsNumber(c))
                    {
                        var key = ConvertLatin(c);

                        if (!keyCache.Contains(key))
                        {
                            keyCache.Add(key);
                            return key;
                        }
                    }
                }

                // Second pass: each non-space character is converted in order, and a character
                // with no key takes the next digit in sequence instead, e.g. '<' as the first such
                // character maps to D0.
                foreach (var c in name)
                {
                    if (char.IsWhiteSpace(c)) continue;

                    var key = Convert(c,index);

                    if (key == 0)
                    {
                        key = ConvertNumeric(index);

                        // A character that gets no key at all is skipped without advancing the
                        // index.
                        if (key == 0) continue;

                        index++;
                    }

                    // Only a key not yet taken anywhere in the menu tree is returned.
                    if (!keyCache.Contains(key))
                    {
                        keyCache.Add(key);
                        return key;
                    }
                }
            }
            catch
            {

            }

            // Reached when every candidate is taken or when the loops throw, since the catch
            // swallows any exception; zero means no shortcut.
            return 0;
        }

        /// <summary>
        /// Characters up to 'z' go straight to ConvertLatin; above that, the current UI locale
        /// picks the converter for its script.
        /// </summary>
        static Keys Convert(char c, int index)
        {
            Keys key;

            var lang = LocaleText.CurrentLocale;

            // The body returns on its first pass, so this loop runs at most once and acts as a
            // plain test.
            while (c > 'z')
            {
                switch (lang)
                {
                    // Latin-script locales use ConvertLatin, which strips accents, e.g. 'é' gives
                    // E.
                    case Locale.Czech:
                    case Locale.German:
                    case Locale.English_US:
                    case Locale.Spanish:
                    case Locale.French:
                    case Locale.Italian:
                    case Locale.Polish:
                    case Locale.Turkish:
                    case Locale.Portugese_Portugal:
                        key = ConvertLatin(c);
                        break;
                    case Locale.Russian:
                        key = ConvertCyrillic(c);
                        break;
                    case Locale.Korean:
                        key = ConvertHangul(c);
                        break;
                    case Locale.Japanese:
                        key = ConvertJapanese(c);
                        break;
                    // Other locales get a digit by position instead of a letter.
                    default:
                        key = ConvertNumeric(index++);
                        break;
                }

                return key;
            }

            key = ConvertLatin(c);

            return key;
        }

        /// <summary>
        /// Maps a Cyrillic letter, after lowercasing, to the key in the same position on a Russian
        /// keyboard, e.g. 'й' gives Q and 'ф' gives A; anything else goes to ConvertLatin.
        /// </summary>
        static Keys ConvertCyrillic(char c)
        {
            Keys key;

            switch (char.ToLowerInvariant(c))
            {
                case 'й':
                    key = Keys.Q;
                    break;
                case 'ц':
                    key = Keys.W;
                    break;
                case 'у':
                    key = Keys.E;
                    break;
                case 'к':
                    key = Keys.R;
                    break;
                case 'е':
                    key = Keys.T;
                    break;
                case 'н':
                    key = Keys.Y;
                    break;
                case 'г':
                    key = Keys.U;
                    break;
                case 'ш':
                    key = Keys.I;
                    break;
                case 'щ':
                    key = Keys.O;
                    break;
                case 'з':
                    key = Keys.P;
                    break;
                case 'х':
                    key = Keys.LeftBracket;
                    break;
                case 'ъ':
                    key = Keys.RightBracket;
                    break;
                case 'ф':
                    key = Keys.A;
                    break;
                case 'ы':
                    key = Keys.S;
                    break;
                case 'в':
                    key = Keys.D;
                    break;
                case 'а':
                    key = Keys.F;
                    break;
                case 'п':
                    key = Keys.G;
                    break;
                case 'р':
                    key = Keys.H;
                    break;
                case 'о':
                    key = Keys.J;
                    break;
                case 'л':
                    key = Keys.K;
                    break;
                case 'д':
                    key = Keys.L;
                    break;
                case 'ж':
                    key = Keys.Semicolon;
                    break;
                case 'э':
                    key = Keys.Quote;
                    break;
                case 'я':
                    key = Keys.Z;
                    break;
                case 'ч':
                    key = Keys.X;
                    break;
                case 'с':
                    key = Keys.C;
                    break;
                case 'м':
                    key = Keys.V;
                    break;
                case 'и':
                    key = Keys.B;
                    break;
                case 'т':
                    key = Keys.N;
                    break;
                case 'ь':
                    key = Keys.M;
                    break;
                case 'б':
                    key = Keys.Comma;
                    break;
                case 'ю':
                    key = Keys.Period;
                    break;
                case 'ё':
                    key = Keys.Grave;
                    break;
                default:
                    key = ConvertLatin(c);
                    break;
            }

            return key;
        }

        /// <summary>
        /// Maps a precomposed Hangul syllable to a key for its leading consonant; characters
        /// outside '가'..'힣' go to ConvertLatin.
        /// </summary>
        static Keys ConvertHangul(char c)
        {
            const char GA = '가';
            const char HI = '힣';

            if (c < GA || c > HI) return ConvertLatin(c);

            const string CONSONANTS = "rrseefaqqttdwwczxvg";

            int charCode = c - GA;

            // Unicode orders the syllables by 19 leading consonants, each block being 588 long (21
            // vowels times 28 finals), so the quotient is a consonant index from 0 to 18 into
            // CONSONANTS. Example: '가' has offset 0, index 0, letter 'r', key R; '힣' has offset
            // 11171, index 18, letter 'g', key G.
            int consonantCode = charCode / 588;

            var consonant = CONSONANTS[consonantCode];

            return ConvertLatin(consonant);

        }

        /// <summary>
        /// Maps a kana to the key of its row's consonant, or to the vowel key for the five plain
        /// vowels.
        /// </summary>
        static Keys ConvertJapanese(char kana)
        {
            // Code points from 12449 up to 12533 are moved down by 96 so they fall into the ranges
            // matched below.
            if (kana >= 12449 && kana < 12534) kana = (char)(kana - 96);

            // NFD splits a voiced kana into its base kana plus a combining mark, and taking the
            // first char keeps the base, e.g. 'が' becomes 'か' and maps to K.
            kana = kana.ToString().Normalize(NormalizationForm.FormD)[0];

            // Small kana become their full-size forms so they land in the same row as those.
            kana = kana switch
            {
                'ぁ' => 'あ',
                'ぃ' => 'い',
                'ぅ' => 'う',
                'ぇ' => 'え',
                'ぉ' => 'お',
                'っ' => 'つ',
                'ゃ' => 'や',
                'ゅ' => 'ゆ',
                'ょ' => 'よ',
                'ゎ' => 'わ',
                'ゕ' => 'か',
                'ゖ' => 'け',
                _ => kana,
            };


            // Each row is matched as a code point range, so every kana from 'か' to 'こ' maps to K;
            // unmatched characters give Keys.None, which GetShortcut treats as no key.
            return kana switch
            {
                'あ' => Keys.A,
                'い' => Keys.I,
                'う' => Keys.U,
                'え' => Keys.E,
                'お' => Keys.O,
                >= 'か' and <= 'こ' => Keys.K,
                >= 'さ' and <= 'そ' => Keys.S,
                >= 'た' and <= 'と' => Keys.T,
                >= 'な' and <= 'の' => Keys.N,
                >= 'は' and <= 'ほ' => Keys.H,
                >= 'ま' and <= 'も' => Keys.M,
                >= 'や' and <= 'よ' => Keys.Y,
                >= 'ら' and <= 'ろ' => Keys.R,
                >= 'わ' and <= 'を' => Keys.W,
                'ん' => Keys.N,
                _ => Keys.None,
            };
        }

        /// <summary>
        /// Because Reduce lowercases first, only lowercase letters, digits and a few punctuation
        /// marks need cases here; every other character gives Keys.None.
        /// </summary>
        static Keys ConvertLatin(char c)
        {
            // A lone surrogate half cannot stand for a letter on its own, so it is rejected before
            // Reduce normalizes the char.
            if (char.IsSurrogate(c)) return Keys.None;

            c = Reduce(c);

            Keys key;

            switch (c)
            {
                case 'a':
                    key = Keys.A;
                    break;
                case 'b':
                    key = Keys.B;
                    break;
                case 'c':
                    key = Keys.C;
                    break;
                case 'd':
                    key = Keys.D;
                    break;
                case 'e':
                    key = Keys.E;
                    break;
                case 'f':
                    key = Keys.F;
                    break;
                case 'g':
                    key = Keys.G;
                    break;
                case 'h':
                    key = Keys.H;
                    break;
                case 'i':
                    key = Keys.I;
                    break;
                case 'j':
                    key = Keys.J;
                    break;
                case 'k':
                    key = Keys.K;
                    break;
                case 'l':
                    key = Keys.L;
                    break;
                case 'm':
                    key = Keys.M;
                    break;
                case 'n':
                    key = Keys.N;
                    break;
                case 'o':
                    key = Keys.O;
                    break;
                case 'p':
                    key = Keys.P;
                    break;
                case 'q':
                    key = Keys.Q;
                    break;
                case 'r':
                    key = Keys.R;
                    break;
                case 's':
                    key = Keys.S;
                    break;
                case 't':
                    key = Keys.T;
                    break;
                case 'u':
                    key = Keys.U;
                    break;
                case 'v':
                    key = Keys.V;
                    break;
                case 'w':
                    key = Keys.W;
                    break;
                case 'x':
                    key = Keys.X;
                    break;
                case 'y':
                    key = Keys.Y;
                    break;
                case 'z':
                    key = Keys.Z;
                    break;
                case '0':
                    key = Keys.D0;
                    break;
                case '1':
                    key = Keys.D1;
                    break;
                case '2':
                    key = Keys.D2;
                    break;
                case '3':
                    key = Keys.D3;
                    break;
                case '4':
                    key = Keys.D4;
                    break;
                case '5':
                    key = Keys.D5;
                    break;
                case '6':
                    key = Keys.D6;
                    break;
                case '7':
                    key = Keys.D7;
                    break;
                case '8':
                    key = Keys.D8;
                    break;
                case '9':
                    key = Keys.D9;
                    break;
                case '-':
                    key = Keys.Minus;
                    break;
                case '+':
                    key = Keys.Add;
                    break;
                case '=':
                    key = Keys.Equal;
                    break;
                case '/':
                    key = Keys.Slash;
                    break;
                case '\\':
                    key = Keys.Backslash;
                    break;
                case '*':
                    key = Keys.Multiply;
                    break;
                case '[':
                    key = Keys.LeftBracket;
                    break;
                case ']':
                    key = Keys.RightBracket;
                    break;
                case ';':
                    key = Keys.Semicolon;
                    break;
                case '\'':
                    key = Keys.Quote;
                    break;
                case '`':
                    key = Keys.Grave;
                    break;
                case ',':
                    key = Keys.Comma;
                    break;
                case '.':
                    key = Keys.Period;
                    break;
                default:
                    key = Keys.None;
                    break;
            }

            return key;
        }

        /// <summary>
        /// Letters whose NFD form does not split off a base letter, mapped by hand to a Latin
        /// letter, e.g. 'ß' to 's' and 'ø' to 'o'.
        /// </summary>
        static readonly Dictionary<char, char> Ligatures = new()
        {
            ['æ'] = 'a',
            ['œ'] = 'o',
            ['ø'] = 'o',
            ['ł'] = 'l',
            ['đ'] = 'd',
            ['ħ'] = 'h',
            ['ŧ'] = 't',
            ['þ'] = 't',
            ['ð'] = 'd',
            ['ı'] = 'i',
            ['ß'] = 's'
        };

        /// <summary>
        /// Strips a char to its lowercase base letter: the ligature table is tried first, otherwise
        /// the first part of its NFD form that is not a combining mark is kept. Example: 'Ç'
        /// decomposes to 'C' plus a cedilla and returns 'c'.
        /// </summary>
        static char Reduce(char c)
        {
            if (Ligatures.TryGetValue(c, out var l)) return l;

            var decomposed = c.ToString().Normalize(NormalizationForm.FormD);

            for (int i = 0; i < decomposed.Length; i++)
            {
                var d = decomposed[i];

                var category = CharUnicodeInfo.GetUnicodeCategory(d);

                // remove dots, accents, etc
                if (category != UnicodeCategory.NonSpacingMark) return char.ToLowerInvariant(d);
            }

            // Reached only when every decomposed part is a combining mark; the original char is
            // then lowercased as it is.
            return char.ToLowerInvariant(c);
        }

        /// <summary>
        /// Turns a fallback position into a key: 0 to 9 give the digit keys, and larger or negative
        /// values go to ConvertExtra.
        /// </summary>
        static Keys ConvertNumeric(int i) => i switch
        {
            0 => Keys.D0,
            1 => Keys.D1,
            2 => Keys.D2,
            3 => Keys.D3,
            4 => Keys.D4,
            5 => Keys.D5,
            6 => Keys.D6,
            7 => Keys.D7,
            8 => Keys.D8,
            9 => Keys.D9,
            _ => ConvertExtra(i)
        };

        /// <summary>
        /// Positions 12 to 22 give F1 to F11; 10, 11 and every other value give Keys.None.
        /// </summary>
        static Keys ConvertExtra(int i) => i switch
        {
            12 => Keys.F1,
            13 => Keys.F2,
            14 => Keys.F3,
            15 => Keys.F4,
            16 => Keys.F5,
            17 => Keys.F6,
            18 => Keys.F7,
            19 => Keys.F8,
            20 => Keys.F9,
            21 => Keys.F10,
            22 => Keys.F11,
            _ => Keys.None
        };
    }
}
