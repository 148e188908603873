/*
 * Holds the state that the viewport properties page binds to: one view model with the active
 * content panel, display text and a name, plus a per-key store of typed value holders.
 * GetItemValue creates and stores an ItemValue on first request, so later TryGetItemValue calls
 * with that key return the same instance. That shared instance is how the page pushes a viewport
 * name into a grid row that already observes it. Each holder exposes its single stored object
 * through typed accessors that yield null or empty when the declared type does not match.
 */
using Eto.Drawing;
using Eto.Forms;

using System.Collections.Generic;

namespace Rhino.UI.ObjectProperties
{
  class ItemValue : ViewModel
  {
    object _value;

    public ItemValue(ItemValueKey key, System.Type type)
    {
      Key = key;
      Type = type;
    }

    public ItemValueKey Key { get; }
    public System.Type Type { get; }
    /// <summary>
    /// IsAssignableFrom(typeof(string)) is true for string and also for object, so a holder
    /// declared as object counts as text too.
    /// </summary>
    public bool IsTextType => Type != null && Type.IsAssignableFrom(typeof(string));
    public bool IsColorType => Type != null && Type.IsAssignableFrom(typeof(System.Drawing.Color));
    public bool IsNumber => Type == typeof(double)
                            || Type == typeof(float)
                            || Type == typeof(int);
    public bool IsBoolType => Type == typeof(bool)
                              || Type == typeof(bool)
                              || Type == typeof(bool?);

    public bool? BoolValue
    {
      get => IsBoolType ? _value as bool? : null;
      set
      {
        // The current typed value is copied into a local, SetProperty compares the incoming value
        // against that local, and _value is overwritten only when it returns true.
        bool? newValue = BoolValue;
        if (SetProperty(value, ref newValue))
          _value = newValue;
      }
    }

    public string TextValue
    {
      // A holder declared as double reads as an empty string even if a string was stored, because
      // the type check fails before the cast.
      get => (IsTextType ? _value as string : null) ?? string.Empty;
      set
      {
        string newValue = TextValue;
        if (SetProperty(value, ref newValue))
          _value = newValue;
      }
    }
  }

  class ViewportObjectPropertiesPanelViewModel : ViewModel
  {
    readonly Dictionary<ItemValueKey, ItemValue> _values = new Dictionary<ItemValueKey, ItemValue>();
    ViewportPropertiesContentPanel _current_content_panel;
    string _text;
    string _name;

    public ViewportPropertiesContentPanel CurrentContentPanel
    {
      get => _current_content_panel;
      set => SetProperty(value, ref _current_content_panel);
    }

    public string Text {
      get => _text ?? string.Empty;
      set => SetProperty(value, ref _text); 
    } 

    public string Name {
      get => _name ?? string.Empty;
      set => SetProperty(value, ref _name);
    }

    public ItemValue TryGetItemValue(ItemValueKey key)
    {
      _values.TryGetValue(key, out var value);
      return value;
    }

    public ItemValue GetItemValue(ItemValueKey key, System.Type type)
    {
      if (_values.TryGetValue(key, out var value) && value != null)
        return value;
      // A missing key or a null entry both get a new holder. The type is fixed by the first call,
      // so a later call with another type still returns the original holder.
      _values[key] = value = new ItemValue(key, type);
      return value;
    }
  }
}
