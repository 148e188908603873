using Rhino.Commands;
using Rhino.Input;
using Rhino.Input.Custom;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.UI.Internal.DockBars.CommandBars
{
  /// <summary>
  /// Interact with a flags enum that is part of <see cref="Rhino.PersistentSettings"/>.
  /// </summary>
  /// <remarks>
  /// This is a utility for automatically handling the so called tri-state behavior for
  /// Rhino commands, where a setting can be On/Off or At-Default.
  /// </remarks>
  /// <typeparam name="T">An enum that is to be flags enum.</typeparam>
  internal sealed class FlagsEnumSetting<T> where T : struct, Enum
  {
    private readonly PersistentSettings _settings;
    private readonly string _key;
    private readonly T _defaultValue;

    /// <summary>
    /// Null until Value is first read, and reset to null by every Set so the next read rebuilds it
    /// from the stored settings.
    /// </summary>
    private T? _cachedValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="FlagsEnumSetting{T}"/> class.
    /// </summary>
    /// <param name="settings">The persistent settings instance.</param>
    /// <param name="key">The key for the value in the settings.</param>
    /// <param name="defaultValue">The default value that should be assumed for values At-Default.</param>
    public FlagsEnumSetting(PersistentSettings settings, string key, T defaultValue = default)
    {
      _settings = settings;
      _key = key;
      _defaultValue = defaultValue;

      SetDefaults();
    }

    /// <summary>
    /// Gets the current value based on the settings and default values.
    /// </summary>
    public T Value
    {
      get
      {
        if (_cachedValue != null)
          return _cachedValue.Value;

        var value = default(T);

        // The zero member is skipped because HasFlag on it is always true and it adds no bit. Each
        // other member takes its stored state, or its bit in the default value when it is
        // At-Default.
        foreach (T current in Enum.GetValues(typeof(T)))
        {
          if (!EqualityComparer<T>.Default.Equals(current, default))
          {
            var x = Get(current);
            // Example: with a default of A|B, A stored Off and B stored Default, only B is set in
            // the result.
            var isSet = x == null ? _defaultValue.HasFlag(current) : x.Value;
            if (isSet)
              value = Combine(value, current);
          }
        }

        _cachedValue = value;

        return value;
      }
    }

    /// <summary>
    /// Make sure all values have at the minimum an actual value.
    /// </summary>
    internal void SetDefaults()
    {
      foreach (T value in Enum.GetValues(typeof(T)))
      {
        if (!EqualityComparer<T>.Default.Equals(value, default))
        {
          string key = GetItemKey(value);
          // Writes 0, which is ThreeState.Default, so every non-zero flag starts At-Default until
          // the user changes it.
          _settings.SetDefault(key, 0);
        }
      }
    }

    /// <summary>
    /// The numbers are what is stored in settings and must not change: 0 is Default, 1 is On, 2 is
    /// Off.
    /// </summary>
    internal enum ThreeState
    {
      Default = 0,
      On = 1,
      Off = 2,
    }

    /// <summary>
    /// Gets the value for a specified flag.
    /// </summary>
    /// <param name="flag">The flag.</param>
    /// <returns>
    /// true if On, false if Off, or null if it<c>AtDefault</c>.
    /// </returns>
    public bool? Get(T flag)
    {
      foreach (T value in Enum.GetValues(typeof(T)))
      {
        if (!EqualityComparer<T>.Default.Equals(value, default)
            && EqualityComparer<T>.Default.Equals(value, flag))
        {
          string key = GetItemKey(value);
          // A missing key or any number outside On and Off reads as At-Default.
          if (_settings.TryGetInteger(key, out int item))
          {
            switch ((ThreeState)item)
            {
              case ThreeState.On:
                return true;
              case ThreeState.Off:
                return false;
              default:
                return null;
            }
          }
          return null;
        }
      }
      return null;
    }

    /// <summary>
    /// Sets the value for a specified flag.
    /// </summary>
    /// <param name="flag">The flag.</param>
    /// <param name="value">true if On, false if Off, or null if it<c>AtDefault</c>.</param>
    public void Set(T flag, bool? value)
    {
      foreach (T item in Enum.GetValues(typeof(T)))
      {
        if (!EqualityComparer<T>.Default.Equals(item, default)
            && EqualityComparer<T>.Default.Equals(item, flag))
        {
          string key = GetItemKey(item);
          // Stored as an integer through ThreeState. Each change clears the cache, so Value is
          // rebuilt on its next read.
          var x = value == null ? ThreeState.Default : (value.Value ? ThreeState.On : ThreeState.Off);
          _settings.SetInteger(key, (int)x);

          _cachedValue = null;
          return;
        }
      }
    }

    private static T Combine(T current, T flag)
    {
      // Works only when the enum's underlying type is int. Unboxing any other underlying type to
      // int throws InvalidCastException.
      return (T)(object)((int)(object)current | (int)(object)flag);
    }

    private string GetItemKey(T value)
    {
      // Example: key "Bar" and member Grid give "Bar.Grid". Renaming an enum member orphans its
      // stored value.
      return $"{_key}.{value}";
    }

    /// <summary>
    /// Prompt the user to select and change one of the flags options.
    /// </summary>
    /// <param name="prompt"></param>
    /// <returns>
    /// <see cref="Result.Nothing"/> if the user exits without selecting an option.
    /// <see cref="Result.Success"/> if the user has made changes.
    /// <see cref="Result.Cancel"/> if the user has cancelled the operation.
    /// </returns>
    public Result SelectFlagsEnum(string prompt)
    {
      return SelectFlagsEnum<T>(
        prompt,
        Get,
        (feature, newValue) =>
        {
          Set(feature, newValue);
          string text = newValue == null ?
            "Default=" + (Value.HasFlag(feature) ? "On" : "Off") :
            (newValue.Value ? "On" : "Off");
          RhinoApp.WriteLine($"Feature {feature} is now {text}");
        }
      );
    }

    private static Result SelectFlagsEnum<TT>(string prompt, Func<TT, bool?> getValue,
      Action<TT, bool?> changed = null, Func<TT, string> getOptionName = null)
      where TT : struct, System.Enum
    {
      if (getValue == null)
        throw new ArgumentNullException(nameof(getValue));

      var go = new GetOption();
      bool wasModified = false;
      // Enum.GetValues returns an array. The cast plus Cast gives a typed list that is built once
      // and reused on every pass of the prompt loop.
      var flagOptions = ((IEnumerable<TT>)Enum.GetValues(typeof(TT))).Cast<TT>().ToList();

      if (prompt != null)
        go.SetCommandPrompt(prompt);

      // Enter with no option picked returns Nothing, which is the only way out of the loop other
      // than Cancel.
      go.AcceptNothing(true);

      // Starts at Cancel only so the loop runs at least once.
      GetResult getResult = GetResult.Cancel;
      while (getResult != GetResult.Nothing)
      {
        // Options are rebuilt on every pass so each one shows its current On, Off or Default state
        // after a change.
        go.ClearCommandOptions();

        // Maps the index returned by AddOption back to its flag, because option indexes don't
        // match enum values.
        var lookup = new Dictionary<int, TT>();

        foreach (TT flag in flagOptions)
        {
          if (flag.Equals(default(TT)))
            continue;

          bool? value = getValue(flag);
          string name = getOptionName?.Invoke(flag) ?? flag.ToString();
          int optionIndex = go.AddOption(name, value == null ? "Default" : value.Value ? "On" : "Off");
          lookup.Add(optionIndex, flag);
        }

        getResult = go.Get();

        if (getResult == GetResult.Cancel)
          return Result.Cancel;
        else if (getResult == GetResult.Option)
        {
          if (lookup.TryGetValue(go.OptionIndex(), out TT flag))
          {
            bool? newValue = getValue(flag);
            // Each pick cycles the state Default to On, On to Off, and Off back to Default.
            if (newValue == null)
              newValue = true;
            else if (newValue.Value)
              newValue = false;
            else
              newValue = null;

            changed?.Invoke(flag, newValue);
            wasModified = true;
          }
        }
      }

      // Success if any toggle happened, even when it ended back at its starting state.
      return wasModified ? Result.Success : Result.Nothing;
    }
  }
}
