namespace Rhino.UI.Internal.OptionsPages
{
  /// <summary>
  /// Translates between <see cref="Eto.Forms.Keys"/> and <see cref="KeyboardKey"/> / <see cref="ModifierKey"/> constants.
  /// </summary>
  static class KeyboardKeyExtensions
  {
    /// <summary>
    /// Given an <see cref="Eto.Forms.Keys"/> value, get the relevant <see cref="KeyboardKey"/>.
    /// Only framework keys will be returned e.g. no shift modifier etc.
    /// </summary>
    /// <param name="key">The Eto Keys enum. It is Eto's representation of a keyboard button.</param>
    /// <returns>The equivalent KeyboardKey enum, or KeyboardKey.None if no match.</returns>

    public static KeyboardKey RhinoCommonKeyFromEtoKey(this Eto.Forms.Keys key)
    {
      // Alphabetic Characters
      const Eto.Forms.Keys firstLetter = Eto.Forms.Keys.A;
      // These ranges rely on A–Z, F1–F12 and D0–D9 being consecutive in both enums, so an offset
      // maps across. For example, Keys.C − Keys.A = 2 gives KeyboardKey.A + 2.
      if (key >= firstLetter & key <= Eto.Forms.Keys.Z)
      {
        int diff = key - firstLetter;
        return KeyboardKey.A + diff;
      }

      // Function Keys
      const Eto.Forms.Keys firstFunctionKey = Eto.Forms.Keys.F1;
      if (key >= firstFunctionKey && key <= Eto.Forms.Keys.F12)
      {
        int diff = key - firstFunctionKey;
        return KeyboardKey.F1 + diff;
      }

      // Numbers across the top of the keyboard (0-9)
      const Eto.Forms.Keys firstNumberKey = Eto.Forms.Keys.D0;
      if (key >= firstNumberKey && key <= Eto.Forms.Keys.D9)
      {
        int diff = key - firstNumberKey;
        return KeyboardKey.D0 + diff;
      }

      // Other un-grouped keys
      switch (key)
      {
        // Keys without a matching KeyboardKey, such as arrows or Enter, fall through to None.
        case Eto.Forms.Keys.End:
          return KeyboardKey.End;
        case Eto.Forms.Keys.PageDown:
          return KeyboardKey.PageDown;
        case Eto.Forms.Keys.PageUp:
          return KeyboardKey.PageUp;
        case Eto.Forms.Keys.Home:
          return KeyboardKey.Home;

        case Eto.Forms.Keys.Tab:
          return KeyboardKey.Tab;

        case Eto.Forms.Keys.Semicolon:
          return KeyboardKey.Semicolon;
        case Eto.Forms.Keys.Grave:
          return KeyboardKey.Backtick;
        case Eto.Forms.Keys.Equal:
          return KeyboardKey.Equals;
        case Eto.Forms.Keys.Comma:
          return KeyboardKey.Comma;
        case Eto.Forms.Keys.Minus:
          return KeyboardKey.Minus;
        case Eto.Forms.Keys.Period:
          return KeyboardKey.Period;
        case Eto.Forms.Keys.Slash:
          return KeyboardKey.Slash;
        case Eto.Forms.Keys.LeftBracket:
          return KeyboardKey.OpenSquareBracket;
        case Eto.Forms.Keys.Backslash:
          return KeyboardKey.Backslash;
        case Eto.Forms.Keys.RightBracket:
          return KeyboardKey.CloseSquareBracket;
        case Eto.Forms.Keys.Quote:
          return KeyboardKey.SingleQuote;

        default:
          return KeyboardKey.None;
      }
    }
    
    /// <summary>
    /// Given an <see cref="Eto.Forms.Keys"/> value, get the relevant <see cref="ModifierKey"/>.
    /// </summary>
    /// <param name="key">The Eto Keys enum. It is Eto's representation of a keyboard button.</param>
    /// <returns>The equivalent ModifierKey enum, or ModifierKey.None if no match.</returns>
    public static ModifierKey RhinoCommonModifierKeyFromEtoKey(this Eto.Forms.Keys key)
    {
      ModifierKey rhinoKey = ModifierKey.None;
      
      // The modifier bits are read independently, so combined modifiers produce combined flags.
      if (key.HasFlag(Eto.Forms.Keys.Alt))
      {
        rhinoKey = rhinoKey | ModifierKey.Alt;
      }

      if (key.HasFlag(Eto.Forms.Keys.Shift))
      {
        rhinoKey = rhinoKey | ModifierKey.Shift;
      }
      
      if (key.HasFlag(Eto.Forms.Keys.Control))
      {    
        // On Mac, Control in Eto becomes Command here.
        rhinoKey = Rhino.Runtime.HostUtils.RunningOnOSX ? 
          rhinoKey | ModifierKey.Command :  // On Mac, treat control as command
          rhinoKey | ModifierKey.Control;
      }

      // The Application key (the Mac control key) maps to Control and returns at once, skipping
      // nothing since it is the last check.
      if (key.HasFlag(Eto.Forms.Keys.Application))
      {
        return rhinoKey | ModifierKey.Control;
      }

      return rhinoKey;
    }

