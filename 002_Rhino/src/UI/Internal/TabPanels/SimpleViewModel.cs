/*
 * Base for view models that raise PropertyChanged only when SetProperty actually changes a value,
 * and that mark themselves disposed.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Rhino.UI.Internal.TabPanels
{
  class SimpleViewModel : INotifyPropertyChanged, IDisposable
  {
    protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string name = "")
    {
      // An equal value returns false and raises no event, so setting the same value again stays
      // silent.
      if (Equals(field, value)) { return false; }
      field = value;
      RaisePropertyChanged(name);
      return true;
    }

    public void RaisePropertyChanged(string name)
    {
      // A null or empty property name raises nothing.
      if (string.IsNullOrEmpty(name)) return;
      this.PropertyChanged?.Invoke(this, new(name));
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public bool IsDisposed { get; set; }

    public virtual void Dispose()
    {
      IsDisposed = true;
    }
  }
}
