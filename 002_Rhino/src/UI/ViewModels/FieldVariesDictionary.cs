/*
 * Records per property whether a field varies, keyed by the name ViewModel.ExtractPropertyName
 * takes from a lambda such as () => FieldName. A name never set, or set to false, reads as false.
 * Setting a name again overwrites it, and Clear forgets every name.
 */
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Rhino.UI.ViewModels
{
  class FieldVariesDictionary
  {
    readonly Dictionary<string, bool> m_fields = new Dictionary<string, bool>();
    public bool FieldVaries<T>(Expression<Func<T>> property)
    {
      string name =ViewModel.ExtractPropertyName(property);
      return m_fields.TryGetValue(name, out bool varies) && varies;
    }
    public void SetFieldVaries<T>(Expression<Func<T>> property, bool value = true)
    {
      string name = ViewModel.ExtractPropertyName(property);
      m_fields[name] = value;
    }
    public void Clear() => m_fields.Clear();
  }
}
