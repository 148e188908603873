/*
 * Pairs a macro string with the list of keys bound to it, as edited in the shortcut dialog and
 * shown in the grid. Keys are stored as one entry per modifier plus the main key. They are
 * combined by flag OR when read back or converted to a RhinoCommon KeyboardShortcut. Equality,
 * hashing and ordering let the grid compare and sort entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Rhino.ApplicationSettings;

namespace Rhino.UI.Internal.OptionsPages
{
  internal sealed record MacroPair : IEquatable<MacroPair>, IComparable 
  {
    private KeyboardShortcutsGridViewNew _parentGridView;
    
    private string _macro = "";
    public string Macro
    {
      get => _macro;
      set
      {
        // Only a real change marks the grid modified, and only for pairs built from a
        // KeyboardShortcut, the one constructor that sets the grid.
        if (!String.Equals(_macro, value))
        {
          _macro = value;
          if (_parentGridView != null)
            _parentGridView.Modified = true;
        }
      }
    }

    public List<KeyPress> KeyState { get; } = new List<KeyPress>();
    public bool Pressed { get; set; }

    /// <summary>
    /// Built from the combined flags rather than the list order, with None parts dropped.
    /// </summary>
    public string KeysAsString => GetKeys().ToShortcutString(" + ").Replace(" + None", "");

    public Keys GetKeys()
    {
      Keys keys = Keys.None;

      foreach (KeyPress press in KeyState)
      {
        keys |= press.Key;
      }

      return keys;
    }

    public static string NoMacroMessage = "(Please enter a new Macro)";

    public bool MacroIsEmpty() =>
      String.IsNullOrWhiteSpace(Macro) || String.Equals(Macro, NoMacroMessage, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Each enum value with a modifier bit that is set in mods gets its own released entry; the
    /// main key follows with the given pressed state.
    /// </summary>
    public MacroPair(Keys mods, Keys key, string macro = "", bool pressed = false)
    {
      if (mods != 0)
      {
        Keys modifierFlags = mods & Keys.ModifierMask;
        IEnumerable<Keys> keys = Enum.GetValues(typeof(Keys)).Cast<Keys>();
        foreach (Keys modifier in keys)
        {
          if ((modifier & Keys.ModifierMask) == 0)
            continue;

          if (!modifierFlags.HasFlag(modifier))
            continue;

          KeyState.Add(new KeyPress(modifier, false));
        }
      }

      if (key != Keys.None)
        KeyState.Add(new KeyPress(key, pressed));

      Macro = macro;
      
      Pressed = pressed;
    }

    public MacroPair(MacroPair pair)
    {
      // The list is copied so dialog edits do not change the original pair; the grid link is not
      // carried over, so changing the copy's macro marks nothing modified.
      KeyState = new List<KeyPress>(pair.KeyState);
      Macro = pair.Macro;
      Pressed = pair.Pressed;
    }

    public MacroPair(KeyboardShortcut shortcut, KeyboardShortcutsGridViewNew gridview)
      : this(shortcut.Modifier.EtoKeyFromRhinoCommonModifier(), shortcut.Key.EtoKeyFromRhinoCommonKey(), shortcut.Macro)
    {
      _parentGridView = gridview;
    }

    bool TryGetKeyAndModifier(out Keys key, out Keys mods)
    {
      key = Keys.None;
      mods = Keys.None;
      
      if (KeyState.Count == 0)
        return false;
      
      // Modifier entries are ORed together, and among the other entries the last one wins as the
      // key; the method returns false only when the list is empty.
      foreach (KeyPress state in KeyState)
      {
        if ((state.Key & Keys.ModifierMask) != 0)
        {
          mods |= state.Key;
          continue;
        }

        key = state.Key;
      }
      
      return true;
    }

    internal KeyboardShortcut ToKeyboardShortcut()
    {
      TryGetKeyAndModifier(out Keys key, out Keys mods);

      return new KeyboardShortcut
      {
        Key = key.RhinoCommonKeyFromEtoKey(),
        Modifier = mods.RhinoCommonModifierKeyFromEtoKey(),
        Macro = Macro
      };
    }

    public bool IsValidShortcut()
    {
      KeyboardShortcut hotKey = ToKeyboardShortcut();
      return ShortcutKeySettings.IsAcceptableKeyCombo(hotKey.Key, hotKey.Modifier);
    }

    /// <summary>
    /// Pressed state is ignored; the keys must match in the same order, and the macro text is
    /// compared without regard to case.
    /// </summary>
    public bool Equals(MacroPair other)
    {
      if (other is null)
        return false;

      if (!string.Equals(Macro, other.Macro, StringComparison.OrdinalIgnoreCase))
        return false;

      if (KeyState?.Count != other.KeyState?.Count)
        return false;
      
      if (KeyState == null)
        return false;

      for (int i = 0; i < KeyState.Count; i++)
      {
        if (KeyState[i].Key != other.KeyState[i].Key)
          return false;
      }

      return true;
    }

    public override string ToString() => KeysAsString + " : " + Macro;

    public override int GetHashCode() => Macro.GetHashCode() ^ (int)GetKeys();

    /// <summary>
    /// This pair sorts before anything that is not a MacroPair, including null; pairs are ordered
    /// by their key text.
    /// </summary>
    public int CompareTo(object obj)
    {
      if (obj is not MacroPair other)
        return -1;

      return KeysAsString.CompareTo(other.KeysAsString);
    }
  }
}
