/*
 * Holds one key of a combination together with whether it is currently held. It also provides the
 * helpers that normalise incoming key data and find the key just added to a held combination.
 */
using System;
using System.Collections.Generic;
using Eto.Forms;

namespace Rhino.UI.Internal.OptionsPages
{
    internal record struct KeyPress : IEquatable<KeyPress>
    {
        /// <summary>
        /// Bits of a key code; a value with none of these bits holds only modifier flags.
        /// </summary>
        public const Keys KeyCodeMask = (Keys)0x0FFF;

        public KeyPress(Keys Key, bool Pressed)
        {
            this.Key = Key;
            this.Pressed = Pressed;
        }

        public Keys Key { get; set; }

        public bool Pressed { get; set; }

        public readonly void Deconstruct(out Keys Key, out bool Pressed)
        {
            Key = this.Key;
            Pressed = this.Pressed;
        }

        /// <summary>
        /// Example: LeftShift with no modifiers becomes Shift, while A plus Control stays A plus
        /// Control.
        /// </summary>
        public static Keys CleanKey(Keys messyKeys)
        {
            Keys key = messyKeys & KeyCodeMask;
            Keys modifiers = messyKeys & Keys.ModifierMask;

            // map left and right sided modifier keys to the generic modifiers
            if (key == Keys.LeftShift) { key &= ~Keys.LeftShift; key |= Keys.Shift; }
            if (key == Keys.RightShift) { key &= ~Keys.RightShift; key |= Keys.Shift; }
            if (key == Keys.LeftControl) { key &= ~Keys.LeftControl; key |= Keys.Control; }
            if (key == Keys.RightControl) { key &= ~Keys.RightControl; key |= Keys.Control; }
            if (key == Keys.LeftAlt) { key &= ~Keys.LeftAlt; key |= Keys.Alt; }
            if (key == Keys.RightAlt) { key &= ~Keys.RightAlt; key |= Keys.Alt; }
            if (key == Keys.LeftApplication) { key &= ~Keys.LeftApplication; key |= Keys.Application; }
            if (key == Keys.RightApplication) { key &= ~Keys.RightApplication; key |= Keys.Application; }

            return key | modifiers;
        }

        /// <summary>
        /// Clears the bits of every held entry from the combo; released entries are not subtracted.
        /// Example: Control plus A with Control held gives A and true, and Control alone gives None
        /// and false.
        /// </summary>
        public static bool TryGetNewKey(Keys keyCombo, List<KeyPress> activeKeys, out Keys newKey)
        {
            Keys key = keyCombo;
            foreach (KeyPress pressed in activeKeys)
            {
                if (!pressed.Pressed) continue;
                {
                    key &= ~pressed.Key;
                }
            }

            newKey = key;

            return newKey != Keys.None;
        }
    }
}
