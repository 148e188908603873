/*
 * Turns a value made of nulls, strings, ints, floats, doubles and nested string-keyed dictionaries
 * into compact single-line JSON with Newtonsoft. It rebuilds each dictionary level before
 * serializing, so every value is checked first.
 */
using System;
using System.Collections.Generic;
using Rhino.Commands;
using Rhino.UI;
using Newtonsoft.Json;

namespace Rhino.UI
{
  public class DataSerializer
  {
    public static string SerializeToJson(object m_data)
    {
      // Wrap Dictionary<string, object> in another Dictionary to allow for primitive data types
      object PrepareForJson(object value)
      {
        switch (value)
        {
          case null:
            return null;
          case string str:
            return str;
          case int intValue:
            return intValue;
          case float floatValue:
            return floatValue;
          case double doubleValue:
            return doubleValue;
          case Dictionary<string, object> dict:
            var newDict = new Dictionary<string, object>();
            foreach (var kvp in dict)
              newDict[kvp.Key] = PrepareForJson(kvp.Value);
            return newDict;
          default:
            // Any other type, including bool, long and lists, throws here, so the call fails as a
            // whole and no partial JSON is returned.
            throw new InvalidOperationException($"Unsupported type: {value.GetType()}");
        }
      }

      return JsonConvert.SerializeObject(PrepareForJson(m_data), Formatting.None);
    }
  }
}
