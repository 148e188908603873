#pragma warning disable CA1416

using System;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>Used when a dialog that returns a value is needed.</summary>
  /// <typeparam name="TResult">The type of the value returned.</typeparam>
  internal abstract class TabPanelModalDialog<TResult> : TabPanelModalDialog
  {
    /// <summary>Gets the currently set result value for the dialog.</summary>
    public TResult Result { get; private set; }

    /// <summary>Constructor used when setting a restricted minimum size.</summary>
    public TabPanelModalDialog(string title, bool resizable, Size minimumSize, TabPanelModalDialogPanel content)
    : base(title, resizable, minimumSize, content)
    {}

    /// <summary>
    /// Shows the dialog modally and returns whatever was passed to Close(TResult), or the default
    /// of TResult if the dialog closed another way.
    /// </summary>
    public TResult ShowModal()
    {
      base.ShowModal();

      return Result;
    }

    public TResult ShowModal(Control parent)
    {
      base.ShowModal(parent);

      return Result;
    }

    public async Task<TResult> ShowModalAsync()
    {
      await base.ShowModalAsync();

      return Result;
    }

    public async Task<TResult> ShowModalAsync(Control parent)
    {
      await base.ShowModalAsync(parent);

      return Result;
    }

    /// <summary>
    /// Hides the base Close(Result) so callers must supply a typed result; being an error-level
    /// obsolete member, any call to it fails to compile.
    /// </summary>
    [Obsolete("Use Close(TResult) instead", true)]
    public new void Close(Result result)
    {}

    /// <summary>
    /// Closes with Success first and only then stores the value, so Result is set by the time the
    /// awaiting ShowModal call reads it. A close that the panel's validation cancels leaves the
    /// dialog open and stores nothing.
    /// </summary>
    public void Close(TResult result)
    {
      base.Close(Rhino.Commands.Result.Success);

      if (!Visible)
        Result = result;
    }
  }

  /// <summary>Base class for content used in <see cref="TabPanelModalDialog"/>.</summary>
  internal class TabPanelModalDialogPanel : Panel
  {
    /// <summary>Override this to return true to allow the dialog to close.</summary>
    public virtual bool ValidateOnClose()
    {
      return true;
    }

    /// <summary>Override this to get notified when closing.</summary>
    public virtual void OnDialogClosing()
    {}

    /// <summary>Returns the <see cref="CommandDialog"/> window or null if not found.</summary>
    protected CommandDialog GetCommandDialog()
    {
      // Walks up the parent chain because the panel may be nested inside layouts before reaching
      // the dialog window.
      for (var parent = Parent; parent != null; parent = parent.Parent)
      {
        var commandDialog = parent as CommandDialog;

        if (commandDialog != null)
          return commandDialog;
      }

      return null;
    }

    /// <summary>Clicks the Ok button as if closed by the user.</summary>
    /// <returns>True if the OK button was found to be valid and thus clicked, otherwise false.</returns>
    protected bool ClickOkButton()
    {
      CommandDialog commandDialog = GetCommandDialog();
      // Does nothing if the panel is not hosted in a CommandDialog or the dialog has no default
      // button.
      commandDialog?.DefaultButton?.PerformClick();

      // Reports whether a default button existed, not whether the click actually closed the
      // dialog.
      return commandDialog?.DefaultButton != null;
    }
  }
}