    /// <summary>
    /// Given a KeyboardKey, return the corresponding <see cref="Eto.Forms.Keys"/> constant.
    /// </summary>
    /// <param name="rhinoKey">A KeyboardKey enum.</param>
    /// <returns>The equivalent Eto.Forms.Keys enum, or Eto.Forms.Keys.None if no match.</returns>
    public static Eto.Forms.Keys EtoKeyFromRhinoCommonKey(this KeyboardKey rhinoKey)
    {
      // Alphabetic Characters
      const KeyboardKey firstLetter = KeyboardKey.A;
      // This is the reverse of the ranges in RhinoCommonKeyFromEtoKey. Both must use the same
      // endpoints for a round trip to hold.
      if (rhinoKey >= firstLetter && rhinoKey <= KeyboardKey.Z)
      {
        int diff = rhinoKey - firstLetter;
        return Eto.Forms.Keys.A + diff;
      }

      // Function Keys
      const KeyboardKey firstFunctionKey = KeyboardKey.F1;
      if (rhinoKey >= firstFunctionKey && rhinoKey <= KeyboardKey.F12)
      {
        int diff = rhinoKey - firstFunctionKey;
        return  Eto.Forms.Keys.F1 + diff;
      }

      // Numbers across the top of the keyboard (0-9)
      const KeyboardKey firstNumberKey = KeyboardKey.D0;
      if (rhinoKey >= firstNumberKey && rhinoKey <= KeyboardKey.D9)
      {
        int diff = rhinoKey - firstNumberKey;
        return Eto.Forms.Keys.D0 + diff;
      }

      // Other un-grouped keys
      switch (rhinoKey)
      {
        case KeyboardKey.End:
          return Eto.Forms.Keys.End;
        case KeyboardKey.PageDown:
          return Eto.Forms.Keys.PageDown;
        case KeyboardKey.PageUp:
          return Eto.Forms.Keys.PageUp;
        case KeyboardKey.Home:
          return Eto.Forms.Keys.Home;
        
        case KeyboardKey.Tab:
          return Eto.Forms.Keys.Tab;
          
        case KeyboardKey.Semicolon:
          return Eto.Forms.Keys.Semicolon;
        case KeyboardKey.Backtick:
          return Eto.Forms.Keys.Grave;
        case KeyboardKey.Equals:
          return Eto.Forms.Keys.Equal;
        case KeyboardKey.Comma:
          return Eto.Forms.Keys.Comma;
        case KeyboardKey.Minus:
          return Eto.Forms.Keys.Minus;
        case KeyboardKey.Period:
          return Eto.Forms.Keys.Period;
        case KeyboardKey.Slash:
          return Eto.Forms.Keys.Slash;
        case KeyboardKey.OpenSquareBracket:
          return Eto.Forms.Keys.LeftBracket;
        case KeyboardKey.Backslash:
          return Eto.Forms.Keys.Backslash;
        case KeyboardKey.CloseSquareBracket:
          return Eto.Forms.Keys.RightBracket;
        case KeyboardKey.SingleQuote:
          return Eto.Forms.Keys.Quote;    

        default:
          return Eto.Forms.Keys.None;
      }
    }

    /// <summary>
    /// Given a ModifierKey, return the corresponding <see cref="Eto.Forms.Keys"/> constant.
    /// </summary>
    /// <param name="rhinoModifier">A ModifierKey enum.</param>
    /// <returns>The equivalent Eto.Forms.Keys enum, or Eto.Forms.Keys.None if no match.</returns>
    public static Eto.Forms.Keys EtoKeyFromRhinoCommonModifier(this ModifierKey rhinoModifier)
    {
      Eto.Forms.Keys etoKey = Eto.Forms.Keys.None;
      
      if (rhinoModifier.HasFlag(ModifierKey.Alt))
      {
        etoKey = etoKey | RhinoKeyToEtoKey(ModifierKey.Alt);
      }

      if (rhinoModifier.HasFlag(ModifierKey.Shift))
      {
        etoKey = etoKey | RhinoKeyToEtoKey(ModifierKey.Shift);
      }

      if (rhinoModifier.HasFlag(ModifierKey.Command))
      {
        // Command and Control can both map to Eto Control on Windows, so the result can collapse
        // the two into one flag.
        etoKey = etoKey | RhinoKeyToEtoKey(ModifierKey.Command);
      }
      
      if (rhinoModifier.HasFlag(ModifierKey.Control))
      {
        etoKey = etoKey | RhinoKeyToEtoKey(ModifierKey.Control);
      }
      
      return etoKey;
    }

