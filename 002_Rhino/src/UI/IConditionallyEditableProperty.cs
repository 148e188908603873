/*
 * Adds a per-property-name check of whether editing is allowed.
 */
using System.ComponentModel;

namespace Rhino.UI;

internal interface IConditionallyEditableProperty : INotifyPropertyChanged
{
  bool CanEdit(string propertyName);
}
