/*
 * Adds a typed Value to the options row. Each set goes through SetValue, which raises
 * PropertyChanged("Value") only when ValueAreSame says the new value differs.
 */
using System.Runtime.CompilerServices;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  abstract class OptionsTreeGridItemT<T> : OptionsTreeGridItem
  {
    T _value;

    protected OptionsTreeGridItemT(string text)
      : base(text)
    {
    }

    public virtual T Value
    {
      get { return _value; }
      // The name is passed explicitly, so the event names Value rather than the caller of
      // SetValue.
      set { SetValue(value, "Value"); }
    }

    protected virtual bool ValueAreSame(T a, T b)
    {
      return Equals(a, b);
    }

    /// <summary>
    /// Returns true only when the value was stored and the event raised, so subclasses can react to
    /// a real change.
    /// </summary>
    protected virtual bool SetValue(T value, [CallerMemberName]string propertyName = null)
    {
      if (ValueAreSame(_value, value)) { return false; }

      _value = value;
      RaisePropertyChanged(propertyName);
      return true;
    }
  }
}
