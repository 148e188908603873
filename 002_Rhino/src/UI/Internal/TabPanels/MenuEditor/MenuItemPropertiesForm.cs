/*
 * Shows a modal dialog where the user picks a macro for a menu item from a drop-down, or enters
 * menu text, status bar help and a script for a new macro. Show builds a file view model and hosts
 * the form in a TabPanelModalDialog. When the dialog returns Success, Show writes the chosen macro
 * back into the EditMenuItem. Inside the form, the drop-down's selection handler sets
 * SelectedMacro and rebinds the new-macro table to it, so the text boxes edit whichever macro is
 * selected. ValidateOnClose checks that selection before the dialog may close.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Controls;
using Rhino.UI.Forms;
using Rhino.UI.Internal.TabPanels.Controls;
using System.Linq.Expressions;

namespace Rhino.UI.Internal.TabPanels.MenuEditor
{
    internal class MenuItemPropertiesForm : TabPanelModalDialogPanel
    {
        /// <summary>
        /// Table holding the new-macro fields. CreateNewMacroControls assigns it, and the drop-down
        /// handler reads it to enable the table and swap its data context.
        /// </summary>
        RhinoTableLayout _customMacroTable;

        public static Result Show(ToolBarFileController fileController, Control owner, ref EditMenuItem editMenuItem)
        {
            // The view model is disposed when Show returns, after the chosen macro's details have
            // been copied into the menu item and controller.
            using (var fileVm = new ToolBarFileViewModel( fileController.File.Alias,  fileController))
            {
                var content = new MenuItemPropertiesForm(fileVm);
                using (var dialog = new TabPanelModalDialog( Localization.LocalizeString("Menu Item Properties", content), true, new Size(400, 400), content))
                {
                    dialog.HelpURL = "toolbarsandmenus/workspace_editor.htm";
                    var rc = dialog.ShowModal(TabPanelModalDialog.CalculateOwner(owner));
                    // On any other result the menu item is left untouched, and rc is returned
                    // either way.
                    if (rc == Result.Success)
                    {
                        // Update edit menu item with new macro details

                        var newMacroDetails = content.SelectedMacro;
                        // Menu text goes to both the displayed text and the creation record.
                        editMenuItem.Creation.MenuString = editMenuItem.Text = newMacroDetails.MenuText;
                        // A new macro gets a name made unique within the file from its menu text
                        // and is then added to the controller's macro list. An existing macro is
                        // only referenced.
                        if (newMacroDetails is EmptyNewMacroViewModel)
                        {
                            newMacroDetails.Text = fileVm.MakeMacroNameUnique(newMacroDetails.MenuText, true);
                            fileController.Macros.AddNewMacro(newMacroDetails);
                        }
                        // The item is linked to its macro by id, for both new and existing macros.
                        editMenuItem.MacroId = newMacroDetails.Id;
                    }
                    return rc;
                }
            }
        }

        protected MenuItemPropertiesForm(ToolBarFileViewModel file)
        {
            File = file;
            // Set on the view model before it becomes the form's data context below.
            File.AddNewMacroOption = true;
            var table = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog);
            table.Rows.Add(new TableRow(new TableCell(new PanelSeparator(Localization.LocalizeString("Macro Library", this), PanelSeparator.SeparatorStyle.Normal), true)));
            table.Rows.Add(new TableRow(new TableCell(CreateMacrosDropDown(), true)));
            // Only the new-macro row scales with dialog height; the separator and drop-down keep
            // their size.
            table.Rows.Add(new TableRow(new TableCell(CreateNewMacroControls(), true)) { ScaleHeight = true });
            
            Content = table;
            DataContext = File;
        }

        ToolBarFileViewModel File { get; }

        public MacroViewModel SelectedMacro { get; private set; }  

        /// <summary>
        /// Returns false, after showing a message, when nothing is selected or when a new macro has
        /// blank menu text. A selected existing macro passes with no check on its text.
        /// </summary>
        public override bool ValidateOnClose()
        {
            base.ValidateOnClose();
            var selectedMacro = SelectedMacro;
            if (selectedMacro == null)
                return ErrorMessage(Localization.LocalizeString("No Macro Selected", this), Localization.LocalizeString("You must select a macro to continue", this));

            if (selectedMacro is EmptyNewMacroViewModel)
            {
                if (string.IsNullOrWhiteSpace(SelectedMacro.MenuText))
                    return ErrorMessage(Localization.LocalizeString("Empty Menu Item Text", this), Localization.LocalizeString("You must enter menu item text to continue", this));
            }
            return true;
        }

        /// <summary>
        /// Uses ParentWindow as the message box owner and always returns false, so callers can
        /// return its result directly.
        /// </summary>
        bool ErrorMessage(string caption, string message)
        {
            MessageBox.Show(ParentWindow, message, caption, MessageBoxType.Information);
            return false;
        }

        MacrosDropDown CreateMacrosDropDown()
        {
            var dropDown = new MacrosDropDown
            {
                ToolTip = Localization.LocalizeString("Select command to run when the menu item is clicked on", this),
            };
            // The handler uses _customMacroTable, which the constructor assigns by calling
            // CreateNewMacroControls right after this method.
            dropDown.SelectedIndexChanged += (s, e) =>
            {
                if (s is MacrosDropDown mdd)
                {
                    SelectedMacro = mdd.SelectedMacro;
                    // Fields are editable only for the new-macro entry. For an existing macro they
                    // show its values but are disabled.
                    _customMacroTable.Enabled = SelectedMacro is EmptyNewMacroViewModel;
                    _customMacroTable.DataContext = SelectedMacro;
                }
            };
            return dropDown;
        }

        TableLayout CreateNewMacroControls()
        {
            var nameText = new TextBox { ToolTip = Localization.LocalizeString("Text displayed in menu", this) };
            // These bindings resolve against whatever MacroViewModel the drop-down handler puts
            // into _customMacroTable.DataContext.
            nameText.BindDataContext((TextBox c) => c.Text, (MacroViewModel m) => m.MenuText);
            var statusText = new TextBox { ToolTip = Localization.LocalizeString("Text displayed in the Rhino status bar when the mouse is over this menu item", this) };
            statusText.BindDataContext((TextBox c) => c.Text, (MacroViewModel m) => m.HelpText);

            var macroText = new TextBox { ToolTip = Localization.LocalizeString("Command script associated with selected command item", "RUi_OnMenuItemMacro_ToolTip") };
            macroText.BindDataContext((TextBox c) => c.Text, (MacroViewModel m) => m.Script);

            var settingsTable = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
            {
                Rows =
                {
                    RhinoLayout.LabelRow(Localization.LocalizeString("Menu text:", this), nameText, true),
                    RhinoLayout.LabelRow(Localization.LocalizeString("Status bar help text:", this), statusText, true)
                }
            };

            return _customMacroTable = new RhinoTableLayout(RhinoLayout.PaddingType.None, RhinoLayout.SpacingType.Dialog)
            {
                Rows =
                {
                    new TableRow(new TableCell(new PanelSeparator(Localization.LocalizeString("New macro properties", this), PanelSeparator.SeparatorStyle.Normal), true)),
                    new TableRow(new TableCell(settingsTable, true)),
                    new StaticAlignedLabel{Text=Localization.LocalizeString("Command", this)},
                    new TableRow(new TableCell(macroText, true)) { ScaleHeight = true }
                }
            };
        }
    }
}
