/*
 * Captures a key combination for a macro and draws it as a row of keycaps. The key-down and key-up
 * handlers edit the KeyState list of the MacroPair held in DataContext. They mark entries pressed
 * or released and then repaint. OnPaint draws one keycap per key, lowers the keys still held, and
 * tints the text by checking the combination against the owning panel's other macros. Each key
 * handler forwards to the base only at the end, so KeyDown and KeyUp subscribers read the updated
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.OptionsPages
{
        //key drawable class is clearly the core of the MacroDialogPanel class
        internal class KeyDrawable : Drawable
        {
            /// <summary>
            /// Gives access to OtherMacros, which OnPaint uses to validate the combination.
            /// </summary>
            private MacroDialogPanel _parent;

            /// <summary>
            /// The cast throws if DataContext holds something other than a MacroPair, and gives
            /// null while no context is set; the key and focus handlers check for that null.
            /// </summary>
            private MacroPair Macro => (MacroPair)DataContext;

            public KeyDrawable(MacroDialogPanel parent)
            {
                _parent = parent;
                // Focus is needed so the control receives key events at all.
                CanFocus = true;
                Invalidate();
            }

            /// <summary>
            /// Corner radius, in pixels, of each rounded rectangle in a keycap.
            /// </summary>
            private static int KeyRadius { get; } = 6;

            //this is the code within the keydown method that enables keys
            protected override void OnKeyDown(KeyEventArgs e)
            {
                // Escape and empty key data are left unhandled and reach the base untouched.
                if (e.KeyData == Keys.Escape || e.KeyData == Keys.None ||
                    Macro is null)
                {
                    base.OnKeyDown(e);
                    return;
                }

                // Every key past this point counts as input for the combination being captured.
                e.Handled = true;

                // Sided modifiers such as LeftShift arrive as key codes; cleaning folds them into
                // the generic modifier flag so they match the stored modifier entries.
                Keys keys = KeyPress.CleanKey(e.KeyData);

                // Don't initialize to the new keys until at least one has been released, allowing
                // users to attempt a combo again
                if (Macro.KeyState.All(ks => !ks.Pressed)) { Macro.KeyState.Clear(); }

                // Held entries are stripped from the combo; if nothing is left, the key repeats
                // one already held.
                if (!KeyPress.TryGetNewKey(keys, Macro.KeyState, out Keys newkey))
                {
                    Invalidate();
                    base.OnKeyDown(e);
                    return; // no new keys found
                }

                // check if the key is known
                foreach (KeyPress pair in Macro.KeyState.ToArray())
                {
                    // A key that was released and is pressed again is put back as pressed, moved
                    // to the end of the list, and the rest of the combination is left alone.
                    if (pair.Key != newkey)
                        continue;

                    Macro.KeyState.Remove(pair);
                    Macro.KeyState.Add(new KeyPress(pair.Key, true));
                    Invalidate();
                    base.OnKeyDown(e);
                    return; // key is already known, relay
                }

                // reset the key combo when the new one doesn't contain the previous
                if (e.Key != Keys.None)
                {
                    // Example: Control is held and A was released earlier, then B is pressed;
                    // newkey is B, the A entry is removed here, Control stays, and the result is
                    // Control plus B.
                    foreach (KeyPress pair in Macro.KeyState.ToArray())
                    {
                        if (pair.Key == Keys.None)
                            continue;

                        if ((pair.Key & KeyPress.KeyCodeMask) == 0)
                            continue; // modifier, is kept

                        Macro.KeyState.Remove(pair);
                    }
                }

                // add the new key
                if (newkey != Keys.None)
                {
                    Macro.KeyState.Add(new KeyPress(newkey, true));
                }

                Invalidate();
                base.OnKeyDown(e);
            }

            protected override void OnGotFocus(EventArgs e)
            {
                // Repaints with children so the keycaps switch to full opacity, which depends on
                // HasFocus.
                base.Invalidate(true);
                base.OnGotFocus(e);
            }

            protected override void OnKeyUp(KeyEventArgs e)
            {
                if (e.KeyData == Keys.Escape || e.KeyData == Keys.None ||
                    Macro is null)
                {
                    base.OnKeyUp(e);
                    return;
                }

                e.Handled = true;

                // The released key is cleaned the same way as on key-down, so a released LeftShift
                // matches the Shift entry.
                Keys keys = KeyPress.CleanKey(e.Key);
                Keys releasedKey = Keys.None;

                // Searches from the newest entry and releases only the first one whose flags are
                // all contained in the released key.
                foreach (KeyPress keyState in Macro.KeyState.AsEnumerable().Reverse().ToArray())
                {
                    if (!keys.HasFlag(keyState.Key))
                        continue;

                    Macro.KeyState.Remove(keyState);
                    releasedKey = keyState.Key;
                    break;
                }

                if (releasedKey == Keys.None)
                {
                    Invalidate();
                    base.OnKeyUp(e);
                    return;
                }

                // The entry is re-added as released at the end of the list, so the combination
                // stays on screen with that keycap raised.
                Macro.KeyState.Add(new KeyPress(releasedKey, false));
                Invalidate();

                if (Macro.KeyState.Any(ks => ks.Pressed))
                {
                    Invalidate();
                    base.OnKeyUp(e);
                    return;
                }
                
                if (!Macro.MacroIsEmpty())
                {
                    Invalidate();
                    base.OnKeyUp(e);
                    return;
                }

                Invalidate();
                base.OnKeyUp(e);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                // An empty combination is drawn in the disabled text colour; otherwise the colour
                // comes from the validation result.
                Color textColor = SystemColors.DisabledText;

                string keyString = "";
                if (Macro.KeyState is { Count: > 0 })
                {
                    Keys keys = Macro.GetKeys();
                    // The combined flags are rendered with a "::" separator, which the split below
                    // uses to make one keycap per key; None parts are dropped.
                    keyString = keys.ToShortcutString("::").Replace("::None","");
                    KeyCombinationValidity validity = KeyValidation.ValidateKeyCombination(Macro, _parent.OtherMacros, out List<string> usedBy);
                    textColor = KeyValidation.GetValidationColor(validity);
                }

                // Each keycap shifts the transform to the right; saving it here lets the total
                // width be read from the accumulated offset and then undone.
                e.Graphics.SaveTransform();

                string[] keySplit = keyString.Split(new []{"::"}, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < keySplit.Length; i++)
                {
                  string key = keySplit[i];
                  if (String.Equals(key, "none", StringComparison.OrdinalIgnoreCase)) 
                    continue;
                  
                    bool pressed = false;
                  // The pressed state is found by rendering each entry on its own and comparing it
                  // to the keycap text, ignoring case; a key with no matching entry is drawn
                  // raised.
                  foreach (KeyPress macroKeyState in Macro.KeyState)
                  {
                    string test = macroKeyState.Key.ToShortcutString("::").Replace("::None", "");
                    if (String.Equals(test, key, StringComparison.OrdinalIgnoreCase))
                    {
                      pressed = macroKeyState.Pressed;
                      break;
                    }
                  } 
                  
                  // The height of 40 sets the rectangle sizes traced in DrawKey.
                  DrawKey(e, key, textColor, 0, 0, height: 40, isPressed: pressed, keySplit.Length > i);
                }

                // set the width that we need, so we can add a scrollbar
                Width = (int)e.Graphics.CurrentTransform.X0;
                e.Graphics.RestoreTransform();

                base.OnPaint(e);
            }

            protected override void OnLostFocus(EventArgs e)
            {
              if (Macro is not null)
              {
                // reset cleanly when no button is being pressed
                for (int i = 0; i < Macro.KeyState.Count; i++)
                {
                  // The keys are kept but marked released, so the keycaps pop up. The next
                  // key-down finds nothing held, clears the list and starts a new combination.
                  Macro.KeyState[i] = new KeyPress(Macro.KeyState[i].Key, false);
                }
        
                Invalidate(true);
              }
              
              base.OnLostFocus(e);
            }

            // drawing logic
            static int FontSize => Rhino.Runtime.HostUtils.RunningOnWindows ? 18 : 24;

            /// <summary>
            /// Alpha shared by the three keycap colours; unfocused keycaps draw at about half
            /// opacity.
            /// </summary>
            private int Opacity => HasFocus ? 255 : 125;

            static float KeyBaseSize = 6f;
            /// <summary>
            /// Example: on Windows the font size is 18, so the padding is 9.
            /// </summary>
            static float KeyPadding => FontSize / 2f;

            Color ButtonBaseColor => Rhino.Runtime.HostUtils.RunningInDarkMode ? Color.FromArgb(60, 60, 60, Opacity) : Color.FromArgb(226, 226, 226, Opacity);
            Color ButtonWallColor => Rhino.Runtime.HostUtils.RunningInDarkMode ? Color.FromArgb(31, 31, 31, Opacity) : Color.FromArgb(202, 202, 202, Opacity);
            Color ButtonTopColor => Rhino.Runtime.HostUtils.RunningInDarkMode ? Color.FromArgb(49, 49, 49, Opacity) : Color.FromArgb(241, 241, 241, Opacity);
            Font ButtonKeyFont => SystemFonts.Label(FontSize);

            /// <summary>
            /// Example on Windows, height 40, text 40 wide, not pressed: the base is 55 by 40 at y
            /// 0, the walls 49 by 25 at y 12, and the top 49 by 28 at y 3, so the wall shows as a
            /// strip from 31 to 37. When pressed, the base and top move down 6 and the top spans 9
            /// to 37, covering the wall.
            /// </summary>
            void DrawKey(PaintEventArgs e, string key, Color textColor, float x = 0, float y = 0, float height = 22, bool isPressed = false, bool offset = true)
            {
                var gfx = e.Graphics;

                var size = gfx.MeasureString(ButtonKeyFont, key);

                float width = size.Width;

                // calculate the pressed state y offset
                float yOffset = isPressed ? 6f : 0f;

                // Base button
                var bottom = new RectangleF(x, y + yOffset, width + KeyPadding + KeyBaseSize, height - yOffset);
                var bottomPath = GraphicsPath.GetRoundRect(bottom, KeyRadius);

                var walls = new RectangleF(x + KeyBaseSize / 2f, KeyBaseSize * 2, width + KeyPadding, height - (KeyBaseSize * 2.5f));
                var wallsPath = GraphicsPath.GetRoundRect(walls, KeyRadius);

                // Top button
                var top = new RectangleF(x + KeyBaseSize / 2f, (KeyBaseSize / 2f) + yOffset, width + KeyPadding, height - (KeyBaseSize * 2));
                var topPath = GraphicsPath.GetRoundRect(top, KeyRadius);

                // draw base
                gfx.FillPath(ButtonBaseColor, bottomPath);
                // Filled back to front, so the walls paint over the base and the top face over the
                // walls.
                gfx.FillPath(ButtonWallColor, wallsPath);
                gfx.FillPath(ButtonTopColor, topPath);

                // draw text
                float text_padding = Rhino.Runtime.HostUtils.RunningOnWindows ? 0f : -2f;
                // The text box starts above the top face and extends 30 below it, centred on the
                // top face's width; off Windows it sits 2 pixels lower.
                var textRect = new RectangleF(top.X, top.Y - KeyBaseSize - text_padding, top.Width, top.Height + 30);
                gfx.DrawText(ButtonKeyFont, new SolidBrush(textColor), textRect, key, FormattedTextWrapMode.None, FormattedTextAlignment.Center, FormattedTextTrimming.None);

                if (offset)
                {
                    // Moves the origin past this keycap plus a gap, 55 + 9 + 2 = 66 in the example
                    // above, so the next key is drawn to its right.
                    gfx.TranslateTransform(bottom.Width + KeyPadding + 2, 0);
                }
            }

            protected override void OnDataContextChanged(EventArgs e)
            {
                base.OnDataContextChanged(e);
                // Repaints so the keys of a newly assigned macro are shown.
                Invalidate();
            }
        }
}
