using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino;
using Rhino.ApplicationSettings;
using Rhino.Commands;
using static Rhino.PersistentSettings;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI.Controls;
using Rhino.UI.Internal.OptionsPages;
using Size = Eto.Drawing.Size;

namespace Rhino.UI.Internal.OptionsPages
{
  /// <summary>
  /// Edits go into the grid only; they are written to the shortcut settings when OnApply runs, and
  /// on macOS also when the page is hidden.
  /// </summary>
  public class KeyboardShortcutsPage : Panel, IOptionsPage
  {
    /// <summary>
    /// The host builds the page only on first use and shows both the Defaults and Apply buttons.
    /// </summary>
    static public OptionsPageHost NewHost()
    {
      var assembly = typeof(KeyboardShortcutsPage).Assembly;
      RhinoAppSettings.DeleteItem("NewShortcutsPage");
      return new OptionsPageHost(
        OptionsDialogPage.PageType.Child,
        Localization.LocalizeString("Keyboard", assembly, 2516),
        "Keyboard", 
        ResourceIds.MRKeyboardAppPrefSvg, 
        true,
        true,
        (host) => new KeyboardShortcutsPage(host));
    }

    KeyboardShortcutsPage(OptionsPageHost host)
    {
      this.UseRhinoStyle();
      Host = host;
      _gridNew = new KeyboardShorcutsOptionsPage.KeyboardShortcutsGridViewNew(host);

      var sc_new = new Button { Text = Localization.LocalizeString("New", 0xD29) };
      sc_new.Click += sc_new_Click;
      var sc_edit = new Button { Text = Localization.LocalizeString("Edit", 0xD2A) };
      sc_edit.Click += sc_edit_Click;
      var sc_delete = new Button { Text = Localization.LocalizeString("Delete", 0xD2B) };
      sc_delete.Click += sc_delete_Click;

      var shortcut_layout = new RhinoTableLayout(RhinoLayout.PaddingType.RhinoPropertiesPage, RhinoLayout.SpacingType.PropertiesPage)
      {
        Rows =
          {
            new TableRow (new TableCell { Control = sc_new }, new TableCell { Control = sc_edit }, new TableCell { Control = sc_delete }, null)
          }
      };
      // Padding is a struct, so it is copied, changed and assigned back.
      var p = shortcut_layout.Padding;
      p.Top = 20;
      shortcut_layout.Padding = p;

      var layout = new RhinoTableLayout(RhinoLayout.PaddingType.RhinoPropertiesPage, RhinoLayout.SpacingType.PropertiesPage);
      // With no spacing between rows, the 20-unit top padding of the button row sets the gap below
      // the grid.
      layout.Spacing = Size.Empty;
      layout.Rows.Add(
        new TableRow(
          new TableCell(_gridNew, true)) { ScaleHeight = true });
      layout.Rows.Add(
          new TableRow { Cells = { shortcut_layout } });

      Content = layout;

    }

    void sc_new_Click(object s, System.EventArgs e) { _gridNew.AddNewShortcut(); }
    void sc_edit_Click(object s, System.EventArgs e) { _gridNew.EditShortcut(); }
    void sc_delete_Click(object s, System.EventArgs e) { _gridNew.DeleteShortcut(); }

    KeyboardShorcutsOptionsPage.KeyboardShortcutsGridViewNew _gridNew;

    OptionsPageHost Host { get; }

    public bool OnApply()
    {
      // The settings are written only when the grid reports a change, so applying an untouched
      // page writes nothing.
      if (_gridNew != null && _gridNew.IsModified())
      {
        ShortcutKeySettings.Update(_gridNew.CurrentShortcutList());
        _gridNew.RefreshList();
      }
      // Apply is never vetoed, even when nothing was saved.
      return true;
    }

    public void OnCancel()
    {
    }

    public void OnDefaults()
    {
      var local_message = Localization.LocalizeString("Rhino will permanently remove any custom keyboard macros. This cannot be undone. Are you sure?", this, 0x8B5);
      var local_title = Localization.LocalizeString("Restore Default Keyboard Shortcuts", this, 0x8B6);
      // The default button is No, and any answer other than Yes leaves the shortcuts untouched.
      if (DialogResult.Yes != MessageBox.Show(this, local_message, local_title, MessageBoxButtons.YesNo, MessageBoxType.Question, MessageBoxDefaultButton.No))
        return;

      if (_gridNew != null)
      {
        _gridNew.UseDefaults();
        // Nothing is saved here; flagging the grid lets the next OnApply persist the restored
        // defaults.
        _gridNew.FlagAsModified();
      }
    }

    public void OnHelp()
    {
      RhinoHelp.Show("Options/Keyboard.htm");
    }

    /// <returns>
    /// Should return <see langword="true"/> if it is OK to hide this page, or <see langword="false"/>
    /// to cancel the action.
    /// </returns>
    public bool OnHidePage()
    {
      // MAC 2473564 - Save shortcuts whenever the page closes (user switches to a different
      // page or hits OK or Apply). The Rhino for Mac "Keyboard" preferences panel
      // doesn't have an Apply button, so we need to just save/persist any changes when
      // the panel goes away.
      if (HostUtils.RunningOnOSX)
        OnApply();
      return true;
    }

    /// <returns>
    /// Should return <see langword="true"/> if it is OK to hide this page, or <see langword="false"/>
    /// to cancel the action.
    /// </returns>
    public bool OnShowPage()
    {
      // The grid is reloaded each time the page is shown. On macOS the previous hide has already
      // saved any edits.
      if (_gridNew != null)
        _gridNew.RefreshList();
      return true;
    }

    public Result RunScript(RhinoDoc doc, RunMode mode)
    {
      return Result.Success;
    }
  }
}