    /// <summary>
    /// Converts ModifierKey values to Eto.Forms.Keys.
    /// </summary>
    /// <param name="modifierKey">ModifierKey value to convert to Eto.Forms.Keys.</param>
    /// <returns>Converted enum value or Eto.Forms.Keys.None.</returns>
    private static Eto.Forms.Keys RhinoKeyToEtoKey(ModifierKey modifierKey)
    {
      switch (modifierKey)
      {
        case ModifierKey.Shift:
          return Eto.Forms.Keys.Shift;
        // On Mac, Command comes back as Eto Control, matching RhinoCommonModifierKeyFromEtoKey,
        // where Control became Command.
        case ModifierKey.Command:
          // Still mapped to the control at the framework level
          return Eto.Forms.Keys.Control;
        case ModifierKey.Control:
          // On Mac, Rhino's Control is Eto's Application key, the inverse of the mapping at the
          // top.
          return Rhino.Runtime.HostUtils.RunningOnOSX ? Eto.Forms.Keys.Application : Eto.Forms.Keys.Control;
        case ModifierKey.Alt:
          return Eto.Forms.Keys.Alt;
        
        default:
          return Eto.Forms.Keys.None;
      }
    }

    /// <summary>
    /// Decides whether a key event may be a shortcut. Select-all is excluded so text boxes keep it.
    /// Any Control, Alt or Application combination qualifies. Without those, only F1–F12 qualify,
    /// so Shift with a letter does not.
    /// </summary>
    internal static bool IsShortcutCandidate(Eto.Forms.KeyEventArgs args)
    {
      if (args.KeyData == (Eto.Forms.Keys.A | (Rhino.Runtime.HostUtils.RunningOnOSX ? Eto.Forms.Keys.Application : Eto.Forms.Keys.Control)))
      {
        return false;
      }
      if (0 != (args.Modifiers & (Eto.Forms.Keys.Control | Eto.Forms.Keys.Alt | Eto.Forms.Keys.Application)))
      {
        return true;
      }
      if (args.Key < Eto.Forms.Keys.F1 || args.Key > Eto.Forms.Keys.F12)
      {
        return false;
      }

      return true;
    }

    internal static bool PerformRhinoShortcut(Eto.Forms.Keys key)
    {
      // Modifier bits are cleared to get the bare key. For example, Control|S becomes S, which
      // then maps to a KeyboardKey.
      var contextKey = key & ~(Eto.Forms.Keys.Control | Eto.Forms.Keys.Alt | Eto.Forms.Keys.Shift | Eto.Forms.Keys.Application);
      var rhinoContextKey = RhinoCommonKeyFromEtoKey(contextKey);
      // Keys with no KeyboardKey equivalent are not sent to the accelerator handler.
      if (rhinoContextKey == KeyboardKey.None)
      {
        return false;
      }
      var flags = EtoModifiersToFlags(key);
      return global::UnsafeNativeMethods.RHC_AcceleratorKeyDown((int)rhinoContextKey, 0, flags);
    }

    // Converts Eto.Forms modifiers to VkModifiers enum
    internal static int EtoModifiersToFlags(Eto.Forms.Keys key)
    {
      // the raw number is used here below since it's unlikely to change.
      int rc = 0;
      // The flag sets differ by platform. On Windows only Alt produces a flag, so Shift and
      // Control add nothing there.
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
      {
        if (key.HasFlag(Eto.Forms.Keys.Shift))
          rc = rc | 0x00020000; // VkShiftKey32=0x00020000, 
        if (key.HasFlag(Eto.Forms.Keys.Alt))
          rc = rc | 0x00080000; // VkAltKey32=0x00080000,
        if (key.HasFlag(Eto.Forms.Keys.Control))
          rc = rc | 0x00040000; // VkControlKey32=0x00040000,
        if (key.HasFlag(Eto.Forms.Keys.Application))
          rc = rc | 0x00100000; // VkCommandKey32=0x00100000,
      }
      else
      {
        if (key.HasFlag(Eto.Forms.Keys.Alt))
          rc = rc | 0x00002000;
      }

      return rc;
    }
  }
}
