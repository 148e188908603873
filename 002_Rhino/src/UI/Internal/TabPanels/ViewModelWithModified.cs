/*
 * Extends ViewModel with a list of the names of properties changed through SetPropertyModified or
 * SetModifiedProperty. Each name is recorded at most once, in the order it first changed.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;


namespace Rhino.UI.Internal.TabPanels
{
  /// <summary>
  /// View model that keeps track of properties for saving.
  /// </summary>
  class ViewModelWithModified : ViewModel
  {
    protected bool SetPropertyModified<T>(T value, ref T member, [CallerMemberName] string propertyName = null)
    {
      // Only a set that base.SetProperty reports as a change is recorded.
      bool modified = base.SetProperty<T>(value, ref member, propertyName);
      if (modified)
      {
        SetModifiedProperty(propertyName);
      }
      return modified;

    }

    protected void SetModifiedProperty(string propertyName)
    {
      if (!ModifiedProperties.Contains(propertyName))
      {
        ModifiedProperties.Add(propertyName);
      }
    }

    protected List<string> ModifiedProperties { get; } = new List<string>();
  }
}
