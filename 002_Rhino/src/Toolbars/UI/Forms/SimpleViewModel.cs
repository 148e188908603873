/*
 * A minimal change-notification base. RaisePropertyChanged ignores null or empty names, so it
 * never sends the all-properties signal that an empty name means.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Rhino.Toolbars.UI.Forms;

internal class SimpleViewModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    public void RaisePropertyChanged(string name)
    {
        if (string.IsNullOrEmpty(name))
            return;

        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
