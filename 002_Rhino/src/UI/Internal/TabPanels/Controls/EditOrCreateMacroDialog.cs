/*
 * Shows a modal dialog that edits a macro view model in place, returning Failure straight away
 * when there is no file. When an existing macro is edited, a clone of it is kept so that a close
 * without success can copy the old values back. The macro's read-only flag is cleared while the
 * dialog is shown and set again on unload if it was set before. A successful close is blocked
 * while the macro text is blank or the name is already used in the file.
 */
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Forms;
using System.ComponentModel;
using EventArgs = System.EventArgs;

namespace Rhino.UI.Internal.TabPanels.Controls
{
 internal class EditOrCreateMacroDialog : CommandDialog
 {
  public static Result Edit(Control owner, ToolBarFileViewModel file, MacroViewModel macro, bool creating)
  {
   if (file == null)
    return Result.Failure;

   using (EditOrCreateMacroDialog d = new EditOrCreateMacroDialog(file, macro, creating))
    return d.ShowModal(owner);
  }

  EditOrCreateMacroDialog(ToolBarFileViewModel file, MacroViewModel mac, bool creating)
  {
     this.SetPositionType(GetType());
   File = file;
   MacroIsReadOnly = mac.IsReadOnly;
   Macro = mac; 
   // Only an existing macro gets a clone; when creating, Clone stays null, so OnClosed never
   // restores anything.
   if (!creating)
    Clone = mac.Clone();
   // The original flag is saved in MacroIsReadOnly first, so OnUnLoad can put it back after
   // editing.
   Macro.IsReadOnly = false;

   Title = creating ?Localization.LocalizeString( "Create New Macro",this, 1777 ) : Localization.LocalizeString( "Edit Macro",this, 1780 );
   Resizable = true;
   MinimumSize = new Eto.Drawing.Size(400, 400);

   HelpURL = "options/toolbars.htm#EditMacro";

   Content = new MacroPanel(Macro) { DataContext = Macro };
  }

  ToolBarFileViewModel File { get; }
  MacroViewModel Clone { get; }
  MacroViewModel Macro { get; }
  bool MacroIsReadOnly { get; }

  protected override void Dispose(bool disposing)
  {
   base.Dispose(disposing);

   Clone?.Dispose();
  }

  protected override void OnLoad(EventArgs e)
  {
   base.OnLoad(e);
   Macro.IsReadOnly = false;
  }

  protected override void OnUnLoad(System.EventArgs e)
  {
   base.OnUnLoad(e);
   if (MacroIsReadOnly)
    Macro.IsReadOnly = true;
  }

  protected override void OnClosing(CancelEventArgs e)
  {
   base.OnClosing(e);

   // Validation runs only for a successful result; setting Cancel keeps the dialog open for
   // another try.
   if (Result == Result.Success)
   {
    if (string.IsNullOrWhiteSpace(Macro.Text))
    {
     e.Cancel = true;
     MessageBox.Show(this, Localization.LocalizeString("Macro name can't be empty",this, 1781 ), Localization.LocalizeString("Empty Macro Name",this, 1782 ), MessageBoxType.Warning);
    }
    else if (File.MacroNameInUse(Macro))
    {
     e.Cancel = true;
     MessageBox.Show(this, Localization.LocalizeString("Macro name in use and must be unique",this, 1783 ), Localization.LocalizeString("Duplicate Macro Name",this, 1784 ), MessageBoxType.Warning);
     // The text is replaced with a unique variant, so accepting again passes the duplicate check.
     Macro.Text = File.MakeMacroNameUnique(Macro.Text, true);
    }
   }
  }

  protected override void OnClosed(EventArgs e)
  {
   base.OnClosed(e);

   // Old values are copied back only when a clone exists, the dialog did not succeed, and the
   // macro was changed.
   if (Clone != null && Result != Result.Success && Macro.IsModified)
    Macro.CopyFrom(Clone);

   Clone?.Dispose();
  }
 }
}
