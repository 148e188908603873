/*
 * Hosts a MacroDialogPanel that edits a copy of the chosen macro, then writes the result back into
 * the grid's list. Apply is enabled only while the combination is Valid, and "Replace existing
 * Macro" only while it is a Duplicate. Both buttons are refreshed on every key-down of the panel's
 * KeyDrawable. Apply appends in Add mode or replaces in EditExisting mode. Replacing drops the
 * selected row and every row with the same keys, then inserts the edited macro.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.OptionsPages
{
    /// <summary>
    /// Modal dialog used for editing individual macros
    /// </summary>
    internal class ShortcutDialog
      : TabPanelModalDialog
    {
        /// <summary>
        /// Chooses what Apply does; only EditExisting reads the grid's selected row.
        /// </summary>
        internal enum EditMode
        {
            Add = 0,
            EditExisting = 1,
        }

        /// <summary>
        /// Null if the content is not a MacroDialogPanel.
        /// </summary>
        MacroDialogPanel Panel => Content as MacroDialogPanel;
      
        private KeyboardShortcutsGridViewNew ParentControl { get; }

        private EditMode Mode { get; }

       
        public ShortcutDialog(KeyboardShortcutsGridViewNew parent, MacroPair macroPair, IEnumerable<MacroPair> otherMacros, EditMode mode = EditMode.Add)
          : base("Shortcut Editor", false, new Size(400, 120), new MacroDialogPanel(parent, macroPair, otherMacros))
        {
          Mode = mode;
          ParentControl = parent;

          InitLayout();

          InitBindings(otherMacros);
        }

        /// <summary>
        /// Initialize layout
        /// </summary>
        private void InitLayout()
        {
          Button specialButton = new Button
          {
            Text = "Replace existing Macro",
            Enabled = false
          };
          // Works in either mode; in Add mode it removes conflicting rows and appends the new
          // macro at the end.
          specialButton.Click += (s, e) => ReplaceExistingMacro();
          DefaultButton.Click += (s, e) =>
          {
            if (Mode == EditMode.EditExisting)
              ReplaceExistingMacro();
            else
              AddNewMacro();
          };

          ButtonOptions = specialButton;
        }

        private void UpdateMacroList(int index)
        {
          if (Panel.DataContext is not MacroPair editedMacro)
            return;
          
          if (ParentControl.DataStore is not ObservableCollection<MacroPair> currentMacros)
            return;
          
          // The index is clamped to the range 0 to Count, so -1 from Add mode, or an index left
          // too large after rows were removed, appends at the end.
          if (index < 0)
            index = currentMacros.Count;
          if (index > currentMacros.Count)
            index = currentMacros.Count;
          currentMacros.Insert(index, editedMacro); 
          // The dialog closes before the grid scrolls to and focuses the new row.
          Close();
          ParentControl.ScrollToRow(index);
          ParentControl.Focus();
      }

        private void AddNewMacro()
        {
          UpdateMacroList(ParentControl.DataStore.Count());
        }

        private void ReplaceExistingMacro()
        {
          if (Panel.DataContext is not MacroPair editedMacro)
            return;
          
          if (ParentControl.DataStore is not ObservableCollection<MacroPair> currentMacros)
            return;

          // In edit mode, removes the selected row first. Then every other row with the same key flags is
          // dropped, so the edited shortcut ends up unique in the list.
          int index = Mode == EditMode.EditExisting ? ParentControl.SelectedRow : -1;
          // A selection outside the list, or no selection, removes nothing here.
          if (index >= 0 && index < currentMacros.Count)
            currentMacros.RemoveAt(index);

          foreach (MacroPair pair in currentMacros.ToArray())
          {
            // Keys are compared as combined flags, so entry order and pressed state do not matter.
            if (pair.GetKeys().Equals(editedMacro.GetKeys()))
              currentMacros.Remove(pair);
          }

          UpdateMacroList(index);
      }

      private void InitBindings(IEnumerable<MacroPair> otherMacros)
      {
        KeyDrawable Drawable = Panel.FindChild<KeyDrawable>();
        if (Drawable == null)
          return;
        
        //set the initial state of the apply button
        if (Drawable.DataContext is MacroPair currentMacro0)
          DefaultButton.Enabled = IsApplyEnabled(currentMacro0, otherMacros);

        // KeyDrawable forwards to the base only after updating KeyState, so this handler sees the
        // new combination.
        Drawable.KeyDown += (s, e) =>
        {
          if (Drawable.DataContext is not MacroPair currentMacro)
            return;
          
          DefaultButton.Enabled = IsApplyEnabled(currentMacro, otherMacros);
          ButtonOptions.Enabled = KeyValidation.ValidateKeyCombination(currentMacro, otherMacros, out List<string> usedBy) == KeyCombinationValidity.Duplicate;
          ButtonOptions.Tag = otherMacros.FirstOrDefault();
          Invalidate(); 
        };
      }

      private bool IsApplyEnabled(MacroPair macro, IEnumerable<MacroPair> otherMacros)
      {
        KeyCombinationValidity validity = KeyValidation.ValidateKeyCombination(macro, otherMacros, out List<string> usedBy);
        // Empty, Duplicate and any other non-valid result all disable Apply.
        if (validity != KeyCombinationValidity.Valid) { return false; }
        return true;
      }
    }
}
