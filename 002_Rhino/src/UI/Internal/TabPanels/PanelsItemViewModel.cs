/*
 * Represents one panel in a list by display name and id, resolving its icon on first request from
 * the panel system or, if that has no definition, from the tab panel definitions, and caching the
 * result until disposed.
 */
using System;
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels
{
  class PanelsItemViewModel : ViewModel, IDisposable
  {
    public PanelsItemViewModel(string name, Guid id)
    {
      Name = name;
      Id = id;
    }

    public void Dispose()
    {
      // Only the managed wrapper is disposed; the unmanaged icon reference is just cleared.
      _managedIcon?.Dispose();
      _managedIcon = null;
      _unmangedIcon = null;
    }

    public string Name { get; }

    public Guid Id { get; }
    ManagedTabPanelDefinitionIcon _managedIcon;
    Icon _unmangedIcon;
    public Icon Image
    {
      get
      {
        if (_managedIcon is null && _unmangedIcon is null)
        {
          var def = PanelSystem.Definition(Id);
          if (def != null)
            _managedIcon = new ManagedTabPanelDefinitionIcon(def);
          else
          {
            var tabPanelDef = TabPanels.Definition(Id);
            if (tabPanelDef != null)
              _unmangedIcon = tabPanelDef.Icon;
          }
        }
        // When neither lookup finds a definition, both fields stay null and the lookup is retried
        // on every get.
        return _unmangedIcon ??  _managedIcon?.Image;
      }
    }


    public override string ToString() => Name;
  }
}
