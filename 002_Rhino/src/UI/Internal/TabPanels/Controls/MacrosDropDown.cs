/*
 * Drop-down that lists a ToolBarFileViewModel's macros, picked up each time the DataContext
 * changes, and selects the first entry when the toolbar offers an add-new option. SelectedMacroId
 * and SelectedMacro convert between the selected index and an entry by walking DataStore in order.
 * Entries that are not MacroViewModel objects still count toward the index.
 */
using System;
using System.Collections.Generic;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class MacrosDropDown : DropDown
  {
    public MacrosDropDown() { }

    protected override void OnDataContextChanged(EventArgs e)
    {
      base.OnDataContextChanged(e);

      if (DataContext is ToolBarFileViewModel toolBar)
      {
        DataStore = toolBar.Macros;

        if (toolBar.AddNewMacroOption)
          SelectedIndex = 0;
      }
    }

    public Guid SelectedMacroId
    {
      // Returns Guid.Empty when nothing is selected, when there is no data store, or when the
      // entry at the index is not a MacroViewModel.
      get
      {
       if (SelectedIndex >= 0 && DataStore != null)
       {
         var index = 0;
         foreach (var o in (IEnumerable<object>)DataStore)
         {
           if (index++ == SelectedIndex)
           {
             if (o is MacroViewModel macro)
               return macro.Id;
             break;
           }
         }
       }
       return Guid.Empty;
      }
      set
      {
        // An empty Guid or an id not in the list leaves index at -1, which clears the selection.
        var index = -1;
        if (!value.IsEmpty() && DataStore != null)
        {
          var currentIndex = 0;
          foreach (var o in (IEnumerable<object>)DataStore)
          {
            if (o is MacroViewModel {Id: var v} && v == value)
            {
              index = currentIndex;
              break;
            }

            currentIndex++;
          }
        }

        SelectedIndex = index;
      }
    }

    public MacroViewModel SelectedMacro
    {
      get
      {
        if (DataContext == null || SelectedIndex < 0)
          return null;

        var index = 0;
        foreach (var o in DataStore)
        {
          if (index++ == SelectedIndex)
          {
            return o as MacroViewModel;
          }
        }

        return null;
      }
      set
      {
        // Does nothing when the value is already selected, when there is no DataContext, or when
        // the value is not in the list.
        if (!ReferenceEquals(value, SelectedMacro) && DataContext != null)
        {
          var index = 0;
          foreach (var m in (IEnumerable<object>)DataStore)
          {
            if (m == value)
            {
              SelectedIndex = index;
              break;
            }

            index++;
          }
        }
      }
    }
  }
}
