/*
 * Asks whether a changed window layout should be saved and returns the answer. The static Show
 * method builds the panel, returns No without showing anything when the stored warning setting is
 * off, and otherwise runs a modal dialog. Each button closes that dialog with its result and
 * records whether Save As was chosen. When the answer is Yes and the layout is read-only or Save
 * As was picked, a second modal dialog asks for a name, rejecting blank or duplicate names and
 * reopening with a suggested unique name. The "don't show again" choice is stored only when the
 * first dialog closes with a result other than Cancel.
 */
using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Commands;
using Rhino.Resources;
using Rhino.UI.Controls;
using Rhino.UI.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Message box for guiding user how to create named window layouts
  /// </summary>
  class ShouldSaveWindowLayoutMessageBox : Panel
  {
    /// <summary>
    /// Starts from the stored setting, is flipped by the checkbox, and is written back on close
    /// unless the dialog was cancelled.
    /// </summary>
    public bool ShowWarning { get; private set; }

    /// <summary>
    /// Set by the button that closed the dialog; only the Save As button sets it to true, so Show
    /// can read it after ShowModal returns.
    /// </summary>
    public bool SaveAs { get; private set; }

    private WindowLayout WindowLayout { get; }

    private static string ShowWarningKey => "ShowLayoutChangedMessage";

    /// <summary>
    /// Creates and shows a message box
    /// </summary>
    /// <param name="windowLayout">The window layout that has changed</param>
    /// <param name="saveAs">The new name when the layout is saved under a new name, otherwise null</param>
    public static DialogResult Show(Control parent, WindowLayout windowLayout, out string saveAs)
    {
      saveAs = null;
      var panel = new ShouldSaveWindowLayoutMessageBox(windowLayout);
      // With the warning turned off, the caller gets No and saveAs stays null.
      if (panel.ShowWarning == false)
        return DialogResult.No;

      // Result starts as Cancel, so closing the window without a button reports Cancel.
      using (Dialog<DialogResult> dialog = new Dialog<DialogResult>
      {
        Title = Localization.LocalizeString("Window Layout Has Changed", panel, 2545),
        ShowInTaskbar = false,
        Resizable = false,
        AutoSize = true,
        Padding = 0,
        DefaultButton = panel.DefaultButton,
        AbortButton = panel.AbortButton,
        Result = DialogResult.Cancel
      }.UseRhinoStyle())
      {
        dialog.Content = panel;
        var dialogResult = dialog.ShowModal(parent ?? RhinoEtoApp.MainWindow);
        // A read-only layout can't be updated in place, so Yes on it goes through the name dialog
        // just like Save As.
        if (dialogResult == DialogResult.Yes && (windowLayout.IsReadOnly || panel.SaveAs))
        {
          // Any result other than Success from the name dialog turns the whole answer into Cancel,
          // and saveAs remains null.
          dialogResult = panel.SaveAsDialog(out var newName) == Commands.Result.Success ? DialogResult.Yes : DialogResult.Cancel;
          if (dialogResult == DialogResult.Yes)
            saveAs = newName;
        }

        return dialogResult;
      }
    }

    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      // Writing the setting on Closing means Yes and No both keep the checkbox choice, while
      // Cancel discards it.
      ParentWindow.Closing += (s, ee) =>
      {
        if (s is Control control)
        {
          if (control.ParentWindow is Dialog<DialogResult> dialog)
          {
            if (dialog.Result != DialogResult.Cancel)
              TabPanelSettings.SetDisplayWarning(ShowWarningKey, ShowWarning);
          }
        }
      };
    }

    /// <summary>
    /// The default button
    /// </summary>
    public Button DefaultButton { get; private set; }

    /// <summary>
    /// The Abort Button, Cancel
    /// </summary>
    public Button AbortButton { get; private set; }

    private ShouldSaveWindowLayoutMessageBox(WindowLayout windowLayout)
    {
      WindowLayout = windowLayout;
      ShowWarning = TabPanelSettings.DisplayWarning(ShowWarningKey);
      Padding = 0;
      BackgroundColor = TabPanelColors.BackgroundColor;

      var warning = WindowLayout.IsReadOnly
        ? Localization.LocalizeString("Would you like to save the current window positions as a named window layout?", this, 2546)
        : string.Format(Localization.LocalizeString("Would you like to update the named window layout \"{0}\" with the current window positions?", this, 2547), WindowLayout.Name);
      var messageLabel = new StaticAlignedLabel
      {
        Text = warning,
        Wrap = WrapMode.Word,
        TextAlignment = TextAlignment.Left
      };

      var dontShowWarningCheck = new CheckBox
      {
        Text = Localization.LocalizeString("Don't show this message again", 2548),
        Checked = !ShowWarning
      };
      // A null checked state counts as unchecked, so the warning stays on.
      dontShowWarningCheck.CheckedChanged += (s, e) => 
        ShowWarning = !dontShowWarningCheck.Checked.GetValueOrDefault();

      var iconView = new ImageView
      {
        Image = Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ResourceIds.Svg_namedItemHelpSvg, new Size(60, 60))
      };
      var iconLayout = new TableLayout
      {
        Rows =
        {
          null,
          iconView,
          null
        },
        Padding = 0,
        Spacing = Size.Empty
      };
      var leftPanel = new TableLayout
      {
        Padding = 0,
        Spacing = new Size(10, RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog).Height),
        Rows =
        {
          null,
          new TableRow(new TableCell(messageLabel, true)),
          null,
          dontShowWarningCheck
        }
      };
      var columnsLayout = new TableLayout
      {
        Padding = 0,
        Spacing = new Size(10, 0),
        Rows =
        {
          new TableRow(new TableCell(leftPanel), new TableCell(iconLayout))
        }
      };

      var buttons = new TableRow(
        null,
        NewButton(Localization.LocalizeString("Yes", this, 2549), DialogResult.Yes));
      // The Save As button is offered only for writable layouts, because Yes already leads to
      // saving a copy of a read-only one.
      if (!WindowLayout.IsReadOnly)
        buttons.Cells.Add(NewButton(Localization.LocalizeString("Save As", this, 2550), DialogResult.Yes, saveAs:true));

      buttons.Cells.Add(NewButton(Localization.LocalizeString("No", this, 2551), DialogResult.No));
      buttons.Cells.Add(NewButton(Localization.LocalizeString("Cancel", this, 2552), DialogResult.Cancel));
      Content = new RhinoTableLayout(RhinoLayout.PaddingType.Dialog, RhinoLayout.SpacingType.Dialog)
      {
        Rows =
        {
          columnsLayout,
          new TableLayout
          {
            Padding = new Padding(0, 20, 0, 0),
            Spacing = new Size(RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog).Width, 0),
            Rows =
            {
              buttons
            }
          }
        }
      };
    }

    private Button NewButton(string text, DialogResult result, bool saveAs = false)
    {
      var button = new Button
      {
        Text = text
      };
      button.Click += (s, e) =>
      {
        // Yes passes false here, which clears any earlier Save As choice before the dialog closes.
        SaveAs = saveAs;
        (ParentWindow as Dialog<DialogResult>)?.Close(result);
      };

      // No is the default button and Cancel the abort button, so the default choice neither saves
      // nor cancels; the Yes buttons set neither property.
      if (result == DialogResult.No)
        DefaultButton = button;
      else if (result == DialogResult.Cancel)
        AbortButton = button;

      return button;
    }

    class SaveAsPanel : TabPanelModalDialogPanel
    {
      public SaveAsPanel(WindowLayout windowLayout)
      {
        Layout = windowLayout;
        // A read-only layout is offered a unique "Copy of" name; a writable one is offered a
        // unique name based on its own name.
        var name = Layout.IsReadOnly 
          ? WindowLayouts.GetUniqueName(string.Format(Localization.LocalizeString("Copy of {0}", 2554), Layout.Name))
          : WindowLayouts.GetUniqueName(Layout.Name);
        
        Text = new TextBox
        {
          Text = name,
          AutoSelectMode = AutoSelectMode.Always
        };


        Content = new RhinoDialogTableLayout(false)
        {
          Rows = 
          {
            RhinoLayout.LabelRow(Localization.LocalizeString("Window layout name", 5629), Text, true),
            null,
          }
        };
      }

      private WindowLayout Layout { get; }

      protected override void OnShown(EventArgs e)
      {
        base.OnShown(e);
        Text.Focus();
      }

      public TextBox Text { get; }
    }

    private Result SaveAsDialog(out string newName)
    {
      var panel = new SaveAsPanel(WindowLayout);
      // Set to the suggested text first, so newName always has a value even when the dialog isn't
      // confirmed.
      string name = panel.Text.Text;
      var dialog = new TabPanelModalDialog(Localization.LocalizeString("Save Window Layout As", this, 2553), true, new Size(400, 130), panel);
      dialog.Closing += (s, e) =>
      {
        // Names are checked only when the user confirms; a cancelled dialog closes without checks.
        if (s is CommandDialog sender && sender.Result == Result.Success)
        {
          name = panel.Text.Text;
          if (string.IsNullOrWhiteSpace(name))
          {
            if (MessageBox.Show(sender,
              Localization.LocalizeString("Name can't be blank", dialog, 2409),
              Localization.LocalizeString("Blank Name", sender, 2410), MessageBoxButtons.OKCancel) == DialogResult.Cancel)
            {
              // Choosing Cancel in the message box lets the dialog close with Cancel, which Show
              // turns into an overall Cancel.
              sender.Result = Result.Cancel;
              return;
            }

            // A blank name is replaced with a generated unique name, and cancelling the close
            // keeps the dialog open so the user can confirm or edit it.
            panel.Text.Text = WindowLayouts.GetUniqueName(null);
            e.Cancel = true;
            return;
          }

          if (WindowLayouts.NameInUse(null, name))
          {
            if (MessageBox.Show(sender,
              Localization.LocalizeString("Name in use, choose a new name.", dialog, 2411),
              Localization.LocalizeString("Name In Use", sender, 2412), MessageBoxButtons.OKCancel) == DialogResult.Cancel)
            {
              sender.Result = Result.Cancel;
              return;
            }

            // A name already in use is replaced with a unique name derived from it, and the dialog
            // stays open for another confirm.
            panel.Text.Text = WindowLayouts.GetUniqueName(name);
            e.Cancel = true;
          }
        }
      };
      var result = dialog.ShowModal(RhinoEtoApp.MainWindow);
      // Holds the last text read on a confirmed close; the caller uses it only when the result is
      // Success.
      newName = name;
      return result;
    }
  }
}
