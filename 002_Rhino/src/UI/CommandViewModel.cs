/*
 * Reads the current values of the concrete view model's own properties by property name, through
 * reflection, and falls back to a default when a property is absent or has the wrong type. The
 * name-based GetValue looks up the PropertyInfo on the runtime type and hands it to the
 * PropertyInfo overload. GetValueTypeValue accepts both T and T? properties. GetStringValue and
 * GetEnumStrings return a given value or the enum's own names and values unless a named property
 * supplies a replacement.
 */
using System;

namespace Rhino.UI
{
  abstract class CommandViewModel : ViewModel
  {
    protected CommandViewModel(Rhino.RhinoDoc doc)
    {
      Document = doc;
    }

    public Rhino.RhinoDoc Document { get; private set; }

    protected internal bool GetValue<T>(string propertyName, out T value)
    {
      var type = GetType();
      // A null or empty name skips the lookup. GetType() is the runtime type, so properties
      // declared on subclasses are found.
      var pi = string.IsNullOrEmpty(propertyName) ? null : type.GetProperty(propertyName);
      if (pi == null)
      {
        value = default(T);
        return false;
      }
      return GetValue(pi, out value);
    }

    protected internal bool GetValue<T>(System.Reflection.PropertyInfo pi, out T value)
    {
      // The check uses the declared property type, not the stored value. With T = object, any
      // property passes, and a property whose value is null still returns true with a default
      // value.
      if( typeof(T).IsAssignableFrom(pi.PropertyType) )
      {
        var obj = pi.GetValue(this);
        if (obj is T t_obj)
          value = t_obj;
        else
          value = default(T);

        return true;
      }
      value = default(T);
      return false;
    }

    protected internal bool GetValueTypeValue<T>(System.Reflection.PropertyInfo pi, out T value) where T : struct
    {
      // For T = int this tests for an int? property. A null int? gives false and 0, a plain int
      // property always gives true, and any other property type throws.
      var type = typeof(T?);
      if (pi.PropertyType == type)
      {
        var v = (T?)pi.GetValue(this);
        if (v != null)
        {
          value = v.Value;
          return true;
        }

        value = default(T);
        return false;
      }
      if (pi.PropertyType == typeof(T))
      {
        value = (T)pi.GetValue(this);
        return true;
      }
      throw new ArgumentException($"Expected {typeof(T).Name} or nullable {typeof(T).Name} on property {pi.Name}.");
    }

    protected internal string GetStringValue(string value, string valueProperty)
    {
      var type = GetType();
      var pi = string.IsNullOrEmpty(valueProperty) ? null : type.GetProperty(valueProperty);
      if( pi != null )
      {
        if(pi.PropertyType == typeof(string))
        {
          // A string property holding null falls back to the caller's value, the same as a missing
          // property.
          return pi.GetValue(this) as string ?? value;
        }
      }
      return value;
    }

    protected internal bool GetEnumStrings(Type enumType, string choicesProperty, string choicesNamesProperty, out System.Collections.IList choices, out System.Collections.Generic.IList<string> choicesNames)
    {
      var type = GetType();
      // Both outputs start as the enum's own names and values and are replaced only when the named
      // property holds a list of the matching kind.
      choicesNames = Enum.GetNames(enumType);
      if (!string.IsNullOrWhiteSpace(choicesNamesProperty))
      {
        var pi = type.GetProperty(choicesNamesProperty);
        if (null != pi)
        {
          if (pi.GetValue(this) is System.Collections.Generic.IList<string> cn)
            choicesNames = cn;
        }
      }
      choices = Enum.GetValues(enumType);
      if (!string.IsNullOrWhiteSpace(choicesProperty))
      {
        var pi = type.GetProperty(choicesProperty);
        if (null != pi)
        {
          if (pi.GetValue(this) is System.Collections.IList choicesList)
            choices = choicesList;
        }
      }
      // Both lists are returned either way. The result is false when a replacement list has a
      // different length, e.g. a three-member enum with a two-entry names list.
      return choices.Count == choicesNames.Count;
    }
  }
}
