/*
 * Shows a TabPanelModalDialogPanel in a command dialog whose result starts as Cancel, lets the
 * panel veto a successful close, and disposes the panel with the dialog.
 */
using System.ComponentModel;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class TabPanelModalDialog : Rhino.UI.Forms.CommandDialog
  {
    public TabPanelModalDialog(string title, bool resizable, Eto.Drawing.Size minimumSize, TabPanelModalDialogPanel content)
    {
      ContentPanel = content;
      Title = title;
      Resizable = resizable;
      MinimumSize = minimumSize;
      Content = content;
      Result = Rhino.Commands.Result.Cancel;
      EtoExtensions.SetPositionType(this, content.GetType());
    }


    /// <summary>
    /// No owner on macOS; elsewhere the parent, or the main window when parent is null.
    /// </summary>
    public static Eto.Forms.Control CalculateOwner(Eto.Forms.Control parent)
    {
      if (Rhino.Runtime.HostUtils.RunningOnOSX)
        return null;

      return parent ?? Rhino.UI.RhinoEtoApp.MainWindow;
    }
    protected TabPanelModalDialogPanel ContentPanel { get; }
    /// <summary>
    /// The panel always hears of the close; a Success close is cancelled unless ValidateOnClose
    /// returns true.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
      base.OnClosing(e);
      ContentPanel?.OnDialogClosing();
      if (Result == Rhino.Commands.Result.Success)
      {
        if (ContentPanel?.ValidateOnClose() != true)
          e.Cancel = true;
      }
    }
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      if (ContentPanel != null && !ContentPanel.IsDisposed)
        ContentPanel.Dispose();
    }
  }
}
